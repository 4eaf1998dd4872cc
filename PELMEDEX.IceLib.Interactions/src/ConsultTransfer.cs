/*
 * Wraps one consult transfer, which links a caller interaction and a consult interaction, and
 * sends cancel, conclude and speak-to requests for it over the session. The constructor creates
 * both interactions and watches each one for a morph. A morph handler swaps in the replacement
 * interaction and its id, so later requests carry current ids. Each operation has a blocking form
 * and an async form; both funnel into one private Impl method that checks the session, writes the
 * caller wire id into a request and sends it. A successful speak-to request updates SpeakingTo and
 * raises SpeakersChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
//--------------------------USINGS----------------------------------
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
//--------------------------USINGS----------------------------------
namespace PELMEDEX.IceLib.Interactions {
	/// <summary>
	/// Instances are built only through the internal constructor; in this code that happens in
	/// GetConsultTransferFromInteraction.
	/// </summary>
	public class ConsultTransfer {
		#region PublicParams
		private readonly Session _Session;

		#region SpeakersChanged
		/// <summary>
		/// Backing delegate for SpeakersChanged. The Synchronized accessors lock on this instance,
		/// the same lock OnSpeakersChanged takes around SpeakingTo.
		/// </summary>
		private EventHandler<EventArgs> ep;
		public event EventHandler<EventArgs> SpeakersChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { ep += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { ep -= value; }
		}
		#endregion

		#region AsyncTaskTracker
		/// <summary>
		/// Issues the task ids for the async methods and runs each perform/completed pair they hand
		/// it.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncConsultTransferState> _AsyncTaskTracker;
		#endregion

		#region Interactions
		/// <summary>
		/// Both fields can be null if the manager returns no interaction, or after a morph with no
		/// replacement; every use here checks for null first.
		/// </summary>
		private Interaction _ConsultInteraction;
		private Interaction _CallerInteraction;
		#endregion
		#endregion

		#region ConstructorDeclaration
		/// <summary>
		/// The ids are assigned before the interactions are created because CreateInteraction is
		/// called with those ids. Watching starts last, so a morph handler always sees both fields
		/// set.
		/// </summary>
		internal ConsultTransfer(InteractionsManager manager, InteractionId callerInteractionId, InteractionId consultInteractionId, ConsultTransferParticipants speakers) {
			_Session = manager.Session;
			ConsultInteractionId = consultInteractionId;
			SpeakingTo = speakers;
			_CallerInteractionId = callerInteractionId;

			//create the async tracker
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncConsultTransferState>(_Session);

			//create the interactions
			_ConsultInteraction = manager.CreateInteraction(ConsultInteractionId);
			_CallerInteraction = manager.CreateInteraction(_CallerInteractionId);

			//start the morph watches
			StartWatchingMorphImpl();
		}
		#endregion

		#region MorphWatching
		private void StartWatchingMorphImpl() {
			StartWatchingConsultingMorph();
			StartWatchingCallerMorph();
		}
		/// <summary>
		/// Subscribes to Morphed and starts a watch on the object type attribute only. With a null
		/// interaction it only logs, so the consult side simply goes unwatched.
		/// </summary>
		private void StartWatchingConsultingMorph() {
			if (_ConsultInteraction != null) {
				_ConsultInteraction.Morphed += new EventHandler<InteractionEventArgs>(ConsultingInteractionMorphed);
				_ConsultInteraction.StartWatching(new[] { AttributeKey.ObjectType.Name });

				TraceTopics.Interactions.note("Consult Interaction morph watched ID={}", ConsultInteractionId.WireId);
			} else {
				TraceTopics.Interactions.note("Consult Interaction does not exist, cannot watch morph ID={}", ConsultInteractionId.WireId);
			}
		}
		private void StartWatchingCallerMorph() {
			if (_CallerInteraction != null) {
				_CallerInteraction.Morphed += new EventHandler<InteractionEventArgs>(CallerInteractionMorphed);
				_CallerInteraction.StartWatching(new[] { AttributeKey.ObjectType.Name });

				TraceTopics.Interactions.note("Caller Interaction morph watched ID={}", _CallerInteractionId.WireId);
			} else {
				TraceTopics.Interactions.note("Caller Interaction does not exist, cannot watch morph ID={}", _CallerInteractionId.WireId);
			}
		}

		private void StopWatchingMorphImpl() {
			StopWatchingConsultingMorph();
			StopWatchingCallerMorph();
		}
		/// <summary>
		/// Removing a freshly built delegate still unsubscribes, because delegates compare equal
		/// when their target and method match.
		/// </summary>
		private void StopWatchingConsultingMorph() {
			if (_ConsultInteraction != null) {
				_ConsultInteraction.Morphed -= new EventHandler<InteractionEventArgs>(ConsultingInteractionMorphed);
				_ConsultInteraction.StopWatching();

				TraceTopics.Interactions.note("Consult Interaction morph watch stopped ID={}", ConsultInteractionId.WireId);
			} else {
				TraceTopics.Interactions.note("Consult Interaction does not exist, cannot stop watch morph ID={}", ConsultInteractionId.WireId);
			}
		}
		private void StopWatchingCallerMorph() {
			if (_CallerInteraction != null) {
				_CallerInteraction.Morphed -= new EventHandler<InteractionEventArgs>(CallerInteractionMorphed);
				_CallerInteraction.StopWatching();
				TraceTopics.Interactions.note("Caller Interaction morph watched stopped ID={}", _CallerInteractionId.WireId);
			} else {
				TraceTopics.Interactions.note("Caller Interaction does not exist, cannot stop watch morph ID={}", _CallerInteractionId.WireId);
			}
		}
		#endregion

		#region InteractionsMorphed
		/// <summary>
		/// Stops watching before the field is replaced, because the Stop method acts on whatever
		/// the field holds. If the event carries no interaction, the field becomes null but
		/// ConsultInteractionId keeps its old value, and the restart only logs that the interaction
		/// is missing.
		/// </summary>
		private void ConsultingInteractionMorphed(object sender, InteractionEventArgs e) {
			using (TraceContext.SessionIdFromSession(_Session)) {
				TraceTopics.Interactions.note("Consult Interaction Morphed new ID={}", e.Interaction != null ? (object)e.Interaction.InteractionId.WireId : null);
				StopWatchingConsultingMorph();
				_ConsultInteraction = e.Interaction;
				if (_ConsultInteraction != null)
					ConsultInteractionId = _ConsultInteraction.InteractionId;
				StartWatchingConsultingMorph();
			}
		}

		/// <summary>
		/// Same swap as the consult handler, applied to the caller side; later requests send the
		/// new CallerInteractionId.
		/// </summary>
		private void CallerInteractionMorphed(object sender, InteractionEventArgs e) {
			using (TraceContext.SessionIdFromSession(_Session)) {
				TraceTopics.Interactions.note("Caller Interaction Morphed new ID={}", e.Interaction != null ? (object)e.Interaction.InteractionId.WireId : null);
				StopWatchingCallerMorph();
				_CallerInteraction = e.Interaction;
				if (_CallerInteraction != null)
					CallerInteractionId = _CallerInteraction.InteractionId;
				StartWatchingCallerMorph();
			}
		}
		#endregion

		#region SpeakingTo
		private ConsultTransferParticipants _SpeakingTo;
		/// <summary>
		/// Set at construction from the interaction's speakers, then only after a speak-to request
		/// has succeeded.
		/// </summary>
		public ConsultTransferParticipants SpeakingTo {
			get { return _SpeakingTo; }
			private set { _SpeakingTo = value; }
		}
		#endregion

		#region ConsultInteractionId
		private InteractionId _ConsultInteractionId;
		/// <summary>
		/// Follows consult morphs; it is not cleared when a morph delivers no interaction.
		/// </summary>
		public InteractionId ConsultInteractionId {
			get { return _ConsultInteractionId; }
			private set { _ConsultInteractionId = value; }
		}
		#endregion

		#region CallerInteractionId
		private InteractionId _CallerInteractionId;
		public InteractionId CallerInteractionId {
			get { return _CallerInteractionId; }
			private set { _CallerInteractionId = value; }
		}
		#endregion

		#region CancelImpl
		/// <summary>
		/// Blocking version to cancel the consult transfer
		/// </summary>
		public void Cancel() {
			// The session trace context and scope wrap the call so its log lines carry the session
			// id. A failure is logged, then rethrown with `throw;` to keep its original stack.
			using (TraceContext.SessionIdFromSession(_Session)) {
				using (TraceTopics.Interactions.scope()) {
					TraceTopics.Interactions.status("InstanceId={}", CallerInteractionId.WireId);
					try {
						CancelImpl();
					} catch (Exception e) {
						TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
						throw;
					}
				}
			}
		}
		/// <summary>
		/// This function cancels the consult transfer
		/// </summary>
		public void CancelAsync(AsyncCompletedEventHandler completedCallback, object userState) {
			// The task id is created before the trace contexts, so every log line for this call,
			// including the perform and completed steps, carries it.
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId)) {
				TraceTopics.Interactions.status("Invoked. InstanceId={}", CallerInteractionId.WireId);

				try {
					var asyncState = new AsyncConsultTransferState(taskId, completedCallback, userState);
					// Exceptions caught here come only from building the state or handing it to
					// the tracker. The completed step builds its event arguments from the state's
					// Exception and Cancelled values.
					_AsyncTaskTracker.PerformTask(asyncState, CancelAsyncPerformTask, CancelAsyncCompleted);
				} catch (Exception e) {
					TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
					throw;
				}
			}
		}

		/// <summary>
		/// Calls the client's callback with this object as sender. A null callback is logged and
		/// skipped. An exception thrown by the callback is logged and rethrown.
		/// </summary>
		private void CancelAsyncCompleted(AsyncConsultTransferState asyncState) {
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
				TraceTopics.Interactions.note("Invoked. InstanceId={}", CallerInteractionId.WireId);

				var completedCallback = asyncState.CompletedCallback;

				if (completedCallback != null) {
					try {
						var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
						TraceTopics.Interactions.verbose("Calling event handler");
						completedCallback(this, eventArgs);
					} catch (Exception e) {
						TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
						throw;
					}
				} else {
					TraceTopics.Interactions.verbose("Event handler not set by the client");
				}
			}
		}

		/// <summary>
		/// Runs the same CancelImpl as the blocking Cancel, inside the task's trace context.
		/// </summary>
		private void CancelAsyncPerformTask(AsyncConsultTransferState asyncState) {
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Interactions.scope()) {
				TraceTopics.Interactions.note("Invoked. InstanceId={}", CallerInteractionId.WireId);
				try {
					CancelImpl();
				} catch (Exception e) {
					TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
					throw;
				}
			}
		}

		/// <summary>
		/// Watching stops before the request is sent, so a morph during teardown cannot swap the
		/// fields. If the send throws, watching stays stopped. The request payload is just the
		/// caller wire id.
		/// </summary>
		private void CancelImpl() {
			_Session.CheckSession();
			StopWatchingMorphImpl(); //stop watching
			var request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ConsultTransferCancel);
			request.Payload.Writer.Write(CallerInteractionId.WireId);
			_Session.SendMessageAndThrowIfError(request);
			// Disconnect the consultation interaction.  This is required for emulating legacy cancel transfer behavior.
			if (_ConsultInteraction == null)
				return;
			if (_ConsultInteraction.IsDisconnected)
				return;
			_ConsultInteraction.Disconnect();
		}
		#endregion

		#region ConcludeImpl
		/// <summary>
		/// Blocking version to conclude the consult transfer
		/// </summary>
		public void Conclude() {
			using (TraceContext.SessionIdFromSession(_Session)) {
				using (TraceTopics.Interactions.scope()) {
					TraceTopics.Interactions.status("InstanceId={}", CallerInteractionId.WireId);
					try {
						ConcludeImpl();
					} catch (Exception e) {
						TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
						throw;
					}
				}
			}
		}
		/// <summary>
		/// This function concludes the consult transfer
		/// </summary>
		public void ConcludeAsync(AsyncCompletedEventHandler completedCallback, object userState) {
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId)) {
				TraceTopics.Interactions.status("Invoked. InstanceId={}", CallerInteractionId.WireId);

				try {
					var asyncState = new AsyncConsultTransferState(taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, ConcludeAsyncPerformTask, ConcludeAsyncCompleted);
				} catch (Exception e) {
					TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
					throw;
				}
			}
		}

		private void ConcludeAsyncCompleted(AsyncConsultTransferState asyncState) {
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
				TraceTopics.Interactions.note("Invoked. InstanceId={}", CallerInteractionId.WireId);

				var completedCallback = asyncState.CompletedCallback;

				if (completedCallback != null) {
					try {
						var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
						TraceTopics.Interactions.verbose("Calling event handler");
						completedCallback(this, eventArgs);
					} catch (Exception e) {
						TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
						throw;
					}
				} else {
					TraceTopics.Interactions.verbose("Event handler not set by the client");
				}
			}
		}

		private void ConcludeAsyncPerformTask(AsyncConsultTransferState asyncState) {
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Interactions.scope()) {
				TraceTopics.Interactions.note("Invoked. InstanceId={}", CallerInteractionId.WireId);
				try {
					ConcludeImpl();
				} catch (Exception e) {
					TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
					throw;
				}
			}
		}

		/// <summary>
		/// Same sequence as CancelImpl (check the session, stop watching, send the caller wire id),
		/// but it leaves the consult interaction alone.
		/// </summary>
		private void ConcludeImpl() {
			_Session.CheckSession();
			StopWatchingMorphImpl(); //stop watching
			var request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ConsultTransferConclude);
			request.Payload.Writer.Write(CallerInteractionId.WireId);
			_Session.SendMessageAndThrowIfError(request);
		}
		#endregion

		#region ChangeSpeakersImpl
		/// <summary>
		/// Blocking version to change the speakers on the consult transfer
		/// </summary>
		public void ChangeSpeakers(ConsultTransferParticipants speakTo) {
			using (TraceContext.SessionIdFromSession(_Session)) {
				using (TraceTopics.Interactions.scope()) {
					TraceTopics.Interactions.status("InstanceId={}", CallerInteractionId.WireId);
					try {
						// Zero is rejected first. A value then passes if it names one member or,
						// for a flags enum, combines members. With members 1 and 2, the value 3
						// passes the flags check, while 4 fails both checks and throws.
						if (speakTo == 0) {
							throw new ArgumentOutOfRangeException("speakTo");
						}
						// Null, 0 (empty flags), and zero combined into no flags cases are all represented
						// by 0.  They only way to test for this is to check them individually.
						if (!Enum.IsDefined(typeof(ConsultTransferParticipants), speakTo) && !IsValidFlagsEnum(typeof(ConsultTransferParticipants), speakTo))
							throw new ArgumentOutOfRangeException("speakTo");
						ChangeSpeakersImpl(speakTo);
					} catch (Exception e) {
						TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
						throw;
					}
				}
			}
		}
		/// <summary>
		/// This function changes the speakers on the consult transfer
		/// </summary>
		public void ChangeSpeakersAsync(ConsultTransferParticipants speakTo, AsyncCompletedEventHandler completedCallback, object userState) {
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId)) {
				TraceTopics.Interactions.status("Invoked. InstanceId={}", CallerInteractionId.WireId);

				try {
					if (speakTo == 0) {
						throw new ArgumentOutOfRangeException("speakTo");
					}
					// Null, 0 (empty flags), and zero combined into no flags cases are all represented
					// by 0.  They only way to test for this is to check them individually.
					if (!Enum.IsDefined(typeof(ConsultTransferParticipants), speakTo) && !IsValidFlagsEnum(typeof(ConsultTransferParticipants), speakTo))
						throw new ArgumentOutOfRangeException("speakTo");

					// Validation runs before the task is queued, so a bad argument throws straight
					// from this call instead of reaching the callback. The speaker value travels
					// in the state to the perform step.
					var asyncState = new AsyncConsultTransferState(speakTo, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, ChangeSpeakersAsyncPerformTask, ChangeSpeakersAsyncCompleted);
				} catch (Exception e) {
					TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
					throw;
				}
			}
		}

		/// <summary>
		/// Same callback handling as the other completed steps; SpeakersChanged has already fired
		/// by now if the request succeeded.
		/// </summary>
		private void ChangeSpeakersAsyncCompleted(AsyncConsultTransferState asyncState) {
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
				TraceTopics.Interactions.note("Invoked. InstanceId={}", CallerInteractionId.WireId);

				var completedCallback = asyncState.CompletedCallback;

				if (completedCallback != null) {
					try {
						var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
						TraceTopics.Interactions.verbose("Calling event handler");
						completedCallback(this, eventArgs);
					} catch (Exception e) {
						TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
						throw;
					}
				} else {
					TraceTopics.Interactions.verbose("Event handler not set by the client");
				}
			}
		}

		private void ChangeSpeakersAsyncPerformTask(AsyncConsultTransferState asyncState) {
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Interactions.scope()) {
				TraceTopics.Interactions.note("Invoked. InstanceId={}", CallerInteractionId.WireId);
				try {
					ChangeSpeakersImpl(asyncState.Participants);
				} catch (Exception e) {
					TraceTopics.Interactions.exception(e, "InstanceId={}", CallerInteractionId.WireId);
					throw;
				}
			}
		}

		/// <summary>
		/// The payload is the caller wire id followed by the mapped internal value as Int32.
		/// OnSpeakersChanged runs only after the send returns without throwing, so a failed request
		/// leaves SpeakingTo unchanged.
		/// </summary>
		private void ChangeSpeakersImpl(ConsultTransferParticipants speakTo) {
			_Session.CheckSession();
			TraceTopics.Interactions.note("Invoked. speakTo={}", speakTo);
			var request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ConsultTransferSpeakTo);
			request.Payload.Writer.Write(CallerInteractionId.WireId);
			request.Payload.Writer.Write((Int32)MapExternalToInternalConsultTransferParticipants(speakTo));
			_Session.SendMessageAndThrowIfError(request);
			OnSpeakersChanged(speakTo);
		}
		#endregion

		#region GetConsultTransferFromInteraction
		/// <summary>
		/// A null interaction throws through Guard. An interaction with no consult call id gives
		/// null. Each call builds a new instance with its own morph watches on both interactions.
		/// </summary>
		public static ConsultTransfer GetConsultTransferFromInteraction(Interaction interaction) {
			Guard.ArgumentNotNull(interaction, "interaction");
			var id = interaction.ConsultCallId;
			if (id == null)
				return null;
			var transfer = new ConsultTransfer(interaction.InteractionCache.InteractionsManager, interaction.InteractionId, id, interaction.ConsultTransferSpeakers);
			return transfer;
		}
		#endregion

		/// <summary>
		/// SpeakingTo is written under the instance lock, and the event is raised after the lock is
		/// released, through SafeRaise with null event args.
		/// </summary>
		internal void OnSpeakersChanged(ConsultTransferParticipants speakers) {
			lock (this) {
				SpeakingTo = speakers;
			}
			if (ep != null) {
				EventHelper.SafeRaise(ep, this, null, TraceTopics.Interactions);
			}
		}

		#region MapExternalToInternalConsultTransferParticipants
		/// <summary>
		/// None maps to None. Any other value starts from Customer and adds the Caller and Consult
		/// bits that are set, so Caller alone becomes Customer|Caller. A non-None value with
		/// neither bit set maps to Customer alone.
		/// </summary>
		internal static InternalConsultTransferParticipant MapExternalToInternalConsultTransferParticipants(ConsultTransferParticipants participant) {
			if (participant == ConsultTransferParticipants.None)
				return InternalConsultTransferParticipant.None;

			var mappedValue = InternalConsultTransferParticipant.Customer;
			if ((participant & ConsultTransferParticipants.Caller) == ConsultTransferParticipants.Caller)
				mappedValue |= InternalConsultTransferParticipant.Caller;
			if ((participant & ConsultTransferParticipants.Consult) == ConsultTransferParticipants.Consult)
				mappedValue |= InternalConsultTransferParticipant.Consult;
			return mappedValue;
		}
		#endregion
		#region IsValidFlagsEnum

		/// <summary>
		/// Returns false for null or for an enum type without FlagsAttribute. Otherwise the value
		/// is valid if either its ToString names or its bits check out.
		/// </summary>
		private static bool IsValidFlagsEnum(Type enumType, object value) {
			if (value == null)
				return false;
			if (enumType.GetCustomAttributes(typeof(FlagsAttribute), false).Length == 0)
				return false;
			return IsValidEnumBasedOnToString(enumType, value) || IsValidEnumBasedOnUnionOfValues(enumType, value);
		}

		/// <summary>
		/// A flags value that fully maps to members prints as names joined by ", ", and each split
		/// piece must be a defined name. A value with leftover bits prints as a number, which is
		/// not a name, so it fails.
		/// </summary>
		private static bool IsValidEnumBasedOnToString(Type enumType, object value) {
			var valueAsString = value.ToString();
			if (valueAsString == null)
				return false;
			var toStringValues = valueAsString.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var toStringValue in toStringValues) {
				if (!Enum.IsDefined(enumType, toStringValue))
					return false;
			}
			return true;
		}

		/// <summary>
		/// All member values are ORed together, and the value must have no bit outside that union.
		/// With members 1 and 2 the union is 3: 3 &amp; 3 = 3 is valid, and 5 &amp; 3 = 1 ≠ 5 is
		/// invalid. A value that cannot be converted returns false.
		/// </summary>
		private static bool IsValidEnumBasedOnUnionOfValues(Type enumType, object value) {
			try {
				var valueAsInt64 = Convert.ToInt64(value);

				var unionOfEnumValues = 0L;
				foreach (var enumValue in Enum.GetValues(enumType)) {
					unionOfEnumValues |= Convert.ToInt64(enumValue);
				}

				return (valueAsInt64 & unionOfEnumValues) == valueAsInt64;
			} catch (InvalidCastException) {
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Carries the client's callback, plus the speaker value for speak-to tasks. The
		/// three-argument constructor leaves Participants at its default, which cancel and conclude
		/// never read.
		/// </summary>
		private class AsyncConsultTransferState : AsyncTaskState {
			public AsyncCompletedEventHandler CompletedCallback { get; private set; }
			public ConsultTransferParticipants Participants { get; private set; }

			public AsyncConsultTransferState(Int64 taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState) {
				CompletedCallback = completedCallback;
			}

			public AsyncConsultTransferState(ConsultTransferParticipants participants, Int64 taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState) {
				Participants = participants;
				CompletedCallback = completedCallback;
			}
		}
	}
}
