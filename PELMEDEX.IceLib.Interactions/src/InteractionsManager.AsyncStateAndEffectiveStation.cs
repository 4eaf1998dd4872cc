using System;
using System.Collections.Generic;
using System.Linq;

using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Connection;

using Msg = PELMEDEX.IceLib.Interactions.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Manages interactions.
    /// </summary>
    public partial class InteractionsManager
    {
        #region Private Types

        /// <summary>
        /// Holds the state of an asynchronous interactions manager request.
        /// </summary>
        private class AsyncInteractionsManagerState : AsyncTaskState
        {
            #region Public Members

            #region Callbacks

            /// <summary>
            /// Each constructor sets only the callback for its own request type, so every other
            /// callback field on a given instance stays null.
            /// </summary>
            public EventHandler<InteractionCompletedEventArgs> _InteractionCompletedCallback;
            public EventHandler<MakeNewConferenceCompletedEventArgs> _MakeNewConferenceCompletedCallback;
            public EventHandler<MakeChatCompletedEventArgs> _MakeChatCompletedCallback;
            public EventHandler<MakeEmailCompletedEventArgs> _MakeEmailCompletedCallback;
            public EventHandler<MakeGenericInteractionCompletedEventArgs> _MakeGenericInteractionCompletedCallback;
            public EventHandler<MakeCallbackInteractionCompletedEventArgs> _MakeCallbackInteractionCompletedCallback;
            public EventHandler<QueryPhoneNumberDetailsCompletedEventArgs> _QueryPhoneNumberDetailsCompletedCallback;
            public EventHandler<MakeConsultTransferCompletedEventArgs> _MakeConsultTransferCompletedCallback;
            public EventHandler<InvitePartyCompletedEventArgs> _InvitePartyCompletedCallback;
            public EventHandler<AssistanceRequestCompletedEventArgs> _AssistanceRequestCompletedCallback;
            public EventHandler _WrapUpCompletedCallback;
            #endregion

            #region Parameters passed in
            /// <summary>
            /// Holds the interaction to act on, or, for an invite, the interaction the party is
            /// invited to.
            /// </summary>
            public readonly InteractionId _InteractionIdValue;

            public readonly string _StringValue;

            public readonly InvitePartyParameters _InviteParameters;

            /// <summary>
            /// Only the parameter field matching the constructor used is set; all others keep their
            /// default of null.
            /// </summary>
            public CallInteractionParameters _CallParameters;

            public EmailInteractionParameters _EmailParameters;

            public Interaction[] _InteractionsValue;

            public string[] _StringsValue;

            public GenericInteractionParameters _GenericInteractionParameters;

            public CallbackInteractionParameters _CallbackInteractionParameters;

            public ConsultTransferParameters _ConsultTransferParameters;

            public SendAssistanceRequestParameters _SendAssistanceRequestParams;

            public WrapUpAssignment _WrapUpAssignment;

            #endregion Parameters passed in

            #region Returns from send request
            /// <summary>
            /// The return fields are empty when constructed and are filled only after the request
            /// is sent.
            /// </summary>
            public Interaction _InteractionReturn;

            public GenericInteraction _GenericInteractionReturn;

            public CallbackInteraction _CallbackInteractionReturn;

            public ChatInteraction _ChatInteractionReturn;

            public EmailInteraction _EmailInteractionReturn;

            public InteractionConference _InteractionConferenceReturn;

            public PhoneNumber[] _PhoneNumbersReturn;

            public ConsultTransfer _ConsultTransferReturn;

            public AssistanceItem _AssistanceItemReturn;
            #endregion

            #endregion

            #region Constructor
            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="interactionIdValue">The InteractionIdValue.</param>
            /// <param name="taskId">The taskId.</param>
            /// <param name="completedCallback">Return the callback function to operate on the task results</param>
            /// <param name="userState">The UserState.</param>
            public AsyncInteractionsManagerState(InteractionId interactionIdValue, long taskId, EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _InteractionIdValue = interactionIdValue;
                _InteractionCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="callParameters">The Call parameters.</param>
            /// <param name="taskId">The taskId.</param>
            /// <param name="completedCallback">Return the callback function to operate on the task results</param>
            /// <param name="userState">The UserState.</param>
            public AsyncInteractionsManagerState(CallInteractionParameters callParameters, long taskId, EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _CallParameters = callParameters;
                _InteractionCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="emailParameters">The Email parameters.</param>
            /// <param name="taskId">The taskId.</param>
            /// <param name="completedCallback">Return the callback function to operate on the task results</param>
            /// <param name="userState">The UserState.</param>
            public AsyncInteractionsManagerState(EmailInteractionParameters emailParameters, long taskId, EventHandler<MakeEmailCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _EmailParameters = emailParameters;
                _MakeEmailCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="interactionsValue">The conference items parameters.</param>
            /// <param name="taskId">The taskId.</param>
            /// <param name="completedCallback">Return the callback function to operate on the task results</param>
            /// <param name="userState">The UserState.</param>
            public AsyncInteractionsManagerState(Interaction[] interactionsValue, long taskId, EventHandler<MakeNewConferenceCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _InteractionsValue = interactionsValue;
                _MakeNewConferenceCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="inviteTo">The Interaction conference details.</param>
            /// <param name="inviteParameters">The parameters to be invited.</param>
            /// <param name="taskId">The taskId.</param>
            /// <param name="completedCallback">Return the callback function to operate on the task results</param>
            /// <param name="userState">The UserState.</param>
            public AsyncInteractionsManagerState(InteractionId inviteTo, InvitePartyParameters inviteParameters, long taskId, EventHandler<InvitePartyCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _InteractionIdValue = inviteTo;
                _InviteParameters = inviteParameters;
                _InvitePartyCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="stringsValue">The query phone number details parameters.</param>
            /// <param name="taskId">The taskId.</param>
            /// <param name="completedCallback">Return the callback function to operate on the task results</param>
            /// <param name="userState">The UserState.</param>
            public AsyncInteractionsManagerState(string[] stringsValue, long taskId, EventHandler<QueryPhoneNumberDetailsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _QueryPhoneNumberDetailsCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="stringValue">The StringValue.</param>
            /// <param name="taskId">The taskId.</param>
            /// <param name="completedCallback">Return the callback function to operate on the task results</param>
            /// <param name="userState">The UserState.</param>
            public AsyncInteractionsManagerState(string stringValue, long taskId, EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringValue = stringValue;
                _InteractionCompletedCallback = completedCallback;
            }


            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="stringValue">The StringValue.</param>
            /// <param name="taskId">The taskId.</param>
            /// <param name="completedCallback">Return the callback function to operate on the task results</param>
            /// <param name="userState">The UserState.</param>
            public AsyncInteractionsManagerState(string stringValue, long taskId, EventHandler<MakeChatCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringValue = stringValue;
                _MakeChatCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initialize a new instance of generic interaction
            /// </summary>
            /// <param name="genericInteractionParameters">Generic Interaction Parameters</param>
            /// <param name="taskId">taskId</param>
            /// <param name="completedCallback">Completed Callback</param>
            /// <param name="userState">User State</param>
            public AsyncInteractionsManagerState(GenericInteractionParameters genericInteractionParameters, long taskId, EventHandler<MakeGenericInteractionCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _GenericInteractionParameters = genericInteractionParameters;
                _MakeGenericInteractionCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initialize a new instance of callback interaction
            /// </summary>
            /// <param name="callbackInteractionParameters">Callback interaction parameters</param>
            /// <param name="taskId">taskId</param>
            /// <param name="completedCallback">Completed callback</param>
            /// <param name="userState">User State</param>
            public AsyncInteractionsManagerState(CallbackInteractionParameters callbackInteractionParameters, long taskId, EventHandler<MakeCallbackInteractionCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _CallbackInteractionParameters = callbackInteractionParameters;
                _MakeCallbackInteractionCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initialize a new instance of consult transfer.
            /// </summary>
            /// <param name="consultTransferParameters">callback interaction parameters</param>
            /// <param name="taskId">taskId</param>
            /// <param name="completedCallback">Completed callback</param>
            /// <param name="userState">User State</param>
            public AsyncInteractionsManagerState(ConsultTransferParameters consultTransferParameters, long taskId, EventHandler<MakeConsultTransferCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _ConsultTransferParameters = consultTransferParameters;
                _MakeConsultTransferCompletedCallback = completedCallback;
            }

            public AsyncInteractionsManagerState(SendAssistanceRequestParameters parameters, long taskId, EventHandler<AssistanceRequestCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _SendAssistanceRequestParams = parameters;
                _AssistanceRequestCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Initializes a new instance of AsyncState.
            /// </summary>
            /// <param name="assignment">The assignments related to wrap-up.</param>
            /// <param name="taskId">The taskId</param>
            /// <param name="completedCallback">The callback invoked on completion.</param>
            /// <param name="userState">The UserState</param>
            public AsyncInteractionsManagerState(WrapUpAssignment assignment, long taskId, EventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _WrapUpAssignment = assignment;
                _WrapUpCompletedCallback = completedCallback;
            }
            #endregion Constructor
        }

        /// <summary> 
        /// This class is used to cache the necessary information to process the effective station changed
        /// event after the effective station has stabilized.
        /// </summary>
        private class EffectiveStationChangedTimerInfo
        {
            /// <summary>
            /// Gets the session id of the event.
            /// </summary>
            public Int64 SessionId { get; private set; }

            /// <summary>
            /// Gets the object that has invoked the event.
            /// </summary>
            public Object Sender { get; private set; }

            /// <summary>
            /// Gets the arguments of the effective station changed event.
            /// </summary>
            public EffectiveStationChangedEventArgs EffectiveStationChangedEventArgs { get; private set; }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="sessionId">The session id of the event.</param>
            /// <param name="sender">The object that has invoked the event.</param>
            /// <param name="effectiveStationChangedEventArgs">The arguments of the event.</param>
            public EffectiveStationChangedTimerInfo(Int64 sessionId, Object sender, EffectiveStationChangedEventArgs effectiveStationChangedEventArgs)
            {
                SessionId = sessionId;
                Sender = sender;
                EffectiveStationChangedEventArgs = effectiveStationChangedEventArgs;
            }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Keyed by session, so each session maps to a single manager; the references are weak so
        /// that a manager the rest of the program has let go can be collected.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<PELMEDEX.IceLib.Connection.Session, InteractionsManager> _InteractionsManagerCache =
            new ManagedWeakReferenceCache<PELMEDEX.IceLib.Connection.Session, InteractionsManager>(TraceTopics.Interactions);
        #endregion

        #region Internal Functions

        /// <summary>
        /// Internal function that handles the session has effective station has changed.
        /// </summary>
        /// <param name="sender">The object that has invoked the event.</param>
        /// <param name="e">The event arguments.</param>
        private void InternalSessionEffectiveStationChanged(Object sender, EffectiveStationChangedEventArgs e)
        {
            TraceTopics.Interactions.status("Invoked.");
            // Everything below runs inside one trace scope, so the trace lines from a single
            // status change are grouped together.
            using (((TopicTracer)TraceTopics.Interactions).scope())
            {
                // Any failure is traced and then rethrown, so the caller still sees the original
                // exception.
                try
                {
                    // Collects the ids whose capabilities were already updated in a queue pass, so
                    // the cache pass further down raises them without updating them a second time.
                    List<InteractionId> ignoreIds = new List<InteractionId>();
                    // The key id is -1 and only the capabilities name is given, so the queue event
                    // identifies the attribute by name.
                    AttributeKeyMsg attributeKey = new AttributeKeyMsg() { KeyId = -1, KeyName = InteractionAttributeName.Capabilities };
                    Dictionary<InteractionQueueCache, QueueContentsChangedEvent> queueChangeEvents = new Dictionary<InteractionQueueCache, QueueContentsChangedEvent>();
                    // A repeated change while the timer is running stops the timer; the reads
                    // below then decide whether the change is handled now or dropped.
                    if (_WaitingOnHasEffectiveStationChangedTimer)
                    {
                        _HasEffectiveStationChangedTimer.Stop();
                    }
                    Boolean hasEffectiveStation = _Session.HasEffectiveStation;
                    // If the status ended up back at the last value that was processed, nothing is
                    // refreshed and any pending wait is cancelled. For example, false to true to
                    // false inside one wait leads to no events at all.
                    if (_HasEffectiveStationLastValue == hasEffectiveStation)
                    {
                        TraceTopics.Interactions.note("HasEffectiveStation has not changed from '{}', exiting.", hasEffectiveStation);
                        _WaitingOnHasEffectiveStationChangedTimer = false;
                        return;
                    }
                    // On the first real change the event details are only stored and the timer is
                    // started; the work is done on the next call, once the status has had time to
                    // settle.
                    if (!_WaitingOnHasEffectiveStationChangedTimer)
                    {
                        _WaitingOnHasEffectiveStationChangedTimer = true;
                        _EffectiveStationChangedTimerInfo = new EffectiveStationChangedTimerInfo(Session.SessionId, sender, e);
                        _HasEffectiveStationChangedTimer.Start();
                        return;
                    }
                    // Only reached while already waiting: the wait is cleared and the new value is
                    // recorded before any processing, so a repeat call with the same value takes
                    // the early exit above.
                    _WaitingOnHasEffectiveStationChangedTimer = false;
                    _HasEffectiveStationLastValue = hasEffectiveStation;
                    _EffectiveStationChangedTimerInfo = null;
                    TraceTopics.Interactions.note("HasEffectiveStation has changed to '{}', processing changed events.", hasEffectiveStation);
                    // Events are built while the queue list is locked, but they are sent only
                    // after the lock is released, so that handlers never run while the lock is
                    // held.
                    lock (_InteractionQueueCaches)
                    {
                        foreach (InteractionQueueCache interactionQueueCache in _InteractionQueueCaches.GetValidItems())
                        {
                            // Build the event.
                            QueueContentsChangedEvent queueContentsChangedEvent = new QueueContentsChangedEvent();

                            // Update the interactions and process their capabilities to know whether to post the notification.
                            if (hasEffectiveStation)
                            {
                                // When the station becomes available, the latest capabilities are
                                // fetched from the server first, so the effective capabilities are
                                // worked out from current data.
                                AttributeKey[] fetchAttributeKeys = new AttributeKey[1] { AttributeKey.Capabilities };
                                foreach (Interaction interaction in interactionQueueCache.Interactions)
                                {
                                    interaction.InteractionCache.FetchCabapibilityValueImpl(fetchAttributeKeys);
                                }
                            }
                            // ToList runs the updates at once. Only interactions whose effective
                            // capabilities actually changed are kept, and an empty list still
                            // produces an event with nothing in it.
                            List<Interaction> updatedInteractions = interactionQueueCache.Interactions.Where(interaction => interaction.UpdateEffectiveCapabilities(hasEffectiveStation)).ToList();
                            // Null conference entries are skipped before the update call is made
                            // on them.
                            List<ConferenceItemData> updatedConferenceInteractions = interactionQueueCache.ConferenceInteractions
                                .Where(interaction => interaction != null)
                                .Where(conferenceInteraction => conferenceInteraction.Interaction.UpdateEffectiveCapabilities(hasEffectiveStation)).ToList();

                            // Set them into the event.
                            List<QueueContentsItemAttributes> itemChangedEventList = new List<QueueContentsItemAttributes>(updatedInteractions.Count);
                            // Each list is sized to its number of updated items, so no room is
                            // wasted for unchanged ones.
                            List<QueueContentsConferenceItemAttributes> conferenceItemChangedEventList = new List<QueueContentsConferenceItemAttributes>(updatedConferenceInteractions.Count);
                            foreach (Interaction interaction in updatedInteractions)
                            {
                                // Build the attribute list to send for the interaction.
                                Int64 newValue = interaction.InteractionCache.Capabilities;
                                // The capabilities travel as the decimal text of the 64-bit value;
                                // for example, 5 becomes "5".
                                List<AttributeNameValuePair> attributes = new List<AttributeNameValuePair>() { new AttributeNameValuePair() { Key = attributeKey, Value = newValue.ToString() } };

                                // Marks this id so that its cache is raised later without a second
                                // update call.
                                ignoreIds.Add(interaction.InteractionId);

                                // Create the message for this item.
                                itemChangedEventList.Add(new QueueContentsItemAttributes() { Attributes = attributes, WireId = interaction.InteractionId.WireId });
                            }
                            // Conference items are reported with three wire ids: the parent
                            // interaction, the conference and the item itself.
                            foreach (ConferenceItemData conferenceInteraction in updatedConferenceInteractions)
                            {
                                // Build the attribute list to send for the interaction.
                                Int64 newValue = conferenceInteraction.Interaction.InteractionCache.Capabilities;
                                List<AttributeNameValuePair> attributes = new List<AttributeNameValuePair>() { new AttributeNameValuePair() { Key = attributeKey, Value = newValue.ToString() } };

                                // A conference member is handled the same way as a queue item, so
                                // its cache is raised later without being updated again.
                                ignoreIds.Add(conferenceInteraction.Interaction.InteractionId);

                                // Create the message for this item.
                                conferenceItemChangedEventList.Add(new QueueContentsConferenceItemAttributes() { Attributes = attributes, ConferenceItemWireId = conferenceInteraction.ParentInteraction.InteractionId.WireId, ConferenceWireId = conferenceInteraction.ConferenceId.WireId, WireId = conferenceInteraction.Interaction.InteractionId.WireId });
                            }
                            // Add all the running events.
                            queueContentsChangedEvent.ItemsChanged = itemChangedEventList;
                            queueContentsChangedEvent.ConferenceItemsChanged = conferenceItemChangedEventList;
                            // Stored under the cache as key, so each queue gets one event per
                            // call.
                            queueChangeEvents[interactionQueueCache] = queueContentsChangedEvent;
                        }
                    }

                    // Send all events for the queues.
                    foreach (KeyValuePair<InteractionQueueCache, QueueContentsChangedEvent> queueChangeEvent in queueChangeEvents)
                    {
                        InteractionQueueCache interactionQueueCache = queueChangeEvent.Key;
                        QueueContentsChangedEvent queueContentsChangedEvent = queueChangeEvent.Value;
                        // Queue events go out before the per-interaction events, so queue views
                        // already show the new capabilities when the attribute events fire.
                        interactionQueueCache.HandleQueueContentsChanged(queueContentsChangedEvent, updateChangedCache: false);
                    }

                    // Once we have sent all queue events, then send all of the interaction cache events.
                    List<InteractionCache> toRaise;
                    // Only the list of caches to raise is built under the lock; the events are
                    // raised after the lock is released.
                    lock (_InteractionCaches)
                    {
                        List<InteractionCache> interactionCaches = _InteractionCaches.GetValidItems();
                        toRaise = new List<InteractionCache>(interactionCaches.Count);
                        foreach (InteractionCache interactionCache in interactionCaches)
                        {
                            // Ids already updated in the queue pass are raised without another
                            // update call. All other caches raise only if their own update reports
                            // a change.
                            Boolean raise = ignoreIds.Contains(interactionCache.InteractionId);
                            if (!raise)
                            {
                                raise = interactionCache.UpdateEffectiveCapabilities(hasEffectiveStation);
                            }
                            if (raise)
                            {
                                toRaise.Add(interactionCache);
                            }
                        }
                    }

                    // One set of arguments, naming only the capabilities attribute, is shared by
                    // every cache raised below.
                    AttributesEventArgs attributesChangedArguments = new AttributesEventArgs(new[] { InteractionAttributeName.Capabilities });
                    foreach (InteractionCache interactionCache in toRaise)
                    {
                        interactionCache.RaiseCapabilitiesOnAttributesChanged(attributesChangedArguments);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }
        #endregion
    }
}
