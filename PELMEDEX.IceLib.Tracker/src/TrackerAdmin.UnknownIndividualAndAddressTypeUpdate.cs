using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using Opts = PELMEDEX.IceLib.Data.TransactionBuilder;
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Data.TransactionBuilder;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Provides an interface for administrative Stored Procedures in the Datasource database for Interactions Tracker
    /// </summary>
    public partial class TrackerAdmin
    {

        #region Public Methods and Supporting Methods

        #region IsUnknownOrSystemIndividual Method

        /// <summary>
        /// Takes an ADLogin Individual and returns a boolean indicating whether that individual is a system or unknown user or not.
        /// <para>
        /// Required Minimum Role:  Active Director Login
        /// </para>
        /// </summary>
        /// <param name="individualId">ADLogin</param>
        /// <returns>bool</returns>
        /// <seealso cref="IsUnknownOrSystemIndividualAsync(string, EventHandler&lt;IsUnknownOrSystemIndividualCompletedEventArgs&gt;, object)"/>
        ///
        /// <note type="caller">
        /// This method throws IceLibException if an error occurs trying to execute the stored procedure.  If the error occurs 
        /// as a result of an error in the data format of the result set, then an IceLibException is generated with a message
        /// indicating a Data Format Error has occurred.
        /// </note>
        /// 
        /// <note type="implement">
        /// This method throws IceLibException if an error occurs trying to execute the stored procedure.  If the error occurs 
        /// as a result of an error in the data format of the result set, then an IceLibException is generated with a message
        /// indicating a Data Format Error has occurred.
        /// </note>
        public bool IsUnknownOrSystemIndividual(string individualId)
        {
            // The session and trace scopes wrap the whole call so that the exception trace below
            // is tagged with this session.
            using (ContextAttributeTracer loggerIceLibContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope()) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    return IsUnknownOrSystemIndividualImpl(individualId);
                } catch (Exception e) {
                    TraceTopics.Tracker.exception(e);
                    // A bare throw keeps the original stack trace after logging.
                    throw;
                }
                
            }
        }

        private bool IsUnknownOrSystemIndividualImpl(string individualId)
        {
            TransactionData transactionData = new TransactionData();

            transactionData.ProcedureName = "IsUnknownOrSystemIndiv";

            transactionData.TransactionName = "spintx_IsUnknownOrSystemIndiv";
            // Each scope setting is overwritten only while it still equals its default. A value
            // the caller set on the shared scope beforehand is kept. Every exit path below calls
            // Reset, so these choices do not carry over to the next transaction.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = Opts.TransactionRequestType.Requires;
            }



            TransactionParameter param1 = new TransactionParameter();
            param1.Type = Opts.ParameterType.In;
            // For a null individualId no Value is assigned, and the parameter is still added so
            // positions stay aligned.
            if (individualId != null)
            {
                param1.Value = individualId.ToString();
            }
            param1.DataType = Opts.ParameterDataType.String;
            transactionData.Parameters.Add(param1);

            TransactionParameter param2 = new TransactionParameter();
            param2.Type = Opts.ParameterType.Return;
            param2.DataType = Opts.ParameterDataType.Integer;
            transactionData.Parameters.Add(param2);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by reference and fills in ResultSet and WarningMessage on
            // return.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                bool isUnknownOrSystemIndividual = false;

                // Each row of table 0 is read as one parameter, with column 2 as a null flag (1
                // means NULL) and column 3 as the value. Row 1 lines up with param2, the return
                // value, so at least two rows are needed. Adding or reordering parameters shifts
                // this index.
                if (transactionData.ResultSet.Tables[0].Rows.Count >= (1+1))
                {
                    // A NULL return value leaves the result at false, so a NULL and an explicit
                    // non-"1" value look the same to the caller.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("isUnknownOrSystemIndividual:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // Only the exact text "1" maps to true. Any other non-empty text, such as
                        // "0" or "2", gives false.
                        isUnknownOrSystemIndividual = (transactionData.ResultSet.Tables[0].Rows[1][3].ToString() == "1" ? true : false);
                        TraceTopics.Tracker.note("isUnknownOrSystemIndividual:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", isUnknownOrSystemIndividual);
                    }
                    else
                    {
                        // An empty value also falls through with the default false rather than
                        // raising a data format error.
                        TraceTopics.Tracker.note("No Value Returned for isUnknownOrSystemIndividual (transactionData.ResultSet.Tables[0].Rows[1][3])");

                    }

                }
                else
                {
                    // Reset runs before the throw so a malformed result does not leave this call's
                    // provider and row limit on the shared scope.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError keeps the detailed row count while the exception carries only the
                    // generic data format message.
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }



                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return isUnknownOrSystemIndividual;
            }
            else
            {
                // Reset also runs on execution failure, before the exception is built and thrown.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                // The exception message is the generic execution error string; the warning from
                // the transaction is only kept in LastError and the trace.
                TransactionClient.LastError = transactionData.WarningMessage;
                throw ex;
            }


        }

        #endregion

        #region IsUnknownOrSystemIndividualAsync Method

        /// <summary>
        /// Asynchronously takes an ADLogin Individual and returns a boolean indicating whether that individual is a system or unknown user or not.
        /// <para>
        /// Required Minimum Role:  Active Director Login
        /// </para>
        /// </summary>
        /// <param name="individualId">ADLogin</param>
        /// <param name="completedCallback">After the call has completed, this event handler will be called with an IsUnknownOrSystemIndividualCompletedEventArgs</param>
        /// <param name="userState">An optional parameter you may specify when calling this method.  It allows you to associate any object with the instance.  Its use is optional.</param>
        /// <returns>bool</returns>
        /// <seealso cref="IsUnknownOrSystemIndividual(string)"/>
        ///
        /// <note type="caller">
        /// This method throws CompletedCallbackException if the event handler specified fails with an exception.  This method will throw
        /// IceLibException if an error occurs trying to execute the stored procedure.  If the error occurs 
        /// as a result of an error in the data format of the result set, then an IceLibException is generated with a message
        /// indicating a Data Format Error has occurred.
        /// </note>
        /// 
        /// <note type="implement">
        /// This method throws CompletedCallbackException if the event handler specified fails with an exception.  This method will throw
        /// IceLibException if an error occurs trying to execute the stored procedure.  If the error occurs 
        /// as a result of an error in the data format of the result set, then an IceLibException is generated with a message
        /// indicating a Data Format Error has occurred.
        /// </note>
        public void IsUnknownOrSystemIndividualAsync(string individualId, EventHandler<IsUnknownOrSystemIndividualCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scopes, so every trace line for this
            // request, including the background work, carries the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer loggerIceLibContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId)) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    // The state object captures the argument and callback now, so the background
                    // thread never reads the caller's variables.
                    AsyncTrackerAdminState asyncTrackerAdminState = new AsyncTrackerAdminState(individualId, taskId, completedCallback, userState);

                    //Perform the task of executing the transaction on another thread.
                    _AsyncTaskTracker.PerformTask(asyncTrackerAdminState, IsUnknownOrSystemIndividualAsyncPerformTask, IsUnknownOrSystemIndividualAsyncCompleted);
                } catch (Exception e) {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. The result goes into the state object for the completion
        /// step. A rethrown exception is expected to reach the completion step through
        /// asyncState.Exception.
        /// </summary>
        private void IsUnknownOrSystemIndividualAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer loggerIceLibContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope()) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    asyncState._BoolReturn = IsUnknownOrSystemIndividualImpl(asyncState._StringValue);
                } catch (Exception e) {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// If the work failed, _BoolReturn keeps its default false, and the callback receives the
        /// exception alongside it.
        /// </summary>
        private void IsUnknownOrSystemIndividualAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer loggerIceLibContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
                //Raise the completed event
                IsUnknownOrSystemIndividualCompletedEventArgs completedEventArgs = new IsUnknownOrSystemIndividualCompletedEventArgs(asyncState._BoolReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise wraps the call to the user's handler. Per the method notes, a failing
                // handler surfaces as CompletedCallbackException.
                EventHelper.SafeRaise(asyncState._IsUnknownOrSystemIndividualCompletedCallback, this, completedEventArgs, TraceTopics.Tracker);
            }
        }

        #endregion







        #region UpdateAddressType Method

        /// <summary>
        /// Takes an AddressType Data Object comprised of id, name, insertionOrder, adminEditable, and version, and updates the specified AddressType.
        /// <para>
        /// Required Minimum Role:  Active Directory Login
        /// </para>
        /// </summary>
        /// <param name="addressType">AddressType Data Object comprised of id, name, insertionOrder, adminEditable, and version</param>
        /// <returns>None</returns>
        /// <seealso cref="UpdateAddressTypeAsync(AddressType, AsyncCompletedEventHandler, object)"/>
        /// <note type="caller">
        /// This method throws IceLibException if an error occurs trying to execute the stored procedure.  If the error occurs 
        /// as a result of an error in the data format of the result set, then an IceLibException is generated with a message
        /// indicating a Data Format Error has occurred.
        /// </note>
        /// 
        /// <note type="implement">
        /// This method throws IceLibException if an error occurs trying to execute the stored procedure.  If the error occurs 
        /// as a result of an error in the data format of the result set, then an IceLibException is generated with a message
        /// indicating a Data Format Error has occurred.
        /// </note>
        public void UpdateAddressType(AddressType addressType)
        {
            using (ContextAttributeTracer loggerIceLibContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope()) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    // The null check sits inside the try so a null argument is traced before it is
                    // rethrown.
                    Guard.ArgumentNotNull(addressType, "addressType");
                    UpdateAddressTypeImpl(addressType);
                } catch (Exception e) {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        private void UpdateAddressTypeImpl(AddressType addressType)
        {
            TransactionData transactionData = new TransactionData();

            transactionData.ProcedureName = "UpdateAddressType";

            transactionData.TransactionName = "spintx_update_AddressType";
            // Scope settings are filled in only when still at their defaults, as in the read path.
            // Here the call writes, so ReadOnly is false and RowLimit is 0 rather than 1.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = Opts.TransactionRequestType.Requires;
            }


            TransactionParameter param1 = new TransactionParameter();
            param1.Type = Opts.ParameterType.In;
            // A null Id is sent with no Value and an Int type; a set Id is sent as bigInt text.
            // The parameter is added either way so that the procedure's parameter positions do not
            // shift.
            if (addressType.Id == null)
            {
                param1.DataType = Opts.ParameterDataType.Integer;
            }
            else
            {
                param1.DataType = Opts.ParameterDataType.Integer;
                param1.Value = addressType.Id.ToString();
            }
            transactionData.Parameters.Add(param1);
            TransactionParameter param2 = new TransactionParameter();
            param2.Type = Opts.ParameterType.In;
            // A null Name uses NullAssign instead of nVarChar with no value.
            if (addressType.Name == null)
            {
                param2.DataType = Opts.ParameterDataType.StringNull;
            }
            else
            {
                param2.DataType = Opts.ParameterDataType.String;
                param2.Value = addressType.Name.ToString();
            }
            transactionData.Parameters.Add(param2);
            TransactionParameter param3 = new TransactionParameter();
            param3.Type = Opts.ParameterType.In;
            // InsertionOrder, AdminEditable and Version follow the same rule as Id: Int without a
            // value when null, bigInt text when set.
            if (addressType.InsertionOrder == null)
            {
                param3.DataType = Opts.ParameterDataType.Integer;
            }
            else
            {
                param3.DataType = Opts.ParameterDataType.Integer;
                param3.Value = addressType.InsertionOrder.ToString();
            }
            transactionData.Parameters.Add(param3);
            TransactionParameter param4 = new TransactionParameter();
            param4.Type = Opts.ParameterType.In;
            if (addressType.AdminEditable == null)
            {
                param4.DataType = Opts.ParameterDataType.Integer;
            }
            else
            {
                param4.DataType = Opts.ParameterDataType.Integer;
                param4.Value = addressType.AdminEditable.ToString();
            }
            transactionData.Parameters.Add(param4);
            TransactionParameter param5 = new TransactionParameter();
            param5.Type = Opts.ParameterType.In;
            if (addressType.Version == null)
            {
                param5.DataType = Opts.ParameterDataType.Integer;
            }
            else
            {
                param5.DataType = Opts.ParameterDataType.Integer;
                param5.Value = addressType.Version.ToString();
            }
            transactionData.Parameters.Add(param5);
            TransactionParameter param6 = new TransactionParameter();
            param6.Type = Opts.ParameterType.Return;
            param6.DataType = Opts.ParameterDataType.Integer;
            transactionData.Parameters.Add(param6);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                // Row 5 lines up with param6, the return value, so at least six rows are needed.
                // Column 2 is the null flag and column 3 the value. Inserting a parameter before
                // param6 moves the row this must read.
                if (transactionData.ResultSet.Tables[0].Rows.Count >= (5+1))
                {
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                    {
                        Int64 successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", successCode);
                        // A non-success code from the procedure is turned into an exception here,
                        // using the session culture for the message.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        // When no success code comes back, the update is treated as having
                        // completed and returns normally.
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[5][3])");

                    }

                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }



                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return;
            }
            else
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw ex;
            }


        }

        #endregion

        #region UpdateAddressTypeAsync Method

        /// <summary>
        /// Asynchronously takes an AddressType Data Object comprised of id, name, insertionOrder, adminEditable, and version, and updates the specified AddressType.
        /// <para>
        /// Required Minimum Role:  Active Directory Login
        /// </para>
        /// </summary>
        /// <param name="addressType">AddressType Data Object comprised of id, name, insertionOrder, adminEditable, and version</param>
        /// <param name="completedCallback">After the call has completed, this event handler will be called with an AsyncCompletedEventArgs</param>
        /// <param name="userState">An optional parameter you may specify when calling this method.  It allows you to associate any object with the instance.  Its use is optional.</param>
        /// <returns>None</returns>
        /// <seealso cref="UpdateAddressType(AddressType)"/>
        ///
        /// <note type="caller">
        /// This method throws CompletedCallbackException if the event handler specified fails with an exception.  This method will throw
        /// IceLibException if an error occurs trying to execute the stored procedure.  If the error occurs 
        /// as a result of an error in the data format of the result set, then an IceLibException is generated with a message
        /// indicating a Data Format Error has occurred.
        /// </note>
        /// 
        /// <note type="implement">
        /// This method throws CompletedCallbackException if the event handler specified fails with an exception.  This method will throw
        /// IceLibException if an error occurs trying to execute the stored procedure.  If the error occurs 
        /// as a result of an error in the data format of the result set, then an IceLibException is generated with a message
        /// indicating a Data Format Error has occurred.
        /// </note>
        public void UpdateAddressTypeAsync(AddressType addressType, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer loggerIceLibContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId)) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    // Validating before scheduling makes a null argument fail synchronously on the
                    // caller's thread instead of in the completion callback.
                    Guard.ArgumentNotNull(addressType, "addressType");
                    AsyncTrackerAdminState asyncTrackerAdminState = new AsyncTrackerAdminState(addressType, taskId, completedCallback, userState);

                    //Perform the task of executing the transaction on another thread.
                    _AsyncTaskTracker.PerformTask(asyncTrackerAdminState, UpdateAddressTypeAsyncPerformTask, UpdateAddressTypeAsyncCompleted);
                } catch (Exception e) {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread and opens its own session and task trace context, because the
        /// scopes from the calling thread do not apply here.
        /// </summary>
        private void UpdateAddressTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer loggerIceLibContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope()) {
                TraceTopics.Tracker.status("Invoked.");
                try {
                    UpdateAddressTypeImpl(asyncState._AddressType);
                } catch (Exception e) {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        private void UpdateAddressTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer loggerIceLibContext = TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
                //Raise the completed event
                AsyncCompletedEventArgs completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The update returns nothing, so plain AsyncCompletedEventArgs carries only the
                // exception, the cancel flag and the user state.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs, TraceTopics.Tracker);
            }
        }

        #endregion


        #endregion




    }
}
