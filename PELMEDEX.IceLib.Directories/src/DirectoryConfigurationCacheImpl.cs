/*
 * Keeps a cache of directory metadata, filled by one configuration query and then kept current by
 * add, change, remove and pending-load-complete notifications from the session. StartWatchingImpl
 * sends the query. It reads the schemas and then the entries from the reply, loads the cache and
 * only then asks the manager to start notifications. StopWatchingImpl clears the schemas and stops
 * them. The static handlers decode each message payload, picking the v4 or pre-v4 layout by the
 * session manager's major version. They pass the results to HandleAddOrChange or HandleRemove,
 * which update the cache and call OnObjectsChanged on each DirectoryConfiguration watcher. Pending
 * directory groups live in _PendingDirectories, which is changed under its own lock; watchers
 * receive copies of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Version=System.Version;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Cache entries are keyed by directory Id; the base class supplies the cache operations and
    /// the watcher list used below.
    /// </summary>
    internal class DirectoryConfigurationCacheImpl : DirectoriesWatchedObjectsCache<DirectoryMetadata, DirectoryMetadataHelper>
    {
        #region private

        /// <summary>
        /// Source of the Session used for messaging, of the notification start/stop calls, and of
        /// DirectoriesId for ToString.
        /// </summary>
        private DirectoriesManager _DirectoriesManager;

        /// <summary>
        /// Shared pending-group state; every change in this class happens under lock on this
        /// object, and callers outside the lock get copies rather than this instance.
        /// </summary>
        private readonly PendingDirectoryEntries _PendingDirectories = new PendingDirectoryEntries();
        /// <summary>
        /// Schemas keyed by schema Id. The dictionary is replaced as a whole on each configuration
        /// query and cleared on stop. Notification handlers do not update it.
        /// </summary>
        private Dictionary<string, DirectorySchema> _Schemas;

        /// <summary>
        /// Pre-v4 sessions older than this version get HasStatus derived from the directory
        /// category instead of relying on the server.
        /// </summary>
        private static readonly Version _SMVersionThatSupportsHasStatusProperty = new Version(3, 0);
        /// <summary>
        /// Only the Major part is compared, so a session manager reporting 4.x or later uses the v4
        /// wire layout.
        /// </summary>
        private static readonly Version _SMVersionFour = new Version(4, 0);

        #endregion

        
        #region internal

        /// <summary>
        /// The schema dictionary starts empty, so GetSchema returns null until the first query
        /// completes.
        /// </summary>
        internal DirectoryConfigurationCacheImpl(DirectoriesManager directoriesManager)
        {
            _DirectoriesManager = directoriesManager;
            _Schemas = new Dictionary<string, DirectorySchema>();
        }

        internal DirectoriesManager DirectoriesManager
        {
            get { return _DirectoriesManager; }
        }

        /// <summary>
        /// Returns null for an unknown schema id, because TryGetValue leaves the out value at its
        /// default. A null id makes the dictionary throw ArgumentNullException.
        /// </summary>
        internal DirectorySchema GetSchema(string schemaId)
        {
            DirectorySchema schema;

            _Schemas.TryGetValue(schemaId, out schema);

            return schema;
        }

        /// <summary>
        /// Builds a new PendingDirectoryEntries from the shared one while holding its lock, so the
        /// caller gets a consistent snapshot it can keep after the lock is released.
        /// </summary>
        internal PendingDirectoryEntries PendingDirectoryEntries
        {
            get
            {
                PendingDirectoryEntries clonedObject;
                lock (_PendingDirectories)
                {
                    clonedObject = new PendingDirectoryEntries(_PendingDirectories);
                }

                return clonedObject;
            }
        }

        /// <summary>
        /// Single-item entry point with no pending snapshot, so watchers receive null for
        /// pendingEntries.
        /// </summary>
        internal void HandleAddOrChange(DirectoryMetadataImpl metadataImpl)
        {
            HandleAddOrChange(new[] {metadataImpl}.ToList(), null);
        }

        #endregion

        #region Public Methods
        public override string ToString()
        {
            return string.Format("DCCacheImpl: paired to DirectoryManager {0}", _DirectoriesManager.DirectoriesId);
        }
        #endregion


        #region private

        /// <summary>
        /// Used by the v4 change handler so each entry is handled with the same pending snapshot.
        /// </summary>
        private void HandleAddOrChange(DirectoryMetadataImpl metadataImpl, PendingDirectoryEntries pendingEntries)
        {
            HandleAddOrChange(new[] {metadataImpl}.ToList(), pendingEntries);
        }

        /// <summary>
        /// Processes a batch and raises at most one event for it. Each item is wrapped as a
        /// DirectoryMetadata and offered to UpdateObjectInCache, which reports Added, Changed or
        /// another disposition. Added and changed items are gathered into separate collections. Any
        /// other disposition is only traced. Watchers are called once, after the whole batch, and
        /// only if something was added or changed.
        /// </summary>
        private void HandleAddOrChange(List<DirectoryMetadataImpl> metaDatas, PendingDirectoryEntries pendingEntries)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // Both collections are created lazily, so a null argument passed to watchers
                    // means "none of this kind", not an empty batch.
                    SortedList<DirectoryMetadata, List<Enum>> changedMetadatas = null;
                    List<DirectoryMetadata> addedMetadatas = null;

                    foreach (var metaData in metaDatas)
                    {
                        TraceTopics.Directories.status("Got add or change notification on {}", metaData == null ? "null" : metaData.Id);

                        // Convert from IceLib InternalDirectoryMetadata (which is almost an exact copy but isn't sealed) to
                        // the external metadata object...

                        DirectoryMetadata directoryMetadata = new DirectoryMetadata(metaData);

                        DirectoryMetadata prevDirectoryMetaData;
                        List<Enum> changedFields;
                        // The out values, not the freshly built object, are what gets reported to
                        // watchers in both the Changed and Added branches.
                        UpdateDisposition updateDisposition = UpdateObjectInCache(directoryMetadata.Id, directoryMetadata, out prevDirectoryMetaData, out changedFields);

                        TraceTopics.Directories.status("Got update disposition = {} for metadata = {}", updateDisposition, directoryMetadata.Id);

                        if (updateDisposition == UpdateDisposition.Changed)
                        {
                            if (changedMetadatas == null)
                            {
                                changedMetadatas = new SortedList<DirectoryMetadata, List<Enum>>();
                            }

                            // Keyed by the metadata object, so the changed fields for each
                            // directory travel with it in sorted order.
                            changedMetadatas.Add(prevDirectoryMetaData, changedFields);
                        }
                        else if (updateDisposition == UpdateDisposition.Added)
                        {
                            if (addedMetadatas == null)
                            {
                                addedMetadatas = new List<DirectoryMetadata>();
                            }

                            addedMetadatas.Add(prevDirectoryMetaData);
                        }
                        else
                        {
                            // This happens when a directory is switched from private to public or vice-versa
                            // - A change notification is sent by sessionmanager since the data changed from the client's
                            //   perspective.  It must be a changed event since the actual directory contents remain the same.

                            TraceTopics.Directories.status("Ignoring {}", updateDisposition.ToString());
                        }
                    }

                    // Example: a batch of three entries that all come back with a disposition
                    // other than Added or Changed leaves both lists null, and no watcher is
                    // called.
                    if (changedMetadatas != null || addedMetadatas != null)
                    {
                        var safeWatchers = GetSafeObjectWatchersList();
                        // The foreach casts each watcher to DirectoryConfiguration; a watcher of
                        // another type would make the cast throw, and the catch below logs and
                        // rethrows it.
                        foreach (DirectoryConfiguration directoryConfiguration in safeWatchers)
                        {
                            directoryConfiguration.OnObjectsChanged(changedMetadatas, addedMetadatas, null, pendingEntries);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs, then rethrows with the original stack so the caller still sees the
                    // failure.
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removal without a pending snapshot; watchers receive null for pendingEntries.
        /// </summary>
        internal void HandleRemove(string directoryName)
        {
            HandleRemove(directoryName, null);
        }

        /// <summary>
        /// RemoveObjectFromCache returns the removed metadata, or null when the name is not cached.
        /// Only a successful removal raises an event, as a one-item removed list with null added
        /// and changed lists.
        /// </summary>
        internal void HandleRemove(string directoryName, PendingDirectoryEntries pendingEntries)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    DirectoryMetadata metadata = RemoveObjectFromCache(directoryName);

                    if (metadata != null)
                    {
                        var removedMetadataList = new List<DirectoryMetadata>();
                        removedMetadataList.Add(metadata);
                        
                        var safeWatchers = GetSafeObjectWatchersList();
                        foreach (DirectoryConfiguration directoryConfiguration in safeWatchers)
                        {
                            directoryConfiguration.OnObjectsChanged(null, null, removedMetadataList, pendingEntries);
                        }
                    }
                    else
                    {
                        TraceTopics.Directories.status("Metadata object {} was not found in the cache. No event will be sent.", directoryName);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }

        #region Start/StopCache Methods

        /// <summary>
        /// Starting the cache is just the initial query; that query also requests notifications at
        /// its end.
        /// </summary>
        protected override void StartWatchingImpl()
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    QueryDirectoryConfiguration();
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Schemas are cleared before stopping notifications, so they are gone even if
        /// TryStopMetadataNotificationWatch throws and the exception is rethrown.
        /// </summary>
        protected override void StopWatchingImpl()
        {
            using (TraceTopics.Directories.scope())
            {
                lock (_Schemas)
                {
                    _Schemas.Clear();
                }
                try
                {
                    TraceTopics.Directories.note("Attempting to stop notifications...");
                    _DirectoriesManager.TryStopMetadataNotificationWatch(this);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }
        #endregion Start/StopCache Methods

        // For IC 2.4 SP2, we support some directory types for status in the manual header.
        // This permits us to implement get status methods for these directories as we could
        // not scale under 2.4 just handling company directories.
        private static bool DirectorySupportsStatusIn24(DirectoryMetadataCategory directoryType)
        {
            // Only Company, Workgroup and SpeedDial return true; every other category, including
            // None, returns false.
            if (directoryType == DirectoryMetadataCategory.Company)
            {
                return true;
            }
            if (directoryType == DirectoryMetadataCategory.Workgroup)
            {
                return true;
            }
            if (directoryType == DirectoryMetadataCategory.SpeedDial)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// CheckSession runs before anything is sent. The request, the reply and all reads of its
        /// payload happen inside the pending-groups lock, because the helper updates the pending
        /// groups while parsing. Schemas must be read first because they come before the entries in
        /// the payload. The cache is loaded afterwards, outside the lock, through AddObjectToCache,
        /// so this initial load raises no watcher events. Notifications are requested last, after
        /// the cache is loaded.
        /// </summary>
        private void QueryDirectoryConfiguration()
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    _DirectoriesManager.Session.CheckSession();

                    List<DirectoryMetadataImpl> metaDataRetrieved = new List<DirectoryMetadataImpl>();

                    lock (_PendingDirectories)
                    {
                        Message message = _DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetDirectoryConfig);
                        Message reply = _DirectoriesManager.Session.SendMessageAndThrowIfError(message);
                        NotifierReader reader = reply.Payload.Reader;

                        // Reading the schemas advances the reader to the directory entries;
                        // skipping this step would misalign every later read.
                        var directorySchemas = ReadDirectorySchemas(reader);

                        // We have to assign the memeber _Schemas while still locked, because QueryDirectoryConfigurationDirectoryReaderHelper uses it.
                        // Need a way to protect both _PendingDirectories and _Schemas.
                        lock (_Schemas)
                        {
                            _Schemas = directorySchemas;
                        }

                        QueryDirectoryConfigurationDirectoryReaderHelper(reader, metaDataRetrieved);
                    }

                    foreach (DirectoryMetadataImpl metaData in metaDataRetrieved)
                    {
                        // Entries that came back null are left out of the cache.
                        if (metaData != null)
                        {
                            //Adding to GetObjectCache
                            AddObjectToCache(metaData.Id, new DirectoryMetadata(metaData));
                        }
                    }

                    TraceTopics.Directories.status("Requesting notifications...");
                    _DirectoriesManager.TryStartMetadataNotificationWatch(this);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Parses the directory part of the configuration reply into metaDataRetrieved. The v4
        /// layout is a count, then the entries each with their own HasStatus flag, then an optional
        /// pending-group block. The pre-v4 layout is a count, the entries, a string list, then an
        /// optional list of status flags.
        /// </summary>
        private void QueryDirectoryConfigurationDirectoryReaderHelper(NotifierReader reader,
                                                                      List<DirectoryMetadataImpl> metaDataRetrieved)
        {
            // A null SessionManagerVersion falls through to the pre-v4 layout.
            if (_DirectoriesManager.Session.SessionManagerVersion != null &&
                _DirectoriesManager.Session.SessionManagerVersion.Major >= _SMVersionFour.Major)
            {
                uint count = reader.ReadUInt32();

                TraceTopics.Directories.note("Got {} directory configuration entries", count);

                // Each entry is read with its trailing HasStatus flag, the v4 format.
                for (int i = 0; i < count; i++)
                {
                    DirectoryMetadataImpl directoryMetadata = ReadDirectoryConfigurationEntry(reader, true /* v4 format */);
                    metaDataRetrieved.Add(directoryMetadata);
                    TraceTopics.Directories.note("Got directory metaData: {}",
                                                directoryMetadata == null ? "null" : directoryMetadata.Id);
                }

                // The pending block is optional and is read only when bytes remain in the payload;
                // a reply ending after the entries leaves the pending groups untouched.
                if (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    uint pendingDirectoryCount = reader.ReadUInt32();
                    TraceTopics.Directories.note("Get directory metaData received {} pending directories.",
                                                pendingDirectoryCount);

                    if (pendingDirectoryCount > 0)
                    {
                        TraceTopics.Directories.note(
                            "DirectoryConfiguration is waiting on {} pending directories already.",
                            _PendingDirectories.Entries.Count);
                        // Each pending group on the wire is a category value followed by a private
                        // flag.
                        for (uint i = 0; i < pendingDirectoryCount; i++)
                        {
                            uint intCategory = reader.ReadUInt32();
                            bool isPrivate = reader.ReadBoolean();

                            DirectoryMetadataCategory category = ConvertToCategory(intCategory);
                            PendingDirectoryGroup group = new PendingDirectoryGroup(category, isPrivate);

                            // The predicate matches a stored group by category and private flag,
                            // so a group already in the list is re-marked pending; otherwise the
                            // group is appended.
                            int groupIndex =
                                _PendingDirectories.EntriesList.FindIndex(
                                    x => x.DirectoryMetadataCategory == category && x.IsPrivate == isPrivate);
                            if (groupIndex >= 0)
                            {
                                _PendingDirectories.Entries[groupIndex].IsPending = true;
                            }
                            else
                            {
                                _PendingDirectories.EntriesList.Add(group);
                                TraceTopics.Directories.note("Got pending directory with category:{} and private status:{}",
                                                            category, isPrivate);
                            }
                        }

                        // Status becomes Pending whenever the server reported at least one group,
                        // even if every group was already in the list and was only re-marked.
                        _PendingDirectories.Status = PendingStatus.Pending;
                    }
                }
            }
            else
            {
                // Pre-v4 entries carry no HasStatus field, so it is filled in below.
                uint count = reader.ReadUInt32();

                TraceTopics.Directories.note("Got {} directory configuration entries", count);

                for (int i = 0; i < count; i++)
                {
                    DirectoryMetadataImpl directoryMetadata = ReadDirectoryConfigurationEntry(reader, false /* pre v4 */);
                    metaDataRetrieved.Add(directoryMetadata);
                    TraceTopics.Directories.note("Got directory metaData: {}",
                                                directoryMetadata == null ? "null" : directoryMetadata.Id);
                }

                // The string list is read only to move the reader past it to the optional status
                // block.
                string[] disabledDirectories = reader.ReadStrings(); // ignored, not in v4 output

                if (_DirectoriesManager.Session.SessionManagerVersion < _SMVersionThatSupportsHasStatusProperty)
                {
                    // Indexes from 0 because metaDataRetrieved is a fresh list holding only this
                    // reply's entries, in wire order.
                    for (int i = 0; i < count; i++)
                    {
                        DirectoryMetadataImpl dm = metaDataRetrieved[i];
                        dm.HasStatus = DirectorySupportsStatusIn24(dm.Category);
                    }
                }

                // A trailing status block, when present, overwrites the category-derived values.
                // Example: with 5 entries and 3 flags, a warning is traced, entries 0 to 2 take
                // the sent flags, and entries 3 and 4 keep whatever they already had.
                if (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    uint numHasStatus = reader.ReadUInt32();

                    if (numHasStatus != count)
                    {
                        TraceTopics.Directories.warning("Session manager returned meta data for {} directories, but sent only {} status info", count, numHasStatus);
                    }

                    for (int i = 0; i < numHasStatus; i++)
                    {
                        bool hasStatus = reader.ReadBoolean();
                        // Stops at the first null entry; the flags after it are left unread.
                        if (metaDataRetrieved[i] == null)
                        {
                            break; // I don't know what this means but if it happened before we'd just break here
                        }
                        metaDataRetrieved[i].HasStatus = hasStatus;
                    }
                }
            }
        }

        #region Internal Directory Configuration Entry (Non-Control-Notification)
        /// <summary>
        /// Reads one entry in a fixed wire order. The order is Id, display name, raw display type,
        /// approximate count, three booleans, raw category, owner id, raw access rights and schema
        /// id, with HasStatus last only when the flag asks for it. The raw numbers are converted
        /// only after all fields are read. Any change to the read order shifts every later field
        /// and every later entry.
        /// </summary>
        static private DirectoryMetadataImpl ReadDirectoryConfigurationEntry(NotifierReader reader, bool readHasStatusField)
        {
            using (TraceTopics.Directories.scope(I3Trace.TraceLevel_VerboseNote, ""))
            {
                try
                {
                    DirectoryMetadataImpl directoryMetadata = new DirectoryMetadataImpl();

                    directoryMetadata.Id = reader.ReadString();
                    directoryMetadata.DisplayName = reader.ReadString();
                    uint intDisplayType = reader.ReadUInt32();
                    directoryMetadata.ApproximateCount = reader.ReadInt32();
                    directoryMetadata.HasDynamicFields = reader.ReadBoolean();
                    directoryMetadata.CanRefresh = reader.ReadBoolean();
                    directoryMetadata.IsPrivate = reader.ReadBoolean();
                    uint intType = reader.ReadUInt32();
                    directoryMetadata.OwnerId = reader.ReadString();
                    uint accessRights = reader.ReadUInt32();
                    directoryMetadata.SchemaId = reader.ReadString();

                    directoryMetadata.DisplayType = ConvertToDisplayType(intDisplayType);
                    directoryMetadata.Category = ConvertToCategory(intType);

                    bool isAdmin;
                    directoryMetadata.AccessRights = ConvertToAccessRights(accessRights, out isAdmin);
                    directoryMetadata.DirectoryAdmin = isAdmin;

                    if (readHasStatusField)
                    {
                        directoryMetadata.HasStatus = reader.ReadBoolean();
                    }

                    return directoryMetadata;
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }
        #endregion

        #region Local Conversion Methods

        /// <summary>
        /// Values outside the four listed cases are traced as a warning and become None rather than
        /// throwing, so an unknown display type does not stop parsing.
        /// </summary>
        private static DirectoryMetadataDisplayType ConvertToDisplayType(uint intValue)
        {
            switch (intValue)
            {
                case 5:
                    return DirectoryMetadataDisplayType.List;
                case 6:
                    return DirectoryMetadataDisplayType.Filter;
                case 7:
                    return DirectoryMetadataDisplayType.Speed;
                case 8:
                    return DirectoryMetadataDisplayType.Tracker;
                default:
                    TraceTopics.Directories.warning("Unexpected InternalDirectoryDisplayType: {}, converting to None",
                                                   intValue);
                    return DirectoryMetadataDisplayType.None;
            }
        }

        /// <summary>
        /// Unlisted values are traced and become None. The pending-group parsers use the same
        /// mapping, so a group with an unknown category is stored and matched as None.
        /// </summary>
        private static DirectoryMetadataCategory ConvertToCategory(uint intValue)
        {
            switch (intValue)
            {
                case 15:
                    return DirectoryMetadataCategory.Company;
                case 17:
                    return DirectoryMetadataCategory.General;
                case 20:
                    return DirectoryMetadataCategory.GroupAndProfile;
                case 19:
                    return DirectoryMetadataCategory.SpeedDial;
                case 18:
                    return DirectoryMetadataCategory.StationGroup;
                case 16:
                    return DirectoryMetadataCategory.Workgroup;
                case 21:
                    return DirectoryMetadataCategory.Tracker;
                default:
                    TraceTopics.Directories.warning("Unexpected InternalDirectoryCategoryType: {}, converting to None",
                                                   intValue);
                    return DirectoryMetadataCategory.None;
            }
        }

        /// <summary>
        /// Tests each bit on its own and ORs the matching right into the result; bits not listed
        /// are ignored. Bit 32 grants no right and only sets the admin out flag. Example: 37 = 32 +
        /// 4 + 1 gives Read and Update with directoryAdmin true; 0 gives None with directoryAdmin
        /// false.
        /// </summary>
        private static DirectoryMetadataAccessRights ConvertToAccessRights(uint intValue, out bool directoryAdmin)
        {
            DirectoryMetadataAccessRights metadataAccessRights = DirectoryMetadataAccessRights.None;

            directoryAdmin = false;

            if ((intValue & 8u) > 0)
            {
                metadataAccessRights |= DirectoryMetadataAccessRights.Delete;
            }
            if ((intValue & 2u) > 0)
            {
                metadataAccessRights |= DirectoryMetadataAccessRights.Create;
            }
            if ((intValue & 1u) > 0)
            {
                metadataAccessRights |= DirectoryMetadataAccessRights.Read;
            }
            if ((intValue & 16u) > 0)
            {
                metadataAccessRights |= DirectoryMetadataAccessRights.Rename;
            }
            if ((intValue & 4u) > 0)
            {
                metadataAccessRights |= DirectoryMetadataAccessRights.Update;
            }
            if ((intValue & 16384u) > 0)
            {
                metadataAccessRights |= DirectoryMetadataAccessRights.PrimaryNumber;
            }
            if ((intValue & 32u) > 0)
            {
                directoryAdmin = true;
            }

            return metadataAccessRights;
        }
        #endregion

        #region ReadDirectorySchemas

        /// <summary>
        /// Reads a count followed by that many schemas into a new dictionary. A second schema with
        /// the same Id makes Dictionary.Add throw ArgumentException, which is logged and rethrown.
        /// </summary>
        private static Dictionary<string, DirectorySchema> ReadDirectorySchemas(NotifierReader reader)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {

                    Dictionary<string, DirectorySchema> directorySchemas = new Dictionary<string, DirectorySchema>();

                    uint count = reader.ReadUInt32();

                    for (int i = 0; i < count; ++i)
                    {
                        DirectorySchema directorySchema = ReadDirectorySchema(reader);
                        if (directorySchema != null)
                        {
                            directorySchemas.Add(directorySchema.Id, directorySchema);
                        }
                    }

                    return directorySchemas;
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Layout is the schema id, a column count, then per column a 64-bit id, a name and four
        /// booleans. The booleans are passed in read order: default, persistently hidden,
        /// persistently disabled and enabled. A count of zero yields a schema with no columns.
        /// </summary>
        private static DirectorySchema ReadDirectorySchema(NotifierReader reader)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    List<DirectoryColumn> directoryColumns = new List<DirectoryColumn>();
                    string id = reader.ReadString();
                    uint numDirectoryColumns = reader.ReadUInt32();

                    TraceTopics.Directories.status("Got Schema: {} with {} columns", id, numDirectoryColumns);

                    for (int i = 0; i < numDirectoryColumns; i++)
                    {
                        long columnId = reader.ReadInt64();
                        string columnName = reader.ReadString();
                        bool isDefaultColumn = reader.ReadBoolean();
                        bool isPersistentlyHidden = reader.ReadBoolean();
                        bool isPersistentlyDisabled = reader.ReadBoolean();
                        bool enabledProperty = reader.ReadBoolean();

                        DirectoryColumn column = new DirectoryColumn(columnId, columnName, isDefaultColumn,
                                                                     isPersistentlyHidden, isPersistentlyDisabled,
                                                                     enabledProperty);

                        directoryColumns.Add(column);

                        TraceTopics.Directories.status("Schema {} columns: {}", id, column.ToString());
                    }

                    DirectorySchema directorySchema = new DirectorySchema(id, directoryColumns);

                    return directorySchema;
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }

            }
        }
        #endregion

        #region Directory metaData notifications
        /// <summary>
        /// Every added notification starts with a schema block. It is read and discarded only to
        /// move the reader to the entries, so _Schemas is not updated here. v4 messages carry a
        /// batch and raise events at once. Pre-v4 messages carry one entry, with an optional
        /// trailing HasStatus. When that flag is absent, HasStatus falls back to the category rule.
        /// </summary>
        internal static void HandleDirectoryMetadataAdded(DirectoriesManager manager, Message message)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    NotifierReader reader = message.Payload.Reader;

                    ReadDirectorySchemas(reader);

                    if (manager.Session.SessionManagerVersion != null && manager.Session.SessionManagerVersion.Major >= 4)
                    {

                        DirectoryMetadataAddedHelper(manager, reader);
                    }
                    else
                    {
                        DirectoryMetadataImpl directoryMetadata = ReadDirectoryConfigurationEntry(reader, false /* pre v4 */);

                        if (reader.BaseStream.Position != reader.BaseStream.Length)
                        {
                            directoryMetadata.HasStatus = reader.ReadBoolean();
                        }
                        else
                        {
                            directoryMetadata.HasStatus = DirectorySupportsStatusIn24(directoryMetadata.Category);
                        }

                        TraceTopics.Directories.status("Metadata added {}", directoryMetadata.Id);

                        manager.DirectoryConfigurationCacheImpl.HandleAddOrChange(directoryMetadata);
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
        /// Parses the entries now but returns the event step unrun, so the caller can run it later
        /// with its own pending snapshot.
        /// </summary>
        private static Action<PendingDirectoryEntries> DelayedDirectoryMetadataAddedHelper(DirectoriesManager manager, NotifierReader reader)
        {
            return DirectoryMetadataAddedHelper(manager, reader, false /* eventsSent */);
        }

        /// <summary>
        /// Parses and raises the add events immediately.
        /// </summary>
        private static void DirectoryMetadataAddedHelper(DirectoriesManager manager, NotifierReader reader)
        {
            DirectoryMetadataAddedHelper(manager, reader, true /* eventsSent */);
        }

        /// <summary>
        /// Entries must be read here, while the reader sits at them. The returned action only
        /// replays the parsed list through HandleAddOrChange. Inside the action exceptions are
        /// traced and swallowed, so a failed event does not reach whoever runs it. With sendEvents
        /// true the action runs at once with a new PendingDirectoryEntries built from the shared
        /// one, and null is returned.
        /// </summary>
        private static Action<PendingDirectoryEntries> DirectoryMetadataAddedHelper(DirectoriesManager manager, NotifierReader reader, bool sendEvents)
        {
            List<DirectoryMetadataImpl> metaDataRetrieved = new List<DirectoryMetadataImpl>();
            uint count = reader.ReadUInt32();

            TraceTopics.Directories.note("Got {} directory configuration entries", count);

            for (int i = 0; i < count; i++)
            {
                DirectoryMetadataImpl directoryMetadata = ReadDirectoryConfigurationEntry(reader, true /* v4 format */);
                metaDataRetrieved.Add(directoryMetadata);
                TraceTopics.Directories.note("Got directory metaData add: {}",
                                            directoryMetadata == null ? "null" : directoryMetadata.Id);
            }

            var itemsAddedAction = new Action<PendingDirectoryEntries>(x =>
            {
                try
                {
                    manager.DirectoryConfigurationCacheImpl.HandleAddOrChange(metaDataRetrieved, x);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                }
            });

            if (sendEvents)
            {
                itemsAddedAction(new PendingDirectoryEntries(manager.DirectoryConfigurationCacheImpl._PendingDirectories));
                return null;
            }

            return itemsAddedAction;
        }

        /// <summary>
        /// Layout is the completed group's category and private flag, a schema block that is
        /// skipped, then a v4 entry batch. The version is not checked here. The matching group is
        /// marked not pending. When no group remains pending, the overall status becomes Completed.
        /// This also happens when the list is empty or no group matched, since Any over no pending
        /// entries is false.
        /// </summary>
        internal static void HandleDirectoryMetadataPendingLoadComplete(DirectoriesManager manager, Message message)
        {
            NotifierReader reader = message.Payload.Reader;

            uint intCategory = reader.ReadUInt32();
            bool isPrivate = reader.ReadBoolean();
            var category = ConvertToCategory(intCategory);
            TraceTopics.Directories.note("Pending loads complete event received for category:{} isPrivate:{}.",
                                        category, isPrivate);

            ReadDirectorySchemas(reader);
            // Parsing runs before the lock is taken; only the group update and the snapshot need
            // it.
            var itemsAddedAction = DelayedDirectoryMetadataAddedHelper(manager, reader);

            PendingDirectoryEntries entriesClone;
            lock (manager.DirectoryConfigurationCacheImpl._PendingDirectories)
            {
                var pendingGroups = manager.DirectoryConfigurationCacheImpl._PendingDirectories.Entries;
                var pendingGroup =
                    pendingGroups.FirstOrDefault(x => x.DirectoryMetadataCategory == category && x.IsPrivate == isPrivate);
                if (pendingGroup != null)
                {
                    pendingGroup.IsPending = false;
                }
                else
                {
                    TraceTopics.Directories.warning("Pending loads complete event was received, but a matching pending directory entry could not be found.");
                }

                if (!manager.DirectoryConfigurationCacheImpl._PendingDirectories.Entries.Any(x => x.IsPending))
                {
                    manager.DirectoryConfigurationCacheImpl._PendingDirectories.Status = PendingStatus.Completed;
                }
                // Example: with groups A and B pending, completion of A leaves the status as it
                // was; completion of B then sets Completed, and this snapshot carries that status.
                entriesClone = (PendingDirectoryEntries)manager.DirectoryConfigurationCacheImpl._PendingDirectories.Clone();
            }

            // The add events run outside the lock, so watcher code runs without holding the
            // pending-groups lock.
            itemsAddedAction(entriesClone);
        }

        /// <summary>
        /// The schema block is skipped as in the added handler. In v4 every entry is read first.
        /// One pending snapshot is then taken under the lock and shared by all of them. Each entry
        /// then goes through HandleAddOrChange separately, so watchers get one event per entry, and
        /// a failure on one is traced without stopping the rest. Pre-v4 messages carry a single
        /// entry, and its failures are rethrown.
        /// </summary>
        internal static void HandleDirectoryMetadataChanged(DirectoriesManager manager, Message message)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    NotifierReader reader = message.Payload.Reader;

                    ReadDirectorySchemas(reader);

                    if (manager.Session.SessionManagerVersion != null &&
                        manager.Session.SessionManagerVersion.Major >= _SMVersionFour.Major)
                    {
                        List<DirectoryMetadataImpl> metaDataChanges = new List<DirectoryMetadataImpl>();

                        uint count = reader.ReadUInt32();

                        TraceTopics.Directories.note("Got {} directory configuration entries", count);

                        for (int i = 0; i < count; i++)
                        {
                            DirectoryMetadataImpl directoryMetadata = ReadDirectoryConfigurationEntry(reader, true /* v4 format */);
                            metaDataChanges.Add(directoryMetadata);
                            TraceTopics.Directories.note("Got directory metaData change: {}",
                                                        directoryMetadata == null ? "null" : directoryMetadata.Id);
                        }

                        PendingDirectoryEntries pendingEntries;
                        lock (manager.DirectoryConfigurationCacheImpl._PendingDirectories)
                        {
                            pendingEntries = (PendingDirectoryEntries) manager.DirectoryConfigurationCacheImpl._PendingDirectories.Clone();
                        }

                        foreach(DirectoryMetadataImpl directoryMetadata in metaDataChanges)
                        {
                            try
                            {
                                manager.DirectoryConfigurationCacheImpl.HandleAddOrChange(directoryMetadata, pendingEntries);
                            }
                            catch (Exception ex)
                            {
                                TraceTopics.Directories.exception(ex);
                            }
                        }
                    }
                    else
                    {
                        DirectoryMetadataImpl directoryMetadata = ReadDirectoryConfigurationEntry(reader, false /* pre v4 */);

                        if (reader.BaseStream.Position != reader.BaseStream.Length)
                        {
                            directoryMetadata.HasStatus = reader.ReadBoolean();
                        }
                        // We don't set hasStatus if it wasn't sent, as it will have been copied over from an "add"
                        // event or the query, which is the only way we know what it should be.

                        TraceTopics.Directories.status("Metadata change {}", directoryMetadata.Id);

                        manager.DirectoryConfigurationCacheImpl.HandleAddOrChange(directoryMetadata);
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
        /// v4 messages carry a count and that many directory names; pre-v4 messages carry one name.
        /// Each name is removed separately and raises its own event, and a name not in the cache is
        /// only traced. An exception during one removal is rethrown, so the names after it are not
        /// processed.
        /// </summary>
        internal static void HandleDirectoryMetadataRemoved(DirectoriesManager manager, Message message)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    NotifierReader reader = message.Payload.Reader;

                    if (manager.Session.SessionManagerVersion != null && manager.Session.SessionManagerVersion.Major >= 4)
                    {
                        uint count = reader.ReadUInt32();

                        for (int i = 0; i < count; i++)
                        {
                            string directoryName = reader.ReadString();

                            TraceTopics.Directories.status("Remove Directory: {}", directoryName);

                            manager.DirectoryConfigurationCacheImpl.HandleRemove(directoryName);
                        }
                    }
                    else
                    {
                        string directoryName = reader.ReadString();

                        TraceTopics.Directories.status("Remove Directory: {}", directoryName);

                        manager.DirectoryConfigurationCacheImpl.HandleRemove(directoryName);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }
        #endregion
        #endregion
    }
}
