using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>Arguments used when retrieving information from Interactions Manager QueueContentsChanged.</summary>
    public class QueueContentsChangedEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>Constructs a QueueContentsChangedEventArgs instance.</summary>
        /// <param name="queueContentsChanges">queueContentsChanges.</param>
        internal QueueContentsChangedEventArgs(QueueContentsChanges queueContentsChanges)
        {
            // A guard failure is traced here and then thrown again unchanged.
            try
            {
                PELMEDEX.Guard.ArgumentNotNull(queueContentsChanges, "queueContentsChanges");
                _QueueContentsChanges = queueContentsChanges;
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e);
                throw;
            }
        }

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Gets the list of interactions items that were added.
        /// </summary>
        public ReadOnlyCollection<QueueItemAttributes> ItemsAdded
        {
            get
            {
                // A category the server never reported is null in the changes object. It is shown
                // to callers as an empty collection.
                return CreateSafeReadOnlyCollection(_QueueContentsChanges.ItemsAdded);
            }
        }

        /// <summary>
        /// Gets the list of interactions items that were changed.
        /// </summary>
        public ReadOnlyCollection<QueueItemAttributes> ItemsChanged
        {
            get
            {
                return CreateSafeReadOnlyCollection(_QueueContentsChanges.ItemsChanged);
            }
        }

        /// <summary>
        /// Gets the list of interactions items that were removed.
        /// </summary>
        public ReadOnlyCollection<QueueItem> ItemsRemoved
        {
            get
            {
                return CreateSafeReadOnlyCollection(_QueueContentsChanges.ItemsRemoved);
            }
        }
        /// <summary>
        /// Gets the list of conferencing interactions items that were added
        /// </summary>
        public ReadOnlyCollection<QueueConferenceItemAttributes> ConferenceItemsAdded
        {
            get { return CreateSafeReadOnlyCollection(_QueueContentsChanges.ConferenceItemsAdded); }
        }

        /// <summary>
        /// Gets the list of conferencing interactions items that were changed.
        /// </summary>
        public ReadOnlyCollection<QueueConferenceItemAttributes> ConferenceItemsChanged
        {
            get
            {
                return CreateSafeReadOnlyCollection(_QueueContentsChanges.ConferenceItemsChanged);
            }
        }

        /// <summary>
        /// Gets the list of interactions items that were removed.
        /// </summary>
        public ReadOnlyCollection<QueueConferenceItem> ConferenceItemsRemoved
        {
            get
            {
                return CreateSafeReadOnlyCollection(_QueueContentsChanges.ConferenceItemsRemoved);
            }
        }

        #endregion

        /// <summary>
        /// Creates a safe read only collection for TItems.
        /// </summary>
        private static ReadOnlyCollection<TItem> CreateSafeReadOnlyCollection<TItem>(Collection<TItem> collection)
            where TItem : class
        {
            // Both results are read-only views; neither is a copy. The fallback is a new empty
            // collection each time, and the real collection is wrapped without copying, so later
            // additions to it show through.
            return new ReadOnlyCollection<TItem>(collection ?? new Collection<TItem>());
        }

        #region Private Data

        /// <summary>
        /// Callers use it only through the read-only wrappers built in each property getter.
        /// </summary>
        private readonly QueueContentsChanges _QueueContentsChanges;

        #endregion
    }
}
