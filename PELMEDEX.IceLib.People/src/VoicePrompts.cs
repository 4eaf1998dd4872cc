namespace PELMEDEX.IceLib.People
{
    using System;
    using System.ComponentModel;
    using PELMEDEX.Diagnostics;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Interactions;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.IceLib.People.Internal.Messages;

    /// <summary>
    /// The User and Fine-Grained Roles related to Voice Prompts.
    /// </summary>
    public class VoicePrompts
    {
        #region Private Fields

        /// <summary>
        /// One tracker per instance. It issues the task ids and runs every background request for
        /// this object.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncVoicePromptState> _AsyncTaskTracker;
        /// <summary>
        /// Only used to tag trace output so that failures from different VoicePrompts objects can
        /// be told apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        private readonly Session _Session;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Constructor function.
        /// </summary>
        /// <param name="peopleManager">The <see cref="PeopleManager">PeopleManager</see> that this class
        /// is under.  This is used for accessing the session and for registering for event notification.</param>
        /// <seealso cref="PELMEDEX.IceLib.People.Internal.PeopleManager.ActiveFeatures">ActiveFeatures</seealso>
        public VoicePrompts(PeopleManager peopleManager)
        {
            // Checked before the session is read, so a null manager fails here with the argument
            // name rather than on the next line.
            Guard.ArgumentNotNull(peopleManager, "peopleManager");
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncVoicePromptState>(peopleManager.Session);
            _Session = peopleManager.Session;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Preview, record, edit or clear a voice prompt of the specified type.
        /// </summary>
        /// <param name="actions">One or a combination of the enumerators
        /// <see cref="VoicePromptActionTypes">VoicePromptActionTypes</see>.
        /// </param> 
        /// <param name="promptType">The <see cref="VoicePromptType">VoicePromptType</see>
        /// for the actions which is to performed.</param>
        /// <exception cref="PELMEDEX.IceLib.People.Internal.PeopleManagerException">Thrown if a problem invoking the
        /// action on the server or if the resulting request returns an error value.
        /// </exception>
        /// <seealso cref="ManageVoicePromptsAsync">ManageVoicePromptsAsync Method</seealso>
        public void ManageVoicePrompts(VoicePromptActionTypes actions, VoicePromptType promptType)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    // Validation sits inside the try, so a bad enum value is traced with the
                    // instance id before it reaches the caller.
                    Guard.ArgumentIsValidEnumValue<VoicePromptActionTypes>(actions, "actions");
                    Guard.ArgumentIsValidEnumValue<VoicePromptType>(promptType, "promptType");

                    ManageVoicePromptsImpl(actions, promptType);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "VoicePrompts InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts execution of an asynchronous action to preview, record, edit or clear a voice
        /// prompt of the specified type.
        /// <para>When the action is complete the <paramref name="completedCallback">completedCallback</paramref>
        /// function is called.</para>
        /// </summary>
        /// <param name="actions">One or a combination of the enumerators
        /// <see cref="VoicePromptActionTypes">VoicePromptActionTypes</see>.</param>
        /// <param name="promptType">The <see cref="VoicePromptType">VoicePromptType</see>
        /// for the actions which is to performed.</param>
        /// <param name="completedCallback">Function to call when the action is complete. Needed to verify
        /// that the call completed successfully. May be <b>null</b>, if verification is not needed.
        /// </param>
        /// <param name="userState">A user-defined state object that is passed to the
        /// completedCallback delegate. May be <b>null</b>.</param>
        /// <exception cref="PeopleManagerException">Thrown if a problem invoking the
        /// action on the server.
        /// </exception>
        /// <seealso cref="ManageVoicePrompts">ManageVoicePrompts Method</seealso>
        /// <seealso cref="PELMEDEX.IceLib.People.Internal.PeopleManager.CancelAsync">CancelAsync</seealso>
        public void ManageVoicePromptsAsync(VoicePromptActionTypes actions, VoicePromptType promptType,
                        AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The id is taken before the trace context is opened, so every trace line of this call
            // carries it. It is taken before the arguments are validated, so a rejected call still
            // uses up an id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    // Both arguments are validated on the calling thread, so a bad value throws
                    // from this method instead of being reported through the callback.
                    Guard.ArgumentIsValidEnumValue<VoicePromptActionTypes>(actions, "actions");
                    Guard.ArgumentIsValidEnumValue<VoicePromptType>(promptType, "promptType");

                    // The arguments are fixed in the state object when the call is made. The
                    // background step and the completion step read only this object.
                    AsyncVoicePromptState asyncState = new AsyncVoicePromptState(actions, promptType, taskId, completedCallback, userState);

                    // The tracker gets the work step and the completion step separately. The
                    // completion step builds its result from the state's Exception and Cancelled
                    // values.
                    _AsyncTaskTracker.PerformTask(asyncState, ManageVoicePromptsAsyncPerformTask, ManageVoicePromptsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "VoicePrompts InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Both the blocking and the background paths end here. Async stays false on both, because
        /// the background path also waits for the reply on its worker.
        /// </summary>
        private void ManageVoicePromptsImpl(VoicePromptActionTypes actions, VoicePromptType promptType)
        {
            TraceTopics.Interactions.status("Invoked.");

            try
            {
                // The session is checked before the request is built, so a dead session fails here
                // and nothing is sent.
                _Session.CheckSession();

                // An error reply becomes an exception here, which lets both callers treat a server
                // refusal the same as a transport failure.
                _Session.SendMessageAndThrowIfError<ManageVoicePromptsRequest, ManageVoicePromptsResponse>(
                    new ManageVoicePromptsRequest
                    {
                        Actions = ConvertVoicePromptActionType(actions),
                        Async = false,
                        PromptType = ConvertVoicePromptType(promptType),
                    });
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }

        #endregion

        #region Private Methods

        private void ManageVoicePromptsAsyncPerformTask(AsyncVoicePromptState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    ManageVoicePromptsImpl(asyncState.Actions, asyncState.PromptType);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "VoicePrompts InstanceId={}", _InstanceId);
                    // The failure is rethrown after tracing so that it leaves the background step
                    // and does not vanish.
                    throw;
                }
            }
        }

        private void ManageVoicePromptsAsyncCompleted(AsyncVoicePromptState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The state's error, cancel flag and user state are passed on unchanged. A caller
                // that passed null for userState gets null back.
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // The callback is raised through the helper with this object as sender. The
                // documentation allows the callback to be null.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// The flags are mapped by name, one bit at a time, so the two enums need not share numeric
        /// values. Preview|Record gives the internal Preview|Record. A bit with no branch here is
        /// dropped. Zero maps to the internal default.
        /// </summary>
        private static InternalMessageVoicePromptAction ConvertVoicePromptActionType(VoicePromptActionTypes source)
        {
            InternalMessageVoicePromptAction result = default(InternalMessageVoicePromptAction);

            if ((source & VoicePromptActionTypes.Clear) != 0)
            {
                result |= InternalMessageVoicePromptAction.Clear;
            }

            if ((source & VoicePromptActionTypes.Commit) != 0)
            {
                result |= InternalMessageVoicePromptAction.Commit;
            }

            if ((source & VoicePromptActionTypes.Preview) != 0)
            {
                result |= InternalMessageVoicePromptAction.Preview;
            }

            if ((source & VoicePromptActionTypes.Record) != 0)
            {
                result |= InternalMessageVoicePromptAction.Record;
            }

            if ((source & VoicePromptActionTypes.Cancel) != 0)
            {
                result |= InternalMessageVoicePromptAction.Cancel;
            }

            return result;
        }

        /// <summary>
        /// Every public prompt type must have a case here. A value without one falls through to
        /// All.
        /// </summary>
        private static InternalMessageVoicePromptType ConvertVoicePromptType(VoicePromptType source)
        {
            switch (source)
            {
                case VoicePromptType.OutOfOffice:
                    return InternalMessageVoicePromptType.OutOfOffice;

                case VoicePromptType.NoAnswer:
                    return InternalMessageVoicePromptType.NoAnswer;

                case VoicePromptType.FollowMe:
                    return InternalMessageVoicePromptType.FollowMe;

                case VoicePromptType.Name:
                    return InternalMessageVoicePromptType.Name;

                case VoicePromptType.Greeting:
                    return InternalMessageVoicePromptType.Greeting;

                case VoicePromptType.AvailableForward:
                    return InternalMessageVoicePromptType.AvailableForward;

                case VoicePromptType.QuickHold:
                    return InternalMessageVoicePromptType.QuickHold;

                case VoicePromptType.All:
                    return InternalMessageVoicePromptType.All;

                // Input was validated before it reaches this point, so this branch only runs for a
                // defined value that has no case above. Such a value widens the request to All and
                // only logs a warning.
                default:
                    TraceTopics.People.warning("Invalid value for promptType, defaulted to All.");
                    return InternalMessageVoicePromptType.All;
            }
        }

        #endregion

        #region Private Types

        /// <summary>
        /// Immutable after construction. Task id and user state go to the base class, the rest
        /// stays here.
        /// </summary>
        internal class AsyncVoicePromptState : AsyncTaskState
        {
            public AsyncCompletedEventHandler CompletedCallback { get; private set; }

            public VoicePromptActionTypes Actions { get; private set; }
            public VoicePromptType PromptType { get; private set; }

            public AsyncVoicePromptState(VoicePromptActionTypes actions, VoicePromptType promptType, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                Actions = actions;
                PromptType = promptType;
            }
        }
        #endregion
    }
}
