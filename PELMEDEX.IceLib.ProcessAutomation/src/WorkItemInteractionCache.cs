using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Represents the attributes of a work item.
	/// </summary>
	internal class WorkItemInteractionCache : InteractionCache
	{
		// a fake attribute key. we have no custom attributes now
		// however we do not want to allow null to be passed
		public const string DummyAttributeName = "DummyAttributeName";

		/// <summary>
		/// Command codes for the server session. Changing them breaks watching attributes and
		/// sending page commands.
		/// </summary>
		private const long WatchWorkItemAttributesCommand = 660;
		private const long NotifyUserInteractionCommandSentCommand = 655;


		/// <summary>
		/// Constructs a new instance of <see cref="WorkItemInteractionCache"/>.
		/// </summary>
		public WorkItemInteractionCache(ProcessManager manager, InteractionId interactionId)
			: base(InteractionsManager.GetInstance(manager.Session), interactionId)
		{
			// The trace scopes are disposed when the constructor returns; they tag only the
			// construction trace with the session and interaction id.
			using (TraceContext.SessionIdFromSession(manager.Session))
			using (TraceContext.InteractionId.create(interactionId.WireId))
			{
				TraceTopics.ProcessAutomation.status("Invoked.");
				_Manager = manager;
			}
		}

		/// <summary>
		/// Servers whose session manager version is below 4.0 do not send or accept page-version
		/// fields, so those fields are read and written only at this version or above.
		/// </summary>
		private static Version _SessionManagerVersionThatKnowsPageVersions = new Version(4, 0);
		private readonly ProcessManager _Manager;

		public ProcessManager ProcessManager
		{
			get { return _Manager; }
		}


		#region INTERACTIONCACHE METHODS

		/// <summary>
		/// Called by <see cref="InteractionCache.StartWatching(Utilities.EventHandlers,Interactions.Internal.AttributeKey[])"/>.
		/// The inheritor should start watching for attribute changes for the requested attributes.
		/// </summary>
		protected override Action StartWatchingImpl(AttributeKey[] attributeKeys)
		{
			try
			{
				TraceTopics.ProcessAutomation.status("Invoked.");
				_Manager.Session.CheckSession();

				//Remove dummy attributekey
				List<AttributeKey> customKeys = new List<AttributeKey>();
				foreach (AttributeKey key in attributeKeys)
				{
					// The dummy key exists only so callers never pass null. It is dropped here so
					// it is never sent to the server, and with no other keys an empty key list
					// goes out.
					if (key != AttributeKey.GetKey(DummyAttributeName))
					{
						customKeys.Add(key);
					}
				}

				Message message = _Manager.Session.CreateMessage(WatchWorkItemAttributesCommand);
				// The true flag turns watching on for this interaction; the key list follows the
				// flag.
				message.Payload.Writer.Write(InteractionId.WireId).Write(true); // TURN IT ON
				AttributeKey.WriteKeys(message.Payload.Writer, customKeys);

				this._Manager.Session.SendMessageAndThrowIfError(message);

				// we don't have a post-activity method
				return null;
			}
			catch (Exception ex)
			{
				
				TraceTopics.ProcessAutomation.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// The user calls <see cref="Interactions.Interaction.ChangeWatchedAttributes(Utilities.EventHandlers,Interactions.InteractionAttributeName[])"/>.
		/// The inheriting class must either add or remove the specified attributes based on the
		/// value of removeOnly.
		/// </summary>
		protected override Action ChangeWatchedAttributesImpl(AttributeKey[] attributeNames, bool removeOnly)
		{
			try
			{
				// Adding keys sends nothing. Only removal tells the server, with the same command
				// and a false flag.
				if (removeOnly)
				{
					TraceTopics.ProcessAutomation.status("Invoked.");
					_Manager.Session.CheckSession();

					Message message = _Manager.Session.CreateMessage(WatchWorkItemAttributesCommand);
					message.Payload.Writer.Write(InteractionId.WireId).Write(false); // TURN IT OFF
					AttributeKey.WriteKeys(message.Payload.Writer, attributeNames);
					this._Manager.Session.SendMessageAndThrowIfError(message);
				}
				//nothing to do on add, at this point
				return null; // we don't have a post-activity method
			}
			catch (Exception ex)
			{
				
				TraceTopics.ProcessAutomation.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Performs the work of stop watching an interaction. The derived class should
		/// send the message to stop watching.
		/// </summary>
		protected override void StopWatchingImpl()
		{
			using (TraceTopics.ProcessAutomation.scope())
			{
				// When the connection is down, stopping is a silent no-op, so shutdown after a
				// disconnect does not throw.
				if(this._Manager.Session.ConnectionState != ConnectionState.Up)
				{
					TraceTopics.ProcessAutomation.status("Session.ConnectionState is not Up. Session is in the disconnected state");
					return;
				}

				try
				{
					TraceTopics.ProcessAutomation.status("Invoked.");
					Message message = _Manager.Session.CreateMessage(WatchWorkItemAttributesCommand);
					// The second false stands in for the key list and means no keys, which stops
					// the watch for the interaction as a whole.
					message.Payload.Writer.Write(InteractionId.WireId).Write(false).Write(false); // TURN IT OFF and don't send any attrkeys
					this._Manager.Session.SendMessageAndThrowIfError(message);
				}
				catch (Exception ex)
				{
					TraceTopics.ProcessAutomation.exception(ex);
					throw;
				}
			}
		}


		#endregion

		// This method defines the communication between the client and the server for the Work Item Interaction
		internal int CommandTypeToInternalPageCommandType(PageCommandType type)
		{
			// These wire codes must match PageStatusToCommandType in reverse, for example Save
			// goes out as 3 and 3 comes back as Save. Unknown values go out as 0.
			switch (type)
			{
				case PageCommandType.Cancel: return 2;
				case PageCommandType.Error: return 5;
				case PageCommandType.Hold: return 4;
				case PageCommandType.Save: return 3;
				case PageCommandType.Submit: return 1;
				case PageCommandType.None:
				default: return 0;
			}
		}

		// This method defines the communication between the client and the server for the Work Item Interaction
		internal void SendCommandImpl(PageInstance pageInstance, PageCommand command)
		{
			using (TraceTopics.ProcessAutomation.scope())
			{
				// A command sent while disconnected is dropped without an error, so the caller
				// gets no sign that it was not delivered.
				if (this._Manager.Session.ConnectionState != ConnectionState.Up)
				{
					TraceTopics.ProcessAutomation.status("Session.ConnectionState is not Up. Session is in the disconnected state");
					return;
				}

				try
				{
					Message message = _Manager.Session.CreateMessage(NotifyUserInteractionCommandSentCommand);
					// The field order is the wire format and must match the server exactly. The
					// error id is converted to an unsigned 32-bit value, and Convert throws
					// OverflowException if it is negative.
					message.Payload.Writer.Write(pageInstance.PageInstanceId)
						.Write(pageInstance.PageInstanceName)
						.Write(CommandTypeToInternalPageCommandType(command.CommandType))
						.Write(command.CommandId)
						.Write(command.CommandName)
						.Write(command.CommandData)
						.Write(Convert.ToUInt32(command.ErrorId))
						.Write(command.ErrorData);
					// These two extra fields are appended only for version 4.0 or later. A null
					// interaction id is sent as 0.
					if (_Manager.Session.SessionManagerVersion >= _SessionManagerVersionThatKnowsPageVersions)
					{
						message.Payload.Writer.Write(command.DataValuesVersion);
						message.Payload.Writer.Write(command.InteractionId == null ? 0 : command.InteractionId.WireId);
					}
					_Manager.Session.SendMessageAndThrowIfError(message);
				}
				catch (Exception ex)
				{
					TraceTopics.ProcessAutomation.exception(ex);
					throw;
				}
			}
		}

		private static PageCommandType PageStatusToCommandType(int pgStatus)
		{
			// Any status outside 1 to 5 becomes None rather than failing.
			switch (pgStatus)
			{
				case 1: return PageCommandType.Submit;
				case 2: return PageCommandType.Cancel;
				case 3: return PageCommandType.Save;
				case 4: return PageCommandType.Hold;
				case 5: return PageCommandType.Error;
				case 0: return PageCommandType.None;
				default: return PageCommandType.None;
			}
		}

		internal void HandleWorkItemInteractionShowPage(Message message)
		{
			using (TraceTopics.ProcessAutomation.scope())
			{
				try
				{
					// Make sure we read all parameters being sent from server even we are not caring about the some of them
					var commandStatus = message.Payload.Reader.ReadInt32();
					var pageCommand = PageStatusToCommandType(commandStatus);
					var commandName = message.Payload.Reader.ReadString();
					var commandData = message.Payload.Reader.ReadString();
					string userInteractionId = message.Payload.Reader.ReadString();
					string userInteractionType = message.Payload.Reader.ReadString();
					string pageName = message.Payload.Reader.ReadString();
					string processName = message.Payload.Reader.ReadString();
					var closeAllPages = message.Payload.Reader.ReadBoolean();
					var definitionId = message.Payload.Reader.ReadString();
					string instanceId = message.Payload.Reader.ReadString();
					var rendererOwned = message.Payload.Reader.ReadBoolean();
					var pageInstanceId = message.Payload.Reader.ReadString();
					var displayName = message.Payload.Reader.ReadString();
					// The page version and the data-values version exist only on 4.0 or later; on
					// older servers they become empty strings. The interaction id is always read,
					// between the two.
					string correctPageVersion = _Manager.Session.SessionManagerVersion >= _SessionManagerVersionThatKnowsPageVersions ? message.Payload.Reader.ReadString() : string.Empty;
					string correctInteractionId = message.Payload.Reader.ReadString();
					string correctDataValuesVersion = _Manager.Session.SessionManagerVersion >= _SessionManagerVersionThatKnowsPageVersions ? message.Payload.Reader.ReadString() : string.Empty;

					PageInstance pageInstance = new PageInstance(userInteractionId, userInteractionType, pageName, processName, instanceId, displayName, correctInteractionId, correctPageVersion, correctDataValuesVersion);
					ShowPageEventArgs args = new ShowPageEventArgs(pageInstance);
					TraceTopics.ProcessAutomation.status("Invoked. intId={}, pageInstance={}", InteractionId, args.PageInstance);
					// The loop runs over a copy, so handlers that add or remove watchers while it
					// runs do not disturb the iteration. Null entries are skipped.
					WorkItemInteraction[] watchers = GetManagedWatchersCopy<WorkItemInteraction>();
					foreach (WorkItemInteraction wi in watchers)
					{
						if (wi != null)
						{
							wi.OnShowPage(args);
						}
					}
				}
				catch (Exception ex)
				{
					TraceTopics.ProcessAutomation.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Reads nothing from the message; any close notice closes all pages for every watcher.
		/// </summary>
		internal void HandleWorkItemInteractionClosePage(Message message)
		{
			using (TraceTopics.ProcessAutomation.scope())
			{
				try
				{
					// Closing carries no payload; every watcher is told to close all of its pages.
					EventArgs args = new EventArgs();

					TraceTopics.ProcessAutomation.status("Invoked. intId={}", InteractionId);
					WorkItemInteraction[] watchers = GetManagedWatchersCopy<WorkItemInteraction>();
					foreach (WorkItemInteraction wi in watchers)
					{
						if (wi != null)
						{
							wi.OnCloseAllPages(args);
						}
					}
				}
				catch (Exception ex)
				{
					TraceTopics.ProcessAutomation.exception(ex);
					throw;
				}
			}
		}
	}
}
