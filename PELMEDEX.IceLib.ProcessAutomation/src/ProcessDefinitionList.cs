using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using System.ComponentModel;
using System.Linq;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Represents a Process Automation Process Definition List.
    /// </summary>
    public class ProcessDefinitionList
    {
        /// <summary>
        /// All ProcessDefinitionList instances of one ProcessManager share this cache, so they see
        /// the same definitions and the server subscription is held once for all watchers.
        /// </summary>
        private readonly ProcessDefinitionListCache _ProcessDefinitionListCache;
        private readonly ProcessManager _ProcessManager;

        /// <summary>
        /// Runs the Start/StopWatchingAsync work and then the completion step, which raises the
        /// caller's callback from the state built for that task.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncProcessDefinitionListState> _AsyncTaskTracker;

        #region Constructors

        /// <summary>
        /// Constructs a new <see cref="ProcessDefinitionList" /> for the specified <see cref="ProcessManager" />.
        /// </summary>
        /// <param name="processManager">ProcessManager of the Session.</param>
        public ProcessDefinitionList(ProcessManager processManager)
        {
            _ProcessManager = processManager;
            _ProcessDefinitionListCache = processManager.ProcessDefinitionListCache;
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncProcessDefinitionListState>(_ProcessManager.Session);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Checks whether the <see cref="ProcessDefinitionList"/> is watching for changes.
        /// </summary>
        public bool IsWatching
        {
            get { return _ProcessDefinitionListCache.IsWatching(this); }
        }

        #endregion

        #region StartWatching Functions

        /// <summary>
        /// The cache repeats the already-watched check under its own lock, so two concurrent
        /// StartWatching calls on one instance cannot both register; the check in the public
        /// methods only fails early.
        /// </summary>
        private ReadOnlyCollection<ProcessDefinition> StartWatchingProcessDefinitionsImpl()
        {
            return _ProcessDefinitionListCache.StartWatchingProcessDefinitions(this);
        }
        
        /// <summary>
        /// Begins watching the definition list specified for changes. If the <see cref="ProcessDefinitionList"/> is already being watched, then this method will throw an exception.
        /// </summary>
        /// <exception cref="InvalidOperationException"><see cref="ProcessDefinitionList"/> is already being watched.</exception>
        /// <exception cref="SessionDisconnectedException">The session is not connected.</exception>
        /// <exception cref="RemotingException">The server encountered an error while processing the request.</exception>
        /// <exception cref="IceLibFaultException">There was a fault while processing the request.</exception>
        /// <exception cref="ProtocolViolationException">There was an error in the message protocol.</exception>
        /// <exception cref="WebException">An error occurred while communicating with the configuration server.</exception>
        /// <exception cref="MalformedResponseException">Unexpected response from ProcessManager.</exception>
        /// <returns>A collection of <see cref="ProcessDefinition" /> for the list being watched.</returns>
        public ReadOnlyCollection<ProcessDefinition> StartWatching()
        {
            using (TraceContext.SessionIdFromSession(_ProcessManager.Session))
            {
                using (TraceTopics.ProcessAutomation.scope())
                {
                    TraceTopics.ProcessAutomation.status("Invoked.");

                    try
                    {
                        // Checked before any server call so a duplicate start fails without
                        // touching the shared cache or the subscription.
                        if (IsWatching)
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        return StartWatchingProcessDefinitionsImpl();
                    }
                    catch (Exception e)
                    {
                        // Logged and rethrown unchanged, so callers still see the exception types
                        // listed above.
                        TraceTopics.ProcessAutomation.exception(e, "InstanceId={}", _ProcessManager.InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous task to watch the Process Definition list specified for changes. If the <see cref="ProcessDefinitionList"/> is already being watched, then the Completed event will have the specified exception set to <see cref="InvalidOperationException"/>.
        /// </summary>
        /// <param name="completedCallback">Method to call on operation completion.</param>
        /// <param name="userState">User defined state information.</param>
        /// <exception cref="InvalidOperationException">Process Definition List is already being watched.</exception>
        /// <exception cref="SessionDisconnectedException">The session is not connected.</exception>
        public void StartWatchingAsync(EventHandler<AsyncGetProcessDefinitionsCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before any check, so trace lines for a call that throws here
            // still carry the id.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_ProcessManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.ProcessAutomation.status("InstanceId={}", _ProcessManager.InstanceId);

                try
                {
                    // Thrown on the calling thread, not through the Completed event: the callback
                    // is never raised when the list is already watched at call time.
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    // This overload fills only _GetCompletedCallback; the completion step below
                    // reads that field, so the two must stay paired.
                    var asyncState = new AsyncProcessDefinitionListState(taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e, "InstanceId={}", _ProcessManager.InstanceId);
                    throw;
                }
            }
        }

        private void StartWatchingAsyncPerformTask(AsyncProcessDefinitionListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProcessManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.note("InstanceId={}", _ProcessManager.InstanceId);

                try
                {
                    // The result is kept on the state object because the completion step runs
                    // separately and builds the event args from it.
                    asyncState._ProcessDefinitions = StartWatchingProcessDefinitionsImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e, "InstanceId={}", _ProcessManager.InstanceId);
                    // Rethrown so the tracker can record the exception on the state; the
                    // completion step passes asyncState.Exception to the callback, and
                    // _ProcessDefinitions stays null.
                    throw;
                }
            }
        }

        private void StartWatchingAsyncCompleted(AsyncProcessDefinitionListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProcessManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new AsyncGetProcessDefinitionsCompletedEventArgs(asyncState._ProcessDefinitions, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise is given the tracing topic and instance id so a failure in the
                // caller's handler is traced rather than thrown back through the task tracker.
                EventHelper.SafeRaise(asyncState._GetCompletedCallback, this, eventArgs, TraceTopics.ProcessAutomation, _ProcessManager.InstanceId);
            }
        }

        #endregion

        #region StopWatching Functions

        private void StopWatchingImpl()
        {
            // The cache throws if this instance is not registered, and for the last watcher it
            // also leaves the server broadcast group.
            _ProcessDefinitionListCache.StopWatchingImpl(this);
        }

        /// <summary>
        /// Ends watching the definition list specified for changes. If the <see cref="ProcessDefinitionList"/> is not being watched, then this method will throw an exception.
        /// </summary>
        /// <exception cref="InvalidOperationException"><see cref="ProcessDefinitionList"/> is not being watched.</exception>
        /// <exception cref="RemotingException">The server encountered an error while processing the request.</exception>
        /// <exception cref="IceLibFaultException">There was a fault while processing the request.</exception>
        /// <exception cref="ProtocolViolationException">There was an error in the message protocol.</exception>
        /// <exception cref="WebException">An error occurred while communicating with the configuration server.</exception>
        /// <exception cref="MalformedResponseException">Unexpected response from ProcessManager.</exception>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_ProcessManager.Session))
            {
                using (TraceTopics.ProcessAutomation.scope())
                {
                    TraceTopics.ProcessAutomation.status("Invoked.");

                    try
                    {
                        // Stopping a list that is not watched is an error, not a no-op; a second
                        // StopWatching throws.
                        if (!IsWatching)
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        StopWatchingImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.ProcessAutomation.exception(e, "InstanceId={}", _ProcessManager.InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous task to end watching the Process Definigion list specified for changes. If the <see cref="ProcessDefinitionList"/> is not being watched, then the Completed event will have the specified exception set to <see cref="InvalidOperationException"/>.
        /// </summary>
        /// <param name="completedCallback">Method to call on operation completion.</param>
        /// <param name="userState">User defined state information.</param>
        /// <exception cref="InvalidOperationException">Process Definition List is not being watched.</exception>
        /// <exception cref="SessionDisconnectedException">The session is not connected.</exception>
        public void StopWatchingAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_ProcessManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.ProcessAutomation.status("InstanceId={}", _ProcessManager.InstanceId);

                try
                {
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // This overload sets only _WatchCompletedCallback, which
                    // StopWatchingAsyncCompleted reads; choosing the other constructor would leave
                    // the callback null.
                    var asyncState = new AsyncProcessDefinitionListState(taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e, "InstanceId={}", _ProcessManager.InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncPerformTask(AsyncProcessDefinitionListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProcessManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.note("InstanceId={}", _ProcessManager.InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e, "InstanceId={}", _ProcessManager.InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncProcessDefinitionListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProcessManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Stop completion carries no definitions, so plain AsyncCompletedEventArgs is
                // enough.
                EventHelper.SafeRaise(asyncState._WatchCompletedCallback, this, eventArgs, TraceTopics.ProcessAutomation, _ProcessManager.InstanceId);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Fires whenever the list of definitions is replaced, with the definitions that were added, updated or removed.
        /// </summary>
        public event EventHandler<ProcessDefinitionListEventArgs> ProcessDefinitionsListChanged;

        /// <summary>
        /// Fires whenever definitions are modified, with the definitions that were updated.
        /// </summary>
        public event EventHandler<ProcessDefinitionListEventArgs> ProcessDefinitionChanged;

        /// <summary>
        /// Called by the shared cache for every registered watcher; sender is the one passed to the
        /// message handler, not this list.
        /// </summary>
        internal void HandleProcessDefinitionsListChanged(object sender, ProcessDefinitionListEventArgs eventArgs)
        {
            EventHelper.SafeRaise(ProcessDefinitionsListChanged, sender, eventArgs, TraceTopics.ProcessAutomation);
        }

        internal void HandleProcessDefinitionChanged(object sender, ProcessDefinitionListEventArgs eventArgs)
        {
            EventHelper.SafeRaise(ProcessDefinitionChanged, sender, eventArgs, TraceTopics.ProcessAutomation);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a collection of definitions from the ProcessDefinitionList.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> ProcessDefinitions
        {
            // Reads the shared cache directly, so it answers even when this instance is not
            // watching; when no instance watches, the cache is empty.
            get { return _ProcessDefinitionListCache.ProcessDefinitions; }
        }

        #endregion

        #region AsyncProcessDefinitionListState Class

        /// <summary>
        /// One state type serves start and stop; only the callback field matching the constructor
        /// used is non-null.
        /// </summary>
        private class AsyncProcessDefinitionListState : AsyncTaskState
        {
            public readonly EventHandler<AsyncCompletedEventArgs> _WatchCompletedCallback;
            public readonly EventHandler<AsyncGetProcessDefinitionsCompletedEventArgs> _GetCompletedCallback;

            public ReadOnlyCollection<ProcessDefinition> _ProcessDefinitions;

            public AsyncProcessDefinitionListState(long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _WatchCompletedCallback = completedCallback;
            }

            public AsyncProcessDefinitionListState(long taskId, EventHandler<AsyncGetProcessDefinitionsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _GetCompletedCallback = completedCallback;
            }
        }

        #endregion
    }

    /// <summary>
    /// Provides the shared cache behind the StartWatching/StopWatching functionality of <see cref="ProcessDefinitionList"/>.
    /// </summary>
    internal class ProcessDefinitionListCache
    {
        /// <summary>
        /// Doubles as the lock guarding watcher registration and the join/leave server exchange, so
        /// only one start or stop runs them at a time.
        /// </summary>
        private readonly List<ProcessDefinitionList> _Watchers = new List<ProcessDefinitionList>();
        private readonly ProcessManager _ProcessManager;
        /// <summary>
        /// Ids compare without case, so two definitions whose ids differ only in case count as one
        /// key; adding both to a fresh dictionary throws.
        /// </summary>
        private Dictionary<string, ProcessDefinition> _CachedProcessDefinitions = new Dictionary<string, ProcessDefinition>(StringComparer.InvariantCultureIgnoreCase);

        internal ProcessDefinitionListCache(ProcessManager processManager)
        {
            _ProcessManager = processManager;
            // Handlers are registered once for the lifetime of the cache, whether or not anyone is
            // watching; a registration failure is only traced, and then change messages are never
            // handled.
            RegisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            using (TraceTopics.ProcessAutomation.scope())
            {
                try
                {
                    TraceTopics.ProcessAutomation.status("InstanceId={}", _ProcessManager.InstanceId);
                    EventHandler<MessageReceivedEventArgs> eventHandler = HandleProcessDefinitionsListChanged;
                    _ProcessManager.Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_SavedWorkflowsListChanged, eventHandler);
                    eventHandler = HandleProcessDefinitionChanged;
                    _ProcessManager.Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_SavedWorkflowChanged, eventHandler);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                }
            }
        }

        /// <summary>
        /// Checks whether a <see cref="ProcessDefinitionList"/> is watching for changes.
        /// </summary>
        public bool IsWatching(ProcessDefinitionList watcher)
        {
            lock (_Watchers)
            {
                return _Watchers.Contains(watcher);
            }
        }

        /// <summary>
        /// Gets the collection of initial definitions for a ProcessDefinitionList while beginning its watching of them.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> StartWatchingProcessDefinitions(ProcessDefinitionList watcher)
        {
            lock (_Watchers)
            {
                if (_Watchers.Contains(watcher))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                }

                // Only the first watcher fetches the full list and joins the broadcast group;
                // later watchers get the list already cached.
                if (_Watchers.Count == 0)
                {
                    lock (_CachedProcessDefinitions)
                    {
                        // Emptied before the request so a failed request leaves no stale data; the
                        // watcher is not added when the send throws.
                        _CachedProcessDefinitions.Clear();
                    }

                    // Send a message to the server to join/leave the broadcast group.
                    _ProcessManager.Session.CheckSession();
                    var requestMessage = _ProcessManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_WatchSavedWorkflows);
                    // The trailing true asks to join the broadcast group; StopWatchingImpl sends
                    // the same message with false to leave.
                    requestMessage.Payload.Writer.Write(_ProcessManager.Session.UserId).Write(true);
                    var responseMessage = _ProcessManager.Session.SendMessageAndThrowIfError(requestMessage);
                    
                    // Get all the Definitions
                    var totalProcessDefinitions = responseMessage.Payload.Reader.ReadUInt32();
                    // Built in a separate dictionary and swapped in whole, so readers never see a
                    // half-filled list; a duplicate id makes Add throw and the old, cleared cache
                    // stays.
                    var updatesCache = new Dictionary<string, ProcessDefinition>(StringComparer.InvariantCultureIgnoreCase);

                    for (uint i = 0; i < totalProcessDefinitions; i++)
                    {
                        var processDefinition = new ProcessDefinition(_ProcessManager, responseMessage.Payload.Reader);
                        updatesCache.Add(processDefinition.Id, processDefinition);
                    }

                    // Assigned without the _CachedProcessDefinitions lock; code that locks the old
                    // instance and code that locks this new one do not exclude each other.
                    _CachedProcessDefinitions = updatesCache;
                }

                // Added only after the server exchange succeeded, so a failed start leaves the
                // list not watching.
                _Watchers.Add(watcher);

                return ProcessDefinitions;
            }
        }

        public void StopWatchingImpl(ProcessDefinitionList watcher)
        {
            lock (_Watchers)
            {
                if (!_Watchers.Contains(watcher))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }

                // The last watcher leaves the group; any other watcher just unregisters while the
                // subscription and cache remain.
                if (_Watchers.Count == 1)
                {
                    // Remove all the cached Definitions
                    lock (_CachedProcessDefinitions)
                    {
                        _CachedProcessDefinitions.Clear();
                    }

                    // Send message to the server to join/leave the broadcast group.
                    if (_ProcessManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        // With the session down the leave message is skipped, but the watcher is
                        // still removed, so stopping works while disconnected.
                        TraceTopics.ProcessAutomation.status("Session.ConnectionState is not Up. Session is in the disconnected state.");
                    }
                    else
                    {
                        var requestMessage = _ProcessManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_WatchSavedWorkflows);
                        requestMessage.Payload.Writer.Write(_ProcessManager.Session.UserId).Write(false);
                        // If this send throws, the cache is already cleared but the watcher stays
                        // registered and IsWatching stays true.
                        _ProcessManager.Session.SendMessageAndThrowIfError(requestMessage);
                    }
                }

                // Remove entry from collection
                _Watchers.Remove(watcher);
            }
        }

        #region Event Handler

        /// <summary>
        /// Message 621 carries the full current list; comparing it with the previous cache yields
        /// the Added, Updated and Removed sets.
        /// </summary>
        internal void HandleProcessDefinitionsListChanged(object sender, MessageReceivedEventArgs eventArgs)
        {
            var message = eventArgs.Message;
            using (TraceTopics.ProcessAutomation.scope())
            {
                try
                {
                    TraceTopics.ProcessAutomation.status("Invoked.");

                        // Add all the new Definitions.
                        var totalProcessDefinitions = message.Payload.Reader.ReadUInt32();
                        var updatedCache = new Dictionary<string, ProcessDefinition>(StringComparer.InvariantCultureIgnoreCase);

                        for (uint i = 0; i < totalProcessDefinitions; i++)
                        {
                            var processDefinition = new ProcessDefinition(_ProcessManager, message.Payload.Reader);
                            updatedCache.Add(processDefinition.Id, processDefinition);
                        }

                        // Captures the current dictionary before locking; the diff uses this
                        // reference even if the field is swapped meanwhile.
                        var localCache = _CachedProcessDefinitions;

                        try
                        {
                            ProcessDefinitionListEventArgs updatedProcessDefinitionList;

                            lock(_CachedProcessDefinitions)
                            {
                                // No cached list, so all definitions are new.
                                if (_CachedProcessDefinitions.Count == 0)
                                {
                                    updatedProcessDefinitionList = new ProcessDefinitionListEventArgs(updatedCache);
                                }
                                else
                                {
                                    updatedProcessDefinitionList = new ProcessDefinitionListEventArgs(localCache, updatedCache);
                                }

                                // Replaced with the received list even when nobody is watching, so
                                // the field never falls back to an earlier list.
                                _CachedProcessDefinitions = updatedCache;
                            }

                            TraceTopics.ProcessAutomation.note("Calling event handler");
                            // Enumerated over a copy taken under the _Watchers lock, so a Start or
                            // Stop during notification does not disturb the enumeration.
                            ProcessDefinitionList[] watchers;
                            lock (_Watchers)
                            {
                                watchers = _Watchers.ToArray();
                            }
                            foreach (var watcher in watchers)
                            {
                                watcher.HandleProcessDefinitionsListChanged(sender, updatedProcessDefinitionList);
                            }
                        }
                        catch (Exception e)
                        {
                            TraceTopics.ProcessAutomation.exception(e);
                            throw;
                        }
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Message 622 carries only changed definitions; ids already cached are replaced, new ids
        /// added, and nothing is ever removed here.
        /// </summary>
        internal void HandleProcessDefinitionChanged(object sender, MessageReceivedEventArgs eventArgs)
        {
            var message = eventArgs.Message;
            using (TraceTopics.ProcessAutomation.scope())
            {
                try
                {
                    TraceTopics.ProcessAutomation.status("Invoked.");

                    var cacheChangesCount = message.Payload.Reader.ReadUInt32();
                    var cacheChanges = new List<ProcessDefinition>();

                    lock (_CachedProcessDefinitions)
                    {
                        for (uint i = 0; i < cacheChangesCount; i++)
                        {
                            var processDefinition = new ProcessDefinition(_ProcessManager, message.Payload.Reader);
                            // Definition with id already exists.
                            if (_CachedProcessDefinitions.ContainsKey(processDefinition.Id))
                            {
                                _CachedProcessDefinitions[processDefinition.Id] = processDefinition;
                            }
                            else
                            {
                                _CachedProcessDefinitions.Add(processDefinition.Id, processDefinition);
                            }
                            // Added and replaced definitions both go into the Updated list; the
                            // event does not tell them apart.
                            cacheChanges.Add(processDefinition);
                        }
                    }

                    try
                    {
                        TraceTopics.ProcessAutomation.note("Calling event handler");
                        var processDefinitionListEventArgs = new ProcessDefinitionListEventArgs(cacheChanges);
                        ProcessDefinitionList[] watchers;
                        lock (_Watchers)
                        {
                            watchers = _Watchers.ToArray();
                        }
                        foreach (var watcher in watchers)
                        {
                            watcher.HandleProcessDefinitionChanged(sender, processDefinitionListEventArgs);
                        }
                    }
                    catch (Exception e)
                    {
                        TraceTopics.ProcessAutomation.exception(e);
                        throw;
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        #endregion

        public ReadOnlyCollection<ProcessDefinition> ProcessDefinitions
        {
            get
            {
                List<ProcessDefinition> cacheProcessDefinitionList;
                lock (_CachedProcessDefinitions)
                {
                    // Copied under the lock so callers get a snapshot that later cache changes do
                    // not affect; order follows the dictionary, not the server.
                    cacheProcessDefinitionList = new List<ProcessDefinition>(_CachedProcessDefinitions.Values);
                }

                return cacheProcessDefinitionList.AsReadOnly();
            }
        }
    }
}
