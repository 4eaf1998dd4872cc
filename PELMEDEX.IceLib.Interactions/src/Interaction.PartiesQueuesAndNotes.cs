/*
 * Exposes an interaction's party, queue, note, log, state-text, local-party and language data by
 * reading watched attributes through GetWatchedStringAttributeImpl or
 * GetWatchedStringsAttributeImpl. It writes only the remote name and notes. Each public member
 * opens trace scopes for the session and the interaction's wire id, and logs any exception with
 * _InstanceId before rethrowing it. Each write has a synchronous form that checks for null and
 * calls a private Impl helper. Its async form takes a task id from _AsyncTaskTracker, packs the
 * argument into an AsyncInteractionState and passes a perform callback and a completion callback
 * to PerformTask. The perform callback calls the same Impl helper, and the completion callback
 * raises the caller's handler with the state's exception, cancel flag and user state.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Interactions
{
	public abstract partial class Interaction
	{
		#region Remote
		/// <summary>
		/// Read straight from the RemoteId attribute; RemoteDisplay falls back to this value when
		/// RemoteName is empty.
		/// </summary>
		public string RemoteId
		{
			get
			{
				// These stacked using scopes tag any trace output from the read with the session
				// and the interaction's wire id, and they close when the getter returns or throws.
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.RemoteId);
					}
					catch (Exception ex)
					{
						// The bare throw rethrows the same exception with its original stack trace
						// after it has been logged with this instance's id.
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Read from the RemoteName attribute, which SetRemoteName and SetRemoteNameAsync write;
		/// RemoteDisplay tries this value first.
		/// </summary>
		public string RemoteName
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.RemoteName);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		public InteractionCallPartyType RemotePartyType
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// The party type is stored as a string attribute and converted to the enum
						// by ToInteractionCallPartyType.
						string callPartyTypeStr = GetWatchedStringAttributeImpl(AttributeKey.RemotePartyType);
						return ToInteractionCallPartyType(callPartyTypeStr);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		public string RemoteDisplay
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// RemoteId is used only when the name has length zero, and Trim runs after
						// the choice. A name of "  " has length 2, so it is kept and trims to ""
						// without falling back to RemoteId.
						string displayString = RemoteName;
						if (displayString.Length == 0)
							displayString = RemoteId;
						return displayString.Trim();
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// This helper is shared by the synchronous and async setters and does no validation, so
		/// both callers check for null before reaching it.
		/// </summary>
		void SetRemoteNameImpl(string remoteName)
		{
			SetStringAttributeImpl(AttributeKey.RemoteName, remoteName);
		}

		public void SetRemoteName(string remoteName)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				// The value passes through ToSensitiveInteractionAttributeValue keyed by
				// RemoteName before logging, so that context decides how the argument appears in
				// the trace.
				TraceTopics.Interactions.status("remoteName={}, InstanceId={}",
				                                _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(AttributeKey.RemoteName, remoteName),
				                                _InstanceId);

				try
				{
					// The null check sits inside the try, so the exception Guard raises is logged
					// with the instance id like any other failure.
					Guard.ArgumentNotNull(remoteName, "remoteName");

					SetRemoteNameImpl(remoteName);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		public void SetRemoteNameAsync(string remoteName, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is allocated first so the IceLibTaskId trace scope can include it. It is
			// also stored in the state, so the perform and completion callbacks trace under the
			// same id.
			long iceLibTaskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(iceLibTaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				TraceTopics.Interactions.status("Invoked. remoteName={}, InstanceId={}",
				                                _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(AttributeKey.RemoteName, remoteName),
				                                _InstanceId);

				try
				{
					// Null is rejected on the calling thread, so the error reaches the caller
					// directly and no task is handed to the tracker.
					Guard.ArgumentNotNull(remoteName, "remoteName");

					// The string is carried as _StringValue, which SetRemoteNameAsyncPerformTask
					// reads; the callback and userState are kept for the completion step.
					AsyncInteractionState asyncState = new AsyncInteractionState(remoteName, iceLibTaskId, completedCallback, userState);
					// The tracker receives both delegates; when and on which thread they run is
					// decided by _AsyncTaskTracker.
					_AsyncTaskTracker.PerformTask(asyncState, SetRemoteNameAsyncPerformTask, SetRemoteNameAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The trace scopes are rebuilt from asyncState.TaskId rather than relying on those opened
		/// in SetRemoteNameAsync. Exceptions are logged and rethrown to the tracker.
		/// </summary>
		void SetRemoteNameAsyncPerformTask(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

				try
				{
					SetRemoteNameImpl(asyncState._StringValue);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		void SetRemoteNameAsyncCompleted(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				// Completion data comes entirely from the state object: its Exception, Cancelled
				// flag and the caller's UserState. The caller's handler is passed to
				// EventHelper.SafeRaise with this interaction as sender.
				AsyncCompletedEventArgs completionArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completionArgs, TraceTopics.Interactions, _InstanceId);
			}
		}
		#endregion
		#region Queue
		/// <summary>
		/// Returns a <see cref="T:System.Collections.ObjectModel.ReadOnlyCollection`1" /> of <see cref="T:System.String" />
		/// containing the names of all station queues for this interaction.
		/// </summary>
		public ReadOnlyCollection<string> StationQueueNames
		{
			// Multi-valued read of the StationName attribute, one entry per station queue.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringsAttributeImpl(AttributeKey.StationName);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.Collections.ObjectModel.ReadOnlyCollection`1" /> of <see cref="T:System.String" />
		/// containing the names of all user queues for this interaction.
		/// </summary>
		public ReadOnlyCollection<string> UserQueueNames
		{
			// Multi-valued read of the UserName attribute; IsOnMyInteractionsQueue compares these
			// entries against the session user id.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringsAttributeImpl(AttributeKey.UserName);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Determines if the interaction is on the current user's Interactions queue.
		/// </summary>
		public bool IsOnMyInteractionsQueue
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// User queues are checked first, and the first entry equal to the session
						// UserId ignoring case returns true, so "AGENT1" matches a user id of
						// "agent1".
						ReadOnlyCollection<string> userQueueNames = UserQueueNames;
						string userId = _InteractionCache.InteractionsManager.Session.UserId;
						foreach (string queue in userQueueNames)
						{
							if (String.Compare(queue, userId, true) == 0)
								return true;
						}

						// Station queues are consulted only when no user queue matched. If
						// GetStationInfo returns null, the station check is skipped and the result
						// is false.
						StationInfo stationInfo = _InteractionCache.InteractionsManager.Session.GetStationInfo();
						if (stationInfo != null)
						{
							ReadOnlyCollection<string> stationNames = StationQueueNames;
							string stationId = stationInfo.Id;
							foreach (string stationName in stationNames)
							{
								// Station names are matched against stationInfo.Id with the same
								// case-insensitive comparison used for user queues.
								if (String.Compare(stationName, stationId, true) == 0)
									return true;
							}
						}

						return false;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the friendly display name for the interaction's workgroup queue name.
		/// </summary>
		public string WorkgroupQueueDisplayName
		{
			// The friendly name comes from the AssignedWorkgroup attribute, while
			// WorkgroupQueueName reads the separate WorkgroupName attribute.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.AssignedWorkgroup);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the qualified workgroup queue name, which uniquely identifies a workgroup queue.
		/// </summary>
		public string WorkgroupQueueName
		{
			// Read from WorkgroupName, a different attribute from the AssignedWorkgroup value
			// behind WorkgroupQueueDisplayName.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.WorkgroupName);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion
		#region Notes
		/// <summary>
		/// Returns the current contents of the note field for this interaction.
		/// </summary>
		public string Notes
		{
			// Returns the accumulated Note attribute, including any headers and separators added
			// by AppendNoteImpl.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.Note);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Builds the header "{user} - {date} {time}" from the session UserId and DateTime.Now in
		/// short date and time formats, then passes it through HandleRtlFormattedString before
		/// returning.
		/// </summary>
		string GetPrependText()
		{
			return Globalization.FormattingUtilities.HandleRtlFormattedString(new FormattedString(
				"{0} - {1} {2}", _InteractionCache.InteractionsManager.Session.UserId, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString()));
		}

		void AppendNoteImpl(string appendedText)
		{
			// Each entry is the header, a newline, then the caller's text. For user "agent1" and
			// text "Called back", this gives "agent1 - <short date> <short time>", a line break,
			// then "Called back".
			string dateAndUser = GetPrependText();
			// InvariantCulture governs only this composite format; the date and time text was
			// already rendered in GetPrependText.
			string noteText = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", dateAndUser, Environment.NewLine, appendedText);

			// The entry is appended to the Note attribute with a blank-line separator ("\r\n\r\n")
			// passed alongside it.
			AppendStringAttribute(AttributeKey.Note, noteText, "\r\n\r\n");
		}

		/// <summary>
		/// Appends to the <see cref="P:PELMEDEX.IceLib.Interactions.Interaction.Notes" /> property.
		/// </summary>
		/// <param name="appendedText">Text to be appended to the end of the <see cref="P:PELMEDEX.IceLib.Interactions.Interaction.Notes" /> property.</param>
		public void AppendNote(string appendedText)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

				try
				{
					// Null is rejected before any header is built, so no partial note is appended.
					Guard.ArgumentNotNull(appendedText, "appendedText");

					AppendNoteImpl(appendedText);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex,"InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		public void AppendNoteAsync(string appendedText, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// As with SetRemoteNameAsync, the id is created before the scopes so the trace, the
			// state and both callbacks share it.
			long iceLibTaskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(iceLibTaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				// Only the instance id is logged here; the note text itself is not written to the
				// trace.
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

				try
				{
					// Checked on the caller's thread so a null argument throws immediately instead
					// of arriving through the completion callback.
					Guard.ArgumentNotNull(appendedText, "appendedText");

					// The note text travels as _StringValue for AppendNoteAsyncPerformTask.
					AsyncInteractionState asyncState = new AsyncInteractionState(appendedText, iceLibTaskId, completedCallback, userState);

					_AsyncTaskTracker.PerformTask(asyncState, AppendNoteAsyncPerformTask, AppendNoteAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex,"InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Rebuilds the trace scopes from asyncState.TaskId and appends through the same
		/// AppendNoteImpl path as AppendNote, so the header is computed when this callback runs.
		/// </summary>
		void AppendNoteAsyncPerformTask(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

				try
				{
					AppendNoteImpl(asyncState._StringValue);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The handler receives the state's Exception, Cancelled flag and UserState, raised through
		/// EventHelper.SafeRaise with this interaction as sender.
		/// </summary>
		void AppendNoteAsyncCompleted(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				AsyncCompletedEventArgs completionArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completionArgs, TraceTopics.Interactions, _InstanceId);
			}
		}
		#endregion
		#region Logging
		/// <summary>
		/// Retrieves the current contents of this interaction's log.
		/// </summary>
		public string Log
		{
			// Returns the Log attribute as a single string.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.Log);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}
		#endregion
		#region StateDescription

		/// <summary>
		/// Returns a user friendly string that describes the current state of the interaction.
		/// </summary>
		/// <remarks>
		/// Examples of a state description are "Recently Dialed", "In a Conference", "Busy". This string
		/// is suitable for passing directly to UI.  The text will depend on the user language and localization
		/// of the ICServer.
		/// </remarks>
		public string StateDescription
		{
			// Read from the CallStateString attribute, so the text is whatever the server stores
			// there.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.CallStateString);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion
		#region Local

		/// <summary>
		/// Returns the local caller's address.
		/// </summary>
		/// <remarks>Typically this contains the extension number or associated PSTN number of the local participant.</remarks>
		public string LocalAddress
		{
			// Read directly from the LocalAddress attribute with no fallback.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.LocalAddress);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Returns the local caller's identity.
		/// </summary>
		public string LocalId
		{
			// Read directly from the LocalId attribute.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.LocalId);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Returns the local caller's name from the TSA phone book.
		/// </summary>
		public string LocalName
		{
			// Read directly from the LocalName attribute; unlike the remote side, there is no
			// combined display property here.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.LocalName);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the party type for the party we are currently connected to.
		/// Hidden in ICE conferencing.
		/// </summary>
		public InteractionCallPartyType LocalPartyType
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// Uses the same string-to-enum conversion as RemotePartyType, applied to
						// the LocalPartyType attribute.
						string callPartyTypeStr = GetWatchedStringAttributeImpl(AttributeKey.LocalPartyType);
						return ToInteractionCallPartyType(callPartyTypeStr);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion
		#region Language

		/// <summary>
		/// Returns the language of Interaction.
		/// Hidden.
		/// </summary>
		public string Language
		{
			// Returns the Language attribute unchanged.
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.Language);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion
	}
}
