/*
 * Reads interaction address types for a tracker session, either one by id or all of them, each in
 * a blocking form and a callback form. Each public method wraps the matching Impl method in trace
 * contexts that tag log output with the session id, and logs then rethrows any exception. The
 * async methods take a task id and pack the inputs, the caller's callback and the user state into
 * an AsyncTrackerAdminState. They then hand two methods to _AsyncTaskTracker: a perform step that
 * stores the Impl result on that state, and a completion step that turns the result, Exception,
 * Cancelled and UserState into event args for the callback. GetInteractionAddressTypesImpl runs
 * one stored-procedure transaction and turns its result table into objects, resetting the shared
 * transaction scope settings on its success path and on each of its execution and format error
 * branches.
 */
using System;
using System.Data;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerAdmin
    {
        /// <summary>
        /// Gets the InteractionAddressType with the specified id.
        /// </summary>
        /// <param name="id">Id of the InteractionAddressType to return.</param>
        /// <returns>An InteractionAddressType object.</returns>
        /// <exception cref="IceLibException">Occurs when there is an unexpected return value from a transaction. With that, construction is  incomplete and further use is not recommended.</exception>
        public InteractionAddressType GetInteractionAddressTypeById(
            long id)
        {
            // Both using blocks are disposed in reverse order when the method returns or throws,
            // so the scope trace closes before the session id attribute is removed.
            using (ContextAttributeTracer tracerContext = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace traceScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Core function.
                    return GetInteractionAddressTypeByIdImpl(id);

                }
                catch (Exception exc)
                {
                    TraceTopics.Tracker.exception(exc);
                    // A bare throw rethrows the same exception with its original stack trace, so
                    // the catch only records it and callers still see whatever the lookup raised.
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the InteractionAddressType with the specified id asynchronously.
        /// </summary>
        /// <param name="id">Id of the InteractionAddressType to return.</param>
        /// <param name="completedCallback">The method to be called when the query has completed. If null, the event is not called.</param>
        /// <param name="userState">An object to be returned to the caller during the callback.</param>
        public void GetInteractionAddressTypeByIdAsync(
            long id, 
            EventHandler<QueryResultCompletedEventArgs<InteractionAddressType>> completedCallback, 
            Object userState)
        {
            // The task id is taken before the trace contexts open, so the IceLibTaskId attribute
            // can tag this call's log lines with the same id that the perform and completion steps
            // attach later.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer tracerContext = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerAsyncTaskIdContext = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // This overload carries the id; the perform step reads it back as _LongValue,
                    // and the completion step reads the callback and UserState from this same
                    // object.
                    AsyncTrackerAdminState asyncState =
                        new AsyncTrackerAdminState(id, taskId, completedCallback, userState);
                    // PerformTask receives the state plus two methods of this class: one fills
                    // _InteractionAddressTypeReturn and the other reports it through the caller's
                    // callback.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        GetInteractionAddressTypeByIdAsyncPerformTask,
                        GetInteractionAddressTypeByIdAsyncCompleted);
                }
                catch (Exception exc)
                {
                    TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Execute the QueryInteractionAddressTypeAsync on a new thread
        /// </summary>
        /// <param name="asyncState">A TrackerAdminState object</param>
        /// <exception cref="IceLibException">Occurs when there is an unexpected return value from a transaction. With that, construction is  incomplete and further use is not recommended.</exception>
        private void GetInteractionAddressTypeByIdAsyncPerformTask(
            AsyncTrackerAdminState asyncState)
        {
            // The session and task id contexts are opened again here because this step is a
            // separate call from the one that queued it; reusing asyncState.TaskId keeps both sets
            // of log lines under one id.
            using (ContextAttributeTracer tracerContext = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerAsyncTaskIdContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace traceScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The result is stored on the state rather than returned, because the
                    // completion step receives only asyncState and builds its event args from this
                    // field.
                    asyncState._InteractionAddressTypeReturn = GetInteractionAddressTypeByIdImpl(
                            asyncState._LongValue);
                }
                catch (Exception exc)
                {
                    TraceTopics.Tracker.exception(exc);
                    // The exception is rethrown to _AsyncTaskTracker, and the result field stays
                    // unassigned by this step; the completion step reports asyncState.Exception
                    // and asyncState.Cancelled alongside it.
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Format and return the response to the async query call
        /// </summary>
        /// <param name="asyncState">A TrackerAdminState object</param>
        private void GetInteractionAddressTypeByIdAsyncCompleted(
            AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer tracerContext = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerAsyncTaskIdContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The result, Exception, Cancelled and UserState all come from the shared state,
                // and the result field is assigned only when the perform step finished without
                // throwing, so a callback should check Exception before using the result.
                QueryResultCompletedEventArgs<InteractionAddressType> 
                    args = new QueryResultCompletedEventArgs
                    <InteractionAddressType>(
                    asyncState._InteractionAddressTypeReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // SafeRaise gets the callback stored by the async entry point, this TrackerAdmin
                // as sender, and the Tracker trace topic for its own logging.
                EventHelper.SafeRaise(
                    asyncState._QueryInteractionAddressTypeCompletedCallback,
                    this,
                    args,
                    TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Queries all of the InteractionAddressTypes through a transaction.
        /// </summary>
        /// <returns>A collection of InteractionAddressType objects.</returns>
        /// <exception cref="IceLibException">Occurs when the transaction fails or its result sets are not in the expected format.</exception>
        private Collection<InteractionAddressType> GetInteractionAddressTypesImpl()
        {
            // Execute takes this object by ref; afterwards this method reads ResultSet on success
            // and WarningMessage on failure.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "GetConnectionTypes";
            transactionData.TransactionName = "spintx_query_ConnectionTypes";

            // A query only reads, unless the caller has chosen otherwise
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                // The scope settings live on TransactionClient and are shared between calls, so
                // read-only is switched on only while the setting still holds its default, and
                // each branch below resets it so the flag does not carry into the next
                // transaction.
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            TraceTopics.Tracker.verbose(
                "Executing Transaction {} with transaction data: \r\n{}",
                transactionData.TransactionName,
                transactionData.ToString());

            // On failure, the thrown exception carries only the generic execution error string,
            // while the WarningMessage from the transaction goes to the log and to
            // TransactionClient.LastError for callers that want detail.
            if (!TransactionClient.Execute(ref transactionData))
            {
                // Reset runs before the throw so the read-only scope is already cleared when
                // control leaves.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException executionException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error(
                    "Error executing transaction.  Throwing IceLibException.  Message:  {}",
                    transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw executionException;
            }

            TraceTopics.Tracker.note("Result Sets: ");

            // The first result set is skipped
            int curResultSet = 1;
            // Table 0 is never read. Table 1 is treated as a row-count marker when it has at least
            // one row, exactly one column, and a first cell whose number equals
            // ResultSetTypes.RowCount; in that case the data comes from table 2, and otherwise
            // table 1 is the data table.
            if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1
                && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1
                && long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
            {
                TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                curResultSet++;
            }

            // This catches a skipped marker table with no table after it. With three tables
            // (indexes 0 to 2), index 2 passes; with two tables it fails, and the logged count,
            // Tables.Count - 1, is the highest valid index, here 1.
            if (curResultSet >= transactionData.ResultSet.Tables.Count)
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                TraceTopics.Tracker.note(
                    "Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].",
                    curResultSet,
                    transactionData.ResultSet.Tables.Count - 1);
                // LastError holds the detailed index text, while the exception message stays the
                // generic DataFormatErrorString.
                TransactionClient.LastError = "The current result set index (" + curResultSet
                    + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1)
                    + ") contained in transactionData.ResultSet.Tables[].";
                throw new IceLibException(TransactionClient.DataFormatErrorString);
            }

            DataTable resultTable = transactionData.ResultSet.Tables[curResultSet];
            Collection<InteractionAddressType> interactionAddressTypes = new Collection<InteractionAddressType>();

            // Row 0 of the data table is not converted, so a table of 4 rows yields 3 objects.
            // When the table has one row or none, the loop body never runs, so no column checks
            // happen and an empty collection is returned.
            for (int row = 1; row < resultTable.Rows.Count; row++)
            {
                InteractionAddressType interactionAddressType = new InteractionAddressType();

                // Columns are read by position: 0 is Id, 1 is Name, 2 is AdminEditable and 3 is
                // Version. Each check fails the whole call on the first converted row if its
                // column is absent, so any table with a second row needs at least four columns.
                if (resultTable.Columns.Count > 0)
                {
                    string idValue = resultTable.Rows[row][0].ToString();
                    // An empty cell, including a database null whose ToString gives an empty
                    // string, becomes a null Id; any other text must parse as a long, or
                    // long.Parse throws.
                    interactionAddressType.Id = string.IsNullOrEmpty(idValue) ? (long?)null : long.Parse(idValue);
                    TraceTopics.Tracker.note("interactionAddressTypes[{}].Id = {}", row, interactionAddressType.Id);
                }
                else
                {
                    // Like the other format errors, this branch resets the scope, logs the column
                    // count, records the detail in LastError and throws the generic data format
                    // error, abandoning any objects already built.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                        resultTable.Columns.Count);
                    TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is "
                        + resultTable.Columns.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                if (resultTable.Columns.Count > 1)
                {
                    // Name keeps the cell's text as is, so a database null becomes an empty string
                    // rather than null.
                    interactionAddressType.Name = resultTable.Rows[row][1].ToString();
                    TraceTopics.Tracker.note("interactionAddressTypes[{}].Name = {}", row, interactionAddressType.Name);
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                        resultTable.Columns.Count);
                    TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is "
                        + resultTable.Columns.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                if (resultTable.Columns.Count > 2)
                {
                    string adminEditableValue = resultTable.Rows[row][2].ToString();
                    // AdminEditable follows the same nullable-long rule as Id rather than being
                    // read as a flag; a cell of "1" gives 1 and an empty cell gives null.
                    interactionAddressType.AdminEditable = string.IsNullOrEmpty(adminEditableValue) ? (long?)null : long.Parse(adminEditableValue);
                    TraceTopics.Tracker.note("interactionAddressTypes[{}].AdminEditable = {}", row, interactionAddressType.AdminEditable);
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                        resultTable.Columns.Count);
                    TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is "
                        + resultTable.Columns.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                if (resultTable.Columns.Count > 3)
                {
                    string versionValue = resultTable.Rows[row][3].ToString();
                    // Version uses the same rule: empty gives null, and other text must parse as a
                    // long.
                    interactionAddressType.Version = string.IsNullOrEmpty(versionValue) ? (long?)null : long.Parse(versionValue);
                    TraceTopics.Tracker.note("interactionAddressTypes[{}].Version = {}", row, interactionAddressType.Version);
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.",
                        resultTable.Columns.Count);
                    TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is "
                        + resultTable.Columns.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Objects are added in row order, so the collection follows the order of the
                // result table from row 1 onward.
                interactionAddressTypes.Add(interactionAddressType);
            }

            // The success path clears the shared scope settings too, so the read-only flag set
            // above does not outlive this query.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            return interactionAddressTypes;
        }

        /// <summary>
        /// Gets all of the InteractionAddressTypes.
        /// </summary>
        /// <returns>A collection of InteractionAddressType objects.</returns>
        /// <exception cref="IceLibException">Occurs when there is an unexpected return value from a transaction. With that, construction is  incomplete and further use is not recommended.</exception>
        public Collection<InteractionAddressType> GetInteractionAddressTypes()
        {
            // Same trace-and-rethrow wrapper as the by-id lookup; the collection comes directly
            // from GetInteractionAddressTypesImpl, and an empty collection is a normal result.
            using (ContextAttributeTracer tracerContext = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace traceScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Core function.
                    return GetInteractionAddressTypesImpl();

                }
                catch (Exception exc)
                {
                    TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets all of the InteractionAddressTypes asynchronously.
        /// </summary>
        /// <param name="completedCallback">The method to be called when the query has completed. If null, the event is not called.</param>
        /// <param name="userState">An object to be returned to the caller during the callback.</param>
        public void GetInteractionAddressTypesAsync(
            EventHandler<QueryCollectionResultCompletedEventArgs<InteractionAddressType>> completedCallback,
            Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer tracerContext = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerAsyncTaskIdContext = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // No id is needed here, so the state uses the overload without one; the
                    // completion step later raises _QueryInteractionAddressTypesCompletedCallback
                    // from this state.
                    AsyncTrackerAdminState asyncState =
                        new AsyncTrackerAdminState(taskId, completedCallback, userState);
                    // The same tracker drives this path, paired with the collection perform and
                    // completion methods instead of the by-id ones.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        GetInteractionAddressTypesAsyncPerformTask,
                        GetInteractionAddressTypesAsyncCompleted);
                }
                catch (Exception exc)
                {
                    TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Execute the QueryInteractionAddressTypesAsync on a new thread
        /// </summary>
        /// <param name="asyncState">A TrackerAdminState object</param>
        /// <exception cref="IceLibException">Occurs when there is an unexpected return value from a transaction. With that, construction is  incomplete and further use is not recommended.</exception>
        private void GetInteractionAddressTypesAsyncPerformTask(
            AsyncTrackerAdminState asyncState)
        {
            // As with the by-id perform step, the session and task id contexts are reopened so
            // this call's traces share the queuing call's task id.
            using (ContextAttributeTracer tracerContext = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerAsyncTaskIdContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace traceScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The collection goes into its own field, separate from the single-object
                    // field, because both query paths share the AsyncTrackerAdminState type.
                    asyncState._InteractionAddressTypeCollectionReturn = GetInteractionAddressTypesImpl();
                }
                catch (Exception exc)
                {
                    TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Format and return the response to the async query call
        /// </summary>
        /// <param name="asyncState">A TrackerAdminState object</param>
        private void GetInteractionAddressTypesAsyncCompleted(
            AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer tracerContext = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerAsyncTaskIdContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The collection variant of the event args matches the callback type taken by
                // GetInteractionAddressTypesAsync; as on the by-id path, the collection is
                // assigned only if the perform step did not throw.
                QueryCollectionResultCompletedEventArgs<InteractionAddressType> 
                    args = new QueryCollectionResultCompletedEventArgs
                    <InteractionAddressType>(
                    asyncState._InteractionAddressTypeCollectionReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState._QueryInteractionAddressTypesCompletedCallback,
                    this,
                    args,
                    TraceTopics.Tracker);
            }
        }
    }
}
