using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Activates or de-activates surveys.
    /// </summary>
    internal class SurveysManager
    {
        private readonly Session _Session;

        private readonly AsyncTaskTracker<AsyncSurveysManagerState> _AsyncTaskTracker;
        private readonly InstanceId _InstanceId = new InstanceId();

        /// <summary>
        /// Hidden so an instance always has a session and a task tracker.
        /// </summary>
        private SurveysManager()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SurveysManager class.
        /// </summary>
        /// <param name="session">The session used for the manager.</param>
        internal SurveysManager(Session session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this._Session = session;
            // The tracker is tied to this session, so async survey tasks run against the same
            // connection as the synchronous calls.
            this._AsyncTaskTracker = new AsyncTaskTracker<AsyncSurveysManagerState>(_Session);
        }

        #region Commands
        /// <summary>
        /// Sends the request to activate or de-activate a survey.
        /// </summary>
        /// <param name="surveyId">The id for the survey to activate or de-activate.</param>
        /// <param name="activate">True to activate the survey, false to de-activate it.</param>
        private void ActivateSurveyImpl(String surveyId, bool activate)
        {
            using (TraceTopics.QualityManagement.scope()) {
                try {
                    // Fails before a message is built when the session is not usable.
                    _Session.CheckSession();

                    // The survey ID and the flag are written in this order after the request code.
                    // The receiving side reads them positionally, so the order must not change.
                    Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_CSActivateSurvey);
                    request.Payload.Writer.Write(surveyId);
                    request.Payload.Writer.Write(activate);

                    Message response = _Session.SendMessageAndThrowIfError(request);
                    // Transport errors are already thrown by SendMessageAndThrowIfError. A reply
                    // that arrives but holds any value other than 1 means the request was refused.
                    int status = response.Payload.Reader.ReadInt32();
                    if (1 != status)
                    {
                        // The error text follows the status only on failure, so it is read only in
                        // that branch.
                        string error = response.Payload.Reader.ReadString();
                        throw new IceLibException(error);
                    }

                } catch (Exception x) {
                    TraceTopics.QualityManagement.exception(x);
                    // Rethrown unchanged after tracing so callers see the original exception and
                    // stack.
                    throw;
                }
            }
        }

        /// <summary>
        /// Activates or de-activates a survey.
        /// </summary>
        /// <param name="surveyId">The id for the survey to activate or de-activate.</param>
        /// <param name="activate">True to activate the survey, false to de-activate it.</param>
        public void ActivateSurvey(String surveyId, bool activate)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.QualityManagement.scope()) {
                TraceTopics.QualityManagement.status("Invoked. surveyId={} activate={}", surveyId, activate);

                try {
                    // Validated here rather than in ActivateSurveyImpl, because the async path
                    // checks the same rule before queuing.
                    Guard.ArgumentNotNullOrEmptyString(surveyId, "surveyId");

                    ActivateSurveyImpl(surveyId, activate);

                } catch (Exception x) {
                    TraceTopics.QualityManagement.exception(x);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs the asynchronous operation to activate or de-activate a survey.
        /// </summary>
        /// <param name="surveyId">The id for the survey to activate or de-activate.</param>
        /// <param name="activate">True to activate the survey, false to de-activate it.</param>
        /// <param name="completedCallback">The callback for when the request is completed.</param>
        /// <param name="userState">The user state</param>
        public void ActivateSurveyAsync(String surveyId, bool activate, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task ID is created before the trace scopes so every trace line for this call
            // carries it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId)) {
                TraceTopics.QualityManagement.status("Invoked. surveyId={} activate={}", surveyId, activate);

                try {
                    // Bad input throws on the caller's thread at once instead of being reported
                    // through the callback.
                    Guard.ArgumentNotNullOrEmptyString(surveyId, "surveyId");

                    AsyncSurveysManagerState asyncState =
                        new AsyncSurveysManagerState(surveyId, activate, taskId, completedCallback, userState);

                    // The perform step runs the request. The completion step reports its outcome,
                    // including any exception the perform step threw.
                    _AsyncTaskTracker.PerformTask(asyncState, ActivateSurveyAsyncPerformTask, ActivateSurveyAsyncCompleted);

                } catch (Exception x) {
                    TraceTopics.QualityManagement.exception(x);
                    throw;
                }
            }
        }

        private void ActivateSurveyAsyncPerformTask(AsyncSurveysManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope()) {
                TraceTopics.QualityManagement.status("Invoked. surveyId={} activate={}", asyncState.SurveyId, asyncState.Activate);

                try {
                    ActivateSurveyImpl(asyncState.SurveyId, asyncState.Activate);

                } catch (Exception x) {
                    TraceTopics.QualityManagement.exception(x);
                    // The rethrow lets the tracker record the exception in the task state, where
                    // the completion step reads it.
                    throw;
                }
            }
        }

        private void ActivateSurveyAsyncCompleted(AsyncSurveysManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
                // Plain AsyncCompletedEventArgs is used because a survey change returns no data
                // beyond success, error or cancel.
                AsyncCompletedEventArgs args =
                    new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // SafeRaise delivers the result to the per-call callback.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.QualityManagement, this._InstanceId);
            }
        }
        #endregion

        #region AsyncState
        /// <summary>
        /// Holds one async request's arguments and callback for the time between queuing and
        /// completion.
        /// </summary>
        private class AsyncSurveysManagerState : AsyncTaskState
        {
            public String SurveyId { get; set; }
            public bool Activate { get; set; }

            public EventHandler<AsyncCompletedEventArgs> _CompletedCallback;

            public AsyncSurveysManagerState(String surveyId, bool activate, long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState) :
                base(taskId, userState)
            {
                SurveyId = surveyId;
                Activate = activate;
                _CompletedCallback = completedCallback;
            }
        }
        #endregion
    }
}
