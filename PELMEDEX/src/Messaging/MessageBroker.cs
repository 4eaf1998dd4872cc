/*
 * Routes each message by its type parameter to one lazily created Channel per type, so Send and
 * Subscribe for the same TMessage always reach the same channel.
 */
namespace PELMEDEX.Messaging {
    using System;
    using System.Collections.Generic;

    using PELMEDEX.Threading;

    public class MessageBroker : IMessageBroker {
        readonly IDictionary<Type, object> _Channels = new Dictionary<Type, object>();
        readonly ReaderWriterSpinLock _Lock = new ReaderWriterSpinLock();

        public void Send<TMessage>(TMessage message) {
            var channel = ResolveChannel<TMessage>();
            channel.OnNext(message);
        }

        public IDisposable Subscribe<TMessage>(IReceiveMessage<TMessage> subscriber) {
            var channel = ResolveChannel<TMessage>();
            return channel.Subscribe(subscriber);
        }

        protected virtual IChannel<TMessage> ResolveChannel<TMessage>() {
            var key = typeof(TMessage);
            // The usual case, an existing channel, needs only the read scope. Creating a channel
            // takes an upgraded write scope.
            using (_Lock.CreateReadScope()) {
                object channel;
                if (_Channels.TryGetValue(key, out channel)) {
                    return channel as IChannel<TMessage>;
                }
                bool wasUpgraded;
                using (_Lock.CreateUpgradedWriteScope(out wasUpgraded)) {
                    // When wasUpgraded is true, the map is searched again so a channel added by
                    // another thread is returned instead of Add throwing on a duplicate key.
                    if (wasUpgraded && _Channels.TryGetValue(key, out channel)) { // Recheck
                        return channel as IChannel<TMessage>;
                    }
                    var newChannel = new Channel<TMessage>();
                    _Channels.Add(key, newChannel);
                    return newChannel;
                }
            }
        }
    }
}
