/*
 * Sends a Location's fields to a database update transaction, synchronously or through the async
 * task tracker, and wraps each entry point in trace scopes tagged with the session and, for async
 * work, a task id. UpdateLocation and the async pair both end in UpdateLocationImpl. That method
 * fills a TransactionData with thirteen inputs and one integer output, sets the shared transaction
 * scope, and executes it. It then reads the output row's success code and resets the scope before
 * returning or throwing. Async callers get an AsyncCompletedEventArgs built from the state object
 * once the tracker runs the completion method.
 */
#region Using Directives
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Globalization;
using System.Security.Permissions;

using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;

#endregion

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        #region UpdateLocation
        /// <summary>
        /// Worker the async tracker runs for an interaction-address update; it re-enters the
        /// session and task-id trace contexts because it may run apart from the caller's scope,
        /// then hands the state's stored address to the implementation.
        /// </summary>
        private void UpdateLocationInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // Any failure from the implementation is traced under this task's context
                        // before it propagates back to the tracker.
                        UpdateLocationInteractionAddressImpl(asyncState._LocationInteractionAddress);
                    }
                    catch (Exception error)
                    {
                        TraceTopics.Tracker.exception(error);
                        // A bare throw keeps the original stack trace, so the tracker sees the
                        // real failure, not one raised here.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Completion step for the interaction-address update, run by the tracker after the worker
        /// finishes.
        /// </summary>
        private void UpdateLocationInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The state's exception, cancel flag and user state are copied into standard event
                // args, so the caller gets back the same userState object it passed in.
                var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Builds and runs the update transaction for one Location; returns normally only when
        /// execution succeeded and the success code did not lead to an exception.
        /// </summary>
        private void UpdateLocationImpl(Location location)
        {
            // A fresh TransactionData per call, so parameters from earlier calls never carry over.
            TransactionData transactionData = new TransactionData();

            // Both names go on the transaction data; the transaction name is the one written to
            // the verbose trace before execution.
            transactionData.ProcedureName = "UpdateLocation";
            transactionData.TransactionName = "spintx_update_Location";
            // The provider and read-only flag are changed only while they still equal the
            // defaults, so a value a caller set on the shared scope beforehand is kept for this
            // call; every path that reaches Execute resets them afterwards.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            // Forced to writable only when still at the default, since this transaction changes
            // data.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;

            // Set input parameters
            TransactionParameter transactionParameter = new TransactionParameter();
            // Each input follows one pattern: a null field is sent as the matching Null data type
            // with no value, otherwise as the plain type with the value's ToString form.
            transactionParameter.Type = ParameterType.In;
            if (location.LocationId == null)
                transactionParameter.DataType = ParameterDataType.StringNull;
            else
            {
                // The value is carried as text even for boolean, integer and date fields; the data
                // type tells the provider how to read it.
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = location.LocationId.ToString();
            }
            // Parameters are positional, so the order of these Add calls must match the
            // procedure's argument order and must not be rearranged.
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.OrganizationId == null)
                transactionParameter.DataType = ParameterDataType.StringNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = location.OrganizationId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.Name == null)
                transactionParameter.DataType = ParameterDataType.StringNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = location.Name.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            // Booleans use BooleanNull rather than StringNull, so a missing flag stays typed as
            // boolean.
            if (location.IsActive == null)
                transactionParameter.DataType = ParameterDataType.BooleanNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.Boolean;
                transactionParameter.Value = location.IsActive.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.IsPrivate == null)
                transactionParameter.DataType = ParameterDataType.BooleanNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.Boolean;
                transactionParameter.Value = location.IsPrivate.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.OwnerId == null)
                transactionParameter.DataType = ParameterDataType.StringNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = location.OwnerId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.ExternalId == null)
                transactionParameter.DataType = ParameterDataType.StringNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = location.ExternalId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.ExternalSource == null)
                transactionParameter.DataType = ParameterDataType.StringNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = location.ExternalSource.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            // SiteId is the first integer input; like Version, it is sent as Integer or
            // IntegerNull.
            if (location.SiteId == null)
                transactionParameter.DataType = ParameterDataType.IntegerNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.Integer;
                transactionParameter.Value = location.SiteId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.ApplicationLocationId == null)
                transactionParameter.DataType = ParameterDataType.StringNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = location.ApplicationLocationId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.UnknownIndividualId == null)
                transactionParameter.DataType = ParameterDataType.StringNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = location.UnknownIndividualId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.ModifyDateTime == null)
                transactionParameter.DataType = ParameterDataType.DateTimeNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.DateTime;
                // Escaped separators and the invariant culture keep the text as year-month-day
                // with 24-hour time and milliseconds, whatever the session culture is.
                transactionParameter.Value = location.ModifyDateTime.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", DateTimeFormatInfo.InvariantInfo);
            }
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (location.Version == null)
                transactionParameter.DataType = ParameterDataType.IntegerNull;
            else
            {
                transactionParameter.DataType = ParameterDataType.Integer;
                transactionParameter.Value = location.Version.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            // Set output parameter
            transactionParameter = new TransactionParameter();
            // Thirteen inputs come before this output, so it is the fourteenth parameter added,
            // which lines up with row index 13 read after execution.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter);

            // Execute the transaction
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by ref, so the result set and warning message read below come
            // from the object it leaves behind.
            if (TransactionClient.Execute(ref transactionData))
            {
                //If transaction successful, check for errors and respond if encountered
                TraceTopics.Tracker.note("Output parameters: ");

                // Fewer than fourteen rows means the output row is absent, which is treated as a
                // format error in the else branch.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 13)	// Make sure the output parameter row was returned
                {
                    // Column 2 of the output row is compared with the IntegerNull data type; a
                    // match means the procedure returned no code, which is only traced.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)ParameterDataType.IntegerNull)		// check to see if the success code is 1 (null) - this means a valid code will never be 1.
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
                    else
                    {
                        // An empty value in column 3 is traced as "no value" and, like the null
                        // case, falls through to the reset and return below.
                        if (transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0)	//  get the number
                        {
                            // Reset happens before the check because the check may throw, and
                            // nothing after it would then run.
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            Int64 successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][3]);
                            TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", successCode);
                            // Any code judged an error here throws; the scope is reset before
                            // the exception leaves so the next call gets the defaults.
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                        }
                        else
                        {
                            // Returning no success code is not treated as an error; the call still
                            // completes normally.
                            TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[13][3])");
                        }
                    }

                }
                else
                {
                    // The scope is reset before throwing so the next transaction on this client
                    // starts from defaults.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError keeps the detailed row-count text, while the exception carries
                    // only the client's generic data-format message.
                    TransactionClient.LastError = "Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + Convert.ToString(transactionData.ResultSet.Tables[0].Rows.Count) + ".";
                    // Callers see IceLibException for a malformed result, separate from the
                    // execution-failure case below.
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Reset the TransactionScope to the default settings
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // Reached after a null, empty or accepted success code; the scope has been reset
                // on every one of these paths.
                return;
            }
            else
            {
                // Reset the TransactionScope to the default settings
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // Execution failure: the exception is created with the generic message, and the
                // provider's warning goes to the trace and to LastError.
                IceLibException ilEx = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw ilEx;
            }
        }

        /// <summary>
        /// Executes a stored procedure to update Location attributes.
        /// </summary>
        /// <param name="location"><see href="PELMEDEX.IceLib.Tracker.Location">Location</see> whose attributes are to be updated with new values.</param>
        /// <returns>None</returns>
        public void UpdateLocation(Location location)
        {
            // The public entry point opens the session context and a tracing scope so the status
            // and any exception entries fall under this call.
            using (TraceContext.SessionIdFromSession(this._Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The null check sits inside the try, so a rejected argument is traced like
                    // any other failure and then rethrown.
                    Guard.ArgumentNotNull(location, nameof(location));

                    UpdateLocationImpl(location);
                }
                catch (Exception error)
                {
                    TraceTopics.Tracker.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous operation to update Location attributes.
        /// </summary>
        /// <param name="location">Location whose attributes are to be updated with new values. Each new attribute value must be passed in as a property.</param>
        /// <param name="completedCallback">Delegate to be called when the asynchronous operation is complete.</param>
        /// <param name="userState">Client-specified data to be returned with the 'completed' event.</param>
        public void UpdateLocationAsync(Location location, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace context so every entry for this request,
            // including the worker's and completion's, carries the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(this._Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(location, nameof(location));

                    // The state bundles the location, task id, callback and user state; the worker
                    // and completion read everything they need from it.
                    var asyncState = new AsyncTrackerUserState(location, taskId, completedCallback, userState);

                    // The tracker is given the work method and the completion method as a pair;
                    // argument errors raised before this point surface to the caller
                    // synchronously.
                    _AsyncTaskTracker.PerformTask(asyncState, UpdateLocationAsyncPerformTask, UpdateLocationAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Tracker.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker for the async location update; it mirrors the synchronous path but takes the
        /// location stored in the state object.
        /// </summary>
        private void UpdateLocationAsyncPerformTask(TrackerUser.AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // Exceptions from the implementation are traced here and rethrown to the
                        // tracker.
                        this.UpdateLocationImpl(asyncState._Location);
                    }
                    catch (Exception error)
                    {
                        TraceTopics.Tracker.exception(error);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Completion for the async location update; it raises the caller's callback with this
        /// TrackerUser as sender.
        /// </summary>
        private void UpdateLocationAsyncCompleted(TrackerUser.AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Cancelled and Exception come from the state as the tracker left it, so the
                // callback can tell success, failure and cancellation apart.
                var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs, TraceTopics.Tracker);
            }
        }
        #endregion
    }
}
