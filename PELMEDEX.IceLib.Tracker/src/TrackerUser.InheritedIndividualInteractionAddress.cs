/*
 * Looks up the inherited individual interaction address for a location and organization, either
 * synchronously or through the async task tracker, with both paths ending in
 * GetInheritedIndividualInteractionAddressImpl. The async path creates a task id, packs the
 * arguments and callback into an AsyncTrackerUserState, and gives _AsyncTaskTracker two methods.
 * The first runs the lookup and stores its result on that state. The second builds completion args
 * from the same state and raises the caller's callback. Every step logs under the session id, and
 * errors are traced and rethrown.
 */
using System;
using System.Security.Principal;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Tracker;

namespace PELMEDEX.IceLib.Tracker {
    public partial class TrackerUser {
        public IndividualInteractionAddress
            GetInheritedIndividualInteractionAddress(string locationId, string organizationId) {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope()) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    // Both ids are checked before any lookup runs, so a bad argument fails here
                    // and not inside the implementation.
                    Guard.ArgumentNotNull(locationId, "locationId");
                    Guard.ArgumentNotNull(organizationId, "organizationId");
                    return GetInheritedIndividualInteractionAddressImpl(locationId, organizationId);
                } catch (Exception ex) {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        public void
            GetInheritedIndividualInteractionAddressAsync(string locationId, string organizationId,
                EventHandler<QueryResultCompletedEventArgs<IndividualInteractionAddress>> completedCallback,
                object userState) {
            // The id is created before the trace scopes so that this call, the worker and the
            // completion handler all log under the same task id, which travels in
            // asyncState.TaskId.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId)) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    Guard.ArgumentNotNull(locationId, "locationId");
                    Guard.ArgumentNotNull(organizationId, "organizationId");
                    // locationId and organizationId are stored as _StringValue and _StringValue2,
                    // and the worker reads them back in that order.
                    var asyncState = new AsyncTrackerUserState(locationId, organizationId, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState,
                        GetInheritedIndividualInteractionAddressAsyncPerformTask,
                        GetInheritedIndividualInteractionAddressAsyncCompleted
                    );
                } catch (Exception ex) {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void GetInheritedIndividualInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState) {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope()) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    // The result is kept on the shared state, not returned, because the completion
                    // method reads it from there.
                    asyncState._IndividualInteractionAddressReturn = GetInheritedIndividualInteractionAddressImpl(
                        asyncState._StringValue, 
                        asyncState._StringValue2);
                } catch (Exception ex) {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void GetInheritedIndividualInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState) {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
                // The args combine the stored result with the state's Exception and Cancelled
                // values and the caller's userState.
                var args = new QueryResultCompletedEventArgs<IndividualInteractionAddress>(
                    asyncState._IndividualInteractionAddressReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                // The callback is raised with this object as the sender and logged under the
                // Tracker topic.
                EventHelper.SafeRaise(asyncState._QueryIndividualInteractionAddressCompletedCallback,
                    this, args,
                    TraceTopics.Tracker);
            }
        }
    }
}
