/*
 * Fetches organization details for an id through GetOrganizationDetailsImpl, either synchronously
 * or as a task queued on _AsyncTaskTracker. The synchronous path checks the id, calls the
 * implementation and returns its result. The async path packs the id, a new task id, the callback
 * and the user state into one AsyncTrackerUserState. The perform step fills that state with the
 * result, and the completed step turns it into event args for the callback. Each method sets trace
 * context from the session, and the first three trace any exception and then rethrow it unchanged.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        public PELMEDEX.IceLib.Tracker.OrganizationDetails GetOrganizationDetails(string id)
        {
            // The session-id context and the tracing scope stay open for the whole call, so the
            // status and exception traces inside carry them.
            using (ContextAttributeTracer tracerContext = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(this._Session))
            using (ScopeTrace tracerScope = PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                // A null id or a failure in the implementation is traced and then rethrown with a
                // bare throw, so the caller gets the original exception and stack.
                try
                {
                    //Validate Parameters
                    PELMEDEX.Guard.ArgumentNotNull(id, "id");

                    //Invoke the actual Client implementation.
                    return this.GetOrganizationDetailsImpl(id);
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        public void GetOrganizationDetailsAsync(string id, EventHandler<PELMEDEX.IceLib.Tracker.GetOrganizationDetailsCompletedEventArgs> completedCallback, Object userState)
        {
            // The task id is created first so that the task-id trace context and the queued state
            // share the same value.
            long taskId = this._AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer tracerContext = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(this._Session))
            using (ContextAttributeTracer tracerIceLibTaskIdContext = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    //Validate Parameters
                    PELMEDEX.Guard.ArgumentNotNull(id, "id");

                    //Invoke the actual Client implementation.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(id, taskId, completedCallback, userState);
                    // Validation runs before this line, so a null id throws from this method
                    // itself and no task is queued.
                    this._AsyncTaskTracker.PerformTask(asyncState, this.GetOrganizationDetailsAsyncPerformTask, this.GetOrganizationDetailsAsyncCompleted);
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the id from _StringValue and stores the result on the shared state for the
        /// completed step to read; any exception is traced and rethrown out of this method.
        /// </summary>
        private void GetOrganizationDetailsAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (ContextAttributeTracer tracerContext = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(this._Session))
            using (ContextAttributeTracer tracerIceLibTaskIdContext = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace tracerScope = PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    asyncState._OrganizationDetailsReturn = this.GetOrganizationDetailsImpl(asyncState._StringValue);
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the event args from the stored result plus the state's Exception, Cancelled and
        /// UserState, so a single object covers success, failure and cancellation; this step has no
        /// try/catch of its own.
        /// </summary>
        private void GetOrganizationDetailsAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (ContextAttributeTracer tracerContext = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(this._Session))
            using (ContextAttributeTracer tracerIceLibTaskIdContext = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                GetOrganizationDetailsCompletedEventArgs e = new GetOrganizationDetailsCompletedEventArgs(
                    asyncState._OrganizationDetailsReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // Raises the callback with this TrackerUser as the sender and passes the Tracker
                // trace topic along.
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise<PELMEDEX.IceLib.Tracker.GetOrganizationDetailsCompletedEventArgs>(asyncState._GetOrganizationDetailsCompletedCallback, this, e, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
            }
        }
    }
}
