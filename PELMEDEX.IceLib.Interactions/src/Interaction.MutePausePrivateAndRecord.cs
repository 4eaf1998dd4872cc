/*
 * Sends toggle requests to an interaction for mute, pause, private, record and secure recording
 * pause, each through SendActionMessage with a capability plus two callbacks: one writes a binary
 * payload for the action notifier, the other fills name/value pairs for the tracking server.
 * Synchronous entry points call the matching Impl method directly. Async entry points take a task
 * id from _AsyncTaskTracker, pack their arguments into an AsyncInteractionState and give the
 * tracker a perform delegate and a completion delegate. The perform delegate unpacks the state and
 * calls the same Impl method. The completion delegate passes the state's Exception, Cancelled and
 * UserState to the caller's handler as AsyncCompletedEventArgs.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Basic Interaction class, that all interactions inherit from.
    /// </summary>
    public abstract partial class Interaction
    {
        #region MuteAsync

        /// <summary>
        /// Asynchronously mute the interaction.
        /// </summary>
        /// <param name="on">On is true to mute the interaction, false to unmute it.</param>
        /// <param name="completedCallback">Event handler to call once this request has completed execution.</param>
        /// <param name="userState">User associated state passed to the completedCallback when the request finishes execution.</param>
        public void MuteAsync(bool on, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The id is created before the trace scopes open so it can label this call's trace
            // context. The same id is stored in the state, so the perform and completion delegates
            // can reopen a context under that id later.
            var iceLibTaskId = _AsyncTaskTracker.CreateTaskId();
            // Each using disposes its trace context when the block ends, so the session, task and
            // interaction labels cover only the work done inside these braces.
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(iceLibTaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // Records which Interaction instance received the request, since several instances
                // may share one interaction wire id.
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Packs the toggle flag, the task id, the caller's handler and the caller's
                    // userState into one object; the tracker passes this object to both delegates
                    // below.
                    var state = new AsyncInteractionState(on, iceLibTaskId, completedCallback, userState);
                    // MuteAsyncPerformTask carries out the request and MuteAsyncCompleted reports
                    // the outcome; both receive the same state object.
                    _AsyncTaskTracker.PerformTask(state, MuteAsyncPerformTask, MuteAsyncCompleted);
                }
                catch (Exception e)
                {
                    // Only errors raised while building the state or starting the task reach this
                    // handler. The bare throw rethrows the original exception with its stack trace
                    // after it is logged.
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The tracker calls this with the state built in MuteAsync. It reopens the trace contexts
        /// from the stored TaskId because it runs outside MuteAsync's using blocks.
        /// </summary>
        private void MuteAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // _BooleanValue holds the on argument given to MuteAsync; true mutes and false
                    // unmutes.
                    MuteImpl(asyncState._BooleanValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    // Rethrowing lets the exception leave the perform delegate after it is logged;
                    // MuteAsyncCompleted reads its outcome only from asyncState.Exception and
                    // asyncState.Cancelled.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reports the finished mute request to the caller's handler. It reopens the same trace
        /// contexts so the callback's trace lines carry the original task id.
        /// </summary>
        private void MuteAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // Copies Exception, Cancelled and UserState from the state, so the handler gets
                // back the exact userState object passed to MuteAsync.
                var asyncCompleteEvent = new AsyncCompletedEventArgs(asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                // The handler is raised with this Interaction as sender; the trace topic and
                // instance id are passed along with it.
                asyncState._CompletedCallback.SafeRaise(this, asyncCompleteEvent, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Pause

        /// <summary>
        /// Builds the pause action. The notifier payload is the on flag converted by
        /// ToInternalToggleParams and written as a uint. The tracking dictionary keeps the original
        /// bool under ActionParameterNames.On.
        /// </summary>
        private void PauseImpl(bool on)
        {
            SendActionMessage(InteractionCapabilities.Pause,
                messageNotifierWriter => //action notifier
                {
                    // The wire form is an unsigned integer, not a bool, so the flag goes through
                    // ToInternalToggleParams before it is written.
                    uint intOn = ToInternalToggleParams(on);
                    messageNotifierWriter.Write(intOn);
                },
                dictionaryWriter => //tracking server
                {
                    // The tracking server gets the raw bool, not the converted uint, so the two
                    // outputs record the same request in different forms.
                    dictionaryWriter.Add(ActionParameterNames.On, on);
                });
        }

        /// <summary>
        /// Pause an interaction.
        /// </summary>
        /// <param name="on">On is true to begin a pause, false to resume.</param>
        public void Pause(bool on)
        {
            // Runs PauseImpl on the calling thread inside session and interaction trace scopes; no
            // task id context is opened because no tracker task exists here.
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    PauseImpl(on);
                }
                catch (Exception e)
                {
                    // A failure from PauseImpl is logged with this instance's id and then rethrown
                    // unchanged to the caller of Pause.
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously pause an interaction.
        /// </summary>
        /// <param name="on">On is true to begin a pause, false to resume.</param>
        /// <param name="completedCallback">Event handler to call once this request has completed execution.</param>
        /// <param name="userState">User associated state passed to the completedCallback when the request finishes execution.</param>
        public void PauseAsync(bool on, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Same flow as MuteAsync: reserve a task id, open trace scopes, then pass state and
            // delegates to the tracker.
            var iceLibTaskId = _AsyncTaskTracker.CreateTaskId();
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(iceLibTaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Only on and the callback data are stored; PauseAsyncPerformTask reads on
                    // back as _BooleanValue.
                    var state = new AsyncInteractionState(on, iceLibTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, PauseAsyncPerformTask, PauseAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Tracker-run half of PauseAsync; reopens trace scopes from asyncState.TaskId and calls
        /// PauseImpl with the stored flag.
        /// </summary>
        private void PauseAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    PauseImpl(asyncState._BooleanValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds AsyncCompletedEventArgs from the finished state and raises the caller's handler,
        /// with this Interaction as sender.
        /// </summary>
        private void PauseAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var asyncCompleteEvent = new AsyncCompletedEventArgs(asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                asyncState._CompletedCallback.SafeRaise(this, asyncCompleteEvent, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Same message shape as PauseImpl, but for the Private capability: one converted uint for
        /// the notifier and the raw bool under On for tracking.
        /// </summary>
        private void PrivateImpl(bool on)
        {
            SendActionMessage(InteractionCapabilities.Private,
                messageNotifierWriter => //action notifier
                {
                    uint intOn = ToInternalToggleParams(on);
                    messageNotifierWriter.Write(intOn);
                },
                dictionaryWriter => //tracking server
                {
                    dictionaryWriter.Add(ActionParameterNames.On, on);
                });
        }

        /// <summary>
        /// Mark an interaction as private.
        /// </summary>
        /// <param name="on">On is true to mark the interaction as private, false to not.</param>
        public void Private(bool on)
        {
            // Marks or unmarks the interaction as private synchronously, logging and rethrowing
            // any failure from PrivateImpl.
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    PrivateImpl(on);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously mark an interaction as private..
        /// </summary>
        /// <param name="on">On is true to mark the interaction as private, false to not.</param>
        /// <param name="completedCallback">Event handler to call once this request has completed execution.</param>
        /// <param name="userState">User associated state passed to the completedCallback when the request finishes execution.</param>
        public void PrivateAsync(bool on, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Async form of Private, following the same task id, state and two-delegate pattern as
            // PauseAsync.
            var iceLibTaskId = _AsyncTaskTracker.CreateTaskId();
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(iceLibTaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    var state = new AsyncInteractionState(on, iceLibTaskId, completedCallback, userState);
                    // PrivateAsyncPerformTask sends the request and PrivateAsyncCompleted reports
                    // the outcome to completedCallback with userState.
                    _AsyncTaskTracker.PerformTask(state, PrivateAsyncPerformTask, PrivateAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        /// <summary>
        /// Reopens the trace scopes for the stored task id, then applies the stored flag through
        /// PrivateImpl.
        /// </summary>
        private void PrivateAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    PrivateImpl(asyncState._BooleanValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reports the private request's result to the caller's handler using the Exception,
        /// Cancelled and UserState kept in the state.
        /// </summary>
        private void PrivateAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var asyncCompleteEvent = new AsyncCompletedEventArgs(asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                asyncState._CompletedCallback.SafeRaise(this, asyncCompleteEvent, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Record

        /// <summary>
        /// Builds the record action from two flags. The notifier payload is the converted on value
        /// followed by the supervisor bool. Tracking receives both raw bools under On and
        /// Supervisor.
        /// </summary>
        private void RecordImpl(bool on, bool supervisor)
        {
            SendActionMessage(InteractionCapabilities.Record,
                messageNotifierWriter => //action notifier
                {
                    uint intOn = ToInternalToggleParams(on);
                    messageNotifierWriter.Write(intOn);
                    // The write order defines the payload layout: the uint toggle comes first,
                    // then the supervisor bool. Swapping these two writes would change the bytes
                    // the action notifier receives.
                    messageNotifierWriter.Write(supervisor);
                },
                dictionaryWriter => //tracking server
                {
                    dictionaryWriter.Add(ActionParameterNames.On, on);
                    // Supervisor is added only for Record; Pause and Private send On alone.
                    dictionaryWriter.Add(ActionParameterNames.Supervisor, supervisor);
                });
        }

        /// <summary>
        /// Begins a or ends a Record.
        /// </summary>
        /// <param name="on">On is true to begin a record, false to end.</param>
        /// <param name="supervisor">Supervisor whether or not the stream is supervisor record or agent-only record.</param>
        public void Record(bool on, bool supervisor)
        {
            // Starts or stops a record synchronously with the given supervisor flag; any failure
            // is logged with the instance id and rethrown.
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    RecordImpl(on, supervisor);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously begins a or ends a record.
        /// </summary>
        /// <param name="on">On is true to begin a record, false to end.</param>
        /// <param name="supervisor">Supervisor whether or not the stream is supervisor record or agent-only record.</param>
        /// <param name="completedCallback">Event handler to call once this request has completed execution.</param>
        /// <param name="userState">User associated state passed to the completedCallback when the request finishes execution.</param>
        public void RecordAsync(bool on, bool supervisor, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Async form of Record; it differs from the other async starters only in carrying a
            // second flag in the state.
            var iceLibTaskId = _AsyncTaskTracker.CreateTaskId();
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(iceLibTaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // RecordAsyncPerformTask reads these back as _BooleanValue and _BooleanValue2,
                    // in that order. Keep on before supervisor here so the two flags are not
                    // swapped.
                    var state = new AsyncInteractionState(on, supervisor, iceLibTaskId, completedCallback, userState);
                    // Pairs RecordAsyncPerformTask for the work with RecordAsyncCompleted for the
                    // report.
                    _AsyncTaskTracker.PerformTask(state, RecordAsyncPerformTask, RecordAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unpacks both stored flags and calls RecordImpl inside trace scopes rebuilt from the
        /// stored task id.
        /// </summary>
        private void RecordAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    RecordImpl(asyncState._BooleanValue, asyncState._BooleanValue2);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the caller's handler with the record request's outcome and the original
        /// userState.
        /// </summary>
        private void RecordAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var asyncCompleteEvent = new AsyncCompletedEventArgs(asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                asyncState._CompletedCallback.SafeRaise(this, asyncCompleteEvent, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Secure Recording Pause

        /// <summary>
        /// Turns a SecureRecordingPauseParameters into one toggle flag and one timeout in seconds.
        /// The notifier gets both values, while the tracking dictionary gets only the flag.
        /// </summary>
        private void SecureRecordingPauseImpl(SecureRecordingPauseParameters parameters)
        {
            // The flag is true only for ResumeRecording; each pause action, including any value
            // the switch below sends to default, yields false.
            bool on = parameters.Action == SecureRecordingPauseAction.ResumeRecording;
            SendActionMessage(InteractionCapabilities.SecureRecordingPause,
                messageNotifierWriter => //action notifier
                {
                    uint intOn = ToInternalToggleParams(on);
                    int timeout;
                    // The timeout code depends only on Action. PauseWithInfiniteTimeout gives -1,
                    // PauseWithSpecifiedTimeout gives the whole seconds of Timeout, and every
                    // other action gives 0.
                    switch (parameters.Action)
                    {
                        case SecureRecordingPauseAction.PauseWithInfiniteTimeout:
                            timeout = -1;
                            break;

                        case SecureRecordingPauseAction.PauseWithSpecifiedTimeout:
                            // The cast truncates toward zero, so a Timeout of 90.7 seconds is sent
                            // as 90 and one under a second is sent as 0. Zero is the same value
                            // the default-timeout case uses.
                            timeout = (int)parameters.Timeout.TotalSeconds;
                            break;

                        case SecureRecordingPauseAction.PauseWithDefaultTimeout:
                        default:
                            // ResumeRecording also lands here, so a resume sends timeout 0
                            // together with the converted true flag.
                            timeout = 0;
                            break;
                    }

                    // The payload is the uint flag followed by the int timeout; that order is the
                    // layout the notifier reads.
                    messageNotifierWriter.Write(intOn);
                    messageNotifierWriter.Write(timeout);
                },
                dictionaryWriter => //tracking server
                {
                    // Only the flag is tracked; the chosen timeout does not appear in the
                    // dictionary.
                    dictionaryWriter.Add(ActionParameterNames.On, on);
                });
        }

        /// <summary>
        /// Starts or stops a secure recording pause.
        /// </summary>
        /// <param name="parameters">Instance that specifies whether to start or stop the pause.</param>
        public void SecureRecordingPause(SecureRecordingPauseParameters parameters)
        {
            // Applies the given secure-pause parameters synchronously; an exception from
            // SecureRecordingPauseImpl is logged with the instance id and rethrown.
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    SecureRecordingPauseImpl(parameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts or stops a secure recording pause.
        /// </summary>
        /// <param name="on">True to start the pause; false to stop the pause.</param>
        [Obsolete("SecureRecordingPause(bool on) has been deprecated. Instead use SecureRecordingPause(SecureRecordingPauseParameters parameters).")]
        public void SecureRecordingPause(bool on)
        {
            // Obsolete bool overload. It maps the flag onto a SecureRecordingPauseParameters and
            // reuses the same Impl method, so it cannot request a specified or infinite timeout.
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // on true becomes PauseWithDefaultTimeout, which sends timeout 0 and flag
                    // false. on false becomes ResumeRecording, which sends flag true and timeout
                    // 0.
                    SecureRecordingPauseImpl(new SecureRecordingPauseParameters(on
                        ? SecureRecordingPauseAction.PauseWithDefaultTimeout
                        : SecureRecordingPauseAction.ResumeRecording));
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Begins or ends a secure recording pause.
        /// </summary>
        /// <param name="on">True to starts the pause; false to stop the pause.</param>
        /// <param name="completedCallback">Event handler to call once this request has completed execution.</param>
        /// <param name="userState">User associated state passed to the CompletedCallback when the request finishes execution.</param>
        [Obsolete("SecureRecordingPauseAsync(bool on, AsyncCompletedEventHandler completedCallback, object userState) has been deprecated. Instead use SecureRecordingPauseAsync(SecureRecordingPauseParameters parameters, AsyncCompletedEventHandler completedCallback, object userState).")]
        public void SecureRecordingPauseAsync(bool on, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Obsolete async bool overload; it reserves a task id and opens trace scopes the same
            // way the other async starters do.
            var iceLibTaskId = _AsyncTaskTracker.CreateTaskId();
            using (var sessionId = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var iceLibTaskTrace = TraceContext.IceLibTaskId.create(iceLibTaskId))
            using (var interactionIdTrace = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Stores a parameters object built with the same on-to-action mapping as the
                    // synchronous bool overload, so both obsolete paths send the same message for
                    // the same flag.
                    var state = new AsyncInteractionState(new SecureRecordingPauseParameters(on
                        ? SecureRecordingPauseAction.PauseWithDefaultTimeout
                        : SecureRecordingPauseAction.ResumeRecording),
                        iceLibTaskId, completedCallback, userState);
                    // Hands the state to the tracker with SecureRecordingPauseAsyncPerformTask and
                    // SecureRecordingPauseAsyncCompleted as the work and report delegates.
                    _AsyncTaskTracker.PerformTask(state, SecureRecordingPauseAsyncPerformTask, SecureRecordingPauseAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion
    }
}
