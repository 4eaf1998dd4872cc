/*
 * Fans each message out to subscribers held only through weak references. Subscribe wraps a
 * subscriber in a container and returns a disposable that removes that container again. OnNext
 * copies the live subscribers under _Padlock, drops containers whose subscriber was collected, and
 * then delivers outside the lock.
 */
namespace PELMEDEX.Messaging {
    using System;
    using System.Collections.Generic;

    using PELMEDEX.Diagnostics;

    public class Channel<TMessage> : IChannel<TMessage> {
        readonly object _Padlock = new object();
        readonly IList<ReceiveMessageContainer<TMessage>> _Subscribers = new List<ReceiveMessageContainer<TMessage>>();

        public virtual void OnNext(TMessage value) {
            IEnumerable<IReceiveMessage<TMessage>> receiversSnapshot;
            lock (_Padlock) {
                receiversSnapshot = PruneAndGetSubscriberList();
            }

            // Delivery runs outside the lock, so a subscriber may subscribe or dispose during
            // OnNext without blocking, and such changes take effect from the next message.
            foreach (var sub in receiversSnapshot) {
                SendMessageToSubscriber(sub, value);
            }
        }

        protected virtual void SendMessageToSubscriber(IReceiveMessage<TMessage> subscriber, TMessage message) {
            try {
                subscriber.OnNext(message);
            } catch(Exception ex) {
                CommonTraceTopics.Common.Exception(ex, "Ignoring exception in subscriber.OnNext(value).");
            }
        }

        IEnumerable<IReceiveMessage<TMessage>> PruneAndGetSubscriberList() {
            var receiversSnapshot = new List<IReceiveMessage<TMessage>>(_Subscribers.Count);
            var deadContainers = new List<ReceiveMessageContainer<TMessage>>(_Subscribers.Count);

            // Prune and compile the receiver snapshot collection
            foreach (var container in _Subscribers) {
                // A subscriber counts as dead once its weak reference returns null. Pruning
                // happens only here, so dead containers stay in the list until the next message is
                // sent.
                var sub = container.Subscriber;
                if (sub == null) {
                    deadContainers.Add(container);
                    continue;
                }
                
                receiversSnapshot.Add(sub);
            }
            
            // Remove the dead containers from the subscribers list
            deadContainers.ForEach(r => _Subscribers.Remove(r));

            return receiversSnapshot;
        }
        
        public virtual IDisposable Subscribe(IReceiveMessage<TMessage> subscriber) {
            // Each call adds a new container, so subscribing the same object twice delivers every
            // message to it twice and needs two disposals to remove it.
            var receiveMessageContainer = new ReceiveMessageContainer<TMessage>(subscriber);

            lock (_Padlock) {
                _Subscribers.Add(receiveMessageContainer);
            }

            return new Unsubscriber(this, receiveMessageContainer);
        }

        void Unsubscribe(ReceiveMessageContainer<TMessage> container) {
            lock (_Padlock) {
                // Disposing the same Unsubscriber again finds no container and returns.
                if (!_Subscribers.Contains(container)) {
                    return;
                }
                _Subscribers.Remove(container);
            }
        }

        class Unsubscriber : IDisposable {
            readonly Channel<TMessage> _Channel;
            readonly ReceiveMessageContainer<TMessage> _Container;

            public Unsubscriber(Channel<TMessage> channel, ReceiveMessageContainer<TMessage> container) {
                _Channel = channel;
                _Container = container;
            }

            public void Dispose() {
                _Channel.Unsubscribe(_Container);
            }
        }
    }
}
