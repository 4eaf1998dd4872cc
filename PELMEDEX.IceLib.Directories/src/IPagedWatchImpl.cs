using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Paged Watch implementation used by the ContactDirectory API.
    /// This is the same implementation used by PagedWatchHelper<TWatchedObject>
    /// to provide paged watch functionality, but is only suitable for the ContactDirectory
    /// and is not for public consumption.
    /// </summary>
    internal interface IPagedWatchImpl
    {
        /// <summary>
        /// Gets the total count of items in the directory.
        /// </summary>
        /// <returns>The number of items in the directory.</returns>
        int GetTotalCount();

        /// <summary>
        /// Gets the number of items in the directory after the filter is applied.
        /// </summary>
        /// <returns>The current number of items in the directory.</returns>
        int GetFilteredCount();

        /// <summary>
        /// Gets a ReadOnlyCollection of the current paged objects.
        /// </summary>
        /// <returns>A readonly collection of objects.</returns>
        ReadOnlyCollection<ContactEntry> GetPagedWatchedObjects();

        /// <summary>
        /// Reset the watch (clears the list but maintains settings).
        /// </summary>
        void ResetPagedWatch();

        /// <summary>
        /// Whether the watch is watching.
        /// </summary>
        /// <returns>True if watching, false otherwise.</returns>
        bool IsWatching();

        /// <summary>
        /// Start watching.
        /// </summary>
        /// <param name="watchSettings">The watch settings to start watching with.</param>
        void StartPagedWatching(ContactDirectoryWatchSettings watchSettings);

        /// <summary>
        /// Change the current list settings.
        /// </summary>
        /// <param name="watchSettings">The new settings to apply the list to.</param>
        void ChangePagedWatching(ContactDirectoryWatchSettings watchSettings);

        /// <summary>
        /// Stop watching.
        /// </summary>
        void StopPagedWatching();

        /// <summary>
        /// Refresh the paged watch.
        /// </summary>
        void RefreshPagedWatch();
    }
}
