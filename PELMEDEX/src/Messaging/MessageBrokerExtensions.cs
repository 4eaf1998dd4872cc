namespace PELMEDEX.Messaging {
    using System;

    public static class MessageBrokerExtensions {
        /// <summary>
        /// Subscribes the specified routed message.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="messageBroker">The message broker.</param>
        /// <param name="action">The subscription action.</param>
        public static IDisposable Subscribe<TMessage>(this IMessageBroker messageBroker, Action<TMessage> action) {
            // The receiver puts itself in a static cache, which keeps it reachable although the
            // channel holds it only weakly. The action's target is still held weakly.
            IReceiveMessage<TMessage> subscriber = new RoutedMessageReceiver<TMessage>(action);
            return messageBroker.Subscribe(subscriber);
        }

        /// <summary>
        /// Unsubscribes the specified subscription.
        /// </summary>
        /// <param name="messageBroker">The message broker.</param>
        /// <param name="subscription">The subscription.</param>
        public static void Unsubscribe(this IMessageBroker messageBroker, IDisposable subscription) {
            // A null subscription is ignored, so callers may pass one that was never made.
            if (subscription == null) {
                return;
            }

            subscription.Dispose();
        }
    }
}
