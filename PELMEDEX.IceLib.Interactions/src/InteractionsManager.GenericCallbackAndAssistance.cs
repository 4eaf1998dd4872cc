/*
 * Creates email, generic and callback interactions, looks up phone number details and sends
 * assistance requests to the server over the current session. Each operation follows one pattern.
 * A public synchronous method traces its arguments, validates them and calls a private Impl
 * method, which writes a request message, sends it with SendMessageAndThrowIfError and decodes the
 * reply. The Async variant takes a task id from _AsyncTaskTracker and packs the arguments into an
 * AsyncInteractionsManagerState. It then hands that state to PerformTask along with a work step,
 * which runs the same Impl and stores the result on the state, and a completed step, which wraps
 * the result, exception, cancellation flag and user state in event args for the caller's callback.
 * Every public method traces any exception and rethrows it.
 */
namespace PELMEDEX.IceLib.Interactions
{

    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Interactions.Internal;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.ThinBridge;

    #endregion

    /// <summary>
    /// Enables you to make an interaction and subscribe to notifications of
    /// actions that occur on interactions.
    /// </summary>
    public partial class InteractionsManager
    {
        #region MakeEmail

        #region Async

        /// <summary>
        /// Work step of the asynchronous email request, passed to the task tracker. It stores the
        /// new interaction on asyncState._EmailInteractionReturn, where MakeEmailAsyncCompleted
        /// reads it. It opens its own session and task-id trace contexts so that entries logged
        /// here carry the same task id as the call that started the task.
        /// </summary>
        private void MakeEmailAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    asyncState._EmailInteractionReturn = MakeEmailImpl(asyncState._EmailParameters);

                    // The interaction-id context is opened only after the interaction exists, so
                    // the success entry is tagged with its wire id.
                    using (TraceContext.InteractionId.create(asyncState._EmailInteractionReturn.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    // After tracing, the failure is rethrown rather than swallowed, so it still
                    // leaves the work step.
                    throw;
                }
            }
        } // MakeEmailAsyncPerformTask

        /// <summary>
        /// Completion step for the email request. The event args take the stored result together
        /// with the state's Exception and Cancelled values, so a failed or cancelled task still
        /// reaches the callback with its error and cancellation flag.
        /// </summary>
        private void MakeEmailAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                MakeEmailCompletedEventArgs eventArgs =
                    new MakeEmailCompletedEventArgs(
                        asyncState._EmailInteractionReturn,
                        asyncState.Exception,
                        asyncState.Cancelled,
                        asyncState.UserState);

                // The caller's callback is raised through EventHelper.SafeRaise, tagged with the
                // Interactions trace topic.
                EventHelper.SafeRaise(
                    asyncState._MakeEmailCompletedCallback,
                    this,
                    eventArgs,
                    TraceTopics.Interactions);
            }
        } // MakeEmailAsyncCompleted

        #endregion

        #endregion

        #region MakeGenericInteraction
        /// <summary>
        /// Builds the generic-object-create request. The field order is fixed: target queue scoped
        /// name, initial state, direction, local party type, local location, remote party type,
        /// remote name, remote id, attribute count, then each attribute. The two party-type
        /// conversions take different second arguments: Internal for the local party and External
        /// for the remote one. Reordering these writes changes the bytes the server receives.
        /// </summary>
        private GenericInteraction MakeGenericInteractionImpl(GenericInteractionParameters parameters)
        {
            var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GenericObjectCreate);
            message.Payload.Writer
                .Write(parameters.TargetQueueId.ScopedName)
                .Write(
                    ToInternalInteractionState(
                        parameters.InitialState))
                .Write(
                    ToInternalInteractionDirection(
                        parameters.InteractionDirection))
                .Write(
                    ToInternalInteractionPartyType(
                        parameters.LocalPartyType, 
                        InteractionPartyType.Internal))
                .Write(parameters.LocalLocation)
                .Write(
                    ToInternalInteractionPartyType(
                        parameters.RemotePartyType, 
                        InteractionPartyType.External))
                .Write(parameters.RemoteName)
                .Write(parameters.RemoteId)
                .Write(parameters.AdditionalAttributes.Count);

            // Each attribute is written as a key followed by its value, after the count. For
            // example, attributes a=1 and b=2 produce 2, "a", "1", "b", "2".
            foreach (var attribute in parameters.AdditionalAttributes)
            {
                message.Payload.Writer
                    .Write(attribute.Key)
                    .Write(attribute.Value);
            }

            // The reply is read only if this call returns. A failed request surfaces as an
            // exception to the public method or to the async work step.
            var response = _Session.SendMessageAndThrowIfError(message);
            // The reply carries the new interaction's id as a 32-bit unsigned integer.
            var interactionId = response.Payload.Reader.ReadUInt32();

            // The id is resolved through the shared interaction lookup with the Generic type.
            // Because of the as cast, a returned object of another type becomes null instead of
            // throwing.
            return GetOrCreateSharedInteraction(interactionId, InteractionType.Generic) as GenericInteraction;
        }

        /// <summary>
        /// Makes a generic interaction without the use of a contact.
        /// </summary>
        /// <param name="genericInteractionParameters"><see cref="GenericInteractionParameters"/> used
        /// to create a generic interaction.</param>
        /// <returns>
        /// The interaction that was created with the delivered data.
        /// </returns>
        public GenericInteraction MakeGenericInteraction(GenericInteractionParameters genericInteractionParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                // The parameters are traced before the null guard runs, so a null argument is
                // logged as null and then rejected inside the try, where the exception is traced
                // and rethrown.
                TraceTopics.Interactions.status("Invoked. {}", genericInteractionParameters != null ? genericInteractionParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);
                try
                {
                    Guard.ArgumentNotNull(genericInteractionParameters, "genericInteractionParameters");

                    // The request is built from the value returned by Clone, not from the caller's
                    // instance.
                    var genericInteractionParametersClone = genericInteractionParameters.Clone();
                    GenericInteraction interactionReturn = MakeGenericInteractionImpl(genericInteractionParametersClone);

                    // The return sits inside the using block, so the interaction-id context stays
                    // open while the success entry is written.
                    using (TraceContext.InteractionId.create(interactionReturn.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");

                        return interactionReturn;
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // MakeGenericInteraction

        /// <summary>
        /// Makes a generic interaction without the use of a contact.
        /// </summary>
        /// <param name="genericInteractionParameters">Object containing the parameters needed to create a generic interaction.
        /// </param>
        /// <param name="completedCallback">Method to be invoked when the generic interaction is created.
        /// can be null.</param>
        /// <param name="userState">User state that will be returned through the completed callback
        /// method.</param>
        public void MakeGenericInteractionAsync(GenericInteractionParameters genericInteractionParameters, EventHandler<MakeGenericInteractionCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace contexts and before validation, so the
            // invocation entry and any argument error both carry it.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. {}", genericInteractionParameters != null ? genericInteractionParameters.ToTraceValue(_SensitiveAttributeDataContext) : null); 
                try
                {
                    Guard.ArgumentNotNull(genericInteractionParameters, "genericInteractionParameters");

                    // The clone is stored on the async state, so the work step reads this value
                    // and not the caller's object.
                    var genericInteractionParametersClone = genericInteractionParameters.Clone();

                    // The state overload taking GenericInteractionParameters keeps the clone, the
                    // task id, the callback and the user state. The work step reads the parameters
                    // back as _GenericInteractionParameters.
                    AsyncInteractionsManagerState asyncState =
                        new AsyncInteractionsManagerState(
                            genericInteractionParametersClone, taskId, completedCallback, userState);

                    // The work and completion steps are registered here. If the guard or the clone
                    // throws, this line is never reached, so no task runs and no callback is
                    // raised.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        MakeGenericInteractionAsyncPerformTask,
                        MakeGenericInteractionAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // MakeGenericInteractionAsync

        #region Async

        /// <summary>
        /// Work step for the asynchronous generic interaction. It runs the same Impl as the
        /// synchronous method on the stored clone and keeps the result on
        /// asyncState._GenericInteractionReturn for the completion step.
        /// </summary>
        private void MakeGenericInteractionAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    asyncState._GenericInteractionReturn = MakeGenericInteractionImpl(asyncState._GenericInteractionParameters);

                    using (TraceContext.InteractionId.create(asyncState._GenericInteractionReturn.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // MakeGenericInteractionAsyncPerformTask

        /// <summary>
        /// Completion step for the generic interaction. It packages the stored result, Exception,
        /// Cancelled and UserState into event args and raises the caller's callback through
        /// SafeRaise.
        /// </summary>
        private void MakeGenericInteractionAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                MakeGenericInteractionCompletedEventArgs eventArgs =
                    new MakeGenericInteractionCompletedEventArgs(
                        asyncState._GenericInteractionReturn,
                        asyncState.Exception,
                        asyncState.Cancelled,
                        asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState._MakeGenericInteractionCompletedCallback,
                    this,
                    eventArgs,
                    TraceTopics.Interactions);
            }
        } // MakeGenericInteractionAsyncCompleted

        #endregion

        #endregion

        #region MakeCallbackInteraction
        /// <summary>
        /// Work step for the asynchronous callback interaction. It stores the created interaction
        /// on asyncState._CallbackInteractionReturn and traces any failure before rethrowing it.
        /// </summary>
        private void MakeCallbackInteractionAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    asyncState._CallbackInteractionReturn =
                        MakeCallbackInteractionImpl(asyncState._CallbackInteractionParameters);

                    using (TraceContext.InteractionId.create(asyncState._CallbackInteractionReturn.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // MakeCallbackInteractionAsyncPerformTask

        /// <summary>
        /// Unlike the other completion steps in this class, this one checks the callback itself.
        /// When none was supplied, it logs a verbose note and builds no event args. When one was
        /// supplied, building and raising the event args sits in a try that traces and rethrows any
        /// exception.
        /// </summary>
        private void MakeCallbackInteractionAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.Interactions.note("Invoked.");

                EventHandler<MakeCallbackInteractionCompletedEventArgs> callback =
                    asyncState._MakeCallbackInteractionCompletedCallback;

                if (callback != null)
                {
                    try
                    {
                        MakeCallbackInteractionCompletedEventArgs eventArgs =
                            new MakeCallbackInteractionCompletedEventArgs(
                                asyncState._CallbackInteractionReturn,
                                asyncState.Exception,
                                asyncState.Cancelled,
                                asyncState.UserState);

                        EventHelper.SafeRaise(
                            callback,
                            this,
                            eventArgs,
                            TraceTopics.Interactions);
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Interactions.exception(exception);
                        throw;
                    }
                }
                else
                {
                    // This is the path taken when the caller passed null as completedCallback.
                    TraceTopics.Interactions.verbose("Event handler not set by the client");
                }
            }
        } // MakeCallbackInteractionAsyncCompleted

        /// <summary>
        /// Builds the create-callback request. The layout is the scoped queue name, then the
        /// attribute count, then each key and value in turn. For example, one attribute x=y gives
        /// the name, 1, "x", "y".
        /// </summary>
        private CallbackInteraction MakeCallbackInteractionImpl(CallbackInteractionParameters parameters)
        {
            Message message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_CreateCallbackInteraction);

            message.Payload.Writer
                .Write(parameters.ScopedQueueName)
                .Write(parameters.AdditionalAttributes.Count);

            foreach (KeyValuePair<string, string> attribute in parameters.AdditionalAttributes)
            {
                message.Payload.Writer
                    .Write(attribute.Key)
                    .Write(attribute.Value);
            }

            Message response = _Session.SendMessageAndThrowIfError(message);
            // The reply's first field is the new interaction's 32-bit id.
            var interactionId = response.Payload.Reader.ReadUInt32();

            // The id is resolved with the Callback type, and the as cast yields null if the shared
            // object is not a CallbackInteraction.
            return GetOrCreateSharedInteraction(interactionId, InteractionType.Callback) as CallbackInteraction;
        }

        /// <summary>
        /// Makes a callback interaction.
        /// </summary>
        /// <param name="callbackInteractionParameters">Object containing the needed parameters to make a callback interaction.</param>
        /// <param name="completedCallback">Method pointer to be called once the callback interaction is created.</param>
        /// <param name="userState">User defined state that will be passed into the complete callback method.</param>
        public void MakeCallbackInteractionAsync(CallbackInteractionParameters callbackInteractionParameters, EventHandler<MakeCallbackInteractionCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                // The callback parameters are traced through their ToString overload taking the
                // sensitive-attribute context. The null check keeps the trace line from throwing
                // before the guard can reject the argument.
                TraceTopics.Interactions.status("Invoked. {}", callbackInteractionParameters != null ? callbackInteractionParameters.ToString(_SensitiveAttributeDataContext) : null);
                try
                {
                    Guard.ArgumentNotNull(callbackInteractionParameters, "callbackInteractionParameters");

                    // The async path clones the parameters before storing them on the state. The
                    // synchronous MakeCallbackInteraction below passes the caller's object
                    // straight to the Impl.
                    var callbackInteractionParametersClone = callbackInteractionParameters.Clone();

                    AsyncInteractionsManagerState asyncState =
                        new AsyncInteractionsManagerState(
                            callbackInteractionParametersClone,
                            taskId,
                            completedCallback,
                            userState);

                    // Registers the work step and the completion step. The completion step
                    // tolerates a null completedCallback.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        MakeCallbackInteractionAsyncPerformTask,
                        MakeCallbackInteractionAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // MakeCallbackInteractionAsync
        /// <summary>
        /// Initiates a make callback interaction on the interactions server.
        /// This call is synchronous.
        /// </summary>
        /// <param name="callbackInteractionParameters">Object containing the needed parameters to make a callback interaction.</param>
        /// <returns>
        /// The interaction that was created with the delivered data.
        /// </returns>
        public CallbackInteraction MakeCallbackInteraction(CallbackInteractionParameters callbackInteractionParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. callbackInteractionParameters={}", callbackInteractionParameters != null ? callbackInteractionParameters.ToString(_SensitiveAttributeDataContext) : null);

                try
                {
                    Guard.ArgumentNotNull(callbackInteractionParameters, "callbackInteractionParameters");

                    CallbackInteraction interactionReturn =
                        MakeCallbackInteractionImpl(callbackInteractionParameters);

                    using (TraceContext.InteractionId.create(interactionReturn.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                        // The wire id is logged again as a note, in addition to the interaction-id
                        // context the success entry already carries.
                        TraceTopics.Interactions.note("Callback Interaction Id {}", interactionReturn.InteractionId.WireId);

                        return interactionReturn;
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // MakeCallbackInteraction
        #endregion

        #region QueryPhoneNumberDetails
        /// <summary>
        /// Sends the whole string array in a single write and decodes the reply in two passes.
        /// First a 32-bit count, then that many PhoneNumber records in order. If any bytes remain,
        /// a second block follows with one set of additional details per number, in the same order.
        /// A count of zero gives an empty array, and both loops are skipped.
        /// </summary>
        private PhoneNumber[] QueryPhoneNumberDetailsImpl(string[] phoneNumbers)
        {
            Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_QueryNumberDetails2);

            request.Payload.Writer.Write(phoneNumbers);

            Message response = _Session.SendMessageAndThrowIfError(request);

            uint itemsLength = response.Payload.Reader.ReadUInt32();
            // The array is sized from the server's count, not from the number of strings sent.
            PhoneNumber[] returnValue = new PhoneNumber[itemsLength];

            for (uint i = 0; i < itemsLength; i++)
            {
                var phoneNumber = PhoneNumber.Read(response.Payload.Reader);
                returnValue[i] = phoneNumber;
            }

            // The position check decides whether the additional-details block exists. If the
            // reader is exactly at the end of the stream, the records are returned as first read.
            // Otherwise one details entry is read for each index. For a count of 3, entries 0, 1
            // and 2 are read in turn.
            if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
            {
                for (uint i = 0; i < itemsLength; i++)
                {
                    returnValue[i].ReadAdditionalDetails(response.Payload.Reader);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the details of a list of phone numbers.
        /// </summary>
        /// <param name="phoneNumbers">The phone numbers to query the details for.</param>
        /// <returns>
        /// A collection of <see cref="PhoneNumber" />s containing information about a phone number.
        /// </returns>
        public ReadOnlyCollection<PhoneNumber> QueryPhoneNumberDetails(string[] phoneNumbers)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                // The array is formatted for the trace before validation runs, so the invocation
                // entry is written even for input the guard later rejects.
                TraceTopics.Interactions.status(
                    "Invoked. [{}]",
                    StreamHelpers.TraceArray("phoneNumbers=", phoneNumbers));

                try
                {
                    // Validation happens inside the try, before any request is built, so a
                    // rejected array is traced and rethrown without contacting the server.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(phoneNumbers, "phoneNumbers");

                    var returnPhoneNumbers = QueryPhoneNumberDetailsImpl(phoneNumbers);

                    // Array.AsReadOnly wraps the decoded array, so callers get a collection they
                    // cannot add to or replace items in.
                    return Array.AsReadOnly(returnPhoneNumbers);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // QueryPhoneNumberDetails

        /// <summary>
        /// This will perform a number lookup of the given array.
        /// </summary>
        /// <param name="phoneNumbers">Array of Phone Numbers</param>
        /// <param name="completedCallback">Callback that will be called when completed</param>
        /// <param name="userState">User state that will be returned in the completed callback</param>
        public void QueryPhoneNumberDetailsAsync(string[] phoneNumbers, EventHandler<QueryPhoneNumberDetailsCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status(
                    "Invoked. [{}]",
                    StreamHelpers.TraceArray("phoneNumbers=", phoneNumbers));
                try
                {
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(phoneNumbers, "phoneNumbers");

                    // The phone number array goes onto the state without cloning, unlike the
                    // interaction parameter paths. The work step reads it back as _StringsValue.
                    AsyncInteractionsManagerState asyncState =
                        new AsyncInteractionsManagerState(
                            phoneNumbers, taskId, completedCallback, userState);

                    // Validation failures throw before this registration, so an invalid array
                    // never starts a task or reaches the callback.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        QueryPhoneNumberDetailsAsyncPerformTask,
                        QueryPhoneNumberDetailsAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // QueryPhoneNumberDetailsAsync

        #region Async

        /// <summary>
        /// Work step for the asynchronous lookup. It runs the same decode as the synchronous method
        /// and keeps the array on asyncState._PhoneNumbersReturn. There is no success trace here
        /// because no interaction id exists to tag it with.
        /// </summary>
        private void QueryPhoneNumberDetailsAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    asyncState._PhoneNumbersReturn =
                        QueryPhoneNumberDetailsImpl(
                            asyncState._StringsValue);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        } // QueryPhoneNumberDetailsAsyncPerformTask

        /// <summary>
        /// Completion step for the lookup. It passes the raw stored array, not a read-only wrapper,
        /// into the event args together with the exception, cancellation flag and user state.
        /// </summary>
        private void QueryPhoneNumberDetailsAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                QueryPhoneNumberDetailsCompletedEventArgs eventArgs =
                    new QueryPhoneNumberDetailsCompletedEventArgs(
                        asyncState._PhoneNumbersReturn,
                        asyncState.Exception,
                        asyncState.Cancelled,
                        asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState._QueryPhoneNumberDetailsCompletedCallback,
                    this,
                    eventArgs,
                    TraceTopics.Interactions);
            }
        } // QueryPhoneNumberDetailsAsyncCompleted

        #endregion

        #endregion

        #region SendAssistanceRequest
        /// <summary>
        /// Sends a typed create-agent-assistance request and converts the reply into an
        /// AssistanceItem. A null InteractionId on the parameters is sent as default(uint), which
        /// is 0. The item keeps the server's AssistanceRequestId and the parameters' own
        /// InteractionId, so it may hold a null interaction id.
        /// </summary>
        private AssistanceItem SendAssistanceRequestImpl(SendAssistanceRequestParameters parameters)
        {
            // This entry is written in addition to the one from the public caller, so each
            // assistance request logs its parameters at both levels.
            TraceTopics.Interactions.status("Invoked. parameters='{}'", parameters);
            AssistanceItem serverResult = null;
            PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestResponse assistanceResponse =
                this.Session.SendMessageAndThrowIfError<PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestRequest,
                    PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestResponse>(
                new PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestRequest
                {
                    InteractionId = parameters.InteractionId != null ? parameters.InteractionId.WireId : default(uint),
                    ProblemDescription = parameters.ProblemDescription
                });

            // When the typed send returns no response object, serverResult stays null. The
            // synchronous method then returns null, and the async path hands null to the
            // callback's event args.
            if (assistanceResponse != null)
            {
                serverResult = new AssistanceItem(this, assistanceResponse.AssistanceRequestId, parameters.InteractionId);
            }

            return serverResult;
        }

        /// <summary>
        /// Performs the request for assistance with the provided parameters.
        /// </summary>
        /// <param name="parameters">Parameters to use for in the request</param>
        /// <returns><see cref="AssistanceItem"/></returns>
        public AssistanceItem SendAssistanceRequest(SendAssistanceRequestParameters parameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. parameters='{}'", parameters);
                try
                {
                    // The null guard runs before the Impl, which reads parameters.InteractionId
                    // and ProblemDescription directly.
                    Guard.ArgumentNotNull(parameters, "parameters");
                    // The Impl's result is returned unchanged, including a null result.
                    return this.SendAssistanceRequestImpl(parameters);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs an asynchronous request for assistance with the provided parameters.
        /// </summary>
        /// <param name="parameters">Parameters to use for in the request</param>
        public void SendAssistanceRequestAsync(SendAssistanceRequestParameters parameters, EventHandler<AssistanceRequestCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is taken before the trace contexts open, so every entry for this
            // request, including an argument error, is tagged with it.
            var taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. parameters={}", parameters);
                try
                {
                    Guard.ArgumentNotNull(parameters, "parameters");
                    // The parameters object is stored as given, with no clone. The work step reads
                    // it later as _SendAssistanceRequestParams, so that step sees the caller's
                    // instance.
                    var asyncState = new AsyncInteractionsManagerState(parameters, taskId, completedCallback, userState);

                    // The methods are passed as delegates for the work and completion steps. A
                    // null parameters argument throws before this point, so no task is queued.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        this.SendAssistanceRequestAsyncPerformTask,
                        this.SendAssistanceRequestAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        #region Async
        /// <summary>
        /// Work step for the asynchronous assistance request. It stores the Impl's result, which
        /// may be null, on asyncState._AssistanceItemReturn.
        /// </summary>
        private void SendAssistanceRequestAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // The Impl writes its own invocation trace, so this task logs "Invoked." once
                    // here and once with the parameters inside the Impl.
                    asyncState._AssistanceItemReturn = this.SendAssistanceRequestImpl(asyncState._SendAssistanceRequestParams);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step for the assistance request. The stored item, Exception, Cancelled and
        /// UserState become AssistanceRequestCompletedEventArgs, which are raised to the caller's
        /// callback through SafeRaise.
        /// </summary>
        private void SendAssistanceRequestAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AssistanceRequestCompletedEventArgs eventArgs = new AssistanceRequestCompletedEventArgs(
                    asyncState._AssistanceItemReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState._AssistanceRequestCompletedCallback,
                    this,
                    eventArgs,
                    TraceTopics.Interactions);
            }
        }
        #endregion
        #endregion
    } // InteractionsManager
} // PELMEDEX.IceLib.Interactions
