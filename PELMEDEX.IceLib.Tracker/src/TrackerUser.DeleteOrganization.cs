using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// This class is a container for methods related to Tracker in Interface Services 2.0 that deal with the
    /// user. 
    /// </summary>
    public partial class TrackerUser
    {
        #region Private methods
        /// <summary>
        /// Runs the DeleteOrgAttribute procedure. Parameters are added in procedure order:
        /// organization, attribute type, then the success-code output. The result table appears to
        /// hold one row per parameter in that order, so the output sits at row 2, after the two
        /// inputs. Adding, removing or reordering a parameter moves that row, and the index checks
        /// below must move with it.
        /// </summary>
        private void DeleteOrganizationTrackerAttributeImpl(string organizationId, long trackerAttributeTypeId)
        {
            TransactionData transactionData;

            // Populate the TransactionData object with parameters.
            transactionData = new TransactionData();
            // ProcedureName and TransactionName must name the same server procedure. The trace and
            // the error text use TransactionName.
            transactionData.ProcedureName = "DeleteOrgAttribute";
            transactionData.TransactionName = "spintx_delete_OrgAttribute"; 

            // Check the TransactionScope for default settings, using defaults provided
            // where necessary.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                // Provider defaults to Tracker
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            // Scope settings are only filled in when they still hold the library default, so a
            // value the caller set on the shared TransactionScope is kept for this call.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // Create an input parameter for the organizationId.
            TransactionParameter parameterOrganizationId = new TransactionParameter();
            parameterOrganizationId.Type = ParameterType.In;
            // A null organizationId leaves Value unset instead of calling ToString on null. Both
            // public entry points reject null before this point, so only direct callers of this
            // method can reach the unset case.
            if (organizationId != null)
            {
                parameterOrganizationId.Value = organizationId.ToString();
            }
            // The value is sent as text but typed as a uniqueidentifier, so the string must be a
            // GUID the server can parse.
            parameterOrganizationId.DataType = ParameterDataType.Guid;
            transactionData.Parameters.Add(parameterOrganizationId);

            // Create an input parameter for the trackerAttributeTypeId.
            TransactionParameter parameterTrackerAttributeTypeId = new TransactionParameter();
            parameterTrackerAttributeTypeId.Type = ParameterType.In;
            // ToString on a long uses the current culture, which for integers gives plain digits,
            // optionally with a leading minus sign.
            parameterTrackerAttributeTypeId.Value = trackerAttributeTypeId.ToString();
            parameterTrackerAttributeTypeId.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameterTrackerAttributeTypeId);

            // Create an output parameter for the success code.
            TransactionParameter parameterSuccessCode = new TransactionParameter();
            // An output parameter carries no Value. The server fills it in, and it comes back as a
            // row of the result table.
            parameterSuccessCode.Type = ParameterType.Out;
            parameterSuccessCode.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameterSuccessCode);

            // Output a tracer statement with the transaction data.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute the transaction.
            if (TransactionClient.Execute(ref transactionData))
            {
                // Opens the trace section that the success-code notes below fill in.
                TraceTopics.Tracker.note("Output parameters: ");

                // Check for the appropriate number of rows in the result set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    // Look for a values in output parameters.
                    // For DeleteOrgAttribute, this is the success code which is always the row at index 2.
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        // Column 2 of the output row equal to 1 marks the value as NULL. The
                        // success code is then treated as absent and nothing is checked, so the
                        // call counts as successful. Column 2 must hold a numeric string, or
                        // Convert.ToInt64 throws a FormatException.
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }

                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Handle the output parameter of DeleteOrgAttribute which is a success code.
                        long successCode = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
                        // The code is traced before it is checked, so a failing code still shows
                        // in the trace.
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", successCode);

                        // The success code needs to be evaluated for an error.  This method will throw
                        // an IceLibException if the success code is an error.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        // An empty column 3 is passed through without error, the same as a NULL
                        // flag.
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    // Instance parameters should be reset now that the transaction is complete.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    // Format error in the result set.
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    // The row count is logged so that a procedure returning fewer rows than
                    // expected can be diagnosed. Two rows or fewer means the output row at index 2
                    // does not exist.
                    TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError gets the detailed text, while the exception carries only the
                    // generic data-format message.
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    // The scope was reset above, before this throw, so the settings from this call
                    // do not carry into the next transaction.
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Instance parameters should be reset now that the transaction is complete.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // Instance parameters should be reset now that the transaction is complete.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // The transaction has produced an error.  Throw an exception.
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                // WarningMessage is the server-side reason. It is traced and stored in LastError,
                // because the thrown exception carries only the generic execution-error message.
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);

                // Store the error string in TransactionClient.
                TransactionClient.LastError = transactionData.WarningMessage;

                // Throw exception.
                throw iceLibException;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Deletes a tracker attribute from an organization.
        /// </summary>
        /// <param name="organizationId">The target organization.</param>
        /// <param name="trackerAttributeTypeId">ID of type of attribute to delete.</param>
        public void DeleteOrganizationTrackerAttribute(string organizationId, long trackerAttributeTypeId)
        {
            // The session id context wraps everything here, including the argument check, so even
            // a null-argument failure is traced against this session.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // Verify non-null arguments.
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    // Sync and async callers share this Impl, so both behave the same.
                    DeleteOrganizationTrackerAttributeImpl(organizationId, trackerAttributeTypeId);
                }
                catch (Exception exception)
                {
                    // A bare throw keeps the original stack trace after the exception is logged.
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes a tracker attribute from an organization (asynchronous).
        /// </summary>
        /// <param name="organizationId">The target organization.</param>
        /// <param name="trackerAttributeTypeId">ID of type of attribute to delete.</param>
        /// <param name="completedCallback">The callback that signals completion.</param>
        /// <param name="userState">User state object.</param>
        public void DeleteOrganizationTrackerAttributeAsync(string organizationId, long trackerAttributeTypeId, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace contexts so that every trace line for this
            // request, on either thread, carries the same id.
            long currentTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(currentTaskId))
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // Verify non-null arguments.
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    // Create the arguments for task processing.
                    AsyncTrackerUserState cargo = new AsyncTrackerUserState(organizationId, trackerAttributeTypeId, currentTaskId, completedCallback, userState);

                    // The null check and the cargo construction run on the calling thread, so a
                    // null organizationId throws straight to the caller and the callback is never
                    // raised for it. Failures inside the transaction surface later, on the worker.
                    _AsyncTaskTracker.PerformTask(cargo, delegate(AsyncTrackerUserState asyncState) { DeleteOrganizationTrackerAttributeAsyncPerformTask(asyncState); }, delegate(AsyncTrackerUserState asyncState) { DeleteOrganizationTrackerAttributeAsyncCompleted(asyncState); });
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the worker side. It re-enters the session and task-id trace contexts, so its
        /// trace lines match the request that started it.
        /// </summary>
        void DeleteOrganizationTrackerAttributeAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // _StringValue and _LongValue are the organization id and attribute type id
                    // that the async entry point packed into the state object.
                    DeleteOrganizationTrackerAttributeImpl(asyncState._StringValue, asyncState._LongValue);
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    // The rethrow hands the failure back to _AsyncTaskTracker.PerformTask.
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completion arguments from the exception, cancel flag and user state carried
        /// on the async state, then raises the caller's callback.
        /// </summary>
        void DeleteOrganizationTrackerAttributeAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Create the item for this event and raise the event.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise is handed the trace topic, so the callback is raised with the Tracker
                // topic available for its tracing.
                asyncState._CompletedCallback.SafeRaise(this, args, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Runs the DeleteOrgConnection procedure. It has one input, so the success-code output is
        /// the second parameter and sits at row 1 of the result table.
        /// </summary>
        private void DeleteOrganizationInteractionAddressImpl(long id)
        {
            TransactionData transactionData;

            // Populate the TransactionData object with parameters.
            transactionData = new TransactionData();
            // Must stay paired with TransactionName below.
            transactionData.ProcedureName = "DeleteOrgConnection";
            transactionData.TransactionName = "spintx_delete_OrgConnection"; 

            // Check the TransactionScope for default settings, using defaults provided
            // where necessary.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                // Provider defaults to Tracker
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            // Only overwritten when still the library default. See the matching note in
            // DeleteOrganizationTrackerAttributeImpl.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // Create an input parameter for the id.
            TransactionParameter parameterId = new TransactionParameter();
            parameterId.Type = ParameterType.In;
            // The id goes as digit text, typed as a bigint.
            parameterId.Value = id.ToString();
            parameterId.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameterId);

            // Create an output parameter for the success code.
            TransactionParameter parameterSuccessCode = new TransactionParameter();
            parameterSuccessCode.Type = ParameterType.Out;
            parameterSuccessCode.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameterSuccessCode);

            // Output a tracer statement with the transaction data.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute the transaction.
            if (TransactionClient.Execute(ref transactionData))
            {
                // Opens the trace section for the output parameters.
                TraceTopics.Tracker.note("Output parameters: ");

                // Check for the appropriate number of rows in the result set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Look for a values in output parameters.
                    // For DeleteOrgConnection, this is the success code which is always the row at index 1.
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        // A value of 1 in column 2 marks the output as NULL, so no success code is
                        // checked.
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }

                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // Handle the output parameter of DeleteOrgConnection which is a success code.
                        long successCode = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", successCode);

                        // The success code needs to be evaluated for an error.  This method will throw
                        // an IceLibException if the success code is an error.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        // An empty column 3 is passed through without error.
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // Instance parameters should be reset now that the transaction is complete.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    // Format error in the result set.
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    // A row count of 1 or 0 means row index 1 is missing.
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError gets the detailed text. The exception gets only the generic
                    // message.
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Instance parameters should be reset now that the transaction is complete.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // Instance parameters should be reset now that the transaction is complete.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // The transaction has produced an error.  Throw an exception.
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                // The server reason goes to the trace and to LastError, not to the exception.
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);

                // Store the error string in TransactionClient.
                TransactionClient.LastError = transactionData.WarningMessage;

                // Throw exception.
                throw iceLibException;
            }
        }
        
        /// <summary>
        /// Deletes an interaction address from an organization.
        /// </summary>
        /// <param name="id">The unique ID of the interaction address to delete.</param>
        public void DeleteOrganizationInteractionAddress(long id)
        {
            // There is no argument check here, since a long cannot be null. Any id is forwarded to
            // the server as is.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // This is the same Impl the async path uses.
                    DeleteOrganizationInteractionAddressImpl(id);
                }
                catch (Exception exception)
                {
                    // Logged, then rethrown with the original stack.
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes an interaction address from an organization (asynchronous).
        /// </summary>
        /// <param name="id">The unique ID of the interaction address to delete.</param>
        /// <param name="completedCallback">The callback that signals completion.</param>
        /// <param name="userState">User state object.</param>
        public void DeleteOrganizationInteractionAddressAsync(long id, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // One task id ties together the trace lines from the caller and worker threads.
            long currentTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(currentTaskId))
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // Create the arguments for task processing.
                    AsyncTrackerUserState cargo = new AsyncTrackerUserState(id, currentTaskId, completedCallback, userState);

                    // The cargo uses the id-only constructor. The worker reads the id back from
                    // _LongValue.
                    _AsyncTaskTracker.PerformTask(cargo, delegate(AsyncTrackerUserState asyncState) { DeleteOrganizationInteractionAddressAsyncPerformTask(asyncState); }, delegate(AsyncTrackerUserState asyncState) { DeleteOrganizationInteractionAddressAsyncCompleted(asyncState); });
                }
                catch (Exception exception)
                {
                    // Only failures raised while scheduling reach this catch. Transaction failures
                    // happen on the worker.
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Restores the trace contexts on the worker so its lines carry the request's session and
        /// task id.
        /// </summary>
        void DeleteOrganizationInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // _LongValue holds the interaction address id from the cargo.
                    DeleteOrganizationInteractionAddressImpl(asyncState._LongValue);
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    // The rethrow hands the failure back to PerformTask.
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the caller's callback with the exception, cancel flag and user state from the
        /// async state.
        /// </summary>
        void DeleteOrganizationInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Create the item for this event and raise the event.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback is raised through SafeRaise with the Tracker trace topic.
                asyncState._CompletedCallback.SafeRaise(this, args, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Runs the DeleteOrganization procedure. It has three inputs (organization,
        /// deleteIndividuals, deactivateIfDependencies), so the success-code output sits at row 3.
        /// Parameter order must match the procedure and the row index.
        /// </summary>
        private void DeleteOrganizationImpl(string organizationId, bool deleteIndividuals, bool deactivateIfDependencies)
        {
            TransactionData transactionData;

            // Populate the TransactionData object with parameters.
            transactionData = new TransactionData();
            // Must stay paired with TransactionName below.
            transactionData.ProcedureName = "DeleteOrganization";
            transactionData.TransactionName = "spintx_delete_Organization"; 

            // Check the TransactionScope for default settings, using defaults provided
            // where necessary.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                // Provider defaults to Tracker
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            // Only overwritten when still the library default, so explicit caller settings win.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // This transaction requires the Read Committed Snapshot Isolation level set on Interactions Tracker Server Database.
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                // This is the only one of these transactions that also sets RequestType. Like the
                // other settings, it is applied only when the caller left it at its default.
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            // Create an input parameter for the organizationId.
            TransactionParameter parameterOrganizationId = new TransactionParameter();
            parameterOrganizationId.Type = ParameterType.In;
            if (organizationId != null)
            {
                // A null id leaves Value unset. The public entry points guard against null first.
                parameterOrganizationId.Value = organizationId.ToString();
            }
            parameterOrganizationId.DataType = ParameterDataType.Guid;
            transactionData.Parameters.Add(parameterOrganizationId);

            // Create an input parameter for deleteIndividuals.
            TransactionParameter parameterDeleteIndividuals = new TransactionParameter();
            parameterDeleteIndividuals.Type = ParameterType.In;
            // bool.ToString gives "True" or "False", sent with the SqlBit type.
            parameterDeleteIndividuals.Value = deleteIndividuals.ToString();
            parameterDeleteIndividuals.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(parameterDeleteIndividuals);

            // Create an input parameter for deactivateIfDependencies.
            TransactionParameter parameterDeactivateIfDependencies = new TransactionParameter();
            parameterDeactivateIfDependencies.Type = ParameterType.In;
            // Same "True"/"False" text form as deleteIndividuals.
            parameterDeactivateIfDependencies.Value = deactivateIfDependencies.ToString();
            parameterDeactivateIfDependencies.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(parameterDeactivateIfDependencies);

            // Create an output parameter for the success code.
            TransactionParameter parameterSuccessCode = new TransactionParameter();
            // The server fills this in, and it is read back from row 3.
            parameterSuccessCode.Type = ParameterType.Out;
            parameterSuccessCode.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameterSuccessCode);

            // Output a tracer statement with the transaction data.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute the transaction.
            if (TransactionClient.Execute(ref transactionData))
            {
                // Opens the trace section for the output parameters.
                TraceTopics.Tracker.note("Output parameters: ");

                // Check for the appropriate number of rows in the result set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    // Look for a values in output parameters.
                    // For DeleteOrganization, this is the success code which is always the row at index 3.
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        // A value of 1 in column 2 flags the output as NULL, so no success code is
                        // checked.
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }

                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        // Handle the output parameter of DeleteOrganization which is a success code.
                        long successCode = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", successCode);

                        // The success code needs to be evaluated for an error.  This method will throw
                        // an IceLibException if the success code is an error.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        // An empty column 3 is passed through without error.
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[3][3])");
                    }
                }
                else
                {
                    // Instance parameters should be reset now that the transaction is complete.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    // Format error in the result set.
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    // Three rows or fewer means row index 3 is missing.
                    TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError gets the detailed text. The exception gets only the generic
                    // message.
                    TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Instance parameters should be reset now that the transaction is complete.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // Instance parameters should be reset now that the transaction is complete.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // The transaction has produced an error.  Throw an exception.
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                // The server reason goes to the trace and to LastError.
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);

                // Store the error string in TransactionClient.
                TransactionClient.LastError = transactionData.WarningMessage;

                // Throw exception.
                throw iceLibException;
            }
        }

        /// <summary>
        /// Deletes an organization.
        /// </summary>
        /// <param name="organizationId">The target organization.</param>
        /// <param name="deleteIndividuals">Whether to delete individuals in the organization.</param>
        /// <param name="deactivateIfDependencies">Whether to disable the organization if there are dependencies.</param>
        public void DeleteOrganization(string organizationId, bool deleteIndividuals, bool deactivateIfDependencies)
        {
            // Both scopes are disposed on every path, including the rethrow below.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // Verify non-null arguments.
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    // This is the same Impl the async path uses.
                    DeleteOrganizationImpl(organizationId, deleteIndividuals, deactivateIfDependencies);
                }
                catch (Exception exception)
                {
                    // Logged, then rethrown with the stack kept.
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes an organization (asynchronous).
        /// </summary>
        /// <param name="organizationId">The target organization.</param>
        /// <param name="deleteIndividuals">Whether to delete individuals in the organization.</param>
        /// <param name="deactivateIfDependencies">Whether to disable the organization if there are dependencies.</param>
        /// <param name="completedCallback">The callback that signals completion.</param>
        /// <param name="userState">User state object.</param>
        public void DeleteOrganizationAsync(string organizationId, bool deleteIndividuals, bool deactivateIfDependencies, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is made first so that both threads trace under it.
            long currentTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(currentTaskId))
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // Verify non-null arguments.
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    // Create the arguments for task processing.
                    AsyncTrackerUserState cargo = new AsyncTrackerUserState(organizationId, deleteIndividuals, deactivateIfDependencies, currentTaskId, completedCallback, userState);

                    // The null check above runs on the calling thread and throws straight to the
                    // caller. The cargo carries the two flags as _BoolValue and _BoolValue2, in
                    // that order.
                    _AsyncTaskTracker.PerformTask(cargo, delegate(AsyncTrackerUserState asyncState) { DeleteOrganizationAsyncPerformTask(asyncState); }, delegate(AsyncTrackerUserState asyncState) { DeleteOrganizationAsyncCompleted(asyncState); });
                }
                catch (Exception exception)
                {
                    // Only scheduling failures are caught here.
                    TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker-side body for DeleteOrganizationAsync. It restores the session and task-id trace
        /// contexts.
        /// </summary>
        void DeleteOrganizationAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                // Methods in this class provide an "Invoked" statement with no arguments.
                TraceTopics.Tracker.status("Invoked.");

                // Wrap code in try/catch to trace all exceptions.
                try
                {
                    // _BoolValue is deleteIndividuals and _BoolValue2 is deactivateIfDependencies.
                    // Swapping them would silently invert the server behavior.
                    DeleteOrganizationImpl(asyncState._StringValue, asyncState._BoolValue, asyncState._BoolValue2);
                }
                catch (Exception exception)
                {
                    TraceTopics.Tracker.exception(exception);
                    // The rethrow hands the failure back to PerformTask.
                    throw;
                }
            }
        }
        #endregion
    }
}
