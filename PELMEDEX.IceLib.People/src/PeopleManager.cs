/*
 * Serves each session one shared manager that keeps per-session caches of user settings, statuses,
 * status messages, user entries, custom buttons, workgroup activations, license data, workgroups
 * and response management data, and routes the session's change notifications to them. The
 * constructor builds the caches, registers one message handler per event id, and watches the
 * connection so the display name and company formats are requested whenever the connection comes
 * up. Directory lookups are sent as one request, and the last result may be reused for later
 * queries on the same raw session id for up to five minutes. Display names are assembled from name
 * parts under the Session Manager's formats, and icons are downloaded on one background thread per
 * server key, through queues shared by all managers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Retrieves information about users, response groups, and license.
    /// People manager provides the information that client applications need 
    /// to display user information. For example, a client application might 
    /// display a status message, away status, or other characteristics of a certain user.
    /// </summary>
    public class PeopleManager
    {
        #region Implementation Fields

        /// <summary>
        /// Static lock shared by every PeopleManager and by IconDownloadInfo. It guards
        /// _IconDownloads, each helper's queue and thread, and the callback and property lists of
        /// queued items. Because it is static, icon work for one session waits on icon work for any
        /// other. Nested locking on it by the same thread, as when QueueIconDownload calls
        /// RegisterCompletedAction, is allowed because Monitor locks are reentrant.
        /// </summary>
        private static readonly object _SyncRoot = new object();
        /// <summary>
        /// Threshold for the property copy in GetLookupEntriesImpl: a SessionManagerVersion
        /// comparing below 3.0 gets the extra property filled in, while 3.0 and later are left as
        /// parsed.
        /// </summary>
        private static readonly Version _SMVersionThatSupportsStatusUriProperty = new Version(3, 0);

        /// <summary>
        /// Compared with the error code read back in GetDisplayNameFormatsImpl; a match is traced
        /// at status level instead of as a warning, and otherwise both cases are ignored. unchecked
        /// is needed because the literal exceeds int.MaxValue and must wrap to a negative int,
        /// which is also why the dwErr &lt; 0 test catches it.
        /// </summary>
        private const int _NotImplementedErrorCode = unchecked((int)0x80004001);

        /// <summary>
        /// Static counter that hands out PeopleId values. The first manager constructed gets 1 and
        /// leaves the counter at 2, the next gets 2, and so on. Within this class the id appears in
        /// trace lines and is exposed through PeopleId.
        /// </summary>
        private static long _LastPeopleId = 1;
        private readonly long _PeopleId;
        private readonly IceLib.Internal.InstanceId _InstanceId = new IceLib.Internal.InstanceId();
        private readonly Session _Session;
        private readonly UserSettingsCache _UserSettingsCache;

        /// <summary>
        /// Set to true the first time GetWorkgroupCache creates a workgroup cache, and read by
        /// WatchingWorkgroups. Both take the _WorkgroupCaches lock, and no method of this class
        /// sets it back to false.
        /// </summary>
        private bool _WorkgroupsBeingWatched;
        /// <summary>
        /// Workgroup caches keyed by workgroup name with a current-culture, case-insensitive
        /// comparer, so names that differ only in case share one cache. The same object serves as
        /// the lock for itself and for _WorkgroupsBeingWatched.
        /// </summary>
        private readonly IceLib.Internal.ManagedWeakReferenceCache<string, WorkgroupCache> _WorkgroupCaches =
            new IceLib.Internal.ManagedWeakReferenceCache<string, WorkgroupCache>(IceLib.Internal.ManagedWeakReferenceCacheContainer.Dictionary, (IEqualityComparer<string>)StringComparer.CurrentCultureIgnoreCase, IceLib.Internal.TraceTopics.Interactions);

        private readonly StatusMessageListCache _StatusMessageListCache;
        private readonly UserStatusListCache _UserStatusListCache;
        private readonly UserEntryListCache _UserEntryListCache;
        private readonly CustomButtonListCache _CustomButtonListCache;
        private readonly UserWorkgroupActivationListCache _UserWorkgroupActivationListCache;
        private readonly FilteredStatusMessageListCache _FilteredStatusMessageListCache;
        private readonly WorkgroupActivationListCache _WorkgroupActivationListCache;
        private readonly LicenseCache _LicenseCache;

        /// <summary>
        /// Response management caches keyed by user id, compared case-insensitively like the
        /// workgroup caches. The object is also the lock taken by GetResponseManagementCache and
        /// HandleRxDataChanges, so a lookup and a creation for one user id cannot interleave.
        /// </summary>
        private readonly IceLib.Internal.ManagedWeakReferenceCache<string, ResponseManagement.ResponseManagementCache> _ResponseManagementCaches =
            new IceLib.Internal.ManagedWeakReferenceCache<string, ResponseManagement.ResponseManagementCache>(IceLib.Internal.ManagedWeakReferenceCacheContainer.Dictionary, (IEqualityComparer<string>)StringComparer.CurrentCultureIgnoreCase, IceLib.Internal.TraceTopics.Interactions);

        /// <summary>
        /// Both formats keep their default value until UpdateDisplayNameFormats parses a setting
        /// from a DisplayNameFormatsChange message. GetDisplayName reads them on every call without
        /// locking. The company suffix is shown only while _CompanyFormat equals
        /// eCompanyFormat_Included.
        /// </summary>
        private IceLib.Internal.InternaleNameFormat _NameFormat;
        private IceLib.Internal.InternaleCompanyFormat _CompanyFormat;

        /// <summary>
        /// Runs the asynchronous lookups. It hands out task ids and is given
        /// GetLookupEntriesAsyncPerformTask as the work step and GetLookupEntriesAsyncCompleted as
        /// the report step for each AsyncGetLookupEntriesState.
        /// </summary>
        private readonly IceLib.Internal.AsyncTaskTracker<AsyncGetLookupEntriesState> _AsyncTaskTracker;
        private uint _PreviousSessionId;
        private DateTime _PreviousTimestamp;
        /// <summary>
        /// The last lookup result, together with the raw session id and local time it was saved at.
        /// All three are read and written only under _PreviousLockObject, and a session id of 0
        /// with a null result marks the slot as empty.
        /// </summary>
        private LookupEntriesDetails _PreviousLookupEntriesDetails;
        private readonly object _PreviousLockObject = new object();
        /// <summary>
        /// Maximum age of the saved lookup result, in minutes. GetLookupEntriesImpl compares it
        /// against TimeSpan.TotalMinutes, so a result saved 4.9 minutes ago may be reused and one
        /// saved 5.1 minutes ago is discarded.
        /// </summary>
        private static readonly int _PreviousTimestampMaxAge = 5;

        #endregion
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PeopleManager"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        private PeopleManager(Session session)
        {
            // The trace scopes wrap the whole construction, so any failure is logged with this
            // session's id before being rethrown in the catch. The caller of GetInstance then sees
            // the exception and gets no manager.
            using (IceLib.Internal.TraceContext.SessionIdFromSession(session))
            {
                using (IceLib.Internal.TraceTopics.People.scope())
                {
                    try
                    {
                        _PeopleId = _LastPeopleId++;

                        _Session = session;
                        IceLib.Internal.TraceTopics.People.status("PeopleId={}, InstanceId={}", _PeopleId, _InstanceId);

                        _AsyncTaskTracker = new IceLib.Internal.AsyncTaskTracker<AsyncGetLookupEntriesState>(session);

                        // Every cache is built before RegisterEventHandlers runs, because
                        // HandleChangeNotification dereferences these fields as soon as a message
                        // arrives. Registering first would let an early notification meet a null
                        // cache. Each cache receives this manager as its owner.
                        _UserSettingsCache = new UserSettingsCache(this);

                        _StatusMessageListCache = new StatusMessageListCache(this);
                        _UserStatusListCache = new UserStatusListCache(this);
                        _UserEntryListCache = new UserEntryListCache(this);
                        _CustomButtonListCache = new CustomButtonListCache(this);
                        _UserWorkgroupActivationListCache = new UserWorkgroupActivationListCache(this);
                        _FilteredStatusMessageListCache = new FilteredStatusMessageListCache(this);
                        _WorkgroupActivationListCache = new WorkgroupActivationListCache(this);
                        _LicenseCache = new LicenseCache(this);

                        // A failure inside RegisterEventHandlers is traced and swallowed there, so
                        // construction continues even if only some handlers were registered.
                        RegisterEventHandlers();

                        // Registered before the current state is tested. A connection that comes
                        // up after this point triggers StartAsyncRequestForDisplayNameFormat
                        // through the handler, and a connection that is already up is covered by
                        // the call below.
                        _Session.RegisterInternalConnectionStateChangedHandler(SessionInternalConnectionStateChanged);

                        if (_Session.ConnectionState == ConnectionState.Up)
                        {
                            InitializeDisplayNameFormatsAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <remarks>
        /// Use this method to obtain the people manager, rather than instantiating it yourself.
        /// </remarks>
        /// <param name="session">The session.</param>
        /// <returns>The <see cref="PeopleManager"/>.</returns>
        public static PeopleManager GetInstance(Session session)
        {
            // Returns the manager held for this session in the static weak-reference cache,
            // building one through the lambda when the cache has none. The constructor is private,
            // and within the class only this method calls it.
            return _PeopleManagerCache.GetOrCreate(session, () => new PeopleManager(session));
        }

        /// <summary>
        /// Gets the people id.
        /// </summary>
        /// <value>The people id.</value>
        public long PeopleId 
        { 
            get 
            { 
                return _PeopleId; 
            } 
        }

        /// <summary>
        /// Gets the session object.
        /// </summary>
        /// <value>The session.</value>
        public Session Session 
        { 
            get 
            {
                return _Session; 
            } 
        }

        #region Properties

        /// <summary>
        /// Gets the user settings cache.
        /// </summary>
        /// <value>The user settings cache.</value>
        internal UserSettingsCache UserSettingsCache
        {
            // Internal accessors for the caches built in the constructor. The backing fields are
            // readonly, so each accessor returns the same instance for the manager's lifetime.
            get { return _UserSettingsCache; }
        }

        /// <summary>
        /// Gets the status message list cache.
        /// </summary>
        /// <value>The status message list cache.</value>
        internal StatusMessageListCache StatusMessageListCache
        {
            get { return _StatusMessageListCache; }
        }

        /// <summary>
        /// Gets the user status list cache.
        /// </summary>
        /// <value>The user status list cache.</value>
        internal UserStatusListCache UserStatusListCache
        {
            get { return _UserStatusListCache; }
        }

        /// <summary>
        /// Gets the user entry list cache.
        /// </summary>
        /// <value>The user entry list cache.</value>
        internal UserEntryListCache UserEntryListCache
        {
            get { return _UserEntryListCache; }
        }

        /// <summary>
        /// Gets the custom button list cache.
        /// </summary>
        /// <value>The custom button list cache.</value>
        internal CustomButtonListCache CustomButtonListCache
        {
            get { return _CustomButtonListCache; }
        }

        /// <summary>
        /// Gets the user workgroup activation list cache.
        /// </summary>
        /// <value>The user workgroup activation list cache.</value>
        internal UserWorkgroupActivationListCache UserWorkgroupActivationListCache
        {
            get { return _UserWorkgroupActivationListCache; }
        }

        /// <summary>
        /// Gets the filtered status message list cache.
        /// </summary>
        /// <value>The filtered status message list cache.</value>
        internal FilteredStatusMessageListCache FilteredStatusMessageListCache
        {
            get { return _FilteredStatusMessageListCache; }
        }

        /// <summary>
        /// Gets the workgroup activation list cache.
        /// </summary>
        /// <value>The workgroup activation list cache.</value>
        internal WorkgroupActivationListCache WorkgroupActivationListCache
        {
            get { return _WorkgroupActivationListCache; }
        }

        /// <summary>
        /// Gets the license cache.
        /// </summary>
        /// <value>The license cache.</value>
        internal LicenseCache LicenseCache
        {
            get
            {
                return _LicenseCache;
            }
        }

        #endregion Properties

        /// <summary>
        /// Reads the flag under the same lock that GetWorkgroupCache writes it under. Any exception
        /// is traced and reported as false rather than thrown.
        /// </summary>
        internal bool WatchingWorkgroups()
        {
            try
            {
                lock (_WorkgroupCaches)
                {
                    return _WorkgroupsBeingWatched;
                }
            }
            catch (Exception ex)
            {
                IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                return false;
            }
        }

        #region Name Format Code

        /// <summary>
        /// Applies a settings message. The payload is an Int32 count followed by that many strings,
        /// read in order. Each string is matched by prefix, case-insensitively, against the name
        /// and company settings, and anything else is traced and skipped. Example: "name format=3"
        /// splits into "name format" and "3", is trimmed to "3", parses to 3 and is cast straight
        /// to InternaleNameFormat. A string with no '=' produces a warning. A value that does not
        /// parse as an integer is dropped without a trace, and the previous format stays in place.
        /// </summary>
        private void UpdateDisplayNameFormats(Message message)
        {
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                var reader = message.Payload.Reader;

                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var settingValue = reader.ReadString();
                    if (settingValue.StartsWith("Name Format", StringComparison.OrdinalIgnoreCase))
                    {
                        // NOTE: Name format string is "Name Format = 1".
                        var name = settingValue.Split('=');
                        // Only the text between the first and second '=' is used, so "Name Format
                        // = 2 = 5" yields "2".
                        if (name.Length > 1)
                        {
                            var nameFormat = name[1].Trim();
                            if (int.TryParse(nameFormat, out var format))
                            {
                                // The cast keeps whatever integer arrived. A value that matches no
                                // named case is later handled by the default branch in
                                // GetDisplayName.
                                _NameFormat = (IceLib.Internal.InternaleNameFormat)format;
                            }
                        }
                        else
                        {
                            IceLib.Internal.TraceTopics.People.warning("Unrecognized format string from Session Manager: '{}', ignoring.", settingValue);
                        }
                    }
                    else if (settingValue.StartsWith("Company Format", StringComparison.OrdinalIgnoreCase))
                    {
                        // NOTE: Company format string is "Company Format = 1".
                        var name = settingValue.Split('=');
                        if (name.Length > 1)
                        {
                            var companyFormat = name[1].Trim();
                            if (int.TryParse(companyFormat, out var format))
                            {
                                // Any value other than eCompanyFormat_Included turns the company
                                // suffix off in GetDisplayName.
                                _CompanyFormat = (IceLib.Internal.InternaleCompanyFormat)format;
                            }
                        }
                        else
                        {
                            IceLib.Internal.TraceTopics.People.warning("Unrecognized format string from Session Manager: '{}', ignoring.", settingValue);
                        }
                    }
                    else
                    {
                        IceLib.Internal.TraceTopics.People.verbose("Ignoring the value '{}'.", settingValue);
                    }
                }
            }
        }

        /// <summary>
        /// Thread body started by StartAsyncRequestForDisplayNameFormat. taskIdObject is the boxed
        /// long passed to Thread.Start, and it is unboxed here so the worker's traces carry the
        /// caller's task id. The method sends the GetDisplayNameFormats request and reads only the
        /// error block of the response. It assigns neither _NameFormat nor _CompanyFormat; those
        /// are set only in UpdateDisplayNameFormats. Exceptions, including a failed send, are
        /// caught and traced, so a failed request only leaves a trace line.
        /// </summary>
        private void GetDisplayNameFormatsImpl(object taskIdObject)
        {
            try
            {
                var taskId = (long)taskIdObject;
                using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
                {
                    using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
                    {
                        using (IceLib.Internal.TraceTopics.People.scope())
                        {
                            IceLib.Internal.TraceTopics.People.status("InstanceId={}", _InstanceId);

                            var message = _Session.CreateMessage(IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_GetDisplayNameFormats);
                            var responseMessage = _Session.SendMessage(message);
                            // ReadLastError fills dwErr and bstrText from the start of the
                            // response payload. A negative dwErr is treated as a failure, zero or
                            // above as success, and nothing further is read in either case.
                            IceLib.Internal.StreamErrorInformation.ReadLastError(responseMessage.Payload.Reader, out var dwErr, out var bstrText, false);

                            if (dwErr < 0)
                            {
                                // The not-implemented code comes back when the Session Manager
                                // does not support this request, so it is logged at status level.
                                // Any other negative code is logged as a warning. Neither case
                                // retries or changes the current formats.
                                if (dwErr == _NotImplementedErrorCode)
                                {
                                    IceLib.Internal.TraceTopics.People.status("Unable to get display name formats...not supported by SessionManager instance.  InstanceId={}", _InstanceId);
                                }
                                else
                                {
                                    IceLib.Internal.TraceTopics.People.warning("Ignoring problem with getting display name formats.  ErrorId={}, ErrorText={}. InstanceId={}", dwErr, bstrText, _InstanceId);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IceLib.Internal.TraceTopics.People.exception(ex, "Ignoring problem with getting display name formats.  InstanceId={}", _InstanceId);
            }
        }

        /// <summary>
        /// Called from the constructor only when the session is already up. It sets up a session
        /// and task trace context around StartAsyncRequestForDisplayNameFormat, which creates its
        /// own task id for the worker thread. Any exception is traced instead of escaping the
        /// constructor.
        /// </summary>
        private void InitializeDisplayNameFormatsAsync()
        {
            try
            {
                var taskId = IceLib.Internal.UniqueId.Next;
                using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
                {
                    using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
                    {
                        StartAsyncRequestForDisplayNameFormat();
                    }
                }
            }
            catch (Exception ex)
            {
                IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
            }
        }

        /// <summary>
        /// Connection state handler registered by the constructor. Each transition to Up starts a
        /// fresh format request on a new thread, so the formats are refreshed after every
        /// reconnect. Down clears the static _IconDownloads dictionary under _SyncRoot, dropping
        /// the queues and helpers for every server key, not only this session's. A running download
        /// thread then finds no helper on its next pass and stops. Other states are ignored.
        /// </summary>
        private void SessionInternalConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            switch (e.State)
            {
                case ConnectionState.Up:
                    {
                        // NOTE: Connection over again.
                        StartAsyncRequestForDisplayNameFormat();
                    }
                    break;

                case ConnectionState.Down:
                    {
                        // NOTE: Drop the icons and queues.
                        lock (_SyncRoot)
                        {
                            _IconDownloads.Clear();
                        }
                    }
                    break;
                    
                default:
                    {
                        // NOTE Intentionally do nothing.
                    }
                    break;
            }
        }

        /// <summary>
        /// Creates a new task id and starts a dedicated thread running GetDisplayNameFormatsImpl
        /// with that id. The thread is left as a foreground thread, the default, and is neither
        /// stored nor joined. A failure to create or start it is traced and ignored.
        /// </summary>
        private void StartAsyncRequestForDisplayNameFormat()
        {
            try
            {
                var taskId = IceLib.Internal.UniqueId.Next;
                using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
                {
                    using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
                    {
                        var thread = new Thread(GetDisplayNameFormatsImpl);
                        thread.Start(taskId);
                    }
                }
            }
            catch (Exception ex)
            {
                IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
            }
        }
        

        #endregion //Name Format Code

        #region Cache code.

        /// <summary>
        /// Returns the shared WorkgroupCache for a workgroup name, creating it on the first
        /// request. A null name is rejected by Guard and an empty one with a localized
        /// ArgumentException. Whitespace is not trimmed, so " " is accepted as a name. Creating a
        /// new cache sets _WorkgroupsBeingWatched inside the same lock, so WatchingWorkgroups never
        /// sees a created cache with the flag still false. Exceptions are traced and rethrown.
        /// </summary>
        internal WorkgroupCache GetWorkgroupCache(string workgroupName)
        {
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                try
                {
                    IceLib.Internal.TraceTopics.People.status("PeopleId={}, InstanceId={}", _PeopleId, _InstanceId);
                    Guard.ArgumentNotNull(workgroupName, "workgroupName");

                    if (workgroupName.Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "workgroupName");
                    }

                    lock (_WorkgroupCaches)
                    {
                        // The out parameter reports whether the factory ran. A request that finds
                        // an existing entry, for example "Sales" after "sales" under the
                        // case-insensitive comparer, leaves CreatedObject false and the flag
                        // untouched.
                        var stored = _WorkgroupCaches.GetOrCreate(workgroupName, () => new WorkgroupCache(this, workgroupName), out IceLib.Internal.ManagedWeakReferenceCacheGetOrCreateOutParameters getOrCreateOut);
                        if (getOrCreateOut.CreatedObject)
                        {
                            _WorkgroupsBeingWatched = true;
                        }

                        return stored;
                    }
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Uses the same validation as GetWorkgroupCache but only looks the name up. It never
        /// creates a cache and never changes _WorkgroupsBeingWatched, so callers must handle the
        /// case where no cache is stored for the name.
        /// </summary>
        internal WorkgroupCache GetWorkgroupCacheIfExists(string workgroupName)
        {
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                try
                {
                    IceLib.Internal.TraceTopics.People.status("PeopleId={}, InstanceId={}", _PeopleId, _InstanceId);
                    Guard.ArgumentNotNull(workgroupName, "workgroupName");

                    if (workgroupName.Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "workgroupName");
                    }

                    lock (_WorkgroupCaches)
                    {
                        _WorkgroupCaches.TryGet(workgroupName, out var cache);
                        return cache;
                    }
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the response management cache for a user id, creating one on first use. Null and
        /// empty ids are rejected. The lock makes the get-or-create and the trace of which case
        /// happened a single step. HandleRxDataChanges calls this while already holding the same
        /// lock, which works because C# locks are reentrant for the owning thread.
        /// </summary>
        internal ResponseManagement.ResponseManagementCache GetResponseManagementCache(string userId)
        {
            IceLib.Internal.TraceTopics.People.note("userId={}", userId);
            Guard.ArgumentNotNull(userId, "userId");

            if (userId.Length == 0)
            {
                throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "userId");
            }
            
            lock (_ResponseManagementCaches)
            {
                var cache = _ResponseManagementCaches.GetOrCreate(userId, () => new ResponseManagement.ResponseManagementCache(this, userId), out IceLib.Internal.ManagedWeakReferenceCacheGetOrCreateOutParameters getOrCreateOut);
                if (getOrCreateOut.CreatedObject)
                {
                    IceLib.Internal.TraceTopics.People.verbose("Response Management cache does not have {}. Adding it now.", userId);
                }
                else
                {
                    IceLib.Internal.TraceTopics.People.verbose("Found Response Management cache for {}", userId);
                }

                return cache;
            }
        }
        #endregion // Cache Code

        #region message handling

        /// <summary>
        /// Wires this manager to the session's message stream. The entity, list, settings,
        /// activation and license events share one HandleChangeNotification delegate, which
        /// switches on the event id; RxDataUpdated alone goes to HandleRxDataChanges. Each event id
        /// registered here needs a matching case in HandleChangeNotification, or its messages reach
        /// the default branch and only produce a warning. An exception part way through is traced
        /// and swallowed, and the ids registered before it stay registered.
        /// </summary>
        private void RegisterEventHandlers()
        {
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                try
                {
                    IceLib.Internal.TraceTopics.People.status("PeopleId={}, InstanceId={}", _PeopleId, _InstanceId);

                    var changeNotificationHandler = new EventHandler<IceLib.Internal.MessageReceivedEventArgs>(HandleChangeNotification);

                    // --- Entity Events ---
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UserSettingsChanged, changeNotificationHandler);
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_WorkgroupDetailsChanged, changeNotificationHandler);
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusChanged, changeNotificationHandler);
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_PresenceServerStateChanged, changeNotificationHandler);

                    // --- Status Message List ---
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListChanged, changeNotificationHandler);
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListAddStatuses, changeNotificationHandler);
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListDeleteStatuses, changeNotificationHandler);
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListModifyStatuses, changeNotificationHandler);

                    // --- User Entry List ---
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UserEntryModified, changeNotificationHandler);
                    
                    // --- Custom Button List ---
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_CustomButtonDefs, changeNotificationHandler);

                    // --- User Workgroup Activation List ---
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AgentActivated, changeNotificationHandler);
                    
                    // --- Filtered Status Message List ---
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UsersStatusMessageListChanged, changeNotificationHandler);

                    // --- Response Management Data Changes ---
                    var rxDataChangesHandler = new EventHandler<IceLib.Internal.MessageReceivedEventArgs>(HandleRxDataChanges);
                    // Response management data has its own handler because it is forwarded to a
                    // per-user cache only when that cache already exists.
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_RxDataUpdated, rxDataChangesHandler);

                    // --- System Setting Notifications ---
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_DisplayNameFormatsChange, changeNotificationHandler);

                    // --- Workgroup Activation List ---
                    _Session.RegisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AgentActivationUpdate, changeNotificationHandler);

                    // --- License Event Notification ---
                    _Session.RegisterMessageHandler(253, changeNotificationHandler);
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                }
            }
        }

        /// <summary>
        /// Mirror of RegisterEventHandlers that removes the same event ids in the same groups. The
        /// delegates are built afresh rather than kept from registration. .NET delegates with the
        /// same target and method compare equal, which lets a new instance stand for the registered
        /// one. Failures are traced and swallowed.
        /// </summary>
        private void DeregisterEventHandlers()
        {
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                try
                {
                    IceLib.Internal.TraceTopics.People.status("PeopleId={}, InstanceId={}", _PeopleId, _InstanceId);

                    var changeNotificationHandler = new EventHandler<IceLib.Internal.MessageReceivedEventArgs>(HandleChangeNotification);

                    // --- Entity Events ---
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UserSettingsChanged, changeNotificationHandler);
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_WorkgroupDetailsChanged, changeNotificationHandler);
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusChanged, changeNotificationHandler);
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_PresenceServerStateChanged, changeNotificationHandler);

                    // --- Status Message List ---
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListChanged, changeNotificationHandler);
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListAddStatuses, changeNotificationHandler);
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListDeleteStatuses, changeNotificationHandler);
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListModifyStatuses, changeNotificationHandler);

                    // --- User Entry List ---
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UserEntryModified, changeNotificationHandler);
                    
                    // --- Custom Button List ---
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_CustomButtonDefs, changeNotificationHandler);
                    
                    // --- User Workgroup Activation List ---
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AgentActivated, changeNotificationHandler);
                    
                    // --- Filtered Status Message List ---
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UsersStatusMessageListChanged, changeNotificationHandler);

                    // --- Response Management Data Changes ---
                    var rxDataChangesHandler = new EventHandler<IceLib.Internal.MessageReceivedEventArgs>(HandleRxDataChanges);
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_RxDataUpdated, rxDataChangesHandler);

                    // --- System Setting Notifications ---
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_DisplayNameFormatsChange, changeNotificationHandler);

                    // --- Workgroup Activation List ---
                    _Session.DeregisterMessageHandler(IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AgentActivationUpdate, changeNotificationHandler);

                    // --- License Event Notification ---
                    _Session.DeregisterMessageHandler(253, changeNotificationHandler);

                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                }
            }
        }

        /// <summary>
        /// Dispatcher for every event id registered with the shared delegate. Each case forwards
        /// the message to the cache that owns that data; for workgroup details it calls a static
        /// WorkgroupCache method and passes this manager. Exceptions from a cache are traced and
        /// rethrown to the session's dispatch code, unlike in HandleRxDataChanges, which swallows
        /// them.
        /// </summary>
        private void HandleChangeNotification(object sender, IceLib.Internal.MessageReceivedEventArgs e)
        {
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                try
                {
                    IceLib.Internal.TraceTopics.People.status("PeopleId={}, EventID={}, InstanceId={}", PeopleId, e.Message.EventID, _InstanceId);

                    switch (e.Message.EventID)
                    {
                        // --- User settings changed ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UserSettingsChanged:
                            // Only this case checks for a null cache. The other fields are used
                            // directly, since the constructor assigns all of them before it
                            // registers handlers.
                            if (_UserSettingsCache != null)
                            {
                                _UserSettingsCache.HandleUserSettingsChangedMessage(e.Message);
                            }
                            else
                            {
                                IceLib.Internal.TraceTopics.People.error("_UserSettingsCache is null");
                            }
                            break;

                        // --- Workgroup settings changed ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_WorkgroupDetailsChanged:
                            // Workgroup caches live in _WorkgroupCaches keyed by name, so the
                            // message goes to a static method together with this manager rather
                            // than to one cache instance.
                            WorkgroupCache.HandleWorkgroupDetailsChangedMessage(this, e.Message);
                            break;

                        // --- User status changed ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusChanged:
                            _UserStatusListCache.HandleStatusChangedMessage(e.Message);
                            break;

                        // --- Presence server up or down ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_PresenceServerStateChanged:
                            _UserStatusListCache.HandlePresenceServerStateChanged(e.Message);
                            break;

                        // --- Status message list ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListChanged:
                            _StatusMessageListCache.HandleStatusMessageListChangedMessage(e.Message);
                            break;

                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListAddStatuses:
                            _StatusMessageListCache.HandleStatusMessageListAddStatusesMessage(e.Message);
                            break;

                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListDeleteStatuses:
                            _StatusMessageListCache.HandleStatusMessageListDeleteStatusesMessage(e.Message);
                            break;

                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListModifyStatuses:
                            _StatusMessageListCache.HandleStatusMessageListModifyStatusesMessage(e.Message);
                            break;

                        // --- User entry modified ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UserEntryModified:
                            _UserEntryListCache.HandleEntryModifiedMessage(e.Message);
                            break;

                        // --- Custom button list ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_CustomButtonDefs:
                            _CustomButtonListCache.HandleCustomButtonListChangedMessage(e.Message);
                            break;

                        // --- User workgroup activation ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AgentActivated:
                            _UserWorkgroupActivationListCache.HandleUserActivationChangedMessage(e.Message);
                            break;

                        // --- Filtered status message list ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_UsersStatusMessageListChanged:
                            _FilteredStatusMessageListCache.HandleStatusMessageListChangedMessage(e.Message);
                            break;

                        // --- Workgroup activation list ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AgentActivationUpdate:
                            _WorkgroupActivationListCache.HandleWorkgroupActivationListChangedMessage(e.Message);
                            break;

                        // --- License event ---
                        case 253:
                            // The literal 253 matches the id registered for license events in
                            // RegisterEventHandlers and DeregisterEventHandlers, so all three
                            // places must change together.
                            _LicenseCache.HandleLicenseEventMessage(e.Message);
                            break;

                        // --- System Setting Notifications ---
                        case IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_DisplayNameFormatsChange:
                            // A settings change replaces the formats that GetDisplayName reads
                            // from then on. Names already built are not recomputed.
                            UpdateDisplayNameFormats(e.Message);
                            break;

                        // Reached only if an id registered with this delegate has no case above.
                        default:
                            IceLib.Internal.TraceTopics.People.warning("Unknown message received EventID={}", e.Message.EventID);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Forwards response management data changes only for the session's own user id, and only
        /// when a cache for that id already exists. The ContainsKey test keeps a notification from
        /// creating a cache nobody requested. The check and the fetch run under one lock, so
        /// another thread cannot create the entry between them. Exceptions are traced and not
        /// rethrown.
        /// </summary>
        void HandleRxDataChanges(object sender, IceLib.Internal.MessageReceivedEventArgs e)
        {
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                try
                {
                    lock (_ResponseManagementCaches)
                    {
                        var userId = _Session.UserId;

                        if (!_ResponseManagementCaches.ContainsKey(userId))
                        {
                            // If we don't have an RM cache then we don't need to do anything
                            return;
                        }

                        var rmCache = GetResponseManagementCache(userId);
                        rmCache.HandleRxDataChanges(e.Message);
                    }
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                }
            }
        }

        #endregion message handling

#region Lookup entries

        /// <summary>
        /// Translates the public directory type to the integer code written into the lookup
        /// request. Each named member has its own code from 37 to 42. Any other value, including
        /// one cast from an undefined integer, falls to 36.
        /// </summary>
        private static int ToInternalLookupEntryType(LookupEntryType dirType)
        {
            switch (dirType)
            {
                case LookupEntryType.AttendantProfile:
                    return 41;

                case LookupEntryType.StandalonePhone:
                    return 38;

                case LookupEntryType.Station:
                    return 39;

                case LookupEntryType.StationGroup:
                    return 40;

                case LookupEntryType.User:
                    return 37;

                case LookupEntryType.Workgroup:
                    return 42;

                default:
                    return 36;
            }
        }

        /// <summary>
        /// Translates a column to the 64-bit code written into the request. Every mapped code is a
        /// distinct power of two, from 1 up to 2147483648; the largest exceeds int.MaxValue, so the
        /// type is long. Each column is still written as its own element rather than combined with
        /// the others. Columns without a case map to 0.
        /// </summary>
        private static long ToInternalColumnId(LookupEntryProperty columnId)
        {
            switch (columnId)
            {
                case LookupEntryProperty.Department:
                    return 16L;

                case LookupEntryProperty.DisplayName:
                    return 67108864L;

                case LookupEntryProperty.Extension:
                    return 4L;

                case LookupEntryProperty.FirstName:
                    return 1L;

                case LookupEntryProperty.LastName:
                    return 2L;

                case LookupEntryProperty.EntryId:
                    return 8L;

                case LookupEntryProperty.MobilePhone:
                    return 524288L;

                case LookupEntryProperty.HomePhone:
                    return 2147483648L;

                case LookupEntryProperty.HomePhone2:
                    return 262144L;

                case LookupEntryProperty.HomeEmail:
                    return 32768L;

                case LookupEntryProperty.BusinessPhone:
                    return 65536L;

                case LookupEntryProperty.BusinessPhone2:
                    return 131072L;

                case LookupEntryProperty.BusinessEmail:
                    return 4096L;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Translates the comparison type to its request code. The four named types map to 1, 2, 4
        /// and 8, and any other value is sent as 0.
        /// </summary>
        private static int ToInternalComparisonType(LookupComparisonType comparisonType)
        {
            switch (comparisonType)
            {
                case LookupComparisonType.Contains:
                    return 4;

                case LookupComparisonType.Exact:
                    return 1;

                case LookupComparisonType.StartsWith:
                    return 2;

                case LookupComparisonType.Wildcards:
                    return 8;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Shared worker for the synchronous and asynchronous lookups. It first tries to answer
        /// from the saved previous result; otherwise it sends one GetLookupEntries request, parses
        /// the entries and saves the new result for later calls. CheckSession runs before any saved
        /// result is consulted, so whatever it rejects is rejected even when a saved result could
        /// have answered. The lock is released while the request is in flight, so concurrent
        /// lookups may each go to the server, and the last one to finish overwrites the saved
        /// result.
        /// </summary>
        private LookupEntriesDetails GetLookupEntriesImpl(LookupParameters newParameters)
        {
            _Session.CheckSession();
            lock (_PreviousLockObject)
            {
                if (_PreviousLookupEntriesDetails != null)
                {
                    // A saved result is reused only when three tests pass: the raw session id
                    // still matches, the result is at most _PreviousTimestampMaxAge minutes old,
                    // and CreateFromPrevious returns non-null for the new parameters. Example: a
                    // result saved 3 minutes earlier on the same session is offered to
                    // CreateFromPrevious; if that returns null, control falls through and the slot
                    // is cleared.
                    if (_PreviousSessionId == _Session.RawSessionId)
                    {
                        var currentTimestamp = DateTime.Now;
                        TimeSpan previousAge = currentTimestamp.Subtract(_PreviousTimestamp);
                        // Both ends of the age use DateTime.Now, so the limit is measured in local
                        // wall-clock time.
                        if (previousAge.TotalMinutes <= _PreviousTimestampMaxAge)
                        {
                            // A reused result is returned without a server round trip and without
                            // refreshing _PreviousTimestamp, so its window still counts from the
                            // original request.
                            var previousEntries = LookupEntriesDetails.CreateFromPrevious(_PreviousLookupEntriesDetails, newParameters);
                            if (previousEntries != null)
                            {
                                return previousEntries;
                            }
                        }
                        else
                        {
                            IceLib.Internal.TraceTopics.People.verbose("Previous entries too old. Previous timestamp='{}'.", _PreviousTimestamp);
                        }
                    }
                    else
                    {
                        IceLib.Internal.TraceTopics.People.verbose("Previous entries for different session ID. Previous sessionID='{}'.", _PreviousSessionId);
                    }
                }
                else
                {
                    IceLib.Internal.TraceTopics.People.verbose("Previous entries never saved.");
                }

                // Invalidate previous entries
                _PreviousSessionId = 0;
                // Any failed test empties the slot before the request is sent, so if the request
                // throws, no older result is left for the next call.
                _PreviousLookupEntriesDetails = null;
            }

            // The request is built from this LookupEntriesDetails object rather than directly from
            // the parameters. The same object later receives the results and becomes the saved
            // previous result.
            var entries = new LookupEntriesDetails(newParameters);

            var message = _Session.CreateMessage(IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_GetLookupEntries);

            // Request layout, in order: the directory count, then one int code per directory; the
            // column count, then one long code per column; the comparison count, then one int code
            // per comparison; the lookup string; MaxEntries; and the flag for users excluded from
            // the company directory. The writes are positional, so changing their order or types
            // changes the request.
            message.Payload.Writer.Write(entries.DirectoriesToSearch.Count);
            foreach (LookupEntryType dir in entries.DirectoriesToSearch)
            {
                message.Payload.Writer.Write(ToInternalLookupEntryType(dir));
            }

            message.Payload.Writer.Write(entries.ColumnsToMatch.Count);
            foreach (LookupEntryProperty columnId in entries.ColumnsToMatch)
            {
                message.Payload.Writer.Write(ToInternalColumnId(columnId));
            }
            
            message.Payload.Writer.Write(entries.ComparisonTypes.Count);
            foreach (LookupComparisonType comparison in entries.ComparisonTypes)
            {
                message.Payload.Writer.Write(ToInternalComparisonType(comparison));
            }

            // Wildcard searches send the lookup string converted by
            // GetPerl5CompatibleLookupString; every other comparison sends it unchanged.
            if (entries.ComparisonTypes.Contains(LookupComparisonType.Wildcards))
            {
                message.Payload.Writer.Write(IceLib.Internal.Conversions.GetPerl5CompatibleLookupString(entries.LookupString));
            }
            else
            {
                message.Payload.Writer.Write(entries.LookupString);
            }

            message.Payload.Writer.Write(entries.MaxEntries);
            message.Payload.Writer.Write(entries.LookupParameters.IncludeUsersExcludedFromCompanyDirectory);

            // If this call throws, nothing below runs: no result is saved and the slot stays
            // empty.
            var response = _Session.SendMessageAndThrowIfError(message);
            // Response layout: a UInt32 entry count, then that many entries, each parsed by the
            // LookupEntry constructor from the shared reader, then one Boolean that is passed to
            // SetResults as the more flag.
            var entryCount = response.Payload.Reader.ReadUInt32();

            var resultingEntries = new List<LookupEntry>((int)entryCount);
            for (var i = 0; i < entryCount; i++)
            {
                var entry = new LookupEntry(response.Payload.Reader);
                resultingEntries.Add(entry);
            }

            // Backwards compatibility: older Session Managers don't supply the status URI property, so use the entry ID.
            if (_Session.SessionManagerVersion < _SMVersionThatSupportsStatusUriProperty)
            {
                for (var i = 0; i < entryCount; i++)
                {
                    var result = resultingEntries[i];
                    // Key 8 is the same code that ToInternalColumnId uses for EntryId. Its value
                    // is written under the larger key, replacing anything already stored there.
                    result.Properties[137438953472L] = result.Properties[8L];
                }
            }

            var more = response.Payload.Reader.ReadBoolean();
            entries.SetResults(resultingEntries, more);

            // The result is saved only after a fully parsed response, under the same lock the
            // reuse check takes, so another lookup sees either the empty slot or the complete new
            // result with its session id and timestamp.
            lock (_PreviousLockObject)
            {
                _PreviousSessionId = _Session.RawSessionId;
                _PreviousLookupEntriesDetails = entries;
                _PreviousTimestamp = DateTime.Now;
                IceLib.Internal.TraceTopics.People.verbose("Saving as previous entries with timestamp='{}', count={}.",
                    _PreviousTimestamp, resultingEntries.Count);
            }
            return entries;
        }

        /// <summary>
        /// Gets the list of entries for the given directories matching the search parameters.
        /// </summary>
        /// <param name="directoriesToSearch">The directories to search.</param>
        /// <param name="columnsToMatch">The columns to match.</param>
        /// <param name="comparisonType">The type of comparison.</param>
        /// <param name="lookupString">The string value to lookup.</param>
        /// <param name="maxEntries">The maximum entries to return.</param>
        /// <returns>The <see cref="LookupEntriesDetails"/>.</returns>
        public LookupEntriesDetails GetLookupEntries(
            IEnumerable<LookupEntryType> directoriesToSearch,
            IEnumerable<LookupEntryProperty> columnsToMatch,
            LookupComparisonType comparisonType,
            string lookupString,
            int maxEntries)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                IceLib.Internal.TraceTopics.People.status("Invoked. PeopleId={}, InstanceId={}, directoriesToSearch=[{}]\ncolumnsToMatch=[{}]\ncomparisonType={}, lookupString='{}', maxEntries={}.", 
                    _PeopleId, _InstanceId, IceLib.Internal.StreamHelpers.TraceCollection(string.Empty, directoriesToSearch, ","), IceLib.Internal.StreamHelpers.TraceCollection(string.Empty, columnsToMatch, ","), comparisonType, lookupString, maxEntries);

                try
                {
                    Guard.ArgumentNotNull(directoriesToSearch, "directoriesToSearch");
                    // MoveNext on a fresh enumerator tests only that at least one element exists,
                    // without walking the whole sequence.
                    if (!directoriesToSearch.GetEnumerator().MoveNext())
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "directoriesToSearch");
                    }

                    Guard.ArgumentNotNull(columnsToMatch, "columnsToMatch");
                    if (!columnsToMatch.GetEnumerator().MoveNext())
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "columnsToMatch");
                    }

                    // Enum.IsDefined rejects values cast from integers that match no member, such
                    // as (LookupComparisonType)99.
                    if (!Enum.IsDefined(typeof(LookupComparisonType), comparisonType))
                    {
                        throw new ArgumentOutOfRangeException("comparisonType", comparisonType, IceLib.Internal.CommonResourceStrings.InvalidEnumArgument());
                    }

                    Guard.ArgumentNotNull(lookupString, "lookupString");
                    // Trimming before the length test makes a string of only spaces count as
                    // empty. The untrimmed string is what goes into LookupParameters.
                    if (lookupString.Trim().Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "lookupString");
                    }

                    // This overload always passes false as the sixth constructor argument. The
                    // LookupParameters overload lets the caller supply every setting.
                    var newParameters = new LookupParameters(directoriesToSearch, columnsToMatch, comparisonType, lookupString, maxEntries, false);
                    return GetLookupEntriesImpl(newParameters);
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the list of entries for the given directories matching the search parameters.
        /// </summary>
        /// <param name="queryParameters">The parameters for the query.</param>
        /// <returns>The <see cref="LookupEntriesDetails"/>.</returns>
        public LookupEntriesDetails GetLookupEntries(LookupParameters queryParameters)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                IceLib.Internal.TraceTopics.People.status("Invoked. PeopleId={}, InstanceId={}, queryParameters={}.", _PeopleId, _InstanceId, queryParameters);
                try
                {
                    // Applies the same checks as the other overload to the properties of
                    // queryParameters. The exceptions use the same parameter names as the other
                    // overload, so callers see the same names either way.
                    Guard.ArgumentNotNull(queryParameters, "queryParameters");

                    Guard.ArgumentNotNull(queryParameters.DirectoriesToSearch, "directoriesToSearch");
                    if (!queryParameters.DirectoriesToSearch.GetEnumerator().MoveNext())
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "directoriesToSearch");
                    }

                    Guard.ArgumentNotNull(queryParameters.ColumnsToMatch, "columnsToMatch");
                    if (!queryParameters.ColumnsToMatch.GetEnumerator().MoveNext())
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "columnsToMatch");
                    }

                    if (!Enum.IsDefined(typeof(LookupComparisonType), queryParameters.ComparisonType))
                    {
                        throw new ArgumentOutOfRangeException("comparisonType", queryParameters.ComparisonType, IceLib.Internal.CommonResourceStrings.InvalidEnumArgument());
                    }

                    Guard.ArgumentNotNull(queryParameters.LookupString, "lookupString");
                    if (queryParameters.LookupString.Trim().Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "lookupString");
                    }

                    // The caller's object is passed on as is, and GetLookupEntriesImpl builds its
                    // LookupEntriesDetails from it.
                    return GetLookupEntriesImpl(queryParameters);
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the list of entries for the given directories matching the search parameters.
        /// </summary>
        /// <param name="directoriesToSearch">The directories to search.</param>
        /// <param name="columnsToMatch">The columns to match.</param>
        /// <param name="comparisonType">The type of comparison.</param>
        /// <param name="lookupString">The string value to lookup.</param>
        /// <param name="maxEntries">The maximum entries to return.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        public void GetLookupEntriesAsync(
            IEnumerable<LookupEntryType> directoriesToSearch,
            IEnumerable<LookupEntryProperty> columnsToMatch,
            LookupComparisonType comparisonType,
            string lookupString,
            int maxEntries,
            EventHandler<GetLookupEntriesCompletedEventArgs> completedCallback,
            object userState)
        {
            // The task id is created before validation so the trace lines for this call, including
            // a failed validation, carry it. Validation errors are thrown synchronously to the
            // caller; only a valid request reaches the tracker and, later, the completion
            // callback.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                IceLib.Internal.TraceTopics.People.status("Invoked. PeopleId={}, InstanceId={}, directoriesToSearch=[{}]\ncolumnsToMatch=[{}]\ncomparisonType={}, lookupString='{}', maxEntries={}.",
                    _PeopleId, _InstanceId, IceLib.Internal.StreamHelpers.TraceCollection(string.Empty, directoriesToSearch, ","), IceLib.Internal.StreamHelpers.TraceCollection(string.Empty, columnsToMatch, ","), comparisonType, lookupString, maxEntries);

                try
                {
                    Guard.ArgumentNotNull(directoriesToSearch, "directoriesToSearch");
                    if (!directoriesToSearch.GetEnumerator().MoveNext())
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "directoriesToSearch");
                    }

                    Guard.ArgumentNotNull(columnsToMatch, "columnsToMatch");
                    if (!columnsToMatch.GetEnumerator().MoveNext())
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "columnsToMatch");
                    }

                    if (!Enum.IsDefined(typeof(LookupComparisonType), comparisonType))
                    {
                        throw new ArgumentOutOfRangeException("comparisonType", comparisonType, IceLib.Internal.CommonResourceStrings.InvalidEnumArgument());
                    }

                    Guard.ArgumentNotNull(lookupString, "lookupString");
                    if (lookupString.Trim().Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "lookupString");
                    }

                    var newParameters = new LookupParameters(directoriesToSearch, columnsToMatch, comparisonType, lookupString, maxEntries, false);

                    var asyncState = new AsyncGetLookupEntriesState(newParameters, taskId, completedCallback, userState);
                    // The tracker is given GetLookupEntriesAsyncPerformTask for the work and
                    // GetLookupEntriesAsyncCompleted for the report. The caller's
                    // completedCallback travels inside the state and is raised from the report
                    // step, not passed to the tracker.
                    _AsyncTaskTracker.PerformTask(asyncState, GetLookupEntriesAsyncPerformTask, GetLookupEntriesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the list of entries for the given directories matching the search parameters.
        /// </summary>
        /// <param name="queryParameters">The parameters for the query.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        public void GetLookupEntriesAsync(LookupParameters queryParameters, EventHandler<GetLookupEntriesCompletedEventArgs> completedCallback, object userState)
        {
            // Same flow as the other asynchronous overload, except that the parameters come
            // prebuilt. AsyncGetLookupEntriesState stores queryParameters.Copy() rather than the
            // caller's object.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                IceLib.Internal.TraceTopics.People.status("Invoked. PeopleId={}, InstanceId={}, queryParameters={}.", _PeopleId, _InstanceId, queryParameters);
                try
                {
                    Guard.ArgumentNotNull(queryParameters, "queryParameters");

                    Guard.ArgumentNotNull(queryParameters.DirectoriesToSearch, "directoriesToSearch");
                    if (!queryParameters.DirectoriesToSearch.GetEnumerator().MoveNext())
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "directoriesToSearch");
                    }

                    Guard.ArgumentNotNull(queryParameters.ColumnsToMatch, "columnsToMatch");
                    if (!queryParameters.ColumnsToMatch.GetEnumerator().MoveNext())
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "columnsToMatch");
                    }

                    if (!Enum.IsDefined(typeof(LookupComparisonType), queryParameters.ComparisonType))
                    {
                        throw new ArgumentOutOfRangeException("comparisonType", queryParameters.ComparisonType, IceLib.Internal.CommonResourceStrings.InvalidEnumArgument());
                    }

                    Guard.ArgumentNotNull(queryParameters.LookupString, "lookupString");
                    if (queryParameters.LookupString.Trim().Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_VALUE_ERROR"), "lookupString");
                    }

                    var asyncState = new AsyncGetLookupEntriesState(queryParameters, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, GetLookupEntriesAsyncPerformTask, GetLookupEntriesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the asynchronous lookup. It runs the synchronous GetLookupEntriesImpl and
        /// stores the result on the state. An exception is traced and rethrown, and the report step
        /// then builds its event arguments from the state's Exception and Cancelled values.
        /// </summary>
        private void GetLookupEntriesAsyncPerformTask(AsyncGetLookupEntriesState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                IceLib.Internal.TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", _PeopleId, _InstanceId);
                try
                {
                    // Make the synchronous request.
                    asyncState._LookupEntriesReturn = GetLookupEntriesImpl(asyncState._Parameters);
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Report step. It packs the stored result, the exception, the cancelled flag and the user
        /// state into GetLookupEntriesCompletedEventArgs and raises the caller's callback through
        /// EventHelper.SafeRaise, with this manager as sender. The result field stays null when the
        /// work step threw, because the assignment never ran.
        /// </summary>
        private void GetLookupEntriesAsyncCompleted(AsyncGetLookupEntriesState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new GetLookupEntriesCompletedEventArgs(
                    asyncState._LookupEntriesReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                IceLib.Internal.EventHelper.SafeRaise(asyncState._Callback, this, e, IceLib.Internal.TraceTopics.People, _InstanceId);
            }
        }

        #endregion Lookup entries

        #region Display Name Retrieval

        /// <summary>
        /// Joins two parts with the separator only when both are non-empty; otherwise it returns
        /// whichever part is non-empty. Examples: ("Ann", " ", "Lee") gives "Ann Lee", ("", ", ",
        /// "Ann") gives "Ann", and ("Lee", ", ", null) gives "Lee". When both parts are null or
        /// empty, right is returned, so the result can be null.
        /// </summary>
        private static string FormatSeparatedValues(string left, string sep, string right)
        {
            string result;
            if (!string.IsNullOrEmpty(left) && !string.IsNullOrEmpty(right))
            {
                result = left + sep + right;
            }
            else if (string.IsNullOrEmpty(left))
            {
                result = right;
            }
            else
            {
                result = left;
            }
            return result;
        }

        /// <summary>
        /// Returns true when any character is in UnicodeCategory.OtherLetter, the category of
        /// letters without case, such as CJK ideographs and kana. One such character among Latin
        /// letters is enough. Null or empty input returns false.
        /// </summary>
        private static bool IsProbableAsianString(string value)
        {
            bool probableAsian = false;
            if (!string.IsNullOrEmpty(value))
            {
                foreach (char c in value)
                {
                    if (char.GetUnicodeCategory(c) == UnicodeCategory.OtherLetter)
                    {
                        probableAsian = true;
                        break;
                    }
                }
            }
            return probableAsian;
        }

        /// <summary>
        /// Appends " (company)" to the builder; the caller decides whether a suffix is due.
        /// </summary>
        private static void AddCompanySuffix(StringBuilder displayString, string company)
        {
            displayString.Append(" (")
                         .Append(company)
                         .Append(")");
        }

        /// <summary>
        /// Constructs a display name based upon the component parts and the users client/server name format settings. 
        /// </summary>
        /// <param name="firstName">The first name. May be null or empty.</param>
        /// <param name="middleName">The middle name. May be null or empty.</param>
        /// <param name="lastName">The last name. May be null or empty.</param>
        /// <param name="userId">The user id, The string to use in case the first name, middle name, and last name are all empty. May be null or empty.</param>
        /// <param name="stationName">The name of the station (used in the absence of a user id). May be null or empty.</param>
        /// <param name="companyName">The company name (May be null or empty) to include in the display string, depending on the company format setting.</param>
        /// <param name="interactionAddress">The default display name when all else is empty. May be null or empty.</param>
        /// <returns>
        /// A string containing the display name.
        /// </returns>
        public string GetDisplayName(string firstName, string middleName, string lastName, string userId,
                                     string stationName, string companyName, string interactionAddress)
        {
            // Builds the name in three stages: pick the base text from the name parts or the
            // fallbacks; append the company suffix when the format asks for it and it would not
            // duplicate the base; and use interactionAddress if the result is still empty. Example
            // with eNameFormat_LFM, first "Ann", middle "B", last "Lee", company "Alpha" and the
            // company format included: the base is "Lee, Ann B" and the result is "Lee, Ann B
            // (Alpha)".
            var displayString = new StringBuilder();
            // Read once at the start, so a format change that arrives during the call affects only
            // later calls. It is also cleared below when the company name itself becomes the
            // display text.
            var displayCompanyName = (_CompanyFormat == IceLib.Internal.InternaleCompanyFormat.eCompanyFormat_Included);
            using (IceLib.Internal.TraceTopics.People.scope())
            {
                try
                {
                    if (string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName) && string.IsNullOrEmpty(middleName))
                    {
                        // With no name parts, the fallback order is userId, then stationName, then
                        // the company name. middleName alone counts as a name part, so a lone
                        // middle name goes through the format switch instead.
                        if (string.IsNullOrEmpty(userId) && string.IsNullOrEmpty(stationName))
                        {
                            if (!string.IsNullOrEmpty(companyName))
                            {
                                displayString.Append(companyName);
                                // The company is already the whole display text, so the suffix is
                                // suppressed; otherwise the result would be "Alpha (Alpha)".
                                displayCompanyName = false;
                            }
                        }
                        else if (!string.IsNullOrEmpty(userId))
                        {
                            displayString.Append(userId);
                        }
                        else
                        {
                            displayString.Append(stationName);
                        }
                    }
                    else
                    {
                        string first = string.Empty;
                        string value = string.Empty;
                        // LF, and the branches taken when IsProbableAsianString is true, join last
                        // and first with no separator and drop the middle name: last "Lee" and
                        // first "Ann" give "LeeAnn". LF_FML and LF_LFM choose per name: if last
                        // plus first contains an OtherLetter character they use that joined form,
                        // otherwise they behave like FML or LFM.
                        switch (_NameFormat)
                        {
                            case IceLib.Internal.InternaleNameFormat.eNameFormat_FML:
                                first = FormatSeparatedValues(firstName, " ", middleName);
                                displayString.Append(FormatSeparatedValues(first, " ", lastName));
                                break;
                            case IceLib.Internal.InternaleNameFormat.eNameFormat_LFM:
                                first = FormatSeparatedValues(firstName, " ", middleName);
                                displayString.Append(FormatSeparatedValues(lastName, ", ", first));
                                break;
                            case IceLib.Internal.InternaleNameFormat.eNameFormat_LF:
                                displayString.Append(FormatSeparatedValues(lastName, string.Empty, firstName));
                                break;
                            case IceLib.Internal.InternaleNameFormat.eNameFormat_LF_FML:
                                // String concatenation treats a null part as empty, so the check
                                // still runs when one of the two names is null.
                                value = lastName + firstName;
                                if (IsProbableAsianString(value))
                                {
                                    displayString.Append(FormatSeparatedValues(lastName, string.Empty, firstName));
                                }
                                else
                                {
                                    first = FormatSeparatedValues(firstName, " ", middleName);
                                    displayString.Append(FormatSeparatedValues(first, " ", lastName));
                                }
                                break;
                            case IceLib.Internal.InternaleNameFormat.eNameFormat_LF_LFM:
                                value = lastName + firstName;
                                if (IsProbableAsianString(value))
                                {
                                    displayString.Append(FormatSeparatedValues(lastName, string.Empty, firstName));
                                }
                                else
                                {
                                    first = FormatSeparatedValues(firstName, " ", middleName);
                                    displayString.Append(FormatSeparatedValues(lastName, ", ", first));
                                }
                                break;
                            // Any format value without a case here, including one parsed from a
                            // setting that names no member, builds first, middle, last.
                            default:
                                first = FormatSeparatedValues(firstName, " ", middleName);
                                displayString.Append(FormatSeparatedValues(first, " ", lastName));
                                break;
                        }
                    }

                    // The suffix needs three things: a non-empty company, a base text that differs
                    // from it when case is ignored, and displayCompanyName still true. With userId
                    // "alee" and company "Alpha" under the included format, the result is "alee
                    // (Alpha)".
                    if (!string.IsNullOrEmpty(companyName))
                    {
                        if (string.Compare(companyName, displayString.ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            if (displayCompanyName)
                            {
                                AddCompanySuffix(displayString, companyName);
                            }
                        }
                    }
                    // Only an entirely empty result takes interactionAddress. A null address
                    // appends nothing, and the method then returns an empty string.
                    if (string.IsNullOrEmpty(displayString.ToString()))
                    {
                        displayString.Append(interactionAddress);
                    }
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.People.exception(ex);
                    throw;
                }

                return displayString.ToString();
            }
        }

        #endregion Display Name Retrieval

        #region Icon Downloading

        /// <summary>
        /// Per-server icon state kept in _IconDownloads: the queue of pending downloads and the
        /// last thread started to drain it. Both are read and changed under _SyncRoot. The thread
        /// reference is kept so ProcessQueuedIconDownloads can tell whether a drain is still
        /// running.
        /// </summary>
        private class IconDownloadHelper
        {
            public Queue<IconDownloadInfo> IconDownloadQueue { get; private set; }

            public Thread IconDownloadThread { get; private set; }
            
            public IconDownloadHelper()
            {
                IconDownloadQueue = new Queue<IconDownloadInfo>();
            }

            internal void SetDownloadThread(Thread iconDownloadThread)
            {
                IconDownloadThread = iconDownloadThread;
            }
        }
        
        /// <summary>
        /// One pending icon download: what to fetch and with which session, plus every callback and
        /// changed property merged into it while it waited in the queue. The lists are changed
        /// under the shared static _SyncRoot.
        /// </summary>
        private class IconDownloadInfo
        {
            private readonly List<Action<IconDownloadedInfo>> _CompletedActions;

            private readonly List<StatusMessageProperty> _ChangedProperties;

            public Session Session { get; private set; }

            public string IconFileName { get; private set; }

            public string DownloadKey { get; private set; }

            public bool IgnoreETagCheck { get; private set; }

            public ReadOnlyCollection<Action<IconDownloadedInfo>> CompletedActions
            {
                get
                {
                    // Each read wraps the live list in a new ReadOnlyCollection, which reflects
                    // later additions rather than copying them. ProcessQueuedIconDownloadsImpl
                    // reads it after dequeuing, when QueueIconDownload can no longer find the item
                    // to add to it.
                    return new ReadOnlyCollection<Action<IconDownloadedInfo>>(_CompletedActions);
                }
            }

            public ReadOnlyCollection<StatusMessageProperty> ChangedProperties
            {
                get
                {
                    return new ReadOnlyCollection<StatusMessageProperty>(_ChangedProperties);
                }
            }

            /// <summary>
            /// The session, a non-empty file name and download key, the first callback and the
            /// property sequence are all required. The sequence is copied into a new list, so later
            /// changes to the caller's collection do not reach this item. Duplicates in the initial
            /// sequence are kept as given.
            /// </summary>
            public IconDownloadInfo(Session session, string iconFileName, string downloadKey, bool ignoreETagCheck, Action<IconDownloadedInfo> completedAction, IEnumerable<StatusMessageProperty> changedProperties)
            {
                Guard.ArgumentNotNull(session, "session");
                Guard.ArgumentNotNullOrEmptyString(iconFileName, "iconFileName");
                Guard.ArgumentNotNullOrEmptyString(downloadKey, "downloadKey");
                Guard.ArgumentNotNull(completedAction, "completedAction");
                Guard.ArgumentNotNull(changedProperties, "changedProperties");

                Session = session;
                IconFileName = iconFileName;
                DownloadKey = downloadKey;
                IgnoreETagCheck = ignoreETagCheck;
                _CompletedActions = new List<Action<IconDownloadedInfo>>(new[] { completedAction });
                _ChangedProperties = new List<StatusMessageProperty>(changedProperties);
            }

            /// <summary>
            /// Callbacks are appended in arrival order, and once the icon is fetched all of them
            /// run in that order; a delegate registered twice runs twice.
            /// </summary>
            public void RegisterCompletedAction(Action<IconDownloadedInfo> completedAction)
            {
                Guard.ArgumentNotNull(completedAction, "completedAction");

                lock (_SyncRoot)
                {
                    _CompletedActions.Add(completedAction);
                }
            }

            /// <summary>
            /// Unlike the initial list from the constructor, added properties are de-duplicated, so
            /// a property named by several merged requests is reported once.
            /// </summary>
            public void AddChangedProperty(StatusMessageProperty statusMessageProperty)
            {
                lock (_SyncRoot)
                {
                    if (!_ChangedProperties.Contains(statusMessageProperty))
                    {
                        _ChangedProperties.Add(statusMessageProperty);
                    }
                }
            }
        }

        /// <summary>
        /// Static map from a session's ICNamePairOrSessionManagerName to its icon download helper,
        /// shared by every PeopleManager. Managers whose sessions produce the same key share one
        /// queue and one drain thread. It is guarded by _SyncRoot and cleared entirely when any
        /// manager sees its connection go down.
        /// </summary>
        private static readonly Dictionary<string, IconDownloadHelper> _IconDownloads = new Dictionary<string, IconDownloadHelper>();

        /// <summary>
        /// Static cache behind GetInstance, holding one PeopleManager per Session.
        /// </summary>
        private static readonly IceLib.Internal.ManagedWeakReferenceCache<Session, PeopleManager> _PeopleManagerCache =
            new IceLib.Internal.ManagedWeakReferenceCache<Session, PeopleManager>(IceLib.Internal.TraceTopics.People);

        /// <summary>
        /// Adds an icon request to this server's queue and makes sure a drain thread is running. A
        /// request that matches a queued item on session id, file name and download key, ignoring
        /// case, is merged into it: its callback and new properties are added, and the earlier
        /// ignoreETagCheck value stays. Example: two calls for the same icon before the drain
        /// thread reaches it produce one download and two callbacks. ProcessQueuedIconDownloads is
        /// called after the lock is released and takes the lock again itself.
        /// </summary>
        internal void QueueIconDownload(string iconFileName, string downloadKey, bool ignoreETagCheck,
                                        Action<IconDownloadedInfo> completedAction, IEnumerable<StatusMessageProperty> changedProperties)
        {
            lock (_SyncRoot)
            {
                // The helper is created on demand, including after a connection drop has cleared
                // the dictionary.
                var key = _Session.ICNamePairOrSessionManagerName;
                if (!_IconDownloads.TryGetValue(key, out var iconDownloadHelper))
                {
                    iconDownloadHelper = new IconDownloadHelper();
                    _IconDownloads[key] = iconDownloadHelper;
                }

                // The search covers only items still waiting. An item the drain thread has already
                // taken is not found, so a repeated request then queues a second download.
                var iconDownloadInfo = iconDownloadHelper.IconDownloadQueue.FirstOrDefault(i => i.Session.SessionId == _Session.SessionId && string.Compare(i.IconFileName, iconFileName, StringComparison.OrdinalIgnoreCase) == 0
                    && string.Compare(i.DownloadKey, downloadKey, StringComparison.OrdinalIgnoreCase) == 0);
                if (iconDownloadInfo != null)
                {
                    IceLib.Internal.TraceTopics.People.note("Icon \"{}\" is already queued for download, setting completed action and changed properties only.", downloadKey);

                    iconDownloadInfo.RegisterCompletedAction(completedAction);
                    foreach (var property in changedProperties)
                    {
                        iconDownloadInfo.AddChangedProperty(property);
                    }
                }
                else
                {
                    IceLib.Internal.TraceTopics.People.note("Queuing icon \"{}\" for download.", downloadKey);

                    iconDownloadHelper.IconDownloadQueue.Enqueue(new IconDownloadInfo(_Session,
                                                                                      iconFileName,
                                                                                      downloadKey,
                                                                                      ignoreETagCheck,
                                                                                      completedAction,
                                                                                      changedProperties));
                }
            }

            ProcessQueuedIconDownloads();
        }

        /// <summary>
        /// Starts a background drain thread for this server unless the stored thread is still
        /// alive. The check and the start happen under _SyncRoot, so two callers cannot both find
        /// no live thread and start two. A missing helper, possible if a connection drop clears the
        /// dictionary between QueueIconDownload and this call, only produces a warning.
        /// </summary>
        private void ProcessQueuedIconDownloads()
        {
            lock (_SyncRoot)
            {
                var key = _Session.ICNamePairOrSessionManagerName;
                if (!_IconDownloads.TryGetValue(key, out var iconDownloadHelper))
                {
                    IceLib.Internal.TraceTopics.People.warning("Could not find an icon download helper for \"{}\".", key);
                    return;
                }

                if (iconDownloadHelper.IconDownloadThread != null && iconDownloadHelper.IconDownloadThread.IsAlive)
                {
                    IceLib.Internal.TraceTopics.People.verbose("Icon download queue already running, not starting.");

                    return;
                }
            
                // Background threads do not keep the process alive, so an unfinished download is
                // abandoned at shutdown. The thread runs on this manager, but each download uses
                // the session stored in its own item.
                var iconDownloadThread = new Thread(ProcessQueuedIconDownloadsImpl) {IsBackground = true};

                iconDownloadHelper.SetDownloadThread(iconDownloadThread);

                iconDownloadThread.Start();
            }
        }

        /// <summary>
        /// Drain loop written as recursion. Each pass dequeues one item under the lock, downloads
        /// it and runs its callbacks outside the lock, then calls itself. It stops when the queue
        /// is empty or the helper is gone.
        /// </summary>
        private void ProcessQueuedIconDownloadsImpl()
        {
            IconDownloadInfo iconDownloadInfo;

            lock (_SyncRoot)
            {
                var key = _Session.ICNamePairOrSessionManagerName;
                if (!_IconDownloads.TryGetValue(key, out var iconDownloadHelper))
                {
                    IceLib.Internal.TraceTopics.People.warning("Could not find an icon download helper for \"{}\".", key);
                    return;
                }

                if (iconDownloadHelper.IconDownloadQueue.Count == 0)
                {
                    IceLib.Internal.TraceTopics.People.verbose("Icon download queue has nothing in it, not doing anything.");

                    return;
                }
                
                // Once the item is removed under the lock, QueueIconDownload can no longer merge
                // callbacks or properties into it.
                iconDownloadInfo = iconDownloadHelper.IconDownloadQueue.Dequeue();
            }

            if (iconDownloadInfo != null)
            {
                // The download and the callbacks run without _SyncRoot, so other managers can
                // queue icons meanwhile. A failed download still reaches every callback, with a
                // null icon.
                var icon = DownloadIcon(iconDownloadInfo);

                var iconDownloadedInfo = new IconDownloadedInfo(iconDownloadInfo.DownloadKey, icon, iconDownloadInfo.ChangedProperties);
                // Callbacks run on this background thread, not on the thread that queued the
                // request.
                foreach (var completedAction in iconDownloadInfo.CompletedActions)
                {
                    completedAction(iconDownloadedInfo);
                }
            }
            else
            {
                IceLib.Internal.TraceTopics.People.warning("Could not dequeue from the icon download queue, not doing anything.");
            }

            ProcessQueuedIconDownloadsImpl();
        }

        /// <summary>
        /// Fetches the icon file through a FileTransfer bound to the item's session, using the icon
        /// cache type, with stale data and the fallback method turned off. The username is added to
        /// the cache path when either the session's own setting or the static
        /// Session.FileCacheSpecialProcessingEnabled is on. Returns null when no stream comes back
        /// or the stream cannot be read as an Icon; both cases are traced, not thrown.
        /// </summary>
        private static Icon DownloadIcon(IconDownloadInfo iconDownloadInfo)
        {
            Icon icon = null;

            using (var ft = new FileTransfer(iconDownloadInfo.Session))
            {
                var results = ft.DownloadSharedFile(new FileTransferSettings
                                                    {
                                                        FilePath = iconDownloadInfo.IconFileName,
                                                        Key = iconDownloadInfo.DownloadKey,
                                                        CacheFileType = FileCacheHelper.CacheFileType.Icons,
                                                        AppendIcUsernameToIconCachePath = iconDownloadInfo.Session.AppendIcUsernameToIconCachePath || Session.FileCacheSpecialProcessingEnabled,
                                                        AllowStaleData = false,
                                                        UseFallbackMethod = false,
                                                        IgnoreETagCheck = iconDownloadInfo.IgnoreETagCheck
                                                    });

                if (results.DownloadStream != null)
                {
                    try
                    {
                        using (results.DownloadStream)
                        {
                            // The Icon is built while the stream is open, and the using block
                            // disposes the stream whether construction succeeds or throws.
                            icon = new Icon(results.DownloadStream);
                        }
                    }
                    catch (Exception ex)
                    {
                        IceLib.Internal.TraceTopics.People.exception(ex, "Failed to load icon from download.");
                    }
                }
                else
                {
                    IceLib.Internal.TraceTopics.People.note("Could not download icon \"{}\".", iconDownloadInfo.DownloadKey);
                }
            }

            return icon;
        }

        #endregion Icon Downloading

        #region Helper classes

        /// <summary>
        /// Per-call state for the asynchronous lookup. The task id and user state go to the base
        /// class; these fields carry the input parameters, the callback to raise and the result
        /// written by the work step.
        /// </summary>
        private class AsyncGetLookupEntriesState : IceLib.Internal.AsyncTaskState
        {
            // The Completed event to raise in the callback, once the actual work has completed.
            public EventHandler<GetLookupEntriesCompletedEventArgs> _Callback;
            public LookupParameters _Parameters;
            public LookupEntriesDetails _LookupEntriesReturn;

            public AsyncGetLookupEntriesState(
                LookupParameters newParameters,
                long taskId,
                EventHandler<GetLookupEntriesCompletedEventArgs> completedCallback,
                object userState) : base(taskId, userState)
            {
                // Stores the result of newParameters.Copy() rather than the caller's object; the
                // work step later passes it to GetLookupEntriesImpl.
                _Parameters = newParameters.Copy();
                _Callback = completedCallback;
            }
        }
        #endregion Helper classes
    }
}
