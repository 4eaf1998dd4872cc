using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib;
using PELMEDEX.ThinBridge;
using PELMEDEX.Ion.Serialization;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Descriptor for an item that can change.
    /// </summary>
    internal class SmsBrokerAccountAssociationsList
    {
        #region Class members

        /// <summary>
        /// Lock object.
        /// </summary>
        private readonly object _Lock;

        /// <summary>
        /// Private member for the Session property.
        /// </summary>
        private readonly Session _Session;

        /// <summary>
        /// Private member for the UserAssociations property.
        /// </summary>
        private List<SmsBrokerAccount> _UserAssociations;

        /// <summary>
        /// Private member for the WorkgroupAssociations property.
        /// </summary>
        private Dictionary<string, List<SmsBrokerAccount>> _WorkgroupAssociations;


        #region Watch Members
        /// <summary>
        /// Keeps track of whether or not watch is on.
        /// </summary>
        private bool _WatchStarted = false;

        /// <summary>
        /// Event that is raised when there is a change from the server side.
        /// </summary>
        internal event EventHandler<ListChangedEventArgs> ListChanged;

        /// <summary>
        /// Keeps track of the state of watch related async events.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncChangeWatchState> _AsyncTaskTracker;
        #endregion
        #endregion // Class members

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The session to work in.</param>
        private SmsBrokerAccountAssociationsList(Session session)
        {
            // Every instance comes from GetInstance, so each session has at most one list while
            // the cache keeps it alive, and the message handler below is registered once per
            // instance.
            _Session = session;
            _Lock = new object();
            // Both collections start empty and not null, so ToString and the property getters work
            // before any watch starts.
            _UserAssociations = new List<SmsBrokerAccount>();
            _WorkgroupAssociations = new Dictionary<string, List<SmsBrokerAccount>>();

            // Watch variable initialize
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncChangeWatchState>(_Session);
            _WatchStarted = false;

            // Register change notification
            EventHandler<MessageReceivedEventArgs> handler = HandleChangeNotification;
            // Registration happens in the constructor, so server updates are handled as long as
            // this instance lives. They are handled even when no watch is active.
            _Session.RegisterMessageHandler((uint)InstantMessageId.UnsolicitedSmsBrokerAccountAssociationsMessageId,
                                            handler);
        }
        #endregion // Constructor
        #region Static methods

        /// <summary>
        /// Caches the instances of this class.
        /// Cached for: WatchStarted state; Registration of event handlers that need to run while
        /// the result of this class exists.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, SmsBrokerAccountAssociationsList> _DirectoriesManagerCache = new ManagedWeakReferenceCache<Session, SmsBrokerAccountAssociationsList>(TraceTopics.People);

        /// <summary>
        /// Returns a new or cached instance of this class.
        /// </summary>
        /// <param name="session">The current IceLib session.</param>
        internal static SmsBrokerAccountAssociationsList GetInstance(Session session)
        {
            // GetOrCreate returns the cached instance for this session when one exists. Callers
            // therefore share the watch state, and a second StartWatch from another caller fails
            // with ObjectAlreadyWatched.
            return _DirectoriesManagerCache.GetOrCreate(session,
                                                        () =>
                                                        new SmsBrokerAccountAssociationsList(session));
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets the user associations.
        /// </summary>
        internal IList<SmsBrokerAccount> UserAssociations
        {
            get
            {
                lock (_Lock)
                {
                    // AsReadOnly wraps the current list, so it stays current until the field is
                    // replaced. A stop clears that list in place, so a view taken earlier becomes
                    // empty. Start and server updates put in a new list, so a view taken earlier
                    // keeps the old contents.
                    return _UserAssociations.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Dictionary mapping each workgroup with its associations.
        /// </summary>
        internal IDictionary<string, List<SmsBrokerAccount>> WorkgroupAssociations
        {
            get
            {
                lock (_Lock)
                {
                    // Only the dictionary is wrapped. The inner List values can still be changed
                    // by callers, and those changes affect the stored data.
                    return new ReadOnlyDictionary<string, List<SmsBrokerAccount>>(_WorkgroupAssociations);
                }
            }

        }
        /// <summary>
        /// Indicates whether or not the change watch has been started.
        /// </summary>
        internal bool WatchStarted
        {
            get
            {
                // Read under the lock because async tasks and server notifications write
                // _WatchStarted on other threads.
                lock (_Lock) { return _WatchStarted; }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Reads an individual broker account setting.
        /// </summary>
        /// <param name="reader">The BinaryReader to read the value from.</param>
        /// <param name="associationType">Type of association.</param>
        /// <param name="association">Which association this is.</param>
        private SmsBrokerAccount ReadSmsBrokerAccount(BinaryReader reader, SmsBrokerAccountAssociationType associationType, string association)
        {
            // The field order key, workgroup, help must match what the server writes. Changing it
            // breaks every record after the first.
            string key = reader.ReadString();
            string workgroup = reader.ReadString();
            string help = reader.ReadString();

            return new SmsBrokerAccount( key, workgroup, help, associationType, association );
        }
        /// <summary>
        /// Reads a list of individual broker account settings.
        /// </summary>
        /// <param name="reader">The BinaryReader to read the value from.</param>
        /// <param name="associationType">Type of association.</param>
        /// <param name="association">Which association this is.</param>
        private List<SmsBrokerAccount> ReadSmsBrokerAccounts(BinaryReader reader, SmsBrokerAccountAssociationType associationType, string association)
        {
            List<SmsBrokerAccount> value = new List<SmsBrokerAccount>();

            // ReadSequence fills the list as it reads the sequence, so an empty sequence gives an
            // empty list and not null.
            reader.ReadSequence(value, x => ReadSmsBrokerAccount(reader, associationType, association));

            return value;
        }
        /// <summary>
        /// Reads the broker account settings of one workgroup.
        /// </summary>
        /// <param name="reader">The BinaryReader to read the value from.</param>
        /// <param name="associationType">Type of association.</param>
        private KeyValuePair<string, List<SmsBrokerAccount>> ReadSmsBrokerAccountAssociation(BinaryReader reader, SmsBrokerAccountAssociationType associationType)
        {
            string key = reader.ReadString();
            // The associationType parameter is not used here. Each entry is tagged Workgroup, and
            // the workgroup key read above is passed as the association.
            List<SmsBrokerAccount> value = ReadSmsBrokerAccounts(reader, SmsBrokerAccountAssociationType.Workgroup, key);

            return new KeyValuePair<string, List<SmsBrokerAccount>>(key, value);
        }
        /// <summary>
        /// Reads workgorup individual broker account settings into a dictionary.
        /// </summary>
        /// <param name="reader">The BinaryReader to read the value from.</param>
        /// <param name="associationType">Type of association.</param>
        private Dictionary<string, List<SmsBrokerAccount>> ReadSmsBrokerAccountAssociations(BinaryReader reader, SmsBrokerAccountAssociationType associationType)
        {
            List<KeyValuePair<string, List<SmsBrokerAccount>>> value = new List<KeyValuePair<string, List<SmsBrokerAccount>>>();

            reader.ReadSequence(value, kvpConverter => ReadSmsBrokerAccountAssociation(reader, associationType) );

            // ToDictionary throws ArgumentException if the server sends the same workgroup key
            // twice, and the whole read fails.
            return value.ToDictionary(listItem => listItem.Key, listItem => listItem.Value);
        }

        /// <summary>
        /// Performs the change watch start or stop operation.
        /// </summary>
        /// <param name="startWatch">Whether to start watch.</param>
        private void ChangeWatchImpl(bool startWatch)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    // The state is read once, outside the lock. Two calls running at the same time
                    // can both pass these checks.
                    bool hasWatchStarted = this.WatchStarted;
                    // Don't try and stop the watch if it hasn't started.
                    if (!startWatch && !hasWatchStarted)
                    {
                        TraceTopics.People.status("Can't stop a watch that hasn't started.");
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // Don't try and start the watch after it's been started already.
                    if (startWatch)
                    {
                        if (hasWatchStarted)
                        {
                            TraceTopics.People.status("Can't start a watch that's already started.");
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }
                    }

                    // If the connection is down, a start throws. A stop clears the local state
                    // without telling the server, so it still succeeds.
                    if (_Session.ConnectionState == ConnectionState.Up)
                    {
                        Message message = _Session.CreateMessage((uint)InstantMessageId.SmsBrokerAccountAssociationsChangeWatchRequest);
                        BinaryWriter writer = new BinaryWriter(message.Payload.Writer.BaseStream);
                        writer.WriteMarkerStart();
                        writer.Write(startWatch);
                        writer.WriteMarkerEnd();

                        // SendMessageAndThrowIfError throws on a server error. In that case none
                        // of the state below changes, and WatchStarted keeps its old value.
                        Message responseMessage = _Session.SendMessageAndThrowIfError(message);
                        if (startWatch)
                        {
                            BinaryReader reader = new BinaryReader(responseMessage.Payload.Reader.BaseStream);
                            reader.ReadMarkerStart();
                            // The user list and workgroup dictionary are replaced together under
                            // one lock, and the watch is marked started with them. Readers never
                            // see one set updated without the other.
                            lock (_Lock)
                            {
                                // The response payload holds the user accounts first and then the
                                // workgroup map, in that order.
                                _UserAssociations = ReadSmsBrokerAccounts(reader, SmsBrokerAccountAssociationType.Agent, _Session.UserId);
                                _WorkgroupAssociations = ReadSmsBrokerAccountAssociations( reader, 
                                                                                           SmsBrokerAccountAssociationType.Workgroup );

                                _WatchStarted = true;
                            }
                            // The end marker is read outside the lock. If it fails, the new data
                            // and WatchStarted stay set even though the exception reaches the
                            // caller.
                            reader.ReadMarkerEnd();
                        }
                        else
                        {
                            lock (_Lock)
                            {
                                // The collections are cleared in place, not replaced, so read-only
                                // views given out earlier become empty.
                                _UserAssociations.Clear();
                                _WorkgroupAssociations.Clear();
                                _WatchStarted = false;
                            }
                        }

                        TraceTopics.People.status("Watch {}.\n{}", startWatch ? "started" : "stopped", this);
                    }
                    else
                    {
                        TraceTopics.People.status("Connection was not up, so watch was not {}.", startWatch ? "started" : "stopped");
                        if (startWatch) { throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("NO_SESSION_ERROR")); }

                        lock (_Lock)
                        {
                            _UserAssociations.Clear();
                            _WorkgroupAssociations.Clear();
                            _WatchStarted = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        #endregion // Private methods

        #region Internal methods
        /// <summary>
        /// Starts watch on the broker accounts of the agent.
        /// </summary>
        internal void StartWatch()
        {
            // A task id is created here even though the call runs synchronously; it is not used
            // afterwards.
            _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.People.scope())
                {
                    TraceTopics.People.status("Invoked.");

                    try
                    {
                        // Runs on the caller's thread and throws straight to the caller. The async
                        // version reports errors through the completion callback.
                        ChangeWatchImpl(true);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Creates a task to start watch on the broker accounts of the agent.
        /// </summary>
        internal void StartWatchAsync(EventHandler<ChangeWatchAsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The same taskId goes into the trace context and into the state, so the trace entries
            // of the worker and the completion can be matched to this call.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.People.status("Invoked.");

                    try
                    {
                        AsyncChangeWatchState state = new AsyncChangeWatchState(true,
                                                                                taskId,
                                                                                completedCallback,
                                                                                userState);

                        // The tracker runs ChangeWatchAsyncPerformTask and then
                        // ChangeWatchAsyncTaskCompleted. An exception rethrown by the perform step
                        // is expected to arrive in asyncState.Exception.
                        _AsyncTaskTracker.PerformTask(state,
                                                      ChangeWatchAsyncPerformTask,
                                                      ChangeWatchAsyncTaskCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Stops watch on the broker accounts for the agent.
        /// </summary>
        internal void StopWatch()
        {
            _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.People.scope())
                {
                    TraceTopics.People.status("Invoked.");

                    try
                    {
                        ChangeWatchImpl(false);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Stops watch on the broker accounts for the agent.
        /// </summary>
        internal void StopWatchAsync(EventHandler<ChangeWatchAsyncCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked.");

                try
                {
                    AsyncChangeWatchState state = new AsyncChangeWatchState(false,
                                                                            taskId,
                                                                            completedCallback,
                                                                            userState);

                    _AsyncTaskTracker.PerformTask(state,
                                                  ChangeWatchAsyncPerformTask,
                                                  ChangeWatchAsyncTaskCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }


        /// <summary>
        /// This is the workhorse for the start/stop watch asynchronous task.
        /// </summary>
        /// <param name="asyncState">The asynchornous state that contains everything you need to perform this task.</param>
        private void ChangeWatchAsyncPerformTask(AsyncChangeWatchState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                using (TraceTopics.People.scope())
                {
                    TraceTopics.People.status("Invoked.");
                    try
                    {
                        ChangeWatchImpl(asyncState.StartWatch);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        // Rethrown so the tracker records the failure in the state, and the
                        // completion callback receives it as Error.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The completion event for the asynchronous start/stop watch task.
        /// </summary>
        /// <param name="asyncState">The asynchronous state of whether it's a start or a stop watch.</param>
        private void ChangeWatchAsyncTaskCompleted(AsyncChangeWatchState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The current lists are always passed, whatever the outcome. After a stop or a
                // failed start, they are the empty or previous collections, not null.
                ChangeWatchAsyncCompletedEventArgs e = new ChangeWatchAsyncCompletedEventArgs(asyncState.StartWatch,
                                                                                              UserAssociations,
                                                                                              WorkgroupAssociations,
                                                                                              asyncState.Exception,
                                                                                              asyncState.Cancelled,
                                                                                              asyncState.UserState);

                // SafeRaise is given the callback and sender, with the trace topic. A null
                // callback is passed the same way as any other.
                EventHelper.SafeRaise( asyncState.StartWatchCompletedCallback, this, e, TraceTopics.People );
            }
        }
        #endregion // Internal methods

        #region Event Handlers
        /// <summary>
        /// Handles broker account association change notification.
        /// </summary>
        /// <param name="message">Notification message.</param>
        private void HandleSmsBrokerAccountAssociationsUpdated(Message message)
        {
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked.");

                try
                {
                    BinaryReader reader = new BinaryReader(message.Payload.Reader.BaseStream);
                    reader.ReadMarkerStart();
                    // Server pushes replace both collections under one lock, using the same layout
                    // as the start-watch response. A push that arrives before any watch still
                    // fills them.
                    lock (_Lock)
                    {
                        _UserAssociations = ReadSmsBrokerAccounts(reader, SmsBrokerAccountAssociationType.Agent, _Session.UserId);
                        _WorkgroupAssociations = ReadSmsBrokerAccountAssociations( reader, 
                                                                                   SmsBrokerAccountAssociationType.Workgroup );
                    }
                    reader.ReadMarkerEnd();
                    TraceTopics.People.status("Updated: {}", this);
                    // The getters are called again after the lock is released. A stop that runs in
                    // between can leave the event args with cleared data.
                    ListChangedEventArgs e = new ListChangedEventArgs(UserAssociations, WorkgroupAssociations);

                    EventHelper.SafeRaise( ListChanged, this, e, TraceTopics.People );
                        
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    // Rethrows into the session's message dispatch. Even then, the collections may
                    // already have been replaced before the failure.
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the change notification from server.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The data associated with the event.</param>
        private void HandleChangeNotification(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                TraceTopics.People.status("Invoked. EventID={}", e.Message.EventID.ToString());
                switch (e.Message.EventID)
                {
                    // Only the id registered in the constructor is expected. The default case is
                    // there for ids sent to this handler by mistake.
                    case (uint)InstantMessageId.UnsolicitedSmsBrokerAccountAssociationsMessageId:
                        {
                            HandleSmsBrokerAccountAssociationsUpdated(e.Message);
                            break;
                        }
                    default:
                        {
                            TraceTopics.People.warning("Unknown message received EventID={}", e.Message.EventID.ToString());
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                TraceTopics.People.exception(ex);
                throw;
            }
        }
        #endregion // Event Handlers
        #region ToString

        private string[] brokerAccountListToStringArray(IList<SmsBrokerAccount> brokerAccounts)
        {
            return brokerAccounts.Select( x => x.ToString() ).ToArray();
        }

        /// <summary>
        /// Returns a string version of this object.
        /// </summary>
        /// <returns>A string describing this object.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // The lock keeps the collections from changing partway through formatting.
            // ChangeWatchImpl calls this only after its own lock is released, so there is no
            // nested locking.
            lock (_Lock)
            {
                sb.Append("SMS Broker Account Associations List:\n");
                
                sb.Append("    User:\n");
                sb.Append("        ");
                // With an empty user list, Join gives an empty string, so the User section shows
                // one indented blank line.
                sb.Append( String.Join( "\n        ", 
                                       brokerAccountListToStringArray( _UserAssociations ) ) );
                sb.Append("\n");

                sb.Append("    Workgroups:\n");
                foreach ( KeyValuePair<string, List<SmsBrokerAccount>> kvp in _WorkgroupAssociations)
                {
                    sb.AppendFormat("        {0}:\n", kvp.Key);
                    sb.Append("            ");
                    sb.Append(String.Join("\n            ", brokerAccountListToStringArray(kvp.Value)));
                    sb.Append("\n");
                }
            }

            return sb.ToString();
        }
        #endregion


        /// <summary>
        /// Keeps track of state varibles that need to travel over async threads for 
        /// the watch broker account asssociations operations.
        /// </summary>
        private class AsyncChangeWatchState : AsyncTaskState
        {
            private readonly bool _StartWatch;
            /// <summary>
            /// Private member for the StartWatchCompletedCallback property.
            /// </summary>
            private readonly EventHandler<ChangeWatchAsyncCompletedEventArgs> _StartWatchCompletedCallback;

            #region Properties
            /// <summary>
            /// Who to notify upon completion.
            /// </summary>
            internal EventHandler<ChangeWatchAsyncCompletedEventArgs> StartWatchCompletedCallback
            {
                get { return _StartWatchCompletedCallback; }
            }

            internal bool StartWatch
            {
                get { return _StartWatch; }
            }
            #endregion

            internal AsyncChangeWatchState(bool startWatch,
                                           long taskId,
                                           EventHandler<ChangeWatchAsyncCompletedEventArgs> StartWatchCompletedCallback,
                                           object userState)
                : base(taskId, userState)
            {
                _StartWatchCompletedCallback = StartWatchCompletedCallback;
                _StartWatch = startWatch;
            }
        }

        /// <summary>
        /// Async completion eventargs for watch off of broker account assocations.
        /// </summary>
        internal class ChangeWatchAsyncCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
        {
            internal bool StartWatch
            {
                get;
                private set;
            }

            /// <summary>
            /// User associations, is non-null only if the change was a start watch and error is not set.
            /// </summary>
            internal IList<SmsBrokerAccount> UserAssociations
            {
                get;
                private set;
            }

            /// <summary>
            /// Workgroup associations, is non-null only if the change was a start watch and error is not set.
            /// </summary>
            internal IDictionary<string, List<SmsBrokerAccount>> WorkgroupAssociations
            {
                get;
                private set;
            }

            internal ChangeWatchAsyncCompletedEventArgs( bool startWatch, 
                                                         IList<SmsBrokerAccount> userAssociations,
                                                         IDictionary<string, List<SmsBrokerAccount>> workgroupAssociations,
                                                         Exception error,
                                                         bool cancelled,
                                                         object userState )
                : base( error, cancelled, userState )
            {
                this.StartWatch = startWatch;
                this.UserAssociations = userAssociations;
                this.WorkgroupAssociations = workgroupAssociations;
            }
        }

        /// <summary>
        /// Required parameter for ListChanged event.
        /// </summary>
        internal class ListChangedEventArgs : EventArgs
        {
            /// <summary>
            /// User associations.
            /// </summary>
            internal IList<SmsBrokerAccount> UserAssociations
            {
                get;
                private set;
            }

            /// <summary>
            /// Workgroup associations.
            /// </summary>
            internal IDictionary<string, List<SmsBrokerAccount>> WorkgroupAssociations
            {
                get; 
                private set;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="userAssociations">The association list of the user.</param>
            /// <param name="workgroupAssociations">The association list of the workgroups.</param>
            internal ListChangedEventArgs(IList<SmsBrokerAccount> userAssociations, IDictionary<string, List<SmsBrokerAccount>> workgroupAssociations)
            {
                this.UserAssociations = userAssociations;
                this.WorkgroupAssociations = workgroupAssociations;
            }
        }
    }
}
