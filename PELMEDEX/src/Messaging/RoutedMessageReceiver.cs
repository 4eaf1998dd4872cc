/*
 * Adapts an Action into a subscriber that invokes it through an ActionReference.
 */
namespace PELMEDEX.Messaging {
    using System;
    using System.Collections.Generic;

    internal class RoutedMessageReceiver<TMessage> : IReceiveMessage<TMessage> {
        /// <summary>
        /// Strong references here keep each receiver alive even though Channel holds it weakly. A
        /// receiver leaves the cache only after its action's target is gone.
        /// </summary>
        static readonly List<object> _Cache = new List<object>();
        readonly ActionReference _ActionReference;

        public RoutedMessageReceiver(Action<TMessage> action) {
            Guard.ArgumentNotNull(action, "action");
            _ActionReference = new ActionReference(action);
            _Cache.Add(this);
        }

        public void OnNext(TMessage message) {
            var action = _ActionReference.Target as Action<TMessage>;
            if (action != null) {
                action(message);
            } else {
                _Cache.Remove(this);
            }
        }
    }
}
