/*
 * Looks up a user's configured location preference with inheritance applied, either synchronously
 * or through the async task tracker. Both entry points reject a null organization id and leave the
 * actual lookup to GetInheritedLocationAddressImpl. The async path packs the id, task id, callback
 * and user state into an AsyncTrackerUserState and hands it to the tracker with a perform method
 * and a completed method. The perform method stores the lookup result on that shared object, and
 * the completed method reads it back along with the exception and cancelled flags to build the
 * callback arguments. Each method traces any exception and rethrows it.
 */
using System;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
		#region Public Methods

        /// <summary>
        /// Returns the configured user locatoin preference with any
        /// inheritance applied.
        /// </summary>
        /// <param name="organizationId">Only format supported is StarId:Org</param>
        /// <remarks>If INONE is returned, then no location was configured.</remarks>
        public LocationAddress GetInheritedLocationAddress(
            string organizationId)
        {
            // The session trace context wraps the whole call, so the status line and any traced
            // exception are tagged with this session.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The null check sits inside the try block, so a null id is traced as an
                    // exception before it propagates to the caller.
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    return GetInheritedLocationAddressImpl(organizationId);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the configured user location preference with any
        /// inheritance applied.
        /// </summary>
        /// <param name="organizationId">Only format supported is StarId:Org</param>
        /// <param name="completedCallback">Method to invoke when the transaction completes.</param>
        /// <param name="userState">User defined object to pass when transaction completes.</param>
        /// <remarks>If INONE is returned, then no location was configured.</remarks>
        public void GetInheritedLocationAddressAsync(
            string organizationId,
            EventHandler<QueryResultCompletedEventArgs<LocationAddress>> completedCallback,
            Object userState)
        {
            // The task id is created before the trace scopes so that this call's traces and the
            // later background methods share the same id through asyncState.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    AsyncTrackerUserState asyncState =
                        new AsyncTrackerUserState(organizationId, taskId, completedCallback, userState);

                    // Exceptions raised before this hand-off, such as a null id, reach the caller
                    // directly rather than through the callback.
                    _AsyncTaskTracker.PerformTask(asyncState,
                        GetInheritedLocationAddressAsyncPerformTask,
                        GetInheritedLocationAddressAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        #endregion

		#region Private Methods

        void GetInheritedLocationAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The method returns nothing, so the result is stored on the shared state
                    // object for the completed method to read.
                    asyncState._LocationAddressReturn = GetInheritedLocationAddressImpl(
                        asyncState._StringValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // Rethrowing after tracing lets the task tracker still see the failure.
                    throw;
                }
            }
        }

        void GetInheritedLocationAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The args combine the stored result with the exception, cancelled flag and
                // caller's userState held on the same state object.
                QueryResultCompletedEventArgs<LocationAddress> queryArgs =
                    new QueryResultCompletedEventArgs<LocationAddress>(
                        asyncState._LocationAddressReturn,
                        asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // The callback is raised with this TrackerUser as the sender.
                EventHelper.SafeRaise(asyncState._QueryLocationAddressCompletedCallback,
                    this, queryArgs, TraceTopics.Tracker);
            }
        }

		#endregion
    }
}
