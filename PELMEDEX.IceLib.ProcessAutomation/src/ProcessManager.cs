/*
 * ProcessManager keeps one instance per session and uses it to send process automation requests
 * over the session: launch, cancel, list launchable definitions, watch that list, and query the
 * server state. It also decodes the matching server notifications into shared caches. Each
 * operation has a synchronous form that calls a private Impl method, and an async form that packs
 * its arguments into AsyncProcessManagerState. For the async form, AsyncTaskTracker runs a
 * PerformTask callback that calls the same Impl method, then a Completed callback that raises the
 * caller's handler. The constructor registers the notification handlers; they decode payloads with
 * the Decode methods and route results to ProcessInstanceCache, ProcessMonitorCache and
 * WorkItemInteractionCache objects. State shared across threads includes _CachedProcessDefinitions
 * (locked on itself), _ServerState, _ProcessWatches and the _UsingPASv2 flag, which changes how
 * ids and versions are written on the wire.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using PELMEDEX.IceLib.Interactions.Internal;
using System.Threading;
using System.Linq;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Provides support for listing, launching, and monitoring processes,
    /// as well as manipulating individual process instances, actions, and tasks.
    /// It allows a client application to retrieve information about what
    /// processes are available and which processes are currently running.
    /// If available, it also allows a client application to receive notification
    /// of updates to the currently running processes.
    /// </summary>
    public class ProcessManager
    {
        #region Class members.

        /// <summary>
        /// Every trace call in the class goes through this property, which returns the
        /// ProcessAutomation topic on each access instead of storing it in a field.
        /// </summary>
        private static TopicTracer _TTInternal
        {
            get { return TraceTopics.ProcessAutomation; }
        }

        /// <summary>
        /// Identifies this manager in trace output; it is written into the status and exception
        /// lines of most public and async methods.
        /// </summary>
        private readonly PELMEDEX.IceLib.Internal.InstanceId _InstanceId = new PELMEDEX.IceLib.Internal.InstanceId();
        /// <summary>
        /// Lock used by GetCurrentStateOfProcessAutomationServerImpl around its reads and writes of
        /// _ServerState, so the check-then-store after a server reply happens as one step.
        /// </summary>
        private readonly object _StateSyncRoot = new object();

        private readonly Session _Session;
        /// <summary>
        /// Raw session id captured once in the constructor; the server state query treats a cached
        /// _ServerState as current only while this equals the session's present RawSessionId.
        /// </summary>
        private uint _SessionId;
        /// <summary>
        /// Opening marker that SubstituteAnyDateValues searches for; the text between it and
        /// _DateTimeSuffix is parsed as an ISO timestamp in one of the _IsoDateTimeFormatDefaults
        /// formats.
        /// </summary>
        private readonly string _DateTimePrefix = "%%DATETIME:";
        /// <summary>
        /// Closing marker; its length is added when cutting the tail after a replaced timestamp, so
        /// both markers are removed along with the timestamp.
        /// </summary>
        private readonly string _DateTimeSuffix = "%%";
        /// <summary>
        /// Launchable definitions keyed by definition Id, compared case-insensitively. The
        /// dictionary object itself is the lock. HandleLaunchableProcessesChanged replaces the
        /// instance under that lock, while the list and watch methods clear and refill it in place.
        /// </summary>
        private Dictionary<string, ProcessDefinition> _CachedProcessDefinitions = new Dictionary<string, ProcessDefinition>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Last known server state. A notification or a server query writes it, and any value other
        /// than Running makes the notification handler clear the definition and instance caches.
        /// </summary>
        private ProcessAutomationServerState _ServerState;

        /// <summary>
        /// Issues task ids and runs the PerformTask/Completed callback pair for every async method
        /// here; a Completed callback reads Exception, Cancelled and UserState from the state
        /// object.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncProcessManagerState> _AsyncTaskTracker;

        /// <summary>
        /// Raised by HandleProcessAutomationServerStateChange after the caches have been cleared
        /// for a non-running state.
        /// </summary>
        internal EventHandler<ProcessAutomationServerStateEventArgs> ProcessAutomationServerStateChanged;
        /// <summary>
        /// Raised by RaiseProcessCountsUpdated when a process instance notification carries a
        /// non-empty counts tail.
        /// </summary>
        internal EventHandler<ProcessCountsEventArgs> ProcessCountsUpdated;

        /// <summary>
        /// Process instance caches keyed by instance id, case-insensitive. GetOrCreate hands out
        /// the same cache object for the same id, so every notification about one instance merges
        /// into a single cache. The whole collection is cleared when the server leaves Running.
        /// </summary>
        private readonly ManagedWeakReferenceCache<string, ProcessInstanceCache>
            _ProcessInstanceCaches = new ManagedWeakReferenceCache<string, ProcessInstanceCache>(
                ManagedWeakReferenceCacheContainer.Dictionary, (IEqualityComparer<string>)StringComparer.InvariantCultureIgnoreCase, TraceTopics.ProcessAutomation);

        /// <summary>
        /// Work item interaction caches keyed by interaction wire id; the work item notification
        /// handler only looks entries up and never creates one.
        /// </summary>
        private readonly ManagedWeakReferenceCache<uint, WorkItemInteractionCache>
            _WorkItemInteractionCaches = new ManagedWeakReferenceCache<uint, WorkItemInteractionCache>(TraceTopics.ProcessAutomation);

        /// <summary>
        /// Registered ProcessMonitorCache watches. Every add, search and iteration locks on this
        /// object, and notifications are matched to watches by their FilterId.
        /// </summary>
        private readonly ManagedWeakReferenceCache<ProcessMonitorCache>
            _ProcessWatches = new ManagedWeakReferenceCache<ProcessMonitorCache>(TraceTopics.ProcessAutomation);

        /// <summary>
        /// Registered with InteractionsManager for InteractionType.WorkItem in the constructor.
        /// </summary>
        private readonly WorkItemsInteractionProvider _InteractionProvider;
        /// <summary>
        /// Built in the constructor after the message handlers are registered, and given this
        /// manager.
        /// </summary>
        private readonly ProcessDefinitionListCache _ProcessDefinitionListCache;

        /// <summary>
        /// Static map from Session to its ProcessManager, used by GetInstance so that repeated
        /// calls for one session share a manager while it stays cached.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, ProcessManager>
            _ProcessManagerCache = new ManagedWeakReferenceCache<Session, ProcessManager>(
                TraceTopics.ProcessAutomation);

        /// <summary>
        /// Session manager version at or above which numeric process instance ids are 64-bit on the
        /// wire. Below it they are unsigned 32-bit, both when writing cancel requests and when
        /// reading instance notifications.
        /// </summary>
        private static readonly System.Version SM_VERSION_THAT_USES_INT64_NUMERIC_IDS = new System.Version(5, 0, 0, 0);

        /// <summary>
        /// Outcome of one entry in a cancel request, in the order the server replied. Success is
        /// true only for a reply code of 0, and ErrorString is filled only for negative codes. The
        /// setters are internal so only this assembly builds results.
        /// </summary>
        public class CancelResults
        {
            private bool _Success;
            public bool Success
            {
                get { return _Success; }
                internal set { _Success = value; }
            }

            private string _ErrorString;
            public string ErrorString
            {
                get { return _ErrorString; }
                internal set { _ErrorString = value; }
            }
        }

        /// <summary>
        /// Carries the inputs and the outputs of one async operation between the calling thread,
        /// the PerformTask callback and the Completed callback. Each constructor fills only the
        /// fields of one operation kind and leaves the rest at their defaults, so each callback
        /// pair must read the fields its own constructor set.
        /// </summary>
        private class AsyncProcessManagerState : AsyncTaskState
        {
            /// <summary>
            /// Set only by the user-id constructor that takes the launchable-processes callback
            /// type; overload resolution on the callback's delegate type picks between that
            /// constructor and the watch one.
            /// </summary>
            public readonly EventHandler<AsyncGetLaunchableProcessesCompletedEventArgs> _GetCompletedCallback;
            public readonly EventHandler<AsyncCompletedEventArgs> _WatchCompletedCallback;
            public readonly EventHandler<AsyncCompletedEventArgs<ProcessInstance>> _LaunchCompletedCallback;
            public readonly EventHandler<AsyncCompletedEventArgs<ReadOnlyCollection<CancelResults>>> _CancelCompletedCallback;
            public readonly EventHandler<AsyncCompletedEventArgs<bool>> _CheckForRunningProcessCallback;
            public readonly EventHandler<AsyncCompletedEventArgs<ProcessAutomationServerState>> _GetCurrentStateOfProcessAutomationServerCallback;
            public readonly ProcessLaunchParameters _LaunchParameters;
            public readonly string _ProcessDefinitionId;
            /// <summary>
            /// Input for the obsolete id-based cancel; stored by reference, so changes the caller
            /// makes before the task runs are what gets sent.
            /// </summary>
            public readonly ICollection<long> _NumericIds;
            /// <summary>
            /// Input for the cancel-data overload; enumerated again by CancelRunningProcessesImpl
            /// when the task runs.
            /// </summary>
            public readonly IEnumerable<ProcessInstanceCancelData> _cancelData;
            public readonly ICollection<string> _CancelReasons;
            /// <summary>
            /// Result written by GetLaunchableProcessesAsyncPerformTask and read by
            /// GetLaunchableProcessesAsyncCompleted; it stays null if the request threw.
            /// </summary>
            public ReadOnlyCollection<ProcessDefinition> _ProcessDefinitions;
            /// <summary>
            /// Launched instance written by LaunchProcessAsyncPerformTask; stays null if the launch
            /// threw or the reply held no instances.
            /// </summary>
            public ProcessInstance _ProcessInstance;
            /// <summary>
            /// Cancel results written by either cancel PerformTask; stays null if the request
            /// threw.
            /// </summary>
            public ReadOnlyCollection<CancelResults> _CancelResults;
            public bool _CheckForRunningProcessResult;
            public ProcessAutomationServerState _GetCurrentStateOfProcessAutomationServerResult;
            /// <summary>
            /// Initialized to an empty string and overwritten by the two user-id constructors; the
            /// other constructors leave it empty.
            /// </summary>
            public readonly string _UserId = string.Empty;

            /// <summary>
            /// Used by the start and stop watch requests, whose Completed callbacks read
            /// _WatchCompletedCallback.
            /// </summary>
            public AsyncProcessManagerState(string userId, long taskId,
                                            EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _UserId = userId;
                _WatchCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by GetLaunchableProcessesAsync; the user id is taken from the session when the
            /// request is queued.
            /// </summary>
            public AsyncProcessManagerState(string userId, long taskId,
                                            EventHandler<AsyncGetLaunchableProcessesCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _UserId = userId;
                _GetCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by both launch-by-definition and launch-by-name, which differ only in which
            /// field of the parameters they set first.
            /// </summary>
            public AsyncProcessManagerState(ProcessLaunchParameters launchParameters, long taskId,
                                            EventHandler<AsyncCompletedEventArgs<ProcessInstance>> completedCallback, object userState)
                : base(taskId, userState)
            {
                _LaunchParameters = launchParameters;
                _LaunchCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by the obsolete cancel; the two collections pair up by index, which
            /// VerifyCancelParams has already checked.
            /// </summary>
            public AsyncProcessManagerState(ICollection<long> numericIds, ICollection<string> cancelReasons, long taskId,
                                            EventHandler<AsyncCompletedEventArgs<ReadOnlyCollection<CancelResults>>> completedCallback, object userState)
                : base(taskId, userState)
            {
                _NumericIds = numericIds;
                _CancelReasons = cancelReasons;
                _CancelCompletedCallback = completedCallback;
            }

            public AsyncProcessManagerState(IEnumerable<ProcessInstanceCancelData> cancelData, long taskId,
                                            EventHandler<AsyncCompletedEventArgs<ReadOnlyCollection<CancelResults>>> completedCallback, object userState)
                : base(taskId, userState)
            {
                _cancelData = cancelData;
                _CancelCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by CheckForRunningProcessAsync; the string here is a definition id, not a user
            /// id, and the callback type selects this overload.
            /// </summary>
            public AsyncProcessManagerState(string processDefinitionId, long taskId,
                                            EventHandler<AsyncCompletedEventArgs<bool>> completedCallback, object userState)
                : base(taskId, userState)
            {
                _ProcessDefinitionId = processDefinitionId;
                _CheckForRunningProcessCallback = completedCallback;
            }

            /// <summary>
            /// Used for the server state query, which needs no input apart from the callback.
            /// </summary>
            public AsyncProcessManagerState(long taskId,
                                            EventHandler<AsyncCompletedEventArgs<ProcessAutomationServerState>> completedCallback, object userState)
                : base(taskId, userState)
            {
                _GetCurrentStateOfProcessAutomationServerCallback = completedCallback;
            }
        }

        /// <summary>
        /// Accepted timestamp layouts: compact and extended ISO 8601, each with a literal T and a
        /// trailing Z. DateTime.ParseExact takes the array and accepts a string that matches either
        /// entry.
        /// </summary>
        internal static readonly string[] _IsoDateTimeFormatDefaults =
            new[] { "yyyyMMdd'T'HHmmssZ", "yyyy-MM-dd'T'HH:mm:ssZ" };

        #endregion

        #region Construction/Destruction.

        /// <summary>
        /// Private; instances come only from GetInstance. The order matters: the async tracker and
        /// the work item provider exist before any handler can fire, and the handlers are
        /// registered before the definition list cache and the PAS flag are set up. Any exception
        /// is traced and rethrown, so no half-built manager is returned.
        /// </summary>
        private ProcessManager(Session session)
        {
            using (TraceContext.SessionIdFromSession(session))
            using (_TTInternal.scope())
            {
                try
                {
                    _Session = session;
                    // Snapshot used later by the server state query to tell whether a cached state
                    // belongs to this session id.
                    _SessionId = session.RawSessionId;

                    // process asynchronous requests
                    _AsyncTaskTracker = new AsyncTaskTracker<AsyncProcessManagerState>(_Session);

                    // Hooks this manager's provider into the session's InteractionsManager so work
                    // item interactions are handed to it.
                    InteractionsManager interactionsManager = InteractionsManager.GetInstance(_Session);
                    _InteractionProvider = new WorkItemsInteractionProvider(interactionsManager);
                    interactionsManager.RegisterInteractionProvider(InteractionType.WorkItem, _InteractionProvider);
                    _TTInternal.status("InstanceId={}", InstanceId);

                    // register event handlers so we can handle events the server sends
                    RegisterEventHandlers();

                    // Created after RegisterEventHandlers, so the definition list cache exists
                    // before the constructor returns, but a notification handled during
                    // registration would run before it is assigned.
                    _ProcessDefinitionListCache = new ProcessDefinitionListCache(this);

                    // default to false because we don't know yet what PAS version the connected server is
                    _UsingPASv2 = false;

                    // Reruns QueryPASVersion every time the session reaches Up, which covers a
                    // session that was reconnecting when this manager was created.
                    _Session.RegisterInternalConnectionStateChangedHandler(SessionInternalConnectionStateChanged);

                    // GWI-66666 - PASv2 - version attribute does not work
                    // Get the PAS version when we create the ProcessManager - we may not get this if the session is in a re-connecting state.
                    if (session.ConnectionState == ConnectionState.Up)
                        QueryPASVersion();
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    // Rethrow the exception.
                    throw;
                }
            }
        }

        /// <summary>
        /// Ignores every connection state except Up; intermediate states leave _UsingPASv2
        /// unchanged.
        /// </summary>
        private void SessionInternalConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            if (e.State != ConnectionState.Up)
                return;

            QueryPASVersion();
        }

        /// <summary>
        /// Sends nothing to the server and always sets the flag to true. Once the session has been
        /// Up, launch versions are written with four components and cancel ids keep their hyphens.
        /// </summary>
        private void QueryPASVersion()
        {   //PAS v3 requires SM v5.0.0.0+, which requires CIC 2015 R2/3.0 which is the minimum supported by IceLib
            _UsingPASv2 = true;
        }

        internal ProcessDefinitionListCache ProcessDefinitionListCache
        {
            get { return _ProcessDefinitionListCache; }
        }

        #endregion

        #region Public properties.

        /// <summary>
        /// GetInstance returns a ProcessManager for the provided session
        /// </summary>
        /// <param name="session">The session from which to retrieve the ProcessManager.</param>
        /// <returns>The ProcessManager corresponding to the session.</returns>
        public static ProcessManager GetInstance(Session session)
        {
            // GetOrCreate runs the factory only when no manager is cached for this session;
            // otherwise it returns the existing one, so handlers are not registered twice for a
            // cached session.
            return _ProcessManagerCache.GetOrCreate(session, () => new ProcessManager(session));
        }

        /// <summary>
        /// Gets the Session object that was passed into the constructor.
        /// </summary>
        /// <returns>The Session object that was passed into the constructor.</returns>
        public Session Session
        {
            get
            {
                return _Session;
            }
        }

        internal InstanceId InstanceId
        {
            get
            {
                return _InstanceId;
            }
        }

        /// <summary>
        /// False from construction until the session is first seen Up; read by LaunchProcessImpl
        /// and CancelRunningProcessesImpl to pick the wire format.
        /// </summary>
        private bool _UsingPASv2;
        /// <summary>
        /// True if client is interacting with PAS v2
        /// This is true for CIC 4.0 ER3+ and not for previous versions.
        /// </summary>
        public bool IsPASv2
        {
            get
            {
                return _UsingPASv2;
            }
        }

        /// <summary>
        /// Returns the last stored value without contacting the server; use
        /// GetCurrentStateOfProcessAutomationServer to fetch it when unknown.
        /// </summary>
        internal ProcessAutomationServerState ProcessAutomationServerState
        {
            get { return _ServerState; }
        }

        /// <summary>
        /// Retrieves a list of launchable process definitions.  This list does not 
        /// update in real-time.
        /// </summary>
        /// <remarks>
        /// Launchable process definitions are only those processes that the currently
        /// logged in user has the ability to launch from either the client or from the
        /// administrative web interface.
        /// </remarks>
        public ReadOnlyCollection<ProcessDefinition> LaunchableProcesses
        {
            // Copies the cached values into a new list under the cache lock, so later cache
            // updates do not change the returned collection. It is empty until
            // GetLaunchableProcesses or a change notification has filled the cache, and it is
            // cleared again by a watch start or stop or a non-running server state.
            get
            {
                List<ProcessDefinition> newList;
                lock (_CachedProcessDefinitions)
                {
                    newList = new List<ProcessDefinition>(_CachedProcessDefinitions.Values);
                }

                return newList.AsReadOnly();
            }
        }

        #endregion

        #region Event related items.

        /// <summary>
        /// Event is raised when there is a change to the processes that are able to be launched.
        /// </summary>
        public event EventHandler<LaunchableProcessesEventArgs> LaunchableProcessesChanged;

        #endregion

        #region Event registration methods.

        /// <summary>
        /// Binds each notification id to one of five handler methods, each of which dispatches
        /// again on EventID. Exceptions are traced and not rethrown, so the constructor goes on
        /// even if a registration fails part way through.
        /// </summary>
        private void RegisterEventHandlers()
        {
            using (_TTInternal.scope())
            {
                try
                {
                    _TTInternal.status("InstanceId={}", InstanceId);

                    // general process automation notifications
                    EventHandler<MessageReceivedEventArgs> processAutomationHandler = HandleProcessAutomationNotification;
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_NOTIFY_PROCESS_AUTOMATION,
                                                    processAutomationHandler);
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_NOTIFY_WORK_ITEM_INTERACTION_SHOW_PAGE, processAutomationHandler);
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_NOTIFY_WORK_ITEM_INTERACTION_CLOSE_PAGE, processAutomationHandler);
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_NOTIFY_PROCESS_AUTOMATION_SERVER_STATE_CHANGE,
                        processAutomationHandler);

                    // handle messages sent when working with process instance notifications
                    EventHandler<MessageReceivedEventArgs> processInstanceHandler = HandleProcessInstanceNotification;
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_INSTANCE_EXISTING_ITEMS_NOTIFICATION,
                        processInstanceHandler);
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_PROCESS_INSTANCE_EXISTING_ITEMS_NOTIFICATION, processInstanceHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_INSTANCE_UPDATE_NOTIFICATION,
                                                    processInstanceHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.PA_PROCESS_INSTANCE_DELETE_NOTIFICATION,
                                                    processInstanceHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.PA_MONITOR_ERROR, processInstanceHandler);

                    // handle messages sent when working with process task notifications
                    EventHandler<MessageReceivedEventArgs> processTaskHandler = HandleProcessTaskNotification;
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION,
                        processTaskHandler);
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION, processTaskHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_TASK_UPDATE_NOTIFICATION,
                                                    processTaskHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_TASK_DELETE_NOTIFICATION,
                                                    processTaskHandler);

                    // handle messages sent when working with process action notifications
                    EventHandler<MessageReceivedEventArgs> processActionHandler = HandleProcessActionNotification;
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION,
                        processActionHandler);
                    _Session.RegisterMessageHandler(
                        (uint)NotificationMessage.IPA_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION, processActionHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_ACTION_UPDATE_NOTIFICATION,
                                                    processActionHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_ACTION_DELETE_NOTIFICATION,
                                                    processActionHandler);

                    // handle messages sent when working with process data notifications
                    EventHandler<MessageReceivedEventArgs> processDataHandler = HandleProcessDataNotification;
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_DATA_DEFINITION_NOTIFICATION,
                                                    processDataHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_INITIAL_PROCESS_DATA_NOTIFICATION,
                                                    processDataHandler);
                    _Session.RegisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_DATA_NOTIFICATION,
                                                    processDataHandler);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                }
            }
        }

        /// <summary>
        /// Removes handlers for the ids listed below, building new delegates over the same instance
        /// methods; .NET delegates over the same method and target compare equal. Exceptions are
        /// traced and swallowed, as in registration.
        /// </summary>
        private void DeregisterEventHandlers()
        {
            using (_TTInternal.scope())
            {
                try
                {
                    _TTInternal.status("InstanceId={}", InstanceId);

                    EventHandler<MessageReceivedEventArgs> processAutomationHandler = HandleProcessAutomationNotification;
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_NOTIFY_PROCESS_AUTOMATION,
                                                      processAutomationHandler);
                    _Session.DeregisterMessageHandler(
                        (uint)NotificationMessage.IPA_NOTIFY_WORK_ITEM_INTERACTION_SHOW_PAGE, processAutomationHandler);
                    _Session.DeregisterMessageHandler(
                        (uint)NotificationMessage.IPA_NOTIFY_WORK_ITEM_INTERACTION_CLOSE_PAGE, processAutomationHandler);
                    _Session.DeregisterMessageHandler(
                        (uint)NotificationMessage.IPA_NOTIFY_PROCESS_AUTOMATION_SERVER_STATE_CHANGE,
                        processAutomationHandler);

                    EventHandler<MessageReceivedEventArgs> processInstanceHandler = HandleProcessInstanceNotification;
                    _Session.DeregisterMessageHandler(
                        (uint)NotificationMessage.IPA_PROCESS_INSTANCE_EXISTING_ITEMS_NOTIFICATION,
                        processInstanceHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_INSTANCE_UPDATE_NOTIFICATION,
                                              processInstanceHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.PA_PROCESS_INSTANCE_DELETE_NOTIFICATION,
                                              processInstanceHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.PA_MONITOR_ERROR, processInstanceHandler);

                    EventHandler<MessageReceivedEventArgs> processTaskHandler = HandleProcessTaskNotification;
                    _Session.DeregisterMessageHandler(
                        (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION, processTaskHandler);
                    _Session.DeregisterMessageHandler(
                        (uint)NotificationMessage.IPA_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION, processTaskHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_TASK_UPDATE_NOTIFICATION,
                                              processTaskHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_TASK_DELETE_NOTIFICATION,
                                              processTaskHandler);

                    EventHandler<MessageReceivedEventArgs> processActionHandler = HandleProcessActionNotification;
                    _Session.DeregisterMessageHandler(
                        (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION,
                        processActionHandler);
                    _Session.DeregisterMessageHandler(
                        (uint)NotificationMessage.IPA_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION, processActionHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_ACTION_UPDATE_NOTIFICATION,
                                              processActionHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_ACTION_DELETE_NOTIFICATION,
                                              processActionHandler);

                    EventHandler<MessageReceivedEventArgs> processDataHandler = HandleProcessDataNotification;
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_DATA_DEFINITION_NOTIFICATION,
                                              processDataHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_INITIAL_PROCESS_DATA_NOTIFICATION,
                                              processDataHandler);
                    _Session.DeregisterMessageHandler((uint)NotificationMessage.IPA_PROCESS_DATA_NOTIFICATION,
                                              processDataHandler);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                }
            }
        }

        #endregion

        #region Event handling methods.

        // This is the message handler for work item notifications
        private void HandleProcessAutomationNotification(object sender,
                                                         MessageReceivedEventArgs e)
        {
            // Handles two families of ids. The two process automation ids are dispatched before
            // any payload is read. The page show and close ids start with a UInt32 interaction
            // wire id, which selects an existing WorkItemInteractionCache; a notification for an
            // interaction with no cache is only traced. Exceptions are traced and rethrown.
            try
            {
                uint interactionId;
                using (TraceContext.SessionIdFromSession(_Session))
                {
                    _TTInternal.note("Invoked.");
                    // This first switch returns for the two ids it handles, so the interaction id
                    // is read only for the remaining ids.
                    switch (e.Message.EventID)
                    {
                        case (uint)NotificationMessage.IPA_NOTIFY_PROCESS_AUTOMATION:
                            HandleProcessAutomationServerStateChange(e.Message);
                            return;
                        case (uint)NotificationMessage.IPA_NOTIFY_PROCESS_AUTOMATION_SERVER_STATE_CHANGE:
                            HandleLaunchableProcessesChanged(e.Message);
                            return;
                    }
                }

                // The wire id is the first payload field of a page notification; reading it moves
                // the reader past it, so the cache handlers below read the rest of the payload.
                interactionId = e.Message.Payload.Reader.ReadUInt32();

                using (TraceContext.InteractionId.create(interactionId))
                {
                    _TTInternal.note("Invoked.");

                    // Find the interaction and pass the notification on to it
                    WorkItemInteractionCache interactionCacheToUse =
                        GetWorkItemInteractionCache(interactionId, false);

                    if (interactionCacheToUse != null)
                    {
                        _TTInternal.note("event id={}", e.Message.EventID);
                        switch ((NotificationMessage)e.Message.EventID)
                        {
                            case NotificationMessage.IPA_NOTIFY_WORK_ITEM_INTERACTION_SHOW_PAGE:
                                interactionCacheToUse.HandleWorkItemInteractionShowPage(e.Message);
                                break;
                            case NotificationMessage.IPA_NOTIFY_WORK_ITEM_INTERACTION_CLOSE_PAGE:
                                interactionCacheToUse.HandleWorkItemInteractionClosePage(e.Message);
                                break;
                            // Any other id that reaches this point, for example one registered for
                            // this handler but not listed above, is only logged.
                            default:
                                _TTInternal.warning("Unknown message received EventID={}", e.Message.EventID);
                                break;
                        }
                    }
                    else
                    {
                        _TTInternal.note("work item interaction not found.");
                    }
                }
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex);
                throw;
            }
        }

        #endregion

        #region Process Instance Cancel

        /// <summary>
        /// Request layout: Int32 count, then for each entry an id (Int64 or UInt32 by session
        /// manager version) followed by its reason string. Reply layout: UInt32 count, then for
        /// each entry an Int32 code and, only when the code is negative, an error string. For
        /// example, a reply with count 2 and codes 0 and -3 with "busy" gives Success true with "",
        /// then Success false with "busy".
        /// </summary>
        private ReadOnlyCollection<CancelResults> CancelProcessInstancesImpl(IEnumerable<long> numericIds, IEnumerable<string> cancelReasons)
        {
            // Check the session to see if we're connected.
            _Session.CheckSession();

            // Create a message.
            Message cancelMessage = _Session.CreateMessage((uint)Request.IPA_CANCEL_PROCESS_INSTANCES);

            // Both sequences are copied once into lists so they can be indexed together; the
            // pairing relies on the equal counts that VerifyCancelParams checks.
            List<long> idList = new List<long>(numericIds);
            List<string> reasonList = new List<string>(cancelReasons);
            cancelMessage.Payload.Writer.Write(idList.Count);

            for (int i = 0; i < idList.Count; i++)
            {
                // The id width is chosen per entry from the session manager version. On older
                // servers Convert.ToUInt32 throws OverflowException for ids above uint.MaxValue.
                if (_Session.SessionManagerVersion >= SM_VERSION_THAT_USES_INT64_NUMERIC_IDS)
                    cancelMessage.Payload.Writer.Write(idList[i]);
                else
                    cancelMessage.Payload.Writer.Write(Convert.ToUInt32(idList[i]));
                cancelMessage.Payload.Writer.Write(reasonList[i]);
            }

            // send the message and get the reply.
            Message messageReply = _Session.SendMessageAndThrowIfError(cancelMessage);

            // A count of zero returns an empty collection without reading anything more from the
            // reply.
            int list_count = (int)messageReply.Payload.Reader.ReadUInt32();
            if (list_count <= 0)
                return new List<CancelResults>().AsReadOnly();

            List<CancelResults> resultList = new List<CancelResults>(list_count);
            for (int i = 0; i < list_count; i++)
            {
                int code = messageReply.Payload.Reader.ReadInt32();
                string error;
                // Only negative codes carry an error string; a positive code yields Success false
                // with an empty ErrorString.
                if (code < 0)
                    error = messageReply.Payload.Reader.ReadString();
                else
                    error = string.Empty;

                resultList.Add(new CancelResults { Success = code == 0, ErrorString = error });
            }

            return resultList.AsReadOnly();
        }

        /// <summary>
        /// Throws unless both collections are non-null, ids is non-empty, the counts are equal, no
        /// id is negative and no reason is null; empty reason strings are accepted. The null-reason
        /// exception names the position, so a null third reason reports "cancelReasons 2".
        /// </summary>
        private static void VerifyCancelParams(ICollection<long> numericIds,
                                               ICollection<string> cancelReasons)
        {
            if (numericIds == null) throw new ArgumentNullException("numericIds");
            if (cancelReasons == null) throw new ArgumentNullException("cancelReasons");

            if (numericIds.Count == 0) throw new ArgumentOutOfRangeException("numericIds");
            if (numericIds.Count != cancelReasons.Count) throw new ArgumentOutOfRangeException("cancelReasons");

            foreach (long id in numericIds)
            {
                if (id < 0) throw new ArgumentOutOfRangeException("numericIds");
            }

            int i = 0;
            foreach (string reason in cancelReasons)
            {
                if (reason == null)
                {
                    throw new ArgumentNullException(string.Format("cancelReasons {0}", i));
                }
                i++;
            }
        }

        /// <summary>
        /// Requires a non-null, non-empty sequence with no null items. The sequence is enumerated
        /// here and again by CancelRunningProcessesImpl, so it must give the same items on every
        /// enumeration.
        /// </summary>
        private static void VerifyCancelParameters(IEnumerable<ProcessInstanceCancelData> cancelData)
        {
            if (cancelData == null) throw new ArgumentNullException("cancelData");
            if (!cancelData.Any()) throw new ArgumentException("cancelData");
            foreach (ProcessInstanceCancelData item in cancelData)
            {
                if (item == null) throw new ArgumentNullException("cancelData");
            }
        }

        /// <summary>
        /// Used only for tracing. It substitutes empty collections for nulls, so it can run before
        /// validation. For ids {7, 9} and reasons {"a", "b"} it yields "IDs (2): 7 9 Reasons (2):
        /// 'a' 'b' ".
        /// </summary>
        private static string CancelParamsToString(ICollection<long> numericIds,
                                                    ICollection<string> cancelReasons)
        {
            ICollection<long> ids = numericIds ?? new Collection<long>();
            ICollection<string> reasons = cancelReasons ?? new Collection<string>();

            StringBuilder sb = new StringBuilder();
            sb.Append("IDs (");
            sb.Append(ids.Count);
            sb.Append("): ");
            foreach (long id in ids)
            {
                sb.Append(id);
                sb.Append(" ");
            }

            sb.Append("Reasons (");
            sb.Append(reasons.Count);
            sb.Append("): ");
            foreach (string reason in reasons)
            {
                sb.Append("'");
                sb.Append(reason);
                sb.Append("' ");
            }

            return sb.ToString();
        }

        // This method is only supported in a PA 1.0 server environment; use the PA 2.0 overload instead to support both PA 1.0 and PA 2.0.
        /// <summary>
        /// Synchronously cancels the specified process instances.
        /// </summary>
        /// <param name="numericIds">A list of numeric ids pointing to the process instances to kill.</param>
        /// <param name="cancelReasons">A list of reason's why the process instances should be killed. This parameter corresponds index for index with the numericId parameter.</param>
        /// <returns>A ReadOnlyCollection of CancelResults, one for each numericId provided; this collection corresponds index for index with the numericIds parameter.</returns>
        [Obsolete("This method has been deprecated, use the overload that uses an IEnumerable<ProcessInstanceCancelData> instead.")]
        public ReadOnlyCollection<CancelResults> CancelProcessInstances(
            ICollection<long> numericIds, ICollection<string> cancelReasons)
        {
            // Traces the raw arguments before validating them, so even rejected input appears in
            // the trace. Validation errors and server errors are both traced and rethrown to the
            // caller.
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                ReadOnlyCollection<CancelResults> res;
                _TTInternal.status("InstanceId={}, {}", _InstanceId, CancelParamsToString(numericIds, cancelReasons));
                try
                {
                    VerifyCancelParams(numericIds, cancelReasons);
                    res = CancelProcessInstancesImpl(numericIds, cancelReasons);
                    return res;
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // This method is only supported in a PA 1.0 server environment; use the PA 2.0 overload instead to support both PA 1.0 and PA 2.0.
        /// <summary>
        /// Queues up an asynchronous request to cancel the specified process instances. When the server acknoledges or the request fails, the callback is invoked.
        /// </summary>
        /// <param name="numericIds">A list of numeric ids pointing to the process instances to kill.</param>
        /// <param name="cancelReasons">A list of reason's why the process instances should be killed. This parameter corresponds index for index with the numericId parameter.</param>
        /// <param name="completedCallback">The callback to invoke when the server responds.</param>
        /// <param name="userState">User state.</param>
        [Obsolete("This method has been deprecated, use the overload that uses an IEnumerable<ProcessInstanceCancelData> instead.")]
        public void CancelProcessInstancesAsync(ICollection<long> numericIds,
                                                ICollection<string> cancelReasons,
                                                EventHandler<AsyncCompletedEventArgs<ReadOnlyCollection<CancelResults>>>
                                                    completedCallback, object userState)
        {
            // The task id is created first so every trace line, including the validation trace,
            // carries it. Validation runs on the calling thread, so bad arguments throw here
            // instead of reaching the callback.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                _TTInternal.status("InstanceId={}, {}", _InstanceId, CancelParamsToString(numericIds, cancelReasons));
                try
                {
                    VerifyCancelParams(numericIds, cancelReasons);

                    var asyncState = new AsyncProcessManagerState(
                        numericIds,
                        cancelReasons,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(asyncState,
                        CancelProcessInstancesAsyncPerformTask,
                        CancelProcessInstancesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the tracker's schedule and stores the results on the state. An exception is
        /// traced and rethrown, and the Completed callback reads the outcome from the state's
        /// Exception and Cancelled.
        /// </summary>
        private void CancelProcessInstancesAsyncPerformTask(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (_TTInternal.scope())
            {
                _TTInternal.note("InstanceId={}, {}", _InstanceId, CancelParamsToString(asyncState._NumericIds, asyncState._CancelReasons));
                try
                {
                    asyncState._CancelResults = CancelProcessInstancesImpl(asyncState._NumericIds, asyncState._CancelReasons);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike the other Completed callbacks, this one calls the handler directly. An exception
        /// from the caller's handler is traced and rethrown, and a null handler is only traced. The
        /// results are null when the request threw.
        /// </summary>
        private void CancelProcessInstancesAsyncCompleted(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                _TTInternal.note("InstanceId={}", _InstanceId);
                var cancelEvent = asyncState._CancelCompletedCallback;
                if (cancelEvent != null)
                {
                    try
                    {
                        var args = new AsyncCompletedEventArgs<ReadOnlyCollection<CancelResults>>(
                            asyncState._CancelResults, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                        _TTInternal.verbose("Calling event handler");
                        cancelEvent(this, args);
                    }
                    catch (Exception ex)
                    {
                        _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    _TTInternal.verbose("Event handler not set by the client");
                }
            }
        }

        /// <summary>
        /// Synchronously cancels the specified process instances.
        /// </summary>
        /// <param name="cancelData">A collection of ProcessInstanceCancelData, which identifies the process instances to cancel and includes a reason for the cancel.</param>
        /// <returns>A ReadOnlyCollection of CancelResults, one for each ProcessInstanceCancelData provided; this collection corresponds index for index with the cancelData parameter.</returns>
        public ReadOnlyCollection<CancelResults> CancelProcessInstances(IEnumerable<ProcessInstanceCancelData> cancelData)
        {
            // format_collection is called only when status tracing is enabled, so the cancel list
            // is not formatted otherwise.
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                ReadOnlyCollection<CancelResults> res;
                if (_TTInternal.should_trace(I3Trace.TraceLevel_Status))
                {
                    _TTInternal.status("InstanceId={}, {}.", _InstanceId, I3Trace.format_collection(cancelData));
                }
                try
                {
                    VerifyCancelParameters(cancelData);
                    res = CancelRunningProcessesImpl(cancelData);
                    return res;
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues up an asynchronous request to cancel the specified process instances. When the server acknoledges or the request fails, the callback is invoked.
        /// </summary>
        /// <param name="cancelData">A collection of ProcessInstanceCancelData, which identifies the process instances to cancel and includes a reason for the cancel.</param>
        /// <param name="completedCallback">The callback to invoke when the server responds.</param>
        /// <param name="userState">User state.</param>
        public void CancelProcessInstancesAsync(IEnumerable<ProcessInstanceCancelData> cancelData, EventHandler<AsyncCompletedEventArgs<ReadOnlyCollection<CancelResults>>>completedCallback, object userState)
        {
            // Validation happens before queuing, so an empty or null cancelData throws on the
            // calling thread and no callback fires.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                if (_TTInternal.should_trace(I3Trace.TraceLevel_Status))
                {
                    _TTInternal.status("InstanceId={}, {}.", _InstanceId, I3Trace.format_collection(cancelData));
                }
                try
                {
                    VerifyCancelParameters(cancelData);

                    var asyncState = new AsyncProcessManagerState(cancelData, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, CancelRunningProcessAsyncPerformTask, CancelRunningProcessAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Calls the same Impl as the synchronous overload; the cancel data is enumerated only now,
        /// when the task runs.
        /// </summary>
        private void CancelRunningProcessAsyncPerformTask(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (_TTInternal.scope())
            {
                if (_TTInternal.should_trace(I3Trace.TraceLevel_Status))
                {
                    _TTInternal.status("InstanceId={}, {}.", _InstanceId, I3Trace.format_collection(asyncState._cancelData));
                }
                try
                {
                    asyncState._CancelResults = CancelRunningProcessesImpl(asyncState._cancelData);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Results are null when the request threw; a handler exception is traced and rethrown.
        /// </summary>
        private void CancelRunningProcessAsyncCompleted(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                _TTInternal.note("InstanceId={}", _InstanceId);
                EventHandler<AsyncCompletedEventArgs<ReadOnlyCollection<CancelResults>>> cancelEvent = asyncState._CancelCompletedCallback;
                if (cancelEvent != null)
                {
                    try
                    {
                        var args =
                            new AsyncCompletedEventArgs<ReadOnlyCollection<CancelResults>>(
                                asyncState._CancelResults, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                        _TTInternal.verbose("Calling event handler");
                        cancelEvent(this, args);
                    }
                    catch (Exception ex)
                    {
                        _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    _TTInternal.verbose("Event handler not set by the client");
                }
            }
        }

        /// <summary>
        /// Writes an Int32 count from Count(), then for each item the instance id and the cancel
        /// reason. With PAS v2 the id is sent as given; otherwise hyphens are removed, so "ab-cd"
        /// is sent as "abcd". The reply is parsed like the id-based cancel: a UInt32 count, then an
        /// Int32 code per entry with an error string only for negative codes.
        /// </summary>
        private ReadOnlyCollection<CancelResults> CancelRunningProcessesImpl(IEnumerable<ProcessInstanceCancelData> cancelData)
        {
            try
            {
                Session.CheckSession();
                Message cancelProcessesMessage = Session.CreateMessage((uint)Request.IPA_CANCEL_RUNNING_PROCESS_REQUEST);

                cancelProcessesMessage.Payload.Writer.Write(cancelData.Count());

                foreach (ProcessInstanceCancelData cancelInfoItem in cancelData)
                {
                    // PA 2.0 represents these Id's as GUIDs, PA 1.0 did not use a canonical GUID representation and just stored a string
                    cancelProcessesMessage.Payload.Writer.Write(IsPASv2 ? cancelInfoItem.ProcessInstanceId : cancelInfoItem.ProcessInstanceId.Replace("-", string.Empty));
                    cancelProcessesMessage.Payload.Writer.Write(cancelInfoItem.CancelReason);
                }

                Message result = Session.SendMessageAndThrowIfError(cancelProcessesMessage);

                int list_count = (int)result.Payload.Reader.ReadUInt32();
                if (list_count <= 0)
                {
                    return new List<CancelResults>().AsReadOnly();
                }

                var resultList = new List<CancelResults>(list_count);
                for (int i = 0; i < list_count; i++)
                {
                    int code = result.Payload.Reader.ReadInt32();
                    string error;
                    if (code < 0)
                    {
                        error = result.Payload.Reader.ReadString();
                    }
                    else
                    {
                        error = string.Empty;
                    }

                    resultList.Add(new CancelResults { Success = code == 0, ErrorString = error });
                }
                return resultList.AsReadOnly();
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex, "While canceling processes");
                throw;
            }
        }

        #endregion

        #region Launch a process

        /// <summary>
        /// Wire values: Regular 1, Debug 2, None 0, and any other value also 0.
        /// </summary>
        internal static int ProcessLaunchModeToInteger(ProcessLaunchMode mode)
        {
            switch (mode)
            {
                case ProcessLaunchMode.Regular:
                    return 1;
                case ProcessLaunchMode.Debug:
                    return 2;
                case ProcessLaunchMode.None:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of ProcessLaunchModeToInteger; any value except 1 and 2 reads back as None.
        /// </summary>
        internal static ProcessLaunchMode IntegerToProcessLaunchMode(int mode)
        {
            switch (mode)
            {
                case 1:
                    return ProcessLaunchMode.Regular;
                case 2:
                    return ProcessLaunchMode.Debug;
                default:
                    return ProcessLaunchMode.None;
            }
        }

        /// <summary>
        /// Produces the string stored as an instance's launch mode: "1" or "2" for those values,
        /// and "0" for anything else, matching IntegerToProcessLaunchMode.
        /// </summary>
        internal static string IntegerToProcessLaunchModeString(int mode)
        {
            switch (mode)
            {
                case 1:
                    return mode.ToString();
                case 2:
                    return mode.ToString();
                default:
                    return "0";
            }
        }

        /// <summary>
        /// None and Fail both map to 1, so an unset option is sent as Fail; Queue maps to 2 and any
        /// other value to 0.
        /// </summary>
        internal static int PasOverloadedAtLaunchOptionToInteger(PasOverloadedAtLaunchOption pasLaunchModeOption)
        {
            switch (pasLaunchModeOption)
            {
                case PasOverloadedAtLaunchOption.None:
                case PasOverloadedAtLaunchOption.Fail:
                    return 1;
                case PasOverloadedAtLaunchOption.Queue:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Defaults usingPASv2 to false, so a version is written with two components.
        /// </summary>
        internal static void WriteLaunchParametersToMessage(Session session, Message msg, ProcessLaunchParameters launchParameters)
        {
            WriteLaunchParametersToMessage(session, msg, launchParameters, false);
        }

        internal static void WriteLaunchParametersToMessage(Session session, Message msg, ProcessLaunchParameters launchParameters, bool usingPASv2)
        {
            msg.Payload.Writer
                .Write(string.IsNullOrEmpty(launchParameters.ProcessDefinitionId) ? string.Empty : launchParameters.ProcessDefinitionId)
                .Write(string.IsNullOrEmpty(launchParameters.ProcessName) ? string.Empty : launchParameters.ProcessName)
                .Write(launchParameters.InputDocument == null ? string.Empty : launchParameters.InputDocument.InnerXml)
                .Write(launchParameters.AssociatedInteraction == null ? 0 : launchParameters.AssociatedInteraction.WireId)
                // PAS v2 added in PAS 5.0.0.0, which is coincidentally also when SM stopped experiencing the missing 4th minor version number issue
                .Write(launchParameters.Version == null ? string.Empty : launchParameters.Version.ToString(usingPASv2 ? 4 : 2))
                .Write(ProcessLaunchModeToInteger(launchParameters.ProcessLaunchMode))
                .Write(launchParameters.ProcessLaunchMode == ProcessLaunchMode.Debug);

            if (SessionManagerSupportsPasOverloadedAtLaunchOption(session.SessionManagerVersion))
            {
                msg.Payload.Writer.Write(PasOverloadedAtLaunchOptionToInteger(launchParameters.PasOverloadedAtlaunchOption));
            }
        }

        private static bool SessionManagerSupportsPasOverloadedAtLaunchOption(System.Version sessionManagerVersion)
        {
            var pasOverloadedAtLaunchRequiredVersion = new System.Version(4, 6, 0, 0);
            return sessionManagerVersion >= pasOverloadedAtLaunchRequiredVersion;
        }

        /// <summary>
        /// The launch reply uses the same layout as a process instance notification, so it is
        /// decoded with DecodeProcessInstanceNotification. That call also merges the instance into
        /// its ProcessInstanceCache and may raise ProcessCountsUpdated if counts follow. The first
        /// decoded instance is returned, or null when the reply holds none.
        /// </summary>
        private ProcessInstance LaunchProcessImpl(ProcessLaunchParameters launchParameters)
        {
            // Check the session to see if we're connected.
            _Session.CheckSession();

            // Create a message.
            Message launchMessage = _Session.CreateMessage((uint)Request.IPA_LAUNCH_PROCESS_REQUEST);

            WriteLaunchParametersToMessage(_Session, launchMessage, launchParameters, _UsingPASv2);

            Message result = _Session.SendMessageAndThrowIfError(launchMessage);
            List<ProcessInstance> instances;
            DecodeProcessInstanceNotification(this, result, true, false, out instances);

            // There should only be one instance, so return it.
            return (instances != null && instances.Count > 0) ? instances[0] : null;
        }

        /// <summary>
        /// Launches a process synchronously based on it's process definition.  This
        /// method will not return until the launch is complete or errors out.
        /// </summary>
        /// <param name="processDefinitionId">The definition id of the process to launch.</param>
        /// <param name="launchParameters">Additional parameters to be used while launching the process.</param>
        /// <returns>The newly launched process instance.</returns>
        internal ProcessInstance LaunchProcess(string processDefinitionId, ProcessLaunchParameters launchParameters)
        {
            // Rejects a null or empty definition id. It writes the id into the caller's
            // launchParameters, so reusing that object later carries this id along.
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                _TTInternal.status("InstanceId={}, definitionId={}", _InstanceId, processDefinitionId);
                try
                {
                    // Verify a valid process definition id was passed in.
                    if (string.IsNullOrEmpty(processDefinitionId))
                        throw new ArgumentException(@"processDefinitionId");
                    // Checked after the id, so an empty id throws ArgumentException even when the
                    // parameters are also null.
                    Guard.ArgumentNotNull(launchParameters, @"launchParameters");

                    // Store the process definition id.
                    launchParameters.ProcessDefinitionId = processDefinitionId;

                    ProcessInstance retVal = LaunchProcessImpl(launchParameters);
                    return retVal;
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Launches a process asynchronously from a process definition. When the server
        /// acknoledges or the request fails, the callback is invoked. Wait for the callback
        /// before using the instance to ensure the instance id has been set.
        /// </summary>
        /// <param name="processDefinitionId">The definition id of the the process to launch.</param>
        /// <param name="launchParameters">Additional parameters to be used while launching the process.</param>
        /// <param name="completedCallback">The callback to invoke when the server responds.</param>
        /// <param name="userState">User state.</param>
        internal void LaunchProcessAsync(string processDefinitionId,
                                        ProcessLaunchParameters launchParameters,
                                        EventHandler<AsyncCompletedEventArgs<ProcessInstance>> completedCallback,
                                        object userState)
        {
            // Unlike LaunchProcess there is no empty-id check here; the id is stored into the
            // parameters as given and sent when the task runs.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                _TTInternal.status("InstanceId={}, definitionId={}", _InstanceId, processDefinitionId);
                try
                {
                    Guard.ArgumentNotNull(launchParameters, @"launchParameters");

                    // Store the process definition id.
                    launchParameters.ProcessDefinitionId = processDefinitionId;

                    var asyncState = new AsyncProcessManagerState(
                        launchParameters,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(asyncState, LaunchProcessAsyncPerformTask, LaunchProcessAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Launches a process synchronously based on the process name.  This method
        /// will not return until the launch is completed or error out.
        /// </summary>
        /// <param name="processName">The name of the process to launch.</param>
        /// <param name="launchParameters">Additional parameters to be used while launching the process.</param>
        /// <returns>The newly launched process instance.</returns>
        public ProcessInstance LaunchProcessByName(string processName, ProcessLaunchParameters launchParameters)
        {
            // Sets ProcessName on the caller's parameters but leaves ProcessDefinitionId as it
            // was, and both are written to the request.
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                _TTInternal.status("InstanceId={}, processName={}", _InstanceId, processName);
                try
                {
                    if (string.IsNullOrEmpty(processName))
                        throw new ArgumentException(@"processName");
                    Guard.ArgumentNotNull(launchParameters, @"launchParameters");

                    launchParameters.ProcessName = processName;

                    ProcessInstance retVal = LaunchProcessImpl(launchParameters);
                    return retVal;
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Launches a process asynchronously by name. When the server acknoledges or the
        /// request fails, the callback is invoked. Wait for the callback before using the
        /// instance to ensure the instance id has been set.
        /// </summary>
        /// <param name="processName">The name of the process to launch.</param>
        /// <param name="launchParameters">Additional parameters to be used while launching the process.</param>
        /// <param name="completedCallback">The callback to invoke when the server responds.</param>
        /// <param name="userState">User state.</param>
        public void LaunchProcessByNameAsync(string processName,
                                             ProcessLaunchParameters launchParameters,
                                             EventHandler<AsyncCompletedEventArgs<ProcessInstance>> completedCallback,
                                             object userState)
        {
            // No empty-name check is made before queuing; a null name is sent as an empty string
            // by WriteLaunchParametersToMessage.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                _TTInternal.status("InstanceId={}, processName={}", _InstanceId, processName);
                try
                {
                    Guard.ArgumentNotNull(launchParameters, @"launchParameters");
                    launchParameters.ProcessName = processName;

                    var asyncState = new AsyncProcessManagerState(
                        launchParameters,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(asyncState, LaunchProcessAsyncPerformTask, LaunchProcessAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Shared by launch by definition and launch by name; for a by-name launch the traced
        /// definition id is whatever the parameters held.
        /// </summary>
        private void LaunchProcessAsyncPerformTask(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (_TTInternal.scope())
            {
                _TTInternal.note("InstanceId={}, definitionId={}", _InstanceId, asyncState._LaunchParameters.ProcessDefinitionId);
                try
                {
                    asyncState._ProcessInstance = LaunchProcessImpl(asyncState._LaunchParameters);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The instance is null when the launch threw or the reply held no instances; the Exception
        /// on the args tells these apart.
        /// </summary>
        private void LaunchProcessAsyncCompleted(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs<ProcessInstance>(
                    asyncState._ProcessInstance,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(asyncState._LaunchCompletedCallback, this, args, TraceTopics.ProcessAutomation, _InstanceId);
            }
        }

        #endregion

        #region Get the process definition list

        /// <summary>
        /// Sends the user id, then reads a UInt32 count and that many ProcessDefinition records,
        /// each consuming its own fields from the reader. The cache is replaced only after the
        /// whole list is read, so a decoding failure leaves the previous cache in place. Ids are
        /// keyed case-insensitively.
        /// </summary>
        private ReadOnlyCollection<ProcessDefinition> GetLaunchableProcessesImpl(string userId)
        {
            // Check the session to see if we're connected.
            _Session.CheckSession();

            // Create a message.
            Message requestMessage = _Session.CreateMessage((uint)Request.IPA_GET_LAUNCHABLE_PROCESSES);
            requestMessage.Payload.Writer.Write(userId);

            // Send the message.
            Message result = _Session.SendMessageAndThrowIfError(requestMessage);

            uint count = result.Payload.Reader.ReadUInt32();
            var returnList = new List<ProcessDefinition>();

            // Process each launchable process in the list returned.
            for (uint i = 0; i < count; i++)
            {
                var launchableProcess = new ProcessDefinition(this, result.Payload.Reader);
                returnList.Add(launchableProcess);
            }

            // Update the cache.
            lock (_CachedProcessDefinitions)
            {
                _CachedProcessDefinitions.Clear();
                foreach (var process in returnList)
                    _CachedProcessDefinitions.Add(process.Id, process);
            }

            return returnList.AsReadOnly();
        }

        /// <summary>
        /// Retrieves the list of launchable process definitions.
        /// </summary>
        /// <remarks>
        /// Launchable process definitions are only those processes that the currently
        /// logged in user has the ability to launch from either the client or from the
        /// administrative web interface.
        /// </remarks>
        /// <returns>A list of launchable ProcessDefinition objects.</returns>
        public ReadOnlyCollection<ProcessDefinition> GetLaunchableProcesses()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                _TTInternal.status("Invoked.");
                try
                {
                    // Always uses the session's current user id.
                    var retVal = GetLaunchableProcessesImpl(_Session.UserId);
                    return retVal;
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues up an asynchronous request to retrieve the list of launchable process 
        /// definitions. When the server responds, the callback is invoked.
        /// </summary>
        /// <param name="completedCallback">The callback to invoke when the server responds.</param>
        /// <param name="userState">User state.</param>
        /// <remarks>
        /// Launchable process definitions are only those processes that the currently
        /// logged in user has the ability to launch from either the client or from the
        /// administrative web interface.
        /// </remarks>
        public void GetLaunchableProcessesAsync(
            EventHandler<AsyncGetLaunchableProcessesCompletedEventArgs> completedCallback,
            object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                _TTInternal.status("InstanceId={}", InstanceId);
                try
                {
                    // The user id is captured when the request is queued, not when the task runs.
                    var asyncState = new AsyncProcessManagerState(_Session.UserId, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, GetLaunchableProcessesAsyncPerformTask,
                                                  GetLaunchableProcessesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends the user id captured when the request was queued; the result also refreshes
        /// _CachedProcessDefinitions as a side effect.
        /// </summary>
        private void GetLaunchableProcessesAsyncPerformTask(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (_TTInternal.scope())
            {
                _TTInternal.note("InstanceId={}", InstanceId);
                try
                {
                    string userId = string.IsNullOrEmpty(asyncState._UserId) ? _Session.UserId : asyncState._UserId;
                    asyncState._ProcessDefinitions = GetLaunchableProcessesImpl(asyncState._UserId);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The definitions are null on failure; the caller's handler receives them through
        /// AsyncGetLaunchableProcessesCompletedEventArgs.
        /// </summary>
        private void GetLaunchableProcessesAsyncCompleted(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncGetLaunchableProcessesCompletedEventArgs(
                    asyncState._ProcessDefinitions,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(asyncState._GetCompletedCallback, this, args, TraceTopics.ProcessAutomation, _InstanceId);
            }
        }

        #endregion

        #region Watch the process definition list for changes

        /// <summary>
        /// Clears the cache before checking the session, so the cache ends up empty even when
        /// CheckSession throws. The next change notification then sees an empty cache and raises an
        /// event holding only the new list. The request body is the user id followed by true to
        /// turn the watch on.
        /// </summary>
        private void StartWatchingLaunchableProcessesImpl(string userId)
        {
            // Clear the cached process definition list.
            lock (_CachedProcessDefinitions)
                _CachedProcessDefinitions.Clear();

            // Check the session to see if we're connected.
            _Session.CheckSession();

            // Create a message.
            Message requestMessage = _Session.CreateMessage((uint)Request.IPA_SET_LAUNCHABLE_PROCESSES_WATCH);
            requestMessage.Payload.Writer.Write(userId).Write(true);

            // Send the message.
            _Session.SendMessageAndThrowIfError(requestMessage);
        }

        /// <summary>
        /// Registers with the server to watch for changes to launchable process 
        /// definitions. Once this method is called, notifications will be sent to
        /// consumers which have registered handlers for the LaunchableProcessesChanged event.
        /// This method is synchronous and will not return until the server responds.
        /// </summary>
        /// <remarks>
        /// Launchable process definitions are only those processes that the currently
        /// logged in user has the ability to launch from either the client or from the
        /// administrative web interface.
        /// </remarks>
        public void StartWatchingLaunchableProcesses()
        {
            // Notifications that follow arrive through HandleLaunchableProcessesChanged, which
            // raises LaunchableProcessesChanged.
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                _TTInternal.status("Invoked.");
                try
                {
                    StartWatchingLaunchableProcessesImpl(_Session.UserId);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Registers with the server to watch for changes to launchable process
        /// definitions. When the server is informed or the request fails, the
        /// callback is invoked. Once this method is called, notifications will
        /// be sent to consumers which have registered handlers for the
        /// LaunchableProcessesChanged event.
        /// </summary>
        /// <param name="completedCallback">The callback to invoke when the server responds.</param>
        /// <param name="userState">User state.</param>
        /// <remarks>
        /// Launchable process definitions are only those processes that the currently
        /// logged in user has the ability to launch from either the client or from the
        /// administrative web interface.
        /// </remarks>
        public void StartWatchingLaunchableProcessesAsync(EventHandler<AsyncCompletedEventArgs> completedCallback,
                                                          object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                _TTInternal.status("InstanceId={}", InstanceId);
                try
                {
                    var asyncState = new AsyncProcessManagerState(_Session.UserId, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingLaunchableProcessesAsyncPerformTask,
                                                  StartWatchingLaunchableProcessesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Uses the user id captured at queue time, as GetLaunchableProcessesAsyncPerformTask does.
        /// </summary>
        private void StartWatchingLaunchableProcessesAsyncPerformTask(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (_TTInternal.scope())
            {
                _TTInternal.note("InstanceId={}", InstanceId);
                try
                {
                    string userId = string.IsNullOrEmpty(asyncState._UserId) ? _Session.UserId : asyncState._UserId;
                    StartWatchingLaunchableProcessesImpl(asyncState._UserId);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The watch start and stop requests share this args shape: no result, only the exception,
        /// cancelled flag and user state.
        /// </summary>
        private void StartWatchingLaunchableProcessesAsyncCompleted(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._WatchCompletedCallback, this, args, TraceTopics.ProcessAutomation, _InstanceId);
            }
        }

        /// <summary>
        /// Also clears the cache first. Unlike the start request it does not call CheckSession:
        /// when the session is not Up it returns quietly without telling the server. The request
        /// body is the user id followed by false.
        /// </summary>
        private void StopWatchingLaunchableProcessesImpl(string userId)
        {
            // Clear the cached process definition list.
            lock (_CachedProcessDefinitions)
                _CachedProcessDefinitions.Clear();

            // Check the session to see if we're connected.
            if (_Session.ConnectionState == ConnectionState.Up)
            {
                // Create a message.
                Message requestMessage = _Session.CreateMessage((uint)Request.IPA_SET_LAUNCHABLE_PROCESSES_WATCH);
                requestMessage.Payload.Writer.Write(userId).Write(false);

                // Send the message.
                _Session.SendMessageAndThrowIfError(requestMessage);
            }
        }

        /// <summary>
        /// Ends the watch that was previously placed with the server on the launchable
        /// process definitions.  This method is synchronous and will not return until
        /// the server responds.
        /// </summary>
        public void StopWatchingLaunchableProcesses()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                _TTInternal.status("Invoked.");
                try
                {
                    StopWatchingLaunchableProcessesImpl(_Session.UserId);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Ends the watch that was previously placed with the server on the launchable
        /// process definitions.  When the server is informed or the request fails,
        /// the callback is invoked.
        /// </summary>
        /// <param name="completedCallback">The callback to invoke when the server responds.</param>
        /// <param name="userState">User state.</param>
        public void StopWatchingLaunchableProcessesAsync(EventHandler<AsyncCompletedEventArgs> completedCallback,
                                                         object userState)
        {
            // Queues a stop request with the current user id; the Completed callback reads
            // _WatchCompletedCallback, as the start request does.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                _TTInternal.status("InstanceId={}", InstanceId);
                try
                {
                    var asyncState = new AsyncProcessManagerState(_Session.UserId, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingLaunchableProcessesAsyncPerformTask,
                                                  StopWatchingLaunchableProcessesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingLaunchableProcessesAsyncPerformTask(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (_TTInternal.scope())
            {
                _TTInternal.note("InstanceId={}", InstanceId);
                try
                {
                    string userId = string.IsNullOrEmpty(asyncState._UserId) ? _Session.UserId : asyncState._UserId;
                    StopWatchingLaunchableProcessesImpl(asyncState._UserId);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingLaunchableProcessesAsyncCompleted(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._WatchCompletedCallback, this, args, TraceTopics.ProcessAutomation, _InstanceId);
            }
        }

        #endregion

        #region Work with process automation server state


        /// <summary>
        /// Sends IPA_DOES_PROCESS_DEFINITION_EXIST with the definition id and returns the single
        /// Boolean from the reply.
        /// </summary>
        private bool CheckForRunningProcessImpl(string processDefinitionId)
        {
            using (_TTInternal.scope())
            {
                try
                {
                    _Session.CheckSession();

                    // Create a message.
                    Message requestMessage = _Session.CreateMessage((uint)Request.IPA_DOES_PROCESS_DEFINITION_EXIST);
                    requestMessage.Payload.Writer.Write(processDefinitionId);

                    // Send the message.
                    Message result = _Session.SendMessageAndThrowIfError(requestMessage);
                    bool exists = result.Payload.Reader.ReadBoolean();

                    return exists;
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks for the existence of a process instance matching the specified process instance definition id.
        /// </summary>
        /// <param name="processDefinitionId">The definition id to check for.</param>
        /// <returns>True if the process instance exists, false otherwise.</returns>
        public bool CheckForRunningProcess(string processDefinitionId)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                _TTInternal.status("Invoked. ProcessDefinitionId={}.", processDefinitionId);
                try
                {
                    // An empty string is rejected with ArgumentNullException as well as null.
                    if (string.IsNullOrEmpty(processDefinitionId)) throw new ArgumentNullException("processDefinitionId");

                    bool retVal = CheckForRunningProcessImpl(processDefinitionId);
                    return retVal;
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues up an asynchronous request to check for the existence of a process instance with the specified process instance definition id.
        /// </summary>
        /// <param name="processDefinitionId">The definition id to check for.</param>
        /// <param name="completedCallback">The callback to invoke when the server responds.</param>
        /// <param name="userState">User state.</param>
        public void CheckForRunningProcessAsync(string processDefinitionId,
                                                EventHandler<AsyncCompletedEventArgs<bool>> completedCallback,
                                                object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                _TTInternal.status("Invoked. ProcessDefinitionId={}.", processDefinitionId);
                try
                {
                    // Validated on the calling thread, so an empty id throws before queuing and no
                    // callback fires.
                    if (string.IsNullOrEmpty(processDefinitionId)) throw new ArgumentNullException("processDefinitionId");

                    var asyncState = new AsyncProcessManagerState(processDefinitionId, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, CheckForRunningProcessAsyncPerformTask, CheckForRunningProcessAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        private void CheckForRunningProcessAsyncPerformTask(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (_TTInternal.scope())
            {
                _TTInternal.note("Invoked.  ProcessDefinitionId={}.", asyncState._ProcessDefinitionId);
                try
                {
                    asyncState._CheckForRunningProcessResult = CheckForRunningProcessImpl(asyncState._ProcessDefinitionId);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        private void CheckForRunningProcessAsyncCompleted(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs<bool>(asyncState._CheckForRunningProcessResult, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CheckForRunningProcessCallback, this, args, TraceTopics.ProcessAutomation, _InstanceId);
            }
        }

        /// <summary>
        /// Returns the cached state without a request when it is not None and the session id still
        /// matches. Otherwise it queries the server. A notification that arrives while the query is
        /// out takes precedence: if the cached state was None and a notification sets Down
        /// meanwhile, a Running reply is discarded and Down is returned.
        /// </summary>
        private ProcessAutomationServerState GetCurrentStateOfProcessAutomationServerImpl()
        {
            using (_TTInternal.scope())
            {
                try
                {
                    _Session.CheckSession();

                    lock (_StateSyncRoot)
                    {
                        if (_ServerState != ProcessAutomationServerState.None && _SessionId == _Session.RawSessionId)
                            return _ServerState;
                    }

                    Message requestMessage =
                        _Session.CreateMessage((uint)Request.IPA_GET_STATE_OF_PROCESS_AUTOMATION_SERVER);
                    Message result = _Session.SendMessageAndThrowIfError(requestMessage);

                    // Reply values 1, 2 and 3 map to Running, ShuttingDown and Down; anything else
                    // maps to None, which keeps the next call querying again.
                    var state = InternalServerStateToServerState(result.Payload.Reader.ReadInt32());
                    lock (_StateSyncRoot)
                    {
                        //We only store the reply if we didn't already get a notification
                        if (_ServerState == ProcessAutomationServerState.None || _SessionId != _Session.RawSessionId)
                            _ServerState = state;
                        return _ServerState;
                    }
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same cache-first rule as the Impl; the only extra step is tracing under the session id.
        /// </summary>
        internal ProcessAutomationServerState GetCurrentStateOfProcessAutomationServer()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (_TTInternal.scope())
            {
                _TTInternal.status("Invoked.");
                try
                {
                    var retVal = GetCurrentStateOfProcessAutomationServerImpl();
                    return retVal;
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        internal void GetCurrentStateOfProcessAutomationServerAsync(
            EventHandler<AsyncCompletedEventArgs<ProcessAutomationServerState>> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                _TTInternal.status("Invoked.");
                try
                {
                    var asyncState = new AsyncProcessManagerState(taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, GetCurrentStateOfProcessAutomationServerAsyncPerformTask,
                                                  GetCurrentStateOfProcessAutomationServerAsyncCompleted);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stores the state on the async state for the Completed callback; exceptions are traced
        /// and rethrown.
        /// </summary>
        private void GetCurrentStateOfProcessAutomationServerAsyncPerformTask(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (_TTInternal.scope())
            {
                _TTInternal.note("Invoked.  ProcessDefinitionId={}.", asyncState._ProcessDefinitionId);
                try
                {
                    asyncState._GetCurrentStateOfProcessAutomationServerResult = GetCurrentStateOfProcessAutomationServerImpl();
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The result is the enum's default when the query threw; callers should check the args'
        /// Exception first.
        /// </summary>
        private void GetCurrentStateOfProcessAutomationServerAsyncCompleted(AsyncProcessManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs<ProcessAutomationServerState>(
                    asyncState._GetCurrentStateOfProcessAutomationServerResult, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._GetCurrentStateOfProcessAutomationServerCallback, this, args, TraceTopics.ProcessAutomation, _InstanceId);
            }
        }

        #endregion

        #region Cache handling methods.

        /// <summary>
        /// Creates a cache on first use, so any instance id, including one first seen in a task or
        /// action notification, gets a cache; ids differing only in case share one.
        /// </summary>
        internal ProcessInstanceCache GetProcessInstanceCache(string processInstanceId)
        {
            using (_TTInternal.scope())
            {
                _TTInternal.note("Invoked.");
                var cache = _ProcessInstanceCaches.GetOrCreate(processInstanceId, () => new ProcessInstanceCache(this, processInstanceId));
                return cache;
            }
        }

        /// <summary>
        /// Keyed by WireId; the factory keeps the full InteractionId passed in for a newly created
        /// cache.
        /// </summary>
        internal WorkItemInteractionCache GetWorkItemInteractionCache(InteractionId interactionId)
        {
            using (TraceContext.InteractionId.create(interactionId.WireId))
            {
                _TTInternal.note("Invoked.");
                var interactionCache = _WorkItemInteractionCaches.GetOrCreate(interactionId.WireId,
                        () => new WorkItemInteractionCache(this, interactionId));
                return interactionCache;
            }
        }

        /// <summary>
        /// With createIfMissing false, TryGet only looks the entry up, and callers treat a null
        /// result as not found. With true, a missing entry is built from the bare wire id.
        /// </summary>
        internal WorkItemInteractionCache GetWorkItemInteractionCache(uint wireId, bool createIfMissing)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                _TTInternal.note("Invoked.");
                WorkItemInteractionCache interactionCache;

                if (createIfMissing)
                {
                    interactionCache = _WorkItemInteractionCaches.GetOrCreate(wireId,
                        () => new WorkItemInteractionCache(this, new InteractionId(wireId)));
                }
                else
                {
                    _WorkItemInteractionCaches.TryGet(wireId, out interactionCache);
                }

                return interactionCache;
            }
        }

        #endregion

        #region Notification handling methods.

        /// <summary>
        /// Handles process launchable processes changed notifications.
        /// </summary>
        /// <param name="message">The message involved.</param>
        internal void HandleLaunchableProcessesChanged(Message message)
        {
            // Payload: a string that is read and dropped, a UInt32 count, then that many
            // ProcessDefinition records. The new dictionary is built before taking the lock. Under
            // the lock, an empty current cache yields args holding only the new list; otherwise
            // the args hold old and new lists. The new dictionary then replaces the cache, and the
            // event is raised outside the lock.
            using (_TTInternal.scope())
            {
                try
                {
                    // Read only to move the reader to the count that follows.
                    string unused = message.Payload.Reader.ReadString();
                    uint count = message.Payload.Reader.ReadUInt32();

                    var newListofLPs = new Dictionary<string, ProcessDefinition>(StringComparer.InvariantCultureIgnoreCase);
                    for (uint i = 0; i < count; i++)
                    {
                        var launchableProcess = new ProcessDefinition(this, message.Payload.Reader);
                        newListofLPs.Add(launchableProcess.Id, launchableProcess);
                    }

                    // The old dictionary is captured so the event args can compare it with the new
                    // one after the field has been replaced.
                    Dictionary<string, ProcessDefinition> oldListOfLPs = _CachedProcessDefinitions;
                    LaunchableProcessesEventArgs updatedlaunchableProcesses;
                    lock (_CachedProcessDefinitions)
                    {
                        updatedlaunchableProcesses = _CachedProcessDefinitions.Count == 0
                                                     ? new LaunchableProcessesEventArgs(newListofLPs)
                                                     : new LaunchableProcessesEventArgs(oldListOfLPs, newListofLPs);
                        _CachedProcessDefinitions = newListofLPs;
                    }

                    // inform all listeners
                    EventHelper.SafeRaise(LaunchableProcessesChanged, this, updatedlaunchableProcesses, TraceTopics.ProcessAutomation, _InstanceId);
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    // Need to rethrow, else other handlers may never be called.
                    throw;
                }
            }
        }

        /// <summary>
        /// Shared by the notification path and the query path so both use the same integer mapping;
        /// None also stands for any unknown value.
        /// </summary>
        internal ProcessAutomationServerState InternalServerStateToServerState(int state)
        {
            switch (state)
            {
                case 1:
                    return ProcessAutomationServerState.Running;
                case 2:
                    return ProcessAutomationServerState.ShuttingDown;
                case 3:
                    return ProcessAutomationServerState.Down;
                default:
                    return ProcessAutomationServerState.None;
            }
        }

        /// <summary>
        /// Any state other than Running, including ShuttingDown and None, clears the definition
        /// cache, drops every process instance cache and calls ServerDown on each monitor watch.
        /// The event is raised every time, even when the state has not changed.
        /// </summary>
        internal void HandleProcessAutomationServerStateChange(Message message)
        {
            var state = message.Payload.Reader.ReadInt32();
            var serverState = InternalServerStateToServerState(state);
            _ServerState = serverState;

            if (_ServerState != ProcessAutomationServerState.Running)
            {
                lock (_CachedProcessDefinitions)
                {
                    _CachedProcessDefinitions.Clear();
                }

                _ProcessInstanceCaches.Clear();
                lock (_ProcessWatches)
                {
                    _ProcessWatches.PerformAction(x => x.ServerDown());
                }
            }

            var evArgs = new ProcessAutomationServerStateEventArgs(serverState);
            EventHelper.SafeRaise(ProcessAutomationServerStateChanged, this, evArgs, TraceTopics.ProcessAutomation, _InstanceId);
        }

        /// <summary>
        /// Compares by reference over the currently valid watches. Monitor locks are reentrant, so
        /// calling this from AddProcessMonitorWatch while it holds the same lock does not block.
        /// </summary>
        internal bool PagedWatchExists(ProcessMonitorCache pmCache)
        {
            if (_ProcessWatches == null)
                return false;

            lock (_ProcessWatches)
            {
                List<ProcessMonitorCache> serverCaches = _ProcessWatches.GetValidItems();
                foreach (ProcessMonitorCache c in serverCaches)
                {
                    if (ReferenceEquals(pmCache, c))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The existence check and the add run under one lock, so two threads cannot both add the
        /// same cache object; a second add of the same object is traced and ignored.
        /// </summary>
        internal void AddProcessMonitorWatch(ProcessMonitorCache pmCache)
        {
            using (_TTInternal.scope())
            {
                try
                {
                    _TTInternal.status("Adding process watch. Current count={}, pi={}", _ProcessWatches.Count,
                                       pmCache.ToString());

                    lock (_ProcessWatches)
                    {
                        if (PagedWatchExists(pmCache))
                        {
                            _TTInternal.status("Skipping -- Adding process watch. It already exists!");
                            return;
                        }

                        _ProcessWatches.Add(pmCache);
                    }
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a new list built under the lock, so callers can notify the watches without
        /// holding it; several watches can share one filter id.
        /// </summary>
        internal List<ProcessMonitorCache> FindProcessWatchesByFilterId(uint filterId)
        {
            using (_TTInternal.scope())
            {
                try
                {
                    lock (_ProcessWatches)
                    {
                        var foundItems = new List<ProcessMonitorCache>();
                        _ProcessWatches.PerformAction(pw =>
                                                          {
                                                              if (pw.FilterId == filterId)
                                                                  foundItems.Add(pw);
                                                          });

                        return foundItems;
                    }
                }
                catch (Exception ex)
                {
                    _TTInternal.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Layout: a UInt32 note count, then for each note a UInt32 attribute count and that many
        /// strings. The first three are detail, user display name and timestamp; extra strings are
        /// skipped. A note with 5 attributes gives one note and skips 2, while a note with 2
        /// attributes is skipped entirely. Associated interactions follow the same pattern with a
        /// minimum of 17. Only Add is called on the ref lists, so the caller's own lists are
        /// filled.
        /// </summary>
        internal void ReadNotesAndAssociatedInteractions(NotifierReader reader,
            ref List<ProcessNote> notes, ref List<AssociatedInteraction> interactions)
        {
            // Read notes.
            uint notesCount = reader.ReadUInt32();
            for (uint i = 0; i < notesCount; i++)
            {
                uint attrCount = reader.ReadUInt32();

                if (attrCount >= 3)
                {
                    // Parse the actual note information.
                    string detail = reader.ReadString();
                    string userDisplayName = reader.ReadString();
                    string timestamp = reader.ReadString();

                    // Attempt to read additional attributes
                    uint additionalAttributeCount = attrCount - 3;
                    for (uint j = 0; j < additionalAttributeCount; j++)
                    {
                        // Read attribute - currently nothing to do with it.
                        reader.ReadString();
                    }

                    var note = new ProcessNote(detail, userDisplayName, timestamp);
                    notes.Add(note);
                }
                else
                {
                    // Invalid note.
                    for (uint j = 0; j < attrCount; j++)
                    {
                        // Throw away 
                        reader.ReadString();
                    }
                }
            }

            // Read associated interactions
            uint associatedInteractionsCount = reader.ReadUInt32();
            for (uint i = 0; i < associatedInteractionsCount; i++)
            {
                uint attrCount = reader.ReadUInt32();

                // The skip count is attrCount minus 17, so the AssociatedInteraction constructor
                // must consume exactly the first 17 strings for the reader to stay aligned.
                if (attrCount >= 17)
                {
                    var interaction = new AssociatedInteraction(reader);

                    // Attempt to read additional attributes
                    uint additionalAttributeCount = attrCount - 17;
                    for (uint j = 0; j < additionalAttributeCount; j++)
                    {
                        // Read attribute - currently nothing to do with it.
                        reader.ReadString();
                    }

                    interactions.Add(interaction);
                }
                else
                {
                    // Invalid associated interaction.
                    for (uint j = 0; j < attrCount; j++)
                    {
                        // Throw away 
                        reader.ReadString();
                    }
                }
            }
        }

        /// <summary>
        /// The parsed time is converted with ToLocalTime, then the session's ClockSkew and
        /// AdditionalUtcOffset are subtracted. The calendar comes from the session culture, or from
        /// the thread's UI culture when the session has none. A string that matches neither format
        /// makes ParseExact throw FormatException, which SubstituteAnyDateValues catches.
        /// </summary>
        internal DateTime IsoStringToLocalTime(string isoTime)
        {
            // Parse ISO time using any of several timezone representations.
            DateTime dt = DateTime.ParseExact(isoTime, _IsoDateTimeFormatDefaults, CultureInfo.InvariantCulture,
                                              DateTimeStyles.None).ToLocalTime() -
                          // Account for the duration between local and server clocks (in any).
                          _Session.ClockSkew -
                          // Account for the WebService offset.
                          _Session.AdditionalUtcOffset;

            // Getting the session culture info
            var calendar = _Session.CultureInfo != null
                ? _Session.CultureInfo.Calendar
                : Thread.CurrentThread.CurrentUICulture.Calendar;

            // Applies only when the calendar is ThaiBuddhistCalendar and the value's year in that
            // calendar is below the current year in that calendar; then 543 years are added.
            if (calendar is ThaiBuddhistCalendar && calendar.GetYear(dt) < calendar.GetYear(DateTime.Now))
                dt = dt.AddYears(543); // change date year from gregorian to buddhist

            return dt;
        }

        /// <summary>
        /// Replaces each marker-wrapped ISO timestamp with the converted local time, formatted by
        /// string concatenation in the current culture. Null or empty input returns an empty
        /// string. A prefix with no closing suffix stops the scan and keeps the rest unchanged. Any
        /// conversion failure returns the original input, so earlier replacements in the same
        /// string are dropped too.
        /// </summary>
        internal string SubstituteAnyDateValues(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Translate any embedded DateTime
            int startIndex = 0;
            string newInput = input;
            int datetimeindex = newInput.IndexOf(_DateTimePrefix, startIndex);
            // The index stays valid because every replacement removes the prefix it matched; the
            // loop ends when no further prefix is found.
            while (datetimeindex >= 0 && datetimeindex < newInput.Length)
            {
                int endIndex = newInput.IndexOf(_DateTimeSuffix, datetimeindex + _DateTimePrefix.Length);
                if (endIndex == -1)
                    break;

                int isoTimeStart = datetimeindex + _DateTimePrefix.Length;
                int isoTimeLength = endIndex - isoTimeStart;
                // Takes only the text between the markers; for "%%DATETIME:X%%" the substring is
                // "X", which is what gets parsed.
                string isoTime = newInput.Substring(isoTimeStart, isoTimeLength);

                try
                {
                    DateTime convertedTime = IsoStringToLocalTime(isoTime);

                    string preString = newInput.Substring(0, datetimeindex);
                    string postString = newInput.Substring(endIndex + _DateTimeSuffix.Length);
                    newInput = preString + convertedTime + postString;
                }
                catch (Exception)
                {
                    // Throw out any date processing that has been done.
                    _TTInternal.warning("error translating {}, under {}. {}" +
                                        "Translation done so far is lost. {} ", isoTime, input,
                                        Environment.NewLine, newInput);
                    newInput = input;
                    return newInput;
                }

                // Searching again from the start of the text just replaced is correct even though
                // the string's length changed, because the new time text contains no prefix.
                startIndex = datetimeindex;
                datetimeindex = newInput.IndexOf(_DateTimePrefix, startIndex);
            }

            return newInput;
        }

        /// <summary>
        /// Entry point for the message handlers; it passes the received message to the Message
        /// overload.
        /// </summary>
        internal uint DecodeProcessInstanceNotification(ProcessManager manager, MessageReceivedEventArgs e,
            bool existingItemsNotification, bool deleteMode, out List<ProcessInstance> processInstances)
        {
            return DecodeProcessInstanceNotification(manager, e.Message, existingItemsNotification, deleteMode, out processInstances);
        }

        internal uint DecodeError(ProcessManager manager, MessageReceivedEventArgs e, out ProcessMonitorErrorEventArgs monitorError)
        {
            return DecodeError(manager, e.Message, out monitorError);
        }

        /// <summary>
        /// Layout: UInt32 version (a value other than 0 is only warned about), UInt32 internal
        /// error, code, description and details strings, then a UInt32 filter id. The filter id is
        /// returned; the caller treats 0 as meaning the error applies to all watches.
        /// </summary>
        internal uint DecodeError(ProcessManager manager, Message msg, out ProcessMonitorErrorEventArgs monitorError)
        {
            try
            {
                uint filterId;

                using (_TTInternal.scope("Decoding error event id: {}", msg.EventID))
                {
                    NotifierReader payloadReader = msg.Payload.Reader;

                    uint version = payloadReader.ReadUInt32();
                    if (version != 0)
                        _TTInternal.warning("Expected version to be 0, found '{}'.", version);

                    uint internalError = payloadReader.ReadUInt32();
                    string code = payloadReader.ReadString();
                    string description = payloadReader.ReadString();
                    string details = payloadReader.ReadString();
                    monitorError = new ProcessMonitorErrorEventArgs(internalError, code, description, details);

                    filterId = payloadReader.ReadUInt32();
                }

                _TTInternal.status("Finished decoding error: event={}, filterId={}", msg.EventID, filterId);

                return filterId;
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex, "while decoding error event id: {}", msg.EventID);
                throw;
            }
        }

        /// <summary>
        /// Layout: UInt32 version, UInt32 filter id, UInt32 count, then per instance a fixed
        /// sequence of fields, notes and interactions, and name/value attribute pairs, followed by
        /// an optional counts tail. Each instance is merged into its shared ProcessInstanceCache
        /// through DiffCopy, and the returned ProcessInstance wraps that cache. Notes and
        /// interactions are applied only when the filter id is 0.
        /// </summary>
        internal uint DecodeProcessInstanceNotification(ProcessManager manager, Message msg,
            bool existingItemsNotification, bool deleteMode, out List<ProcessInstance> processInstances)
        {
            try
            {
                processInstances = new List<ProcessInstance>();
                uint filterId;

                using (_TTInternal.scope("Decoding event id: {}", msg.EventID))
                {
                    NotifierReader payloadReader = msg.Payload.Reader;

                    uint version = payloadReader.ReadUInt32();
                    if (version != 0)
                        _TTInternal.warning("Expected version to be 0, found '{}'.", version);

                    filterId = payloadReader.ReadUInt32();

                    uint count = payloadReader.ReadUInt32();
                    for (uint count_index = 0; count_index < count; count_index++)
                    {
                        // Every property is stored as a string; numeric fields are converted with
                        // Convert.ToString so DiffCopy receives one value type.
                        var diffProperties = new Dictionary<ProcessInstanceProperty, string>();

                        // Status
                        int iStatus = payloadReader.ReadInt32();
                        diffProperties[ProcessInstanceProperty.Status] = Convert.ToString(iStatus);

                        // Status Name
                        diffProperties[ProcessInstanceProperty.StatusName] = payloadReader.ReadString();

                        // Id
                        diffProperties[ProcessInstanceProperty.Id] = payloadReader.ReadString();

                        // Definition Id
                        diffProperties[ProcessInstanceProperty.DefinitionId] = payloadReader.ReadString();

                        // Launch Mode
                        int iMode = payloadReader.ReadInt32();
                        diffProperties[ProcessInstanceProperty.ProcessLaunchMode] = IntegerToProcessLaunchModeString(iMode);

                        // Numeric Id
                        if (_Session.SessionManagerVersion >= SM_VERSION_THAT_USES_INT64_NUMERIC_IDS)
                            diffProperties[ProcessInstanceProperty.NumericId] = payloadReader.ReadInt64().ToString();
                        else
                            diffProperties[ProcessInstanceProperty.NumericId] = payloadReader.ReadUInt32().ToString();

                        // Name
                        diffProperties[ProcessInstanceProperty.Name] = payloadReader.ReadString();

                        // Description
                        diffProperties[ProcessInstanceProperty.Description] = payloadReader.ReadString();

                        // Version
                        // The read of version used to have string check, but this has been changed to take what is sent directly regardless of content
                        diffProperties[ProcessInstanceProperty.Version] = payloadReader.ReadString();

                        // State Name
                        diffProperties[ProcessInstanceProperty.StateName] = payloadReader.ReadString();

                        // Launched By
                        diffProperties[ProcessInstanceProperty.LaunchName] = payloadReader.ReadString();

                        // Launch Type
                        int iType = payloadReader.ReadInt32();
                        diffProperties[ProcessInstanceProperty.LaunchType] = Convert.ToString(iType);

                        // Launching User Display Name
                        diffProperties[ProcessInstanceProperty.LaunchingUserDisplayName] = payloadReader.ReadString();

                        // Start Time
                        diffProperties[ProcessInstanceProperty.StartTime] = payloadReader.ReadString();

                        // End Time
                        diffProperties[ProcessInstanceProperty.EndTime] = payloadReader.ReadString();

                        // CancelReason
                        diffProperties[ProcessInstanceProperty.CancelReason] = payloadReader.ReadString();

                        // DynamicDetails
                        diffProperties[ProcessInstanceProperty.DynamicDetails] = payloadReader.ReadString();

                        // Create the process instance.
                        var notes = new List<ProcessNote>();
                        var interactions = new List<AssociatedInteraction>();
                        // Always read, even when the filter id is not 0, because the fields must
                        // be consumed to reach the attribute pairs that follow.
                        ReadNotesAndAssociatedInteractions(payloadReader, ref notes, ref interactions);

                        // Parse additional process instance attributes
                        var additionalAttributes = new Dictionary<string, string>();
                        uint additionalAttrCount = payloadReader.ReadUInt32();
                        for (uint i = 0; i < additionalAttrCount; i++)
                        {
                            // Read attrib ute
                            string attrib = payloadReader.ReadString();
                            string value = payloadReader.ReadString();
                            // Dictionary.Add throws on a repeated attribute name; the outer catch
                            // traces the error and rethrows, which aborts the whole decode.
                            additionalAttributes.Add(attrib, value);
                        }

                        ProcessInstanceCache processInstanceCache =
                            GetProcessInstanceCache(diffProperties[ProcessInstanceProperty.Id]);
                        // Additional attributes are merged before the diff, so they reach the
                        // cache whichever branch runs below.
                        processInstanceCache.MergeAdditionalAttributes(additionalAttributes);

                        // Since the ProcessInstanceCaches are no longer kept in sync across session restarts any time
                        // there's a session restart we need to clear the ProcessInstanceCache and repopulate it
                        if (processInstanceCache._SessionId != Session.SessionId)
                        {
                            processInstanceCache._SessionId = Session.SessionId;
                            processInstanceCache.DiffCopy(diffProperties);

                            if (filterId == 0)
                            {
                                processInstanceCache.SetNotes(notes);
                                processInstanceCache.SetRelatedInteractions(interactions);
                            }

                            processInstances.Add(new ProcessInstance(processInstanceCache));
                        }
                        else
                        {
                            processInstanceCache.DiffCopy(diffProperties);

                            if (filterId == 0)
                            {
                                //  add notes to the cache.
                                processInstanceCache.SetNotes(notes);
                            }

                            if (filterId == 0)
                            {
                                // add Associated Interactions
                                processInstanceCache.SetRelatedInteractions(interactions);
                            }

                            processInstances.Add(new ProcessInstance(processInstanceCache));
                        }

                    }

                    // Optional process counts appended to the notification.
                    if (payloadReader.BaseStream.Position < payloadReader.BaseStream.Length)
                    {
                        var processCounts = new List<ProcessCount>();
                        payloadReader.ReadBoolean();

                        uint processCountItems = payloadReader.ReadUInt32();
                        for (uint countIndex = 0; countIndex < processCountItems; countIndex++)
                        {
                            string processName = payloadReader.ReadString();
                            uint runningCount = payloadReader.ReadUInt32();
                            uint queuedCount = payloadReader.ReadUInt32();

                            payloadReader.ReadUInt32();
                            payloadReader.ReadUInt32();

                            // The total passed in is running plus queued: running 3 and queued 2
                            // give a ProcessCount with 5 and 2.
                            processCounts.Add(new ProcessCount(processName, (int)(runningCount + queuedCount), (int)queuedCount));
                        }

                        RaiseProcessCountsUpdated(processCounts);
                    }
                }

                _TTInternal.status("Finished decoding: event={}, filterId={}, count={}", msg.EventID, filterId,
                                   processInstances.Count);
                return filterId;
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex, "while decoding notification event id: {}", msg.EventID);
                throw;
            }
        }

        /// <summary>
        /// Layout: version, process instance id, count, then per action its parent hierarchy
        /// strings, numeric id, failed flag, Id, ConfigId, script/task/state exec ids (in that
        /// order), name, display name, details, start, end, status, status name, error information
        /// and attribute pairs. Details and error information go through SubstituteAnyDateValues
        /// before storage. The instance id is returned for routing.
        /// </summary>
        internal string DecodeActionNotification(ProcessManager manager, MessageReceivedEventArgs e,
            out List<ProcessAction> processActions)
        {
            try
            {
                processActions = new List<ProcessAction>();
                string internalProcessInstanceId;

                using (_TTInternal.scope("Decoding event id: {}", e.Message.EventID))
                {
                    NotifierReader payloadReader = e.Message.Payload.Reader;

                    uint version = payloadReader.ReadUInt32();
                    if (version != 0)
                        _TTInternal.warning("Expected version to be 0, found '{}'.", version);

                    internalProcessInstanceId = payloadReader.ReadString();

                    // Process each action, descendants first
                    uint count = payloadReader.ReadUInt32();
                    for (uint count_index = 0; count_index < count; count_index++)
                    {
                        uint parentHierarchySize = payloadReader.ReadUInt32();
                        var parentHierarchy = new List<string>();
                        for (uint hierarchyIndex = 0; hierarchyIndex < parentHierarchySize; hierarchyIndex++)
                        {
                            parentHierarchy.Add(payloadReader.ReadString());
                        }

                        string numericId = payloadReader.ReadString();

                        Dictionary<ProcessActionProperty, string> diffProperties =
                            new Dictionary<ProcessActionProperty, string>();

                        // Failed
                        bool isFailedAction = payloadReader.ReadBoolean();
                        // The Boolean is stored as "1" or "0" so it fits the string-valued
                        // property map.
                        diffProperties[ProcessActionProperty.FailedAction] = isFailedAction ? "1" : "0";

                        // Internal ID & prefix of IDs for for script, task and state
                        diffProperties[ProcessActionProperty.Id] = payloadReader.ReadString();
                        diffProperties[ProcessActionProperty.ConfigId] = payloadReader.ReadString();
                        string scriptExecId = payloadReader.ReadString();
                        string taskExecId = payloadReader.ReadString();
                        string stateExecId = payloadReader.ReadString();

                        // Name
                        diffProperties[ProcessActionProperty.Name] = payloadReader.ReadString();

                        // Display Name
                        diffProperties[ProcessActionProperty.DisplayName] = payloadReader.ReadString();

                        // Description
                        string internalDetails = payloadReader.ReadString();   

                        // Convert any embedded date time
                        string dateCorrectedInternalDetails = SubstituteAnyDateValues(internalDetails);

                        // And write it back
                        diffProperties[ProcessActionProperty.Details] = dateCorrectedInternalDetails;

                        // Start Time
                        diffProperties[ProcessActionProperty.StartTime] = payloadReader.ReadString();

                        // End Time
                        diffProperties[ProcessActionProperty.EndTime] = payloadReader.ReadString();

                        // Status
                        int iStatus = payloadReader.ReadInt32();
                        diffProperties[ProcessActionProperty.Status] = Convert.ToString(iStatus);

                        // Status Name
                        diffProperties[ProcessActionProperty.StatusName] = payloadReader.ReadString();

                        // ErrorInformation
                        string internalErrorInformation = payloadReader.ReadString();
                        string dateCorrectedInternalErrorInformation = SubstituteAnyDateValues(internalErrorInformation);
                        diffProperties[ProcessActionProperty.ErrorInformation] = dateCorrectedInternalErrorInformation;

                        // Create, populate and store process action
                        ProcessAction processAction = new ProcessAction(manager, diffProperties);
                        processAction._ScriptExecId = scriptExecId;
                        processAction._TaskExecId = taskExecId;
                        processAction._StateExecId = stateExecId;
                        processAction._ParentHierarchy = parentHierarchy;
                        processAction._NumericId = numericId;

                        // Parse additional Attributes
                        uint additionalAttrCount = payloadReader.ReadUInt32();
                        for (uint i = 0; i < additionalAttrCount; i++)
                        {
                            // Read attribute
                            string attrib = payloadReader.ReadString();
                            string value = payloadReader.ReadString();

                            // Add into process action
                            processAction.AddAttribute(attrib, value);
                        }
                        processActions.Add(processAction);
                    }
                }

                _TTInternal.status("Finished decoding: event={}, processInstanceId={}, count={}", e.Message.EventID,
                                   internalProcessInstanceId, processActions.Count);
                return internalProcessInstanceId;
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex, "while decoding notification event id: {}", e.Message.EventID);
                throw;
            }
        }

        /// <summary>
        /// The caller has already read the leading UInt32 and passes it in as version; a value
        /// other than 0 only logs a warning. Per task the exec ids arrive as task, script, state,
        /// unlike the script, task, state order of actions. The process instance id is returned for
        /// routing.
        /// </summary>
        internal string DecodeTaskNotification(ProcessManager manager, MessageReceivedEventArgs e,
            uint version, out List<ProcessTask> processTasks)
        {
            try
            {
                processTasks = new List<ProcessTask>();
                string internalProcessInstanceId;

                using (_TTInternal.scope("Decoding event id: {}", e.Message.EventID))
                {
                    NotifierReader payloadReader = e.Message.Payload.Reader;

                    if (version != 0)
                        _TTInternal.warning("Expected version to be 0, found '{}'.", version);

                    internalProcessInstanceId = payloadReader.ReadString();

                    uint count = payloadReader.ReadUInt32();
                    for (uint i = 0; i < count; i++)
                    {
                        // Process each task
                        var diffProperties = new Dictionary<ProcessTaskProperty, string>();

                        // Internal ID and script, task and state ID prefixes
                        diffProperties[ProcessTaskProperty.Id] = payloadReader.ReadString();
                        diffProperties[ProcessTaskProperty.ConfigId] = payloadReader.ReadString();
                        string taskExecId = payloadReader.ReadString();
                        string scriptExecId = payloadReader.ReadString();
                        string stateExecId = payloadReader.ReadString();

                        // Name
                        diffProperties[ProcessTaskProperty.Name] = payloadReader.ReadString();

                        // Description
                        diffProperties[ProcessTaskProperty.Description] = payloadReader.ReadString();

                        // Start Time
                        diffProperties[ProcessTaskProperty.StartTime] = payloadReader.ReadString();

                        // End Time
                        diffProperties[ProcessTaskProperty.EndTime] = payloadReader.ReadString();

                        // Status
                        int iStatus = payloadReader.ReadInt32();
                        diffProperties[ProcessTaskProperty.Status] = Convert.ToString(iStatus);

                        // Status Name
                        diffProperties[ProcessTaskProperty.StatusName] = payloadReader.ReadString();

                        // Create, populate and store process task
                        ProcessTask processTask = new ProcessTask(manager, diffProperties);
                        processTask._TaskExecId = taskExecId;
                        processTask._ScriptExecId = scriptExecId;
                        processTask._StateExecId = stateExecId;

                        // Parse additional Attributes
                        uint additionalAttrCount = payloadReader.ReadUInt32();
                        for (uint j = 0; j < additionalAttrCount; j++)
                        {
                            // Read attribute
                            string attrib = payloadReader.ReadString();
                            string value = payloadReader.ReadString();

                            // Add into process task
                            processTask.AddAttribute(attrib, value);
                        }

                        processTasks.Add(processTask);
                    }
                }

                _TTInternal.status("Finished decoding: event={}, processInstanceId={}, count={}", e.Message.EventID,
                                   internalProcessInstanceId, processTasks.Count);
                return internalProcessInstanceId;
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex, "while decoding notification event id: {}", e.Message.EventID);
                throw;
            }
        }

        /// <summary>
        /// For existing-item notifications each entry is a definition string followed by a data
        /// string; otherwise each entry is only a data string. The two lists are therefore the same
        /// length only in the first case.
        /// </summary>
        internal string DecodeDataNotification(ProcessManager manager, MessageReceivedEventArgs e, bool existingItemsNotification, 
            out List<string> procesInstanceDataDefintions, out List<string> processInstanceData)
        {
            try
            {
                procesInstanceDataDefintions = new List<string>();
                processInstanceData = new List<string>();
                string internalProcessInstanceId;

                using (_TTInternal.scope("Decoding event id: {}", e.Message.EventID))
                {
                    NotifierReader payloadReader = e.Message.Payload.Reader;

                    uint version = payloadReader.ReadUInt32();
                    if (version != 0)
                        _TTInternal.warning("Expected version to be 0, found '{}'.", version);

                    internalProcessInstanceId = payloadReader.ReadString();

                    uint count = payloadReader.ReadUInt32();
                    for (uint i = 0; i < count; i++)
                    {
                        if (existingItemsNotification == true)
                            procesInstanceDataDefintions.Add(payloadReader.ReadString());

                        processInstanceData.Add(payloadReader.ReadString());

                    }
                }

                _TTInternal.status("Finished decoding: event={}, processInstanceId={}, definition count = {}, count={}",
                                   e.Message.EventID, internalProcessInstanceId, procesInstanceDataDefintions.Count,
                                   processInstanceData.Count);
                return internalProcessInstanceId;
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex, "while decoding notification event id: {}", e.Message.EventID);
                throw;
            }
        }

        /// <summary>
        /// 1, 2 and 3 map to Process, Action and Task; 4 and any other value map to None.
        /// </summary>
        internal ProcessAutomationItemType ToProcessAutomationItemType(int iType)
        {
            switch (iType)
            {
                case 1:
                    return ProcessAutomationItemType.Process;
                case 2:
                    return ProcessAutomationItemType.Action;
                case 3:
                    return ProcessAutomationItemType.Task;
                case 4:
                    return ProcessAutomationItemType.None;
                default:
                    return ProcessAutomationItemType.None;
            }
        }

        /// <summary>
        /// Per entry: Int32 item type, name, a Boolean and a string that are read and dropped, then
        /// the XML definition. Every field is read even for non-process entries, so the reader
        /// stays aligned; only Process entries are returned.
        /// </summary>
        internal string DecodeDataDefinitionNotification(ProcessManager manager, MessageReceivedEventArgs e, out List<ProcessDataDefinition> dataDefinitions)
        {
            try
            {
                dataDefinitions = new List<ProcessDataDefinition>();
                string internalProcessInstanceId;

                using (_TTInternal.scope("Decoding event id: {}", e.Message.EventID))
                {
                    NotifierReader payloadReader = e.Message.Payload.Reader;

                    uint version = payloadReader.ReadUInt32();
                    if (version != 0)
                        _TTInternal.warning("Expected version to be 0, found '{}'.", version);

                    internalProcessInstanceId = payloadReader.ReadString();

                    uint count = payloadReader.ReadUInt32();
                    for (uint i = 0; i < count; i++)
                    {
                        // Process each data definition
                        ProcessAutomationItemType iType = ToProcessAutomationItemType(payloadReader.ReadInt32());
                        string name = payloadReader.ReadString();
                        payloadReader.ReadBoolean();
                        payloadReader.ReadString();
                        string dataDefinitionAsXML = payloadReader.ReadString();

                        if (iType == ProcessAutomationItemType.Process)
                        {
                            ProcessDataDefinition processData = new ProcessDataDefinition(iType, name);
                            processData._DataDefinition = dataDefinitionAsXML;

                            dataDefinitions.Add(processData);
                        }
                    }
                }

                _TTInternal.status("Finished decoding: event={}, processInstanceId={}, count={}", e.Message.EventID,
                                   internalProcessInstanceId, dataDefinitions.Count);
                return internalProcessInstanceId;
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex, "while decoding notification event id: {}", e.Message.EventID);
                throw;
            }
        }

        /// <summary>
        /// Per entry: Int32 item type, name and XML data; only Process entries are kept, and the
        /// others are read and dropped.
        /// </summary>
        internal string DecodeDataNotification(ProcessManager manager, MessageReceivedEventArgs e, out List<ProcessData> processData)
        {
            try
            {
                processData = new List<ProcessData>();
                string internalProcessInstanceId;

                using (_TTInternal.scope("Decoding event id: {}", e.Message.EventID))
                {
                    NotifierReader payloadReader = e.Message.Payload.Reader;

                    uint version = payloadReader.ReadUInt32();
                    if (version != 0)
                        _TTInternal.warning("Expected version to be 0, found '{}'.", version);

                    internalProcessInstanceId = payloadReader.ReadString();

                    uint count = payloadReader.ReadUInt32();
                    for (uint i = 0; i < count; i++)
                    {
                        // Process each data item
                        ProcessAutomationItemType iType = ToProcessAutomationItemType(payloadReader.ReadInt32());
                        string name = payloadReader.ReadString();
                        string dataAsXML = payloadReader.ReadString();

                        if (iType == ProcessAutomationItemType.Process)
                        {
                            ProcessData singleProcessData = new ProcessData(iType, name);
                            singleProcessData._InitialData = dataAsXML;

                            processData.Add(singleProcessData);
                        }
                    }
                }

                _TTInternal.status("Finished decoding: event={}, processInstanceId={}, count={}", e.Message.EventID,
                                   internalProcessInstanceId, processData.Count);
                return internalProcessInstanceId;
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex, "while decoding notification event id: {}", e.Message.EventID);
                throw;
            }
        }

        /// <summary>
        /// Finds the watches by filter id, then passes the instances to each as a delete (with
        /// false for the existing-items flag) or as an update carrying the existing-items flag. For
        /// filter id 0 every instance's cache also notifies its individual watchers.
        /// </summary>
        private void UpdateProcessWatchesProcessInstance(uint filterId,
                                                         List<ProcessInstance> processInstances,
                                                         bool existingItemsNotification,
                                                         bool deleteMode)
        {
            if (processInstances == null) return;

            // determine which
            List<ProcessMonitorCache> pCache = FindProcessWatchesByFilterId(filterId);
            if (deleteMode)
            {
                foreach (ProcessMonitorCache cache in pCache)
                {
                    cache.HandleProcessInstanceDeleteNotification(processInstances, false);
                }
            }
            else
            {
                foreach (ProcessMonitorCache cache in pCache)
                {
                    cache.HandleProcessInstanceUpdateNotification(processInstances, existingItemsNotification);
                }
            }

            // For the default filter (i.e. filterId == 0) we need to tell the ProcessInstance to notify
            // its list of watched process instances that the process instance changed (in case there is a list
            // of process instances being watched rather than a list of process automation work items.
            // Note that this is intentional, calls both ProcessMonitorCache.HandleProcessInstanceDeleteNotification
            // and ProcessInstance.NotifyIndividualWatchers
            if (filterId == 0)
            {
                foreach (ProcessInstance pi in processInstances)
                {
                    pi._ProcessInstanceCache.NotifyIndividualWatchers();
                }
            }
        }

        /// <summary>
        /// A null list or an empty instance id is ignored. Otherwise the instance's cache, created
        /// if needed, receives a delete or an update carrying the existing-items flag.
        /// </summary>
        private void UpdateProcessWatchesTasks(string processInstanceId,
                                               List<ProcessTask> processTasks,
                                               bool existingItemsNotification,
                                               bool deleteMode)
        {
            if (processTasks == null) return;
            if (string.IsNullOrEmpty(processInstanceId)) return;

            ProcessInstanceCache pic = GetProcessInstanceCache(processInstanceId);
            if (pic != null)
            {
                if (deleteMode)
                {
                    pic.HandleTaskDeleteNotification(processTasks);
                }
                else
                {
                    pic.HandleTaskUpdateNotification(processTasks, existingItemsNotification);
                }
            }
        }

        /// <summary>
        /// Same routing as for tasks, applied to actions; the cache merges the actions for its
        /// instance.
        /// </summary>
        private void UpdateProcessWatchesActions(string processInstanceId,
                                                 List<ProcessAction> processActions,
                                                 bool existingItemsNotification,
                                                 bool deleteMode)
        {
            if (processActions == null) return;
            if (string.IsNullOrEmpty(processInstanceId)) return;

            ProcessInstanceCache pic = GetProcessInstanceCache(processInstanceId);
            if (pic != null)
            {
                if (deleteMode)
                {
                    pic.HandleActionDeleteNotification(processActions);
                }
                else
                {
                    pic.HandleActionUpdateNotification(processActions, existingItemsNotification);
                }
            }
        }

        /// <summary>
        /// Forwards the decoded definitions, which DecodeDataDefinitionNotification has limited to
        /// Process items, to the instance's cache.
        /// </summary>
        private void UpdateProcessWatchesDataDefinitions(string processInstanceId,
                                                List<ProcessDataDefinition> processDataDefinitions)
        {
            if (processDataDefinitions == null) return;
            if (string.IsNullOrEmpty(processInstanceId)) return;

            ProcessInstanceCache pic = GetProcessInstanceCache(processInstanceId);
            if (pic != null)
            {
                pic.HandleDataDefinitionUpdateNotification(processDataDefinitions);
            }
        }

        /// <summary>
        /// The initialData flag is set only for the initial-data notification and tells the cache
        /// whether this is the first data set.
        /// </summary>
        private void UpdateProcessWatchesData(string processInstanceId,
                                                List<ProcessData> processData,
                                                bool initialData)
        {
            if (processData == null) return;
            if (string.IsNullOrEmpty(processInstanceId)) return;

            ProcessInstanceCache pic = GetProcessInstanceCache(processInstanceId);
            if (pic != null)
            {
                pic.HandleDataUpdateNotification(processData, initialData);
            }
        }

        /// <summary>
        /// Routes the four instance ids through DecodeProcessInstanceNotification and then to the
        /// watches. A monitor error with filter id 0 goes to every valid watch, and otherwise only
        /// to the watches with that filter id. Other ids fall through the switch and do nothing.
        /// </summary>
        private void HandleProcessInstanceNotification(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                uint filterId;
                List<ProcessInstance> processInstances;

                using (TraceContext.SessionIdFromSession(_Session))
                {
                    _TTInternal.note("Invoked: EventID={}", e.Message.EventID);
                    switch (e.Message.EventID)
                    {
                        case (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_INSTANCE_EXISTING_ITEMS_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_PROCESS_INSTANCE_EXISTING_ITEMS_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_PROCESS_INSTANCE_UPDATE_NOTIFICATION:
                        case (uint)NotificationMessage.PA_PROCESS_INSTANCE_DELETE_NOTIFICATION:
                            // Only the immediate existing-items id sets this flag; the
                            // non-immediate existing-items id is handled as a plain update.
                            bool existingItemsNotification = e.Message.EventID ==
                                                             (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_INSTANCE_EXISTING_ITEMS_NOTIFICATION;
                            bool deleteMode = e.Message.EventID ==
                                              (uint)NotificationMessage.PA_PROCESS_INSTANCE_DELETE_NOTIFICATION;
                            filterId = DecodeProcessInstanceNotification(this, e, existingItemsNotification,
                                deleteMode, out processInstances);
                            UpdateProcessWatchesProcessInstance(filterId, processInstances,
                                existingItemsNotification, deleteMode);
                            break;
                        case (uint)NotificationMessage.PA_MONITOR_ERROR:
                            _TTInternal.note("Monitor error - doing clean up");
                            ProcessMonitorErrorEventArgs monitorError;
                            filterId = DecodeError(this, e, out monitorError);
                            if (filterId == 0)
                            {
                                _TTInternal.warning("No filter ID for error, notifying all");
                                using (_TTInternal.scope())
                                {
                                    List<ProcessMonitorCache> monitors;
                                    // The watch list is copied under the lock and notified outside
                                    // it, so monitor callbacks do not run while _ProcessWatches is
                                    // locked.
                                    lock (_ProcessWatches)
                                    {
                                        monitors = _ProcessWatches.GetValidItems();
                                    }
                                    foreach (ProcessMonitorCache cache in monitors)
                                    {
                                        cache.NotifyWatcherOfMonitorError(monitorError);
                                    }
                                }
                            }
                            else
                            {
                                List<ProcessMonitorCache> pCache = FindProcessWatchesByFilterId(filterId);
                                _TTInternal.warning("stopping {} caches for filterId={}",
                                    pCache.Count, filterId);
                                foreach (ProcessMonitorCache cache in pCache)
                                {
                                    cache.NotifyWatcherOfMonitorError(monitorError);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex);
                // Need to rethrow, else other handlers may never be called.
                throw;
            }
        }

        private static readonly List<string> _TrueValues = new List<string> { "y", "yes", "t", "true", "1" };

        /// <summary>
        /// The list must be non-null; an empty list logs a status line and raises nothing.
        /// </summary>
        internal void RaiseProcessCountsUpdated(List<ProcessCount> processCounts)
        {
            if (processCounts.Count > 0)
            {
                _TTInternal.status("Raising Process Counts event for {} processes.", processCounts.Count);

                EventHelper.SafeRaise(ProcessCountsUpdated, this,
                    new ProcessCountsEventArgs(processCounts), TraceTopics.ProcessAutomation);
            }
            else
            {
                _TTInternal.status("Not raising a Process Counts event due to an empty processCounts list.");
            }
        }

        // This is the message handler for process task notifications.
        private void HandleProcessTaskNotification(object sender, MessageReceivedEventArgs e)
        {
            // Reads the leading UInt32 for all four task ids. An update whose value is 2 carries a
            // different payload: an instance id and a details report string, where a non-empty
            // report goes to that instance's cache and an empty one is ignored. Every other case
            // decodes a task list, passing the value read as its version.
            try
            {
                uint filterId;
                List<ProcessTask> processTasks;
                string processInstanceId;
                using (TraceContext.SessionIdFromSession(_Session))
                {
                    _TTInternal.note("Invoked: EventID={}", e.Message.EventID);
                    switch (e.Message.EventID)
                    {
                        case (uint)NotificationMessage.IPA_PROCESS_TASK_UPDATE_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_PROCESS_TASK_DELETE_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION:
                            filterId = e.Message.Payload.Reader.ReadUInt32();
                            if (e.Message.EventID == (uint)NotificationMessage.IPA_PROCESS_TASK_UPDATE_NOTIFICATION &&
                                filterId == 2)
                            {
                                var detailsInstanceId = e.Message.Payload.Reader.ReadString();
                                string detailsReport = e.Message.Payload.Reader.ReadString();
                                if (!string.IsNullOrEmpty(detailsReport))
                                {
                                    var detailsInstanceCache = GetProcessInstanceCache(detailsInstanceId);
                                    if (detailsInstanceCache != null)
                                        detailsInstanceCache.HandleDetailsReportNotification(this, detailsReport);
                                }
                            }
                            else
                            {
                                bool existingItemsNotification = e.Message.EventID ==
                                         (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION;
                                bool deleteMode = e.Message.EventID ==
                                                  (uint)NotificationMessage.IPA_PROCESS_TASK_DELETE_NOTIFICATION;
                                processInstanceId = DecodeTaskNotification(this, e, filterId, out processTasks);
                                UpdateProcessWatchesTasks(processInstanceId, processTasks, existingItemsNotification, deleteMode);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex);
                // Need to rethrow, else other handlers may never be called.
                throw;
            }
        }

        // This is the message handler for process action notifications.
        private void HandleProcessActionNotification(object sender, MessageReceivedEventArgs e)
        {
            // The existing-items flag is true only for the immediate existing-items id, and delete
            // mode only for the delete id; the decoded instance id selects the cache.
            try
            {
                List<ProcessAction> processActions;
                using (TraceContext.SessionIdFromSession(_Session))
                {
                    _TTInternal.note("Invoked: EventID={}", e.Message.EventID);
                    switch (e.Message.EventID)
                    {
                        case (uint)NotificationMessage.IPA_PROCESS_ACTION_UPDATE_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_PROCESS_ACTION_DELETE_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION:
                            bool existingItemsNotification = e.Message.EventID ==
                                     (uint)NotificationMessage.IPA_IMMEDIATE_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION;
                            bool deleteMode = e.Message.EventID ==
                                              (uint)NotificationMessage.IPA_PROCESS_ACTION_DELETE_NOTIFICATION;
                            string processInstanceId = DecodeActionNotification(this, e, out processActions);
                            UpdateProcessWatchesActions(processInstanceId, processActions, existingItemsNotification, deleteMode);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex);
                // Need to rethrow, else other handlers may never be called.
                throw;
            }
        }

        // This is the message handler for process data notifications.
        private void HandleProcessDataNotification(object sender, MessageReceivedEventArgs e)
        {
            // Definition notifications decode into ProcessDataDefinition lists, while both initial
            // and ongoing data notifications use the ProcessData overload of
            // DecodeDataNotification; only the initial id sets initialData.
            try
            {
                string processInstanceId;
                using (TraceContext.SessionIdFromSession(_Session))
                {
                    _TTInternal.note("Invoked: EventID={}", e.Message.EventID);
                    switch (e.Message.EventID)
                    {
                        case (uint)NotificationMessage.IPA_PROCESS_DATA_DEFINITION_NOTIFICATION:
                            List<ProcessDataDefinition> dataDefinitions;
                            processInstanceId = DecodeDataDefinitionNotification(this, e, out dataDefinitions);
                            UpdateProcessWatchesDataDefinitions(processInstanceId, dataDefinitions);
                            break;
                        case (uint)NotificationMessage.IPA_INITIAL_PROCESS_DATA_NOTIFICATION:
                        case (uint)NotificationMessage.IPA_PROCESS_DATA_NOTIFICATION:
                            List<ProcessData> processData;
                            bool initialData = e.Message.EventID ==
                                ((uint)NotificationMessage.IPA_INITIAL_PROCESS_DATA_NOTIFICATION);
                            processInstanceId = DecodeDataNotification(this, e, out processData);
                            UpdateProcessWatchesData(processInstanceId, processData, initialData);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _TTInternal.exception(ex);
                // Need to rethrow, else other handlers may never be called.
                throw;
            }
        }

        #endregion
    }
}
