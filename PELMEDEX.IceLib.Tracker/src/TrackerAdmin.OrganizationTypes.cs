/*
 * Fetches organization types through named stored-procedure transactions and turns the returned
 * result tables into OrganizationType objects. It can fetch one type by id or the full list, and
 * it also completes async requests for individual types. Each public entry point opens session and
 * trace scopes and calls a private Impl that fills a TransactionData, runs it with
 * TransactionClient.Execute and parses the result set; any exception is logged and rethrown. The
 * async path gets a task id from _AsyncTaskTracker, packs the arguments and callback into an
 * AsyncTrackerAdminState, and hands a perform method and a completed method to PerformTask; the
 * perform method stores its result on that state and the completed method reads it back into event
 * args. The Impl methods share TransactionClient.TransactionSettingsTransactionScope and reset it
 * before returning a result or throwing their own IceLibException.
 */
using System;
using System.Collections.ObjectModel;

using System.Data.SqlClient;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Data.TransactionBuilder;

namespace PELMEDEX.IceLib.Tracker
{
    // TrackerAdmin Methods
    /// <summary>
    /// Wraps all the tracker admin managment methods.
    /// </summary>
    public partial class TrackerAdmin
    {
        /// <summary>
        /// This task will execute on a background thread to complete the request of an async algorithm.
        /// </summary>
        /// <param name="asyncState"> The state object of the call. </param>
        private void GetIndividualTypesAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            // The task id from the state is put into the trace context, so log lines from this run
            // can be matched to the call that queued it.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The result goes onto the state object rather than being returned, because
                    // the completed step reads it back from _IndividualTypeCollectionReturn.
                    asyncState._IndividualTypeCollectionReturn = GetIndividualTypesImpl();
                }
                catch (Exception exception)
                {
                    // The exception is traced while this task's ids are in scope, then rethrown
                    // with a bare throw, which keeps its original stack trace.
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the completed callback of an async request.
        /// </summary>
        /// <param name="asyncState">The state object of the call.</param>
        private void GetIndividualTypesAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Result, exception, cancel flag and user state all come from the one state
                // object; if the perform step threw before assigning, the result field keeps
                // whatever value it already had.
                QueryCollectionResultCompletedEventArgs<IndividualType> args =
                    new QueryCollectionResultCompletedEventArgs<IndividualType>(asyncState._IndividualTypeCollectionReturn,
                                                      asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The handler, sender and args are passed to EventHelper.SafeRaise together with
                // the trace topic.
                EventHelper.SafeRaise(asyncState._QueryIndividualTypesCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Reads one organization type by id through the spintx_get_OrgType_by_id transaction. Rows
        /// 1 to 4 of the first result table are read as Id, Name, AdminEditable and Version, whose
        /// data types match the four output parameters in the order they are added below.
        /// </summary>
        private OrganizationType GetOrganizationTypeByIdImpl(long id)
        {

            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData transactionData = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData();
            transactionData.ProcedureName = "GetOrganizationTypeById";
            transactionData.TransactionName = "spintx_get_OrgType_by_id";
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter parameter;

            parameter = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            parameter.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            // The id is sent as its decimal string with an Integer data type; for example, id 42
            // is sent as "42".
            parameter.Value = id.ToString();
            parameter.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter);

            // Four Out parameters follow, typed Integer, String, Integer, Integer. Their order
            // must match the rows read after execution, since the rows are read by position and
            // not by name.
            parameter = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            parameter.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            parameter.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter);

            parameter = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            parameter.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            parameter.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
            transactionData.Parameters.Add(parameter);

            parameter = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            parameter.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            parameter.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter);

            parameter = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            parameter.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            parameter.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter);

            // Execute takes the TransactionData by ref, so ResultSet and WarningMessage are read
            // from the variable only after the call returns.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());


            // Make the call.
            if (TransactionClient.Execute(ref transactionData) == true)
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // Encapsulate the row data into the container class.
                OrganizationType organizationType = new OrganizationType();

                // Each output row is guarded by a row count test. With Rows.Count of 3, for
                // example, Id and Name are read, then the test for row 3 fails and an
                // IceLibException is thrown, so a partly filled object is never returned.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Each field is first set to null and stays null when column 2 of its row
                    // holds the null marker or when column 3 is empty; only a non-empty column 3
                    // gives a value.
                    organizationType.Id = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("organizationType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // Convert.ToInt64 is applied to the cell object itself, so a cell holding
                        // the text "17" and a cell holding the number 17 both give 17.
                        organizationType.Id = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                        TraceTopics.Tracker.note("organizationType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", organizationType.Id);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for organizationType.Id (transactionData.ResultSet.Tables[0].Rows[1][3])");

                    }
                }
                else
                {
                    // On a short result set the scope is reset and LastError is set before
                    // throwing. Callers that catch the IceLibException can read the detail from
                    // TransactionClient.LastError, while the exception itself carries only
                    // DataFormatErrorString.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);

                }

                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    organizationType.Name = null;
                    // The Name row is tested against StringNull instead of IntegerNull, matching
                    // its String output parameter.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("organizationType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Name keeps the cell text as is. Here an empty cell leaves Name null,
                        // unlike the list query, where an empty Name cell becomes an empty string.
                        organizationType.Name = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        TraceTopics.Tracker.note("organizationType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", organizationType.Name);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for organizationType.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");

                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);

                }

                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    organizationType.AdminEditable = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("organizationType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        // AdminEditable is stored as a long, so whatever number column 3 holds is
                        // kept unchanged rather than reduced to true or false.
                        organizationType.AdminEditable = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                        TraceTopics.Tracker.note("organizationType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", organizationType.AdminEditable);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for organizationType.AdminEditable (transactionData.ResultSet.Tables[0].Rows[3][3])");

                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);

                }

                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    organizationType.Version = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("organizationType.Version:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        organizationType.Version = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
                        TraceTopics.Tracker.note("organizationType.Version:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", organizationType.Version);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for organizationType.Version (transactionData.ResultSet.Tables[0].Rows[4][3])");

                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);

                }

                // The scope is reset on the success path too, as on the error paths of this
                // method, so the next transaction starts from reset settings.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                return organizationType;
            }
            else
            {
                // Execute returned false. The exception is built with the generic
                // TransactionExecutionErrorString, while the server's WarningMessage goes to the
                // trace and to LastError.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw exception;
            }


        }

        /// <summary>
        /// Synchronous entry point: it runs the Impl on the calling thread inside a session and
        /// trace scope and traces any failure before rethrowing it.
        /// </summary>
        public OrganizationType GetOrganizationTypeById(long id)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    return GetOrganizationTypeByIdImpl(id);
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        public void GetOrganizationTypeByIdAsync(long id,
                                                 EventHandler<QueryResultCompletedEventArgs<OrganizationType>>
                                                     completedCallback, object userState)
        {
            // The task id is created before the trace contexts open, so this method's own log
            // lines already carry it; the same id is stored in the state for the perform and
            // completed steps.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    AsyncTrackerAdminState asyncState =
                        new AsyncTrackerAdminState(id, taskId, completedCallback, userState);
                    // PerformTask gets two delegates: GetOrganizationTypeByIdAsyncPerformTask to
                    // run the query and GetOrganizationTypeByIdAsyncCompleted to raise
                    // completedCallback. Errors from building the state or from PerformTask itself
                    // are traced and rethrown to this caller.
                    _AsyncTaskTracker.PerformTask(asyncState, GetOrganizationTypeByIdAsyncPerformTask,
                                                  GetOrganizationTypeByIdAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// This task will execute on a background thread to complete the request of an async algorithm.
        /// </summary>
        /// <param name="asyncState"> The state object of the call. </param>
        private void GetOrganizationTypeByIdAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The id is taken from the state's _LongValue field, and the object found is
                    // stored in _OrganizationTypeReturn for the completed step.
                    asyncState._OrganizationTypeReturn = GetOrganizationTypeByIdImpl(asyncState._LongValue);
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the completed callback of an async request.
        /// </summary>
        /// <param name="asyncState">The state object of the call.</param>
        private void GetOrganizationTypeByIdAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // This single-object variant uses QueryResultCompletedEventArgs and the
                // _QueryOrganizationTypeCompletedCallback field, where the individual-types path
                // uses the collection args type and its own callback field.
                QueryResultCompletedEventArgs<OrganizationType> args =
                    new QueryResultCompletedEventArgs<OrganizationType>(asyncState._OrganizationTypeReturn,
                                                      asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._QueryOrganizationTypeCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Lists all organization types through spintx_query_OrganizationTypes, which is sent with
        /// no parameters.
        /// </summary>
        private Collection<OrganizationType> GetOrganizationTypesImpl()
        {

            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData transactionData = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData();
            transactionData.ProcedureName = "GetOrganizationTypes";
            transactionData.TransactionName = "spintx_query_OrganizationTypes";

            //  Make sure that this transaction is set to have read only properties
            //  unless the transaction is specifcially configured through the client
            //  automation.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                // ReadOnly is forced to true only while it still equals
                // TransactionSettingDefaults.ReadOnly, so a value a caller set explicitly is kept;
                // the Reset calls below run after the query.
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());


            // Make the call.
            if (TransactionClient.Execute(ref transactionData) == true)
            {
                TraceTopics.Tracker.note("Result Sets: ");
                // curResultSet is raised to 1 straight away, so table 0 is never parsed. The test
                // below also skips table 1 when it has one column, at least one row, and a first
                // cell equal to ResultSetTypes.RowCount. With three tables where table 1 is a
                // row-count set, parsing uses table 2; with two such tables the index becomes 2
                // and the range check below throws.
                int curResultSet = 0;
                // Skip over any row count result sets that might occur.
                curResultSet++;
                if ((transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1)
                    && (transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1)
                    && ((long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString())) == (long)ResultSetTypes.RowCount))
                {
                    {
                        TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                        curResultSet++;
                    }
                }
                // The range check runs after any skip, so it catches a row-count set that was the
                // last table. Its message reports Tables.Count - 1 as the number of result sets.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + ((transactionData.ResultSet.Tables.Count - 1)) + ") contained in transactionData.ResultSet.Tables[].";


                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                Collection<OrganizationType> organizationTypes = new Collection<OrganizationType>();
                // Data starts at row 1, so row 0 is never turned into an object. A table of 4 rows
                // yields 3 OrganizationTypes, and a table holding only row 0 returns an empty
                // collection without any column check running.
                for (int curRow = 1; curRow < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curRow++)
                {
                    // Encapsulate the row data into the container class.
                    OrganizationType organizationType = new OrganizationType();
                    // The column count tests repeat for every row but depend only on the table, so
                    // a table with fewer than four columns throws on its first data row and no
                    // partial collection is returned.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)

                    {
                        string temp = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][0].ToString();
                        // An empty cell becomes a null Id, and so does a database null, since
                        // DBNull.ToString gives an empty string. Any other text goes to
                        // long.Parse, which throws if it is not a whole number.
                        organizationType.Id = temp != null && temp != "" ? long.Parse(temp) : (long?)null;


                        TraceTopics.Tracker.note("organizationTypes[{}].Id = {}", curRow, organizationType.Id);


                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";


                        throw new IceLibException(TransactionClient.DataFormatErrorString);

                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)

                    {
                        // Name takes the cell text directly, so a null or empty cell gives an
                        // empty string, not null.
                        organizationType.Name = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][1].ToString();


                        TraceTopics.Tracker.note("organizationTypes[{}].Name = {}", curRow, organizationType.Name);


                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";


                        throw new IceLibException(TransactionClient.DataFormatErrorString);

                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)

                    {
                        string temp = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][2].ToString();
                        // AdminEditable, like Version below, uses the same empty-to-null rule as
                        // Id.
                        organizationType.AdminEditable = temp != null && temp != "" ? long.Parse(temp) : (long?)null;


                        TraceTopics.Tracker.note("organizationTypes[{}].AdminEditable = {}", curRow, organizationType.AdminEditable);


                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";


                        throw new IceLibException(TransactionClient.DataFormatErrorString);

                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)

                    {
                        string temp = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][3].ToString();
                        organizationType.Version = temp != null && temp != "" ? long.Parse(temp) : (long?)null;


                        TraceTopics.Tracker.note("organizationTypes[{}].Version = {}", curRow, organizationType.Version);


                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";


                        throw new IceLibException(TransactionClient.DataFormatErrorString);

                    }


                    // Each object is added only after all four of its columns were read, so
                    // objects appear in the collection in table row order.
                    organizationTypes.Add(organizationType);

                }
                // The scope is reset once after the loop, then the full collection is returned.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                return organizationTypes;
            }
            else
            {
                // Failure is handled as in the by-id query: LastError gets the server
                // WarningMessage, and the exception gets the generic execution error text.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw exception;
            }


        }

        /// <summary>
        /// Synchronous wrapper with the same tracing and rethrow pattern as
        /// GetOrganizationTypeById.
        /// </summary>
        public Collection<OrganizationType> GetOrganizationTypes()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    return GetOrganizationTypesImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }


    }
}
