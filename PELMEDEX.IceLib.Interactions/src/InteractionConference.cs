/*
 * Manages a server-side conference of interactions: it can invite a new party by dial string, add
 * existing interactions, list the members and create a sidebar chat. Each operation has a private
 * Impl method that checks the session, writes a request message, sends it and reads the reply. The
 * public synchronous method wraps its Impl in tracing and logs then rethrows any exception. Each
 * Async variant validates arguments on the caller's thread, then passes an
 * AsyncInteractionConferenceState to the task tracker along with a perform step that calls the
 * same Impl and a completion step that raises the caller's callback. The conference id is the only
 * field that changes: an object built with id 0 takes its id from the first AddParties reply.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    ///     The InteractionConference class is used to drop and retrieve interactions to and from a conference.
    /// </summary>
    /// <remarks>
    ///     <para>This class does not need a call to Dispose since the garbage collector will cleanup this object.</para>
    /// </remarks>
    /// <threadsafety static="true" instance="true" />
    public class InteractionConference
    {
        /// <summary>
        /// Source of the session used for every request, for localized error text and for shared
        /// Interaction objects. Set once in either constructor, and never null after construction.
        /// </summary>
        private readonly InteractionsManager _InteractionsManager;
        /// <summary>
        /// Not readonly because AddPartiesImpl replaces it once when it still holds id 0. Every
        /// other method reads it as it stands, so requests made before that first AddParties reply
        /// carry id 0.
        /// </summary>
        private ConferenceId _ConferenceId;
        /// <summary>
        /// Sent as a string in AddParties, GetParties and CreateSidebarChat requests, and used to
        /// type the interactions GetParties returns. It is never InteractionType.None, because both
        /// constructors reject that value.
        /// </summary>
        private readonly InteractionType _ConferenceType;

        /// <summary>
        /// Issues the task ids and runs the perform and completion steps of every Async method on
        /// this instance.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncInteractionConferenceState> _AsyncTaskTracker;

        #region Constructors

        /// <summary>
        /// Builds a conference that does not exist yet. Its id starts at 0, and the first
        /// successful AddParties replaces it with the id the server returns. The checks and field
        /// setup match the public constructor, except that no id is required.
        /// </summary>
        internal InteractionConference(InteractionsManager interactionsManager, InteractionType conferenceType)
        {
            Guard.ArgumentNotNull(interactionsManager, "interactionsManager");

            // None is rejected here so that ToInternalInteractionType is never asked for a
            // conference of no type.
            if (conferenceType == InteractionType.None)
            {
                throw new ArgumentException(Localization.LoadString(interactionsManager.Session, "INVALID_CONFERENCE_TYPE_ERROR"), "conferenceType");
            }

            _AsyncTaskTracker = new AsyncTaskTracker<AsyncInteractionConferenceState>(interactionsManager.Session);

            _InteractionsManager = interactionsManager;
            _ConferenceType = conferenceType;
            _ConferenceId = new ConferenceId(0);
        }

        /// <summary>
        ///     Creates an InteractionConference object.
        /// </summary>
        /// <param name="interactionsManager">The interactions manager.</param>
        /// <param name="conferenceType">The type of conference.</param>
        /// <param name="conferenceId">The conference Id.</param>
        public InteractionConference(InteractionsManager interactionsManager, InteractionType conferenceType, ConferenceId conferenceId)
        {
            // Wraps a conference that already exists. Unlike the internal constructor it demands a
            // non-null id whose Id is not 0, because 0 is what marks a conference as not yet
            // created. For example, new ConferenceId(0) throws ArgumentException here.
            Guard.ArgumentNotNull(interactionsManager, "interactionsManager");
            
            if (conferenceType == InteractionType.None)
            {
                throw new ArgumentException(Localization.LoadString(interactionsManager.Session, "INVALID_CONFERENCE_TYPE_ERROR"), "conferenceType");
            }

            Guard.ArgumentNotNull(conferenceId, "conferenceId");

            // Rejecting 0 keeps AddPartiesImpl from treating an existing conference as new and
            // overwriting its id.
            if (conferenceId.Id == 0)
            {
                throw new ArgumentException(Localization.LoadString(interactionsManager.Session, "INVALID_CONFERENCE_ID_ERROR"), "conferenceId");
            }

            _AsyncTaskTracker = new AsyncTaskTracker<AsyncInteractionConferenceState>(interactionsManager.Session);

            _InteractionsManager = interactionsManager;
            _ConferenceType = conferenceType;
            _ConferenceId = conferenceId;
        }

        #endregion

        /// <summary>
        ///     Gets the InteractionsManager.
        /// </summary>
        public InteractionsManager InteractionsManager
        {
            get { return _InteractionsManager; }
        }

        /// <summary>
        ///     Gets the conference Id.
        /// </summary>
        public ConferenceId ConferenceId
        {
            get { return _ConferenceId; }
        }

        /// <summary>
        ///     Gets the conference type.
        /// </summary>
        public InteractionType ConferenceType
        {
            get { return _ConferenceType; }
        }

        #region InviteParty methods

        /// <summary>
        /// Shared by InviteParty and the perform step of InvitePartyAsync. It checks the session
        /// and the parameters again because it runs on the tracker's side as well as directly.
        /// </summary>
        private Interaction InvitePartyImpl(InvitePartyParameters inviteParameters)
        {
            _InteractionsManager.Session.CheckSession();
            Guard.ArgumentNotNull(inviteParameters, "inviteParameters");

            Message makeCallMessage = _InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ConferenceAddPartyByDialString);
            // Payload order is the conference wire id, a boolean, the dial target, then the call
            // stage translated by InteractionsManager.ToInternalMakeCallParams and sent as an int.
            makeCallMessage.Payload.Writer
                .Write(_ConferenceId.WireId)
                .Write(true) // Always true here
                .Write(inviteParameters.Target)
                .Write((int)InteractionsManager.ToInternalMakeCallParams(inviteParameters.CallMadeStage));
            // If the server reports an error, this throws and no interaction is returned.
            Message makeCallResult = _InteractionsManager.Session.SendMessageAndThrowIfError(makeCallMessage);
            // The reply's first uint is the id of the new call. It is passed to
            // GetOrCreateSharedInteraction as a Call whatever the conference type, so a second
            // lookup of the same id gets the same shared object rather than a new one.
            uint callId = makeCallResult.Payload.Reader.ReadUInt32();
            return _InteractionsManager.GetOrCreateSharedInteraction(callId, InteractionType.Call);
        }

        /// <summary>
        ///     Invites a party to an existing conference.
        /// </summary>
        /// <returns>
        ///     The interaction had of this new call.
        /// </returns>
        /// <seealso cref="MakeCallParameters" />
        /// <seealso cref="InteractionsManager.MakeCall(MakeCallParameters)" />
        /// <parameters cref="inviteParameters">The parameters to set on the call.</parameters>
        public Interaction InviteParty(InvitePartyParameters inviteParameters)
        {
            // Blocking form of the invite. The trace scope and session id stay open for the whole
            // call, and any exception, including the argument and stage checks, is logged before
            // it is rethrown to the caller.
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={} [{}]", _ConferenceId, inviteParameters);
                try
                {
                    Guard.ArgumentNotNull(inviteParameters, "inviteParameters");

                    // Only the Allocated and Completed stages are accepted. Started throws
                    // NotSupportedException before any message is built.
                    if (inviteParameters.CallMadeStage == CallMadeStage.Started)
                    {
                        throw new NotSupportedException("CallMadeStage.Started is not supported here, use CallMadeStage.Allocated or CallMadeStage.Completed");
                    }

                    return InvitePartyImpl(inviteParameters);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Invites a party to an existing conference.
        /// </summary>
        /// <returns>
        ///     The interaction had of this new call.
        /// </returns>
        /// <seealso cref="MakeCallParameters" />
        /// <seealso cref="InteractionsManager.MakeCall(MakeCallParameters)" />
        /// <parameters cref="inviteParameters">The parameters to set on the call.</parameters>
        public void InvitePartyAsync(InvitePartyParameters inviteParameters, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace contexts open so that every trace line of
            // this call, including the status line below, carries it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={} [{}]", _ConferenceId, inviteParameters);
                try
                {
                    Guard.ArgumentNotNull(inviteParameters, "inviteParameters");

                    // The stage and null checks run here on the caller's thread, so a bad argument
                    // throws from InvitePartyAsync itself and is never reported through the
                    // callback.
                    if (inviteParameters.CallMadeStage == CallMadeStage.Started)
                    {
                        throw new NotSupportedException("CallMadeStage.Started is not supported here, use CallMadeStage.Allocated or CallMadeStage.Completed");
                    }

                    // This overload stores the parameters and an AsyncCompletedEventHandler. The
                    // interaction it yields is filled in later by the perform step.
                    var asyncState = new AsyncInteractionConferenceState(inviteParameters, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, InvitePartyAsyncPerformTask, InvitePartyAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs InvitePartyImpl and stores the call's interaction on the state for the completion
        /// step to hand to the callback. On failure the field stays null, and the exception is
        /// logged and rethrown to the tracker.
        /// </summary>
        private void InvitePartyAsyncPerformTask(AsyncInteractionConferenceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={}", _ConferenceId);
                try
                {
                    asyncState._Interaction = InvitePartyImpl(asyncState._InvitePartyParameters);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike the other completion steps, this one calls the handler directly rather than
        /// through EventHelper.SafeRaise. An exception thrown by the client's handler is logged and
        /// rethrown from here.
        /// </summary>
        private void InvitePartyAsyncCompleted(AsyncInteractionConferenceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.Interactions.note("Invoked. conferenceId={}", _ConferenceId);

                AsyncCompletedEventHandler completedCallback = asyncState._CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        // The interaction is null when the perform step failed or never set it.
                        // The error and cancelled flags read from the state tell the handler which
                        // case it is.
                        InvitePartyCompletedEventArgs eventArgs = new InvitePartyCompletedEventArgs(asyncState._Interaction, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                        TraceTopics.Interactions.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Interactions.exception(exception);
                        throw;
                    }
                }
                else
                {
                    TraceTopics.Interactions.verbose("Event handler not set by the client");
                }
            }
        }

        #endregion

        #region AddParties methods

        /// <summary>
        /// Shared by AddParties and its async perform step. It does no argument checks, because
        /// both callers have already rejected empty arrays, null members and mismatched types.
        /// </summary>
        private void AddPartiesImpl(Interaction[] interactions)
        {
            _InteractionsManager.Session.CheckSession();
            Message addPartyMessage = _InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ConfAddParties);

            // Payload order is the interaction type string, the conference wire id, the count,
            // then each interaction's wire id. For example, two calls on a new conference send the
            // type, the wire id of conference 0, 2, and then the two call wire ids.
            string interactionType = Interaction.ToInternalInteractionType(_ConferenceType);

            addPartyMessage.Payload.Writer
                .Write(interactionType)     //Write interaction type first
                .Write(_ConferenceId.WireId)
                .Write(interactions.Length);
            foreach (Interaction interaction in interactions)
            {
                addPartyMessage.Payload.Writer.Write(interaction.InteractionId.WireId);
            }
            Message addPartyResult = _InteractionsManager.Session.SendMessageAndThrowIfError(addPartyMessage);
            // The reply carries a conference id. It is used only when this object had no id yet.
            uint conferenceId = addPartyResult.Payload.Reader.ReadUInt32();
            // With a starting id of 0 and a reply of 17, _ConferenceId becomes 17. A later reply
            // is read but ignored, because the id is no longer 0.
            if (_ConferenceId.Id == 0)
            {
                _ConferenceId = new ConferenceId(conferenceId);
            }
        }

        /// <summary>
        ///     Adds parties to the current interaction.
        /// </summary>
        /// <param name="interactions">A list of interactions to add to this interaction.</param>
        public void AddParties(Interaction[] interactions)
        {
            // Blocking form. Every member is checked before anything is sent, so a mismatched
            // interaction fails the whole call without adding any party.
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={} [{}]", _ConferenceId, StreamHelpers.TraceArray("interactions=", interactions, null));
                try
                {
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactions, "interactions");
                    foreach (Interaction interaction in interactions)
                    {
                        // Each interaction must share the conference type. For example, a chat
                        // interaction in a call conference throws ArgumentException.
                        if (interaction.InteractionType != _ConferenceType)
                        {
                            throw new ArgumentException(Localization.LoadString(_InteractionsManager.Session, "INTERACTIONS_NOT_SAME_TYPE_CONFERENCE_ERROR"), "interactions");
                        }
                    }

                    AddPartiesImpl(interactions);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Adds parties to the current conference.
        /// </summary>
        /// <param name="interactions">A list of interactions to add to this conference.</param>
        /// <param name="completedCallback">The callback method that gets called on completion.</param>
        /// <param name="userState">A GUID that uniquely identifies the asynchronous operation.</param>
        public void AddPartiesAsync(Interaction[] interactions, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Performs the same validation as AddParties, but on the caller's thread before the
            // task is queued, so bad input throws from this method and never reaches the callback.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={} [{}]", _ConferenceId, StreamHelpers.TraceArray("interactions=", interactions, null));
                try
                {
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactions, "interactions");
                    foreach (Interaction interaction in interactions)
                    {
                        if (interaction.InteractionType != _ConferenceType)
                        {
                            throw new ArgumentException(Localization.LoadString(_InteractionsManager.Session, "INTERACTIONS_NOT_SAME_TYPE_CONFERENCE_ERROR"), "interactions");
                        }
                    }

                    // Keeps a reference to the caller's array rather than a copy, and the perform
                    // step reads that same array.
                    var asyncState = new AsyncInteractionConferenceState(interactions, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, AddPartiesAsyncPerformTask, AddPartiesAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Only sends the request. Success has no result beyond a possible new conference id, which
        /// AddPartiesImpl stores on the instance.
        /// </summary>
        private void AddPartiesAsyncPerformTask(AsyncInteractionConferenceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={}", _ConferenceId);
                try
                {
                    AddPartiesImpl(asyncState._Interactions);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        private void AddPartiesAsyncCompleted(AsyncInteractionConferenceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Only the error, cancelled flag and user state are reported. The caller can read
                // the conference id afterwards from the ConferenceId property.
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Interactions, _ConferenceId);
            }
        }

        #endregion

        #region GetParties methods

        /// <summary>
        /// Reads a uint count followed by that many uint interaction ids. A count of 3 reads three
        /// ids and returns three shared interactions of the conference type, and a count of 0
        /// returns an empty array.
        /// </summary>
        private Interaction[] GetPartiesImpl()
        {
            _InteractionsManager.Session.CheckSession();

            Message getPartyMessage = _InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ConfGetParties);

            string interactionType = Interaction.ToInternalInteractionType(_ConferenceType);

            // This request sends the conference id as it stands, so an object that has not yet
            // received an id from AddParties asks about conference 0.
            getPartyMessage.Payload.Writer
                .Write(interactionType)    //Write interaction type
                .Write(_ConferenceId.WireId);
            Message getPartyResult = _InteractionsManager.Session.SendMessageAndThrowIfError(getPartyMessage);
            uint interactionCount = getPartyResult.Payload.Reader.ReadUInt32();

            // The array size comes straight from the reply's count, and each slot is filled in
            // reply order.
            Interaction[] interactions = new Interaction[interactionCount];
            for (int i = 0; i < interactionCount; i++)
            {
                uint callId = getPartyResult.Payload.Reader.ReadUInt32();
                Interaction interaction = _InteractionsManager.GetOrCreateSharedInteraction(callId, _ConferenceType);
                interactions[i] = interaction;
            }
            return interactions;
        }

        /// <summary>
        ///     Gets the parties in the conference.
        /// </summary>
        /// <returns>
        ///     A read-only collection of interactions.
        /// </returns>
        public ReadOnlyCollection<Interaction> GetParties()
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={}", _ConferenceId);
                try
                {
                    // Array.AsReadOnly wraps the fresh array without copying it. Since no one else
                    // holds that array, the caller cannot change the result.
                    return Array.AsReadOnly(GetPartiesImpl());
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// 
        /// <summary>
        ///     Gets the parties in the conference.
        /// </summary>
        /// <param name="completedCallback">The callback method that gets called on completion.</param>
        /// <param name="userState">A GUID that uniquely identifies the asynchronous operation.</param>
        public void GetPartiesAsync(EventHandler<GetContentsCompletedEventArgs> completedCallback, object userState)
        {
            // Takes no arguments to validate, so the only errors thrown synchronously come from
            // creating the task and queuing it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={}", _ConferenceId);
                try
                {
                    // This overload sets the field named _IneractionsCompletedCallback. The
                    // compile-time type of completedCallback separates it from the sidebar-chat
                    // overload, which has the same shape.
                    var asyncState = new AsyncInteractionConferenceState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, GetPartiesAsyncPerformTask, GetPartiesAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        private void GetPartiesAsyncPerformTask(AsyncInteractionConferenceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={}", _ConferenceId);
                try
                {
                    // The array is left on the state for GetPartiesAsyncCompleted. It stays null
                    // if GetPartiesImpl throws.
                    asyncState._Interactions = GetPartiesImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        private void GetPartiesAsyncCompleted(AsyncInteractionConferenceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The event args receive the parties array, which is null after a failure,
                // together with the error and cancelled flags taken from the state.
                GetContentsCompletedEventArgs eventArgs = new GetContentsCompletedEventArgs(asyncState._Interactions, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._IneractionsCompletedCallback, this, eventArgs, TraceTopics.Interactions, _ConferenceId);
            }
        }

        #endregion

        #region CreateSidebarChat methods

        /// <summary>
        /// Sends the conference type and wire id, then turns the reply's uint into an
        /// InteractionId. Unlike invite and GetParties, it creates no shared Interaction object.
        /// </summary>
        private InteractionId CreateSidebarChatImpl()
        {
            _InteractionsManager.Session.CheckSession();

            Message createSidebarChatMessage = _InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_CreateSidebarChat);

            string interactionType = Interaction.ToInternalInteractionType(_ConferenceType);

            createSidebarChatMessage.Payload.Writer
                    .Write(interactionType)     //Write interaction type
                    .Write(_ConferenceId.WireId);
            Message createSidebarChatResult = _InteractionsManager.Session.SendMessageAndThrowIfError(createSidebarChatMessage);
            uint chatId = createSidebarChatResult.Payload.Reader.ReadUInt32();
            
            return new InteractionId(chatId);
        }

        /// <summary>
        /// Blocking form, internal to the library. Failures are logged and rethrown, just as in the
        /// public methods.
        /// </summary>
        internal InteractionId CreateSidebarChat()
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={}", _ConferenceId);
                try
                {
                    return CreateSidebarChatImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Internal async form. Its state stores the callback in _CreateSidebarChatCallback, the
        /// field that CreateSidebarChatAsyncCompleted raises.
        /// </summary>
        internal void CreateSidebarChatAsync(EventHandler<CreateSidebarChatCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={}", _ConferenceId);
                try
                {
                    var asyncState = new AsyncInteractionConferenceState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, CreateSidebarChatAsyncPerformTask, CreateSidebarChatAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        private void CreateSidebarChatAsyncPerformTask(AsyncInteractionConferenceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. conferenceId={}", _ConferenceId);
                try
                {
                    // The new chat id is kept on the state for the completion step, and it stays
                    // null if the request throws.
                    asyncState._SidebarChatId = CreateSidebarChatImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        private void CreateSidebarChatAsyncCompleted(AsyncInteractionConferenceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new CreateSidebarChatCompletedEventArgs(asyncState._SidebarChatId, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Raises only the sidebar-chat callback field, which the matching state
                // constructor filled in.
                EventHelper.SafeRaise(asyncState._CreateSidebarChatCallback, this, eventArgs, TraceTopics.Interactions, _ConferenceId);
            }
        }

        #endregion

        //Async state class

        private class AsyncInteractionConferenceState : AsyncTaskState
        {
            /// <summary>
            /// Each constructor sets exactly one of the three callback fields. The completion step
            /// for each operation reads only the field set by that operation's constructor, and the
            /// other two stay null.
            /// </summary>
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            public readonly EventHandler<CreateSidebarChatCompletedEventArgs> _CreateSidebarChatCallback;
            public readonly EventHandler<GetContentsCompletedEventArgs> _IneractionsCompletedCallback;
            /// <summary>
            /// Input for AddParties and output for GetParties, so the same field serves both
            /// directions depending on which operation created the state.
            /// </summary>
            public Interaction[] _Interactions;
            /// <summary>
            /// Filled only by the sidebar-chat perform step.
            /// </summary>
            public InteractionId _SidebarChatId;

            //Specific to the invite parameters

            public InvitePartyParameters _InvitePartyParameters = null;
            /// <summary>
            /// Filled only by the invite perform step, and read by InvitePartyAsyncCompleted.
            /// </summary>
            public Interaction _Interaction;

            /// <summary>
            /// Used for GetParties. It differs from the last constructor only in the delegate type,
            /// so a typed callback argument is needed to pick between the two.
            /// </summary>
            public AsyncInteractionConferenceState(long taskId, EventHandler<GetContentsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _IneractionsCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used for AddParties, where the interactions are the input to send.
            /// </summary>
            public AsyncInteractionConferenceState(Interaction[] interactions, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _Interactions = interactions;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used for InviteParty. Its result field _Interaction is set later by the perform
            /// step.
            /// </summary>
            public AsyncInteractionConferenceState(InvitePartyParameters inviteParameters, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _InvitePartyParameters = inviteParameters;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used for CreateSidebarChat. It sets only the sidebar callback, and the chat id is
            /// filled in after the request succeeds.
            /// </summary>
            public AsyncInteractionConferenceState(long taskId, EventHandler<CreateSidebarChatCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _CreateSidebarChatCallback = completedCallback;
            }
        }
    }
}
