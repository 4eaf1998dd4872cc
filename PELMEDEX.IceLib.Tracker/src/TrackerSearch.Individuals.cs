/*
 * Searches tracker tables for individuals by running the SearchIndivs transaction with one string
 * parameter and turning one result table into a collection of IndividualView objects.
 * SearchIndividuals calls SearchIndividualsImpl directly on the caller's thread.
 * SearchIndividualsAsync packs the filter text, a task id, the callback and the user state into an
 * AsyncTrackerSearchState, then hands SearchIndividualsAsyncPerformTask and
 * SearchIndividualsAsyncCompleted to _AsyncTaskTracker. The worker stores the collection on that
 * state object, and the completion method reads it back to raise the callback. All paths share
 * TransactionClient.TransactionSettingsTransactionScope, which the implementation adjusts before
 * executing and resets on each exit it handles itself.
 */
using System;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Contains methods to search tracker tables for records
    /// </summary>
    public partial class TrackerSearch
    {
        //
        // Private methods
        //

        /// <summary>Executes the SearchIndivs transaction and returns a collection of individuals</summary>
        /// <returns>A collection of individuals</returns>
        private Collection<IceLib.Tracker.IndividualView> SearchIndividualsImpl(string filter)
        {
            // The procedure name and the transaction name are both SearchIndivs. The single
            // parameter added below is the only input, and it carries the filter's text.
            var transactionData = new TransactionData();
            transactionData.ProcedureName = "SearchIndivs";
            transactionData.TransactionName = "SearchIndivs";

            // Provider and ReadOnly are overwritten only while they still equal
            // TransactionSettingDefaults, so a value a caller already put into the shared scope is
            // kept. Otherwise this search runs through the tracker provider as a read-only
            // transaction.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider ==
                TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider =
                    "PELMEDEX.TrackerTranProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly ==
                TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            var curParameter0 = new TransactionParameter();

            curParameter0.Type = ParameterType.In;
            // When filter is null, the parameter's Value is left unset while its direction and
            // data type are still filled in. The public methods pass filter.ToString() after
            // checking the filter object itself.
            if (filter != null)
            {
                curParameter0.Value = filter.ToString();
            }

            curParameter0.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(curParameter0);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
                transactionData.TransactionName, transactionData.ToString());

            // transactionData is passed by ref so Execute can fill ResultSet and WarningMessage. A
            // false return skips all parsing and falls through to the execution error path at the
            // end of the method.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Result Sets: ");

                // Table 0 is never read. The index moves straight to 1, where the individuals are
                // read unless that table turns out to be a row count marker.
                int curResultSet = 0;

                curResultSet++;

                // The marker test needs at least one row, exactly one column, and a first cell
                // whose number equals ResultSetTypes.RowCount. The && order means Int64.Parse only
                // runs on single-column tables. For example, a one-column table 1 whose first cell
                // parses to the RowCount value moves the index to 2, and individuals are then read
                // from table 2.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
                    transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
                    Int64.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet += 1;
                }

                // Catches the case where the skip pushed the index past the last table. With two
                // tables, skipping makes the index 2, so 2 >= 2 holds. The message then reports 1
                // as the highest index because it prints Count - 1.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    // The scope is reset before throwing so the Provider and ReadOnly values set
                    // above don't carry over into the next transaction on this client.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note(
                        "Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].",
                            curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError =
                        ("The current result set index (" + curResultSet + ") is out of range for the number of result sets (" +
                         (transactionData.ResultSet.Tables.Count - 1) +
                         ") contained in transactionData.ResultSet.Tables[].");
                    // The exception text is the generic DataFormatErrorString. The specific detail
                    // is kept only in LastError and the trace.
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                Collection<PELMEDEX.IceLib.Tracker.IndividualView> individualViews = new Collection<IndividualView>();
                // The loop begins at row 1, so row 0 of the chosen table never becomes an
                // individual. A table with zero or one row yields an empty collection, and in that
                // case none of the column checks below runs.
                for (int curRow = 1; curRow < transactionData.ResultSet.Tables[curResultSet].Rows.Count; ++curRow)
                {
                    IndividualView individualView = new IndividualView();

                    // Each field comes from a fixed column position, 0 through 8, and column N is
                    // read only when Count > N. The column count is the same for every row, so a
                    // table with fewer than nine columns fails on the first row at its first
                    // missing column. Earlier fields of that row are already set, but the row is
                    // never added.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        individualView.Id =
                            transactionData.ResultSet.Tables[curResultSet].Rows[curRow][0].ToString();
                        TraceTopics.Tracker.note("individualViews[{}].Id = {}", curRow, individualView.Id);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        individualView.LastName =
                            transactionData.ResultSet.Tables[curResultSet].Rows[curRow][1].ToString();
                        TraceTopics.Tracker.note("individualViews[{}].LastName = {}", curRow,
                            individualView.LastName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        individualView.FirstName =
                            transactionData.ResultSet.Tables[curResultSet].Rows[curRow][2].ToString();
                        TraceTopics.Tracker.note("individualViews[{}].FirstName = {}", curRow,
                            individualView.FirstName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        String instanceId = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][3].ToString();
                        // An empty cell becomes a null id. DBNull.Value.ToString() is the empty
                        // string, so a database NULL ends up as null too. Text such as "42" parses
                        // to 42. Text that Int64.Parse rejects makes it throw a FormatException,
                        // which leaves this method without passing through the format-error
                        // branch.
                        individualView.InteractionAddressInstanceId = instanceId == null || instanceId == "" ? default(Int64?) : Int64.Parse(instanceId);
                        TraceTopics.Tracker.note("individualViews[{}].InteractionAddressInstanceId = {}",
                            curRow, individualView.InteractionAddressInstanceId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        String typeId = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][4].ToString();
                        // Uses the same empty-to-null rule as the instance id. An empty or NULL
                        // cell gives null, "7" gives 7, and anything Int64.Parse rejects throws
                        // out of the method.
                        individualView.InteractionAddressTypeId = typeId == null || typeId == "" ? default(Int64?) : Int64.Parse(typeId);
                        TraceTopics.Tracker.note("individualViews[{}].InteractionAddressTypeId = {}",
                            curRow, individualView.InteractionAddressTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
                    {
                        individualView.InteractionAddressValue =
                            transactionData.ResultSet.Tables[curResultSet].Rows[curRow][5].ToString();
                        TraceTopics.Tracker.note("individualViews[{}].InteractionAddressValue = {}", curRow,
                            individualView.InteractionAddressValue);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 6)
                    {
                        // Type is copied as the cell's text with no parsing. An empty or NULL cell
                        // therefore yields an empty string rather than null, unlike the two
                        // numeric id columns.
                        individualView.Type = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][6].ToString();
                        TraceTopics.Tracker.note("individualViews[{}].Type = {}", curRow, individualView.Type);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 7)
                    {
                        individualView.OrganizationName =
                            transactionData.ResultSet.Tables[curResultSet].Rows[curRow][7].ToString();
                        TraceTopics.Tracker.note("individualViews[{}].organizationName = {}", curRow,
                            individualView.OrganizationName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 8)
                    {
                        individualView.LocationName =
                            transactionData.ResultSet.Tables[curResultSet].Rows[curRow][8].ToString();
                        TraceTopics.Tracker.note("individualViews[{}].LocationName = {}", curRow,
                            individualView.LocationName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note(
                            "Error Details:  Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                                transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError =
                            "Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " +
                            transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // A view is added only after all nine columns have been read, so the returned
                    // collection never holds a partly filled entry.
                    individualViews.Add(individualView);
                }

                // Resetting here, after the loop and before returning, clears the shared scope on
                // success just as the error branches do.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return individualViews;
            }

            TransactionClient.TransactionSettingsTransactionScope.Reset();
            // Every execution failure throws the same TransactionExecutionErrorString. The
            // server's WarningMessage goes only into the trace and LastError, and the scope is
            // reset first, as on the other exit paths.
            IceLibException txException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            TraceTopics.Tracker.error(
                "Error executing transaction.  Throwing IceLibException.  Message:  {}",
                    transactionData.WarningMessage);
            TransactionClient.LastError = transactionData.WarningMessage;
            throw txException;
        }

        /// <summary>Search individuals</summary>
        /// <param name="filter">A filter</param>
        /// <returns>A collection of individuals</returns>
        /// <remarks>This method can throw IceLibException.</remarks>
        public Collection<IceLib.Tracker.IndividualView> SearchIndividuals(SearchIndividualsFilter filter)
        {
            // The session id context and the tracker trace scope wrap the whole call, so every
            // trace line written by SearchIndividualsImpl is tagged with this session. Both are
            // disposed when the method returns or throws.
            using (ContextAttributeTracer tracerContextAttribute = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The filter object is checked before its ToString() text is passed on, and
                    // the transaction parameter is built from that text.
                    Guard.ArgumentNotNull(filter, "filter");
                    
                    return SearchIndividualsImpl(filter.ToString());
                }
                catch (Exception e)
                {
                    // Any exception, including IceLibException from the implementation, is traced
                    // and rethrown with throw; which keeps the original stack trace.
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>Search individuals</summary>
        /// <param name="filter">A filter</param>
        /// <param name="completedCallback">The method to call when async operation completes</param>
        /// <param name="userState">The user state</param>
        public void SearchIndividualsAsync(SearchIndividualsFilter filter, EventHandler<QueryCollectionResultCompletedEventArgs<IndividualView>> completedCallback, object userState)
        {
            // The task id is created before the trace contexts. This lets the IceLibTaskId context
            // below, and the later worker and completion traces, all carry the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer tracerContextAttribute = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The check and the state creation run on the caller's thread before
                    // PerformTask. An exception from them therefore reaches this catch and is
                    // rethrown to the caller, rather than arriving through completedCallback.
                    Guard.ArgumentNotNull(filter, "filter");
                    
                    // The state object carries the filter's text rather than the filter itself,
                    // together with the task id, the callback and userState. It is the only link
                    // between the worker step and the completion step.
                    AsyncTrackerSearchState asyncState = new AsyncTrackerSearchState(filter.ToString(), taskId, completedCallback, userState);

                    // PerformTask receives the worker and the completion method as separate
                    // delegates. The worker fills _IndividualViewCollectionReturn and the
                    // completion method reads it.
                    _AsyncTaskTracker.PerformTask(asyncState, SearchIndividualsAsyncPerformTask, SearchIndividualsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Worker step of the async search. It runs the same implementation as the synchronous
        /// method on the stored filter text, re-entering the session and task id trace contexts so
        /// its traces match the originating call.
        /// </summary>
        private void SearchIndividualsAsyncPerformTask(AsyncTrackerSearchState asyncState)
        {
            using (ContextAttributeTracer tracerContextAttribute = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The result is stored on the shared state rather than returned, because the
                    // completion step reads it from there. If the implementation throws, the field
                    // keeps whatever value it already had.
                    asyncState._IndividualViewCollectionReturn = SearchIndividualsImpl(asyncState._StringValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // The exception is traced and rethrown. This method doesn't record it on
                    // asyncState itself, while the completion step reads asyncState.Exception.
                    throw;
                }
            }
        }
        /// <summary>
        /// Completion step of the async search. It wraps the stored collection,
        /// asyncState.Exception, asyncState.Cancelled and the caller's user state in event args,
        /// then raises the caller's callback through EventHelper.SafeRaise.
        /// </summary>
        private void SearchIndividualsAsyncCompleted(AsyncTrackerSearchState asyncState)
        {
            using (ContextAttributeTracer tracerContextAttribute = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The collection is passed as stored. After a failed search, the args can
                // therefore hold an exception together with whatever collection value the state
                // still carries.
                QueryCollectionResultCompletedEventArgs<PELMEDEX.IceLib.Tracker.IndividualView> e = new QueryCollectionResultCompletedEventArgs<PELMEDEX.IceLib.Tracker.IndividualView>(asyncState._IndividualViewCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                
                // Raise the event
                EventHelper.SafeRaise(asyncState._SearchIndividualsCompletedCallback, this, e, TraceTopics.Tracker);
            }
        }
    }
}
