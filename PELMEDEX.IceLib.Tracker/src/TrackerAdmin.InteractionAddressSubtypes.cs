/*
 * Reads interaction address subtype and type records through the transaction client and turns the
 * tabular results into model objects. The subtype query runs a transaction with no parameters and
 * walks the rows of one result-set table. The type lookup sends an id in and reads four output
 * parameters back as rows of the first table. Both readers use the TransactionClient's shared
 * transaction scope and reset it before returning or throwing. On a badly shaped result they store
 * a LastError text and throw IceLibException. A synchronous wrapper and an asynchronous pair built
 * on the task tracker both call the subtype reader.
 */
using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Provides management of Interaction Tracker components not normally accessed from all instances of
    /// Interaction Tracker.
    /// </summary>
    public partial class TrackerAdmin
    {
        /// <summary>
        /// Runs the subtype query transaction and builds one InteractionAddressSubtype per data
        /// row. It is shared by the synchronous call and the asynchronous worker, and both of them
        /// wrap it in session trace context, so it sets up no tracing context of its own.
        /// </summary>
        private Collection<InteractionAddressSubtype> GetInteractionAddressSubtypesImpl()
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "GetConnectionSubTypes";
            transactionData.TransactionName = "spintx_query_ConnSubTypes";

            // Each scope setting is filled in only while it still equals its default, so a value
            // already placed on the scope is kept, not overwritten. Here the provider gets a fixed
            // provider name, the request is marked read-only, and the request type becomes
            // Requires.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute takes the data by ref and is read back afterwards for ResultSet and
            // WarningMessage. A false return sends control to the else branch, which reports a
            // failed transaction.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Result Sets: ");
                // Table 0 is never read: the index starts at 0 and moves to 1 straight away, so
                // the search for data begins at table 1.
                int curResultSet = 0;
                curResultSet++;

                //check for row count result set
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
                transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
                Int64.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    // A first table with at least one row, exactly one column and a first cell
                    // equal to the RowCount marker is treated as a count, not as data, so the
                    // subtypes come from the next table. For example, tables [0], [1] holding only
                    // the marker and [2] holding rows give index 2. The column-count test comes
                    // before Int64.Parse, so the parse runs only for single-column tables.
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }

                // This stops the skip from running past the last table. With only tables [0] and
                // [1] and a marker in [1], the index becomes 2, which equals Count. The method
                // then resets the scope, stores a LastError text and throws the data-format
                // IceLibException instead of indexing past the end.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                Collection<InteractionAddressSubtype> interactionAddressSubtypes = new Collection<InteractionAddressSubtype>();
                // Row 0 of the table is never read; data rows start at 1. With 4 rows the loop
                // reads rows 1, 2 and 3 and returns three subtypes. A table with one row or none
                // gives an empty collection, and the column checks below are then never made.
                for (int curRow = 1; curRow < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curRow++)
                {
                    InteractionAddressSubtype subtype = new InteractionAddressSubtype();

                    // Each field has its own column-count check, in column order 0 to 4, so the
                    // table needs at least five columns. With fewer, the first missing column
                    // resets the scope and throws, and the subtypes built so far are discarded.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        string tempValue = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][0].ToString();
                        // A cell whose ToString gives an empty string, as DBNull does, yields a
                        // null Id. Any other text goes through long.Parse, so the cell must hold a
                        // whole number.
                        subtype.Id = tempValue != null && tempValue != "" ? long.Parse(tempValue) : new long?();
                        TraceTopics.Tracker.note("interactionAddressSubtypes[{}].Id = {}", curRow, subtype.Id);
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
                        // Name is copied as the cell's text with no empty check, so a DBNull cell
                        // gives an empty string here rather than null.
                        subtype.Name = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][1].ToString();
                        TraceTopics.Tracker.note("interactionAddressSubtypes[{}].Name = {}", curRow, subtype.Name);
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
                        string tempValue = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][2].ToString();
                        // InsertionOrder follows the same rule as Id, applied to column 2: empty
                        // text becomes null, anything else is parsed as a long.
                        subtype.InsertionOrder = tempValue != null && tempValue != "" ? long.Parse(tempValue) : new long?();
                        TraceTopics.Tracker.note("interactionAddressSubtypes[{}].InsertionOrder = {}", curRow, subtype.InsertionOrder);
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
                        string tempValue = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][3].ToString();
                        // AdminEditable is kept as a nullable long, not a boolean, and uses the
                        // same empty-to-null rule on column 3.
                        subtype.AdminEditable = tempValue != null && tempValue != "" ? long.Parse(tempValue) : new long?();
                        TraceTopics.Tracker.note("interactionAddressSubtypes[{}].AdminEditable = {}", curRow, subtype.AdminEditable);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        string tempValue = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][4].ToString();
                        // Version is the last column read, so any columns after index 4 are
                        // ignored; it follows the same empty-to-null rule.
                        subtype.Version = tempValue != null && tempValue != "" ? long.Parse(tempValue) : new long?();
                        TraceTopics.Tracker.note("interactionAddressSubtypes[{}].Version = {}", curRow, subtype.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }


                    // A subtype is added only after all five columns have been read, so the
                    // collection never holds a partly filled entry.
                    interactionAddressSubtypes.Add(subtype);
                }
                // The scope is reset on the success path as well as on each error path in this
                // method, so the settings filled in at the start are not left on the shared scope.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return interactionAddressSubtypes;
            }
            else
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The exception is created before LastError is stored. It carries only the generic
                // execution-error text, while the transaction's own WarningMessage goes to the
                // trace and to LastError.
                IceLibException e = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw e;
            }
        }


        /// <summary>
        /// Returns all InteractionAddressSubtypes configured on a system.
        /// </summary>
        /// <returns>
        /// Collection of InteractionAddressSubtypes where:
        /// [0] - InteractionAddressSubtype.Id
        /// [1] - InteractionAddressSubtype.Name
        /// [2] - InteractionAddressSubtype.InsertionOrder
        /// [3] - InteractionAddressSubtype.AdminEditable
        /// [4] - InteractionAddressSubtype.Version
        /// </returns>
        public Collection<InteractionAddressSubtype> GetInteractionAddressSubtypes()
        {
            // Sets the session id as trace context and opens a topic scope for the length of the
            // call. Both are disposed when the using blocks end, even when an exception leaves the
            // method.
            using (ContextAttributeTracer ignored = TraceContext.SessionIdFromSession(_Session))
            using (var topicTracerScope = TraceTopics.Tracker.scope()) {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    return GetInteractionAddressSubtypesImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    // The bare throw rethrows the same exception with its stack trace after
                    // logging it. Callers therefore see the IceLibException, or any parse error,
                    // unchanged.
                    throw;
                }
            }
        }


        /// <summary>
        /// Allows a caller to retrieve all the InteractionAddressSubtypes configured on a system without blocking the current thread.
        /// See remarks for discussion of asynchronous usage model.
        /// </summary>
        /// <param name="completedCallback">Callback for when the method is complete.</param>
        /// <param name="userState">User-defined object passed to the completedCallback. Can be NULL.</param>
        /// <remarks>
        /// The results collection returned in this method is the same format as GetInteractionAddressSubtypes.
        ///  [0] - InteractionAddressSubtype.Id
        ///  [1] - InteractionAddressSubtype.Name
        ///  [2] - InteractionAddressSubtype.InsertionOrder
        ///  [3] - InteractionAddressSubtype.AdminEditable
        ///  [4] - InteractionAddressSubtype.Version
        ///
        /// This method takes a callback as a parameter.  The completedCallback is given two parameters:
        /// sender - the sender of the callback.  In this case it will be the TrackerAdmin object.
        /// e - Event arguments that carry the collection of InteractionAddressSubtypes and the userState,
        /// and that can be checked for error and cancellation.
        /// see GetInteractionAddressSubtypes()
        /// </remarks>
        public void GetInteractionAddressSubtypesAsync(EventHandler<QueryCollectionResultCompletedEventArgs<InteractionAddressSubtype>> completedCallback, object userState)
        {
            // The task id is created first so that the trace context here and the state handed to
            // the tracker carry the same id. This lets the worker and completion traces be matched
            // to this call.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer ignored = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer _ = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The state object carries the id, callback and user state to the worker. The
                    // worker stores its result on it, and the completion handler reads it back.
                    var state = new AsyncTrackerAdminState(taskId, completedCallback, userState);
                    // PerformTask receives the worker and the completion handler as delegates.
                    // Only exceptions thrown while handing the task over are caught below. For
                    // work done later, the completion handler passes asyncState.Exception and
                    // Cancelled on to the callback.
                    _AsyncTaskTracker.PerformTask(state,
                        GetInteractionAddressSubtypesAsyncPerformTask, GetInteractionAddressSubtypesAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }


        /// <summary>
        /// Runs on the worker side of the asynchronous query. It calls the shared reader under the
        /// same session and task-id trace context as the starting call and leaves the collection on
        /// the state object. An exception is logged and rethrown here; this method does not store
        /// it on the state.
        /// </summary>
        private void GetInteractionAddressSubtypesAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer ignored = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer _ = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var topicTracerScope = TraceTopics.Tracker.scope()) {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    asyncState._InteractionAddressSubtypeCollectionReturn = GetInteractionAddressSubtypesImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }


        /// <summary>
        /// Runs on the completion side. It packs the collection, exception, cancellation flag and
        /// user state from the state object into the event arguments. It then raises the caller's
        /// callback with this TrackerAdmin as sender.
        /// </summary>
        private void GetInteractionAddressSubtypesAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer ignored = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer _ = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var result = new QueryCollectionResultCompletedEventArgs<InteractionAddressSubtype>(
                    asyncState._InteractionAddressSubtypeCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // The callback stored on the state is passed to EventHelper.SafeRaise together
                // with the sender, the arguments and the tracker trace topic.
                EventHelper.SafeRaise(asyncState._QueryInteractionAddressSubtypesCompletedCallback, this, result, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Looks up one interaction address type by id and fills it from output-parameter rows.
        /// Unlike the subtype query, it does not touch the scope settings before executing, yet it
        /// still resets them on each exit path.
        /// </summary>
        private InteractionAddressType GetInteractionAddressTypeByIdImpl(long id)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "GetConnectionTypeById";
            transactionData.TransactionName = "spintx_get_ConnType_by_id";

            // Parameter order matters because the results are read by row position. Rows 1 to 4 of
            // table 0 are read into Id, Name, AdminEditable and Version, matching in order and
            // type the second to fifth parameters added here. The first parameter passes the id as
            // text typed Integer.
            TransactionParameter transactionParameter1 = new TransactionParameter();
            transactionParameter1.Type = ParameterType.In;
            transactionParameter1.Value = id.ToString();
            transactionParameter1.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter1);
            TransactionParameter transactionParameter2 = new TransactionParameter();
            transactionParameter2.Type = ParameterType.Out;
            transactionParameter2.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter2);
            TransactionParameter transactionParameter3 = new TransactionParameter();
            transactionParameter3.Type = ParameterType.Out;
            transactionParameter3.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameter3);
            TransactionParameter transactionParameter4 = new TransactionParameter();
            transactionParameter4.Type = ParameterType.Out;
            transactionParameter4.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter4);
            TransactionParameter transactionParameter5 = new TransactionParameter();
            transactionParameter5.Type = ParameterType.Out;
            transactionParameter5.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter5);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                InteractionAddressType interactionAddressType = new InteractionAddressType();

                // Each output row is handled the same way. If column 2 equals the null marker for
                // the parameter's type, the property stays null. Otherwise a non-empty column 3 is
                // converted into the property, and an empty one leaves it null with a note.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Id is cleared first, so each of the three branches below ends with a defined
                    // value.
                    interactionAddressType.Id = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        interactionAddressType.Id = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                        TraceTopics.Tracker.note("interactionAddressType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", interactionAddressType.Id);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressType.Id (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // Rows are checked one at a time, so a short table fails late. With 3 rows, Id
                    // and Name are filled from rows 1 and 2, then the Rows.Count > 3 check fails.
                    // The method resets the scope, records LastError and throws, so nothing is
                    // returned.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    interactionAddressType.Name = null;
                    // Name is compared with the string null marker rather than the integer one,
                    // matching its String output parameter.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Name keeps the cell text as it is. Empty text counts as no value and
                        // leaves null, whereas the subtype reader stores an empty Name.
                        interactionAddressType.Name = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        TraceTopics.Tracker.note("interactionAddressType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", interactionAddressType.Name);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressType.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");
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
                    interactionAddressType.AdminEditable = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        // Convert.ToInt64 is applied to the cell object here, while the marker in
                        // column 2 is converted from its text.
                        interactionAddressType.AdminEditable = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                        TraceTopics.Tracker.note("interactionAddressType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", interactionAddressType.AdminEditable);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressType.AdminEditable (transactionData.ResultSet.Tables[0].Rows[3][3])");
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
                    interactionAddressType.Version = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressType.Version:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        interactionAddressType.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
                        TraceTopics.Tracker.note("interactionAddressType.Version:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", interactionAddressType.Version);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressType.Version (transactionData.ResultSet.Tables[0].Rows[4][3])");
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

                // Reached only when all four rows are present: the scope is reset and the filled
                // object returned. Rows after index 4 are not read.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return interactionAddressType;
            }
            else
            {
                // Failure is handled as in the subtype query. The caller gets the generic
                // execution-error message, and the WarningMessage returned with the transaction is
                // kept in LastError.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException e = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw e;
            }
        }
    }
}
