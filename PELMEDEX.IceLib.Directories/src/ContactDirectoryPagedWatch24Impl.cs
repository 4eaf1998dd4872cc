using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    using System;

    /// <summary>
    /// Paged watch that pages, sorts and filters a local cached ContactDirectory on the client,
    /// then forwards the changes to the parent directory.
    /// </summary>
    internal class ContactDirectoryPagedWatch24Impl : IPagedWatchImpl
    {
        private readonly object _SyncRoot = new object();

        private DirectoriesManager _DirectoriesManager;
        private DirectoryMetadata _Metadata;
        private List<ContactEntry> _AllList = new List<ContactEntry>();
        private List<ContactEntry> _ViewedList = new List<ContactEntry>();

        private ContactDirectory _LocalContactDirectory;

        private ContactDirectoryWatchSettings _WatchSettings;
        private int _FilteredCount;
        private readonly ContactDirectory _ParentContactDirectory;
        private bool _ChangeNotificationWatchInProgress = false;
        
        // Paged Watch 2.4 caching impl

        public ContactDirectoryPagedWatch24Impl(DirectoriesManager directoriesManager, DirectoryMetadata metaData, ContactDirectory parentContactDirectory, bool cachingEnabled)
        {
            TraceTopics.Directories.status("ContactDirectoryPagedWatch24Impl - using 2.4 client side caching! cachingEnabled={}", cachingEnabled.ToString());

            _DirectoriesManager = directoriesManager;
            _Metadata = metaData;
            _ParentContactDirectory = parentContactDirectory;

            _LocalContactDirectory = new ContactDirectory(directoriesManager, metaData, this, cachingEnabled);
        }


        private void InitView(ContactDirectoryWatchSettings settings)
        {
            ResetPagedWatch();
            _WatchSettings = settings;
        }

        /// <summary>
        /// Rebuilds the paged view from the whole cache every time; the parameters are ref so
        /// callers can fill either the live fields or scratch lists.
        /// </summary>
        private void CacheViewedItems(ref List<ContactEntry> viewedList, ref List<ContactEntry> allList, ref int filteredCount)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // Clear the all list and the view list
                    allList.Clear();
                    viewedList.Clear();

                    filteredCount = 0;

                    // Read in the local contact cache for sorting and filtering
                    // Do this every time to go against possible insert changes.  This is necessary because we don't
                    // want to store a view all filter list anywhere.  Caching optimizations will probably improve this.
                    allList.AddRange(_LocalContactDirectory.GetList());

                    // If there is a sort, sort it
                    if (_WatchSettings.HasSort)
                    {
                        allList.Sort(ViewSortComparison);
                    }

                    // If viewing all users
                    if (_WatchSettings.WantsAll)
                    {
                        viewedList.AddRange(allList);
                        filteredCount = allList.Count;
                    }
                    // If not viewing everything populate it in the way the server does.
                    else
                    {
                        // If we have a filter
                        if (_WatchSettings.HasFilter)
                        {
                            // First get the start index
                            var filterIndex = 0;
                            // Skips the first Index matches and then takes up to Count, e.g. Index
                            // 10 and Count 5 gives matches 11 to 15.
                            for (var x = 0; viewedList.Count < _WatchSettings.Count && x < allList.Count; x++)
                            {
                                var entry = allList[x];

                                if (entry.ContactEntryImpl.MatchesFilter(_WatchSettings.FilterItems))
                                {
                                    ++filterIndex;

                                    // Now that the filter has passed add it if we are through the offset
                                    if (filterIndex > _WatchSettings.Index)
                                    {
                                        viewedList.Add(entry);
                                    }
                                }
                            }

                            // Now figure out the filtered count
                            for (var x = 0; x < allList.Count; ++x)
                            {
                                var entry = allList[x];

                                if (entry.ContactEntryImpl.MatchesFilter(_WatchSettings.FilterItems))
                                {
                                    filteredCount = filteredCount + 1;
                                }
                            }
                        }
                        // No filter - it's much easier
                        else
                        {
                            filteredCount = allList.Count;

                            // Take the items starting at the requested index
                            for (var x = _WatchSettings.Index; viewedList.Count < _WatchSettings.Count && x < allList.Count; x++)
                            {
                                var entry = allList[x];

                                viewedList.Add(entry);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies the sort items in order and the first non-zero comparison decides; descending
        /// flips the sign.
        /// </summary>
        internal int ViewSortComparison(ContactEntry x, ContactEntry y)
        {
            foreach (var watchSettingsSortItem in _WatchSettings.SortItems)
            {
                var multiplier = ( watchSettingsSortItem.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? 1 : -1 );
                
                var compareResult = ContactEntryImpl.CompareProperty(
                    watchSettingsSortItem.Property,
                    x.ContactEntryImpl,
                    y.ContactEntryImpl);

                if (compareResult != 0)
                {
                    return compareResult * multiplier;
                }
            }

            return 0;
        }

        public int GetTotalCount()
        {
            // Counts the cached list as last rebuilt, so it is 0 after a reset until the next
            // caching pass.
            return _AllList.Count;
        }

        public int GetFilteredCount()
        {
            return _FilteredCount;
        }

        public ReadOnlyCollection<ContactEntry> GetPagedWatchedObjects()
        {
            return _ViewedList.AsReadOnly();
        }

        public void ResetPagedWatch()
        {
            _WatchSettings = null;

            _AllList.Clear();
            _ViewedList.Clear();

            _FilteredCount = 0;
        }

        public bool IsWatching()
        {
            if (_WatchSettings == null)
            {
                return false;
            }

            // Settings are cleared on stop and reset, so a stopped watch reports false even while
            // the local directory still watches.
            return _LocalContactDirectory.IsWatching();
        }

        private void _LocalContactDirectory_ContactDirectoryChanged(object sender, DirectoryEventArgs<ContactEntry> e)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Paged watch24 got change notification");

                    // After a stop or reset there are no settings and no view, so the change is
                    // dropped; the local directory may still be watching.
                    if (_WatchSettings == null)
                    {
                        return;
                    }

                    var added = new List<ContactEntry>();
                    var removed = new List<ContactEntry>();
                    var changed = new SortedList<ContactEntry, List<Enum>>();
                    
                    // Start off by reading in all of the items and then re-caching them.
                    var localViewedList = new List<ContactEntry>();
                    var localAllList = new List<ContactEntry>();
                    int localFilteredCount = 0;
                    // Built into local lists outside the lock, then compared against the current
                    // view to work out what changed, was added or was removed.
                    CacheViewedItems(ref localViewedList, ref localAllList, ref localFilteredCount);

                    lock (_SyncRoot)
                    {
                        // First resync all the changed records and move over the changed items
                        foreach (var item in e.Changed)
                        {
                            var match = new ContactDirectory.MatchByEntryId(item.EntryId);
                            var itemNewer = localViewedList.Find(match.Match);

                            if (itemNewer != null)
                            {
                                var viewedItemIndex = _ViewedList.IndexOf(itemNewer);
                                var newViewedItemIndexIndex = localViewedList.IndexOf(itemNewer);

                                // If the item was already viewed add it to the changed items, else remove it from the update list
                                if (viewedItemIndex >= 0 && newViewedItemIndexIndex == viewedItemIndex)
                                {
                                    var changedProperties = new List<Enum>(e.GetChangedProperties(item));
                                    changed.Add(itemNewer, changedProperties);
                                }
                                else
                                {
                                    // Remove it since it has moved into the view!
                                    _ViewedList.Remove(itemNewer);
                                }
                            }

                            // If we couldn't find the item we will add it in next
                        }

                        // Now go through all the newer items
                        foreach (var item in localViewedList)
                        {
                            var match = new ContactDirectory.MatchByEntryId(item.EntryId);

                            if (_ViewedList.Find(match.Match) == null)
                            {
                                // We don't have it, so it's been added
                                added.Add(item);
                            }
                        }

                        // Now go through the old items and find everything that was removed
                        foreach (var item in _ViewedList)
                        {
                            var match = new ContactDirectory.MatchByEntryId(item.EntryId);

                            if (localViewedList.Find(match.Match) == null)
                            {
                                // We have no records of the item, so it was removed
                                removed.Add(item);
                            }
                        }
                    }

                    // Old and new lists are swapped only after the diff, because the diff needs
                    // the previous view.
                    _AllList = localAllList;
                    _ViewedList = localViewedList;

                    // Changes, removals and additions go out as three separate notifications in
                    // this order, and each is skipped when empty.
                    if (changed.Count > 0)
                    {
                        TraceTopics.Directories.status("Paged watch24 sending change notification");
                        _ParentContactDirectory.OnObjectsChanged(changed, null, null);
                    }

                    if (removed.Count > 0)
                    {
                        TraceTopics.Directories.status("Paged watch24 sending removed notification");
                        _ParentContactDirectory.OnObjectsChanged(null, null, removed);
                    }

                    if (added.Count > 0)
                    {
                        TraceTopics.Directories.status("Paged watch24 sending added notification");
                        _ParentContactDirectory.OnObjectsChanged(null, added, null);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }

            } // scope
        }

        public void StartPagedWatching(ContactDirectoryWatchSettings watchSettings)
        {
            using (TraceTopics.Directories.scope("ContactDirectoryPagedWatch24Impl StartPagedWatching"))
            {
                _WatchSettings = watchSettings;

                // Only add this the first time
                if (!_ChangeNotificationWatchInProgress)
                {
                    _LocalContactDirectory.ContactDirectoryChanged += _LocalContactDirectory_ContactDirectoryChanged;
                    _ChangeNotificationWatchInProgress = true;
                }

                _LocalContactDirectory.StartWatching();

                CacheViewedItems(ref _ViewedList, ref _AllList, ref _FilteredCount);
            }
        }

        public void ChangePagedWatching(ContactDirectoryWatchSettings watchSettings)
        {
            using (TraceTopics.Directories.scope("ContactDirectoryPagedWatch24Impl ChangePagedWatching"))
            {
                // Set the watch settings and just read them back in
                _WatchSettings = watchSettings;
                CacheViewedItems(ref _ViewedList, ref _AllList, ref _FilteredCount);
            }
        }

        public void StopPagedWatching()
        {
            using (TraceTopics.Directories.scope("ContactDirectoryPagedWatch24Impl StopPagedWatching"))
            {
                _WatchSettings = null;
                _LocalContactDirectory.StopWatching();
            }
        }

        public void RefreshPagedWatch()
        {
            using (TraceTopics.Directories.scope("ContactDirectoryPagedWatch24Impl RefreshPagedWatch"))
            {
                if (_WatchSettings != null)
                {
                    // Refresh is a simple as making a (simple) call to change paged watch
                    ChangePagedWatching(_WatchSettings);
                }
            }
        }
    }
}
