/*
 * Stores items in a dictionary under keys produced by a caller-supplied function. After each Add,
 * Remove and Clear it raises PropertyChanged for Count and for Items, then CollectionChanged.
 * Synchronized returns a private wrapper that forwards most calls to the wrapped instance under a
 * lock. The wrapper captures the wrapped instance's notifications in a queue and raises them from
 * itself only after the outermost lock is released. Lookups and removals by item call the key
 * function again, so it must return the same key for an item for as long as the item is stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using PELMEDEX.Threading;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// Represents a notifying collection of keys and values.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys in the notifying keyed collection.</typeparam>
    /// <typeparam name="TItem">The type of the values in the notifying keyed collection.</typeparam>
    public class NotifyingKeyedCollection<TKey, TItem> : INotifyingKeyedCollection<TKey, TItem> where TKey : class where TItem : class
    {
        #region " Internal Values "

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyingKeyedCollection{TKey, TItem}"/> class.
        /// </summary>
        /// <param name="keyGetter">The function that, given an item, gets a key for that item.</param>
        public NotifyingKeyedCollection(Function<TItem, TKey> keyGetter)
        {
            // The key function is stored as given and is first called on Add, Contains or Remove
            // by item.
            _KeyGetter = keyGetter;
        }

        #endregion

        #region " Private Values "

        /// <summary>
        /// Uses the default equality comparer of TKey; enumeration and CopyTo follow the order of
        /// the dictionary's values.
        /// </summary>
        private readonly IDictionary<TKey, TItem> _Dictionary = new Dictionary<TKey, TItem>();
        private Function<TItem, TKey> _KeyGetter;

        #endregion

        #region " Helper Methods "

        /// <summary>
        /// Creates a synchronized wrapper class around the specified collection.
        /// </summary>
        /// <param name="collection">The collection to synchronize.</param>
        /// <returns>A synchronized wrapper class around the specified collection.</returns>
        public static NotifyingKeyedCollection<TKey, TItem> Synchronized(NotifyingKeyedCollection<TKey, TItem> collection)
        {
            // The wrapper attaches handlers to the given instance and shares its storage; changes
            // made directly on that instance bypass the lock, and their events wait in the queue
            // until the wrapper's next lock release.
            return new SyncNotifyingKeyedCollection<TKey, TItem>(collection);
        }

        #endregion

        #region " Public (overridable) Implementation "

        public virtual TKey GetKey(TItem item)
        {
            // Every add, lookup and removal by item goes through this call, so subclasses that
            // override it change how items are keyed.
            return _KeyGetter(item);
        }

        public virtual TItem this[TKey key]
        {
            get
            {
                Guard.ArgumentNotNull(key, "key");

                TItem value;
                // A missing key returns null instead of throwing, which the class constraint on
                // TItem allows.
                if (TryGetValue(key, out value))
                {
                    return value;
                }

                return null;
            }
        }

        protected virtual void OnAdded(TItem itemAdded)
        {
            // First, raise property changed for Count and Items
            OnPropertyChanged(new PropertyChangedEventArgs(NotifyingKeyedCollectionProperties.Count));
            OnPropertyChanged(new PropertyChangedEventArgs(NotifyingKeyedCollectionProperties.Items));

            // Then raise collection changed
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemAdded));
        }

        public virtual void Add(TItem item)
        {
            Guard.ArgumentNotNull(item, "item");

            var key = GetKey(item);
            // Dictionary.Add throws an ArgumentException on a duplicate key before OnAdded runs,
            // so a rejected item raises no notifications.
            _Dictionary.Add(key, item);

            OnAdded(item);
        }

        protected virtual void OnRemoved(TItem removedItem)
        {
            // First, raise property changed for Count and Items
            OnPropertyChanged(new PropertyChangedEventArgs(NotifyingKeyedCollectionProperties.Count));
            OnPropertyChanged(new PropertyChangedEventArgs(NotifyingKeyedCollectionProperties.Items));

            // Then raise collection changed
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItem));
        }

        public virtual bool Remove(TKey key)
        {
            Guard.ArgumentNotNull(key, "key");

            bool success = false;

            TItem item;
            // On a failed lookup item is left null, so the branch below is skipped and false is
            // returned with no events.
            if (!_Dictionary.TryGetValue(key, out item))
            {
                Diagnostics.CommonTraceTopics.Common.Status("Unable to find item to remove: {}", key);
            }

            Assumes.NotNull(item);
            if (item is object)
            {
                _Dictionary.Remove(key);
                success = true;

                OnRemoved(item);
            }

            return success;
        }

        public virtual bool Remove(TItem item)
        {
            Guard.ArgumentNotNull(item, "item");

            var key = GetKey(item);
            Assumes.NotNull(key);
            if (key == null)
                return false;

            // Removes whatever is stored under the item's key, even when that is a different
            // instance with an equal key.
            return Remove(key);
        }

        protected virtual void OnClear()
        {
            // First, raise property changed for Count and Items
            OnPropertyChanged(new PropertyChangedEventArgs(NotifyingKeyedCollectionProperties.Count));
            OnPropertyChanged(new PropertyChangedEventArgs(NotifyingKeyedCollectionProperties.Items));

            // Then raise collection changed
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public virtual void Clear()
        {
            _Dictionary.Clear();
            // Notifications are raised even when the collection was already empty; the Reset
            // action carries no items.
            OnClear();
        }

        public virtual bool ContainsKey(TKey key)
        {
            Guard.ArgumentNotNull(key, "key");

            return _Dictionary.ContainsKey(key);
        }

        public virtual bool Contains(TItem item)
        {
            Guard.ArgumentNotNull(item, "item");

            var key = GetKey(item);

            Assumes.NotNull(key);
            // Membership is decided by key alone, so an unstored instance whose key matches a
            // stored item counts as contained.
            return key != null && ContainsKey(key);
        }

        public virtual bool TryGetValue(TKey key, out TItem foundItem)
        {
            Guard.ArgumentNotNull(key, "key");

            if (!_Dictionary.TryGetValue(key, out foundItem))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region " Notifications"

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var handlers = CollectionChanged;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            var handlers = PropertyChanged;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        #endregion //Notifications

        #region " ICollection Implementation "

        public virtual void CopyTo(TItem[] array, int arrayIndex)
        {
            _Dictionary.Values.CopyTo(array, arrayIndex);
        }
        public virtual int Count
        {
            get
            {
                return _Dictionary.Count;
            }
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        public virtual IEnumerator<TItem> GetEnumerator()
        {
            return _Dictionary.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public virtual void CopyTo(Array array, int index)
        {
            // The bounds check runs before anything is written; for example, 3 items at index 2
            // fill array[2] through array[4].
            Guard.CanUseCopyTo(array, index, this._Dictionary.Count);

            int count = _Dictionary.Count;
            var enumerator = _Dictionary.Values.GetEnumerator();

            for (var i = 0; i < count; i++)
            {
                enumerator.MoveNext();

                // This is here to avoid a warning when building, apparently the value it defines is never used
                var unusedValue = enumerator.Current;

                array.SetValue(enumerator.Current, index);
                index ++;

            }
        }

        public virtual bool IsSynchronized
        {
            get { return false; }
        }

        public virtual object SyncRoot
        {
            // Returns the inner dictionary's sync root through its non-generic ICollection
            // interface.
            get { return (_Dictionary as ICollection).SyncRoot; }
        }

        #endregion //ICollection Implementation

        #region " Synchronized subclass "

        /// <summary>
        /// State lives in _Collection; the overrides here read and write that instance. The base
        /// class's own dictionary is not consulted by them.
        /// </summary>
        private class SyncNotifyingKeyedCollection<TSyncKey, TSyncItem> : NotifyingKeyedCollection<TSyncKey, TSyncItem>, IEnumerable where TSyncKey : class where TSyncItem : class
        {
            internal SyncNotifyingKeyedCollection(NotifyingKeyedCollection<TSyncKey, TSyncItem> collection)
                : base(collection._KeyGetter)
            {
                // Built from the wrapped instance's key function so GetKey behaves the same on
                // both objects.
                _Collection = collection;
                // The wrapped collection's notifications are queued and raised by this wrapper.
                collection.CollectionChanged += (s, e) => OnCollectionChanged(e);
                // Both subscriptions feed one queue, so the Count, Items and collection-change
                // events keep their original order.
                collection.PropertyChanged += (s, e) => { lock (_EventQueue) { _EventQueue.Enqueue(e); } };
                _LockCount = 0;
            }

            public override TSyncItem this[TSyncKey key]
            {
                get
                {
                    // This indexer, TryGetValue, GetKey, Count, IsReadOnly and the enumerators
                    // forward without calling RunActionWithLock.
                    return _Collection[key];
                }
            }

            public override bool Remove(TSyncKey key)
            {
                bool success = false;
                // The lambda writes the captured local, and the result is read after the lock has
                // been released.
                RunActionWithLock(() =>
                {
                    success = _Collection.Remove(key);
                });
                return success;
            }

            public override bool ContainsKey(TSyncKey key)
            {
                bool result = false;
                RunActionWithLock(() =>
                {
                    result = _Collection.ContainsKey(key);
                });
                return result;
            }

            public override bool TryGetValue(TSyncKey key, out TSyncItem foundItem)
            {
                return _Collection.TryGetValue(key, out foundItem);
            }

            public override TSyncKey GetKey(TSyncItem item)
            {
                return _Collection.GetKey(item);
            }

            public override void Add(TSyncItem item)
            {
                RunActionWithLock(() =>
                {
                    _Collection.Add(item);
                });
            }

            public override void Clear()
            {
                RunActionWithLock(() =>
                {
                    _Collection.Clear();
                });
            }

            public override bool Contains(TSyncItem item)
            {
                bool success = false;
                RunActionWithLock(() =>
                {
                    success = _Collection.Contains(item);
                });
                return success;
            }

            public override void CopyTo(TSyncItem[] array, int arrayIndex)
            {
                RunActionWithLock(() =>
                {
                    _Collection.CopyTo(array, arrayIndex);
                });
            }

            public override int Count
            {
                get
                {
                    return _Collection.Count;
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return _Collection.IsReadOnly;
                }
            }

            public override bool Remove(TSyncItem item)
            {
                bool success = false;
                RunActionWithLock(() =>
                {
                    success = _Collection.Remove(item);
                });
                return success;
            }

            public override IEnumerator<TSyncItem> GetEnumerator()
            {
                return _Collection.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _Collection.GetEnumerator();
            }

            public override void CopyTo(Array array, int index)
            {
                RunActionWithLock(() =>
                {
                    _Collection.CopyTo(array, index);
                });
            }

            public override bool IsSynchronized
            {
                get
                {
                    return true;
                }
            }

            public override object SyncRoot
            {
                get
                {
                    return _Collection.SyncRoot;
                }
            }

            #region " Synchronized notification handling "

            // Notifications, raised synchronously.

            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                // Overriding this sends the wrapped instance's collection changes, routed here by
                // the constructor handler, into the queue instead of raising them directly.
                QueueCollectionChangedEvent(e);
            }

            private void QueueCollectionChangedEvent(NotifyCollectionChangedEventArgs e)
            {
                lock (_EventQueue)
                {
                    _EventQueue.Enqueue(e);
                }
            }

            private void ProcessQueuedEvents()
            {
                Queue<EventArgs> tempQueue = new Queue<EventArgs>();
                EventArgs queuedEvent;

                // The queue is drained into a local copy under the queue lock, and the events are
                // raised afterwards, so handlers can enqueue new events without blocking on it.
                lock (_EventQueue)
                {
                    while (_EventQueue.Count > 0)
                    {
                        tempQueue.Enqueue(_EventQueue.Dequeue());
                    }
                }

                while (tempQueue.Count > 0)
                {
                    queuedEvent = tempQueue.Dequeue();

                    // Each entry is tested against both event argument types and is raised on the
                    // wrapper as the matching event.
                    var propertyEvent = queuedEvent as PropertyChangedEventArgs;
                    if (propertyEvent is object)
                    {
                        EventsHelper.UnsafeRaise(this.PropertyChanged, this, propertyEvent);
                    }

                    var collectionEvent = queuedEvent as NotifyCollectionChangedEventArgs;
                    if (collectionEvent is object)
                    {
                        EventsHelper.UnsafeRaise(this.CollectionChanged, this, collectionEvent);
                    }
                }
            }

            #endregion //Synchronized notification handling

            #region " Locking "

            protected IDisposable GetDisposableLock()
            {
                // The lambda passed as the last argument calls UnlockAction, which undoes the
                // depth increment below.
                var lockResult = DisposableLock.Lock(_Lock, null, o => UnlockAction());

                // Counts nested lock depth; for example, an Add at depth 1 queues Count, Items and
                // Add events, which are raised when the depth returns to 0.
                Interlocked.Increment(ref _LockCount);

                return lockResult;
            }

            private void UnlockAction()
            {
                Interlocked.Decrement(ref _LockCount);

                // Only the outermost release raises events, so nested calls leave their events
                // queued for it.
                if (_LockCount == 0)
                {
                    ProcessQueuedEvents();
                }
            }

            private void RunActionWithLock(Action actionToRun)
            {
                // The using block disposes the lock object even when the action throws, for
                // example on a duplicate key in Add.
                using (GetDisposableLock())
                {
                    actionToRun();
                }
            }
            #endregion //Locking

            /// <summary>
            /// Guards the forwarded operations; _EventQueue is locked separately, so enqueuing from
            /// handlers does not depend on this lock.
            /// </summary>
            private readonly object _Lock = new object();
            private readonly Queue<EventArgs> _EventQueue = new Queue<EventArgs>();
            /// <summary>
            /// Changed only through Interlocked in GetDisposableLock and UnlockAction.
            /// </summary>
            private int _LockCount;
            private NotifyingKeyedCollection<TSyncKey, TSyncItem> _Collection;
        }

        #endregion // Sychronized class
    }

    /// <summary>
    /// Static collection of the literal notifying keyed collection names.
    /// </summary>
    public static class NotifyingKeyedCollectionProperties
    {
        /// <summary>
        /// nameof yields "Count", matching the property name that binding clients watch; Items is a
        /// literal name used with the same events.
        /// </summary>
        public static readonly string Count = nameof(NotifyingKeyedCollection<object, object>.Count);
        public static readonly string Items = "Items";
    }
}
