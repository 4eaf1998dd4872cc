using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Provides the base interaction implementation used to derive more specific interactions. Represents
	/// an interaction. Includes common interaction functionality.
	/// </summary>
	/// <remarks>
	/// <para>An interaction is any type of communication handled or processed by the interaction server.</para>
	/// <para>An interaction posses various attributes provided by the <see cref="InteractionAttributeName" /> enumeration.</para>
	/// <para>Note that any changed attribute or set of attributes for an interaction must be sent to the server by calling
	/// <see cref="Interaction.Update" />.</para>
	/// </remarks>
	public abstract partial class Interaction
	{
		/// <summary>
		/// This is shared by the sync and async setters. It does no null check of its own, so
		/// callers must guard the argument before reaching it.
		/// </summary>
		void SetStateDescriptionImpl(string stateDescription)
		{
			SetStringAttributeImpl(AttributeKey.CallStateString, stateDescription);
		}

		/// <summary>
		/// Set the description of the interaction's state.
		/// </summary>
		public void SetStateDescription(string stateDescription)
		{
			// These using declarations keep the session and interaction ids in the trace context
			// until the method returns, so the status line and any logged exception carry both
			// ids.
			using var sessionid = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
			using var interactionid = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
			// The scope covers the whole setter, including the guard, so rejected arguments are
			// traced inside it as well.
			using var __scope = TraceTopics.Interactions.scope();
			// The status line records each call with the instance id, which distinguishes separate
			// objects that share one interaction id.
			TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
			try
			{
				// A null value is rejected before anything is written; an empty string is accepted
				// and stored.
				Guard.ArgumentNotNull(stateDescription, "stateDescription");

				SetStateDescriptionImpl(stateDescription);
			}
			catch (Exception exc)
			{
				// The exception is logged with the instance id and then rethrown with `throw;`,
				// which keeps the original stack for the caller. The same log-and-rethrow pattern
				// is used by every member of this class.
				TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// Set the description of the interaction's state. Asynchronous version of the <see cref="Interaction.SetStateDescription" /> method.
		/// </summary>
		public void SetStateDescriptionAsync(string stateDescription, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before the trace contexts so that the same id tags the
			// caller's trace entries. It also travels in asyncState to the perform and completion
			// steps, which keeps all three stages correlated under one IceLib task id.
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
			using var iceLibTaskId = TraceContext.IceLibTaskId.create(taskId);
			using var interactionid = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
			TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
			try
			{
				// This guard runs before PerformTask, so a null description throws synchronously
				// to the caller and no task is queued. An empty string passes the guard. Failures
				// inside the task reach the caller only through the completion callback.
				Guard.ArgumentNotNull(stateDescription, "stateDescription");

				// The description is captured in the state object at call time. The worker reads
				// it back from asyncState._StringValue rather than from any shared field.
				var asyncState = new AsyncInteractionState(stateDescription, taskId, completedCallback, userState);

				// PerformTask takes the work step and the completion step as separate delegates.
				// SetStateDescriptionAsyncCompleted is the only place where the caller's
				// completedCallback is raised.
				_AsyncTaskTracker.PerformTask(asyncState, SetStateDescriptionAsyncPerformTask, SetStateDescriptionAsyncCompleted);
			}
			catch (Exception exc)
			{
				TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// This is the worker side of SetStateDescriptionAsync. It re-enters the trace contexts
		/// from asyncState.TaskId because it runs apart from the call that created them.
		/// </summary>
		void SetStateDescriptionAsyncPerformTask(AsyncInteractionState asyncState)
		{
			using var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
			using var iceLibTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId);
			using var interactionid = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
			using var __scope = TraceTopics.Interactions.scope();
			TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
			try
			{
				SetStateDescriptionImpl(asyncState._StringValue);
			}
			catch (Exception exc)
			{
				// The exception is logged and then rethrown rather than swallowed, so the failure
				// leaves this step. `throw;` keeps the original stack trace.
				TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// This builds the standard completion arguments from the task state. The error,
		/// cancellation flag and the caller's userState are passed through unchanged.
		/// </summary>
		void SetStateDescriptionAsyncCompleted(AsyncInteractionState asyncState)
		{
			using var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
			using var iceLibTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId);
			using var interactionid = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
			// AsyncCompletedEventArgs exposes these values as Error, Cancelled and UserState. The
			// Error is null when the task finished without an exception.
			var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
			// The callback is raised with this interaction as the sender. The trace topic and
			// instance id are handed to SafeRaise along with it.
			EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
		}

		/// <summary>
		/// Gets the current state of the interaction.
		/// </summary>
		/// <value>The <see cref="InteractionState" /> value.</value>
		public InteractionState State
		{
			get
			{
				using var sessionid = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionid = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					// The read fails when State is not watched; only the conversion in
					// ToInteractionState turns the raw string into the enum.
					string strState = GetWatchedStringAttributeImpl(AttributeKey.State);

					var state = ToInteractionState(strState);
					return state;
				}
				catch (Exception exc)
				{
					// A NotCachedException from an unwatched attribute is logged here as well
					// before it reaches the caller.
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the direction for the specified interaction (e.g., InteractionDirection.Incoming or OutgoingInteractionDirection)
		/// </summary>
		/// <value>The <see cref="InteractionDirection" /> value.</value>
		public InteractionDirection Direction
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(InteractionId.WireId);
				try
				{
					return ToInteractionDirection(GetWatchedStringAttributeImpl(AttributeKey.CallDirection));
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The raw attribute string is compared with ==, which is an ordinal, case-sensitive match
		/// in C#. Any other value, including null or an empty string, maps to None rather than
		/// throwing.
		/// </summary>
		internal static InteractionDirection ToInteractionDirection(string strDirection)
		{
			if (strDirection == InteractionAttributeValue.DirectionIncoming)
				return InteractionDirection.Incoming;
			if (strDirection == InteractionAttributeValue.DirectionOutgoing)
				return InteractionDirection.Outgoing;
			return InteractionDirection.None;
		}

		/// <summary>
		/// Gets the caller-response for the interaction.
		/// </summary>
		/// <remarks>
		/// <para>For telephone calls, possible values include a call through the telephone network or the
		/// intercom service. For telephone calls, the caller id can also be used to determine the call type (e.g., "INTERCOM")</para>
		/// </remarks>
		/// <value>The <see cref="InteractionCallType" /> value.</value>
		public InteractionCallType CallType
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(InteractionId.WireId);
				try
				{
					return ToInteractionCallType(GetWatchedStringAttributeImpl(AttributeKey.CallType));
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The comparison is ordinal and case-sensitive. Any value that is neither intercom nor
		/// external, including null, maps to Unknown, so a missing attribute never throws here.
		/// </summary>
		internal static InteractionCallType ToInteractionCallType(string strCallType)
		{
			if (InteractionAttributeValue.CallTypeIntercom == strCallType)
				return InteractionCallType.Intercom;
			if (InteractionAttributeValue.CallTypeExternal == strCallType)
				return InteractionCallType.External;
			return InteractionCallType.Unknown;
		}

		/// <summary>
		/// Gets the list of the monitor agents on the interaction.
		/// </summary>
		/// <remarks>Since the Monitors attribute perpetuates for all participants in the interaction, 
		/// this returns the aggregate of agents from each participant in the interaction.
		/// To get an individual participant's monitor agents, use (as an example) <see cref="InteractionCall.Monitors"/>.</remarks>
		/// <value>A read-only collection of <see cref="InteractionMonitor" />. This attribute can 
		/// potentially contain more than one agent.</value>
		public ReadOnlyCollection<InteractionMonitor> Monitors
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					// Checking the watch first means an unwatched attribute throws
					// NotCachedException instead of returning whatever array the cache currently
					// holds. The same pattern guards SupervisorMonitors, Recorders and
					// SupervisorRecorders.
					if (!_InteractionCache.IsAttributeWatched(AttributeKey.Monitors))
						throw new NotCachedException("Monitors");
					// Array.AsReadOnly wraps the cached array without copying it, so the returned
					// collection is a view of that array. It throws ArgumentNullException if the
					// array is null.
					return Array.AsReadOnly(_InteractionCache.Monitors);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the list of the supervisor monitor agents on the interaction.
		/// </summary>
		/// <remarks>Since the SupervisorMonitors attribute perpetuates for all participants in the interaction, 
		/// this returns the aggregate of agents from each participant in the interaction.
		/// To get an individual participant's supervisor monitor agents, use (as an example) <see cref="InteractionCall.SupervisorMonitors"/>.</remarks>
		/// <value>A read-only collection of <see cref="InteractionMonitor" />. This attribute can 
		/// potentially contain more than one agent.</value>
		public ReadOnlyCollection<InteractionMonitor> SupervisorMonitors
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					if (!_InteractionCache.IsAttributeWatched(AttributeKey.MonitorsSupv))
						throw new NotCachedException("SupervisorMonitors");
					return Array.AsReadOnly(_InteractionCache.SupervisorMonitors);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the total number of monitoring agents or clients watching the interaction.
		/// </summary>
		/// <value>The total number of agents and clients.</value>
		public int MonitorsCombinedCount
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					// This reads a separate cached integer attribute rather than counting the
					// Monitors or SupervisorMonitors lists.
					return GetWatchedIntegerAttributeImpl(AttributeKey.MonitorsCombinedCount);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the list of the recorders on the interaction.
		/// </summary>
		/// <remarks>Since the Recorders attribute perpetuates for all participants in the interaction, 
		/// this returns the aggregate of agents from each participant in the interaction.
		/// To get an individual participant's recorders, use (as an example) <see cref="InteractionCall.Recorders"/>.</remarks>
		/// <value>A read-only collection of <see cref="InteractionRecord" />. This attribute can 
		/// potentially contain more than one agent.</value>
		public ReadOnlyCollection<InteractionRecord> Recorders
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					if (!_InteractionCache.IsAttributeWatched(AttributeKey.Recorders))
						throw new NotCachedException("Recorders");
					return Array.AsReadOnly(_InteractionCache.Recorders);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the collection of <see cref="RelatedSnippetRecording" /> objects
		/// representing snippets recorded since the initial call started.
		/// For example, if an agent has paused and re-started recording during a call,
		/// more than one recording file is created. These snippets will be named like so:
		/// snippetFile.wav, snippetFile-1.wav, snippetFile-2.wav, etc...
		/// </summary>
		/// <remarks>Access the related field from the initial call file name in these two
		/// ways using the string <see cref="InteractionAttributeName.RecordingFileName"/>:
		/// <para>Call.Attributes.Get(InteractionAttributeName.RecordingFileName)</para> or 
		/// <para>Call.Attributes.RecordingFileName</para>
		/// </remarks>
		public ReadOnlyCollection<RelatedSnippetRecording> RelatedSnippetRecordings
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					GetWatchedStringAttribute(InteractionAttributeName.RelatedSnippetRecordings);
					// Unlike the other list properties, this watch check goes by the public
					// attribute name rather than by an AttributeKey.
					if (!IsWatchedStringAttributeImpl(InteractionAttributeName.RelatedSnippetRecordings))
						throw new NotCachedException("Related Snippet Recordings");
					// The returned collection wraps the cache's RelatedSnippetRecordings array
					// without copying it.
					return Array.AsReadOnly(_InteractionCache.RelatedSnippetRecordings);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the list of the supervisor recorders on the interaction.
		/// </summary>
		/// <remarks>Since the SupervisorRecorders attribute perpetuates for all participants in the interaction, 
		/// this returns the aggregate of agents from each participant in the interaction.
		/// To get an individual participant's supervisor recorders, use (as an example) <see cref="InteractionCall.SupervisorRecorders"/>.</remarks>
		/// <value>A read-only collection of <see cref="InteractionRecord" />. This attribute can 
		/// potentially contain more than one agent.</value>
		public ReadOnlyCollection<InteractionRecord> SupervisorRecorders
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					if (!_InteractionCache.IsAttributeWatched(AttributeKey.RecordersSupv))
						throw new NotCachedException("SupervisorRecorders");
					return Array.AsReadOnly(_InteractionCache.SupervisorRecorders);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the total number of recording agents or clients watching the interaction.
		/// </summary>
		/// <value>The total number of agents and clients.</value>
		public int RecordersCombinedCount
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					// This reads its own cached integer attribute rather than being derived from
					// the Recorders or SupervisorRecorders lists.
					return GetWatchedIntegerAttributeImpl(AttributeKey.RecordersCombinedCount);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the instance type of the interaction. Defines those actions and capabilities that differ depending on the
		/// client interface of the interaction.
		/// </summary>
		/// <value>The <see cref="InteractionType" /> value.</value>
		public InteractionType InteractionType
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					// The interaction type comes from the ObjectType attribute. ToInteractionType
					// performs the mapping from that string.
					string strType = GetWatchedStringAttributeImpl(AttributeKey.ObjectType);
					var type = ToInteractionType(strType);
					return type;
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the monitor type of this interaction, indicating if it is a regular monitor or a supervisor monitor.
		/// </summary>
		/// <value>The monitor type.</value>
		public InteractionMonitorType MonitorType
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					// The raw monitor-type string is converted by ToInteractionMonitorType, which
					// tells a regular monitor from a supervisor monitor.
					string strMonitorType = GetWatchedStringAttributeImpl(AttributeKey.MonitorType);

					InteractionMonitorType monitorType = ToInteractionMonitorType(strMonitorType);
					return monitorType;
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets a bool value indicating whether or not the system should automatically disconnect
		/// when an interaction insufficiently rings on a No Answer. 
		/// </summary>
		public bool DisconnectRingNoAnswer
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					return GetWatchedBooleanAttributeImpl(AttributeKey.DisconnectRingNoAnswer);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Get an optional message that presents contact center information for the customer about the interaction.
		/// </summary>
		/// <remarks>You must have the appropriate policies for this action to have any affect.</remarks>
		public string ClientMessage
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					// The key is resolved from the public attribute name through
					// AttributeKey.GetKey instead of a predefined AttributeKey member. The same
					// lookup is used by AlertSound and PopApplication.
					return GetWatchedStringAttributeImpl(AttributeKey.GetKey(InteractionAttributeName.ClientMessage));
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Get the interaction Alert sound through which the incoming call will be diaplyed.
		/// </summary>
		/// <remarks>You must have the appropriate policies for this action to have any affect.</remarks>
		public string AlertSound
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					return GetWatchedStringAttributeImpl(AttributeKey.GetKey(InteractionAttributeName.AlertSound));
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The unique ID of the call for correlation throughout the system. The station can pop a screen for a given call ID.
		/// </summary>
		public string CallIdKey
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					return GetWatchedStringAttributeImpl(AttributeKey.CallIdKey);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The multimedia application to pop for the interaction.
		/// </summary>
		public string PopApplication
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					return GetWatchedStringAttributeImpl(AttributeKey.GetKey(InteractionAttributeName.PopApplication));
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// If set to <see langword="true" />, indicates that the call will be presented immediately to the agent.
		/// </summary>
		public bool ImmediateAccess
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					return GetWatchedBooleanAttributeImpl(AttributeKey.ImmediateAccess);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The queue name through which the incoming call will be diverted.
		/// </summary>
		public string OrbitQueueName
		{
			get
			{

				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					return GetWatchedStringAttributeImpl(AttributeKey.OrbitName);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The account code ID of an interaction call.
		/// </summary>
		public string AccountCodeId
		{
			get
			{
				using var sessionlist = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
				using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
				try
				{
					return GetWatchedStringAttributeImpl(AttributeKey.AccountCode);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// It does no null check of its own; SetAccountCodeId guards the argument before calling
		/// it.
		/// </summary>
		void SetAccountCodeIdImpl(string accountCodeId)
		{
			SetStringAttributeImpl(AttributeKey.AccountCode, accountCodeId);
		}

		/// <summary>
		/// Set the account code ID of an interaction call.
		/// </summary>
		public void SetAccountCodeId(string accountCodeId)
		{
			using var session_id = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session);
			using var interactionId = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId);
			using var __scope = TraceTopics.Interactions.scope();
			TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
			try
			{
				// A null value is rejected before the attribute is set, and the rejection is
				// logged by the catch block below. An empty string is accepted.
				Guard.ArgumentNotNull(accountCodeId, "accountCodeId");

				SetAccountCodeIdImpl(accountCodeId);
			}
			catch (Exception exc)
			{
				TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}
	}
}
