/*
 * Fetches one address type record by its numeric id through a named transaction on
 * TransactionClient and copies the result table into an AddressType, with a blocking public call
 * and a queued asynchronous variant. GetAddressTypeByIdImpl does all the work: it fills in
 * transaction settings the caller left at their defaults, builds the parameter list, executes,
 * then reads rows 1 to 5 of the first result table. The settings live on the shared
 * TransactionClient.TransactionSettingsTransactionScope, so the method resets them before it
 * returns and before each throw it raises itself. GetAddressTypeById wraps the worker in trace
 * scopes. GetAddressTypeByIdAsync hands a state object to _AsyncTaskTracker, which runs the worker
 * and then a completion step that raises the caller's callback.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using TransactionBuilder = PELMEDEX.IceLib.Data.TransactionBuilder;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerAdmin
    {

        /// <summary>
        /// Runs the transaction and maps rows 1 to 5 of the first result table onto Id, Name,
        /// InsertionOrder, AdminEditable and Version, in that order. Each row's column 3 holds the
        /// value and its column 2 is compared with a null marker of ParameterDataType. A missing
        /// row, or a failed execution, sets TransactionClient.LastError and throws IceLibException.
        /// </summary>
        private AddressType GetAddressTypeByIdImpl(Int64 id)
        {
            // ProcedureName and TransactionName together name the server-side call that
            // TransactionClient.Execute runs.
            TransactionBuilder.TransactionData transactionData = new TransactionBuilder.TransactionData();
            transactionData.ProcedureName = "GetAddressTypeById";
            transactionData.TransactionName = "spintx_get_AddressType_by_id";

            // Each setting is overwritten only while it still equals TransactionSettingDefaults,
            // so a value the caller set on the shared scope beforehand wins. Unset values become
            // this provider, read-only, a row limit of 1 and the Requires request type.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionBuilder.TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionBuilder.TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionBuilder.TransactionRequestType.Requires;
            }

            // The single input parameter carries the id as text with an Integer data type, so an
            // id of 42 is sent as "42". The order of the Add calls here fixes the order of
            // transactionData.Parameters.
            TransactionBuilder.TransactionParameter aIAddrTypePk = new TransactionBuilder.TransactionParameter();
            aIAddrTypePk.Type = TransactionBuilder.ParameterType.In;
            aIAddrTypePk.Value = System.Convert.ToString(id);
            aIAddrTypePk.DataType = TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(aIAddrTypePk);

            // This and the next four output parameters are declared as integers but are not given
            // values before Execute; none of them is read after the call in this method.
            TransactionBuilder.TransactionParameter aORowsReturned = new TransactionBuilder.TransactionParameter();
            aORowsReturned.Type = TransactionBuilder.ParameterType.Out;
            aORowsReturned.DataType = TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(aORowsReturned);

            TransactionBuilder.TransactionParameter aOReturnCode = new TransactionBuilder.TransactionParameter();
            aOReturnCode.Type = TransactionBuilder.ParameterType.Out;
            aOReturnCode.DataType = TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(aOReturnCode);

            TransactionBuilder.TransactionParameter aONormalizedParam = new TransactionBuilder.TransactionParameter();
            aONormalizedParam.Type = TransactionBuilder.ParameterType.Out;
            aONormalizedParam.DataType = TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(aONormalizedParam);

            TransactionBuilder.TransactionParameter aONormalizedLabel1 = new TransactionBuilder.TransactionParameter();
            aONormalizedLabel1.Type = TransactionBuilder.ParameterType.Out;
            aONormalizedLabel1.DataType = TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(aONormalizedLabel1);

            TransactionBuilder.TransactionParameter aONormalizedLabel2 = new TransactionBuilder.TransactionParameter();
            aONormalizedLabel2.Type = TransactionBuilder.ParameterType.Out;
            aONormalizedLabel2.DataType = TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(aONormalizedLabel2);

            // transactionData.ToString() is built for this trace call whether or not verbose
            // tracing is enabled.
            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes transactionData by ref, so ResultSet and WarningMessage read below
            // come from the object Execute leaves in that variable.
            if (TransactionClient.Execute(ref transactionData))
            {
                Internal.TraceTopics.Tracker.note("Output parameters: ");

                // Get the addressType.
                AddressType addressType = new AddressType();

                // Get Id
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Each field starts as null and keeps that value when the row is marked null
                    // or its column 3 is empty; only a non-empty value is converted and stored.
                    addressType.Id = null;
                    // Convert.ToInt64 on column 2 throws if that cell is not numeric text, and
                    // that exception leaves this method without the Reset call.
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("addressType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // Convert.ToInt64 on a non-empty but non-numeric column 3 throws a
                        // FormatException rather than the IceLibException raised below.
                        addressType.Id = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                        Internal.TraceTopics.Tracker.note("addressType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", 
															  addressType.Id);
                    }
                    else
                    {
                        Internal.TraceTopics.Tracker.note("No Value Returned for addressType.Id (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // The shared settings are reset before throwing so that the next call on this
                    // TransactionClient starts from the defaults again.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 
															  transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError carries the detailed row count while the exception only carries
                    // the generic DataFormatErrorString. For example, with a single-row table the
                    // check above fails at Count > 1 and LastError ends with "Row count is 1.".
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + Convert.ToString(transactionData.ResultSet.Tables[0].Rows.Count) + ".";
                    throw new IceLib.IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Get Name
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    addressType.Name = null;
                    // Name is compared with the StringNull marker, not IntegerNull, because it is
                    // the only text field in the record.
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)TransactionBuilder.ParameterDataType.StringNull)
                    {
                        Internal.TraceTopics.Tracker.note("addressType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Name is stored as the cell's string form with no conversion, so any
                        // non-empty text is accepted as is.
                        addressType.Name = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        Internal.TraceTopics.Tracker.note("addressType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}",addressType.Name);
                    }
                    else
                    {
                        Internal.TraceTopics.Tracker.note("No Value Returned for addressType.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 
															  transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + Convert.ToString(transactionData.ResultSet.Tables[0].Rows.Count) + ".";
                    throw new IceLib.IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Get InsertionOrder
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    // InsertionOrder follows the same null, empty and value cases as Id, reading
                    // row 3.
                    addressType.InsertionOrder = null;
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("addressType.InsertionOrder:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        addressType.InsertionOrder = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                        Internal.TraceTopics.Tracker.note("addressType.InsertionOrder:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}",addressType.InsertionOrder);
                    }
                    else
                    {
                        Internal.TraceTopics.Tracker.note("No Value Returned for addressType.InsertionOrder (transactionData.ResultSet.Tables[0].Rows[3][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 
															  transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + Convert.ToString(transactionData.ResultSet.Tables[0].Rows.Count) + ".";
                    throw new IceLib.IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Get AdminEditable
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // AdminEditable is stored as a 64-bit number converted from row 4, not as a
                    // bool.
                    addressType.AdminEditable = null;
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("addressType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        addressType.AdminEditable = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
                        Internal.TraceTopics.Tracker.note("addressType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}",addressType.AdminEditable);
                    }
                    else
                    {
                        Internal.TraceTopics.Tracker.note("No Value Returned for addressType.AdminEditable (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 
															  transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + Convert.ToString(transactionData.ResultSet.Tables[0].Rows.Count) + ".";
                    throw new IceLib.IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Get Version
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    // Version is read last, so a table with exactly 5 rows fills every other field
                    // and then throws here, because the check needs 6 rows.
                    addressType.Version = null;
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("addressType.Version:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                    {
                        addressType.Version = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
                        Internal.TraceTopics.Tracker.note("addressType.Version:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}",addressType.Version);
                    }
                    else
                    {
                        Internal.TraceTopics.Tracker.note("No Value Returned for addressType.Version (transactionData.ResultSet.Tables[0].Rows[5][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 
															  transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Rows count is " + Convert.ToString(transactionData.ResultSet.Tables[0].Rows.Count) + ".";
                    throw new IceLib.IceLibException(TransactionClient.DataFormatErrorString);
                }


                // Reached only after all five rows were found; any row beyond row 5 is ignored.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return addressType;
            }
            else
            {
                // A false result from Execute is reported through WarningMessage. That text goes
                // to the trace and to LastError, while the thrown exception holds
                // TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException rException;
                rException = new IceLib.IceLibException(TransactionClient.TransactionExecutionErrorString);
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", 
															 transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw rException;
            }
        }

        /// <remarks/>
        public AddressType GetAddressTypeById(Int64 id)
        {
            // Both trace scopes are disposed when the call leaves this block, whether it returns
            // or throws.
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceTopics.Tracker.scope())
            {
                Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Exceptions from the worker are traced here and rethrown unchanged with
                    // throw, which keeps their original stack trace.
                    return GetAddressTypeByIdImpl(id);
                }
                catch (Exception ex)
                {
                    Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns once the work has been queued; the AddressType or the failure arrives later
        /// through completedCallback, together with userState.
        /// </summary>
        public void GetAddressTypeByIdAsync(Int64 id, EventHandler<QueryResultCompletedEventArgs<AddressType>> completedCallback, object userState)
        {
            // Create a unique task id.
            Int64 taskId = _AsyncTaskTracker.CreateTaskId();

            // The new task id is attached to the trace context so that log lines from this call
            // and from the two queued handlers can be matched.
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Create a state object.
                    AsyncTrackerAdminState rState = new AsyncTrackerAdminState(id, taskId, completedCallback, userState);

                    // Queue up the task.
                    _AsyncTaskTracker.PerformTask(rState, GetAddressTypeByIdAsyncPerformTask, GetAddressTypeByIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs GetAddressTypeByIdImpl with the id saved on the state, under the task id that
        /// GetAddressTypeByIdAsync created.
        /// </summary>
        private void GetAddressTypeByIdAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (Internal.TraceTopics.Tracker.scope())
            {
                Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The result is stored on the state instead of being returned, because the
                    // completion step reads it from there.
                    asyncState._AddressTypeReturn = GetAddressTypeByIdImpl(asyncState._LongValue);
                }
                catch (Exception ex)
                {
                    Internal.TraceTopics.Tracker.exception(ex);
                    // The exception is rethrown after tracing; the completion step reports failure
                    // through asyncState.Exception.
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completion event from the state and hands it to the caller's callback,
        /// without a Tracker scope of its own.
        /// </summary>
        private void GetAddressTypeByIdAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The event args carry the result together with the state's Exception, Cancelled
                // and UserState, so the callback can tell a returned record from a failed or
                // cancelled task.
                QueryResultCompletedEventArgs<AddressType> e = new QueryResultCompletedEventArgs<AddressType>(
                    asyncState._AddressTypeReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// Notify any interested parties that the operation completed.
                EventHelper.SafeRaise(asyncState._QueryAddressTypeCompletedCallback, this, e, Internal.TraceTopics.Tracker);
			}
        }    
    }
}
