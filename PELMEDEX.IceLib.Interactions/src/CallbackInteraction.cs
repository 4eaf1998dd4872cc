using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents an Interaction configuration object.  Interactions are the most basic constructs that represent live communications.
    /// IceLib in general and Interactions in specific provide multiple ways to interact with these objects.  By accessing these
    /// properties, invoking basic methods or attaching to events, communications solutions may control their interactions and provide
    /// insight to their potential states.
    /// <br/><br/>
    /// Each interaction has a basic set of methods and properties that are available for any type considered an interaction.  In addition,
    /// each specific type of interaction (Call, Chat, Mail, or Callback) has its own set of properties and methods.  These, too, may be
    /// used to control or examine the interaction according to the current state.
    /// <br/><br/>
    /// Callback interactions represent callbacks that have been scheduled.  A callback interaction may be in any number of states. To
    /// determine the state of the callback, one must check the current established Interaction State. A callback interaction will always
    /// begin in the Offered state, transition to the Connected state, and finally transition to the Summarization or Disconnected state.
    /// <br/><br/>
    /// Callback interactions exist because some type of resource (Agent, Queue or Workgroup Queue) has offered them.
    /// <br/><br/>
    /// Once the callback has taken its final state, use th method SetCompletion to change the disposition of the callback. Details as to
    /// whether the callback was a success or not may be supplied at this time. Finally, a chat interaction is made to the contact that is to
    /// receive the callback by invoking the method MakeCallbackCall.
    /// <br/><br/>
    /// There are two sets of modes that a callback may be in. A callback may be in a announcement or call action mode. Finally, the callback
    /// may be a dial now or dial later type.
    /// <br/><br/>
    /// After an announcement or delay is played during a callback, one may use optional parameters to make an announce only call (AnnounceOnly)
    /// or specify a resource connection mode of DialNow, thus shortcutting any remaining announcements.
    /// </summary>
    public class CallbackInteraction : Interaction
    {
        #region Private Fields

        /// <summary>
        /// One tracker per instance hands out task ids and runs the worker and completion pair for
        /// every async method on this callback.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncCallbackInteractionState> _AsyncTaskTracker;

        #endregion

        #region Constructor
        
        /// <summary>
        /// Creates a new callback interaction so that one may get to its attributes and perform operations.
        /// </summary>
        /// <param name="interactionsManager">The manager that this callback resides within.</param>
        /// <param name="interactionId">The id of the callback. The id of the callback can be accessed via <see cref="PELMEDEX.IceLib.Interactions.Interaction.InteractionId" />.</param>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.Interaction.InteractionId" />
        public CallbackInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
            : base(interactionsManager, interactionId)
        {
            // The tracker is bound to the manager's session, so the async work runs against the
            // same connection as the sync calls.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncCallbackInteractionState>(InteractionsManager.Session);
        }

        /// <summary>
        /// Internal path that fills the base from an existing cache; it still needs its own
        /// tracker.
        /// </summary>
        internal CallbackInteraction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
            : base(interactionsManager, interactionId, cache)
        {
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncCallbackInteractionState>(InteractionsManager.Session);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the publicly visible phone number for the to which the callback is to be delivered.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to grab the phone number and the subject of the callback, then
        /// do something with the information, like print it out. Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="GetCallbackInformation" lang="cs" />
        /// </example>
        ///
        /// <value>The publicly visible phone number.</value>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackMessage"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackAssociatedCallId"/>
        public string CallbackPhone
        {
            // Each getter sets the session and interaction trace context before the read, so a
            // logged exception carries both ids.
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        // A watched attribute; reading one that is not watched may fail, and that
                        // error is logged and then rethrown as it is.
                        return GetWatchedStringAttributeImpl(Internal.AttributeKey.CallbackPhone);
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the message to the callback destination, which is usually an agent or a queue.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to grab the phone number and the subject of the callback, then
        /// do something with the information, like print it out. Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="GetCallbackInformation" lang="cs" />
        /// </example>
        ///
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackPhone"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackAssociatedCallId"/>
        public string CallbackMessage
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        // The message is stored under the Subject key; there is no key specific to
                        // callbacks.
                        return GetWatchedStringAttributeImpl(Internal.AttributeKey.Subject);
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates the disposition that the client believes that the interaction (callback) should be related to the end user.
        /// </summary>
        /// <value>The callback completion display.</value>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        public string CallbackCompletionDisplay
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        // Unlike its neighbours, this reads by attribute name through the non-Impl
                        // getter.
                        return GetWatchedStringAttribute(CallbackInteractionAttributeName.CallbackCompletionDisplay);
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this callback was completed sucessfully or not.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to grab the phone number and the subject of the callback, then
        /// do something with the information, like print it out. Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="GetCallbackInformation" lang="cs" />
        /// </example>
        /// <value>The callback completion disposition.</value>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackMessage"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackPhone"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackAssociatedCallId"/>
        public CallbackCompletion CallbackCompletion
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        // The server stores completion as a character code held in an int; see
                        // ToCallbackCompletion(int).
                        var callbackCompletion = GetWatchedIntegerAttributeImpl(Internal.AttributeKey.CallbackCompletion);
                        return ToCallbackCompletion(callbackCompletion);
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the interaction identifier of an associated call to another callback that has just completed.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to grab the phone number and the subject of the callback, then
        /// do something with the information, like print it out. Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="GetCallbackInformation" lang="cs" />
        /// </example>
        /// <value>The callback associated call id.</value>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackMessage"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackPhone"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        public InteractionId CallbackAssociatedCallId
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        var callbackAssociatedCallId = GetWatchedStringAttributeImpl(Internal.AttributeKey.CallbackAssociatedCallId);
                        // A null or empty attribute means no call is linked, and it maps to null
                        // instead of an InteractionId built from an empty string.
                        return !string.IsNullOrEmpty(callbackAssociatedCallId) ? new InteractionId(callbackAssociatedCallId) : null;
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Begins the establishment of the interaction (call) which will deliver the callback.
        /// CallbackCompletion is an output-only attribute. Please use SetCompletion if you need
        /// to set the CallbackCompletion status.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to grab the phone number and the subject of the callback, then
        /// do something with the information, like print it out. Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="GetCallbackInformation" lang="cs" />
        /// </example>
        ///
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackMessage"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackAssociatedCallId"/>
        public Interaction MakeCallbackCall(CallInteractionParameters callParameters)
        {
            using (var methodTracer = TraceTopics.Interactions.scope())
            {
                // Parameters are traced through the sensitive-data context, and null is traced as
                // null before the guard rejects it.
                TraceTopics.Interactions.status("Invoked. {}", callParameters != null ? callParameters.ToTraceValue(InteractionsManager.SensitiveAttributeDataContext) : null);

                try
                {
                    // Guard check
                    Guard.ArgumentNotNull(callParameters, "callParameters");

                    return MakeCallbackCallImpl(callParameters);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Begins the asynchronous establishment of the interaction (call) which will deliver the callback.
        /// CallbackCompletion is an output-only attribute. Please use SetCompletion if you need
        /// to set the CallbackCompletion status.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to grab the phone number and the subject of the callback, then
        /// do something with the information, like print it out. Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="GetCallbackInformation" lang="cs" />
        /// </example>
        ///
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackMessage"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackAssociatedCallId"/>
        public void MakeCallbackCallAsync(CallInteractionParameters callParameters, EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scope so every log line for this request
            // carries it.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. {}", callParameters != null ? callParameters.ToTraceValue(InteractionsManager.SensitiveAttributeDataContext) : null);

                try
                {
                    Guard.ArgumentNotNull(callParameters, "callParameters");

                    // The callback id is stamped here at once and again in MakeCallbackCallImpl;
                    // the caller's parameters object is changed in both paths.
                    callParameters.CallbackInteractionId = this.InteractionId;

                    var asyncState = new AsyncCallbackInteractionState(callParameters, completedCallback, taskId, userState);
                    // As in the sync path, the worker sets CallbackAssociatedCallId for
                    // older servers.
                    _AsyncTaskTracker.PerformTask(asyncState, MakeCallbackCallAsyncPerformTask, MakeCallbackCallAsyncCompleted);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        private void MakeCallbackCallAsyncPerformTask(AsyncCallbackInteractionState asyncState)
        {
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var methodTracer = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    // The result is stored on the state so the completion step, running
                    // separately, can hand it to the caller.
                    asyncState._InteractionReturn = this.MakeCallbackCallImpl(asyncState._CallInteractionParameters);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        private void MakeCallbackCallAsyncCompleted(AsyncCallbackInteractionState asyncState)
        {
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // On failure or cancel _InteractionReturn stays null, and the args carry the
                // exception or the flag instead.
                var args = new InteractionCompletedEventArgs(asyncState._InteractionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise is used so an exception thrown by the caller's handler does not escape
                // into the tracker.
                EventHelper.SafeRaise(asyncState._CompletedCallbackMakeCall, this, args, TraceTopics.Interactions);
            }
        }

        private Interaction MakeCallbackCallImpl(CallInteractionParameters callParameters)
        {
            // Linking the new call to this callback is what makes MakeCall deliver the callback
            // instead of placing an unrelated call.
            callParameters.CallbackInteractionId = InteractionId;
            var interaction=InteractionsManager.MakeCall(callParameters);
            // Older servers lacking CallbackImprovements version 1 do not record the link
            // themselves, so the client writes the new call's id onto this callback. This
            // is skipped when no call was returned. The sync and async paths both end here.
            if (interaction != null && !InteractionsManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.CallbackImprovements, 1))
            {
                /* Setting this attribute that represents the id of an associated call to another callback (call) that has just completed with or
                 without success, for servers that do not support this attribute themselves.
                 */
                SetStringAttribute(AttributeKey.CallbackAssociatedCallId.Name, interaction.InteractionId.WireId.ToString());
            }
            return interaction;
        }

        /// <summary>
        /// Sets the callback complete status. This will need to be called after the callback is delivered to
        /// the callback agent. The client is responsible for setting this status and the default status is failure.
        /// If not set AND a callback back is NOT instantiated within the callback timeout period, the callback complete
        /// status will automatically be set to false.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to set the callback completion status after a callback has been delivered.
        /// Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="SetCompletionStatus" lang="cs" />
        /// </example>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        [Obsolete("SetCompletion(bool) has been deprecated. Please use SetCompletion(CallbackSetCompletionParameters) instead.", false)]
        public void SetCompletion(bool completion)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. completion={}", completion);
                try
                {
                    // The bool overload can express only Success or Failure; Retry needs the
                    // parameters overload.
                    var callbackSetCompletionParameters = new CallbackSetCompletionParameters(ToCallbackCompletion(completion));
                    SetCompletionImpl(callbackSetCompletionParameters);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the callback complete status. This will need to be called after the callback is delivered to
        /// the callback agent. The client is responsible for setting this status and the default status is failure.
        /// If not set AND a callback back is NOT instantiated within the callback timeout period, the callback complete
        /// status will automatically be set to false.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to set the callback completion status after a callback has been delivered.
        /// Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="SetCompletionStatus" lang="cs" />
        /// </example>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        public void SetCompletion(CallbackSetCompletionParameters callbackSetCompletionParameters)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. {}", callbackSetCompletionParameters);
                try
                {
                    Guard.ArgumentNotNull(callbackSetCompletionParameters, "callbackSetCompletionParameters");

                    SetCompletionImpl(callbackSetCompletionParameters);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the callback complete status asynchronously. This will need to be called after the callback is delivered to
        /// the callback agent. The client is responsible for setting this status and the default status is failure.
        /// If not set AND a callback back is NOT instantiated within the callback timeout period, the callback complete
        /// status will automatically be set to false.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to set the callback completion status after a callback has been delivered.
        /// Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="SetCompletionStatus" lang="cs" />
        /// </example>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        [Obsolete("SetCompletionAsync(bool, AsyncCompletedEventHandler, object) has been deprecated. Please use SetCompletionAsync(CallbackSetCompletionParameters, AsyncCompletedEventHandler, object) instead.", false)]
        public void SetCompletionAsync(bool completion, AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. completion={}", completion);

                try
                {
                    // Maps the bool to parameters right away so both async overloads share one
                    // worker and completion.
                    var asyncState = new AsyncCallbackInteractionState(new CallbackSetCompletionParameters(ToCallbackCompletion(completion)), taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SetCompletionAsyncPerformTask, SetCompletionAsyncCompleted);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the callback complete status asynchronously. This will need to be called after the callback is delivered to
        /// the callback agent. The client is responsible for setting this status and the default status is failure.
        /// If not set AND a callback back is NOT instantiated within the callback timeout period, the callback complete
        /// status will automatically be set to false.
        /// </summary>
        ///
        /// <example>
        /// The following example demonstrates how to set the callback completion status after a callback has been delivered.
        /// Note, error handling is not shown in the example.
        /// <code source="CodeExamples\Interactions\Callbacks.cs" region="SetCompletionStatus" lang="cs" />
        /// </example>
        /// <seealso cref="PELMEDEX.IceLib.Interactions.CallbackInteraction.CallbackCompletion"/>
        public void SetCompletionAsync(CallbackSetCompletionParameters callbackSetCompletionParameters, AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. {}", callbackSetCompletionParameters);

                try
                {
                    var asyncState = new AsyncCallbackInteractionState(callbackSetCompletionParameters, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SetCompletionAsyncPerformTask, SetCompletionAsyncCompleted);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        private void SetCompletionAsyncPerformTask(AsyncCallbackInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            using (var methodTracer = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    // Parameters are not null-checked on this async path; a null value fails here
                    // and comes back through the completion args.
                    SetCompletionImpl(asyncState._CallbackSetCompletionParameters);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        private void SetCompletionAsyncCompleted(AsyncCallbackInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // No value is returned, so the plain AsyncCompletedEventArgs is enough.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        private void SetCompletionImpl(CallbackSetCompletionParameters setCompletionParameters)
        {
            // Fails fast on a dead session before a message is built.
            InteractionsManager.Session.CheckSession();

            // The numeric message id must match what the server expects for set-completion.
            var message = InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_CallbackCompletion);
            // Field order is part of the wire format: the id, then a success flag, then the full
            // completion code. The flag is kept alongside the code, and Retry sends false with the
            // Retry code.
            message.Payload.Writer
                .Write(InteractionId.WireId)
                .Write(ToWireBoolean(setCompletionParameters.Completion))
                .Write((uint)ToWireCallbackCompletion(setCompletionParameters.Completion));

            // A trailing zero is written after the three fields; removing it changes the message
            // layout.
            message.Payload.Writer.Write(0);

            // Server errors come back as exceptions, which the public callers log and rethrow.
            InteractionsManager.Session.SendMessageAndThrowIfError(message);
        }

        internal static CallbackCompletion ToCallbackCompletion(int interactionCallbackCompletion)
        {
            // The cases compare the int with char literals, so 'S' matches its character code
            // value.
            switch (interactionCallbackCompletion)
            {
                case 'S':
                    return CallbackCompletion.Success;
                case 'F':
                    return CallbackCompletion.Failure;
                case 'R':
                    return CallbackCompletion.Retry;
                default:
                    // Unknown codes map to None instead of throwing, so reading the property never
                    // fails on a code this client does not recognise.
                    TraceTopics.Interactions.warning("Unknown internal enum value, defaulted to None.");
                    return CallbackCompletion.None;
            }
        }

        internal static bool ToWireBoolean(CallbackCompletion callbackCompletion)
        {
            // Only Success counts as true; Retry and None both send false.
            return (callbackCompletion == CallbackCompletion.Success);
        }

        internal static ServerCallbackCompletion ToWireCallbackCompletion(CallbackCompletion callbackCompletion)
        {
            switch (callbackCompletion)
            {
                case CallbackCompletion.Success:
                    return ServerCallbackCompletion.Success;
                case CallbackCompletion.Retry:
                    return ServerCallbackCompletion.Retry;
                case CallbackCompletion.Failure:
                    return ServerCallbackCompletion.Failure;
                default:
                    // None, and any value not listed, go out as the server's None.
                    return ServerCallbackCompletion.None;
            }
        }

        internal static CallbackCompletion ToCallbackCompletion(bool completion)
        {
            return (completion == false) ? CallbackCompletion.Failure : CallbackCompletion.Success;
        }

        #endregion

        private class AsyncCallbackInteractionState : AsyncTaskState
        {
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            public readonly CallbackSetCompletionParameters _CallbackSetCompletionParameters;

            //For CallbackInteraction.MakeCallbackCallAsync
            public readonly CallInteractionParameters _CallInteractionParameters;
            public readonly EventHandler<InteractionCompletedEventArgs> _CompletedCallbackMakeCall;
            public Interaction _InteractionReturn;

            public AsyncCallbackInteractionState(CallbackSetCompletionParameters callbackSetCompletionParameters, long taskId, AsyncCompletedEventHandler completedCallback, object userState) :
                base(taskId, userState)
            {
                _CallbackSetCompletionParameters = callbackSetCompletionParameters;
                _CompletedCallback = completedCallback;
            }

            public AsyncCallbackInteractionState(CallInteractionParameters callInteractionParameters, EventHandler<InteractionCompletedEventArgs> completedCallbackMakeCall, long taskId, object userState) :
                base(taskId, userState)
            {
                _CallInteractionParameters = callInteractionParameters;
                _CompletedCallbackMakeCall = completedCallbackMakeCall;
            }
        }
    }
}
