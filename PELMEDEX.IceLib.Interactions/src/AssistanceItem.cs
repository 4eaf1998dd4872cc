using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// AssistanceItem represents a distinct assistance call within the UM package.
    /// 
    /// The AssistanceItem class provides methods to monitor and interact with
    /// an existing assistance call.
    /// </summary>
    public class AssistanceItem
    {
        // Holds the instance id for this object.  This is used to target this object for tracing.
        private readonly InstanceId _InstanceId = new InstanceId();

        // Holds the state of this assistance item.  If this is active or completed.
        private AssistanceItemState _State;

        // Holds the assistance item id for this instance.
        private string _AssistanceItemId;

        // Station holds the station from which the request was originated.
        private string _Station;

        // Workgroup holds the workgroup to which the request was sent.
        private string _Workgroup;

        // Extension holds the extension from which the request was originated.
        private string _Extension;

        // Holds the interaction id to which this assitance item belongs.
        private InteractionId _InteractionId;

        // InitiationTime holds the time this assistance item was first created.
        private DateTime _InitiationTime;

        // Holds the list of participants for this assistance request.
        private List<AssistanceParticipant> _Participants = new List<AssistanceParticipant>();

        // Holds the list of messages for this assistance request.
        private List<AssistanceMessage> _Messages = new List<AssistanceMessage>();

        // Holds the InteractionsManager.
        private readonly InteractionsManager _InteractionsManager;

        // Holds the Task Tracker.
        private readonly AsyncTaskTracker<AsyncAssistanceItemState> _AsyncTaskTracker;

        // Holds the AssistanceItemCache.
        private readonly AssistanceItemCache _AssistanceItemCache;

        /// <summary>
        /// Gets a list of AssistanceParticipant that describes who
        /// participated in this assistance request.
        /// </summary>
        public ReadOnlyCollection<AssistanceParticipant> Participants
        {
            // The wrapper is over a copy taken under the lock, so participants added or removed
            // later do not show through it.
            get
            {
                lock (_Participants)
                {
                    return new List<AssistanceParticipant>(_Participants).AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Gets a list of all AssistanceMessages associated with this
        /// assistance request.
        /// </summary>
        public ReadOnlyCollection<AssistanceMessage> Messages
        {
            // The wrapper is over a copy taken under the lock, so messages added later do not
            // show through it.
            get
            {
                lock (_Messages)
                {
                    return new List<AssistanceMessage>(_Messages).AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Gets or sets the state (active or completed) of this assistance request.
        /// Use OnAssistanceItemStateChanged to broadcast event.
        /// </summary>
        public AssistanceItemState State
        {
            get { return _State; }
            internal set
            {
                // Setting the state raises no event; the internal caller must call
                // OnAssistanceItemStateChanged itself so subscribers learn of the change.
                _State = value;
            }
        }

        /// <summary>
        /// Gets or sets the assistance item id for this instance.
        /// </summary>
        public string AssistanceItemId
        {
            get { return _AssistanceItemId; }
            internal set { _AssistanceItemId = value; }
        }

        /// <summary>
        /// Gets or sets the station from which the assistance item originated.
        /// </summary>
        public string Station
        {
            get { return _Station; }
            internal set { _Station = value; }
        }

        /// <summary>
        /// Gets or sets the work group to which the assistance item was issued.
        /// </summary>
        public string Workgroup
        {
            get { return _Workgroup; }
            internal set { _Workgroup = value; }
        }

        /// <summary>
        /// Gets or sets the extension from which the assistance item originated.
        /// </summary>
        public string Extension
        {
            get { return _Extension; }
            internal set { _Extension = value; }
        }

        /// <summary>
        /// Gets or sets the interaction id of the interaction to which this 
        /// assistance item belongs.
        /// </summary>
        public InteractionId InteractionId
        {
            get { return _InteractionId; }
            internal set { _InteractionId = value; }
        }

        /// <summary>
        /// Gets or sets the initiation time for this assistance item.
        /// </summary>
        public DateTime InitiationTime
        {
            get { return _InitiationTime; }
            internal set { _InitiationTime = value; }
        }

        /// <summary>
        /// Gets the problem description for this assistance item.  This
        /// is the first message of the assistance item.
        /// </summary>
        public string ProblemDescription
        {
            get
            {
                string description = string.Empty;
                // Locks the same list AddMessage locks, so the count check and the read of the
                // first element see one consistent list.
                lock (_Messages)
                {
                    // With no messages yet, the description stays an empty string rather than
                    // null.
                    if (_Messages.Count > 0)
                    {
                        description = _Messages[0].Message;
                    }
                }
                return description;
            }
        }


        /// <summary>
        /// Gets the initiating user for this assistance item.  This is the actual
        /// UM user information.
        /// </summary>
        public AssistanceParticipant InitiatingUser
        {
            get
            {
                AssistanceParticipant initiatingUser;
                lock (_Participants)
                {
                    // Takes the first participant whose action is Initiated, under the same lock
                    // AddParticipant and RemoveParticipant use. It returns null when no such
                    // participant has been added yet.
                    initiatingUser = _Participants.FirstOrDefault(participant => participant.Action == AssistanceParticipantAction.Initiated);
                }

                return initiatingUser;
            }
        }

        /// <summary>
        /// Gets the assistance item cache for this assistance item.
        /// </summary>
        internal AssistanceItemCache AssistanceItemCache
        {
            get { return _AssistanceItemCache; }
        }

        /// <summary>
        /// Occurs when a new message is added to the assitance item.
        /// </summary>
        public event EventHandler<AssistanceItemMessageAddedEventArgs> MessageAdded;

        /// <summary>
        /// Occurs when the assistance item changes.
        /// </summary>
        public event EventHandler<AssistanceItemChangedEventArgs> ItemChanged;

        /// <summary>
        /// Occurs when the assistance item's state changes.
        /// </summary>
        public event EventHandler<AssistanceItemStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Occurs when a new participant is added to this assistance
        /// request.
        /// </summary>
        public event EventHandler<AssistanceItemParticipantEventArgs> ParticipantAdded;

        /// <summary>
        /// Occurs when an existing participant changes.
        /// </summary>
        public event EventHandler<AssistanceItemParticipantEventArgs> ParticipantChanged;

        /// <summary>
        /// Occurs when a partticipant has been removed from the 
        /// assistance call on the server.
        /// </summary>
        public event EventHandler<AssistanceItemParticipantRemovedEventArgs> ParticipantRemoved;


        /// <summary>
        /// This is an internal constructor that is used to create this object.
        /// </summary>
        /// <param name="interactionsManager">Interactions Manager.</param>
        /// <param name="assistanceItemId">The assistance item id.</param>
        /// <param name="interactionId">The interaction id to where the assistance item belongs.</param>
        internal AssistanceItem(InteractionsManager interactionsManager, string assistanceItemId, InteractionId interactionId)
        {
            // Rejects a null manager first, because the session and the cache below are both read
            // from it.
            Guard.ArgumentNotNull(interactionsManager, "interactionsManager");

            // Set object properties.
            _InteractionsManager = interactionsManager;
            // The tracker is bound to the manager's session, so every async task of this item runs
            // against that session.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncAssistanceItemState>(interactionsManager.Session);

            // Set the new assistance item in the assistance-item-cache for this assistance-item.
            _AssistanceItemCache = interactionsManager.GetAssistanceItemCache(assistanceItemId, true);

            // Set properties.
            _AssistanceItemId = assistanceItemId;
            _InteractionId = interactionId;
        }

        #region Sending Messages

        /// <summary>
        /// Internal implementation of SendMessage.
        /// </summary>
        /// <param name="message">The message to send.</param>
        private void SendMessageImpl(string message)
        {
            TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}', InstanceId={}", _AssistanceItemId, message, _InstanceId);
            // The item keeps no sending state of its own. Messages sent here come back to this
            // object only through AddMessage and the message event.
            AssistanceItemCache.SendMessageImpl(message);
        }

        /// <summary>
        /// Sends a message to this assistance item.
        /// </summary>
        public void SendMessage(string message)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}', InstanceId={}", _AssistanceItemId, message, _InstanceId);

                try
                {
                    // Sanity checks.  Check incoming arguments.
                    Guard.ArgumentNotNullOrEmptyString(message, "message");

                    // Do call.
                    SendMessageImpl(message);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    // The bare throw keeps the original stack trace after logging.
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends a message asynchronously to the assistance item.
        /// </summary>
        public void SendMessageAsync(string message, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace contexts are opened, so every trace line of
            // this call and of the task it starts carries the same id.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}', InstanceId={}", _AssistanceItemId, message, _InstanceId);

                try
                {
                    // Check arguments.
                    Guard.ArgumentNotNullOrEmptyString(message, "message");

                    // Set async task state.
                    AsyncAssistanceItemState asyncTaskState = new AsyncAssistanceItemState(message, taskId, completedCallback, userState);

                    // Start task.
                    _AsyncTaskTracker.PerformTask(asyncTaskState, SendMessageAsyncPerformTask, SendMessageAsyncTaskCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is provided to AsyncTaskTracker and gets called when the
        /// task is executed.
        /// </summary>
        private void SendMessageAsyncPerformTask(AsyncAssistanceItemState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                // Do Action.
                try
                {
                    // Send the message.
                    SendMessageImpl(asyncState._Message);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    // Rethrowing lets the failure leave the task for the tracker, rather than
                    // being hidden here.
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is provided to AsyncTaskTracker and gets called when the async
        /// task state has finished a task.
        /// </summary>
        private void SendMessageAsyncTaskCompleted(AsyncAssistanceItemState asyncState)
        {
            // Without a callback there is nothing to report. The empty catch stops a failure while
            // building or raising the result from escaping the completion path.
            if (asyncState._CompletedCallback != null)
            {
                try
                {
                    // The outcome is read from the task state: its exception, its cancelled flag
                    // and the caller's user state.
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Completing

        /// <summary>
        /// Internal implementation method for Completing.
        /// </summary>
        private void CompleteImpl()
        {
            TraceTopics.Interactions.status("Invoked. assistanceItemId={}, InstanceId={}", _AssistanceItemId, _InstanceId);
            AssistanceItemCache.CompleteImpl();
        }

        /// <summary>
        /// Complete the assistance request.  Once this is called no more messages
        /// can be sent and this object is considered in the 'completed' state.
        /// </summary>
        public void Complete()
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. AssistanceItemId={}, InstanceId={}", _AssistanceItemId, _InstanceId);

                try
                {
                    // Check state before we do any activity.
                    if (_State == AssistanceItemState.Completed)
                    {
                        throw new InvalidOperationException("Cannot complete an assistance request that is already completed.");
                    }

                    // Do action.                    
                    CompleteImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completes the assistance item on the server asynchronously.
        /// </summary>
        public void CompleteAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. assistanceItemId={}, InstanceId={}", _AssistanceItemId, _InstanceId);

                try
                {
                    // Check state before we do any activity.
                    if (_State == AssistanceItemState.Completed)
                    {
                        throw new InvalidOperationException("Cannot complete an assistance request that is already completed.");
                    }

                    // Set async task state.
                    AsyncAssistanceItemState asyncTaskState = new AsyncAssistanceItemState(taskId, completedCallback, userState);

                    // Start task.
                    _AsyncTaskTracker.PerformTask(asyncTaskState, CompleteAsyncPerformTask, CompleteAsyncTaskCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is provided to AsyncTaskTracker and gets called when the
        /// task is executed.
        /// </summary>
        private void CompleteAsyncPerformTask(AsyncAssistanceItemState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                // Do Action.
                try
                {
                    // Only the cache call runs here. The state check was already made when the
                    // task was queued.
                    CompleteImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is provided to AsyncTaskTracker and gets called when the async
        /// task state has finished a task.
        /// </summary>
        private void CompleteAsyncTaskCompleted(AsyncAssistanceItemState asyncState)
        {
            // Without a callback there is nothing to report. Errors while raising are swallowed so
            // they cannot leave the completion path.
            if (asyncState._CompletedCallback != null)
            {
                try
                {
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Watching

        /// <summary>
        /// Indicates whether a watch is active on this assistance item.
        /// </summary>
        public bool IsWatching()
        {
            // Watch status is kept by the cache per item, so this item is passed in to ask only
            // about its own watch.
            return AssistanceItemCache.IsWatchingImpl(this);
        }

        /// <summary>
        /// Internal implementation of StartWatching.
        /// </summary>
        private void StartWatchingImpl()
        {
            TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);
            // This item is passed so the cache can tie the watch, and the events it later raises,
            // to this object.
            AssistanceItemCache.StartWatchingImpl(this);
        }

        /// <summary>
        /// Starts watching for activity on this assistance item.
        /// </summary>
        public void StartWatching()
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (var scope = TraceTopics.Interactions.scope())
            {
                // The instance id is passed as an argument, but the format string has no
                // placeholder for it.
                TraceTopics.Interactions.status("Invoked.", _InstanceId);
                try
                {
                    // Do call.
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts watching for activity on this assistance item asynchronously.
        /// </summary>
        public void StartWatchingAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // Set async task state.
                    AsyncAssistanceItemState asyncTaskState = new AsyncAssistanceItemState(taskId, completedCallback, userState);

                    // Start task.
                    _AsyncTaskTracker.PerformTask(asyncTaskState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is provided to AsyncTaskTracker and gets called when the
        /// task is executed.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncAssistanceItemState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                // Do Action.
                try
                {
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is provided to AsyncTaskTracker and gets called when the async
        /// task state has finished a task.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncAssistanceItemState asyncState)
        {
            // Without a callback there is nothing to report. Errors while raising are swallowed so
            // they cannot leave the completion path.
            if (asyncState._CompletedCallback != null)
            {
                try
                {
                    // Create event args.
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                    // Fire event.
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Internal implementation of StopWatching.
        /// </summary>
        private void StopWatchingImpl()
        {
            TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);
            // This item is passed so the cache removes only this object's watch.
            AssistanceItemCache.StopWatchingImpl(this);
        }

        /// <summary>
        /// Stops watching for activity on this assistance item.
        /// </summary>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (var scope = TraceTopics.Interactions.scope())
            {
                // The instance id is passed as an argument, but the format string has no
                // placeholder for it.
                TraceTopics.Interactions.status("Invoked.", _InstanceId);
                try
                {
                    // Do call.
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops watching for activity on this assistance item asynchronously.
        /// </summary>
        public void StopWatchingAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // Set async task state.
                    AsyncAssistanceItemState asyncTaskState = new AsyncAssistanceItemState(taskId, completedCallback, userState);

                    // Start task.
                    _AsyncTaskTracker.PerformTask(asyncTaskState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is provided to AsyncTaskTracker and gets called when the
        /// task is executed.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncAssistanceItemState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                // Do Action.
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is provided to AsyncTaskTracker and gets called when the async
        /// task state has finished a task.
        /// </summary>
        private void StopWatchingAsyncCompleted(AsyncAssistanceItemState asyncState)
        {
            // Without a callback there is nothing to report. Errors while raising are swallowed so
            // they cannot leave the completion path.
            if (asyncState._CompletedCallback != null)
            {
                try
                {
                    // Create event args.
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                    // Fire event.
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Event firers

        /// <summary>
        /// Raised when a new chat message has been added.
        /// </summary>
        internal void OnAssistanceItemMessageAdded(AssistanceItemMessageAddedEventArgs e)
        {
            // When nothing is subscribed, the raise is skipped. SafeRaise takes the trace topic
            // and instance id so a failing handler can be logged against this object.
            if (MessageAdded != null)
            {
                EventHelper.SafeRaise(MessageAdded, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Raised when the state of the assistance item changes, whether it's completed or active.
        /// </summary>
        /// <param name="e">Assistance Item state changed event arguments.</param>
        internal void OnAssistanceItemStateChanged(AssistanceItemStateChangedEventArgs e)
        {
            // When nothing is subscribed, the raise is skipped. This is the event that the State
            // setter does not raise by itself.
            if (StateChanged != null)
            {
                EventHelper.SafeRaise(StateChanged, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Raised when the assistance item changes in some way.
        /// </summary>
        internal void OnAssistanceItemChanged(AssistanceItemChangedEventArgs e)
        {
            if (ItemChanged != null)
            {
                EventHelper.SafeRaise(ItemChanged, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Raised when a new participant has been added to this assistance item.
        /// </summary>
        internal void OnAssistanceParticipantAdded(AssistanceItemParticipantEventArgs e)
        {
            if (ParticipantAdded != null)
            {
                EventHelper.SafeRaise(ParticipantAdded, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Raised when an existing participant has changed in some way.
        /// </summary>
        internal void OnAssistanceParticipantChanged(AssistanceItemParticipantEventArgs e)
        {
            if (ParticipantChanged != null)
            {
                EventHelper.SafeRaise(ParticipantChanged, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Raised when an existing participant has been removed from the assistance item.
        /// </summary>
        internal void OnAssistanceParticipantRemoved(AssistanceItemParticipantRemovedEventArgs e)
        {
            if (ParticipantRemoved != null)
            {
                EventHelper.SafeRaise(ParticipantRemoved, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Internal Utility Methods

        /// <summary>
        /// Adds a message to the messages list.
        /// </summary>
        internal void AddMessage(AssistanceMessage message)
        {
            // Locks the list that ProblemDescription reads, so message zero is always the first
            // message added.
            lock (_Messages)
            {
                _Messages.Add(message);
            }
        }

        /// <summary>
        /// Whether the messages list holds one with the same TimeAdded and text (ignoring case).
        /// </summary>
        internal bool HasMessage(AssistanceMessage message)
        {
            return Messages.FirstOrDefault(m => m.TimeAdded == message.TimeAdded && String.Compare(m.Message, message.Message, StringComparison.InvariantCultureIgnoreCase) == 0) != null;
        }

        /// <summary>
        /// Whether the participants list holds one with the same user id (ignoring case) and action.
        /// </summary>
        internal bool HasParticipant(AssistanceParticipant participant)
        {
            return Participants.FirstOrDefault(p => String.Compare(p.UserId, participant.UserId, StringComparison.InvariantCultureIgnoreCase) == 0 && p.Action == participant.Action) != null;
        }

        /// <summary>
        /// Adds a participant to the participants list.
        /// </summary>
        internal void AddParticipant(AssistanceParticipant participant)
        {
            // Locks the list that InitiatingUser reads, so its search never sees the list halfway
            // through an add.
            lock (_Participants)
            {
                _Participants.Add(participant);
            }
        }

        /// <summary>
        /// Removes a participant from the participants list.
        /// </summary>
        internal void RemoveParticipant(AssistanceParticipant participant)
        {
            // List.Remove removes the first equal entry and does nothing when the participant is
            // absent, so a removal repeated twice is harmless.
            lock (_Participants)
            {
                _Participants.Remove(participant);
            }
        }

        #endregion

        #region AssistanceRequest ToString

        /// <summary>
        /// Returns a string describing this assistance item.
        /// </summary>
        public override string ToString()
        {
            // The invariant culture keeps the format string's own layout the same on every
            // machine's locale.
            return string.Format(CultureInfo.InvariantCulture, "AssistanceItemId={0}, AssistanceItemState={1}, InteractionId={2}, InitiationTime={3}",
                _AssistanceItemId, _State.ToString(), _InteractionId.WireId.ToString(), _InitiationTime.ToString());
        }


        #endregion

        #region Helper Classes

        /// <summary>
        /// This class is used to hold the async task state.
        /// </summary>
        private class AsyncAssistanceItemState : AsyncTaskState
        {
            /// <summary>
            /// A single state type serves all four async operations. _Message is set only by the
            /// send constructor and stays null for complete, start watching and stop watching.
            /// </summary>
            public readonly EventHandler<AsyncCompletedEventArgs> _CompletedCallback;
            public readonly string _Message;

            /// <summary>
            /// Construct an instance of this class.
            /// </summary>
            public AsyncAssistanceItemState(string message, long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                // Both fields are readonly, so they are fixed when the task is queued and cannot
                // change while it runs.
                _Message = message;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Construct an instance of this class.
            /// </summary>
            public AsyncAssistanceItemState(long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                // This constructor is used by the operations that carry no message, so _Message
                // remains null.
                _CompletedCallback = completedCallback;
            }
        }

        #endregion
    }
}
