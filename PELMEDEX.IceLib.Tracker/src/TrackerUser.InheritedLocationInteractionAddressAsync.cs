/*
 * Splits an asynchronous lookup of a tracker user's inherited location interaction address into a
 * worker step and a completion step. The worker calls the synchronous implementation with the
 * state's string value. Both steps share one AsyncTrackerUserState, which carries the result from
 * the worker to the completion step. Both steps set trace scopes for the session and task id.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser
	{
		private void GetInheritedLocationInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					// The result is stored on the shared state rather than returned, because the
					// completion step reads it from there.
					asyncState._LocationInteractionAddressReturn = GetInheritedLocationInteractionAddressImpl(asyncState._StringValue);
				}
				catch(Exception e)
				{
					TraceTopics.Tracker.exception(e);
					// Rethrows after tracing, so the failure is logged here but not swallowed.
					throw;
				}
			}
		}
		
		private void GetInheritedLocationInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The stored address is passed on even when the exception or cancelled values are
				// set, so the event carries whatever the worker left.
				QueryResultCompletedEventArgs<LocationInteractionAddress> e = new QueryResultCompletedEventArgs<LocationInteractionAddress>(asyncState._LocationInteractionAddressReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._QueryLocationInteractionAddressCompletedCallback, this, e, TraceTopics.Tracker);
			}
		}
	}
}
