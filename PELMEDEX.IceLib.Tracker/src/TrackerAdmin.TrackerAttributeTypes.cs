/*
 * Queries the server for attribute types and turns its result table into a collection of
 * TrackerAttributeType objects, both synchronously and through an async path that reports back to
 * a callback. GetTrackerAttributeTypes and the async worker both convert the caller's
 * AppliesToTypes to an internal long with ConvertToInternalAppliesTo and pass it to
 * GetTrackerAttributeTypesImpl. That method builds the TransactionData, runs it through
 * TransactionClient and maps each row column by column. It marks the shared TransactionClient
 * scope read-only for the query and resets that scope before it returns a result or throws on a
 * failed execution or a malformed result set. In the async path, the worker stores the collection
 * on an AsyncTrackerAdminState, and the completion handler reads that state to raise the caller's
 * callback.
 */
namespace PELMEDEX.IceLib.Tracker
{
	using System;
	using System.Collections.ObjectModel;
	using PELMEDEX.IceLib.Connection;
	using PELMEDEX.IceLib.Data.TransactionBuilder;
	using PELMEDEX.IceLib.Internal;

	public partial class TrackerAdmin
	{
		#region Methods

		/// <summary>
		/// Implements retrieving attribute types.
		/// </summary>
		private Collection<TrackerAttributeType>
			GetTrackerAttributeTypesImpl(long appliesTo)
		{
            // The procedure and transaction names select the server-side query; the single
            // parameter added below is its only input.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "GetAttributeTypes";
            transactionData.TransactionName = "spintx_query_AttributeTypes";

            // The read-only flag is forced on only while it still holds its default, so a value
            // already set on the shared scope is left as it is; the Reset calls below restore the
            // scope afterwards.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            
            // appliesTo is sent as its decimal string form and tagged as an integer input
            // parameter, e.g. 3 is sent as "3".
            TransactionParameter tp1 = new TransactionParameter();
            tp1.Type = ParameterType.In;
            tp1.Value = appliesTo.ToString();
            tp1.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tp1);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

			// Execute takes the data by ref, so after the call transactionData holds the result
			// sets and the warning message that the code below reads.
			if (true == TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Result Sets: ");

                // Table 0 holds the echoed parameters, so reading starts at table 1.
                int curResultSet = 0;
                curResultSet++; // Skip Parameters result set

                // A table with at least one row, exactly one column and a first cell equal to
                // ResultSetTypes.RowCount is treated as a row-count marker and skipped. Because of
                // short-circuiting, long.Parse on that cell runs only when the first two
                // conditions hold, and it throws if the cell is not numeric.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
                    transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
                    long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }

                // Check to be sure a result set exists.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    // Reached when no table remains after the skips. For example, with two tables
                    // where table 1 is a row-count marker, curResultSet ends at 2 and Count is 2.
                    // The logged and stored message then reports Count - 1, here 1, as the number
                    // of result sets.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

				// The collection is empty when the data table has fewer than two rows.
				Collection<TrackerAttributeType> ret = new Collection<TrackerAttributeType>();
                // The loop starts at row 1, so row 0 of the data table is never mapped; a table
                // with 4 rows yields three attribute types, from rows 1 to 3.
                for (int rows = 1;
                    rows < transactionData.ResultSet.Tables[curResultSet].Rows.Count;
                    rows++)
				{
					// Each column check below throws when the table is too narrow, so rows are
					// mapped only if the table has at least seven columns. The column count
					// belongs to the table, so either the first row throws or no row does.
					TrackerAttributeType type = new TrackerAttributeType();

                    // id item
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        string str = transactionData.ResultSet.Tables[curResultSet].Rows[rows][0].ToString();
                        // An empty cell gives a null Id; any other text goes through long.Parse,
                        // which throws on non-numeric text.
                        type.Id = (str == null || str == string.Empty) ? null : long.Parse(str) as long?;
                        TraceTopics.Tracker.note("trackerAttributeTypes[{}].Id = {}", rows, type.Id);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // name item
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        // Name is the cell's text as it stands, with no trimming or conversion.
                        type.Name = transactionData.ResultSet.Tables[curResultSet].Rows[rows][1].ToString();
                        TraceTopics.Tracker.note("trackerAttributeTypes[{}].Name = {}", rows, type.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // legal values item
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        // The raw cell text is stored in InternalLegalValues, while the trace line
                        // logs the LegalValues property.
                        type.InternalLegalValues = transactionData.ResultSet.Tables[curResultSet].Rows[rows][2].ToString();
                        TraceTopics.Tracker.note("trackerAttributeTypes[{}].LegalValues = {}", rows, type.LegalValues);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }


                    // show if empty item
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        // Only the exact text "1" gives true; "0", an empty cell, "true" or "-1"
                        // all give false.
                        type.ShowIfEmpty = transactionData.ResultSet.Tables[curResultSet].Rows[rows][3].ToString() == "1" ? true : false;
                        TraceTopics.Tracker.note("trackerAttributeTypes[{}].ShowIfEmpty = {}", rows, type.ShowIfEmpty);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // admin editable item
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        // AdminEditable follows the same rule as Id: an empty cell becomes null,
                        // and anything else must parse as a long.
                        string str = transactionData.ResultSet.Tables[curResultSet].Rows[rows][4].ToString();
                        type.AdminEditable = (str == null || str == string.Empty) ? null : long.Parse(str) as long?;
                        TraceTopics.Tracker.note("trackerAttributeTypes[{}].AdminEditable = {}", rows, type.AdminEditable);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // version item
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
                    {
                        // Version uses the same rule: an empty cell becomes null, and anything
                        // else goes through long.Parse.
                        string str = transactionData.ResultSet.Tables[curResultSet].Rows[rows][5].ToString();
                        type.Version = (str == null || str == string.Empty) ? null : long.Parse(str) as long?;
                        TraceTopics.Tracker.note("trackerAttributeTypes[{}].Version = {}", rows, type.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // applies to item
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 6)
                    {
                        // Unlike the earlier numeric columns, AppliesTo uses TryParse, so an empty
                        // or non-numeric cell yields null instead of an exception. A numeric cell
                        // such as "2" is passed as 2 to ConvertToAppliesTo to produce the
                        // AppliesTo value.
                        string str = transactionData.ResultSet.Tables[curResultSet].Rows[rows][6].ToString();
                        if (!string.IsNullOrEmpty(str))
                        {
                            long value = 0;
                            if (long.TryParse(str, out value))
                            {
                                type.AppliesTo = ConvertToAppliesTo(value);
                            }
                            else
                            {
                                type.AppliesTo = null;
                            }
                        }
                        else
                        {
                            type.AppliesTo = null;
                        }
                        TraceTopics.Tracker.note("trackerAttributeTypes[{}].AppliesTo = {}", rows, type.AppliesTo);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }


					// Rows are appended in table order, so the collection keeps the order in which
					// the server returned them.
					ret.Add(type);
                }

                // Restores the shared transaction scope before handing back the list.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
				return ret;
			}

            // Reached only when Execute returns false. The scope is reset, and the transaction's
            // warning message is logged and stored in LastError, while the thrown exception
            // carries the generic execution error string rather than that message.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            IceLibException ice = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
            TransactionClient.LastError = transactionData.WarningMessage;
            throw ice;
		}

		/// <summary>
		/// Gets the attribute types and their flags.
		/// </summary>
		/// <returns>
		/// A collection of <see cref="TrackerAttributeType"/> objects.
		/// </returns>
		/// <param name="appliesTo">The attribute type flag to retrieve.</param>
		public Collection<TrackerAttributeType>
			GetTrackerAttributeTypes(AppliesToTypes appliesTo)
		{
			// The session trace context and the tracing scope stay open for the whole call, so the
			// Impl method's log lines are written inside them.
			using (ContextAttributeTracer logContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
				try
				{
					// The public enum is converted to the internal long code before the query, and
					// the Impl method sends that code as its only parameter.
					return
                        GetTrackerAttributeTypesImpl(ConvertToInternalAppliesTo(appliesTo));
				}
				catch (Exception ex)
				{
					// Exceptions are logged and then rethrown with a bare throw, which keeps the
					// original stack trace.
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// An asynchronous version of <see cref="GetTrackerAttributeTypes(PELMEDEX.IceLib.Tracker.AppliesToTypes)"/>.
		/// Contains additional parameters related to asynchronous method invocation.
		/// </summary>
		/// <param name="appliesTo">The attribute type flag to retrieve.</param>
		/// <param name="completedCallback">The delegate to invoke when the method invocation is complete.</param>
		/// <param name="userState">A user-defined value that will be passed to the callback delegate.</param>
		public void GetTrackerAttributeTypesAsync(AppliesToTypes appliesTo, EventHandler<QueryCollectionResultCompletedEventArgs<TrackerAttributeType>> completedCallback, object userState)
		{
			// A fresh task id goes into the trace context here; the worker and completion methods
			// rebuild the same context from asyncState.TaskId.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (ContextAttributeTracer logContext = TraceContext.SessionIdFromSession(_Session))
			using (ContextAttributeTracer logContextTaskId = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
				try
				{
					// The state object carries the input, task id, callback and user state from
					// this call to the worker and completion methods.
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(appliesTo, taskId, completedCallback, userState);
					// The worker method fills in the result on the state object, and the
					// completion method reads it back to raise the callback.
					_AsyncTaskTracker.PerformTask(asyncState, GetTrackerAttributeTypesAsyncPerformTask, GetTrackerAttributeTypesAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the query with the state's AppliesToTypes and stores the collection on the state,
		/// where GetTrackerAttributeTypesAsyncCompleted reads it.
		/// </summary>
		private void GetTrackerAttributeTypesAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (ContextAttributeTracer logContext = TraceContext.SessionIdFromSession(_Session))
			using (ContextAttributeTracer logContextTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
				try
				{
					// If the Impl call throws, this assignment does not happen, and the exception
					// is logged and rethrown to the caller of this worker.
					asyncState._TrackerAttributeTypeCollectionReturn =
                        GetTrackerAttributeTypesImpl(ConvertToInternalAppliesTo(asyncState._AppliesToTypes));
				}
				catch (Exception ex)
				{
                    TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Builds the completion event args from the state's result, exception, cancelled flag and
		/// user state, then raises the caller's callback.
		/// </summary>
		private void GetTrackerAttributeTypesAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (ContextAttributeTracer logContext = TraceContext.SessionIdFromSession(_Session))
			using (ContextAttributeTracer logContextTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				QueryCollectionResultCompletedEventArgs<TrackerAttributeType> eventArgs = new QueryCollectionResultCompletedEventArgs<TrackerAttributeType>(asyncState._TrackerAttributeTypeCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise is given the Tracker trace topic along with the callback, this
                // instance as sender, and the event args.
                EventHelper.SafeRaise(asyncState._QueryTrackerAttributeTypesCompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}
		#endregion
	}
}
