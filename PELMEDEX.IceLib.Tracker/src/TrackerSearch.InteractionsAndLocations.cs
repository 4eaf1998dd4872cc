/*
 * Runs tracker searches for interactions and locations, each offered as a blocking call and as an
 * asynchronous call that reports through a callback. Each public method checks the filter, reduces
 * it to its ToString() form and passes that string to an Impl method. The async variants pack the
 * string, a task id, the callback and the user state into an AsyncTrackerSearchState and give it
 * to _AsyncTaskTracker with a perform method and a completed method. The perform method stores the
 * result on the state, and the completed method reads it back into event args. SearchLocationsImpl
 * runs the "SearchLocs" procedure through TransactionClient, adjusting and later resetting
 * TransactionClient.TransactionSettingsTransactionScope, and obsolete-member warnings (CS0618) are
 * switched off for the whole file.
 */
#pragma warning disable 0618

using System;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Tracker
{
/// <summary>Class provides the functionality to add and remove filters and change the sort criteria and query for Tracker Interactions for agent-monitoring purposes.</summary>
public partial class TrackerSearch
{
	#region Search Interactions

	/// <summary>Gets a snapshot view of <see cref="InteractionView"/> from the filters provided.</summary>
	/// <param name="filter">The criteria for limiting the set of results.</param>
	/// <returns>Collection of Interaction Views.</returns>
	public Collection<InteractionView> SearchInteractions(SearchInteractionsFilter filter)
	{
		// Ties trace output to _Session for the length of the call; the using blocks dispose the
		// trace scopes on exit, including when an exception is rethrown.
		using (TraceContext.SessionIdFromSession(_Session))
		{
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// Checked before filter.ToString() dereferences it; anything thrown here goes
					// through the catch below, is traced and is rethrown unchanged.
					Guard.ArgumentNotNull(filter, "filter");

					// The search sees only the filter's string form, not the filter object.
					return SearchInteractionsImpl(filter.ToString());
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					// A bare throw keeps the original stack trace after the exception has been
					// logged.
					throw;
				}
			}
		}
	}

	/// <summary>Gets a snapshot view of <see cref="InteractionView"/> from the filters provided.</summary>
	/// <param name="filter">The criteria for limiting the set of results.</param>
	/// <param name="completedCallback">The callback to be called upon search completion.</param>
	/// <param name="userState">The user state to be carried through the async call.</param>
	public void SearchInteractionsAsync(SearchInteractionsFilter filter, EventHandler<QueryCollectionResultCompletedEventArgs<InteractionView>> completedCallback, object userState)
	{
		// The id is created before the trace contexts so this call, the state object and the later
		// perform and completed methods all trace under the same IceLibTaskId.
		long perforTaskId = _AsyncTaskTracker.CreateTaskId();
		
		using (TraceContext.SessionIdFromSession(_Session))
		using (TraceContext.IceLibTaskId.create(perforTaskId))
		{
			TraceTopics.Tracker.status("Invoked.");

			try
			{
				Guard.ArgumentNotNull(filter, "filter");

				// Only the string from filter.ToString() is captured, so changes made to the
				// filter object after this point do not reach the search.
				AsyncTrackerSearchState stateObj = new AsyncTrackerSearchState(filter.ToString(), perforTaskId, completedCallback, userState);

				// The private perform and completed methods below are handed over as a pair; this
				// method returns void, so results reach the caller only through completedCallback.
				_AsyncTaskTracker.PerformTask(stateObj, SearchInteractionsAsyncPerformTask, SearchInteractionsAsyncCompleted);
			}
			catch (Exception e)
			{
				TraceTopics.Tracker.exception(e);
				throw;
			}
		}
	}

	/// <summary>
	/// Runs the same search as SearchInteractions but stores the collection on the state object
	/// instead of returning it; an exception is traced and rethrown, so it leaves this method.
	/// </summary>
	private void SearchInteractionsAsyncPerformTask(AsyncTrackerSearchState asyncState)
	{
		using (TraceContext.SessionIdFromSession(_Session))
		using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
		{
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
		
				try
				{
					// SearchInteractionsAsyncCompleted later reads this field to build the event
					// args.
					asyncState._InteractionViewCollectionReturn = SearchInteractionsImpl(asyncState._StringValue);
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}
	}

	/// <summary>
	/// Combines the stored collection with asyncState.Exception, Cancelled and UserState, then
	/// passes the args with this as sender to EventHelper.SafeRaise. If the search threw, the
	/// collection field keeps whatever value it already had.
	/// </summary>
	private void SearchInteractionsAsyncCompleted(AsyncTrackerSearchState asyncState)
	{
		using (TraceContext.SessionIdFromSession(_Session))
		using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
		{
			QueryCollectionResultCompletedEventArgs<InteractionView> args = new QueryCollectionResultCompletedEventArgs<InteractionView>(asyncState._InteractionViewCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
			EventHelper.SafeRaise(asyncState._SearchInteractionsCompletedCallback, this, args, TraceTopics.Tracker);
		}
	}

	#endregion

	#region Search Locations

	/// <summary>
	/// Converts the chosen result table into LocationView objects, reading row 1 onward. Throws
	/// IceLibException with DataFormatErrorString when the table layout does not match, and with
	/// TransactionExecutionErrorString when Execute returns false; TransactionClient.LastError
	/// carries the detail in both cases.
	/// </summary>
	private Collection<LocationView> SearchLocationsImpl(string filter)
	{
		TransactionData transactionData = new TransactionData();
		transactionData.ProcedureName = "SearchLocs";
		transactionData.TransactionName = "";
		// Each of these three settings is replaced only while it still equals its
		// TransactionSettingDefaults value, so a non-default value already on the scope is kept.
		if(TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
		if(TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
		if(TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
		
		TransactionParameter tranParam0;
		tranParam0 = new TransactionParameter();
		tranParam0.Type = ParameterType.In;
		// With a null filter the parameter's Value is left unassigned; the public callers always
		// pass the result of filter.ToString().
		if(filter != null)
			tranParam0.Value = filter.ToString();
		tranParam0.DataType = ParameterDataType.String;
		transactionData.Parameters.Add(tranParam0);

		TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
		// Execute takes transactionData by ref, so the ResultSet read below is whatever the
		// variable holds after the call.
		if (TransactionClient.Execute(ref transactionData))
		{
			// Find the first result set that isn't a row count
			TraceTopics.Tracker.note("Result Sets: ");
			int curResultSet = 0;
			curResultSet++; // Skip Parameters result set
			// Only table 1 is checked, and only once: if it has at least one row, exactly one
			// column, and a first cell equal to ResultSetTypes.RowCount, it is treated as a row
			// count and the next table is used. A first cell that does not parse as a long makes
			// long.Parse throw FormatException, not IceLibException.
			if(transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
			{
				TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
				// Example: with Tables.Count of 3, table 0 holding parameters and table 1 a row
				// count, reading moves on to table 2.
				curResultSet++;
			}
			
			// Reached when table 1 was a row count and no third table exists, for example
			// Tables.Count of 2 with curResultSet moved to 2. The message reports Count - 1, which
			// is the highest valid index, not the count.
			if(curResultSet >= transactionData.ResultSet.Tables.Count)
			{
				// The scope is reset before throwing so the temporary provider, read-only and
				// request-type values do not carry over into the next transaction.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
				TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
				TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
				throw new IceLibException(TransactionClient.DataFormatErrorString);
			}

			// A table with one row or none never enters the loop, so it returns an empty
			// collection without any column check.
			Collection<LocationView> locationViews = new Collection<LocationView>();
			// Row 0 of the chosen table is never read; a table with 4 rows yields 3 LocationView
			// objects.
			for(int curRow = 1;curRow < transactionData.ResultSet.Tables[curResultSet].Rows.Count;curRow++)
			{
				LocationView locationsViewInstance = new LocationView();
				// Columns.Count is the same for every row, so a short table fails on the first row
				// read. Example: with 3 columns, Id, Name and City are set, the check for index 3
				// fails, and LastError names column index (3). No partial collection is returned.
				if(transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
				{
					locationsViewInstance.Id = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][0].ToString();
					TraceTopics.Tracker.note("locationViews[{}].Id = {}", curRow, locationsViewInstance.Id);
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
					TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Same pattern as above for column 1 (Name); each field check both guards its
				// index and decides the error message.
				if(transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
				{
					locationsViewInstance.Name = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][1].ToString();
					TraceTopics.Tracker.note("locationViews[{}].Name = {}", curRow, locationsViewInstance.Name);
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
					TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				if(transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
				{
					locationsViewInstance.City = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][2].ToString();
					TraceTopics.Tracker.note("locationViews[{}].City = {}", curRow, locationsViewInstance.City);
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
					TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Column 3 maps to State; order of columns is fixed by index, not by name.
				if(transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
				{
					locationsViewInstance.State = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][3].ToString();
					TraceTopics.Tracker.note("locationViews[{}].State = {}", curRow, locationsViewInstance.State);
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
					TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Column 4 (Country) is the last one read; any columns beyond index 4 are ignored.
				if(transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
				{
					locationsViewInstance.Country = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][4].ToString();
					TraceTopics.Tracker.note("locationViews[{}].Country = {}", curRow, locationsViewInstance.Country);
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
					TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// A view is added only after all five fields have been assigned.
				locationViews.Add(locationsViewInstance);
			}
			// Resets the scope on the success path as well, before returning the collection.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
			return locationViews;
		}
		else
		{
			// Execute returned false: the scope is reset, the exception is built with the generic
			// message, and the transaction's WarningMessage goes to the trace and to LastError.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			TransactionClient.LastError = transactionData.WarningMessage;
			throw exception;
		}
	}

	/// <summary>Gets a snapshot view of <see cref="LocationView"/> from the filters provided.</summary>
	/// <param name="filter">The criteria for limiting the set of results.</param>
	/// <returns>Collection of Location Views.</returns>
	public Collection<LocationView> SearchLocations(SearchLocationsFilter filter)
	{
		using (TraceContext.SessionIdFromSession(_Session))
		{
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(filter, "filter");

					// Same flow as SearchInteractions, but the string is handled by
					// SearchLocationsImpl in this file.
					return SearchLocationsImpl(filter.ToString());
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}
	}

	/// <summary>Gets a snapshot view of <see cref="LocationView"/> from the filters provided.</summary>
	/// <param name="filter">The criteria for limiting the set of results.</param>
	/// <param name="completedCallback">The callback to be called upon search completion.</param>
	/// <param name="userState">The user state to be carried through the async call.</param>
	public void SearchLocationsAsync(SearchLocationsFilter filter, EventHandler<QueryCollectionResultCompletedEventArgs<LocationView>> completedCallback, object userState)
	{
		// The id is created first so the entry call, the state object and the later callbacks
		// share one IceLibTaskId in the trace.
		long perforTaskId = _AsyncTaskTracker.CreateTaskId();
		
		using (TraceContext.SessionIdFromSession(_Session))
		using (TraceContext.IceLibTaskId.create(perforTaskId))
		{
			TraceTopics.Tracker.status("Invoked.");

			try
			{
				Guard.ArgumentNotNull(filter, "filter");

				AsyncTrackerSearchState stateObj = new AsyncTrackerSearchState(filter.ToString(), perforTaskId, completedCallback, userState);

				// Location searches use their own perform and completed pair, while the state type
				// is shared with interaction searches.
				_AsyncTaskTracker.PerformTask(stateObj, SearchLocationsAsyncPerformTask, SearchLocationsAsyncCompleted);
			}
			catch (Exception e)
			{
				TraceTopics.Tracker.exception(e);
				throw;
			}
		}
	}

	/// <summary>
	/// Calls SearchLocationsImpl with the captured filter string; on failure the exception is
	/// traced and rethrown.
	/// </summary>
	private void SearchLocationsAsyncPerformTask(AsyncTrackerSearchState asyncState)
	{
		using (TraceContext.SessionIdFromSession(_Session))
		using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
		{
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
		
				try
				{
					// Stored in the location field of the state, separate from the interaction
					// field, for SearchLocationsAsyncCompleted to read.
					asyncState._LocationViewCollectionReturn = SearchLocationsImpl(asyncState._StringValue);
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}
	}

	/// <summary>
	/// Builds the location event args from the stored collection, exception, cancelled flag and
	/// user state.
	/// </summary>
	private void SearchLocationsAsyncCompleted(AsyncTrackerSearchState asyncState)
	{
		using (TraceContext.SessionIdFromSession(_Session))
		using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
		{
			QueryCollectionResultCompletedEventArgs<LocationView> args = new QueryCollectionResultCompletedEventArgs<LocationView>(asyncState._LocationViewCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
			// Raises the callback held in _SearchLocationsCompletedCallback, with this as sender
			// and the Tracker trace topic.
			EventHelper.SafeRaise(asyncState._SearchLocationsCompletedCallback, this, args, TraceTopics.Tracker);
		}
	}

	#endregion
}
}
