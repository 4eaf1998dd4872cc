using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.EFaq;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// The <see cref="InteractionsManager"/> class is a singleton that provides access to different kinds of
	/// interaction caches and some global events from CIC.
	/// </summary>
	public partial class InteractionsManager
	{
		#region Private/Internal methods

		/// <summary>
		/// Registers all event handlers with the session.
		/// </summary>
		private void RegisterEventHandlers()
		{
			// All registrations share one try block, so if one registration throws, the handlers
			// after it are never registered and the failure is only traced.
			try
			{
				// Several message ids share one handler, which then picks its action by switching
				// on the event id.
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteraction, new EventHandler<MessageReceivedEventArgs>(HandleManagerMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMQueueContentsChangedEvent, new EventHandler<MessageReceivedEventArgs>(HandleQueueMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMQueueItemAddedEvent, new EventHandler<MessageReceivedEventArgs>(HandleQueueMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMQueueAttributesChangedEvent, new EventHandler<MessageReceivedEventArgs>(HandleQueueMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMQueueItemRemovedEvent, new EventHandler<MessageReceivedEventArgs>(HandleQueueMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMQueueLostRightsEvent, new EventHandler<MessageReceivedEventArgs>(HandleQueueMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMQueueConferenceItemAddedResponse, new EventHandler<MessageReceivedEventArgs>(HandleQueueMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMQueueConferenceItemUpdatedResponse, new EventHandler<MessageReceivedEventArgs>(HandleQueueMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMQueueConferenceItemRemovedResponse, new EventHandler<MessageReceivedEventArgs>(HandleQueueMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteractionUpdatedEvent, new EventHandler<MessageReceivedEventArgs>(HandleInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteractionDeallocatedEvent, new EventHandler<MessageReceivedEventArgs>(HandleInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteractionLostRightsEvent, new EventHandler<MessageReceivedEventArgs>(HandleInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteractionMorphedEvent, new EventHandler<MessageReceivedEventArgs>(HandleInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteractionPlayWaveResultEvent, new EventHandler<MessageReceivedEventArgs>(HandleInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteractionRecordingSnippetCreated, new EventHandler<MessageReceivedEventArgs>(HandleInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					ChatMessages.IM_InteractionPartyAddedEvent, new EventHandler<MessageReceivedEventArgs>(HandleChatInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					ChatMessages.IM_InteractionPartyRemovedEvent, new EventHandler<MessageReceivedEventArgs>(HandleChatInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					ChatMessages.IM_InteractionTypingIndicatorEvent, new EventHandler<MessageReceivedEventArgs>(HandleChatInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					ChatMessages.IM_InteractionNewTextEvent, new EventHandler<MessageReceivedEventArgs>(HandleChatInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					ChatMessages.IM_InteractionNewUrlEvent, new EventHandler<MessageReceivedEventArgs>(HandleChatInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					ChatMessages.IM_InteractionNewFileEvent, new EventHandler<MessageReceivedEventArgs>(HandleChatInteractionMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMEmailResolveToAddressResult, new EventHandler<MessageReceivedEventArgs>(HandleEmailResolverMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAgentHelpResponse, new EventHandler<MessageReceivedEventArgs>(HandleAgentHelpResponseMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAgentHelpSupvResponse, new EventHandler<MessageReceivedEventArgs>(HandleAgentHelpResponseMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteractionAlertingEvent, new EventHandler<MessageReceivedEventArgs>(HandleAlertingMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMInteractionHistoryNewInteractionEvent, new EventHandler<MessageReceivedEventArgs>(HandleInteractionHistoryMessageRecieved));
                _Session.RegisterMessageHandler(
                    EFaqMessages.IMListChanged, new EventHandler<MessageReceivedEventArgs>(HandleEFaqMessageRecieved));

				_Session.RegisterMessageHandler(
					InteractionMessages.IMMonitoredAttrAdded, new EventHandler<MessageReceivedEventArgs>(HandleMonitoredAttributeMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMMonitoredAttrRemoved, new EventHandler<MessageReceivedEventArgs>(HandleMonitoredAttributeMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMMonitoredAttrUpdated, new EventHandler<MessageReceivedEventArgs>(HandleMonitoredAttributeMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMMonitoredAttrLostRights, new EventHandler<MessageReceivedEventArgs>(HandleMonitoredAttributeMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMScreenPop, new EventHandler<MessageReceivedEventArgs>(HandleScreenPopRecieved));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMEMailContent, new EventHandler<MessageReceivedEventArgs>(HandleEmailContentUpdated));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceList, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceListMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceListReset, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceListMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceListChanged, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceListMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceItem, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceItemMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceItemParticipantChanged, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceItemMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceItemStateChanged, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceItemMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceParticipantAdded, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceItemMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceParticipantRemoved, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceItemMessageReceived));
				_Session.RegisterMessageHandler(
					InteractionMessages.IMAssistanceParticipantUpdated, new EventHandler<MessageReceivedEventArgs>(HandleAssistanceItemMessageReceived));
			}
			catch (Exception e)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(e);
			}
		}

		/// <summary>
		/// This method handles the Manager messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleManagerMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			// This trace runs before the try block, so it is written even if reading the event id
			// fails.
			TraceTopics.Interactions.status("Invoked.");
			try
			{
				TraceTopics.Interactions.note("event id={}", e.Message.EventID);
				switch (e.Message.EventID)
				{
					// Only the interaction message is acted on here; any other event id that
					// reaches this handler is ignored.
					case (uint)InteractionMessages.IMInteraction: // BOPs version
						HandleInteractionAutoAnswer(e.Message);
						break;
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				// The exception is traced and then rethrown, so the session's dispatcher still
				// sees the failure.
				throw;
			}
		}

		/// <summary>
		/// This method handles all of the queue messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleQueueMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				string queueName;
				// This stays null for every event except contents-changed, and only that switch
				// case passes it on to the cache.
				QueueContentsChangedEvent queueContentsChangedEvent = null;
				// Package and Name are never used, except for this message.
				if (e.Message.EventID == (uint)InteractionMessages.IMQueueContentsChangedEvent)
				{
					queueContentsChangedEvent = new QueueContentsChangedEvent();
					queueContentsChangedEvent.ReadFrom(Session, e.Message.Payload.Reader);
					queueName = queueContentsChangedEvent.QueueName;
				}
				else
				{
					// The name is interned so that repeated notifications for the same queue share
					// one string instance.
					queueName = string.Intern(e.Message.Payload.Reader.ReadString());
				}
				// The trace scope is keyed by queue name, so everything logged for this message is
				// tagged with the queue.
				using (TraceTopics.Interactions.TraceOperation(TraceContext.ScopedQueueName.create(queueName)))
				{
					TraceTopics.Interactions.status("Invoked.");

					// A message for a queue that has no cache here is traced and dropped, and the
					// payload is left partly read.
					InteractionQueueCache cache = GetInteractionQueueCache(queueName, false);
					if (cache != null)
					{
						TraceTopics.Interactions.note("event id={}", e.Message.EventID);
						switch (e.Message.EventID)
						{
							case (uint)InteractionMessages.IMQueueContentsChangedEvent:
								cache.HandleQueueContentsChanged(queueContentsChangedEvent);
								break;
							case (uint)InteractionMessages.IMQueueItemAddedEvent:
								cache.HandleQueueItemAdded(e.Message);
								break;
							case (uint)InteractionMessages.IMQueueAttributesChangedEvent:
								cache.HandleQueueAttributesChanged(e.Message);
								break;
							case (uint)InteractionMessages.IMQueueItemRemovedEvent:
								cache.HandleQueueItemRemoved(e.Message);
								break;
							case (uint)InteractionMessages.IMQueueLostRightsEvent:
								cache.HandleQueueLostRights(e.Message);
								break;
							case (uint)InteractionMessages.IMQueueConferenceItemAddedResponse:
								cache.HandleQueueConferenceItemAdded(e.Message);
								break;
							case (uint)InteractionMessages.IMQueueConferenceItemUpdatedResponse:
								cache.HandleQueueConferenceItemUpdated(e.Message);
								break;
							case (uint)InteractionMessages.IMQueueConferenceItemRemovedResponse:
								cache.HandleQueueConferenceItemRemoved(e.Message);
								break;
						}
					}
					else
					{
						TraceTopics.Interactions.note("queue not found.");
					}
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method handles the interaction messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleInteractionMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				// The interaction id is always the first field. It is read before the lookup, so
				// each cache handler receives the reader positioned just after the id.
				uint interactionId = e.Message.Payload.Reader.ReadUInt32();
				using (TraceTopics.Interactions.TraceOperation(TraceContext.InteractionId.create(interactionId)))
				{
					TraceTopics.Interactions.note("Invoked.");

					// Events for interactions that have no cache here are traced and discarded.
					InteractionCache cache = GetInteractionCache(interactionId, false);
					if (cache != null)
					{
						TraceTopics.Interactions.note("event id={}", e.Message.EventID);
						switch (e.Message.EventID)
						{
							case (uint)InteractionMessages.IMInteractionUpdatedEvent:
								cache.HandleInteractionUpdated(e.Message);
								break;
							case (uint)InteractionMessages.IMInteractionDeallocatedEvent:
								cache.HandleInteractionDeallocated(e.Message);
								break;
							case (uint)InteractionMessages.IMInteractionLostRightsEvent:
								cache.HandleInteractionLostRights(e.Message);
								break;
							case (uint)InteractionMessages.IMInteractionMorphedEvent:
								cache.HandleInteractionMorphed(e.Message);
								break;
							case (uint)InteractionMessages.IMInteractionPlayWaveResultEvent:
								cache.HandleInteractionPlayWaveResult(e.Message);
								break;
							case (uint)InteractionMessages.IMInteractionRecordingSnippetCreated:
								cache.HandleRecordingSnippetCreated(e.Message);
								break;
						}
					}
					else
					{
						TraceTopics.Interactions.note("interaction not found");
					}
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method handles the chat interaction messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleChatInteractionMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				// As with the other interaction messages, the leading id is consumed here, before
				// the message is routed to the chat cache.
				uint interactionId = e.Message.Payload.Reader.ReadUInt32();
				using (TraceTopics.Interactions.TraceOperation(TraceContext.InteractionId.create(interactionId)))
				{
					TraceTopics.Interactions.note("Invoked.");

					// Only chat caches are looked up. A chat event for an interaction with no chat
					// cache is traced and dropped.
					ChatInteractionCache cache = GetChatInteractionCache(interactionId, false);
					if (cache != null)
					{
						TraceTopics.Interactions.note("event id={}", e.Message.EventID);
						switch (e.Message.EventID)
						{
							case (uint)ChatMessages.IM_InteractionPartyAddedEvent:
								cache.HandleChatPartyAdded(e.Message);
								break;
							case (uint)ChatMessages.IM_InteractionTypingIndicatorEvent:
								cache.HandleChatTypingIndicator(e.Message);
								break;
							case (uint)ChatMessages.IM_InteractionPartyRemovedEvent:
								cache.HandleChatPartyRemoved(e.Message);
								break;
							case (uint)ChatMessages.IM_InteractionNewTextEvent:
								cache.HandleChatNewText(e.Message);
								break;
							case (uint)ChatMessages.IM_InteractionNewUrlEvent:
								cache.HandleChatNewUrl(e.Message);
								break;
							case (uint)ChatMessages.IM_InteractionNewFileEvent:
								cache.HandleChatNewFile(e.Message);
								break;
						}
					}
					else
					{
						TraceTopics.Interactions.note("chat interaction not found.");
					}
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method handles the email resolver messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleEmailResolverMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				switch (e.Message.EventID)
				{
					case (uint)InteractionMessages.IMEmailResolveToAddressResult:
						// The payload order is the address first and then the correlation id.
						// Swapping these two reads would misparse the message.
						string address = e.Message.Payload.Reader.ReadString();
						uint correlationId = e.Message.Payload.Reader.ReadUInt32();
						TraceTopics.Interactions.note("Invoked. correlationId={}", correlationId);

						// The correlation id ties this result to the resolver that asked for it. A
						// result with no matching resolver is traced and ignored.
						EmailResolver emailResolver = GetEmailResolver(correlationId);
						if (emailResolver != null)
						{
							// The address has already been read, so it is passed separately along
							// with the rest of the message.
							emailResolver.HandleEmailResolveResult(address, e.Message);
						}
						else
						{
							TraceTopics.Interactions.note("correlationId not found");
						}
						break;
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method handles the email notifications for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleEmailContentUpdated(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				// Content updates go only to the e-mail cache for this interaction id. An id with
				// no e-mail cache is traced and dropped.
				uint interactionId = e.Message.Payload.Reader.ReadUInt32();
				using (TraceTopics.Interactions.TraceOperation(TraceContext.InteractionId.create(interactionId)))
				{
					TraceTopics.Interactions.note("Invoked.");

					EmailInteractionCache cache = GetEmailInteractionCache(interactionId, false);
					if (cache != null)
					{
						cache.HandleEmailContentUpdated(e.Message);
					}
					else
					{
						TraceTopics.Interactions.note("interaction not found");
					}
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method handles the Agent Help messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleAgentHelpResponseMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				TraceTopics.Interactions.note("Invoked.");

				// Every response object gets the same message. When the array is empty, nothing is
				// parsed or dispatched.
				AgentHelpResponse[] agentHelpResponses = GetAgentHelpResponses();
				if (agentHelpResponses.Length > 0)
				{
					switch (e.Message.EventID)
					{
						case (uint)InteractionMessages.IMAgentHelpResponse:
							foreach (AgentHelpResponse response in agentHelpResponses)
							{
								// Null entries in the array are skipped.
								if (response != null)
								{
									// Each response has its own try block, so one response that
									// throws does not stop the others from receiving the message.
									// These failures are traced and not rethrown.
									try
									{
										// The payload is rewound before each response. Without
										// this, the second and later responses would start reading
										// where the previous one stopped.
										e.Message.Payload.Reset();
										response.HandleAgentHelpRequest(e.Message);
									}
									catch (Exception ex)
									{
										// There is really nothing that can be done at this point if
										// there is an exception here since this call is dependent on
										// the system.
										TraceTopics.Interactions.exception(ex);
									}
								}
							}
							break;
						case (uint)InteractionMessages.IMAgentHelpSupvResponse:
							foreach (AgentHelpResponse response in agentHelpResponses)
							{
								if (response != null)
								{
									try
									{
										// The same rewind is needed here, so each supervisor
										// response handler reads the message from the start.
										e.Message.Payload.Reset();
										response.HandleAgentHelpSupvResponse(e.Message);
									}
									catch (Exception ex)
									{
										// There is really nothing that can be done at this point if
										// there is an exception here since this call is dependent on
										// the system.
										TraceTopics.Interactions.exception(ex);
									}
								}
							}
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				// Only failures outside the per-response loop reach this rethrow.
				throw;
			}
		}

		/// <summary>
		/// This method handles the alerting messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleAlertingMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			// These traces run before the try block, so they are written even when parsing the
			// payload fails.
			TraceTopics.Interactions.status("Invoked.");
			TraceTopics.Interactions.note("event id={}", e.Message.EventID);
			try
			{
				// State is not really used any where, so just pass it straight to the cache.
				string state = e.Message.Payload.Reader.ReadString();

				// We need to proxy all alerting requests regardless of whether or not
				// InteractionAlertingCache has the queue in its collection because
				// alerting by itself might result in InteractionAlertingCache adding the queue
				// to its collection and if we don't proxy then we'll miss the alert.
				InteractionAlertingCache cache = GetAlertingCache(state);

				// A missing alerting cache is logged as a warning, not a note, and the alert is
				// dropped.
				if (cache != null)
				{
					switch (e.Message.EventID)
					{
						case (uint)InteractionMessages.IMInteractionAlertingEvent:
							cache.HandleAlerting(e.Message);
							break;
					}
				}
				else
				{
					TraceTopics.Interactions.warning("Alerting cache not found.");
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}


		/// <summary>
		/// This method handles the Assistance item change message for the session. 
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleAssistanceItemMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				// The assistance item is keyed by a string correlation id that leads the payload.
				string correlationId = e.Message.Payload.Reader.ReadString();
				TraceTopics.Interactions.note("Invoked.");

				AssistanceItemCache assistItemCache = GetAssistanceItemCache(correlationId, false);
				// If no cache exists for this id, the handler returns without tracing the event
				// id.
				if (assistItemCache == null)
					return;

				// Each assistance event id is passed to its own handler on the item cache. Ids
				// that do not match a case are ignored.
				TraceTopics.Interactions.note("event id={}", e.Message.EventID);
				switch (e.Message.EventID)
				{
					case (uint)InteractionMessages.IMAssistanceItem:
						assistItemCache.HandleAssistanceItemMessageAdded(e.Message);
						break;
					case (uint)InteractionMessages.IMAssistanceItemParticipantChanged:
						assistItemCache.HandleAssistanceItemChanged(e.Message);
						break;
					case (uint)InteractionMessages.IMAssistanceItemStateChanged:
						assistItemCache.HandleAssistanceItemStateChanged(e.Message);
						break;
					case (uint)InteractionMessages.IMAssistanceParticipantAdded:
						assistItemCache.HandleAssistanceParticipantAdded(e.Message);
						break;
					case (uint)InteractionMessages.IMAssistanceParticipantRemoved:
						assistItemCache.HandleAssistanceParticipantRemoved(e.Message);
						break;
					case (uint)InteractionMessages.IMAssistanceParticipantUpdated:
						assistItemCache.HandleAssistanceParticipantChanged(e.Message);
						break;
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method handles the Assistance list change messages(IMAssistanceList, IMAssistanceListReset & IMAssistanceListChanged) for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleAssistanceListMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				TraceTopics.Interactions.note("Invoked.");

				// The list cache is a single instance rather than keyed per message, so nothing is
				// read from the payload before dispatch. If there is no list cache, the message is
				// dropped without a trace.
				AssistanceListCache assistListCache = GetAssistanceListCache();
				if (assistListCache == null)
					return;

				TraceTopics.Interactions.note("event id={}", e.Message.EventID);
				switch (e.Message.EventID)
				{
					case (uint)InteractionMessages.IMAssistanceList:
						assistListCache.HandleAssistanceItemAdded(e.Message);
						break;
					case (uint)InteractionMessages.IMAssistanceListReset:
						assistListCache.HandleAssistanceItemRemoved(e.Message);
						break;
					case (uint)InteractionMessages.IMAssistanceListChanged:
						assistListCache.HandleAssistanceItemStateChanged(e.Message);
						break;
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}


		/// <summary>
		/// This method handles the AutoAnwer event from the server.
		/// </summary>
		/// <param name="message"></param>
		private void HandleInteractionAutoAnswer(PELMEDEX.ThinBridge.Message message)
		{
			// The interaction id is read and a trace scope is opened before the listener check, so
			// even an auto-answer that nobody handles is logged with its id.
			uint interactionId = message.Payload.Reader.ReadUInt32();
			using (TraceTopics.Interactions.TraceOperation(TraceContext.InteractionId.create(interactionId)))
			{
				TraceTopics.Interactions.note("Invoked.");
				// Create the event only if someone is registered
#pragma warning disable 420 // volatile variable may not be volatile...
				EventHandler<InteractionEventArgs> autoAnsweredEvent = InteractionAutoAnswered;
#pragma warning restore 420
				// The shared interaction is fetched or created only when a handler is attached.
				// With no handler attached, the message causes no lookup and no object creation.
				if (autoAnsweredEvent != null)
				{
					Interaction interaction = GetOrCreateSharedInteraction(interactionId);
					// If no interaction can be obtained, nothing is raised and only a note is
					// traced.
					if (interaction != null)
					{
						InteractionEventArgs e = new InteractionEventArgs(interaction);
						// Raising goes through OnInteractionAutoAnswered, which uses
						// EventHelper.SafeRaise.
						OnInteractionAutoAnswered(e);
					}
					else
					{
						TraceTopics.Interactions.note("interaction not found.");
					}
				}
				else
				{
					TraceTopics.Interactions.note("Event handler not set by the client");
				}
			}
		}

		/// <summary>
		/// This method handles the e-FAQ messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="mrea">The message arguments.</param>
		private void HandleEFaqMessageRecieved(object sender, MessageReceivedEventArgs mrea)
		{
			// These traces run before the try block, so they are written even if the cache lookup
			// throws.
			TraceTopics.Interactions.status("Invoked.");
			TraceTopics.Interactions.note("event id={}", mrea.Message.EventID);
			try
			{
				// The e-FAQ cache is reached through a Target property and an "as" cast. When that
				// yields null, the message is dropped with a warning.
				EFaqServerListCache serverCache = _EFaqServerCache.Target as EFaqServerListCache;
				
				if (serverCache != null)
				{
					switch (mrea.Message.EventID)
					{
                        // Only the list-changed id is handled. Any other id routed here is
                        // ignored.
                        case (uint)EFaqMessages.IMListChanged:
							serverCache.HandleEFaqListChanged(mrea.Message);
							break;
					}
				}
				else
				{
					TraceTopics.Interactions.warning("e-FAQ cache not found.");
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method handles the screen pop messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="mrea">The message arguments.</param>
		private void HandleScreenPopRecieved(object sender, MessageReceivedEventArgs mrea)
		{
			// This trace runs before the try block, so it is written even if parsing the screen
			// pop fails.
			TraceTopics.Interactions.status("Invoked, event id={}.", mrea.Message.EventID);
			try
			{
				// The screen pop cache is looked up first. The payload is parsed only when a cache
				// exists, so a missing cache skips the read entirely.
				ScreenPopCache screenPopCache = _ScreenPopCache.Target as ScreenPopCache;

				if (screenPopCache != null)
				{
					// A new event object is built for each message and filled from the payload
					// before it is handed to the cache.
					ScreenPopEvent screenPopEvent = new ScreenPopEvent();
					screenPopEvent.ReadFrom(Session, mrea.Message.Payload.Reader);
					screenPopCache.HandleScreenPop(screenPopEvent);
				}
				else
				{
					TraceTopics.Interactions.warning("Screen pop cache not found.");
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method raises an event when an incoming interaction is autoanswered.
		/// </summary>
		/// <param name="e"><see cref="InteractionEventArgs"/> object containing details about the interaction.</param>
		private void OnInteractionAutoAnswered(InteractionEventArgs e)
		{
			// The event is raised through EventHelper.SafeRaise, with the interactions trace topic
			// passed along.
			EventHelper.SafeRaise(InteractionAutoAnswered, this, e, TraceTopics.Interactions);
		}

		/// <summary>
		/// This method handles the interaction history messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="mrea">The message arguments.</param>
		private void HandleInteractionHistoryMessageRecieved(object sender, MessageReceivedEventArgs mrea)
		{
			TraceTopics.Interactions.status("Invoked.");
			TraceTopics.Interactions.note("event id={}", mrea.Message.EventID);
			try
			{
				// The history cache is reached through a Target property and an "as" cast. A null
				// result drops the message with a warning.
				InteractionsHistoryCache interactionHistoryCache = _InteractionsHistoryCache.Target as InteractionsHistoryCache;

				if (interactionHistoryCache != null)
				{
					switch (mrea.Message.EventID)
					{
						// Only the new-interaction history event is handled. Other ids are
						// ignored.
						case (uint)InteractionMessages.IMInteractionHistoryNewInteractionEvent:
							interactionHistoryCache.HandleNewInteractionHistoryItem(mrea.Message);
							break;
					}
				}
				else
				{
					TraceTopics.Interactions.warning("Interaction history cache not found.");
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// This method handles all of the attribute monitor messages for the session.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The message arguments.</param>
		private void HandleMonitoredAttributeMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			try
			{
				// The attribute key comes first, followed by the filter string. These two reads
				// must stay in this order, ahead of dispatch.
				AttributeKey key = AttributeKey.ReadAttributeKey(e.Message.Payload.Reader);
				// The filter is interned so that repeated notifications for the same monitor share
				// one string instance.
				string filter = string.Intern(e.Message.Payload.Reader.ReadString());
				// A monitor is identified by the key's name together with the filter. The same key
				// name under a different filter maps to a different cache.
				AttributeMonitorId attributeMonitorId = new AttributeMonitorId(key.Name, filter);
				using (TraceTopics.Interactions.TraceOperation(TraceContext.AttributeMonitorId.create(attributeMonitorId)))
				{
					TraceTopics.Interactions.status("Invoked.");

					// An unknown monitor id is traced along with its value, and the message is
					// dropped.
					InteractionAttributeMonitorCache cache = GetInteractionAttributeMonitorCache(attributeMonitorId, false);
					if (cache != null)
					{
						TraceTopics.Interactions.note("event id={}", e.Message.EventID);
						switch (e.Message.EventID)
						{
							case (uint)InteractionMessages.IMMonitoredAttrAdded:
								cache.HandleInteractionAdded(e.Message);
								break;
							case (uint)InteractionMessages.IMMonitoredAttrRemoved:
								cache.HandleInteractionRemoved(e.Message);
								break;
							case (uint)InteractionMessages.IMMonitoredAttrUpdated:
								cache.HandleInteractionUpdated(e.Message);
								break;
							case (uint)InteractionMessages.IMMonitoredAttrLostRights:
								cache.HandleLostRights(e.Message);
								break;
						}
					}
					else
					{
						TraceTopics.Interactions.note("attribute monitor {} not found.", attributeMonitorId);
					}
				}
			}
			catch (Exception ex)
			{
				// There is really nothing that can be done at this point if there is an exception here
				// since this call is dependent on the system.
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}

		#endregion
	}
}
