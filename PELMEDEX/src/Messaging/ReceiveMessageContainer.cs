/*
 * Wraps a subscriber in a weak reference so that Channel does not keep it alive. Subscriber
 * returns null once the subscriber has been collected.
 */
namespace PELMEDEX.Messaging {
    using System;

    internal class ReceiveMessageContainer<TMessage> {
        readonly WeakReference _SubscriberReference;
        public ReceiveMessageContainer(IReceiveMessage<TMessage> subscriber) {
            _SubscriberReference = new WeakReference(subscriber);
        }

        public virtual IReceiveMessage<TMessage> Subscriber {
            get { return _SubscriberReference.Target as IReceiveMessage<TMessage>; }
        }
    }
}
