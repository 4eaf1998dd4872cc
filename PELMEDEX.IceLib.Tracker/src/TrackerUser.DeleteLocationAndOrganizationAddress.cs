/*
 * Deletes a location interaction address association, a location, or an organization address by
 * running a transaction through TransactionClient, each in a synchronous and a callback-based
 * form. Each synchronous public method sets up session tracing and calls a private Impl method.
 * Each Async method creates a task id, packs its arguments into an AsyncTrackerUserState, and
 * hands a perform method and a completed method to _AsyncTaskTracker. Every Impl method fills a
 * TransactionData with parameters ending in one output parameter and adjusts the shared
 * TransactionClient.TransactionSettingsTransactionScope. It then executes the transaction, reads
 * the output value from the first result table, and passes it to CheckSuccessCodeAndThrowIfError.
 * Because the scope lives on TransactionClient, each Impl resets it before each of its own throws
 * and before returning.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Tracker;

namespace PELMEDEX.IceLib.Tracker {
	public partial class TrackerUser
	{
		#region Public Methods


        #region LocationInteractionAddress
        /// <summary>
        /// Deletes selected location interaction address association.
        /// </summary>
        /// <param name="id">An ID of the location interaction address association.</param>
        private void DeleteLocationInteractionAddressImpl(Int64 id)
        {
            // The request is built as a TransactionData and is only sent by
            // TransactionClient.Execute further down; everything up to that call just fills it in.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteLocConnection";
            transactionData.TransactionName = "spintx_delete_LocConnection";

            // Scope settings are overridden only while they still hold their defaults, so a value
            // a caller already placed on the shared scope is kept. For example, a Provider left at
            // the default is replaced with the provider string below, but any other Provider is
            // sent unchanged.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            } // end if


            // The delete writes data, so a ReadOnly still at its default is forced to false; a
            // non-default value set earlier is left as it is.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
              TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            } // end if

            // Parameter order matters: the output parameter is added second, and the result
            // reading below expects its value in row 1 of the first result table, matching its
            // index in Parameters.
            TransactionParameter param1 = new TransactionParameter();
            param1.Type = ParameterType.In;
            // The Int64 id is sent as its decimal text with an Integer data type, so 42 becomes
            // "42".
            param1.Value = id.ToString();
            param1.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(param1);


            // No Value is set on the output parameter; only its direction and type are declared,
            // and the returned value is read from the result set instead.
            TransactionParameter param2 = new TransactionParameter();
            param2.Type = ParameterType.Out;
            param2.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(param2);

            // The whole TransactionData, including parameter values, is written to the verbose
            // trace before execution.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute takes the data by ref; a false result is handled as an execution error in
            // the else branch, and a true result leads to reading transactionData.ResultSet.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // At least two rows are needed because row 1 is read; with one row or none, the
                // code takes the data-format error branch instead of indexing past the end.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Column 2 of row 1 is compared with the numeric value of
                    // ParameterDataType.IntegerNull; when they are equal, the output is treated as
                    // null and only traced, so no success code is checked and the method returns
                    // as if it succeeded.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else
                    {
                        // An empty column 3 is likewise only traced and treated as success; a
                        // non-empty value must convert to Int64, or Convert.ToInt64 throws.
                        if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                        {
                            Int64 successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                            TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", successCode);
                            // Reset runs before the success-code check, so the shared scope is
                            // already reset if that check ends the method with an exception.
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                        }
                        else
                        {
                            TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[1][3])");
                        }
                    } // end if
                }
                else
                {
                    // The scope is reset before throwing. The detailed row-count text goes to
                    // TransactionClient.LastError, while the exception carries only the generic
                    // DataFormatErrorString; for a result with one row, LastError ends with "Row
                    // count is 1.".
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                } // end if
                // Reaching here means the output was null, was empty, or passed the check; on the
                // checked path this is a second Reset after the one before the check.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // On a failed Execute the scope is reset, and the WarningMessage from the
                // transaction data is traced and kept in LastError. The thrown exception carries
                // only the generic TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw ex;
            } // end if

            return;
        }
        /// <summary>
        /// Deletes selected location interaction address association.
        /// </summary>
        /// <param name="id">An ID of the location interaction address association.</param>
        public void DeleteLocationInteractionAddress(Int64 id)
        {
            // The session id is attached to the trace context and a Tracker scope wraps the work;
            // both are disposed on exit, including when an exception leaves the block.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                // Exceptions are traced and rethrown with a bare throw, so the caller gets the
                // original exception and stack trace.
                try
                {
                    DeleteLocationInteractionAddressImpl(id);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }

            return;
        }

        /// <summary>
        /// Deletes a location interaction address association.
        /// </summary>
        /// <param name="id">A location interaction address association id.</param>
        /// <param name="completedCallback">Reference to a function that is called when the
        /// operation is complete.</param>
        /// <param name="userState">The optional user state object that is returned to the
        /// callback function.</param>
        public void DeleteLocationInteractionAddressAsync(Int64 id,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is taken before any tracing, so the invocation trace below is already
            // tagged with it; the same id travels in the state to the perform and completed
            // methods.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The id, task id, callback and caller's userState are packed into one
                    // AsyncTrackerUserState; the perform method reads the id back from _LongValue.
                    AsyncTrackerUserState state = new AsyncTrackerUserState(id,
                        taskId, completedCallback, userState);

                    // PerformTask receives the state together with the work method and the
                    // completion method. Exceptions raised while building or handing off the state
                    // are traced and rethrown to the caller of this Async method, not reported
                    // through the callback.
                    _AsyncTaskTracker.PerformTask(state,
                        DeleteLocationInteractionAddressAsyncPerformTask,
                        DeleteLocationInteractionAddressAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Restores the session and task id in the trace context from the state and calls the same
        /// Impl as the synchronous method. Any failure is traced and rethrown.
        /// </summary>
        private void DeleteLocationInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    DeleteLocationInteractionAddressImpl(asyncState._LongValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds AsyncCompletedEventArgs from the exception, cancelled flag and user state
        /// recorded on asyncState. It then raises the caller's callback through
        /// EventHelper.SafeRaise with this instance as sender.
        /// </summary>
        private void DeleteLocationInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
        /// <summary>
        /// A private implementation method for deleting a Location.
        /// This performs the actual delete, and is called from DeleteLocation
        /// and DeleteLocationAsyncPerformTask.
        /// </summary>
        /// <param name="locationId"></param>
        /// <param name="deleteIndividuals"></param>
        /// <param name="deactivateIfDependencies"></param>
        private void DeleteLocationImpl(String locationId, bool deleteIndividuals, bool deactivateIfDependencies)
        {
            // Location deletion follows the same build, execute and read pattern as the address
            // delete above. It has three input parameters before the output, so the output row
            // index becomes 3.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteLocation";
            transactionData.TransactionName = "spintx_delete_Location";

            if (TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            } // end if

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            } // end if

            // Unlike the address deletes, this also sets RequestType to Requires when the scope
            // still holds the default request type.
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            } // end if

            // - @locationID - nvarchar
            TransactionParameter param1 = new TransactionParameter();
            param1.Type = ParameterType.In;
            // A null locationId leaves Value unset rather than throwing; both public entry points
            // call Guard on locationId before reaching here.
            if (locationId != null)
            {
                param1.Value = locationId.ToString();
            } // end if
            param1.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(param1);


            // - @deleteIndividuals - bit - default = 0
            TransactionParameter param2 = new TransactionParameter();
            param2.Type = ParameterType.In;
            // Booleans are sent as their .NET text, "True" or "False", with a Boolean data type.
            param2.Value = deleteIndividuals.ToString();
            param2.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(param2);

            // - @deactivateIfDependencies - bit - default = 0
            TransactionParameter param3 = new TransactionParameter();
            param3.Type = ParameterType.In;
            param3.Value = deactivateIfDependencies.ToString();
            param3.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(param3);

            // The output parameter is the fourth entry, index 3, which is the row read from the
            // result table below.
            TransactionParameter param4 = new TransactionParameter();
            param4.Type = ParameterType.Out;
            param4.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(param4);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // Rows 0 to 3 are needed, so the count must exceed 3; a result of exactly three
                // rows is reported as a data-format error, with "Row count is 3." in LastError.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    // As in the address delete, a column-2 value equal to IntegerNull, or an empty
                    // column 3, is traced and treated as success with no success-code check.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else
                    {
                        if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                        {
                            Int64 successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                            TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", successCode);
                            // The shared scope, including the RequestType set above, is reset
                            // before the success-code check, so the reset has happened even when
                            // the check throws.
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                        }
                        else
                        {
                            TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[3][3])");
                        }
                    } // end if
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                } // end if
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // An execution failure resets the scope and throws the generic execution error;
                // the warning text is available only through the trace and
                // TransactionClient.LastError.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw ex;
            } // end if

            return;
        }

        /// <summary>
        /// Deletes a location.
        /// </summary>
        /// <param name="locationId">A location ID.</param>
        /// <param name="deleteIndividuals">Specifies whether to delete individuals associations.</param>
        /// <param name="deactivateIfDependencies">Specifies whether to deactivate if it has dependents.</param>
        public void DeleteLocation(String locationId, Boolean deleteIndividuals, Boolean deactivateIfDependencies)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Guard runs inside the try, so a rejected locationId is traced before the
                    // exception is rethrown.
                    Guard.ArgumentNotNull(locationId, "locationId");
                    DeleteLocationImpl(locationId, deleteIndividuals, deactivateIfDependencies);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes a location.
        /// </summary>
        /// <param name="locationId">A location ID.</param>
        /// <param name="deleteIndividuals">Specifies whether to delete individuals associations.</param>
        /// <param name="deactivateIfDependencies">Specifies whether to deactivate if it has dependents.</param>
        /// <param name="completedCallback">Reference to a function that is called when the
        /// operation is complete.</param>
        /// <param name="userState">The optional user state object that is returned to the
        /// callback function.</param>
        public void DeleteLocationAsync(String locationId, Boolean deleteIndividuals,
                    Boolean deactivateIfDependencies, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The null check runs before the state is built. A null locationId therefore
                    // fails synchronously, with the exception rethrown to the caller, and no task
                    // is handed to the tracker and no callback is raised.
                    Guard.ArgumentNotNull(locationId, "locationId");
                    // The three delete arguments are stored in the state and read back in
                    // DeleteLocationAsyncPerformTask as _StringValue, _BoolValue and _BoolValue2,
                    // in that order.
                    AsyncTrackerUserState state = new AsyncTrackerUserState(locationId, deleteIndividuals,
                        deactivateIfDependencies, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(state,
                        DeleteLocationAsyncPerformTask,
                        DeleteLocationAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the location delete from the packed state under the session and task-id trace
        /// context, tracing and rethrowing any failure.
        /// </summary>
        private void DeleteLocationAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    DeleteLocationImpl(asyncState._StringValue, asyncState._BoolValue, asyncState._BoolValue2);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reports completion to the caller's callback with the exception and cancellation recorded
        /// on the state; SafeRaise is given the Tracker topic along with the handler and arguments.
        /// </summary>
        private void DeleteLocationAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
        #endregion LocationAddress Association


        #region OrganizationAddress
        /// <summary>
        /// Deletes selected organization address.
        /// </summary>
        /// <param name="id">An ID of the organization address.</param>
        private void DeleteOrganizationAddressImpl(Int64 id)
        {
            // Organization address deletion mirrors the location interaction address delete: one
            // Integer input id, one Integer output, and the output read from row 1.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteOrganizationAddress";
            transactionData.TransactionName = "spintx_delete_OrgAddress";

            // Provider and ReadOnly are replaced only while still at their defaults; this method
            // does not touch RequestType.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            } // end if

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            } // end if

            // The id goes first and the output second, so the output value must appear in row 1 of
            // the result table.
            TransactionParameter param1 = new TransactionParameter();
            param1.Type = ParameterType.In;
            param1.Value = id.ToString();
            param1.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(param1);

            TransactionParameter param2 = new TransactionParameter();
            param2.Type = ParameterType.Out;
            param2.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(param2);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // Fewer than two result rows raises the data-format error below, with the row
                // count recorded in LastError.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // A column-2 value equal to IntegerNull means a null output, which is traced
                    // and treated as success without calling the check.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else
                    {
                        // An empty column 3 is also only traced; a non-empty value is converted to
                        // Int64 and checked after the scope is reset.
                        if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                        {
                            Int64 successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                            TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", successCode);
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                        }
                        else
                        {
                            TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[1][3])");
                        }
                    } // end if
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                } // end if
                // Normal completion ends with a Reset, so the settings made above for this call do
                // not stay on the shared scope for the next transaction.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // A failed Execute resets the scope, records WarningMessage in LastError and
                // throws the generic execution error.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw ex;
            } // end if

            return;
        }

        /// <summary>
        /// Deletes selected organization address.
        /// </summary>
        /// <param name="id">An ID of the organization address.</param>
        public void DeleteOrganizationAddress(Int64 id)
        {
            // Uses the same tracing wrapper as the other synchronous deletes: a session id and
            // Tracker scope around the Impl call, with failures traced and rethrown unchanged.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    DeleteOrganizationAddressImpl(id);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }

            return;
        }

        /// <summary>
        /// Deletes an organization address.
        /// </summary>
        /// <param name="id">An organization address id.</param>
        /// <param name="completedCallback">Reference to a function that is called when the
        /// operation is complete.</param>
        /// <param name="userState">The optional user state object that is returned to the
        /// callback function.</param>
        public void DeleteOrganizationAddressAsync(Int64 id,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created first and used both for this call's trace context and in the
            // state passed to the perform and completed methods.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The organization address id is stored in the state and read back as
                    // _LongValue by the perform method.
                    AsyncTrackerUserState state = new AsyncTrackerUserState(id,
                        taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(state,
                        DeleteOrganizationAddressAsyncPerformTask,
                        DeleteOrganizationAddressAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Calls the same Impl as DeleteOrganizationAddress, under the session and task-id trace
        /// context restored from the state.
        /// </summary>
        private void DeleteOrganizationAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    DeleteOrganizationAddressImpl(asyncState._LongValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the caller's completion callback through EventHelper.SafeRaise with the
        /// exception, cancelled flag and user state held on the state object.
        /// </summary>
        private void DeleteOrganizationAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
        #endregion OrganizationAddress
    #endregion
	}
}
