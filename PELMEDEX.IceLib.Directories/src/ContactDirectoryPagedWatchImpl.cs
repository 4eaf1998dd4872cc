/*
 * Keeps a local page of contact-directory rows in step with a filter and sort held on the server.
 * StartPagedWatching sends filter and sort XML and waits on an event until the static
 * filter-created handler delivers ids and counts under a matching cookie. It then turns the server
 * watch on and reads the requested rows in chunks. ChangePagedWatching reuses the filter when its
 * XML is unchanged. Added, changed and deleted notifications update the page under _SyncRoot, then
 * raise events on the parent directory outside that block. While a start, change or refresh runs,
 * a counter makes HandleNotification queue notifications, and ProcessWaitingNotifications replays
 * them once the counter is back to zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Xml;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Each instance owns one server filter/sort pair at a time, plus the page of rows read for it.
    /// Its state is split over three locks: _SyncRoot guards the current result set, _SyncPending
    /// guards the awaited filter-created values, and the notification queue object guards the
    /// waiting counter. All three are Monitor locks, so a nested call on the same thread, such as
    /// StartPagedWatching from ChangePagedWatching, re-enters them instead of blocking.
    /// </summary>
    internal class ContactDirectoryPagedWatchImpl : IPagedWatchImpl
    {
        /// <summary>
        /// Supplies the session used for every request and the manager this watch is added to at
        /// each start.
        /// </summary>
        private readonly DirectoriesManager _DirectoriesManager;
        /// <summary>
        /// Supplies the directory id written into filter requests, the category used to decode
        /// pushed rows and the approximate count used until the server reports real counts.
        /// </summary>
        private readonly DirectoryMetadata _Metadata;
        /// <summary>
        /// Receives the added, changed, deleted and count events; each notification handler calls
        /// it only after leaving its _SyncRoot block.
        /// </summary>
        private readonly ContactDirectory _ParentContactDirectory;
        
        /// <summary>
        /// Used only to tag trace output, so the lines of one watch can be told apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();

        //  The below members should all be locked via lock (_SyncRoot) { ...   } and read into a local variable to work with.
        private readonly Object _SyncRoot = new Object();

        private uint _CookieId;         // unsafe to access except within lock (_SyncRoot)
        private bool _IsWatching;       // unsafe to access except within lock (_SyncRoot)

        //  This vaiable shuold only be read or updated (from any thread) safely using SetWaitingOnWatch method
        private int _WaitingOnWatchCount;

        //  The below members should all be locked via lock (_SyncPending) { ...   } and read into a local variable to work with.
        private readonly Object _SyncPending = new Object();

        /// <summary>
        /// The current page: settings, server filter and sort ids, counts and rows. Start and
        /// change build a new set as a local and swap it in whole, so readers of this field see the
        /// previous set until the new one is complete.
        /// </summary>
        private PagedResultSet _ResultSet = new PagedResultSet(); // unsafe to access except within lock (_SyncRoot)
        /// <summary>
        /// Holds the cookie of the create or sort request being awaited and, once the matching
        /// filter-created notification arrives, its ids and counts. A cookie of CookieGen.NotSet
        /// means nothing is awaited.
        /// </summary>
        private PendingNotification _PendingNotification = new PendingNotification(); // unsafe to access except within lock (_SyncPending)

        //  Processes notifications during refresh operation
        private readonly Queue<NotificationData> _WaitingNotifications = new Queue<NotificationData>();

        //thread safe instance of the helper object, no local variable for this one is needed as it's thread safe inside
        private readonly ContactEntryHelper _ObjectHelper = new ContactEntryHelper();
        /// <summary>
        /// Manual reset, so a Set that lands before the waiter calls WaitOne still releases it; it
        /// is reset just before each create or sort-change request.
        /// </summary>
        private readonly ManualResetEvent _FilterReady_MREvent = new ManualResetEvent(false);

        /// <summary>
        /// Static, so all instances draw their cookies from one generator.
        /// </summary>
        private static readonly CookieGen _CookieGen = new CookieGen(10200);

        /// <summary>
        /// Only stores its collaborators; no request goes to the server until StartPagedWatching.
        /// </summary>
        public ContactDirectoryPagedWatchImpl(DirectoriesManager directoriesManager, DirectoryMetadata metaData, ContactDirectory parentContactDirectory)
        {
            TraceTopics.Directories.status(
                "ContactDirectoryPagedWatchImpl - using SM enhanced paging! - InstanceId={}",
                _InstanceId);

            _DirectoriesManager = directoriesManager;
            _Metadata = metaData;
            _ParentContactDirectory = parentContactDirectory;
        }

        /// <summary>
        /// Replaces the result set with an empty one, so the filter and sort ids drop to 0, the
        /// settings become null and the rows are emptied. StopPagedWatching and RefreshPagedWatch
        /// then treat the watch as absent. Nothing is sent to the server.
        /// </summary>
        public void ResetPagedWatch()
        {
            lock (_SyncRoot)
            {
                _ResultSet = new PagedResultSet();
            }
        }

        public override string ToString()
        {
            // Reads the field once, so every value in the text comes from the same result set even
            // if a start or change swaps it meanwhile; no lock is taken.
            var resultSet = _ResultSet;

            return String.Format(
                "CDPagedWatchImpl: InstanceId={0}, Cat={1}, MetaId={2}, Cookie={3}, _CurrentFilterId={4}, _FilteredCount={5}, _TotalCount={6}",
                _InstanceId,
                _Metadata.Category,
                _Metadata.Id,
                resultSet._CookieId,
                resultSet._CurrentFilterId,
                resultSet._FilteredCount,
                resultSet._TotalCount);
        }

        internal DirectoriesManager DirectoriesManager
        {
            get { return _DirectoriesManager; }
        }

        internal DirectoryMetadata Metadata
        {
            get { return _Metadata; }
        }

        /// <summary>
        /// Becomes true only after a successful start, and false through StopPagedWatching or
        /// through a refresh that finds no settings.
        /// </summary>
        public bool IsWatching()
        {
            return _IsWatching;
        }

        /// <summary>
        /// Copies the rows under _SyncRoot and wraps the copy, so later notifications that insert
        /// or remove cached rows do not alter the collection the caller holds; the ContactEntry
        /// objects themselves are shared.
        /// </summary>
        public ReadOnlyCollection<ContactEntry> GetPagedWatchedObjects()
        {
            List<ContactEntry> watchedObjects = new List<ContactEntry>();

            lock (_SyncRoot)
            {
                watchedObjects.AddRange(_ResultSet._RowResults);
            }

            return watchedObjects.AsReadOnly();
        }

        /// <summary>
        /// Server id of the filter the current page was read from. It is 0 before a successful
        /// start and after a reset. HandleNotificationImpl drops notifications whose filter id
        /// differs from it.
        /// </summary>
        public uint FilterId
        {
            get
            {
                uint filterId = 0;

                lock (_SyncRoot)
                {
                    filterId = _ResultSet._CurrentFilterId;
                }

                return filterId;
            }
        }

        /// <summary>
        /// Sort id paired with FilterId; StartPagedWatching passes it to the server as the sort to
        /// erase.
        /// </summary>
        private uint SortId
        {
            get
            {
                uint sortId = 0;

                lock (_SyncRoot)
                {
                    sortId = _ResultSet._CurrentSortId;
                }

                return sortId;
            }
        }

        /// <summary>
        /// Reads the cookie of the pending create or sort request, not _CookieId, so it is
        /// CookieGen.NotSet whenever no filter-created notification is awaited.
        /// </summary>
        internal uint CookieId
        {
            get
            {
                uint cookieId = 0;

                lock (_SyncPending)
                {
                    cookieId = _PendingNotification._CookieId;
                }

                return cookieId;
            }
        }

        /// <summary>
        /// Draws a new cookie and records it under _SyncRoot. Each start or change gets its own
        /// cookie, so a late notification for an earlier request fails the cookie comparison.
        /// </summary>
        private uint AssignNextCookieId()
        {
            uint cookieId = 0;

            lock (_SyncRoot)
            {
                cookieId = _CookieGen.GetNextCookie();
                _CookieId = cookieId;
            }

            return cookieId;
        }

        /// <summary>
        /// Directory total as last reported. StartPagedWatching seeds it with the metadata's
        /// approximate count; the filter-created values, row responses and later notifications then
        /// replace it.
        /// </summary>
        public int GetTotalCount()
        {
            int totalCount = 0;

            lock (_SyncRoot)
            {
                totalCount = _ResultSet._TotalCount;
            }

            return totalCount;
        }

        /// <summary>
        /// Number of rows matching the filter, as last reported; it is 0 in a freshly started set
        /// until the filter-created notification supplies it.
        /// </summary>
        public int GetFilteredCount()
        {
            int filteredCount = 0;

            lock (_SyncRoot)
            {
                filteredCount = _ResultSet._FilteredCount;
            }

            return filteredCount;
        }

        /// <summary>
        /// Builds one FILTER_DEF whose top CONDITIONS node (INDEX 0, TYPE ALL) holds every filter
        /// item, so all top-level items must match. For a single prefix match, the output is
        /// FILTER_DEF wrapping CONDITIONS INDEX="0" TYPE="ALL", which holds one CONDITION INDEX="0"
        /// with COL_ID, one TARGET per token, MATCH_TYPE STARTS_WITH and MATCH_CASE no. With no
        /// items, the CONDITIONS node is empty. ChangePagedWatching compares this text for the old
        /// and new settings, so both must be produced with the same writer settings.
        /// </summary>
        private string CreateFilterXML(ContactDirectoryWatchSettings settings)
        {
            string filterXML = string.Empty;

            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Creating filter XML: InstanceId={}", _InstanceId);
                    
                    // With the declaration omitted, WriteStartDocument adds nothing to the text;
                    // indenting and NewLineOnAttributes put each element and each attribute on its
                    // own line.
                    XmlWriterSettings xmlSettings = new XmlWriterSettings
                    {
                        Indent = true,
                        NewLineOnAttributes = true,
                        OmitXmlDeclaration = true
                    };
                    ReadOnlyCollection<ContactFilterItem> contactFilterItems = settings.FilterItems;

                    using (StringWriter str = new StringWriter())
                    {
                        using (XmlWriter writer = XmlWriter.Create(str, xmlSettings))
                        {
                            writer.WriteStartDocument();
                            writer.WriteStartElement("FILTER_DEF");

                            writer.WriteStartElement("CONDITIONS");

                            writer.WriteAttributeString("INDEX", "0");
                            writer.WriteAttributeString("TYPE", "ALL");

                            // Top-level items are numbered from 0 in list order; nested groups
                            // restart their own numbering.
                            int itemIndex = 0;
                            foreach (ContactFilterItem item in contactFilterItems)
                            {
                                WriteFilterCondition(writer, item, itemIndex++);
                            }

                            writer.WriteEndElement();

                            writer.WriteEndElement();
                            writer.WriteEndDocument();
                            // Pushes any buffered output into the StringWriter; the text is read
                            // only after the writer's block closes.
                            writer.Flush();
                        }

                        filterXML = str.ToString();
                    }

                    TraceTopics.Directories.status("Created filter XML: InstanceId={}, XML=\n{}", _InstanceId, filterXML);
                }
                catch (Exception ex)
                {
                    // The exception is traced here and rethrown unchanged, so the caller never
                    // receives a partial XML string; the same pattern recurs in each request
                    // method below.
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }

            return filterXML;
        }

        /// <summary>
        /// Writes one filter item and recurses into groups. A ContactFilterMatch becomes a
        /// CONDITION leaf. A ContactFilterGroup becomes a nested CONDITIONS node whose TYPE is ANY
        /// when MatchAny is set and ALL otherwise, with its children numbered from 0. Example: a
        /// MatchAny group with two matches at top-level position 1 gives CONDITIONS INDEX 1 TYPE
        /// ANY, holding CONDITION INDEX 0 and CONDITION INDEX 1. Any other item type writes nothing
        /// and only logs a warning, so it drops out of the filter.
        /// </summary>
        private void WriteFilterCondition(XmlWriter writer, ContactFilterItem item, int itemIndex)
        {
            //Leaf node condition
            if (item is ContactFilterMatch)
            {
                ContactFilterMatch filterMatch = item as ContactFilterMatch;

                writer.WriteStartElement("CONDITION");

                    writer.WriteAttributeString("INDEX", Convert.ToString(itemIndex));

                    // COL_ID carries the numeric code from DirectoryContactPropertyToInt, the same
                    // mapping the sort XML uses for its columns.
                    writer.WriteElementString("COL_ID", Convert.ToString(ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(filterMatch.Property)));

                    // Each wire token becomes its own TARGET element, so a condition can carry
                    // several targets or none.
                    foreach (string filterToken in filterMatch.FilterExpressionsForWire)
                    {
                        writer.WriteElementString("TARGET", filterToken);
                    }

                    writer.WriteElementString("MATCH_TYPE", ConvertFilterTypeToMatchType(filterMatch.FilterType));
                    // Every condition is sent as case-insensitive; nothing in the filter item can
                    // change this.
                    writer.WriteElementString("MATCH_CASE", "no");

                writer.WriteEndElement();

                return;
            }

            //Multi-node group as condition
            ContactFilterGroup filterGroup = item as ContactFilterGroup;
            if (filterGroup != null)
            {
                writer.WriteStartElement("CONDITIONS");

                writer.WriteAttributeString("INDEX", Convert.ToString(itemIndex));
                writer.WriteAttributeString("TYPE", (filterGroup.MatchAny ? "ANY" : "ALL"));

                int count = 0;
                foreach (ContactFilterItem filterItem in filterGroup.FilterItems)
                {
                    WriteFilterCondition(writer, filterItem, count++);
                }

                writer.WriteEndElement();

                return;
            }

            TraceTopics.Directories.warning("Unknown filter condition: InstanceId={}, item={}", _InstanceId, typeof(ContactFilterItem).ToString());
        }

        /// <summary>
        /// Maps the filter type to its wire name; any value not listed becomes NONE instead of
        /// failing.
        /// </summary>
        private string ConvertFilterTypeToMatchType(ContactFilterType contactFilterType)
        {
            switch (contactFilterType)
            {
                case ContactFilterType.Exists:
                    return "EXISTS";

                case ContactFilterType.Prefix:
                    return "STARTS_WITH";

                case ContactFilterType.Empty:
                    return "EMPTY";

                case ContactFilterType.Exact:
                    return "EXACT_MATCH";

                case ContactFilterType.Wildcards:
                    return "WILDCARDS";

                default:
                    return "NONE";
            }
        }

        /// <summary>
        /// Writes a SORT_DEF with one SORT_ITEM per sort item, in list order. Each item carries the
        /// column code, and ASCENDING only for ListSortDirection.Ascending; every other value
        /// becomes DESCENDING. With no sort items, SORT_DEF is empty. Like the filter text, this
        /// string is compared by ChangePagedWatching to decide whether the sort has changed.
        /// </summary>
        private string CreateSortOrderXML(ContactDirectoryWatchSettings settings)
        {
            string sortXML = string.Empty;

            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Creating sort XML: InstanceId={}", _InstanceId);

                    XmlWriterSettings xmlSettings = new XmlWriterSettings
                    {
                        Indent = true,
                        NewLineOnAttributes = true,
                        OmitXmlDeclaration = true
                    };
                    ReadOnlyCollection<ContactSortItem> contactSortItems = settings.SortItems;

                    using (StringWriter str = new StringWriter())
                    {
                        using (XmlWriter writer = XmlWriter.Create(str, xmlSettings))
                        {
                            writer.WriteStartDocument();
                            writer.WriteStartElement("SORT_DEF");

                            foreach (ContactSortItem item in contactSortItems)
                            {
                                writer.WriteStartElement("SORT_ITEM");

                                writer.WriteElementString("COL_ID", Convert.ToString(ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(item.Property)));
                                writer.WriteElementString("SORT_TYPE", (System.ComponentModel.ListSortDirection.Ascending == item.SortDirection) ? "ASCENDING" : "DESCENDING");

                                writer.WriteEndElement();
                            }

                            writer.WriteEndElement();
                            writer.WriteEndDocument();
                            writer.Flush();
                        }

                        sortXML = str.ToString();
                    }

                    TraceTopics.Directories.status("Created sort XML: InstanceId={}, XML=\n{}", _InstanceId, sortXML);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }

            return sortXML;
        }

        /// <summary>
        /// Asks the server to build a filter and sort for this directory, passing the previous pair
        /// as the ids to erase; both are 0 when no filter exists yet. The payload order is cookie,
        /// directory id, old filter, old sort, filter XML, sort XML. The response hands new ids
        /// back through the ref parameters, but StartPagedWatching then overwrites them with the
        /// ids and counts carried by the filter-created notification for cookieId.
        /// </summary>
        private void CreateDirectoryFilter(ContactDirectoryWatchSettings watchSettings, uint cookieId, uint filterIdToErase, uint sortIdToErase, ref uint filterId, ref uint sortId)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Creating directory filter: InstanceId={}, CookieId={}, Directory Id: {}, old filterId={}, old sortId={}",
                        _InstanceId, cookieId, _Metadata.Id, filterIdToErase, sortIdToErase);

                    TraceTopics.Directories.status("Reset _FilterReady_MREvent event: InstanceId={}", _InstanceId);
                    // Reset comes before the request is sent. The filter-created notification can
                    // arrive as soon as the server has the request, and a reset after sending
                    // could wipe a Set that had already happened.
                    _FilterReady_MREvent.Reset();

                    string filterXML = CreateFilterXML(watchSettings);
                    string sortXML = CreateSortOrderXML(watchSettings);

                    //Make sure the session is connected before sending this message.
                    DirectoriesManager.Session.CheckSession();
                    Message requestMessage = DirectoriesManager.Session.CreateMessage(eThinManagerRequestMessages.eThinManagerReq_CreateDirectoryFilter);

                    requestMessage.Payload.Writer.
                        Write(cookieId).
                        Write(_Metadata.Id).
                        Write(filterIdToErase).
                        Write(sortIdToErase).
                        Write(filterXML).
                        Write(sortXML);

                    // Throws when the server answers with an error; in that case no ids are read
                    // and the ref values keep what the caller passed in.
                    Message response = DirectoriesManager.Session.SendMessageAndThrowIfError(requestMessage);

                    NotifierReader responseReader = response.Payload.Reader;

                    filterId = responseReader.ReadUInt32();
                    sortId = responseReader.ReadUInt32();

                    TraceTopics.Directories.status("Creating directory filter: Success! InstanceId={}, new filterId={}, new sortId={}", _InstanceId, filterId, sortId);
                }
                catch(Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Creating directory filter: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Waits up to 20 rounds of 10 seconds, 200 seconds in all, for the filter-ready event,
        /// tracing each round that times out. Returns true as soon as the event is signaled and
        /// false after the last round. It does not check which cookie caused the signal, so callers
        /// compare cookies afterwards. Both callers hold _SyncRoot for the whole wait.
        /// </summary>
        private bool WaitForCreateDirectoryFilterEvent(uint cookieId)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                EggTimer timer = new EggTimer();

                TraceTopics.Directories.status("Waiting for CreateDirectoryFilterEvent: InstanceId={}, cookieId={}", _InstanceId, cookieId);

                try
                {
                    const int timeoutInMilliseconds = 10000; //10 seconds
                    const int maxRetryCount = 20;
                    for (int retryCount = 0; retryCount < maxRetryCount; ++retryCount)
                    {
                        if (_FilterReady_MREvent.WaitOne(timeoutInMilliseconds, false))
                        {
                            TraceTopics.Directories.status("Fired off CreateDirectoryFilterEvent: InstanceId={}, cookieId={}, elapsed time {}", _InstanceId, cookieId, timer.ElapsedTime);
                            return true;
                        }

                        TraceTopics.Directories.status("Timeout waiting for CreateDirectoryFilterEvent, trying again: InstanceId={}, cookieId={}, elapsed time {}", _InstanceId, cookieId, timer.ElapsedTime);
                    }

                    TraceTopics.Directories.warning("Timeout waiting for CreateDirectoryFilterEvent, giving up: InstanceId={}, cookieId={}, elapsed time {}", _InstanceId, cookieId, timer.ElapsedTime);
                    return false;
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Waiting for CreateDirectoryFilterEvent: InstanceId={}, cookieId={}", _InstanceId, cookieId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the notification path and takes only _SyncPending, never _SyncRoot, which the
        /// waiting thread holds throughout its wait. The ids and counts are stored only when
        /// cookieId matches the pending cookie. The event is set in both cases, so a waiting start
        /// or sort change always wakes and then rereads the pending slot itself.
        /// </summary>
        private void OnCreateDirectoryFilterNotification(uint cookieId, uint filterId, uint sortId, int filteredCount, int totalCount)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Got created filter result. InstanceId={}, cookieId={}, Directory={},  filterId={}, sortId={} filteredCount={} totalCount={}",
                        _InstanceId, cookieId, _Metadata.Id, filterId, sortId, filteredCount, totalCount);

                    lock (_SyncPending)
                    {
                        // A notification for a cookie other than the pending one leaves the stored
                        // values as they were.
                        if (_PendingNotification._CookieId != cookieId)
                        {
                            TraceTopics.Directories.warning("_Pendingnotification is mismatched: got={}, expected={}", cookieId, _PendingNotification._CookieId);
                        }
                        else
                        {
                            _PendingNotification._TotalCount = totalCount;
                            _PendingNotification._FilteredCount = filteredCount;
                            _PendingNotification._CurrentFilterId = filterId;
                            _PendingNotification._CurrentSortId = sortId;
                        }
                    }

                    TraceTopics.Directories.status("Wake up thread: InstanceId={}", _InstanceId);
                    // ManualResetEvent.Set returns false if signaling fails; that case is only
                    // logged.
                    if (!_FilterReady_MREvent.Set())
                    {
                        TraceTopics.Directories.error("Unable to wake up thread! InstanceId={}", _InstanceId);
                    }
                }
                catch(Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Create directory filter notification: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads rows from startRow onward, at most numberOfRows, for the filter and sort ids in
        /// resultSet, and returns the server's more-data flag. The response holds filter id, sort
        /// id, the rows and that flag. It may then hold a load-complete flag and the filtered and
        /// total counts, each read only if bytes remain. Example: a response that ends right after
        /// the more-data flag leaves _ContactsLoadComplete true and the counts unchanged. It writes
        /// into resultSet directly; the callers pass a set they are still building.
        /// </summary>
        private bool GetFilteredDirectoryRows(PagedResultSet resultSet, int startRow, int numberOfRows, out List<ContactEntry> rowResults)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Getting directory rows: InstanceId={}, cookieId={}, Directory Id: {}, filter={}, sort={}, startRow={}, numberOfRows={}",
                        _InstanceId, resultSet._CookieId, _Metadata.Id, resultSet._CurrentFilterId, resultSet._CurrentSortId, startRow, numberOfRows);

                    Message requestMessage = DirectoriesManager.Session.CreateMessage(eThinManagerRequestMessages.eThinManagerReq_GetFilteredDirectoryRows);

                    requestMessage.Payload.Writer.
                        Write(resultSet._CurrentFilterId).
                        Write(resultSet._CurrentSortId).
                        Write(startRow).
                        Write(numberOfRows);

                    Message response = DirectoriesManager.Session.SendMessageAndThrowIfError(requestMessage);

                    NotifierReader responseReader = response.Payload.Reader;

                    // These echo the ids the rows were read under; they are only traced, not
                    // checked.
                    uint filterId = responseReader.ReadUInt32();
                    uint sortId = responseReader.ReadUInt32();
                    // Rows are decoded with the directory cache's row reader and this directory's
                    // metadata.
                    List<ContactEntry> rows = ContactDirectoryCacheImpl.ReadDirectoryRows(_Metadata, responseReader);
                    bool moreData = responseReader.ReadBoolean();

                    //We should always be getting "complete" responses now.  
                    resultSet._ContactsLoadComplete = (responseReader.BaseStream.Position >= responseReader.BaseStream.Length) || responseReader.ReadBoolean();

                    //If this is a new version of SM, we'll have updated counts at the end of this payload.
                    if (responseReader.BaseStream.Position < responseReader.BaseStream.Length)
                    {
                        // Filtered count comes before total here, the reverse of the
                        // filter-created notification.
                        resultSet._FilteredCount = responseReader.ReadInt32();
                        resultSet._TotalCount = responseReader.ReadInt32();
                    }

                    rowResults = rows;

                    TraceTopics.Directories.status("Getting directory rows: Got some! InstanceId={}, cookieId={} - size={}, filter={}, sort={}, rows.Count={}, moreData={}",
                        _InstanceId, resultSet._CookieId, response.Payload.GetLength(), filterId, sortId, rows.Count, moreData);

                    return moreData;
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Getting directory rows: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asks the server to re-sort an existing filter; the payload is cookie, filter id, current
        /// sort id and the new sort XML. The new sort id in the response is only traced.
        /// ChangePagedWatching takes the id from the filter-created notification carrying cookieId,
        /// which is why the ready event is reset before sending, as in CreateDirectoryFilter.
        /// </summary>
        private void ChangeDirectoryFilterSort(uint cookieId, uint filterId, uint existingSortId, string sortXML)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Changing Directory Filter Sort: InstanceId={}, cookie={}, filterId={}, sortId={}", _InstanceId, cookieId, filterId, existingSortId);

                    TraceTopics.Directories.status("Reset _FilterReady_MREvent event: InstanceId={}", _InstanceId);
                    _FilterReady_MREvent.Reset();

                    Message requestMessage = DirectoriesManager.Session.CreateMessage(eThinManagerRequestMessages.eThinManagerReq_ChangeDirectoryFilterSort);

                    requestMessage.Payload.Writer.
                        Write(cookieId).
                        Write(filterId).
                        Write(existingSortId).
                        Write(sortXML);

                    Message response = DirectoriesManager.Session.SendMessageAndThrowIfError(requestMessage);

                    NotifierReader responseReader = response.Payload.Reader;

                    uint newSortId = responseReader.ReadUInt32();
                    TraceTopics.Directories.status("Changing Directory Filter Sort:: Success! InstanceId={}, filterId={}, oldSortId={}, newSortId={}", _InstanceId, filterId, existingSortId, newSortId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Changing Directory Filter Sort: InstanceId={}, filterId={}, oldSortId={}", _InstanceId, filterId, existingSortId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Tells the server to start or stop sending change notifications for the filter/sort pair;
        /// nothing is read from the response. In this class it is called only with true, once the
        /// filter is ready and before the rows are read.
        /// </summary>
        private void WatchDirectoryFilter(bool turnWatchOn, uint filterId, uint sortId)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Setting up directory watch: InstanceId={}, turnWatchOn={} : filterId={}, sortId={}", _InstanceId, turnWatchOn, filterId, sortId);

                    Message requestMessage = DirectoriesManager.Session.CreateMessage(eThinManagerRequestMessages.eThinManagerReq_WatchDirectoryFilter);

                    requestMessage.Payload.Writer.
                        Write(filterId).
                        Write(sortId).
                        Write(turnWatchOn);

                    DirectoriesManager.Session.SendMessageAndThrowIfError(requestMessage);

                    TraceTopics.Directories.status("Setting up directory watch:: Success! InstanceId={}", _InstanceId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Setting up directory watch: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asks the server to drop the filter/sort pair. When the session is not Up, it returns
        /// without sending or throwing, so stopping a watch over a lost connection still completes
        /// locally.
        /// </summary>
        private void EraseDirectoryFilter(uint filterId, uint sortId)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Erasing directory filter: InstanceId={}, filterId={}, sortId={}", _InstanceId, filterId, sortId);

                    //don't bother erasing the filter on our way out (prob. due to a fatality) if the SM connection is down
                    if (DirectoriesManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state: InstanceId={}", _InstanceId);
                        return;
                    }

                    Message requestMessage = DirectoriesManager.Session.CreateMessage(eThinManagerRequestMessages.eThinManagerReq_EraseDirectoryFilter);

                    requestMessage.Payload.Writer.
                        Write(filterId).
                        Write(sortId);

                    DirectoriesManager.Session.SendMessageAndThrowIfError(requestMessage);

                    TraceTopics.Directories.status("Erasing directory filter:: Success! InstanceId={}", _InstanceId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Erasing directory filter: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds a new result set with a fresh cookie, the given settings, the metadata's
        /// approximate total and zero ids. It registers the cookie as pending, requests the filter
        /// while erasing the previous pair, waits for the matching notification and copies its ids
        /// and counts. It then turns the server watch on and reads every requested row, and only
        /// after that publishes the set and sets _IsWatching. On a timeout or cookie mismatch it
        /// throws IceLibException and the old _ResultSet stays in place. _SyncRoot is held
        /// throughout, so readers such as GetPagedWatchedObjects wait until it ends.
        /// </summary>
        public void StartPagedWatching(ContactDirectoryWatchSettings watchSettings)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    // Adds this watch to the manager on every start, including the restarts made
                    // by ChangePagedWatching and RefreshPagedWatch.
                    DirectoriesManager.AddPagedWatch(this);
                    TraceTopics.Directories.status("Starting paged watch: : InstanceId={}, watchSettings={}",
                        _InstanceId,
                        watchSettings.ToString());

                    try
                    {
                        // Raised before _SyncRoot is taken and lowered by
                        // ProcessWaitingNotifications in the finally, so notifications pushed
                        // during the start are queued instead of being applied to the old page.
                        SetWaitingOnWatch(true);

                        uint oldFilterId = 0, oldSortId = 0;
                        lock (_SyncRoot)
                        {
                            // The getters take _SyncRoot again, which this thread re-enters. These
                            // are the previous filter's ids, 0 on a first start.
                            oldFilterId = FilterId;
                            oldSortId = SortId;

                            // _FilteredCount stays 0 and _TotalCount stays approximate until the
                            // notification supplies the server's counts.
                            PagedResultSet resultSet = new PagedResultSet
                            {
                                _CookieId = AssignNextCookieId(),
                                _WatchSettings = watchSettings,
                                _TotalCount = _Metadata.ApproximateCount,
                                _FilteredCount = 0,
                                _CurrentFilterId = 0,
                                _CurrentSortId = 0
                            };

                            TraceTopics.Directories.status("StartPagedWatching: InstanceId={}, cookieId={}", _InstanceId, resultSet._CookieId);

                            lock (_SyncPending)
                            {
                                // A cookie still set here belongs to an earlier request that was
                                // never answered or never consumed. Overwriting it means that
                                // earlier notification will now fail the cookie check.
                                if (_PendingNotification._CookieId != CookieGen.NotSet)
                                {
                                    TraceTopics.Directories.warning(
                                        "Overwriting pending notification with cookieId={}, new cookie={}: InstanceId={}",
                                        _PendingNotification._CookieId, resultSet._CookieId, _InstanceId);
                                }

                                _PendingNotification = new PendingNotification();
                                _PendingNotification._CookieId = resultSet._CookieId;
                            }

                            //Tell SM we want to create a directory filter.  This is not the same as saying "build a cache" (or index).
                            CreateDirectoryFilter(resultSet._WatchSettings, resultSet._CookieId, oldFilterId, oldSortId,
                                                  ref resultSet._CurrentFilterId, ref resultSet._CurrentSortId);

                            //Wait until SM tells us that the index has been built.  If this doesn't happen, that's a fatal problem.
                            if (WaitForCreateDirectoryFilterEvent(resultSet._CookieId))
                            {
                                // Consumes the notification's values under _SyncPending; they
                                // replace the ids that the create response wrote into the set.
                                lock (_SyncPending)
                                {
                                    //Retrieve the values that came in with the notification that filter/sort/filteredCount/totalCount
                                    //are ready.
                                    if (_PendingNotification._CookieId == resultSet._CookieId)
                                    {
                                        resultSet._CurrentFilterId = _PendingNotification._CurrentFilterId;
                                        resultSet._CurrentSortId = _PendingNotification._CurrentSortId;
                                        resultSet._FilteredCount = _PendingNotification._FilteredCount;
                                        resultSet._TotalCount = _PendingNotification._TotalCount;
                                    }
                                    else
                                    {
                                        TraceTopics.Directories.error(
                                            "Mismatched pending notification for cookieId={}, expected cookie={}: InstanceId={}",
                                            _PendingNotification._CookieId, resultSet._CookieId, _InstanceId);
                                        throw new IceLibException(Localization.LoadString(_DirectoriesManager.Session, "MismatchedPendingNotification"));
                                    }
                                    // Setting the slot back to NotSet after use means a further
                                    // notification for this cookie is not stored.
                                    _PendingNotification = new PendingNotification();
                                }

                                //Now that SM says our index is ready, we do a call to tell SM we are officially interested
                                //in receiving change events from its cache.
                                WatchDirectoryFilter(true, resultSet._CurrentFilterId, resultSet._CurrentSortId);

                                //Finally built a filter, told SM we're watching it... time to retrieve the contacts!
                                GetAllRequestedRows(resultSet);
                                // Published only after all rows are read, and still inside
                                // _SyncRoot.
                                _ResultSet = resultSet;
                                _IsWatching = true;

                                TraceTopics.Directories.status("Starting paged watch: Success! InstanceId={}, cookieId={}", _InstanceId, resultSet._CookieId);
                            }
                            else
                            {
                                TraceTopics.Directories.warning("WaitForDirectoryFilterCreated times out. There will be no paged watch results. Throwing IceLib exception. InstanceId={}", _InstanceId);
                                throw new IceLibException(Localization.LoadString(_DirectoriesManager.Session, "FilteredDirectoryTimeout"));
                            }
                        }

                    }
                    finally
                    {
                        // Runs even when the start fails, so the count always comes down. When
                        // this start is nested inside ChangePagedWatching or RefreshPagedWatch,
                        // the outer call's increment keeps the count above zero, and replay waits
                        // for the outer finally.
                        ProcessWaitingNotifications();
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
        /// Reads settings.Count rows starting at settings.Index, calling GetFilteredDirectoryRows
        /// again while the server reports more data and rows are still owed. Example: with Index
        /// 100 and Count 50, a first reply of 30 rows with more data leads to a request for 20 rows
        /// at 130. If that reply brings 20 rows and still reports more data, the owed count reaches
        /// 0 and the loop stops with a warning. A reply with no more data ends the loop at once,
        /// even with fewer rows than asked. Any rows already in the set are discarded first.
        /// </summary>
        private void GetAllRequestedRows(PagedResultSet resultSet)
        {
            resultSet._RowResults = new List<ContactEntry>();
            bool moreData;
            int startRow = resultSet._WatchSettings.Index;
            int numberOfRowsRequested = resultSet._WatchSettings.Count;
            int numberOfRows = numberOfRowsRequested;

            //Loop to request records in chunks until we have all.
            do
            {
                List<ContactEntry> rowResults;
                moreData = GetFilteredDirectoryRows(resultSet, startRow, numberOfRows, out rowResults);
                resultSet._RowResults.AddRange(rowResults);

                if (!moreData)
                {
                    return;
                }

                startRow += rowResults.Count;
                numberOfRows -= rowResults.Count;

                // Stops once the owed count is used up or the rows read already cover the request,
                // even if the server still reports more data.
                if ((numberOfRows <= 0) || (resultSet._RowResults.Count >= numberOfRowsRequested))
                {
                    moreData = false;

                    //This should not happen - means we also must be at end of data...
                    TraceTopics.Directories.warning(
                        "Paged watch: InstanceId={} - Loop stopped prematurely.  Session Manager indicates that there are more results, but IceLib has determined that there are no more left.  Next start row={}, rows left to read={}, rows already read={}.",
                        _InstanceId, startRow, numberOfRows, resultSet._RowResults.Count);
                }
                else
                {
                    //Request more data in a subsequent query
                    TraceTopics.Directories.status("Paged watch: InstanceId={} - next query: next startRow={}, numberOfRows left={}, rows read={}",
                        _InstanceId, startRow, numberOfRows, resultSet._RowResults.Count);
                }
            }
            while (moreData);
        }

        /// <summary>
        /// Expects an earlier start to have set _ResultSet._WatchSettings. If the filter XML
        /// differs from the current one, it falls back to a full StartPagedWatching on this thread.
        /// Otherwise it keeps the filter id and counts, re-sorts on the server only when the sort
        /// XML differs, and rereads the requested range, so a change of Index or Count alone costs
        /// only row requests. The new set replaces _ResultSet once its rows arrive; _IsWatching is
        /// not touched here.
        /// </summary>
        public void ChangePagedWatching(ContactDirectoryWatchSettings watchSettings)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    try
                    {
                        TraceTopics.Directories.status("Changing paged watch: InstanceId={}, watchSettings={}",
                            _InstanceId,
                            watchSettings.ToString());

                        ContactDirectoryWatchSettings oldWatchSettings = null;

                        SetWaitingOnWatch(true);

                        lock (_SyncRoot)
                        {
                            // Checks the session before any XML is built, as CreateDirectoryFilter
                            // does before its request.
                            _DirectoriesManager.Session.CheckSession();

                            oldWatchSettings = _ResultSet._WatchSettings;

                            string oldFilterXML = CreateFilterXML(oldWatchSettings);
                            string newFilterXML = CreateFilterXML(watchSettings);

                            //See if anything changed
                            if (oldFilterXML.CompareTo(newFilterXML) != 0)
                            {
                                TraceTopics.Directories.status("Filters are different - starting from scratch: InstanceId={}", _InstanceId);
                                // The nested start raises and lowers the count itself; this
                                // method's own increment keeps the count above zero until the
                                // outer finally runs, even after the return below.
                                StartPagedWatching(watchSettings);
                                return;
                            }

                            // Copies ids and counts from the current set, so with an unchanged
                            // sort the rows are reread under the same filter and sort.
                            PagedResultSet resultSet = new PagedResultSet
                            {
                                _CookieId = AssignNextCookieId(),
                                _WatchSettings = watchSettings,
                                _CurrentFilterId = _ResultSet._CurrentFilterId,
                                _CurrentSortId = _ResultSet._CurrentSortId,
                                _TotalCount = _ResultSet._TotalCount,
                                _FilteredCount = _ResultSet._FilteredCount
                            };

                            TraceTopics.Directories.status("ChangePagedWatching: _InstanceId, cookieId={}", _InstanceId, resultSet._CookieId);

                            string oldSortXML = CreateSortOrderXML(oldWatchSettings);
                            string newSortXML = CreateSortOrderXML(watchSettings);

                            // The generated sort text decides whether the server needs a re-sort;
                            // identical sort items in the same order produce identical text.
                            if (oldSortXML.CompareTo(newSortXML) != 0)
                            {
                                lock (_SyncPending)
                                {
                                    if (_PendingNotification._CookieId != CookieGen.NotSet)
                                    {
                                        TraceTopics.Directories.warning(
                                            "Overwriting pending notification with cookieId={}, new cookie={}: InstanceId={}",
                                            _PendingNotification._CookieId, resultSet._CookieId, _InstanceId);
                                    }

                                    // Same pending-slot setup as StartPagedWatching, but only when
                                    // the sort actually changes; an unchanged sort sends no
                                    // request and waits for nothing.
                                    _PendingNotification = new PendingNotification();
                                    _PendingNotification._CookieId = resultSet._CookieId;
                                }

                                TraceTopics.Directories.status("Sort critera are different - change the sort: InstanceId={}", _InstanceId);
                                ChangeDirectoryFilterSort(resultSet._CookieId, resultSet._CurrentFilterId, resultSet._CurrentSortId, newSortXML);

                                // On timeout the slot is cleared and the method carries on with
                                // the old sort id, so the rows are reread in the previous order
                                // and no exception is raised.
                                if (!WaitForCreateDirectoryFilterEvent(resultSet._CookieId))
                                {
                                    TraceTopics.Directories.warning("Change page sort didn't get changed: InstanceId={}", _InstanceId);
                                    lock (_SyncPending)
                                    {
                                        _PendingNotification = new PendingNotification();
                                    }
                                    //Do not watch on change event because we didn't get back the proper notification
                                }
                                else
                                {
                                    lock (_SyncPending)
                                    {
                                        //Retrieve the values that came in with the notification that filter/sort/filteredCount/totalCount
                                        //are ready.
                                        if (_PendingNotification._CookieId == resultSet._CookieId)
                                        {
                                            TraceTopics.Directories.status("Filter {}'s current sort changed from {} to {}", resultSet._CurrentFilterId, resultSet._CurrentSortId, _PendingNotification._CurrentSortId);
                                            resultSet._CurrentFilterId = _PendingNotification._CurrentFilterId;
                                            resultSet._CurrentSortId = _PendingNotification._CurrentSortId;
                                            resultSet._FilteredCount = _PendingNotification._FilteredCount;
                                            resultSet._TotalCount = _PendingNotification._TotalCount;
                                        }
                                        else
                                        {
                                            TraceTopics.Directories.error(
                                                "Mismatched pending notification for cookieId={}, expected cookie={}: InstanceId={}",
                                                _PendingNotification._CookieId, resultSet._CookieId, _InstanceId);
                                            throw new IceLibException(Localization.LoadString(_DirectoriesManager.Session, "MismatchedPendingNotification"));
                                        }
                                        _PendingNotification = new PendingNotification();
                                    }
                                }
                            }

                            // Reached when the sort was unchanged and after a re-sort, whether it
                            // succeeded or timed out.
                            GetAllRequestedRows(resultSet);
                            _ResultSet = resultSet;

                            TraceTopics.Directories.status("Change paged watch: Success! InstanceId={}, cookieId={}", _InstanceId, resultSet._CookieId);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Directories.exception(ex, "Change paged watch: InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                finally
                {
                    ProcessWaitingNotifications();
                }
            }
        }

        /// <summary>
        /// When no settings are held, it only clears _IsWatching. Otherwise it resets the local set
        /// and asks the server to erase the pair. If the erase request throws, the local set is
        /// already reset but _IsWatching keeps its value. No waiting count is raised, so
        /// notifications keep arriving; those for the erased filter fail the filter-id check once
        /// the ids are 0.
        /// </summary>
        public void StopPagedWatching()
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    lock (_SyncRoot)
                    {
                        if (_ResultSet._WatchSettings == null)
                        {
                            TraceTopics.Directories.status("Stop paged watch: No Watch, nothing to do: InstanceId={}", _InstanceId);
                            _IsWatching = false;
                            return;
                        }

                        TraceTopics.Directories.status("Refresh paged watch: InstanceId={}, watchSettings={}",
                            _InstanceId,
                            _ResultSet._WatchSettings.ToString());

                        // Taken before ResetPagedWatch, which leaves 0 for both ids.
                        uint filterId = _ResultSet._CurrentFilterId;
                        uint sortId = _ResultSet._CurrentSortId;

                        //erase the directory built by SM on watch completion
                        ResetPagedWatch();
                        // The erase is sent while _SyncRoot is still held.
                        EraseDirectoryFilter(filterId, sortId);

                        _IsWatching = false;
                        TraceTopics.Directories.status("Stop paged watch: Success! InstanceId={}", _InstanceId);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Stop paged watch: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Rebuilds the server filter from the current settings through StartPagedWatching, which
        /// sends the current pair for erasure and reads the rows again. With no settings, it only
        /// clears _IsWatching. The early return still passes through the finally, which lowers the
        /// count raised below.
        /// </summary>
        public void RefreshPagedWatch()
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope("ContactDirectoryPagedWatchImpl refresh"))
            {
                try
                {
                    // As in ChangePagedWatching, the waiting count is raised before _SyncRoot is
                    // taken, so a notification arriving meanwhile is queued instead of waiting for
                    // _SyncRoot while it holds the queue lock.
                    SetWaitingOnWatch(true);

                    lock (_SyncRoot)
                    {
                        if (_ResultSet._WatchSettings == null)
                        {
                            TraceTopics.Directories.status("Refresh paged watch: No Watch, nothing to do: InstanceId={}", _InstanceId);
                            _IsWatching = false;
                            return;
                        }

                        TraceTopics.Directories.status("Refresh paged watch: InstanceId={}, watchSettings={}",
                            _InstanceId,
                            _ResultSet._WatchSettings.ToString());

                        // Passes the current settings object itself; StartPagedWatching re-enters
                        // _SyncRoot and raises the waiting count once more.
                        StartPagedWatching(_ResultSet._WatchSettings);
                    }

                    TraceTopics.Directories.status("Refresh paged watch: Success! InstanceId={}", _InstanceId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "Refresh paged watch: InstanceId={}", _InstanceId);
                    throw;
                }
                finally
                {
                    ProcessWaitingNotifications();
                }
            }
        }

        /// <summary>
        /// Looks up the cached row with the same entry id and asks the helper for the differing
        /// properties, cached entry first. When the helper returns a list, the result is true and
        /// changedObject is the cached instance, not newEntry. When it returns null, or the id is
        /// not in the page, the result is false and both outputs are null, so rows outside the
        /// requested range are ignored. OnViewChangedNotification calls it with _SyncRoot already
        /// held.
        /// </summary>
        private bool UpdateObjectInCache(ContactEntry newEntry, out ContactEntry changedObject, out List<Enum> changedProperties)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope("ContactDirectoryPagedWatchImpl.UpdateObjectInCache: InstanceId={}", _InstanceId))
            {
                bool changesFound = false;

                try
                {
                    lock (_SyncRoot)
                    {
                        changedObject = null;
                        changedProperties = null;

                        ContactDirectory.MatchByEntryId matchEntryId = new ContactDirectory.MatchByEntryId(newEntry.EntryId);
                        ContactEntry oldEntry = _ResultSet._RowResults.Find(matchEntryId.Match);

                        if (oldEntry != null)
                        {
                            changedProperties = _ObjectHelper.HelperMergeDiff(oldEntry, newEntry);

                            if (changedProperties != null)
                            {
                                changedObject = oldEntry;
                                changesFound = true;
                            }
                        }
                        else
                        {
                            //changed events that are ignored because they are outside of the paging request range are normal and expected to occur.
                            TraceTopics.Directories.status("Ignoring Adds change notification in paged watch cache: InstanceId={}, entry={}", _InstanceId, newEntry.ToString());
                        }

                        return changesFound;
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Ignores the batch unless its filter and sort ids match the current set. Otherwise it
        /// stores the new counts and removes each listed entry found in the page. After leaving the
        /// lock it reports only the removed cached instances as deletions. Entries not in the page
        /// are skipped, and a count change on its own raises no event here.
        /// </summary>
        private void OnViewDeletedNotification(NotificationInfo info, List<ContactEntry> rows)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope("ContactDirectoryPagedWatchImpl.OnViewDeletedNotification"))
            {
                try
                {
                    TraceTopics.Directories.status("Paged watch got deleted notification. InstanceId={}, Directory={}, rows.Count={}, info={}",
                        _InstanceId, _Metadata.Id, rows.Count, info.ToString());

                    List<ContactEntry> deletedRows = new List<ContactEntry>();
                    lock (_SyncRoot)
                    {
                        //make sure this notification is for the most recent filter...
                        if ((_ResultSet._CurrentFilterId != info.FilterId) || (_ResultSet._CurrentSortId != info.SortId))
                        {
                            TraceTopics.Directories.warning("Ignoring changed notification: InstanceId={}, cookieId: {}, expected filter/sort: {}/{}, got {}/{}",
                                _InstanceId, _ResultSet._CookieId, _ResultSet._CurrentFilterId, _ResultSet._CurrentSortId, info.FilterId, info.SortId);
                            return;
                        }

                        // Counts are stored only for a batch that passed the id check, before any
                        // row is removed.
                        _ResultSet._TotalCount = info.TotalCount;
                        _ResultSet._FilteredCount = info.FilteredCount;

                        foreach (ContactEntry entry in rows)
                        {
                            ContactDirectory.MatchByEntryId matchEntryId = new ContactDirectory.MatchByEntryId(entry.EntryId);
                            ContactEntry oldEntry = _ResultSet._RowResults.Find(matchEntryId.Match);

                            if (oldEntry != null)
                            {
                                TraceTopics.Directories.status("Paged watch found deleted contact: InstanceId={}, entry: {}", _InstanceId, entry.EntryId);
                                deletedRows.Add(oldEntry);
                                // Removes the cached instance found by id, which may be a
                                // different object from the entry in the batch.
                                _ResultSet._RowResults.Remove(oldEntry);
                            }
                            else
                            {
                                TraceTopics.Directories.status("Paged watch ignoring paged watch deleted (since not in view): InstanceId={}, entry: {}", _InstanceId, entry.EntryId);
                            }
                        }
                    }

                    if ((deletedRows != null) && (deletedRows.Count > 0))
                    {
                        TraceTopics.Directories.status("Paged Watch calling _ParentContactDirectory.OnObjectsChanged: InstanceId={}", _InstanceId);
                        // Called outside _SyncRoot with only the third argument set, the deleted
                        // rows.
                        _ParentContactDirectory.OnObjectsChanged(null, null, deletedRows);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "On delete notification: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles an added batch for the current filter and sort. Rows not yet in the page are
        /// inserted and reported as additions, and rows already present are passed on to
        /// OnViewChangedNotification. When clearExistingRows is set, every cached row missing from
        /// the batch is removed and reported in the deleted-rows slot of OnObjectsChanged. Events
        /// go out after the lock in this order: removals, additions, changes, then a count event if
        /// either count moved. Example: with page A,B,C and batch B,D plus clearExistingRows, D is
        /// added, B becomes a change, and A and C are removed.
        /// </summary>
        private void OnViewAddedNotification(NotificationInfo info, List<ContactEntry> rows, bool clearExistingRows)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope("ContactDirectoryPagedWatchImpl.OnViewAddedNotification"))
            {
                try
                {
                    TraceTopics.Directories.status("Paged watch got deleted notification. InstanceId={}, Directory={}, rows.Count={}, info={}, clearExistingRows={}",
                        _InstanceId, _Metadata.Id, rows.Count, info.ToString(), clearExistingRows);

                    // Keyed by entry id, ignoring case. A second row with the same id in one batch
                    // finds the first one already in the page and is treated as a change.
                    Dictionary<string, ContactEntry> newlyAddedRows = new Dictionary<string, ContactEntry>(StringComparer.OrdinalIgnoreCase);
                    Dictionary<string, ContactEntry> addEventFiredOnAlreadyExistingContacts = new Dictionary<string, ContactEntry>(StringComparer.OrdinalIgnoreCase);
                    Dictionary<string, ContactEntry> existingContactsConvertedToChanged = new Dictionary<string, ContactEntry>(StringComparer.OrdinalIgnoreCase);

                    bool filteredOrTotalContactCountChanged = false;
                    lock (_SyncRoot)
                    {
                        //make sure this notification is for the most recent filter...
                        if ((_ResultSet._CurrentFilterId != info.FilterId) || (_ResultSet._CurrentSortId != info.SortId))
                        {
                            TraceTopics.Directories.warning("Ignoring added notification: InstanceId={}, cookieId: {}, expected filter/sort: {}/{}, got {}/{}",
                                _InstanceId, _ResultSet._CookieId, _ResultSet._CurrentFilterId, _ResultSet._CurrentSortId, info.FilterId, info.SortId);
                            return;
                        }

                        // Compared before the new counts are stored, since the overwrite just
                        // below would hide the change.
                        if (_ResultSet._TotalCount != info.TotalCount || _ResultSet._FilteredCount != info.FilteredCount)
                        {
                            TraceTopics.Directories.status("Contact count changed: InstanceId={}, oldFilteredCount={}, newFilteredCount={}, oldTotalContact={}, newTotalContacts={}",
                                _InstanceId, _ResultSet._FilteredCount, info.FilteredCount, _ResultSet._TotalCount, info.TotalCount);
                            filteredOrTotalContactCountChanged = true;
                        }

                        _ResultSet._TotalCount = info.TotalCount;
                        _ResultSet._FilteredCount = info.FilteredCount;

                        // Snapshot of all current rows. Each row in the batch is taken out of it
                        // below, so whatever is left is a row the server no longer lists.
                        if (clearExistingRows == true)
                        {
                            //a refresh completed and sent us contacts in clearExistingRows. save the old results into the existingContactsToDelete
                            foreach (ContactEntry contacts in _ResultSet._RowResults)
                            {
                                existingContactsConvertedToChanged[contacts.EntryId] = contacts;
                            }
                        }

                        foreach (ContactEntry entry in rows)
                        {
                            ContactDirectory.MatchByEntryId matchEntryId = new ContactDirectory.MatchByEntryId(entry.EntryId);
                            ContactEntry oldEntry = _ResultSet._RowResults.Find(matchEntryId.Match);

                            if (oldEntry == null)
                            {
                                TraceTopics.Directories.status("Paged watch add new contact: InstanceId={}, entry: {}", _InstanceId, entry.EntryId);

                                newlyAddedRows[entry.EntryId] = entry;

                                //Possible this contact row will "belong" after the end of the cache - a contact that is deleted after eg. index 100
                                //would be re-inserted but not at index 0.  Handle this exception.
                                int specialIndex = entry._ContactEntryImpl.SpecialIndex;

                                // SpecialIndex is used as a position only when it falls inside the
                                // current list; -1 or anything at or past the end appends.
                                // Example: with 5 cached rows, index 2 inserts before the third
                                // row, while 5 or 7 appends.
                                if ((specialIndex >= 0) && (specialIndex < _ResultSet._RowResults.Count))
                                {
                                    _ResultSet._RowResults.Insert(specialIndex, entry);
                                }
                                else
                                {
                                    _ResultSet._RowResults.Add(entry);
                                }
                            }
                            else
                            {
                                //Add on event that already exists should be converted to a changed event
                                addEventFiredOnAlreadyExistingContacts[entry.EntryId] = entry;

                                TraceTopics.Directories.status("Paged watch got a add event, but the contact already exists. This event will be converted to a changed event.: InstanceId={}, entry: {}", _InstanceId, entry.EntryId);
                            }

                            if (clearExistingRows == true)
                            {
                                //Remove existing contacts from the list that should be preserved
                                existingContactsConvertedToChanged.Remove(entry.EntryId);
                            }
                        }

                        //existingContactsConvertedToChanged will contain all older rows that still need deleting after this Add refresh.

                        TraceTopics.Directories.status("We have {} items to delete as a result of refresh operation", existingContactsConvertedToChanged.Count);

                        // Removal runs after all inserts, so batch rows placed by SpecialIndex
                        // were positioned against the full old list.
                        foreach (string deleteID in existingContactsConvertedToChanged.Keys)
                        {
                            ContactDirectory.MatchByEntryId matchEntryId = new ContactDirectory.MatchByEntryId(deleteID);
                            ContactEntry oldEntry = _ResultSet._RowResults.Find(matchEntryId.Match);

                            if (oldEntry != null)
                            {
                                TraceTopics.Directories.status("Contact {} no longer exists in this directory as a result of refresh operation.", deleteID);
                                _ResultSet._RowResults.Remove(oldEntry);
                            }
                        }
                    }

                    // The leftover rows go in the third, deleted-rows argument, the same slot
                    // OnViewDeletedNotification uses.
                    if (existingContactsConvertedToChanged.Count > 0)
                    {
                        TraceTopics.Directories.status("Paged Watch calling _ParentContactDirectory.OnObjectsAdded as special case of refresh / initial load: InstanceId={}", _InstanceId);
                        _ParentContactDirectory.OnObjectsChanged(null, null, new List<ContactEntry>(existingContactsConvertedToChanged.Values));
                    }

                    if (newlyAddedRows.Count > 0)
                    {
                        TraceTopics.Directories.status("Paged Watch calling _ParentContactDirectory.OnObjectsChanged: InstanceId={}", _InstanceId);
                        _ParentContactDirectory.OnObjectsChanged(null, new List<ContactEntry>(newlyAddedRows.Values), null);
                    }

                    if (addEventFiredOnAlreadyExistingContacts.Count > 0)
                    {
                        // Runs the changed path outside the lock. It rechecks the ids and finds
                        // the counts already stored, so it raises no second count event.
                        OnViewChangedNotification(info, new List<ContactEntry>(addEventFiredOnAlreadyExistingContacts.Values));
                    }

                    if (filteredOrTotalContactCountChanged == true)
                    {
                        TraceTopics.Directories.status("Paged Watch calling _ParentContactDirectory.OnContactCountChanged: InstanceId={}.", _InstanceId);
                        _ParentContactDirectory.OnContactCountChanged(info.FilteredCount, info.TotalCount);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "On added notification: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }


        /// <summary>
        /// For the current filter and sort, stores the new counts and collects each cached row
        /// whose properties differ, with its changed properties, in a SortedList ordered by
        /// ContactEntry's own ordering. One OnObjectsChanged call reports them after the lock. Only
        /// when no row changed does a count change raise OnContactCountChanged instead. The list is
        /// created on the first changed row, and SortedList.Add throws if two changed rows compare
        /// equal.
        /// </summary>
        private void OnViewChangedNotification(NotificationInfo info, List<ContactEntry> rows)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope("ContactDirectoryPagedWatchImpl.OnViewChangedNotification"))
            {
                try
                {
                    TraceTopics.Directories.status("Paged watch got change notification. InstanceId={}, Directory={}, rows.Count={}, info={}",
                        _InstanceId, _Metadata.Id, rows.Count, info.ToString());

                    List<Enum> changedProperties = null;
                    SortedList<ContactEntry, List<Enum>> changedRows = null;
                    bool countChanged = false;
                    lock (_SyncRoot)
                    {
                        //make sure this notification is for the most recent filter...
                        if ((_ResultSet._CurrentFilterId != info.FilterId) || (_ResultSet._CurrentSortId != info.SortId))
                        {
                            TraceTopics.Directories.warning("Ignoring changed notification: InstanceId={}, cookieId: {}, expected filter/sort: {}/{}, got {}/{}",
                                _InstanceId, _ResultSet._CookieId, _ResultSet._CurrentFilterId, _ResultSet._CurrentSortId, info.FilterId, info.SortId);
                            return;
                        }

                        if (_ResultSet._TotalCount != info.TotalCount || _ResultSet._FilteredCount != info.FilteredCount)
                        {
                            countChanged = true;
                        }

                        _ResultSet._TotalCount = info.TotalCount;
                        _ResultSet._FilteredCount = info.FilteredCount;

                        foreach (ContactEntry entry in rows)
                        {
                            ContactEntry newEntry = null;
                            bool changesFound = UpdateObjectInCache(entry, out newEntry, out changedProperties);
                            TraceTopics.Directories.status("Paged watch InstanceId={} got changesFound = {} for entry = {}", _InstanceId, changesFound, entry.EntryId);
                            if (changesFound)
                            {
                                if (changedRows == null)
                                {
                                    changedRows = new SortedList<ContactEntry, List<Enum>>();
                                }
                                changedRows.Add(newEntry, changedProperties);
                            }
                            else
                            {
                                //changed events that are ignored because they are outside of the paging request range are normal and expected to occur.
                                TraceTopics.Directories.status("Paged watch ignoring change on contact: InstanceId={}, entry: {}", _InstanceId, entry.EntryId);
                            }
                        }
                    }

                    if (changedRows != null && changedRows.Count > 0)
                    {
                        TraceTopics.Directories.status("Paged watch calling _ParentContactDirectory.OnObjectsChanged: InstanceId={}", _InstanceId);
                        _ParentContactDirectory.OnObjectsChanged(changedRows, null, null);
                    }
                    else if (countChanged == true)
                    {
                        TraceTopics.Directories.status("Paged Watch calling _ParentContactDirectory.OnContactCountChanged: InstanceId={}.", _InstanceId);
                        _ParentContactDirectory.OnContactCountChanged(info.FilteredCount, info.TotalCount);
                    }

                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "On change notification: InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Entry point for the filter-created push event. It reads cookie, filter id, sort id,
        /// total and filtered count in that order and hands the values to each watch the manager
        /// finds for the cookie; with no watch found, nothing happens. The counts are passed to
        /// OnCreateDirectoryFilterNotification as filtered then total, matching that method's
        /// parameter order.
        /// </summary>
        internal static void HandleDirectoryFilterCreatedNotification(DirectoriesManager manager, Message message)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())
            {
                try
                {
                    NotifierReader reader = message.Payload.Reader;

                    // Messages contain cookieId, filterId, sortId, TotalCount, FilteredCount
                    uint cookieId = reader.ReadUInt32();
                    uint filterId = reader.ReadUInt32();
                    uint sortId = reader.ReadUInt32();
                    int totalCount = reader.ReadInt32();
                    int filteredCount = reader.ReadInt32();

                    TraceTopics.Directories.status("Got eThinManagerEvt_DirectoryFilterCreated: cookieId={}, filterId={}, sortId={}, totalCount={}, filteredCount={}",
                        cookieId, filterId, sortId, totalCount, filteredCount);

                    List<ContactDirectoryPagedWatchImpl> watches = manager.FindPagedWatchesByCookieId(cookieId);
                    if (watches != null)
                    {
                        TraceTopics.Directories.status("Found {} watches with cookieId={}", watches.Count, cookieId);
                        foreach (ContactDirectoryPagedWatchImpl watch in watches)
                        {
                            watch.OnCreateDirectoryFilterNotification(cookieId, filterId, sortId, filteredCount, totalCount);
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
        /// Raises or lowers the waiting count under the queue lock and clamps it at 0, so an extra
        /// lowering cannot push it negative. Example: ChangePagedWatching raises it to 1 and its
        /// nested StartPagedWatching to 2. The nested finally brings it to 1 and replay waits; the
        /// outer finally brings it to 0 and replays.
        /// </summary>
        private void SetWaitingOnWatch(bool isWaiting)
        {
            lock (_WaitingNotifications)
            {
                int delta = (isWaiting ? 1 : -1);
                _WaitingOnWatchCount += delta;

                if (_WaitingOnWatchCount < 0) _WaitingOnWatchCount = 0;
            }
        }

        // If we are waiting on a watch to complete, we will add notifications to a wait queue, and
        // ProcessWaitingNotifications will replay them after Start,ChangeWatching completes
        internal void HandleNotification(NotificationData data)
        {
            // The queue lock is held while a notification is handled directly, so a start cannot
            // raise the count, and a replay cannot begin, until this handler finishes.
            lock (_WaitingNotifications)
            {
                if (_WaitingOnWatchCount > 0)
                {
                    _WaitingNotifications.Enqueue(data);
                }
                else
                {
                    HandleNotificationImpl(data);
                }
            }
        }

        // Called by HandleNotification, or after we are done HandlingStart/ChangeWatching to handle notifications received while we were waiting
        private void HandleNotificationImpl(NotificationData data)
        {
            // Filter ids are compared here and sort ids in each handler, so a notification for
            // another filter is dropped before its rows are decoded.
            if (data.FilterId != FilterId)
            {
                return;
            }

            NotificationInfo info = new NotificationInfo(data.FilterId, data.SortId, (int)data.TotalCount, (int)data.FilteredCount);
            List<ContactEntry> rows = data.DeserializeContacts(_Metadata.Category);

            // Event ids other than these three paged-watch events are ignored.
            switch (data.EventId)
            {
                case eThinManagerPushEvents.eThinManagerEvt_PagedWatchAdded:
                    OnViewAddedNotification(info, rows, data.ClearExistingRows);
                    break;

                case eThinManagerPushEvents.eThinManagerEvt_PagedWatchChanged:
                    OnViewChangedNotification(info, rows);
                    break;

                case eThinManagerPushEvents.eThinManagerEvt_PagedWatchDeleted:
                    OnViewDeletedNotification(info, rows);
                    break;
            }
        }

        /// <summary>
        /// Lowers the waiting count and, once it reaches 0, replays the queued notifications in
        /// arrival order while still holding the queue lock, so new notifications cannot run
        /// between them. If one throws, the items not yet attempted go back into the queue, the
        /// failing item is not requeued, and the exception is rethrown. The requeued items stay in
        /// the queue until a later call finds the count at 0.
        /// </summary>
        internal void ProcessWaitingNotifications()
        {
            TraceTopics.Directories.status("Invoked.");
            lock (_WaitingNotifications)
            {
                SetWaitingOnWatch(false);

                if (_WaitingOnWatchCount != 0)
                {
                    TraceTopics.Directories.verbose("We are waiting on a watch to complete, not processing.");
                    return;
                }

                // Copies and then clears the queue, so the queue is empty while the items are
                // being handled.
                List<NotificationData> waitingNotifications = new List<NotificationData>(_WaitingNotifications);
                _WaitingNotifications.Clear();

                Exception exception = null;
                List<NotificationData> processedItems = new List<NotificationData>(waitingNotifications.Count);

                foreach (NotificationData item in waitingNotifications)
                {
                    try
                    {
                        // Added before handling, so the item that throws counts as processed and
                        // is not put back.
                        processedItems.Add(item);
                        HandleNotificationImpl(item);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                        break;
                    }
                }

                if (exception == null) return;

                foreach (NotificationData item in waitingNotifications)
                {
                    if (!processedItems.Contains(item))
                    {
                        _WaitingNotifications.Enqueue(item);
                    }
                }
                throw exception;
            }
        }

        /// <summary>
        /// Plain data holder. A set being filled by StartPagedWatching or ChangePagedWatching stays
        /// a local until it is complete, and ResetPagedWatch uses a fresh instance to mean no
        /// watch.
        /// </summary>
        internal class PagedResultSet
        {
            public ContactDirectoryWatchSettings _WatchSettings;
            /// <summary>
            /// NotSet until a start or change assigns a cookie.
            /// </summary>
            public uint _CookieId = CookieGen.NotSet;
            public uint _CurrentFilterId;
            public uint _CurrentSortId;
            public int _TotalCount;
            public int _FilteredCount;
            /// <summary>
            /// Kept in the order the rows were read, with added rows placed by SpecialIndex.
            /// </summary>
            public List<ContactEntry> _RowResults = new List<ContactEntry>();
            /// <summary>
            /// Stays true unless a row response carries a false load-complete flag.
            /// </summary>
            public bool _ContactsLoadComplete = true;
        }

        /// <summary>
        /// Slot for the one create or sort-change request being awaited. The requester writes the
        /// cookie; the other fields are written only by OnCreateDirectoryFilterNotification, and
        /// only when the cookie matches.
        /// </summary>
        internal class PendingNotification
        {
            public uint _CookieId = CookieGen.NotSet;
            public uint _CurrentFilterId;
            public uint _CurrentSortId;
            public int _TotalCount;
            public int _FilteredCount;
        }

        /// <summary>
        /// Read-only snapshot of one pushed notification's ids and counts, passed to the added,
        /// changed and deleted handlers.
        /// </summary>
        private class NotificationInfo
        {
            private uint _FilterId;
            private uint _SortId;
            private int _TotalCount;
            private int _FilteredCount;

            public uint FilterId
            {
                get { return _FilterId; }
            }

            public uint SortId
            {
                get { return _SortId; }
            }

            public int TotalCount
            {
                get { return _TotalCount; }
            }

            public int FilteredCount
            {
                get { return _FilteredCount; }
            }

            public NotificationInfo(uint filterId, uint sortId, int totalCount, int filteredCount)
            {
                _FilterId = filterId;
                _SortId = sortId;
                _TotalCount = totalCount;
                _FilteredCount = filteredCount;
            }

            public override string ToString()
            {
                return String.Format("FilterId={0}, SortId={1}; TotalCount={2}, FilteredCount={3}", FilterId, SortId, TotalCount, FilteredCount);
            }
        }
    }
}
