/*
 * Looks up a single interaction address subtype by its numeric id, either synchronously or through
 * the instance's async task tracker. Both paths end in GetInteractionAddressSubtypeByIdImpl, which
 * runs a read transaction with one input and five output parameters and maps rows 1 to 5 of the
 * first result table onto a new InteractionAddressSubtype. On the async path an
 * AsyncTrackerAdminState carries the id into the perform delegate and the result out to the
 * completed delegate, which raises the caller's callback. The transaction scope settings live on
 * the shared TransactionClient, so Impl fills in defaults only where none were set and calls Reset
 * on the exit paths it handles itself.
 */
using System;

using TraceContext=PELMEDEX.IceLib.Internal.TraceContext;
using TraceTopics=PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// TrackerAdmin class
    /// </summary>
    public partial class TrackerAdmin
    {
        #region GetInteractionAddressSubtypeById

        /// <summary>
        /// Returns the specified interaction address subtype.
        /// </summary>
        /// <param name="id">The id of the interaction address subtype.</param>
        /// <returns>Interaction Address Subtype</returns>
        public InteractionAddressSubtype GetInteractionAddressSubtypeById(long id)
        {
            // Both using blocks are disposed in reverse order when the method leaves, including
            // when an exception escapes, so trace output from Impl is tagged with this session and
            // tracker scope.
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");
                // Any exception, such as the IceLibException thrown by Impl, is traced and then
                // rethrown with a bare throw, which keeps its original type and stack trace for
                // the caller.
                try
                {
                    return GetInteractionAddressSubtypeByIdImpl(id);
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the specified interaction address subtype asynchronously.
        /// </summary>
        /// <param name="id">The id of the interaction address subtype.</param>
        /// <param name="completedCallback">Completed callback handler</param>
        /// <param name="userState">User State object.</param>
        public void GetInteractionAddressSubtypeByIdAsync(
                                            long id,
                                            System.EventHandler<QueryResultCompletedEventArgs<InteractionAddressSubtype>> completedCallback,
                                            object userState)
        {
            // Create task id
            long taskId = _AsyncTaskTracker.CreateTaskId();

            // Built inside the try below; it holds the id as _LongValue, the task id, callback and
            // user state, and later receives the result for the completed delegate.
            AsyncTrackerAdminState asyncState;

            // The task id context tags trace lines with the id from CreateTaskId; the perform and
            // completed delegates recreate the same context from asyncState.TaskId, so their log
            // lines can be matched to this call.
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                // PerformTask receives two delegates: the first does the lookup and stores the
                // result on the state, the second builds the event args and raises the callback.
                // Only failures while creating the state or handing it to the tracker are caught
                // and rethrown here; failures inside the work delegate happen outside this try.
                try
                {
                    // Create async state object
                    asyncState = new TrackerAdmin.AsyncTrackerAdminState(id, taskId, completedCallback, userState);

                    // Perform task
                    _AsyncTaskTracker.PerformTask(asyncState,
                        new PELMEDEX.IceLib.Internal.AsyncTaskTracker<TrackerAdmin.AsyncTrackerAdminState>.AsyncTaskDelegate(GetInteractionAddressSubtypeByIdAsyncPerformTask),
                        new PELMEDEX.IceLib.Internal.AsyncTaskTracker<TrackerAdmin.AsyncTrackerAdminState>.AsyncTaskDelegate(GetInteractionAddressSubtypeByIdAsyncCompleted));
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        // c. PerformTask delegate
        private void GetInteractionAddressSubtypeByIdAsyncPerformTask(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            // Runs under the task id stored in the state, not a new one, so its trace lines
            // correlate with those of the call that scheduled it.
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The result is written to the shared state rather than returned, because the
                    // completed delegate reads it from there; exceptions are traced and rethrown
                    // to the tracker instead of being swallowed.
                    asyncState._InteractionAddressSubtypeReturn = GetInteractionAddressSubtypeByIdImpl(asyncState._LongValue);
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        // d. Completed delegate
        private void GetInteractionAddressSubtypeByIdAsyncCompleted(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The result is bundled with the Exception, Cancelled and UserState values held on
                // the state, so the callback receives the outcome and the caller's own state
                // object in one argument.
                QueryResultCompletedEventArgs<InteractionAddressSubtype> eventArgs =
                    new QueryResultCompletedEventArgs<InteractionAddressSubtype>(asyncState._InteractionAddressSubtypeReturn,
                            asyncState.Exception,
                            asyncState.Cancelled,
                            asyncState.UserState);

                // The callback is raised through SafeRaise with this TrackerAdmin as sender and
                // the tracker trace topic, instead of being invoked directly.
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise<QueryResultCompletedEventArgs<InteractionAddressSubtype>>(
                                                                                                                    asyncState._QueryInteractionAddressSubtypeCompletedCallback,
                                                                                                                    this,
                                                                                                                    eventArgs,
                                                                                                                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
            }
        }
        #endregion
        /// <summary>
        /// Internal method that does perform the work.
        /// </summary>
        /// <param name="id">The id of the interaction address subtype to get.</param>
        /// <returns>Interaction Address Subtype</returns>
        private InteractionAddressSubtype GetInteractionAddressSubtypeByIdImpl(long id)
        {
            // A new TransactionData is created for every lookup, so parameters and results from
            // earlier calls are never reused.
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData transactionData = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData();

            // These two names identify the server-side procedure and transaction that Execute
            // runs; the output mapping below relies on that procedure returning exactly the
            // parameter layout built here.
            transactionData.ProcedureName = "GetConnectionSubTypeById";
            transactionData.TransactionName = "spintx_get_ConnSubType_by_id";

            // Each scope setting is overwritten only while it still equals its
            // TransactionSettingDefaults value, so a value configured beforehand on the shared
            // scope is kept. For example, a RowLimit already set to 10 stays 10, while an
            // untouched one becomes 1.
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                // The lookup only reads data, so the scope is marked read-only unless it was
                // configured otherwise.
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.RowLimit)
            {
                // A lookup by id expects one record, so the row limit defaults to 1.
                this.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.RequestType)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.RequestType = PELMEDEX.IceLib.Data.TransactionBuilder.TransactionRequestType.Requires;
            }

            // Parameter order matters: the In id comes first, followed by five Out parameters
            // whose data types match the fields read back from rows 1 to 5 (integer, string,
            // integer, integer, integer).
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter transactionParameter1 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            transactionParameter1.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            // The id travels as its decimal text, so 42 is sent as "42", and the Integer data type
            // tells the transaction how to interpret it.
            transactionParameter1.Value = id.ToString();
            transactionParameter1.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;

            transactionData.Parameters.Add(transactionParameter1);
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter transactionParameter2 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            // First output, read back from row 1 as Id.
            transactionParameter2.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            transactionParameter2.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;

            transactionData.Parameters.Add(transactionParameter2);
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter transactionParameter3 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            transactionParameter3.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            // The only String output; it is read back from row 2 as Name, and its null check uses
            // StringNull rather than IntegerNull.
            transactionParameter3.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;

            transactionData.Parameters.Add(transactionParameter3);
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter transactionParameter4 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            transactionParameter4.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            transactionParameter4.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;

            transactionData.Parameters.Add(transactionParameter4);
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter transactionParameter5 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            transactionParameter5.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            transactionParameter5.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;

            transactionData.Parameters.Add(transactionParameter5);
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter transactionParameter6 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
            transactionParameter6.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            transactionParameter6.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;

            transactionData.Parameters.Add(transactionParameter6);
            // The whole transaction, including all six parameters, is traced at verbose level
            // before execution.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[] { transactionData.TransactionName, transactionData.ToString() });
            // Execute takes the data by ref, so the ResultSet and WarningMessage read below come
            // from whatever transactionData refers to after the call; a false return goes to the
            // error branch at the end.
            if (this.TransactionClient.Execute(ref transactionData))
            {
                // One result row is expected per parameter, in the order they were added; row 0
                // (the input) is not read.
                InteractionAddressSubtype interactionAddressSubtype;
                TraceTopics.Tracker.note("Output parameters: ");
                interactionAddressSubtype = new InteractionAddressSubtype();
                // Each field first checks that its row index exists. For example, a table with 3
                // rows passes the checks for rows 1 and 2, sets Id and Name, then throws at the
                // row 3 check, and the partly filled object is discarded.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Id starts as null, so it stays null when the row is flagged NULL or its
                    // value text is empty.
                    interactionAddressSubtype.Id = null;
                    // Column 2 holds a type code. When it equals the numeric value of IntegerNull,
                    // the field is treated as NULL and column 3 is not read; otherwise non-empty
                    // text in column 3 is converted with Convert.ToInt64, so "7" becomes 7.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressSubtype.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        interactionAddressSubtype.Id = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                        TraceTopics.Tracker.note("interactionAddressSubtype.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", new object[] { interactionAddressSubtype.Id });
                    }
                    else
                    {
                        // Empty value text is only traced; the field keeps its null value, and no
                        // error is raised.
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressSubtype.Id (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // The scope is reset before throwing so the defaults applied above do not
                    // carry into the next transaction on this client. LastError records the
                    // row-count detail, while the exception itself carries only the generic
                    // DataFormatErrorString.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    this.TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    interactionAddressSubtype.Name = null;
                    // Name follows the same pattern on row 2, but the null flag is compared
                    // against StringNull and the value is taken as text without conversion.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressSubtype.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Only non-empty text is assigned, so an empty string returned by the
                        // transaction leaves Name null rather than "".
                        interactionAddressSubtype.Name = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        TraceTopics.Tracker.note("interactionAddressSubtype.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", new object[] { interactionAddressSubtype.Name });
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressSubtype.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    this.TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    // InsertionOrder is read from row 3 with the integer null check and an Int64
                    // conversion.
                    interactionAddressSubtype.InsertionOrder = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressSubtype.InsertionOrder:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        interactionAddressSubtype.InsertionOrder = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                        TraceTopics.Tracker.note("interactionAddressSubtype.InsertionOrder:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", new object[] { interactionAddressSubtype.InsertionOrder });
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressSubtype.InsertionOrder (transactionData.ResultSet.Tables[0].Rows[3][3])");
                    }
                }
                else
                {
                    // Same reset, LastError and exception sequence as for row 1, with the row
                    // index in the message changed to 3.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    this.TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // AdminEditable is stored as a 64-bit integer taken from row 4, using the same
                    // integer pattern rather than a boolean conversion.
                    interactionAddressSubtype.AdminEditable = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressSubtype.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        interactionAddressSubtype.AdminEditable = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
                        TraceTopics.Tracker.note("interactionAddressSubtype.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", new object[] { interactionAddressSubtype.AdminEditable });
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressSubtype.AdminEditable (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    // Reaching here means the table had exactly 4 rows; the reset and error
                    // reporting match the earlier row checks.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    this.TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    // Version, from row 5, is the last output read; any rows beyond index 5 are
                    // ignored.
                    interactionAddressSubtype.Version = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("interactionAddressSubtype.Version:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                    {
                        interactionAddressSubtype.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
                        TraceTopics.Tracker.note("interactionAddressSubtype.Version:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", new object[] { interactionAddressSubtype.Version });
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for interactionAddressSubtype.Version (transactionData.ResultSet.Tables[0].Rows[5][3])");
                    }
                }
                else
                {
                    // A table with 5 rows fills every other field but still fails here, because
                    // row 5 is missing.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    this.TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                // On success the scope is reset as well, so the next transaction on this client
                // starts from its defaults before the object is returned.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                return interactionAddressSubtype;
            }
            else
            {
                // Execute returned false. The thrown exception carries only the generic
                // TransactionExecutionErrorString, while the transaction's WarningMessage goes to
                // the trace and to LastError, so callers needing the detail must read LastError.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException iceLibException = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[] { transactionData.WarningMessage });
                this.TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibException;
            }
        }
    }
}
