/*
 * Fetches the details of an interaction for a given individual, either synchronously or through
 * the async task tracker. Both entry points reject null ids and then reach
 * GetInteractionDetailsImpl. The async path packs the ids, task id, callback and user state into
 * an AsyncTrackerUserState. The tracker runs the work method, which stores the result on that
 * state, and then the completion method, which builds event args from it and raises the callback.
 * Every method tags tracing with the session id, and all but the completion method log and rethrow
 * exceptions.
 */
using System;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        #region Public Methods

        /// <summary>
        /// Blocks until GetInteractionDetailsImpl returns; a null id makes Guard throw before any
        /// lookup, and that exception is traced and rethrown unchanged.
        /// </summary>
        public InteractionDetails GetInteractionDetails(string interactionId, string individualId)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                try
                {
                    TraceTopics.Tracker.status("Invoked.");

                    Guard.ArgumentNotNull(interactionId, "interactionId");
                    Guard.ArgumentNotNull(individualId, "individualId");

                    return GetInteractionDetailsImpl(interactionId, individualId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets interaction details.
        /// </summary>
        /// <param name="interactionId">The Interaction Id.</param>
        /// <param name="individualId">The call-through uri of the configured user/participant</param>
        /// <param name="completedCallback">The callback when the method completes.</param>
        /// <param name="userState">The user state.</param>
        public void GetInteractionDetailsAsync(
            string interactionId,
            string individualId,
            EventHandler<GetInteractionDetailsCompletedEventArgs> completedCallback,
            object userState)
        {
            // The task id is created before the trace scopes open, so the same id tags log entries
            // here, in the work method and in the completion method.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    TraceTopics.Tracker.status("Invoked.");

                    Guard.ArgumentNotNull(interactionId, "interactionId");
                    Guard.ArgumentNotNull(individualId, "individualId");

                    // Argument order matters: the work method reads interactionId from
                    // _StringValue and individualId from _StringValue2.
                    var asyncState = new AsyncTrackerUserState(interactionId, individualId, taskId, completedCallback, userState);
                    // Validation failures throw here, before any task is queued with the tracker.
                    _AsyncTaskTracker.PerformTask(asyncState, GetInteractionDetailsAsyncPerformTask, GetInteractionDetailsAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        #endregion

        #region Private Methods
        void GetInteractionDetailsAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                try
                {
                    TraceTopics.Tracker.status("Invoked.");

                    // The result goes onto the shared state rather than being returned, so the
                    // completion method can read it.
                    asyncState._InteractionDetailsReturn = GetInteractionDetailsImpl(
                        asyncState._StringValue, asyncState._StringValue2);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        void GetInteractionDetailsAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // If the work method threw, the result field was never assigned, and callers must
                // check the exception in the args.
                var e = new GetInteractionDetailsCompletedEventArgs(asyncState._InteractionDetailsReturn,
                            asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                Internal.EventHelper.SafeRaise(
                    asyncState._GetInteractionDetailsCompletedCallback, this, e, TraceTopics.Tracker);
            }
        }
        #endregion
    }
}
