/*
 * Keeps a client-side cache of one server contact directory, loads it in pages, keeps it current
 * from add, change and remove notifications, and passes the results on to ContactDirectory
 * watchers and a shared cache. StartWatchingImpl reads a locally stored copy of the directory,
 * then QueryDirectory asks the server for pages of 100 rows. With each page it sends an MD5 digest
 * of the cached rows in that window, and a reply with code 63 makes those cached rows be reused
 * instead of resent. The merged rows are written back to the local file, and notifications are
 * requested once the load is done. The static notification handlers route messages by directory
 * name to HandleAddOrChange or HandleRemove, which update the base cache, tell watchers and
 * rewrite the file. Changed entries are handed to the shared cache, and ConsumerUpdateChanges
 * filters shared changes for each watcher.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Security.Cryptography;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// A watched contact entry on it's directory.
    /// </summary>
    internal class ContactDirectoryCacheImpl : DirectoriesWatcherCache<ContactEntry, ContactEntryHash, ContactEntryHelper>, ISharedCacheConsumer<ContactEntry, ContactEntryHash>
    {
        /// <summary>
        /// The number of directory entries to query per request
        /// </summary>
        private const int _RowsPerQuery = 100;

        /// <summary>
        /// Tracks the currently stored pendingstatus from statistics.
        /// Object is null if there are no statistics, to be compared
        /// against the return value of GetDirectoryStatistics, which
        /// can also return a null value
        /// </summary>
        public PendingStatus PendingStatus { get; private set; }

        /// <summary>
        /// The manager.
        /// </summary>
        internal DirectoriesManager DirectoriesManager { get; private set; }

        /// <summary>
        /// Metadata associated with this watcher.
        /// </summary>
        internal DirectoryMetadata Metadata { get; private set; }

        /// <summary>
        /// Key under which SharedCacheFactory hands out the shared cache, built from the manager
        /// and the metadata; StartWatchingImpl reuses the same key when it has to register again.
        /// </summary>
        private readonly SharedKey _SharedKey;

        /// <summary>
        /// Local stored copy of this directory: read once at the start of a watch to supply rows
        /// for hashing, and rewritten after a query or after any update that adds or removes rows.
        /// </summary>
        private readonly ContactDirectoryFile _ContactDirectoryFile;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="directoriesManager"></param>
        /// <param name="metaData"></param>
        /// <param name="cachingEnabled"></param>
        internal ContactDirectoryCacheImpl(DirectoriesManager directoriesManager, DirectoryMetadata metaData, bool cachingEnabled)
        {
            // Starts at None. Only QueryDirectory sets Pending, and Pending becomes Completed
            // either on a later query whose last page is not pending or on the first add/change
            // notification.
            PendingStatus = PendingStatus.None;

            try
            {
                DirectoriesManager = directoriesManager;
                Metadata = metaData;
                // The file parameters take the session, the caching flag and the directory id from
                // the metadata; DirectoriesManager must already be assigned because its Session is
                // read here.
                _ContactDirectoryFile = new ContactDirectoryFile(new ContactDirectoryParameters(DirectoriesManager.Session, cachingEnabled, metaData.Id));
                _SharedKey = new SharedKey(DirectoriesManager, Metadata);
                // Registering passes this instance as a consumer of the shared cache, so the key
                // must be built first; the same call is repeated in StartWatchingImpl when
                // consumers are gone.
                SharedCache = SharedCacheFactory.GetInstance().GetCache(_SharedKey, this);
                // ToString reads Metadata, so this trace works only because Metadata was assigned
                // above.
                TraceTopics.Directories.status("Created internal contact directory cache: {}", this);
            }
            catch (Exception exception)
            {
                // Every method in this class logs failures through the Directories trace topic and
                // rethrows with a bare throw, so the caller sees the original exception and stack
                // trace.
                TraceTopics.Directories.exception(exception);
                throw;
            }
        }

        /// <summary>
        /// ToString() override for debugging.
        /// </summary>
        /// <returns>readable string</returns>
        public override string ToString()
        {
            return string.Format("Category={0}, Id={1}, Name={2}",
                                 Metadata.Category, Metadata.Id, Metadata.DisplayName);
        }

        /// <summary>
        /// Rewrites the local directory file from the metadata and the full set of currently
        /// watched objects. It runs after any update that added, changed or removed rows, so the
        /// next StartWatchingImpl has an up-to-date copy to hash against.
        /// </summary>
        internal void RefreshClientSideFileCache()
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    _ContactDirectoryFile.WriteContactDirectory(Metadata, GetAllWatchedObjects());
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Called by the ContactDirectoriesFactory when this watcher's cache has changed updated objects that need to be reflected to
        /// directory watchers.
        /// </summary>
        /// <param name="objChangedItems">The changed objects.  This object must be the same type as the U parameter for the SharedCache.</param>
        public void ConsumerUpdateChanges(object objChangedItems)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // The parameter is typed object. A value that is not a
                    // SortedList<ContactEntry, List<Enum>>, or null, gives null here and leads
                    // only to a trace, not an exception.
                    SortedList<ContactEntry, List<Enum>> changedItems = objChangedItems as SortedList<ContactEntry, List<Enum>>;
                    if (changedItems != null)
                    {
                        TraceTopics.Directories.status("Sending change updates for this watcher's cache");

                        // We need to loop through all of the watchers, because each watcher may have a different set of items to send updates for.
                        List<object> objectWatchersClone = GetSafeObjectWatchersList();
                        // Loops over a copy from GetSafeObjectWatchersList, so watchers added or
                        // removed during notification do not disturb the loop. Each element is
                        // cast to ContactDirectory, and an element of another type throws
                        // InvalidCastException.
                        foreach (ContactDirectory objectWatcher in objectWatchersClone)
                        {
                            // Create a new sorted list so we only return items that the watcher knows about.

                            SortedList<ContactEntry, List<Enum>> objectWatcherChangedItems = new SortedList<ContactEntry, List<Enum>>();
                            foreach (KeyValuePair<ContactEntry, List<Enum>> changedItem in changedItems)
                            {
                                // Keeps only entries this cache still finds by EntryId. For
                                // example, if three changes arrive and one of those entries was
                                // removed meanwhile, the watcher is told about two.
                                if (TryFindObject(changedItem.Key.EntryId) != null)
                                {
                                    objectWatcherChangedItems.Add(changedItem.Key, changedItem.Value);
                                }
                            }

                            if (objectWatcherChangedItems.Count > 0)
                            {
                                // Changed items go in the first argument slot, with added and
                                // removed left null. HandleAddOrChange and HandleRemove fill the
                                // second and third slots the same way.
                                objectWatcher.OnObjectsChanged(objectWatcherChangedItems, null, null);
                                // The file is rewritten after each watcher that received at least
                                // one change, not once for the whole batch.
                                RefreshClientSideFileCache();
                            }
                            else
                            {
                                // A batch with nothing this cache still holds sends nothing and
                                // leaves the file untouched.
                                TraceTopics.Directories.status("No objects in this watcher's view");
                            }
                        }
                    }
                    else
                    {
                        TraceTopics.Directories.status("ConsumerUpdateChanges Null changedItems!");
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Called by the ContactDirectoriesFactory 
        /// </summary>
        public List<ContactEntry> ConsumerGetList()
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // Gives the shared cache the full list of entries this cache watches.
                    return GetAllWatchedObjects();
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Called by the ContactDirectoriesFactory to determine if this cache is
        /// watching a particular item in it's cache.
        /// </summary>
        /// <returns></returns>
        public bool ConsumerIsWatching(ContactEntry entry)
        {
            // A null entry throws NullReferenceException when EntryId is read; like every other
            // failure it is logged and rethrown.
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // Check to see if the current cached list of watched objects has a directory entry in it.  True if found, false if not found.
                    return (TryFindObject(entry.EntryId) != null);
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles an addChange message
        /// </summary>
        internal void HandleAddOrChange(List<ContactEntry> rows)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // if the directory was pending, an add/change means it is now complete
                    if (PendingStatus == PendingStatus.Pending)
                    {
                        // Any add/change notification counts as the end of the pending state, even
                        // if every row in it is ignored below.
                        PendingStatus = PendingStatus.Completed;
                        TraceTopics.Directories.note("Directory {} was pending, but is now considered complete, due to an add/change event", Metadata.DisplayName);
                    }

                    // Both collections stay null until first needed. An update with no added or
                    // changed rows therefore triggers no broadcast, no watcher call and no file
                    // write.
                    List<ContactEntry> addedItems = null;
                    SortedList<ContactEntry, List<Enum>> changedItems = null;

                    foreach (ContactEntry row in rows)
                    {
                        // Update or add in the cache
                        ContactEntry updatedEntry;
                        List<Enum> enumList;
                        // The base cache decides the disposition and returns the stored entry and
                        // its change list. Only Added and Changed are acted on; every other value
                        // is traced and dropped.
                        UpdateDisposition disposition = UpdateObjectInCache(row.EntryId, row, out updatedEntry, out enumList);
                        TraceTopics.Directories.status("Got update disposition = {} for entry = {}", disposition, row.EntryId);

                        if (disposition == UpdateDisposition.Changed)
                        {
                            if (changedItems == null)
                            {
                                changedItems = new SortedList<ContactEntry, List<Enum>>();
                            }
                            // SortedList.Add throws ArgumentException for a key already present,
                            // so one batch must not report the same entry as changed twice.
                            changedItems.Add(updatedEntry, enumList);
                        }
                        else if (disposition == UpdateDisposition.Added)
                        {
                            // Tell all our watchers about the added item.
                            if (addedItems == null)
                            {
                                addedItems = new List<ContactEntry>();
                            }
                            addedItems.Add(updatedEntry);
                        }
                        else
                        {
                            TraceTopics.Directories.status("Ignoring change on contact entry: {}", row.EntryId);
                        }
                    }

                    // Tell the consumer caches about the changed items.
                    if (changedItems != null)
                    {
                        // Changed entries go to the shared cache, with this cache passed as the
                        // source, rather than straight to the watchers.
                        SharedCache.BroadcastObjectChange(this, changedItems);
                    }

                    // Now tell all our watcher(s) about the item.
                    if (addedItems != null)
                    {
                        List<object> objectWatchersClone = GetSafeObjectWatchersList();
                        foreach (ContactDirectory objectWatcher in objectWatchersClone)
                        {
                            // Added items go in the second argument slot.
                            objectWatcher.OnObjectsChanged(null, addedItems, null);
                        }
                        // Written once, after all watchers have been told, not once per watcher.
                        RefreshClientSideFileCache();
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles a removedd message
        /// </summary>
        /// <param name="rows"></param>
        internal void HandleRemove(List<ContactEntry> rows)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // Created up front, unlike the lazy lists in HandleAddOrChange, and checked by
                    // Count afterwards.
                    List<ContactEntry> removedItems = new List<ContactEntry>();

                    foreach (ContactEntry row in rows)
                    {
                        // Check to see if the item is in the cache and remove it.
                        ContactEntry removedItem = RemoveObjectFromCache(row.EntryId);
                        // RemoveObjectFromCache returns null for ids the cache does not hold, so
                        // removals for unknown entries are dropped. If none remain, watchers and
                        // the file are left alone.
                        if (removedItem != null)
                        {
                            removedItems.Add(removedItem);
                        }
                    }
                    if (removedItems.Count > 0)
                    {
                        // Now tell all our watcher(s) about the item.
                        List<object> objectWatchersClone = GetSafeObjectWatchersList();
                        foreach (ContactDirectory objectWatcher in objectWatchersClone)
                        {
                            // Removed items go in the third argument slot.
                            objectWatcher.OnObjectsChanged(null, null, removedItems);
                        }
                        RefreshClientSideFileCache();
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Do the actual query.
        /// </summary>
        protected override void StartWatchingImpl()
        {
            bool cancelled;
            // The synchronous path passes no async state. QueryDirectory therefore never checks
            // for cancellation, and the cancelled result is discarded.
            StartWatchingImpl(null, out cancelled);
        }

        /// <summary>
        /// Start the watch for this object.
        /// </summary>
        /// <param name="asyncState">Optional - only passed by the async variant</param>
        /// <param name="cancelled">True if cancelled - only set for async calls</param>
        protected override void StartWatchingImpl(AsyncTaskState asyncState, out bool cancelled)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    ContactDirectory.AsyncContactDirectoryState directoryState = null;
                    if (asyncState != null)
                    {
                        // A non-null state must be a ContactDirectory.AsyncContactDirectoryState;
                        // any other type makes this cast throw InvalidCastException.
                        directoryState = (ContactDirectory.AsyncContactDirectoryState)asyncState;
                    }

                    // read our local client file cache
                    List<ContactEntryImpl> cachedContactList = _ContactDirectoryFile.ReadContactDirectory();

                    // QueryDirectoryRows appends into this list page by page. It starts empty, so
                    // it holds only the rows of this query.
                    List<ContactEntry> directoryEntries = new List<ContactEntry>();

                    // Metadata.Id is sent to the server as the directory name.
                    if (QueryDirectory(Metadata.Id, cachedContactList, directoryEntries, directoryState))
                    {
                        // update the local cache
                        MergeObjectsIntoCache(directoryEntries);

                        // Written right after the merge so the stored copy matches the cache and
                        // the next start has rows to hash against.
                        _ContactDirectoryFile.WriteContactDirectory(Metadata, GetAllWatchedObjects());

                        // cancelled is false even when a page returned a failure code, because
                        // QueryDirectory returns false only on cancellation.
                        cancelled = false;

                        // Register again as a consumer if the shared cache has lost its consumers while the query was running.
                        if (SharedCache == null || SharedCache.ConsumerCount == 0)
                        {
                            // Uses the same key as the constructor, so this cache registers again
                            // under the same shared cache identity.
                            SharedCache = SharedCacheFactory.GetInstance().GetCache(_SharedKey, this);
                        }
                    }
                    else
                    {
                        // On cancellation nothing is merged and the file is not rewritten; rows
                        // already collected are dropped along with the local list.
                        cancelled = true;
                        TraceTopics.Directories.warning("Query cancelled, removing watch.");
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stop watching the directory.
        /// </summary>
        protected override void StopWatchingImpl()
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Attempting to stop notifications...");
                    // Notifications are stopped before the directory watch, the reverse of the
                    // start path, which asks for notifications only after all pages are read.
                    DirectoriesManager.TryStopMetadataNotificationWatch(this);

                    DirectoriesManager.StopContactDirectoryWatch(this);
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Helper method to query a directory.
        /// </summary>
        private bool QueryDirectory(string directoryName, List<ContactEntryImpl> cachedContactList, List<ContactEntry> directoryResultList, ContactDirectory.AsyncContactDirectoryState directoryState)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Directory Name: {}", directoryName);

                    // start moves forward by _RowsPerQuery after each page that asks to continue,
                    // giving 0, 100, 200 and so on.
                    int start = 0;
                    int rowsRead;
                    bool pending;
                    // Loops while QueryDirectoryRows returns true. The final call, the one that
                    // returned false, still set rowsRead and pending, and the code after the loop
                    // uses both. Example: 250 rows and an empty cache. The pages at 0 and 100 each
                    // return 100 rows and true. The page at 200 returns 50 rows and false, so
                    // progress ends at 250.
                    while (QueryDirectoryRows(directoryName, cachedContactList, start, _RowsPerQuery, directoryResultList, out rowsRead, out pending))
                    {
                        start += _RowsPerQuery;

                        if (directoryState != null)
                        {
                            // Cancellation is checked only between pages, so a page already
                            // requested is read in full before the method returns false.
                            if (directoryState.Cancelled == false)
                            {
                                // RunningTotalCount adds up across pages for progress reporting.
                                directoryState.StartWatchingArgs.RunningTotalCount += rowsRead;
                                directoryState.ContactDirectory.AsyncTaskTracker.UpdateProgress(directoryState);
                            }
                            else
                            {
                                TraceTopics.Directories.status("Request has been canceled, exiting loop.");
                                return false;
                            }
                        }
                    }

                    // Counts the rows of the final page, which the loop body never saw because
                    // that call returned false.
                    if (directoryState != null)
                    {
                        if (directoryState.Cancelled == false)
                        {
                            directoryState.StartWatchingArgs.RunningTotalCount += rowsRead;
                            directoryState.ContactDirectory.AsyncTaskTracker.UpdateProgress(directoryState);
                        }
                        else
                        {
                            TraceTopics.Directories.status("Request has been canceled, exiting method.");
                            return false;
                        }
                    }

                    // Check to see if the directory is going 'pending'
                    if (pending)
                    {
                        // Only the pending flag of the final page is used; flags from earlier
                        // pages are overwritten on each call.
                        PendingStatus = PendingStatus.Pending;
                        TraceTopics.Directories.note("Directory {}'s pending status was set to {}", directoryName, PendingStatus);
                    }
                    else
                    {
                        if (PendingStatus == PendingStatus.Pending)
                        {
                            PendingStatus = PendingStatus.Completed;
                            TraceTopics.Directories.note("Directory {}'s pending status was set to {}", directoryName, PendingStatus);
                        }
                    }

                    // Ask for notifications.
                    TraceTopics.Directories.note("Requesting notifications...");
                    // Reached only when the load was not cancelled, so notifications are requested
                    // after the full set of pages has been read.
                    DirectoriesManager.TryStartMetadataNotificationWatch(this);
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
            // True means the load ran to its end, whether the last page ended with data, bounds, a
            // failure code or an unknown code.
            return true;
        }

        /// <summary>
        /// Builds the text that is hashed for one cached row. It starts with "key:" and the entry
        /// id, then adds "/f:&lt;n&gt;=&lt;value&gt;" for each non-empty field in ascending bit
        /// order, where n is what BitHelper.GetMSB returns for the field's bit. The text is encoded
        /// as UTF-16 (Encoding.Unicode). For example, an entry with only FirstName (bit 1) set
        /// gives the key part followed by a single /f: segment.
        /// </summary>
        private static byte[] GetContactHashBytes(DirectoryMetadataCategory category, ContactEntryImpl entry)
        {
            StringBuilder directoryRow = new StringBuilder();
            directoryRow.Append("key:");
            directoryRow.Append(entry.EntryId);

            ContactFields fields = entry.Fields;
            // loop thru all fields
            for (long bit = 1; bit <= 4503599627370496L; bit <<= 1)
            {
                // The loop covers the 53 single-bit ids from 1 up to 2^52 and leaves out 2^38,
                // which IntToDirectoryContactProperty maps to ContactProperty.Index. Because the
                // order is fixed, equal entries give equal bytes.
                if (274877906944L != bit) // only skip the time field.  Do NOT skip anything else.
                {
                    // The category matters here. Bit 2^32 reads TrackerData for tracker
                    // directories and VoicemailLocation otherwise, so the hash must be built with
                    // the same category that was used to read the row.
                    ContactProperty contactProperty = IntToDirectoryContactProperty(category, bit);

                    string propertyValue;
                    if (fields.TryGetValue(contactProperty, out propertyValue))
                    {
                        // Empty values add nothing, so an empty field and a missing field give the
                        // same text and the same hash.
                        if (propertyValue.Length > 0) // do not hash empty strings
                        {
                            directoryRow.AppendFormat("/f:{0}={1}", ThinBridge.BitHelper.GetMSB(bit), propertyValue);
                        }
                    }
                }
            }

            return Encoding.Unicode.GetBytes(directoryRow.ToString());
        }

        /// <summary>
        /// The directory queries are executed 100 rows at a time because they can be huge.  We don't want a single
        /// network request to execute for huge amounts of data.
        /// </summary>
        /// <param name="directoryName">The name of the directory.</param>
        /// <param name="startRow">The row to start inclusive at.</param>
        /// <param name="numberOfRows">The number of rows to return.</param>
        /// <param name="cachedContactList">The cached contact list</param>
        /// <param name="directoryResultList">The list of results collected on each iteration.  The directory entries returned are appending into this list, so the caller must setup this object null.</param>
        /// <param name="rowsRead">The number of rows read/considered in the cached list</param>
        /// <param name="pending"></param>
        /// <returns>True if a directory request needs to be made again (Server told us that there are still more results).  False otherwise. true if there are more results to pull down, false if not.</returns>
        private bool QueryDirectoryRows(string directoryName, IList<ContactEntryImpl> cachedContactList, int startRow, int numberOfRows, ICollection<ContactEntry> directoryResultList, out int rowsRead, out bool pending)
        {
            using (TraceTopics.Directories.scope())
            {
                pending = false;
                try
                {
                    TraceTopics.Directories.status("Directory Name: {}, startRow: {}, numberOfRows={}", directoryName, startRow, numberOfRows);
                    DirectoriesManager.Session.CheckSession();

                    rowsRead = 0;

                    // do not expect more results beyond row count
                    int end = startRow + numberOfRows;
                    // end is clipped to the cached list, so only cached rows inside the requested
                    // window are hashed. With 250 cached rows and startRow 200, end is 250. With
                    // startRow 300, end is also 250 and no rows are hashed.
                    if (end > cachedContactList.Count)
                    {
                        end = cachedContactList.Count;
                    }

                    // An empty hash is sent when there is no cache at all, or when the window
                    // holds no cached rows, which leaves provider null.
                    string expectedHashForTheseRows = string.Empty;
                    if (cachedContactList.Count > 0)
                    {
                        // must calculate hash locally before sending the request
                        MD5Provider provider = null;
                        for (int i = startRow; i < end; ++i)
                        {
                            // Created lazily, so a window with no cached rows never creates a
                            // provider.
                            if (null == provider)
                            {
                                provider = new MD5Provider();
                            }

                            ContactEntryImpl row = cachedContactList[i];
                            byte[] hashBytes = GetContactHashBytes(Metadata.Category, row);

                            // The hashed text is decoded back only when verbose tracing is on, to
                            // avoid the extra string work otherwise.
                            if (TraceTopics.Directories.should_trace(I3Trace.TraceLevel_VerboseNote))
                            {
                                string hashStringDebug = Encoding.Unicode.GetString(hashBytes);
                                TraceTopics.Directories.verbose("Hash on row {}:{}", i, hashStringDebug);
                            }

                            // Rows are fed in order into one running digest, so the hash covers
                            // the whole window rather than single rows. The final block is closed
                            // on the last row, where i == end - 1.
                            provider.TransformBlock(hashBytes, hashBytes.Length);

                            if (i == end - 1)
                            {
                                provider.TransformFinalBlock();
                            }
                        }

                        expectedHashForTheseRows = (null == provider) ? string.Empty : ThinBridge.BitHelper.ToString(provider.Digest);

                        TraceTopics.Directories.note("expectedHashForTheseRows {} thru {}: {}", startRow, end, expectedHashForTheseRows);
                    }
                    // The request fields are written in a fixed order: a false flag, the directory
                    // name, the start row, the row count, long.MaxValue, the window hash, two
                    // empty strings and a true flag. Changing this order changes the message.
                    Message message = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetDirectoryRows);

                    // always send the max write time (long.MaxValue)
                    message.Payload.Writer.
                        Write(false).Write(directoryName).Write(startRow).Write(numberOfRows).Write(long.MaxValue).Write(expectedHashForTheseRows).Write("").Write("").
                        Write(true);

                    Message response = DirectoriesManager.Session.SendMessage(message);

                    // The traced range uses startRow + numberOfRows, not the clipped end.
                    TraceTopics.Directories.note("Rows {}-{}: Message size={}", startRow, startRow + numberOfRows, response.Payload.GetLength());

                    NotifierReader payloadReader = response.Payload.Reader;
                    // Any error in the reply is read and thrown before the result code is read, so
                    // this must come first on the reader.
                    StreamErrorInformation.ReadAndThrowIfError(DirectoriesManager.Session.CultureInfo, payloadReader);

                    // The result code decides how the rest of the reply is read. 61 is traced as a
                    // failure, 62 carries rows, 63 (traced as a hash result) reuses the cached
                    // rows, and 64 is traced as bounds. Only 62 and 63 add rows to
                    // directoryResultList.
                    uint result = payloadReader.ReadUInt32();
                    bool keepGoing;

                    switch (result)
                    {
                        case 61:
                            TraceTopics.Directories.error("Directory Result: eDirectoryResultFailure");
                            // Returns before the trailing pending flag is read, so pending stays
                            // false for this page.
                            return false; // Query has failed

                        case 62:
                            {
                                TraceTopics.Directories.status("Directory Result: eDirectoryResultData");

                                rowsRead = 0;
                                // The rows are followed in the payload by a boolean that says
                                // whether more pages follow.
                                List<ContactEntry> directoryRowList = ReadDirectoryRows(Metadata, payloadReader);

                                bool hasMore = response.Payload.Reader.ReadBoolean();

                                foreach (ContactEntry directoryRowEntry in directoryRowList)
                                {
                                    directoryResultList.Add(directoryRowEntry);
                                    ++rowsRead;
                                }
                                rowsRead = directoryRowList.Count;
                                // After a data reply the loop continues only if the server set
                                // hasMore.
                                keepGoing = hasMore;
                            }
                            break;

                        case 63:
                            TraceTopics.Directories.status("Directory Result: eDirectoryResultHash");

                            rowsRead = 0;
                            // here we're reusing the results we already have.
                            for (int i = startRow; i < end; ++i)
                            {
                                ContactEntryImpl row = cachedContactList[i];

                                directoryResultList.Add(new ContactEntry(row));
                                ++rowsRead;
                            }

                            // A hash reply always continues the loop. The walk then ends only on a
                            // later reply that returns false, such as data with hasMore false,
                            // bounds, failure or an unknown code.
                            keepGoing = true;
                            break;

                        case 64:
                            // Bounds adds no rows and stops the loop.
                            TraceTopics.Directories.status("Directory Result: eDirectoryResultBounds");
                            // no need to touch rowsRead. it should be equal to 0

                            keepGoing = false;
                            break;

                        default:
                            // An unknown code adds no rows and stops the loop, but the optional
                            // pending flag below is still read.
                            TraceTopics.Directories.error("Directory Result: unknown result code: {}", result);
                            // no need to touch rowsRead. it should be equal to 0

                            keepGoing = false;
                            break;
                    }
                    // Backwards compat hack
                    if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                    {
                        // The pending flag is optional. It is read only when bytes remain after
                        // the result, so a reply without it leaves pending false.
                        pending = response.Payload.Reader.ReadBoolean();
                        TraceTopics.Directories.note("Directory {} was identified as {}.", directoryName, pending ? "pending" : "not pending");
                    }

                    return keepGoing;
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Maps a single-bit field id from the wire to a ContactProperty; ids with no property give
        /// ContactProperty.None. Bit 2^32 depends on the category. Bit 2^39 maps silently to None,
        /// 2^45 through 2^52 trace a note and return None, and any other value, including ids with
        /// several bits set, traces an error and returns None.
        /// </summary>
        internal static ContactProperty IntToDirectoryContactProperty(DirectoryMetadataCategory category, long fieldId)
        {
            ContactProperty propertyId = ContactProperty.None;

            switch (fieldId)
            {
                case 1:
                    propertyId = ContactProperty.FirstName;
                    break;

                case 2:
                    propertyId = ContactProperty.LastName;
                    break;

                case 4:
                    propertyId = ContactProperty.Extension;
                    break;
    
                case 8:
                    propertyId = ContactProperty.UserId;
                    break;

                case 16:
                    propertyId = ContactProperty.Department;
                    break;

                case 32:
                    propertyId = ContactProperty.Company;
                    break;
    
                case 64:
                    propertyId = ContactProperty.Title;
                    break;

                case 128:
                    propertyId = ContactProperty.BusinessAddress;
                    break;

                case 256:
                    propertyId = ContactProperty.BusinessCity;
                    break;

                case 512:
                    propertyId = ContactProperty.BusinessState;
                    break;

                case 1024:
                    propertyId = ContactProperty.BusinessZipCode;
                    break;

                case 2048:
                    propertyId = ContactProperty.BusinessCountry;
                    break;

                case 4096:
                    propertyId = ContactProperty.BusinessEmail;
                    break;

                case 8192:
                    propertyId = ContactProperty.Assistant;
                    break;

                case 16384:
                    propertyId = ContactProperty.HomeCountry;
                    break;

                case 32768:
                    propertyId = ContactProperty.HomeEmail;
                    break;

                case 65536:
                    propertyId = ContactProperty.BusinessPhone;
                    break;

                case 131072:
                    propertyId = ContactProperty.BusinessPhone2;
                    break;

                case 262144:
                    propertyId = ContactProperty.HomePhone2;
                    break;

                case 524288:
                    propertyId = ContactProperty.MobilePhone;
                    break;

                case 1048576:
                    propertyId = ContactProperty.Fax;
                    break;
    
                case 2097152:
                    propertyId = ContactProperty.Pager;
                    break;

                case 4194304:
                    propertyId = ContactProperty.AssistantPhone;
                    break;

                case 8388608:
                    propertyId = ContactProperty.Webpage;
                    break;
    
                case 16777216:
                    propertyId = ContactProperty.PrimaryNumberDesignation;
                    break;

                case 33554432:
                    propertyId = ContactProperty.Notes;
                    break;

                case 67108864:
                    propertyId = ContactProperty.DisplayName;
                    break;

                case 134217728:
                    propertyId = ContactProperty.HomeAddress;
                    break;

                case 268435456:
                    propertyId = ContactProperty.HomeCity;
                    break;

                case 536870912:
                    propertyId = ContactProperty.HomeState;
                    break;
    
                case 1073741824:
                    propertyId = ContactProperty.HomeZipCode;
                    break;

                case 2147483648:
                    propertyId = ContactProperty.HomePhone;
                    break;

                case 4294967296:
                    // The same bit means two things: tracker directories store TrackerData there,
                    // and all others VoicemailLocation.
                    propertyId = (category == DirectoryMetadataCategory.Tracker) ? ContactProperty.TrackerData : ContactProperty.VoicemailLocation;
                    break;

                case 8589934592:
                    propertyId = ContactProperty.Workgroups;
                    break;

                case 17179869184:
                    propertyId = ContactProperty.AccessRights;
                    break;

                case 34359738368:
                    propertyId = ContactProperty.OwnerId;
                    break;

                case 68719476736:
                    propertyId = ContactProperty.Alias;
                    break;

                case 137438953472:
                    propertyId = ContactProperty.StatusUri;
                    break;

                // This is the bit that GetContactHashBytes leaves out of the hash.
                case 274877906944:
                    propertyId = ContactProperty.Index;
                    break;

                // Known id with no property; propertyId stays None and nothing is traced.
                case 549755813888:
                    break;

                case 1099511627776:
                    propertyId = ContactProperty.ExternalPresenceProviders;
                    break;

                case 2199023255552:
                    propertyId = ContactProperty.LyncSipAddress;
                    break;

                case 4398046511104:
                    propertyId = ContactProperty.ContactSources;
                    break;

                case 8796093022208:
                    propertyId = ContactProperty.ExternalContactEntries;
                    break;

                case 17592186044416:
                    propertyId = ContactProperty.Skills;
                    break;

                case 35184372088832:
                    // Ids 2^45 through 2^52 are only noted in the trace and return None.
                    TraceTopics.Directories.note("Status InternalDirectoryField FieldId: {}", fieldId);
                    break;

                case 70368744177664:
                    TraceTopics.Directories.note("Status InternalDirectoryField FieldId: {}", fieldId);
                    break;

                case 140737488355328:
                    TraceTopics.Directories.note("Status InternalDirectoryField FieldId: {}", fieldId);
                    break;

                case 281474976710656:
                    TraceTopics.Directories.note("Status InternalDirectoryField FieldId: {}", fieldId);
                    break;

                case 562949953421312:
                    TraceTopics.Directories.note("Status InternalDirectoryField FieldId: {}", fieldId);
                    break;

                case 1125899906842624:
                    TraceTopics.Directories.note("Status InternalDirectoryField FieldId: {}", fieldId);
                    break;

                case 2251799813685248:
                    TraceTopics.Directories.note("Status InternalDirectoryField FieldId: {}", fieldId);
                    break;

                case 4503599627370496:
                    TraceTopics.Directories.note("Status InternalDirectoryField FieldId: {}", fieldId);
                    break;

                default:
                    // Any id not listed, including values with more than one bit set, returns
                    // None.
                    TraceTopics.Directories.error("Unknown InternalDirectoryField FieldId: {}", fieldId);
                    break;
            }

            return propertyId;
        }

        /// <summary>
        /// Reverse of IntToDirectoryContactProperty for the properties listed here. Any other
        /// property, such as Index or ExternalPresenceProviders, traces an error and returns 0.
        /// VoicemailLocation and TrackerData both map to 4294967296 (2^32), so mapping back depends
        /// on the directory category.
        /// </summary>
        internal static long DirectoryContactPropertyToInt(ContactProperty propertyId)
        {
            long field = 0;

            switch (propertyId)
            {
                case ContactProperty.FirstName:
                    field = 1;
                    break;

                case ContactProperty.LastName:
                    field = 2;
                    break;

                case ContactProperty.Extension:
                    field = 4;
                    break;

                case ContactProperty.UserId:
                    field = 8;
                    break;

                case ContactProperty.Department:
                    field = 16;
                    break;

                case ContactProperty.Company:
                    field = 32;
                    break;

                case ContactProperty.Title:
                    field = 64;
                    break;

                case ContactProperty.BusinessAddress:
                    field = 128;
                    break;

                case ContactProperty.BusinessCity:
                    field = 256;
                    break;

                case ContactProperty.BusinessState:
                    field = 512;
                    break;

                case ContactProperty.BusinessZipCode:
                    field = 1024;
                    break;

                case ContactProperty.BusinessCountry:
                    field = 2048;
                    break;

                case ContactProperty.BusinessEmail:
                    field = 4096;
                    break;

                case ContactProperty.Assistant:
                    field = 8192;
                    break;

                case ContactProperty.HomeCountry:
                    field = 16384;
                    break;

                case ContactProperty.HomeEmail:
                    field = 32768;
                    break;

                case ContactProperty.BusinessPhone:
                    field = 65536;
                    break;

                case ContactProperty.BusinessPhone2:
                    field = 131072;
                    break;

                case ContactProperty.HomePhone2:
                    field = 262144;
                    break;

                case ContactProperty.MobilePhone:
                    field = 524288;
                    break;

                case ContactProperty.Fax:
                    field = 1048576;
                    break;

                case ContactProperty.Pager:
                    field = 2097152;
                    break;

                case ContactProperty.AssistantPhone:
                    field = 4194304;
                    break;

                case ContactProperty.Webpage:
                    field = 8388608;
                    break;

                case ContactProperty.PrimaryNumberDesignation:
                    field = 16777216;
                    break;

                case ContactProperty.Notes:
                    field = 33554432;
                    break;

                case ContactProperty.DisplayName:
                    field = 67108864;
                    break;

                case ContactProperty.HomeAddress:
                    field = 134217728;
                    break;

                case ContactProperty.HomeCity:
                    field = 268435456;
                    break;

                case ContactProperty.HomeState:
                    field = 536870912;
                    break;

                case ContactProperty.HomeZipCode:
                    field = 1073741824;
                    break;

                case ContactProperty.HomePhone:
                    field = 2147483648;
                    break;

                case ContactProperty.VoicemailLocation:
                    field = 4294967296;
                    break;

                case ContactProperty.Workgroups:
                    field = 8589934592;
                    break;

                case ContactProperty.AccessRights:
                    field = 17179869184;
                    break;

                case ContactProperty.OwnerId:
                    field = 34359738368;
                    break;

                case ContactProperty.Alias:
                    field = 68719476736;
                    break;

                // Trackering
                case ContactProperty.TrackerData:
                    // Same bit as VoicemailLocation; the reverse mapping tells them apart only by
                    // the directory category.
                    field = 4294967296;
                    break;

                case ContactProperty.StatusUri:
                    field = 137438953472;
                    break;

                case ContactProperty.LyncSipAddress:
                    field = 2199023255552;
                    break;

                case ContactProperty.ContactSources:
                    field = 4398046511104;
                    break;

                case ContactProperty.ExternalContactEntries:
                    field = 8796093022208;
                    break;

                case ContactProperty.Skills:
                    field = 17592186044416;
                    break;

                default:
                    TraceTopics.Directories.error("Unknown ContactProperty: {}", propertyId);
                    break;
            }

            return field;
        }

        #region Directory Row Parsers

        /// <summary>
        /// Reads a uint row count, then that many rows from the reader's current position. It does
        /// not read the trailing hasMore or pending flags; callers read those themselves.
        /// </summary>
        internal static List<ContactEntry> ReadDirectoryRows(DirectoryMetadata metadata, NotifierReader reader)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    List<ContactEntry> contactList = new List<ContactEntry>();

                    uint directoryRowCount = reader.ReadUInt32();
                    TraceTopics.Directories.status("Got {} directory entries", directoryRowCount);

                    // Rows are read one after another. A failure inside a row's field loop is
                    // swallowed, but a failure while reading a row's entry id or field count is
                    // rethrown and aborts the whole list.
                    for (int i = 0; i < directoryRowCount; ++i)
                    {
                        ContactEntryImpl directoryEntry = ReadDirectoryRowEntry(metadata, reader);

                        // Add it to the list if it's set.
                        if (directoryEntry != null)
                        {
                            // Each ContactEntryImpl read from the wire is wrapped in a
                            // ContactEntry.
                            contactList.Add(new ContactEntry(directoryEntry));
                        }
                    }
                    return contactList;
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads one row: an entry id string, a uint field count, then that many pairs of a long
        /// field id and a string value.
        /// </summary>
        private static ContactEntryImpl ReadDirectoryRowEntry(DirectoryMetadata metadata, NotifierReader reader)
        {
            using (var scope = TraceTopics.Directories.scope(I3Trace.TraceLevel_VerboseNote, ""))
            {
                try
                {
                    ContactFields fields = new ContactFields();

                    string entryid = reader.ReadString();
                    uint fieldLength = reader.ReadUInt32();
                    // Stays -1 if no nickname field arrives or if its value fails to parse.
                    int alertInfo = -1;

                    for (int i = 0; i < fieldLength; ++i)
                    {
                        // A failure on one field is traced and the loop goes on with the next
                        // index, so one bad field does not drop the whole row.
                        try
                        {
                            long fieldId = reader.ReadInt64();
                            string fieldValue = reader.ReadString();

                            if (fieldId == (long)ING.ContactGet.NicknameField)
                            {
                                // The nickname field's value is parsed as an int into alertInfo. A
                                // non-numeric value throws FormatException, which the inner catch
                                // handles, and then the field is not stored below.
                                alertInfo = Convert.ToInt32(fieldValue);
                            }
                            else if (fieldId == (long)ING.ContactGet.ExternalPresenceProvidersField)
                            {
                                // These three fields are also parsed through their ContactFields
                                // setters, and are still stored as raw strings below.
                                fields.SetExternalPresenceProviders(fieldValue);
                            }
                            else if (fieldId == (long)ING.ContactGet.ExternalContactEntriesField)
                            {
                                fields.SetExternalContactEntries(fieldValue);
                            }
                            else if (fieldId == (long)ING.ContactGet.SkillsField)
                            {
                                fields.SetSkills(fieldValue);
                            }

                            // Every field, including the special ones above, is also stored under
                            // its mapped property; ids that map to nothing are stored under
                            // ContactProperty.None.
                            ContactProperty propertyId = IntToDirectoryContactProperty(metadata.Category, fieldId);
                            fields[propertyId] = fieldValue;
                        }
                        catch (Exception exception)
                        {
                            TraceTopics.Directories.exception(exception, "ReadDirectoryRowEntry: Invalid directory row found. Ignoring the directory row and continuing. FieldIndex={}", i);
                        }
                    }

                    // alertInfo is kept apart from the fields and passed to the entry constructor.
                    ContactEntryImpl entry = new ContactEntryImpl(entryid, fields, alertInfo);

                    if (TraceTopics.Directories.should_trace(I3Trace.TraceLevel_VerboseNote))
                    {
                        TraceTopics.Directories.verbose("Read {}", entry);
                    }

                    return entry;
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        #endregion Directory Row Parsers

        #region Notification Handlers

        /// <summary>
        /// Handles an added-contacts notification. It reads the directory name first; if the
        /// manager has a cache registered under that name, it reads the rows and passes them to
        /// HandleAddOrChange. For an unknown name the rest of the payload is left unread.
        /// </summary>
        internal static void HandleDirectoryContactAdded(DirectoriesManager manager, Message message)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    NotifierReader reader = message.Payload.Reader;

                    string directoryName = reader.ReadString();
                    TraceTopics.Directories.status("Got directory contact added for directory: {}", directoryName);

                    ContactDirectoryCacheImpl cache;
                    if (manager.ContactDirectoryCaches.TryGetValue(directoryName, out cache))
                    {
                        // Read in the list.
                        List<ContactEntry> contactList = ReadDirectoryRows(cache.Metadata, reader);

                        // Let the list know that it needs to update.
                        cache.HandleAddOrChange(contactList);
                    }
                    else
                    {
                        TraceTopics.Directories.status("Skipping {}. Not a cached object.", directoryName);
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same flow as HandleDirectoryContactAdded. Added and changed notifications both go
        /// through HandleAddOrChange, where the base cache decides per row whether it counts as
        /// added or changed.
        /// </summary>
        internal static void HandleDirectoryContactChanged(DirectoriesManager manager, Message message)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    NotifierReader reader = message.Payload.Reader;

                    string directoryName = reader.ReadString();
                    TraceTopics.Directories.status("Got directory contact change for directory: {}", directoryName);

                    ContactDirectoryCacheImpl cache;
                    if (manager.ContactDirectoryCaches.TryGetValue(directoryName, out cache))
                    {
                        // Read in the list.
                        List<ContactEntry> returnChangedList = ReadDirectoryRows(cache.Metadata, reader);

                        // Let the list know that it needs to update.
                        cache.HandleAddOrChange(returnChangedList);
                    }
                    else
                    {
                        TraceTopics.Directories.status("Skipping {}. Not a cached object.", directoryName);
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removed notifications carry full rows in the same format, but HandleRemove uses only
        /// each row's EntryId.
        /// </summary>
        internal static void HandleDirectoryContactRemoved(DirectoriesManager manager, Message message)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    NotifierReader reader = message.Payload.Reader;

                    string directoryName = reader.ReadString();
                    TraceTopics.Directories.status("Got directory contact removed for directory: {}", directoryName);

                    ContactDirectoryCacheImpl cache;
                    if (manager.ContactDirectoryCaches.TryGetValue(directoryName, out cache))
                    {
                        // Read in the list.
                        List<ContactEntry> removedContactList = ReadDirectoryRows(cache.Metadata, reader);

                        // Traces the manager's DirectoriesId, not the directory name read above.
                        TraceTopics.Directories.status("Directory ID={}", cache.DirectoriesManager.DirectoriesId);

                        // Let the list know to remove the items.
                        cache.HandleRemove(removedContactList);
                    }
                    else
                    {
                        TraceTopics.Directories.status("Skipping {}. Not a cached object.", directoryName);
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        #endregion Notification Handlers
    }
}
