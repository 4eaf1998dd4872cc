using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// The InteractionsManager class contains methods for interaction
	/// management such as methods to make a new interaction.
	/// </summary>
	public partial class InteractionsManager
	{
		#region Public Methods

		/// <summary>
		/// Makes a new conference.
		/// </summary>
		/// <param name="interactions">The interactions to put into the conference. (The interactions cannot currently be CCMP-enabled.)</param>
		/// <returns>The new conference.</returns>
		/// <exception cref="MakeConferenceException">Thrown when the server returns an error.</exception>
		public InteractionConference MakeNewConference(Interaction[] interactions)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceTopics.Interactions.scope())
				{
					// The call is traced before validation, so rejected arguments still show up in
					// the trace.
					TraceTopics.Interactions.status("Invoked. [{}]",
						StreamHelpers.TraceArray("interactions=", interactions, null));

					try
					{
						// This rejects a null array, an empty array and any null member before a
						// request is built.
						Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactions, "interactions");

						// Start
						InteractionConference interactionConferenceReturn = MakeNewConferenceImpl(interactions);

						TraceTopics.Interactions.status("Returning: {}", interactionConferenceReturn.ConferenceId);
						return interactionConferenceReturn;
					}
					catch (Exception exception)
					{
						TraceTopics.Interactions.exception(exception);
						// A bare throw keeps the original stack trace after the exception has been
						// logged.
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Makes a new conference asynchronously.
		/// </summary>
		/// <param name="interactions">The interactions to put into the conference. (The interactions cannot currently be CCMP-enabled.)</param>
		/// <param name="completedCallback">Completed callback which handles what to do when 
		/// the conference is made asynchronously.</param>
		/// <param name="userState">User defined state to be handed to the completed callback.</param>
		public void MakeNewConferenceAsync(Interaction[] interactions, EventHandler<MakeNewConferenceCompletedEventArgs> completedCallback, object userState)
		{
			// The task ID is created first, outside the trace scopes. This way the same ID tags
			// the request trace here and the trace in the perform and completed steps.
			var asyncTaskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncTaskId))
				{
					TraceTopics.Interactions.status("Invoked. [{}]",
						StreamHelpers.TraceArray("interactions=", interactions, null));

					try
					{
						Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactions, "interactions");

						// The state captures the inputs, the callback and the user state, so the
						// background task and the completion handler see the same values.
						var asyncState = new AsyncInteractionsManagerState(interactions, asyncTaskId, completedCallback, userState);
						// Validation errors surface synchronously from this method. Errors from
						// the request itself reach the callback through the state's Exception.
						_AsyncTaskTracker.PerformTask(asyncState, MakeNewConferenceAsyncPerformTask, MakeNewConferenceAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.Interactions.exception(exception);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Delegate used to make the new conference request asynchronously.
		/// </summary>
		/// <param name="asyncState">The AsyncInteractionsManagerState containing setup info to perform the
		/// specified task.</param>
		private void MakeNewConferenceAsyncPerformTask(AsyncInteractionsManagerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Interactions.scope())
					{
						TraceTopics.Interactions.status("Invoked.");
						try
						{
							// The result is stored on the state because the completed handler
							// reads it from there. If the Impl call throws, the field keeps its
							// prior value and the exception is rethrown for the tracker to record.
							asyncState._InteractionConferenceReturn = MakeNewConferenceImpl(asyncState._InteractionsValue);
							TraceTopics.Interactions.status("confId={}", asyncState._InteractionConferenceReturn.ConferenceId);
						}
						catch (Exception exception)
						{
							TraceTopics.Interactions.exception(exception);
							// The rethrow lets the task tracker see the failure and place it on
							// asyncState.Exception for the completed callback.
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Completed callback after the async attempt to make a new conference.
		/// </summary>
		/// <param name="asyncState">The AsyncInteractionsManagerState containing setup info to perform the
		/// specified task.</param>
		private void MakeNewConferenceAsyncCompleted(AsyncInteractionsManagerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var makeNewConferenceCompletedEventArgs = new MakeNewConferenceCompletedEventArgs(
						asyncState._InteractionConferenceReturn, 
						asyncState.Exception, 
						asyncState.Cancelled, 
						asyncState.UserState);

					// SafeRaise takes the callback and the trace topic, so the event is raised
					// through the helper rather than by invoking the delegate directly.
					EventHelper.SafeRaise(asyncState._MakeNewConferenceCompletedCallback, this, makeNewConferenceCompletedEventArgs, TraceTopics.Interactions);
				}
			}
		}

		/// <summary>
		/// Helper to throw a MakeCallException.
		/// </summary>
		/// <param name="cultureInfo">The culture info to use.</param>
		/// <param name="lErr">The last error.</param>
		/// <param name="lErrText">The last error text.</param>
		/// <param name="extraData">The last's error extra data.</param>
		/// <param name="wireId">The wire id of the underlying interaction.</param>
		/// <param name="isdnCauseCode">The ISDN cause code returned back from the server.</param>
		/// <param name="makeCallFailureCode">The make call failure.</param>
		private void ThrowIfError(CultureInfo cultureInfo, int lErr, string lErrText, string[] extraData, uint wireId, IsdnCauseCode isdnCauseCode, MakeCallFailureCode makeCallFailureCode)
		{
			// Only a negative last error counts as failure. Zero or positive values fall through,
			// so the method returns and the caller goes on to build the interaction.
			if (lErr < 0)
			{
				// Get the interaction to pass to the exception.
				PELMEDEX.IceLib.Interactions.Interaction interaction = GetOrCreateSharedInteraction(wireId, InteractionType.Call);
				// The interaction is looked up or created even on failure, so the exception
				// carries the wire ID, ISDN cause and failure code that the server reported.
				throw new PELMEDEX.IceLib.Interactions.MakeCallException(lErrText, interaction, isdnCauseCode, makeCallFailureCode);
			}
		}

		/// <summary>
		/// Make a station connection implementation.  Not thread safe.
		/// </summary>
		/// <param name="station">The station to be video connected.</param>
		private Interaction MakeStationConnectionImpl(string station)
		{
			////
			//// Create message.
			////
			Message makeVideoStationConnectionMsg = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_MakeStationConnection);
			// The station string is written first and the boolean flag second. The server reads
			// the fields in this order, so changing it breaks the request.
			makeVideoStationConnectionMsg.Payload.Writer.Write(station).Write(false);

			////
			//// Send message.
			////
			Message receivedMessage = _Session.SendMessage(makeVideoStationConnectionMsg);

			// Get last error.
			int lErr = 0;
			string lErrText = String.Empty;
			// ReadLastError consumes the error fields first. Every later read on this reader
			// depends on the stream position it leaves behind.
			StreamErrorInformation.ReadLastError(receivedMessage.Payload.Reader, out lErr, out lErrText, false);

			// Get the interaction ID if it was returned.
			uint wireId = 0;
			// The reply may end right after the error block, so the interaction ID is read only
			// when bytes remain. If nothing remains, wireId stays 0 and that value reaches
			// ThrowIfError and CreateInteraction.
			if (receivedMessage.Payload.Reader.BaseStream.Position != receivedMessage.Payload.Reader.BaseStream.Length)
			{
				wireId = receivedMessage.Payload.Reader.ReadUInt32();
			}

			// ISDN cause code is optional.
			IsdnCauseCode isdnCauseCode = IsdnCauseCode.None;

			// Make call failure code is optional.
			MakeCallFailureCode makeCallFailureCode = MakeCallFailureCode.None;

			// The two codes are optional and travel as a pair. The failure code (Int32) must be
			// read before the ISDN cause code (UInt32), because reversing the reads would misread
			// both fields. When the stream is already exhausted, both stay None.
			if (receivedMessage.Payload.Reader.BaseStream.Position != receivedMessage.Payload.Reader.BaseStream.Length)
			{
				// Get the make call failure code directly off the wire, these are
				// explicitly assigned in the enums.  If they change then they no longer
				// match the codes returned by the server.  Be careful.
				makeCallFailureCode = ToMakeCallFailureCode(receivedMessage.Payload.Reader.ReadInt32());

				// Get the ISDN cause code directly off the wire, these are explicitly
				// assigned in the enums.  If they change then they no longer match the
				// codes returned by the server.  Be careful.
				isdnCauseCode = ToIsdnCauseCode(receivedMessage.Payload.Reader.ReadUInt32());
			}

			// Throw MakeCallException if error.
			ThrowIfError(_Session.CultureInfo, lErr, lErrText, null, wireId, isdnCauseCode, makeCallFailureCode);

			// This runs only after ThrowIfError has passed, so a failed request never produces a
			// returned interaction.
			return CreateInteraction(new InteractionId(wireId), InteractionType.Call);
		}

		/// <summary>
		/// Makes a station connection.
		/// </summary>
		/// <param name="station">The station string in the format of TN(Name) or IP(IPAddress) or TN(...ADDRESS=ipaddress).</param>
		/// <returns>The associated Interaction.</returns>
		/// <exception cref="MakeCallException">Thrown when the server is unable to make the station connection or if the station is bad.</exception>
		public Interaction MakeStationConnection(string station)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceTopics.Interactions.scope())
				{
					TraceTopics.Interactions.status("Invoked. station={}", station);

					try
					{
						Guard.ArgumentNotNull(station, "station");

						// Start!
						Interaction interactionReturn = MakeStationConnectionImpl(station);
						// The return happens inside this scope so the success trace is tagged with
						// the new interaction's wire ID.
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
			}
		}

		/// <summary>
		/// Makes a station connection asynchronously.
		/// </summary>
		/// <param name="station">The station string in the format of TN(Name) or IP(IPAddress) or TN(...ADDRESS=ipaddress).</param>
		/// <param name="completedCallback">Completed callback which handles 
		/// what to do when the station connection is made.</param>
		/// <param name="userState">User defined state to be handed to the completed callback.</param>
		public void MakeStationConnectionAsync(string station, EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
		{
			var asyncTaskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncTaskId))
				{
					TraceTopics.Interactions.status("Invoked. station={}", station);

					try
					{
						Guard.ArgumentNotNull(station, "station");

						var asyncState = new AsyncInteractionsManagerState(station, asyncTaskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, MakeStationConnectionAsyncPerformTask, MakeStationConnectionAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.Interactions.exception(exception);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Delegate used to make station connection request asynchronously.
		/// </summary>
		/// <param name="asyncState">The AsyncInteractionsManagerState containing setup info to perform the
		/// specified task.</param>
		private void MakeStationConnectionAsyncPerformTask(AsyncInteractionsManagerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Interactions.scope())
					{
						TraceTopics.Interactions.status("Invoked.");
						try
						{
							// The station string travels in the shared _StringValue slot of the
							// state, which the remote number and chat tasks also use.
							asyncState._InteractionReturn = MakeStationConnectionImpl(asyncState._StringValue);
							using (TraceContext.InteractionId.create(asyncState._InteractionReturn.InteractionId.WireId))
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
				}
			}
		}

		/// <summary>
		/// Completed callback after the async attempt to make a station connection.
		/// </summary>
		/// <param name="asyncState">The AsyncInteractionsManagerState containing setup info to perform the
		/// specified task.</param>
		private void MakeStationConnectionAsyncCompleted(AsyncInteractionsManagerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// The event args are built from whatever the perform step left on the state.
					// After a failure, the interaction may be null while Exception is set.
					var interactionCompletedEventArgs = new InteractionCompletedEventArgs(asyncState._InteractionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState._InteractionCompletedCallback, this, interactionCompletedEventArgs, TraceTopics.Interactions);
				}
			}
		}

		/// <summary>
		/// Make a remote number connection implementation.  Not thread safe.
		/// </summary>
		/// <param name="remoteNumber">The remote number to connect.</param>
		/// <returns>The associated Interaction.</returns>
		private Interaction MakeRemoteNumberConnectionImpl(string remoteNumber)
		{
			////
			//// Create message.
			////
			Message makeVideoCallMsg = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_MakeRemoteNumberConnection);
			// The number is written first and the boolean flag second, in the same layout as the
			// station request. This order must match what the server expects.
			makeVideoCallMsg.Payload.Writer.Write(remoteNumber).Write(false);

			////
			//// Send message.
			////
			Message receivedMessage = _Session.SendMessage(makeVideoCallMsg);

			////
			//// Get last error.
			////
			int lErr = 0;
			string lErrText = String.Empty;
			StreamErrorInformation.ReadLastError(receivedMessage.Payload.Reader, out lErr, out lErrText, false);

			// Get the interaction ID.
			uint wireId = 0;
			// The ID is optional in the reply. A short reply leaves wireId at 0 rather than
			// throwing on a read past the end.
			if (receivedMessage.Payload.Reader.BaseStream.Position != receivedMessage.Payload.Reader.BaseStream.Length)
			{
				wireId = receivedMessage.Payload.Reader.ReadUInt32();
			}

			// ISDN cause code is optional.
			IsdnCauseCode isdnCauseCode = IsdnCauseCode.None;

			// Make call failure code is optional.
			MakeCallFailureCode makeCallFailureCode = MakeCallFailureCode.None;

			// This is the same optional pair as in the station reply. The failure code is read
			// before the ISDN code, and both are read only if bytes remain after the ID.
			if (receivedMessage.Payload.Reader.BaseStream.Position != receivedMessage.Payload.Reader.BaseStream.Length)
			{
				// Get the make call failure code directly off the wire, these are
				// explicitly assigned in the enums.  If they change then they no longer
				// match the codes returned by the server.  Be careful.
				makeCallFailureCode = ToMakeCallFailureCode(receivedMessage.Payload.Reader.ReadInt32());

				// Get the ISDN cause code directly off the wire, these are explicitly
				// assigned in the enums.  If they change then they no longer match the
				// codes returned by the server.  Be careful.
				isdnCauseCode = ToIsdnCauseCode(receivedMessage.Payload.Reader.ReadUInt32());
			}

			////
			//// Throw MakeCallException if error.
			////
			ThrowIfError(_Session.CultureInfo, lErr, lErrText, null, wireId, isdnCauseCode, makeCallFailureCode);

			////
			//// Return.
			////
			return CreateInteraction(new InteractionId(wireId), InteractionType.Call);
		}

		/// <summary>
		/// Makes a remote number connection.
		/// </summary>
		/// <param name="remoteNumber">The remote number to connect.</param>
		/// <returns>The associated Interaction.</returns>
		/// <exception cref="MakeCallException">Thrown when the server is unable to make the remote station connection or if the remote number is bad.</exception>
		public Interaction MakeRemoteNumberConnection(string remoteNumber)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceTopics.Interactions.scope())
				{
					TraceTopics.Interactions.status("Invoked. remoteNumber={}", remoteNumber);

					try
					{
						Guard.ArgumentNotNull(remoteNumber, "remoteNumber");

						// Start
						Interaction interactionReturn = MakeRemoteNumberConnectionImpl(remoteNumber);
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
			}
		}

		/// <summary>
		/// Makes a remote number connection asynchronously.
		/// </summary>
		/// <param name="remoteNumber">The remote number to connect.</param>
		/// <param name="completedCallback">Completed callback which handles 
		/// what to do when the remote number connection is made.</param>
		/// <param name="userState">User defined state to be handed to the completed callback.</param>
		public void MakeRemoteNumberConnectionAsync(string remoteNumber, EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
		{
			var asyncTaskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncTaskId))
				{
					TraceTopics.Interactions.status("Invoked. remoteNumber={}", remoteNumber);

					try
					{
						Guard.ArgumentNotNull(remoteNumber, "remoteNumber");

						var asyncState = new AsyncInteractionsManagerState(remoteNumber, asyncTaskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, MakeRemoteNumberConnectionAsyncPerformTask, MakeRemoteNumberConnectionAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.Interactions.exception(exception);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Delegate used to make remote number connection request asynchronously.
		/// </summary>
		/// <param name="asyncState">The AsyncInteractionsManagerState containing setup info to perform the
		/// specified task.</param>
		private void MakeRemoteNumberConnectionAsyncPerformTask(AsyncInteractionsManagerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Interactions.scope())
					{
						TraceTopics.Interactions.status("Invoked.");
						try
						{
							asyncState._InteractionReturn = MakeRemoteNumberConnectionImpl(asyncState._StringValue);
							using (TraceContext.InteractionId.create(asyncState._InteractionReturn.InteractionId.WireId))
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
				}
			}
		}

		/// <summary>
		/// Completed callback after the async attempt to make a remote number connection.
		/// </summary>
		/// <param name="asyncState">The AsyncInteractionsManagerState containing setup info to perform the
		/// specified task.</param>
		private void MakeRemoteNumberConnectionAsyncCompleted(AsyncInteractionsManagerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var interactionCompletedEventArgs = new InteractionCompletedEventArgs(asyncState._InteractionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState._InteractionCompletedCallback, this, interactionCompletedEventArgs, TraceTopics.Interactions);
				}
			}
		}

		/// <summary>
		/// Make a chat implementation.  Not thread safe.
		/// </summary>
		/// <param name="targetUser">User name or user ID to chat with.</param>
		/// <returns>The Interaction.</returns>
		private ChatInteraction MakeChatImpl(string targetUser)
		{
			// Unlike calls, chat replies go through SendMessageAndThrowIfError. The server error
			// is raised there, and this method never reads the error fields itself.
			Message makeChatMsg = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ChatCreate);
			makeChatMsg.Payload.Writer.Write(targetUser);

			// Send message.
			Message receivedMessage = Session.SendMessageAndThrowIfError(makeChatMsg);

			////
			//// Get the interaction ID.
			////
			uint wireId = receivedMessage.Payload.Reader.ReadUInt32();
			// The "as" cast yields null if the shared interaction is not a ChatInteraction. The
			// callers then fail when they dereference InteractionId.
			return GetOrCreateSharedInteraction(wireId, InteractionType.Chat) as ChatInteraction;
		}

		/// <summary>
		/// Makes a chat.
		/// </summary>
		/// <param name="targetUser">A user name or the user's ID to chat with.</param>
		/// <returns>The associated chat Interaction.</returns>
		/// <exception cref="MakeChatException">Thrown when the server is unable to make a 
		/// chat (e.g. when the target user does not exist).</exception>
		public ChatInteraction MakeChat(string targetUser)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceTopics.Interactions.scope())
				{
					TraceTopics.Interactions.status("Invoked. targetUser={}", targetUser);

					try
					{
						Guard.ArgumentNotNull(targetUser, "targetUser");

						// Guard rejects only null. An empty user name is refused here, before any
						// message is sent.
						if (targetUser.Length == 0)
						{
							throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_STRING_ERROR"), "targetUser");
						}

						// Get ready
						ChatInteraction chatInteractionReturn = MakeChatImpl(targetUser);
						using (TraceContext.InteractionId.create(chatInteractionReturn.InteractionId.WireId))
						{
							TraceTopics.Interactions.status("Succeeded.");

							return chatInteractionReturn;
						}
					}
					catch (Exception exception)
					{
						TraceTopics.Interactions.exception(exception);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Makes a chat asynchronously.
		/// </summary>
		/// <param name="targetUser">The user name or user ID to chat with.</param>
		/// <param name="completedCallback">Completed callback which handles 
		/// what to do when the chat is made.</param>
		/// <param name="userState">User defined state to be handed to the completed callback.</param>
		public void MakeChatAsync(string targetUser, EventHandler<MakeChatCompletedEventArgs> completedCallback, object userState)
		{
			var asyncTaskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncTaskId))
				{
					TraceTopics.Interactions.status("Invoked. targetUser={}", targetUser);

					try
					{
						Guard.ArgumentNotNull(targetUser, "targetUser");

						// The empty check happens on the calling thread, so the caller gets the
						// ArgumentException directly instead of through the completed callback.
						if (targetUser.Length == 0)
						{
							throw new ArgumentException(Localization.LoadString(_Session, "EMPTY_STRING_ERROR"), "targetUser");
						}

						var asyncState = new AsyncInteractionsManagerState(targetUser, asyncTaskId, completedCallback, userState);
						// The perform and completed delegates must be a matching pair, because
						// each reads the state fields that the other writes.
						_AsyncTaskTracker.PerformTask(asyncState, MakeChatAsyncPerformTask, MakeChatAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.Interactions.exception(exception);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Delegate used to make chat request asynchronously.
		/// </summary>
		/// <param name="asyncState">The AsyncInteractionsManagerState containing setup info to perform the
		/// specified task.</param>
		private void MakeChatAsyncPerformTask(AsyncInteractionsManagerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Interactions.scope())
					{
						TraceTopics.Interactions.status("Invoked.");
						try
						{
							// The chat result goes into _ChatInteractionReturn, not
							// _InteractionReturn, because MakeChatAsyncCompleted reads that field.
							asyncState._ChatInteractionReturn = MakeChatImpl(asyncState._StringValue);
							using (TraceContext.InteractionId.create(asyncState._ChatInteractionReturn.InteractionId.WireId))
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
				}
			}
		}

		/// <summary>
		/// Completed callback after the async attempt to make a chat.
		/// </summary>
		/// <param name="asyncState">The AsyncInteractionsManagerState containing setup info to perform the
		/// specified task.</param>
		private void MakeChatAsyncCompleted(AsyncInteractionsManagerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var makeChatCompletedEventArgs = new MakeChatCompletedEventArgs(asyncState._ChatInteractionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState._MakeChatCompletedCallback, this, makeChatCompletedEventArgs, TraceTopics.Interactions);
				}
			}
		}

		/// <summary>
		/// Makes an email.
		/// </summary>
		/// <param name="emailParameters">The make email request information.</param>
		/// <returns>The new email.</returns>
		/// <exception cref="MakeEmailException">Thrown when the server returns an error.</exception>
		private EmailInteraction MakeEmailImpl(PELMEDEX.IceLib.Interactions.EmailInteractionParameters emailParameters)
		{
			Message makeEmailMsg = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_EmailCreate2);
			var output = makeEmailMsg.Payload.Writer;
			output.Write(emailParameters.OnBehalfOfWorkgroup);

			// Write out the additional attributes.
			output.Write(emailParameters.AdditionalAttributes.Count);
			foreach (KeyValuePair<string, string> keyValue in emailParameters.AdditionalAttributes)
			{
				output.Write(keyValue.Key);
				output.Write(keyValue.Value);
			}
			// A null parent email is sent as wire ID 0, so the server always receives a value in
			// this slot.
			output.Write(emailParameters.ParentEmailId == null ? 0u : emailParameters.ParentEmailId.WireId);
			// The response type goes out as its underlying int value. The enum numbering therefore
			// has to stay in step with the server.
			output.Write((int)emailParameters.InternalEmailResponseType);

			// The content is appended last, after all the fixed fields. Anything written after it
			// would be read by the server as part of the content.
			emailParameters.Content.WriteToStream(output, Session);

			// Send message.
			Message receivedMessage = Session.SendMessageAndThrowIfError(makeEmailMsg);

			////
			//// Get the interaction ID.
			////
			uint wireId = receivedMessage.Payload.Reader.ReadUInt32();

			// A null result means the shared interaction for this wire ID is not an
			// EmailInteraction.
			return GetOrCreateSharedInteraction(wireId, InteractionType.Email) as EmailInteraction;
		}

		/// <summary>
		/// Makes an email.
		/// </summary>
		/// <param name="emailParameters">The make email request information.</param>
		/// <returns>The new email.</returns>
		public EmailInteraction MakeEmail(EmailInteractionParameters emailParameters)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceTopics.Interactions.scope())
				{
					TraceTopics.Interactions.status("Invoked. {}",
						emailParameters != null ? emailParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);

					try
					{
						Guard.ArgumentNotNull(emailParameters, "emailParameters");

						EmailInteraction emailInteractionReturn = MakeEmailImpl(emailParameters);
						// The scope tags the success trace with the new email's wire ID before the
						// value is returned.
						using (TraceContext.InteractionId.create(emailInteractionReturn.InteractionId.WireId))
						{
							TraceTopics.Interactions.status("Succeeded.");

							return emailInteractionReturn;
						}
					}
					catch (Exception exception)
					{
						TraceTopics.Interactions.exception(exception);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Makes an email asynchronously.
		/// </summary>
		/// <param name="emailParameters">The make email request information.</param>
		/// <param name="completedCallback">Completed callback which handles 
		/// what to do when the email is made.</param>
		/// <param name="userState">User defined state to be handed to the completed callback.</param>
		public void MakeEmailAsync(EmailInteractionParameters emailParameters, EventHandler<MakeEmailCompletedEventArgs> completedCallback, object userState)
		{
			var asyncTaskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncTaskId))
				{
					TraceTopics.Interactions.status("Invoked. {}",
						emailParameters != null ? emailParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);

					try
					{
						Guard.ArgumentNotNull(emailParameters, "emailParameters");

						// The parameters object is held by the state and serialized later on the
						// background task, so changes the caller makes before then may be sent.
						var asyncState = new AsyncInteractionsManagerState(emailParameters, asyncTaskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, MakeEmailAsyncPerformTask, MakeEmailAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.Interactions.exception(exception);
						throw;
					}
				}
			}
		}
		#endregion
	}
}
