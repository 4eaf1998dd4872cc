/*
 * Sends updates for a tracker user's application incident id and for an individual address to the
 * server as stored-procedure transactions, and holds the worker and completion handlers for an
 * asynchronous annotation update. Each public method opens session trace contexts, checks its
 * arguments and calls a private Impl method directly; each Async variant creates a task id, packs
 * its arguments into an AsyncTrackerUserState and hands that state to _AsyncTaskTracker together
 * with a worker method and a completion method. The worker calls the same Impl method as the
 * synchronous path, and the completion method raises the caller's callback from the state. Each
 * Impl method builds a TransactionData with its parameters in a fixed order, fills fallback values
 * into the shared TransactionClient.TransactionSettingsTransactionScope, executes the transaction
 * and resets that scope. On failure, each Impl method records detail in
 * TransactionClient.LastError and throws an IceLibException.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Data.TransactionBuilder;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        /// <summary>
        /// Worker for the asynchronous annotation update: it runs under the session, task-id and
        /// tracker trace scopes so that trace lines from UpdateAnnotationImpl are tagged with this
        /// task, and it passes on the annotation held in the state object.
        /// </summary>
        private void UpdateAnnotationAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Perform the operation (at some later time).
                    UpdateAnnotationImpl(asyncState._Annotation);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    // The bare throw keeps the original stack trace after tracing, so the failure
                    // is not swallowed here.
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion handler: it does no work of its own and only turns the state's Exception,
        /// Cancelled and UserState into AsyncCompletedEventArgs for the caller's callback.
        /// </summary>
        private void UpdateAnnotationAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The operation is finished, invoke the callback.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }


        /// <summary>
        /// Builds and runs the UpdateAppIncidentID transaction with two string input parameters, id
        /// first and applicationIncidentId second; parameters are added by position with no names,
        /// so this order must match what the procedure expects.
        /// </summary>
        private void UpdateApplicationIncidentIdImpl(string id, string applicationIncidentId)
        {
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData transactionData = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData();

            transactionData.ProcedureName = "UpdateAppIncidentID";
            transactionData.TransactionName = "spintx_update_AppIncidentID";

            // Each setting is changed only while it still equals its default, so a value a caller
            // placed on the shared scope before this call wins over these fallbacks.
            if(TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if(TransactionClient.TransactionSettingsTransactionScope.ReadOnly == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }
            if(TransactionClient.TransactionSettingsTransactionScope.RowLimit == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.RowLimit)
            {
                // RowLimit 0 and RequestType Requires are applied here but not in
                // UpdateIndividualAddressImpl, which leaves those two settings at whatever the
                // scope holds.
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }
            if(TransactionClient.TransactionSettingsTransactionScope.RequestType == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = PELMEDEX.IceLib.Data.TransactionBuilder.TransactionRequestType.Requires;
            }

            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param1 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param1.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            // A null leaves Value unset but keeps the String type, unlike the address parameters,
            // which switch to a Null data type; both public entry points reject null before
            // reaching this point.
            if(id != null)
            {
                param1.Value = id.ToString();
            }
            param1.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;

            transactionData.Parameters.Add(param1);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param2 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param2.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(applicationIncidentId != null)
            {
                param2.Value = applicationIncidentId.ToString();
            }
            param2.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;

            transactionData.Parameters.Add(param2);

            // The full transaction data, parameter values included, is written at verbose level
            // before execution.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            
            // Execute takes the data by ref, and its result decides the path; the scope is reset
            // on both branches so this call's fallback settings do not carry into the next
            // transaction.
            if(TransactionClient.Execute(ref transactionData))
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The thrown exception carries the client's generic execution-error text, while
                // the server's warning message goes to the trace and to
                // TransactionClient.LastError.
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);

                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw iceLibException;
            }
        }


	    /// <summary>
	    /// Synchronous entry point: the guards sit inside the try, so a null argument is traced by
	    /// the exception handler and rethrown just like a transaction failure.
	    /// </summary>
	    public void UpdateApplicationIncidentId(string id, string applicationIncidentId)
	    {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(id, "id");
Guard.ArgumentNotNull(applicationIncidentId, "applicationIncidentId");

                    UpdateApplicationIncidentIdImpl(id, applicationIncidentId);
				}
	            catch (Exception ex)
	            {
	                TraceTopics.Tracker.exception(ex);
	                throw;
	            }
			}
		}

        /// <summary>
        /// The task id is created before the trace contexts open, so the Invoked line and any guard
        /// failure are already tagged with it.
        /// </summary>
        public void UpdateApplicationIncidentIdAsync(string id, string applicationIncidentId, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Arguments are checked here, before the task is handed over, so a null throws
                    // straight from this call rather than being reported through
                    // completedCallback.
                    Guard.ArgumentNotNull(id, "id");
Guard.ArgumentNotNull(applicationIncidentId, "applicationIncidentId");

                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(id, applicationIncidentId, taskId, completedCallback, userState);
			        // The tracker receives the state together with the worker, which runs
			        // UpdateApplicationIncidentIdImpl, and the completion method, which raises
			        // completedCallback.
			        _AsyncTaskTracker.PerformTask(asyncState, UpdateApplicationIncidentIdAsyncPerformTask, UpdateApplicationIncidentIdAsyncCompleted);
				}
	            catch (Exception ex)
	            {
	                TraceTopics.Tracker.exception(ex);
	                throw;
	            }
            }
		}


        private void UpdateApplicationIncidentIdAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Perform the operation (at some later time).
                    UpdateApplicationIncidentIdImpl(asyncState._StringValue, asyncState._StringValue2);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void UpdateApplicationIncidentIdAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The operation is finished, invoke the callback.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Builds the UpdateIndivAddress transaction with eleven input parameters taken from the
        /// address and one integer output parameter, runs it, then reads the output back from the
        /// result set and checks it as a success code.
        /// </summary>
        private void UpdateIndividualAddressImpl(IndividualAddress individualAddress)
        {
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData transactionData = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData();

            transactionData.ProcedureName = "UpdateIndivAddress";
            transactionData.TransactionName = "spintx_update_IndivAddress";

            // Only Provider and ReadOnly get fallbacks here, and again only when they are still at
            // their defaults.
            if(TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if(TransactionClient.TransactionSettingsTransactionScope.ReadOnly == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param1 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param1.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            // Every nullable field follows one rule: null selects the matching Null data type and
            // leaves Value unset; otherwise the plain type is chosen and the value is sent as
            // text. For example, an AddressInstanceId of 42 becomes Integer with Value "42".
            if(individualAddress.AddressInstanceId == null)
            {
                param1.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.IntegerNull;
            }
            else
            {
                param1.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
                param1.Value = individualAddress.AddressInstanceId.ToString();
            }

            transactionData.Parameters.Add(param1);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param2 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param2.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.AddressTypeId == null)
            {
                param2.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.IntegerNull;
            }
            else
            {
                param2.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
                param2.Value = individualAddress.AddressTypeId.ToString();
            }

            transactionData.Parameters.Add(param2);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param3 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param3.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            // The parameters must stay in this order, because the output is later located by row
            // position in the result set.
            if(individualAddress.IndividualId == null)
            {
                param3.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
            }
            else
            {
                param3.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
                param3.Value = individualAddress.IndividualId.ToString();
            }

            transactionData.Parameters.Add(param3);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param4 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param4.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.StreetAddress == null)
            {
                param4.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
            }
            else
            {
                param4.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
                param4.Value = individualAddress.StreetAddress.ToString();
            }

            transactionData.Parameters.Add(param4);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param5 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param5.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.City == null)
            {
                param5.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
            }
            else
            {
                param5.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
                param5.Value = individualAddress.City.ToString();
            }

            transactionData.Parameters.Add(param5);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param6 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param6.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.State == null)
            {
                param6.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
            }
            else
            {
                param6.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
                param6.Value = individualAddress.State.ToString();
            }

            transactionData.Parameters.Add(param6);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param7 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param7.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.Zip == null)
            {
                param7.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
            }
            else
            {
                param7.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
                param7.Value = individualAddress.Zip.ToString();
            }

            transactionData.Parameters.Add(param7);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param8 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param8.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.Country == null)
            {
                param8.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
            }
            else
            {
                param8.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
                param8.Value = individualAddress.Country.ToString();
            }

            transactionData.Parameters.Add(param8);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param9 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param9.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.IsDefault == null)
            {
                param9.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.BooleanNull;
            }
            else
            {
                param9.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Boolean;
                // For a set IsDefault, the boolean's ToString gives "True" or "False" as the
                // transmitted text.
                param9.Value = individualAddress.IsDefault.ToString();
            }

            transactionData.Parameters.Add(param9);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param10 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param10.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.SystemInsertDate == null)
            {
                param10.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.DateTimeNull;
            }
            else
            {
                param10.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.DateTime;
                // Dates are formatted with the invariant culture as a four-digit year, month and
                // day joined by hyphens, then 24-hour time with milliseconds, so the text does not
                // depend on the session or thread culture; the backslashes keep the separators
                // literal.
                param10.Value = individualAddress.SystemInsertDate.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", DateTimeFormatInfo.InvariantInfo);
            }

            transactionData.Parameters.Add(param10);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param11 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            param11.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;
            if(individualAddress.Version == null)
            {
                param11.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.IntegerNull;
            }
            else
            {
                param11.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
                param11.Value = individualAddress.Version.ToString();
            }

            transactionData.Parameters.Add(param11);
            // Populate Parameter
            PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter param12 = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();

            // The twelfth parameter is output-only and has no value; it is the one read back below
            // at row index 11.
            param12.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
            param12.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;

            transactionData.Parameters.Add(param12);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            
            if(TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                // The result set is read as one row per parameter, so the output in twelfth
                // position sits at row index 11 and needs more than 11 rows; with 11 rows, for
                // example, the else branch throws a data-format error.
                if(transactionData.ResultSet.Tables[0].Rows.Count > 11)
                {
                    // Column 2 holds the row's data type as a number and is compared here with the
                    // IntegerNull code; a null output is only traced, and the update finishes
                    // without a success check.
                    if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL");
                    }
                    else if(transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0)
                    {
                        long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][3]);
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", successCode);
                        // The scope is reset before the check so that it is cleared even if
                        // CheckSuccessCodeAndThrowIfError throws; if the check returns, the reset
                        // after this block runs a second time.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        // The session's culture is passed along with the code, and the check
                        // decides whether the code means failure.
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[11][3])");;
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError gets the detailed row-count message, for example ending "Row count
                    // is 11.", while the exception itself carries only DataFormatErrorString.
                    TransactionClient.LastError = "Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // This reset is reached after the null and empty cases and after a success check
                // that did not throw.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // Execution failure is handled the same way as in UpdateApplicationIncidentIdImpl:
                // reset the scope, trace the warning, store it in LastError and throw the generic
                // execution error.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);

                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw iceLibException;
            }
        }


	    /// <summary>
	    /// Synchronous entry point: only the address object itself is guarded, and its fields may
	    /// each be null, in which case they are sent as typed nulls.
	    /// </summary>
	    public void UpdateIndividualAddress(PELMEDEX.IceLib.Tracker.IndividualAddress individualAddress)
	    {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(individualAddress, "individualAddress");

                    UpdateIndividualAddressImpl(individualAddress);
				}
	            catch (Exception ex)
	            {
	                TraceTopics.Tracker.exception(ex);
	                throw;
	            }
			}
		}

        /// <summary>
        /// Mirrors UpdateApplicationIncidentIdAsync, except that the state constructor receives the
        /// address object instead of two strings.
        /// </summary>
        public void UpdateIndividualAddressAsync(PELMEDEX.IceLib.Tracker.IndividualAddress individualAddress, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(individualAddress, "individualAddress");

                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(individualAddress, taskId, completedCallback, userState);
			        _AsyncTaskTracker.PerformTask(asyncState, UpdateIndividualAddressAsyncPerformTask, UpdateIndividualAddressAsyncCompleted);
				}
	            catch (Exception ex)
	            {
	                TraceTopics.Tracker.exception(ex);
	                throw;
	            }
            }
		}


        /// <summary>
        /// Worker for UpdateIndividualAddressAsync: it runs the same Impl as the synchronous path
        /// with the address taken from the state, under the task's trace scopes.
        /// </summary>
        private void UpdateIndividualAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Perform the operation (at some later time).
                    UpdateIndividualAddressImpl(asyncState._IndividualAddress);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    // Rethrown after tracing with the original stack trace, so the failure is not
                    // swallowed here.
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completion args from the state and raises the caller's callback through
        /// EventHelper.SafeRaise under the task's trace context.
        /// </summary>
        private void UpdateIndividualAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The operation is finished, invoke the callback.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
    }
}
