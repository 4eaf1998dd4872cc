/*
 * Updates an individual's interaction address by running the stored-procedure transaction
 * "UpdateIndivConnection" through the shared TransactionClient. The synchronous and asynchronous
 * public methods both null-check the argument and then reach
 * UpdateIndividualInteractionAddressImpl. That method builds eight input parameters and one output
 * return code, executes them, and checks the return code read from the result set. The async path
 * packs the argument, a task id and the caller's callback into an AsyncTrackerUserState. It hands
 * this to _AsyncTaskTracker together with a perform-task method and a completed method. The
 * transaction scope settings on TransactionClient are shared state: the Impl changes provider and
 * read-only only where they still hold defaults, and resets them before its own returns and
 * throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Data.TransactionBuilder;


namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        /// <summary>
        ///  Support for UpdateIndividualInteractionAddress operation
        /// </summary>
        private void UpdateIndividualInteractionAddressImpl(IndividualInteractionAddress individualInteractionAddress)
        {
            // Procedure and transaction names select the server-side operation; the rest of the
            // method only fills parameters and reads results for this one procedure.
            var transaction = new TransactionData();
            transaction.ProcedureName = "UpdateIndivConnection";
            transaction.TransactionName = "spintx_update_IndivConnection";
            // Provider and ReadOnly are overwritten only while they still equal
            // TransactionSettingDefaults, so a value a caller already placed on the scope is kept;
            // ReadOnly is forced to false because this call writes data.
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;

            // Parameter List ------------------------------------------

            // Input Parameter:  p_InteractionAddressInstanceID - is a primary key
            TransactionParameter param_p_InteractionAddressInstanceID = new TransactionParameter();
            // Each input parameter follows one rule: a null property is sent with a null data type
            // and no Value, otherwise with the real data type and the property's ToString text, so
            // an id of 42 travels as Integer with Value "42".
            param_p_InteractionAddressInstanceID.Type = ParameterType.In;
            if (individualInteractionAddress.InteractionAddressInstanceId == null)
                param_p_InteractionAddressInstanceID.DataType = ParameterDataType.StringNull;
            else
            {
                param_p_InteractionAddressInstanceID.DataType = ParameterDataType.Integer;
                param_p_InteractionAddressInstanceID.Value = (individualInteractionAddress.InteractionAddressInstanceId.ToString());
            }

            // The order of these Add calls gives each parameter its position, and the return code
            // added ninth and last sits at index 8, the row read back after execution.
            transaction.Parameters.Add(param_p_InteractionAddressInstanceID);

            // Input Parameter:  p_IndividualID - is a foreign key to Individual
            TransactionParameter param_p_IndividualID = new TransactionParameter();
            param_p_IndividualID.Type = ParameterType.In;
            if (individualInteractionAddress.IndividualId == null)
                param_p_IndividualID.DataType = ParameterDataType.StringNull;
            else
            {
                // Unlike the other ids, IndividualId is sent with the String data type rather than
                // Integer.
                param_p_IndividualID.DataType = ParameterDataType.String;
                param_p_IndividualID.Value = (individualInteractionAddress.IndividualId.ToString());
            }

            transaction.Parameters.Add(param_p_IndividualID);

            // Input Parameter:  p_InteractionAddressTypeID - is a foreign key
            TransactionParameter param_p_InteractionAddressTypeID = new TransactionParameter();
            param_p_InteractionAddressTypeID.Type = ParameterType.In;
            if (individualInteractionAddress.InteractionAddressTypeId == null)
                param_p_InteractionAddressTypeID.DataType = ParameterDataType.StringNull;
            else
            {
                param_p_InteractionAddressTypeID.DataType = ParameterDataType.Integer;
                param_p_InteractionAddressTypeID.Value = (individualInteractionAddress.InteractionAddressTypeId.ToString());
            }
            transaction.Parameters.Add(param_p_InteractionAddressTypeID);

            // Input Parameter:  p_InteractionAddressSubTypeID is a foreign key - compound foreign key with InteractionAddressTypeID
            TransactionParameter param_p_InteractionAddressSubtypeID = new TransactionParameter();
            param_p_InteractionAddressSubtypeID.Type = ParameterType.In;
            if (individualInteractionAddress.InteractionAddressSubtypeId == null)
                param_p_InteractionAddressSubtypeID.DataType = ParameterDataType.StringNull;
            else
            {
                param_p_InteractionAddressSubtypeID.DataType = ParameterDataType.Integer;
                param_p_InteractionAddressSubtypeID.Value = (individualInteractionAddress.InteractionAddressSubtypeId.ToString());
            }
            transaction.Parameters.Add(param_p_InteractionAddressSubtypeID);

            // Input Parameter:  p_Value
            TransactionParameter param_p_Value = new TransactionParameter();
            param_p_Value.Type = ParameterType.In;
            if (individualInteractionAddress.Value == null)
                param_p_Value.DataType = ParameterDataType.StringNull;
            else
            {
                param_p_Value.DataType = ParameterDataType.String;
                param_p_Value.Value = (individualInteractionAddress.Value.ToString());
            }
            transaction.Parameters.Add(param_p_Value);

            // Input Parameter:  p_IsDefault
            TransactionParameter param_p_IsDefault = new TransactionParameter();
            param_p_IsDefault.Type = ParameterType.In;
            // A null IsDefault uses BooleanNull instead of StringNull; a set value goes out as the
            // bool's ToString text, "True" or "False".
            if (individualInteractionAddress.IsDefault == null)
                param_p_IsDefault.DataType = ParameterDataType.BooleanNull;
            else
            {
                param_p_IsDefault.DataType = ParameterDataType.Boolean;
                param_p_IsDefault.Value = (individualInteractionAddress.IsDefault.ToString());
            }
            transaction.Parameters.Add(param_p_IsDefault);

            // Input Parameter:  p_SystemInsertDate
            TransactionParameter param_p_SystemInsertDate = new TransactionParameter();
            param_p_SystemInsertDate.Type = ParameterType.In;
            if (individualInteractionAddress.SystemInsertDate == null)
                param_p_SystemInsertDate.DataType = ParameterDataType.DateTimeNull;
            else
            {
                param_p_SystemInsertDate.DataType = ParameterDataType.DateTime;
                // The fixed pattern and InvariantInfo keep separators and digits independent of
                // the current culture, and the pattern keeps millisecond precision.
                param_p_SystemInsertDate.Value = (individualInteractionAddress.SystemInsertDate.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", System.Globalization.DateTimeFormatInfo.InvariantInfo));
            }
            transaction.Parameters.Add(param_p_SystemInsertDate);

            // Input Parameter:  p_Version
            TransactionParameter param_p_Version = new TransactionParameter();
            param_p_Version.Type = ParameterType.In;
            if (individualInteractionAddress.Version == null)
                param_p_Version.DataType = ParameterDataType.StringNull;
            else
            {
                param_p_Version.DataType = ParameterDataType.Integer;
                param_p_Version.Value = (individualInteractionAddress.Version.ToString());
            }
            transaction.Parameters.Add(param_p_Version);

            // Output Parameter:  return code
            TransactionParameter param_ReturnCode = new TransactionParameter();
            // The return code has no Value; it only reserves the slot the procedure fills, which
            // comes back as row 8 of the first result table.
            param_ReturnCode.Type = ParameterType.Out;
            param_ReturnCode.DataType = ParameterDataType.Integer;
            transaction.Parameters.Add(param_ReturnCode);

            // Execute the transaction and trace the results
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transaction.TransactionName, transaction.ToString());
            // Execute takes the transaction by ref and reports success as a bool; on false, the
            // reason is taken from transaction.WarningMessage below.
            if (this.TransactionClient.Execute(ref transaction))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // Row 8 must exist to read the return code; with 8 rows or fewer the result is
                // treated as a format error, not as success.
                if (transaction.ResultSet.Tables[0].Rows.Count > 8)
                {
                    // Column 2 of the row holds a data-type code; a match with IntegerNull means
                    // the procedure returned NULL, which is only traced and not checked.
                    if (Convert.ToInt64(transaction.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
                    }
                    else if (transaction.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
                    {
                        var successCode = Convert.ToInt64(transaction.ResultSet.Tables[0].Rows[8][3]);
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", successCode);
                        // The scope is reset before the check because
                        // CheckSuccessCodeAndThrowIfError may throw and skip the reset after this
                        // block.
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[8][3])");
                    }
                }
                else
                {
                    // The thrown exception carries only the generic DataFormatErrorString, while
                    // LastError keeps the detailed row-count message for callers that inspect it.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transaction.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transaction.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }

                // Runs on every non-throwing outcome; after a valid return code the scope has
                // already been reset once, and this resets it again.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
            }

            else
            {
                // On a failed Execute the scope is reset first, then the warning text is both
                // traced and stored in LastError before the generic execution-error exception is
                // thrown.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transaction.WarningMessage);
                this.TransactionClient.LastError = transaction.WarningMessage;
                throw ex;
            }
        }

        public void UpdateIndividualInteractionAddress(IndividualInteractionAddress individualInteractionAddress)
        {
            // The session trace context and the trace scope are disposed in reverse order on exit,
            // including when the call throws.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The argument is checked here, so the Impl itself performs no null check on
                    // its parameter.
                    Guard.ArgumentNotNull(individualInteractionAddress, "individualInteractionAddress");
                    UpdateIndividualInteractionAddressImpl(individualInteractionAddress);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // A bare throw rethrows the same exception with its stack trace after it has
                    // been traced.
                    throw;
                }
            }
        }

        public void UpdateIndividualInteractionAddressAsync(IndividualInteractionAddress individualInteractionAddress, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created first so the trace context below, and every later log line of
            // this task, can carry it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerUserState asyncState;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Validation runs on the caller's thread before the task is scheduled, so a
                    // null argument throws to the caller rather than reaching completedCallback.
                    Guard.ArgumentNotNull(individualInteractionAddress, "individualInteractionAddress");
                    asyncState = new AsyncTrackerUserState(individualInteractionAddress, taskId, completedCallback, userState);
                    // _AsyncTaskTracker receives the state with the two steps,
                    // UpdateIndividualInteractionAddressAsyncPerformTask to do the work and
                    // UpdateIndividualInteractionAddressAsyncCompleted to report it.
                    _AsyncTaskTracker.PerformTask(asyncState, UpdateIndividualInteractionAddressAsyncPerformTask, UpdateIndividualInteractionAddressAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        private void UpdateIndividualInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            // The session and task-id trace contexts are set again here, so log lines from the
            // task keep the same ids as the call that started it.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Failures are traced and rethrown out of this step; the completed step builds
                    // its event arguments from asyncState.Exception and Cancelled.
                    UpdateIndividualInteractionAddressImpl(asyncState._IndividualInteractionAddress);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        private void UpdateIndividualInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The caller's userState is passed back unchanged in the event arguments so the
                // callback can match the result to its request.
                AsyncCompletedEventArgs eventArgs =
                    new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback is raised through EventHelper.SafeRaise with the Tracker trace
                // topic rather than being invoked directly, and the tracker itself is passed as
                // the event sender.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
            }
        }

    }
}
