/*
 * Sends updates for two kinds of records, tracker attribute types and interaction address
 * subtypes, to stored procedures through TransactionClient, each as an ordered list of typed input
 * parameters followed by one integer output success code. For each record kind, a public
 * synchronous method checks the argument and calls a private Impl method. A public Async method
 * instead packs the argument into an AsyncTrackerAdminState and hands a perform delegate and a
 * completion delegate to _AsyncTaskTracker; the perform delegate calls the same Impl, and the
 * completion delegate raises the caller's callback. Both Impl methods read the success code from a
 * fixed row of the first result table, positioned by parameter order, and pass it to
 * CheckSuccessCodeAndThrowIfError. They share
 * TransactionClient.TransactionSettingsTransactionScope, which they reset before returning
 * normally or throwing their own exceptions, and TransactionClient.LastError, which they fill with
 * failure detail before throwing.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Data.TransactionBuilder;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerAdmin
    {
        /// <summary>
        /// Builds parameters for UpdateAttributeType in a fixed order: Id, Name, LegalValues,
        /// ShowIfEmpty, AppliesTo, AdminEditable, Version, then the success code. The success
        /// code's position 7 in that list is the row index read back from the result set, so
        /// adding, removing or reordering a parameter means changing every 7 below. Throws
        /// IceLibException when execution fails or the result has too few rows.
        /// </summary>
        private void UpdateTrackerAttributeTypeImpl(TrackerAttributeType trackerAttributeType)
        {
            TransactionData transactionData = new TransactionData();

            transactionData.ProcedureName = "UpdateAttributeType";
            transactionData.TransactionName = "spintx_update_AttributeType";

            TransactionParameter tpTransactionId = new TransactionParameter();

            tpTransactionId.Type = ParameterType.In;
            // A missing Id is sent as IntegerNull with no Value; a present one is sent as its
            // decimal text, so Id 42 becomes "42".
            if (!trackerAttributeType.Id.HasValue)
            {
                tpTransactionId.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                tpTransactionId.DataType = ParameterDataType.Integer;
                tpTransactionId.Value = trackerAttributeType.Id.ToString();
            }
            transactionData.Parameters.Add(tpTransactionId);

            TransactionParameter tpName = new TransactionParameter();

            tpName.Type = ParameterType.In;
            if (trackerAttributeType.Name == null)
            {
                tpName.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tpName.DataType = ParameterDataType.String;
                tpName.Value = trackerAttributeType.Name.ToString();
            }
            transactionData.Parameters.Add(tpName);

            TransactionParameter tpLegalValues = new TransactionParameter();

            tpLegalValues.Type = ParameterType.In;
            // The null test is on LegalValues, but the text sent comes from InternalLegalValues,
            // so a non-null LegalValues sends whatever InternalLegalValues returns.
            if (trackerAttributeType.LegalValues == null)
            {
                tpLegalValues.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tpLegalValues.DataType = ParameterDataType.String;
                tpLegalValues.Value = trackerAttributeType.InternalLegalValues;
            }
            transactionData.Parameters.Add(tpLegalValues);

            TransactionParameter tpShowIfEmpty = new TransactionParameter();

            tpShowIfEmpty.Type = ParameterType.In;
            if (!trackerAttributeType.ShowIfEmpty.HasValue)
            {
                tpShowIfEmpty.DataType = ParameterDataType.Boolean;
            }
            else
            {
                tpShowIfEmpty.DataType = ParameterDataType.Boolean;
                // A set ShowIfEmpty is sent as the bool's ToString text, "True" or "False".
                tpShowIfEmpty.Value = trackerAttributeType.ShowIfEmpty.ToString();
            }
            transactionData.Parameters.Add(tpShowIfEmpty);

            TransactionParameter tpAppliesToType = new TransactionParameter();

            tpAppliesToType.Type = ParameterType.In;
            if (!trackerAttributeType.AppliesTo.HasValue)
            {
                tpAppliesToType.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                tpAppliesToType.DataType = ParameterDataType.Integer;
                // The value sent is the result of ConvertToInternalAppliesTo, rendered as text,
                // not AppliesTo itself.
                tpAppliesToType.Value = ConvertToInternalAppliesTo(trackerAttributeType.AppliesTo).ToString();
            }
            transactionData.Parameters.Add(tpAppliesToType);

            TransactionParameter tpAdminEditable = new TransactionParameter();

            tpAdminEditable.Type = ParameterType.In;
            if (!trackerAttributeType.AdminEditable.HasValue)
            {
                tpAdminEditable.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                tpAdminEditable.DataType = ParameterDataType.Integer;
                tpAdminEditable.Value = trackerAttributeType.AdminEditable.ToString();
            }
            transactionData.Parameters.Add(tpAdminEditable);

            TransactionParameter tpVersion = new TransactionParameter();

            tpVersion.Type = ParameterType.In;
            if (!trackerAttributeType.Version.HasValue)
            {
                tpVersion.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                tpVersion.DataType = ParameterDataType.Integer;
                tpVersion.Value = trackerAttributeType.Version.ToString();
            }
            transactionData.Parameters.Add(tpVersion);

            // The output parameter carries no Value; its returned value is read from the result
            // set below, not from this object.
            TransactionParameter successCode = new TransactionParameter();

            successCode.Type = ParameterType.Out;
            successCode.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(successCode);

            // Logs the full parameter list at verbose level before execution, so a failed run can
            // be matched to the values it sent.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute takes transactionData by ref, and everything afterwards reads ResultSet and
            // WarningMessage from the variable as it stands after the call.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // The result table is read as one row per parameter, so row 7 is the success-code
                // row; with 7 or fewer rows the else branch treats the result as malformed instead
                // of indexing past the end.
                if(transactionData.ResultSet.Tables[0].Rows.Count > 7)
                {
                    // Column 2 of the row is compared with the IntegerNull data-type code; when it
                    // matches, the success code is treated as NULL and only logged, and no success
                    // check runs.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
                    }
                    else
                    {
                        // An empty value in column 3 is also only logged; only non-empty text is
                        // converted to Int64 and checked.
                        if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
                        {
                            Int64 tmpSuccessCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][3]);
                            TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", tmpSuccessCode);
                            // The scope is reset before CheckSuccessCodeAndThrowIfError because an
                            // exception from that call would skip the reset at the end of this
                            // branch.
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, tmpSuccessCode);
                        }
                        else
                        {
                            TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[7][3])");
                        }
                    }
                }
                else
                {
                    // There was a problem with the result set format.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    // The exception carries only the generic DataFormatErrorString; the row-count
                    // detail goes to the trace and to TransactionClient.LastError, where a caller
                    // can read it after catching.
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // Reached on every non-throwing path through this branch, including the one that
                // already reset before the success check, so the scope is reset twice there.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // Resets before the exception is built and thrown, so settings on the shared scope
                // do not carry over to the next transaction after a failed execution.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // There was an error executing the transaction.
                IceLibException iceLibEx = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                // The server's WarningMessage is kept in LastError, since the thrown exception's
                // message is only the generic TransactionExecutionErrorString.
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibEx;
            }
        }

        /// <summary>
        /// Updates a Tracker Attribute Type item.
        /// </summary>
        /// <param name="trackerAttributeType">The Tracker Attribute Type that contains the updated data.</param>
        public void UpdateTrackerAttributeType(TrackerAttributeType trackerAttributeType)
        {
            // The session-id trace context and the Tracker scope stay open for the whole call, so
            // the argument check, the transaction and any logged exception are traced under this
            // session.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null argument fails inside the try, so it is logged by the catch like any
                    // transaction error before propagating.
                    Guard.ArgumentNotNull(trackerAttributeType, "trackerAttributeType");

                    UpdateTrackerAttributeTypeImpl(trackerAttributeType);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    // The bare throw rethrows the original exception with its stack trace after it
                    // has been logged.
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously updates a Tracker Attribute Type item.
        /// </summary>
        /// <param name="trackerAttributeType">The Tracker Attribute Type that contains the updated data.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        public void UpdateTrackerAttributeTypeAsync(TrackerAttributeType trackerAttributeType, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before any trace context, so it can tag this method's trace
            // lines and be stored in the state for the perform and completion delegates.
            var taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The null check runs before PerformTask, so a null argument throws to this
                    // caller and no task is started or callback raised.
                    Guard.ArgumentNotNull(trackerAttributeType, "trackerAttributeType");

                    // The state carries the record, task id, callback and user state; the perform
                    // and completion delegates read them back from it.
                    var asyncState = new AsyncTrackerAdminState(trackerAttributeType, taskId, completedCallback, userState);
                    // PerformTask receives the work delegate and the completion delegate; when and
                    // on which thread they run is decided by _AsyncTaskTracker.
                    _AsyncTaskTracker.PerformTask(asyncState, UpdateTrackerAttributeTypeAsyncPerformTask, UpdateTrackerAttributeTypeAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the same Impl as the synchronous method, re-creating the session and task-id trace
        /// contexts so its trace output is tagged with the task id made in
        /// UpdateTrackerAttributeTypeAsync.
        /// </summary>
        private void UpdateTrackerAttributeTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Reads the attribute type back from _TrackerAttributeType of the state built
                    // in UpdateTrackerAttributeTypeAsync.
                    UpdateTrackerAttributeTypeImpl(asyncState._TrackerAttributeType);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    // Rethrows to _AsyncTaskTracker after logging; no callback is raised from
                    // here.
                    throw;
                }
            }
        }

        /// <summary>
        /// Turns the state's Exception, Cancelled and UserState into AsyncCompletedEventArgs and
        /// raises the caller's callback with this TrackerAdmin as sender, through
        /// EventHelper.SafeRaise with the Tracker trace topic.
        /// </summary>
        private void UpdateTrackerAttributeTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Follows the same flow as the attribute-type update, but for UpdateConnectionSubType. Its
        /// parameters are Id, Name, InsertionOrder, AdminEditable, Version and the success code, so
        /// the success code sits at row index 5. Before building parameters, it fills transaction
        /// settings on the shared scope.
        /// </summary>
        private void UpdateInteractionAddressSubtypeImpl(InteractionAddressSubtype interactionAddressSubtype)
        {
            TransactionData transactionData = new TransactionData();

            transactionData.ProcedureName = "UpdateConnectionSubType";
            transactionData.TransactionName = "spintx_update_ConnSubType";
            // Each setting is overwritten only while it still equals its
            // TransactionSettingDefaults value, so a caller that set, say, ReadOnly on the scope
            // beforehand keeps that value; a RowLimit still at its default, for example, becomes
            // 0.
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
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            TransactionParameter tpTransactionId = new TransactionParameter();

            tpTransactionId.Type = ParameterType.In;
            if (!interactionAddressSubtype.Id.HasValue)
            {
                tpTransactionId.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                tpTransactionId.DataType = ParameterDataType.Integer;
                tpTransactionId.Value = interactionAddressSubtype.Id.ToString();
            }
            transactionData.Parameters.Add(tpTransactionId);

            TransactionParameter tpName = new TransactionParameter();

            tpName.Type = ParameterType.In;
            if (interactionAddressSubtype.Name == null)
            {
                tpName.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tpName.DataType = ParameterDataType.String;
                tpName.Value = interactionAddressSubtype.Name.ToString();
            }
            transactionData.Parameters.Add(tpName);

            TransactionParameter tpInsertionOrder = new TransactionParameter();

            tpInsertionOrder.Type = ParameterType.In;
            // A missing InsertionOrder goes as IntegerNull with no Value; a set one goes as its
            // decimal text.
            if (!interactionAddressSubtype.InsertionOrder.HasValue)
            {
                tpInsertionOrder.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                tpInsertionOrder.DataType = ParameterDataType.Integer;
                tpInsertionOrder.Value = interactionAddressSubtype.InsertionOrder.ToString();
            }
            transactionData.Parameters.Add(tpInsertionOrder);

            TransactionParameter tpAdminEditable = new TransactionParameter();

            tpAdminEditable.Type = ParameterType.In;
            if (!interactionAddressSubtype.AdminEditable.HasValue)
            {
                tpAdminEditable.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                tpAdminEditable.DataType = ParameterDataType.Integer;
                tpAdminEditable.Value = interactionAddressSubtype.AdminEditable.ToString();
            }
            transactionData.Parameters.Add(tpAdminEditable);

            TransactionParameter tpVersion = new TransactionParameter();

            tpVersion.Type = ParameterType.In;
            if (!interactionAddressSubtype.Version.HasValue)
            {
                tpVersion.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                tpVersion.DataType = ParameterDataType.Integer;
                tpVersion.Value = interactionAddressSubtype.Version.ToString();
            }
            transactionData.Parameters.Add(tpVersion);

            // Sixth parameter, index 5, matching the row read back below.
            TransactionParameter successCode = new TransactionParameter();
            successCode.Type = ParameterType.Out;
            successCode.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(successCode);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute runs with whatever scope settings were filled in above, and the reset calls
            // below return the scope to its defaults afterwards.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // With 5 or fewer rows there is no success-code row, and the result is reported as
                // a data-format error.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                { 
                    // As in the attribute-type update, an IntegerNull type code in column 2 means
                    // the success code is only logged as NULL and not checked.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else
                    {
                        if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                        {
                            Int64 tmpSuccessCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
                            TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", tmpSuccessCode);
                            // Reset before the success check, because an exception from the check
                            // would skip the final reset of this branch.
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, tmpSuccessCode);
                        }
                        else
                        {
                            TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[5][3])");
                        }
                    }
                }
                else
                {
                    // There was a problem with the result set format.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // Covers the NULL and empty success-code paths, which did not reset earlier, and
                // resets a second time after a passing check.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // Resets before throwing so the Provider, ReadOnly, RowLimit and RequestType
                // values filled in above do not carry over to the next transaction.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // There was an error executing the transaction.
                IceLibException iceLibEx = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                // The server's WarningMessage is kept in LastError, while the thrown exception
                // carries only TransactionExecutionErrorString.
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibEx;
            }
        }

        /// <summary>
        /// Updates a Tracker Address Subtype item.
        /// </summary>
        /// <param name="interactionAddressSubtype">The Tracker Address Subtype item that contains the updated data.</param>
        public void UpdateInteractionAddressSubtype(InteractionAddressSubtype interactionAddressSubtype)
        {
            // The session-id trace context and Tracker scope wrap the argument check and the
            // transaction, so both are traced under this session.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null argument fails inside the try, so it is logged by the catch before
                    // propagating.
                    Guard.ArgumentNotNull(interactionAddressSubtype, "interactionAddressSubtype");

                    UpdateInteractionAddressSubtypeImpl(interactionAddressSubtype);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously updates a Tracker Address Subtype item.
        /// </summary>
        /// <param name="interactionAddressSubtype">The Tracker Address Subtype item that contains the updated data.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        public void UpdateInteractionAddressSubtypeAsync(InteractionAddressSubtype interactionAddressSubtype, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is made first so it can tag this method's trace lines and travel in the
            // state to both delegates.
            var taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The null check runs before PerformTask, so a null argument throws to this
                    // caller and no task or callback follows.
                    Guard.ArgumentNotNull(interactionAddressSubtype, "interactionAddressSubtype");

                    // Uses the AsyncTrackerAdminState constructor that takes an
                    // InteractionAddressSubtype; the perform delegate reads it back from
                    // _InteractionAddressSubtype.
                    var asyncState = new AsyncTrackerAdminState(interactionAddressSubtype, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, UpdateInteractionAddressSubtypeAsyncPerformTask, UpdateInteractionAddressSubtypeAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs UpdateInteractionAddressSubtypeImpl without a null check, since the check already
        /// ran in UpdateInteractionAddressSubtypeAsync, and re-creates the session and task-id
        /// trace contexts for its trace output.
        /// </summary>
        private void UpdateInteractionAddressSubtypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    UpdateInteractionAddressSubtypeImpl(asyncState._InteractionAddressSubtype);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    // Rethrows to _AsyncTaskTracker after logging; no callback is raised from
                    // here.
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds AsyncCompletedEventArgs from the state's Exception, Cancelled and UserState and
        /// raises the caller's callback through EventHelper.SafeRaise, with this TrackerAdmin as
        /// sender.
        /// </summary>
        private void UpdateInteractionAddressSubtypeAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
    }
}
