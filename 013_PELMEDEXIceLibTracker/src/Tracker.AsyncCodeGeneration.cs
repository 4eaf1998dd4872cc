using System;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.Caching.DataCache;
using PELMEDEX.Common.Licensing;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.IceLib.Data.Reporting;
using PELMEDEX.IceLib.Dialing;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Directories.DataTypes;
using PELMEDEX.IceLib.Errors;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Directories;
using PELMEDEX.IceLib.Monitoring;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.People.Providers.ActiveDirectory;
using PELMEDEX.IceLib.People.Providers.Internal;
using PELMEDEX.IceLib.People.Providers.OutlookAddressBook;
using PELMEDEX.IceLib.QualityManagement.Data;
using PELMEDEX.IceLib.Statistics;
using PELMEDEX.IceLib.Transfer;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser
	{
		/// <summary>
		/// Worker half of the async lookup: stores the result on the shared state object so the
		/// completion handler can hand it to the caller.
		/// </summary>
		private void GetInheritedLocationInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			// Session and task ids are pushed for the whole body so every trace line, including
			// the exception, is tied to this request.
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					asyncState._LocationInteractionAddressReturn = GetInheritedLocationInteractionAddressImpl(asyncState._StringValue);
				}
				catch(Exception e)
				{
					// Logs inside the trace scope, then rethrows so the async machinery records
					// the failure in asyncState.Exception.
					TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}
		
		private void GetInheritedLocationInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// On failure or cancel the return field may still be unset, so callers must check
				// the error and cancel state first.
				QueryResultCompletedEventArgs<LocationInteractionAddress> e = new QueryResultCompletedEventArgs<LocationInteractionAddress>(asyncState._LocationInteractionAddressReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._QueryLocationInteractionAddressCompletedCallback, this, e, TraceTopics.Tracker);
			}
		}
	}
}
