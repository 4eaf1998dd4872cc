#pragma warning disable 1591

using System;

namespace PELMEDEX.IceLib.Tracker {

	public partial class TrackerUser {

		/// <summary>
		/// Gets location details for the location with the specified id.
		/// </summary>
		/// <param name="id">The id of the location to query information for.</param>
		/// <returns>A LocationDetails object containing information for the specified location.</returns>
		public LocationDetails GetLocationDetails(string id) {
			LocationDetails tmp__ReturnMember;
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session)) {
				using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope()) {
					PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");
					try {
						PELMEDEX.Guard.ArgumentNotNull(id, "id");
						tmp__ReturnMember = GetLocationDetailsImpl(id);
					}
					catch (Exception ex) {
						PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
						// Bare throw rethrows the same exception with its original stack trace
						// after it is logged, so the caller still sees the real failure point.
						throw;
					}
				}
			}
			return tmp__ReturnMember;
		}

		/// <summary>
		/// Gets location details for the location with the specified id.
		/// </summary>
		/// <param name="id">The id of the location to query information for.</param>
		/// <param name="completedCallback">Callback to be invoked when the operation completes.</param>
		/// <param name="userState">Application-specific state to be passed to the completed callback.</param>
		public void GetLocationDetailsAsync(string id, EventHandler<GetLocationDetailsCompletedEventArgs> completedCallback, object userState) {
			// The task id is taken before any scope opens so that every trace line for this call,
			// including those in the background steps, can carry the same id.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session)) {
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId)) {
					PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");
					try {
						// A null id is rejected here on the calling thread, so the exception
						// reaches the caller directly and no background task is started.
						PELMEDEX.Guard.ArgumentNotNull(id, "id");
						global::PELMEDEX.IceLib.Tracker.TrackerUser.AsyncTrackerUserState asyncState = new TrackerUser.AsyncTrackerUserState(id, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, new PELMEDEX.IceLib.Internal.AsyncTaskTracker<TrackerUser.AsyncTrackerUserState>.AsyncTaskDelegate(GetLocationDetailsAsyncPerformTask), new PELMEDEX.IceLib.Internal.AsyncTaskTracker<TrackerUser.AsyncTrackerUserState>.AsyncTaskDelegate(GetLocationDetailsAsyncCompleted));
					}
					catch (Exception ex) {
						PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}

		private void GetLocationDetailsAsyncPerformTask(TrackerUser.AsyncTrackerUserState asyncState) {
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session)) {
				// The session and task id scopes are reopened here because this step runs apart
				// from the original call.
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
					using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope()) {
						PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");
						try {
							// The result is stored on the shared state object rather than
							// returned, because the completed step reads it from there.
							asyncState._LocationDetailsReturn = GetLocationDetailsImpl(asyncState._StringValue);
						}
						catch (Exception ex) {
							PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
							throw;
						}
					}
				}
			}
		}

		private void GetLocationDetailsAsyncCompleted(TrackerUser.AsyncTrackerUserState asyncState) {
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session)) {
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
					// The event args take the result, exception and cancelled flag together, so
					// the callback must check the exception before using the result.
					global::PELMEDEX.IceLib.Tracker.GetLocationDetailsCompletedEventArgs eventArgs = new GetLocationDetailsCompletedEventArgs(asyncState._LocationDetailsReturn, asyncState.Exception, asyncState.Cancelled, (object) asyncState.UserState);
					// The callback is raised through SafeRaise with the tracker topic, and not
					// invoked directly.
					PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._GetLocationDetailsCompletedCallback, this, eventArgs, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
				}
			}
		}

	}

}
#pragma warning restore 1591
