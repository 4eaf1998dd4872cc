using System.Collections.Generic;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// ISharedCacheConsumer interface used by SharedCacheHelper class.
    /// Consumer of the cache needs a callback/event method, a "get list" of the object
    /// and possibly a method to get watch state.
    /// </summary>
    /// <typeparam name="TObjectEntry">Watched object type.</typeparam>
    /// <typeparam name="TObjectEntryHash">Hash method to compare and find object in list, etc.</typeparam>
    internal interface ISharedCacheConsumer<TObjectEntry, TObjectEntryHash>
    {
        /// <summary>
        /// Incremental update - same as (your) OnObjectsChanged(WatchedObjectBaseChangedEventArgs<ContactDirectoryTrackerEntryWatch> e).
        /// The callback to consumer of SharedCacheHelper.  Since helper is one-step removed, it will handle making the
        /// entries on the list read-only before it makes the call.
        /// </summary>
        /// <param name="objChangedItems">A newly created WatchedObjectBaseChangedEventArgs<TObjectEntry>.</param>
        void ConsumerUpdateChanges(object objChangedItems);

        /// <summary>
        /// Need a method to get the list, so we can "acquire" a reference that we can
        /// make adjustments to.  As this is a shared cache, we need a lock here.
        /// </summary>
        /// <returns>The cached list.</returns>
        List<TObjectEntry> ConsumerGetList();

        /// <summary>
        /// For any implementation-specific rules regarding whether or not item should be on the list.
        /// </summary>
        /// <param name="entry">The entry object to check the watch for.</param>
        /// <returns>Whether the entry is being watched or not.</returns>
        bool ConsumerIsWatching(TObjectEntry entry);
    }
}
