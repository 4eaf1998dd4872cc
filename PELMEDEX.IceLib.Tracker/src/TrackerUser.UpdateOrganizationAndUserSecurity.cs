/*
 * Sends organization updates and user-security updates to the data layer as named transactions
 * through the shared TransactionClient, and starts organization interaction-address updates as
 * tracked async tasks. Each public entry point opens session trace context (and task trace context
 * on the async path), rejects null arguments, and either calls the matching Impl method directly
 * or packs its arguments into an AsyncTrackerUserState. That state goes to _AsyncTaskTracker
 * together with a perform step and a completion step, and the completion step raises the caller's
 * callback. Each Impl method fills in transaction-scope settings only where they still hold their
 * defaults, builds an ordered parameter list, executes it, and resets the scope before it returns
 * normally or throws its own errors. A static helper packs a new GUID into four 32-bit values and
 * turns them into a string id.
 */
using System;
using G = PELMEDEX.IceLib;
using System.ComponentModel;
using System.Globalization;

using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser 
    {
        #region UpdateOrganizationInteractionAddress
        /// <summary>
        /// Starts an async interaction-address update and returns without waiting for it; the
        /// outcome reaches the caller only through completedCallback, along with userState.
        /// </summary>
        public void UpdateOrganizationInteractionAddressAsync(OrganizationInteractionAddress organizationInteractionAddress, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the tracers so that both trace scopes, and any failure
            // traced below, carry the same id as the queued task.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The null check sits inside the try, so a null address is traced and then
                    // rethrown synchronously to the caller, and no task is queued.
                    Guard.ArgumentNotNull(organizationInteractionAddress, "organizationInteractionAddress");

                    // The state carries the address, the task id, the caller's callback and
                    // userState, so the perform and completion steps need nothing else from this
                    // call.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(organizationInteractionAddress, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, UpdateOrganizationInteractionAddressAsyncPerformTask,
                                                UpdateOrganizationInteractionAddressAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    // A bare rethrow keeps the original exception and stack trace after the
                    // exception has been logged.
                    throw;
                }
            }
        }

        /// <summary>
        /// Perform step for the async interaction-address update: it sets up the session and task
        /// trace context again for the work and runs the update with the address stored in the
        /// state.
        /// </summary>
        private void UpdateOrganizationInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    UpdateOrganizationInteractionAddressImpl(asyncState._OrganizationInteractionAddress); 
                }

                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: it turns the state's Exception, Cancelled flag and UserState into
        /// AsyncCompletedEventArgs for the caller's handler.
        /// </summary>
        private void UpdateOrganizationInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args =
                    new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise is given the tracker trace topic as well as the callback, the sender
                // and the args.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
        #endregion

        #region UpdateOrganization

        //---------------- PRIVATE MEMBERS
        private void UpdateOrganizationImpl(Organization organization)
        {
            // Builds and runs the UpdateOrganization transaction, then reads its output success
            // code from the result set, throwing IceLibException when the call or the result
            // format fails.
            TransactionData transactionData = new TransactionData();

            // transaction param section
            transactionData.ProcedureName = "UpdateOrganization";
            // ProcedureName and TransactionName are both set; the name shown in the verbose trace
            // below is TransactionName.
            transactionData.TransactionName = "spintx_update_Organization";

            // configuration for transaction
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            
            // As with Provider just above, ReadOnly is forced to false only when it still equals
            // its default, so a value the caller already put on the scope is kept for this call;
            // the scope is reset after execution.
            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;

            // organizationId --------------------------
            TransactionParameter parameterOrganizationId = new TransactionParameter();
            // Parameters are positional: thirteen In parameters in this fixed order, then the Out
            // success code as the fourteenth (index 13). Adding, removing or reordering a
            // parameter moves the row index that is read back below.
            parameterOrganizationId.Type = ParameterType.In;
            // A null field is sent as the matching *Null data type with no Value; a non-null one
            // is sent as its string form with the plain data type.
            if (organization.OrganizationId == null) 
                parameterOrganizationId.DataType = ParameterDataType.StringNull;
            else
            {
                parameterOrganizationId.DataType = ParameterDataType.String;
                parameterOrganizationId.Value = organization.OrganizationId.ToString();
            }
            transactionData.Parameters.Add(parameterOrganizationId);

            // organizationName BEGIN -------------
            TransactionParameter parameterOrganizationName = new TransactionParameter();
            parameterOrganizationName.Type = ParameterType.In;
            if (organization.Name == null) 
                parameterOrganizationName.DataType = ParameterDataType.StringNull;
            else
            {
                parameterOrganizationName.DataType = ParameterDataType.String;
                parameterOrganizationName.Value = organization.Name.ToString();
            }
            transactionData.Parameters.Add(parameterOrganizationName);

            // organizationType BEGIN -------------
            TransactionParameter parameterOrganizationType = new TransactionParameter();
            parameterOrganizationType.Type = ParameterType.In;
            // Integer-valued fields use IntegerNull/Integer in the same way, with the number still
            // passed as its string form.
            if (organization.OrganizationTypeId == null)
                parameterOrganizationType.DataType = ParameterDataType.IntegerNull;
            else
            {
                parameterOrganizationType.DataType = ParameterDataType.Integer;
                parameterOrganizationType.Value = organization.OrganizationTypeId.ToString();
            }
            transactionData.Parameters.Add(parameterOrganizationType);
            // organizationType END ---------------
            
            // IsActive BEGIN -------------
            TransactionParameter parameterIsActive = new TransactionParameter();
            parameterIsActive.Type = ParameterType.In;
            // A non-null IsActive is sent as the bool's ToString text, i.e. "True" or "False",
            // tagged as Boolean.
            if (organization.IsActive == null) 
                parameterIsActive.DataType = ParameterDataType.BooleanNull;
            else
            {
                parameterIsActive.DataType = ParameterDataType.Boolean;
                parameterIsActive.Value = organization.IsActive.ToString();
            }
            transactionData.Parameters.Add(parameterIsActive);
            // IsActive END ---------------

            // IsPrivate BEGIN -------------
            TransactionParameter parameterIsPrivate = new TransactionParameter();
            parameterIsPrivate.Type = ParameterType.In;
            if (organization.IsPrivate == null) 
                parameterIsPrivate.DataType = ParameterDataType.BooleanNull;
            else
            {
                parameterIsPrivate.DataType = ParameterDataType.Boolean;
                parameterIsPrivate.Value = organization.IsPrivate.ToString();
            }
            transactionData.Parameters.Add(parameterIsPrivate);
            // IsPrivate END ---------------

            // OwnerId BEGIN -------------
            TransactionParameter parameterOwnerId = new TransactionParameter();
            parameterOwnerId.Type = ParameterType.In;
            if (organization.OwnerId == null) 
                parameterOwnerId.DataType = ParameterDataType.StringNull;
            else
            {
                parameterOwnerId.DataType = ParameterDataType.String;
                parameterOwnerId.Value = organization.OwnerId.ToString();
            }
            transactionData.Parameters.Add(parameterOwnerId);
            // OwnerId END ---------------

            // ExternalId BEGIN -------------
            TransactionParameter parameterExternalId = new TransactionParameter();
            parameterExternalId.Type = ParameterType.In;
            if (organization.ExternalId == null) 
                parameterExternalId.DataType = ParameterDataType.StringNull;
            else
            {
                parameterExternalId.DataType = ParameterDataType.String;
                parameterExternalId.Value = organization.ExternalId.ToString();
            }
            transactionData.Parameters.Add(parameterExternalId);
            // ExternalId END ---------------

            // ExternalSource BEGIN -------------
            TransactionParameter parameterExternalSource = new TransactionParameter();
            parameterExternalSource.Type = ParameterType.In;
            if (organization.ExternalSource == null) 
                parameterExternalSource.DataType = ParameterDataType.StringNull;
            else
            {
                parameterExternalSource.DataType = ParameterDataType.String;
                parameterExternalSource.Value = organization.ExternalSource.ToString();
            }
            transactionData.Parameters.Add(parameterExternalSource);
            // ExternalSource END ---------------

            // SiteId BEGIN -------------
            TransactionParameter parameterSiteId = new TransactionParameter();
            parameterSiteId.Type = ParameterType.In;
            // SiteId follows the same IntegerNull/Integer pattern as the organization type.
            if (organization.SiteId == null)
                parameterSiteId.DataType = ParameterDataType.IntegerNull;
            else
            {
                parameterSiteId.DataType = ParameterDataType.Integer;
                parameterSiteId.Value = organization.SiteId.ToString();
            }
            transactionData.Parameters.Add(parameterSiteId);
            // SiteId END ---------------

            // ApplicationOrganizationId BEGIN -------------
            TransactionParameter parameterApplicationOrganizationId = new TransactionParameter();
            parameterApplicationOrganizationId.Type = ParameterType.In;
            if (organization.ApplicationOrganizationId == null) 
                parameterApplicationOrganizationId.DataType = ParameterDataType.StringNull;
            else
            {
                parameterApplicationOrganizationId.DataType = ParameterDataType.String;
                parameterApplicationOrganizationId.Value = organization.ApplicationOrganizationId.ToString();
            }
            transactionData.Parameters.Add(parameterApplicationOrganizationId);
            // ApplicationOrganizationId END ---------------

            // UnknownIndividualId BEGIN -------------
            TransactionParameter parameterUnknownIndividualId = new TransactionParameter();
            parameterUnknownIndividualId.Type = ParameterType.In;
            if (organization.UnknownIndividualId == null) 
                parameterUnknownIndividualId.DataType = ParameterDataType.StringNull;
            else
            {
                parameterUnknownIndividualId.DataType = ParameterDataType.String;
                parameterUnknownIndividualId.Value = organization.UnknownIndividualId.ToString();
            }
            transactionData.Parameters.Add(parameterUnknownIndividualId);
            // UnknownIndividualId END ---------------
            
            // ModifyDateTime BEGIN -------------
            TransactionParameter parameterModifyDateTime = new TransactionParameter();
            parameterModifyDateTime.Type = ParameterType.In;
            if (organization.ModifyDateTime == null)
                parameterModifyDateTime.DataType = ParameterDataType.DateTimeNull;
            else
            {
                parameterModifyDateTime.DataType = ParameterDataType.DateTime;
                // The timestamp is formatted with the invariant culture and escaped separators, so
                // it always reads as year-month-day, then 24-hour
                // hours:minutes:seconds.milliseconds with three fraction digits, whatever the
                // thread's culture.
                parameterModifyDateTime.Value = ((DateTime)organization.ModifyDateTime).ToString(@"yyyy\-MM\-dd HH\:mm\:ss\.fff", DateTimeFormatInfo.InvariantInfo);
            }
            transactionData.Parameters.Add(parameterModifyDateTime);
            // ModifyDateTime END ---------------

            // Version BEGIN -------------
            TransactionParameter parameterVersion = new TransactionParameter();
            parameterVersion.Type = ParameterType.In;
            // Version is sent as an Integer like the other ids, or as IntegerNull when absent.
            if (organization.Version == null)
                parameterVersion.DataType = ParameterDataType.IntegerNull;
            else
            {
                parameterVersion.DataType = ParameterDataType.Integer;
                parameterVersion.Value = organization.Version.ToString();
            }
            transactionData.Parameters.Add(parameterVersion);
            // Version END ---------------
            
            // successCode OUTPUT -------------
            TransactionParameter parameterSuccessCode = new TransactionParameter();
            // The Out parameter gets no Value; its result is read back from row 13 of the first
            // result table after execution.
            parameterSuccessCode.Type = ParameterType.Out;
            parameterSuccessCode.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameterSuccessCode);
            // END successCode OUTPUT -------------

            //Trace Call
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // transactionData is passed by ref, and its ResultSet and WarningMessage are read back
            // from it only after this call.
            bool transactionExecuteSucceeded = this.TransactionClient.Execute(ref transactionData);

            if (transactionExecuteSucceeded)
            {
                TraceTopics.Tracker.note("Output parameters: ");

                // The rows appear to follow the parameter list, so the success code sits in row 13
                // and needs at least 14 rows; with 13 rows or fewer, the else branch below treats
                // the result as malformed.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 13)
                {
                    // Column 2 is compared with IntegerNull's numeric value as a data-type code; a
                    // match means the procedure returned no success code, which is only traced.
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0)
                    {
                        // Column 3 holds the value; this branch is reached only when its text is
                        // non-empty, so the conversion never sees an empty string.
                        long successCode = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][3]);

                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", successCode);

                        // The scope is reset before the success code is checked, so the settings
                        // are restored even when that check throws.
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        // The session's culture goes along with the code; after this call returns,
                        // the method falls through to the Reset below.
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[13][3])");
                    }
                }

                else
                {
                    // The scope is reset first so that the exception below does not leave this
                    // call's provider and read-only settings on the shared scope.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();

                    // We really shouldn't receive fewer than 14 rows - this should only be received if there is an error.  Throw error here.
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",
                        transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError records the detailed row-count message, while the thrown exception
                    // carries only the client's generic DataFormatErrorString.
                    this.TransactionClient.LastError = "Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
                        transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }

                // Reached after the NULL, empty-value and checked-code branches; on the
                // checked-code branch the scope has already been reset once.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
            }

            else
            {
                // When Execute reports failure, the scope is reset before the exception is built
                // and thrown.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                
                // The exception carries the client's generic execution-error text, while the
                // transaction's WarningMessage is written to the trace and to LastError.
                IceLibException iceLibException = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                this.TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibException;
            }
        }
        
        // public functions
        public void UpdateOrganization(Organization organization)
        {
            // Synchronous organization update: it runs on the caller's thread inside a session
            // trace scope and lets any exception from the Impl method propagate after it has been
            // traced.
            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace scope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Null is rejected here; the Impl method dereferences organization without
                    // checking it.
                    Guard.ArgumentNotNull(organization, "organization");
                    this.UpdateOrganizationImpl(organization);
                }

                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }

        }

        /// <summary>
        /// Async counterpart of UpdateOrganization, following the same task-id, guard and hand-off
        /// sequence as the interaction-address version.
        /// </summary>
        public void UpdateOrganizationAsync(Organization organization, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(organization, "organization");

                    // The organization is stored on the state so the perform step can read it back
                    // as _Organization.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(organization, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, UpdateOrganizationAsyncPerformTask,
                                                UpdateOrganizationAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Perform step: it runs UpdateOrganizationImpl with the stored organization under the
        /// task's trace context and rethrows any failure after tracing it.
        /// </summary>
        private void UpdateOrganizationAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
            
                try
                {
                    UpdateOrganizationImpl(asyncState._Organization);
                }

                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: it reports the state's Exception, Cancelled flag and UserState to the
        /// caller's callback.
        /// </summary>
        private void UpdateOrganizationAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args =
                    new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
        #endregion

        #region UpdateUserSecurity

        //---------------- PRIVATE MEMBERS
        private void UpdateUserSecurityImpl(String ICUserId, long securityChecksum, String viewableUsers)
        {
            // Builds and runs the UpdateUserSecurity transaction. The call succeeds or fails only
            // on what Execute returns, because no output parameter or result set is read.
            TransactionData transactionData = new TransactionData();
            // One parameter variable is reused; each new TransactionParameter is added to the list
            // before the variable is reassigned, so order of addition is the positional order.
            TransactionParameter parameter;

            // transaction param section
            transactionData.ProcedureName = "UpdateUserSecurity";
            transactionData.TransactionName = "spintx_UpdateUserSecurity";

            // A different provider name is filled in here than for the organization update, and
            // again only when the scope still holds the default provider.
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
            
            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            
            // RowLimit becomes 0 and RequestType becomes Requires only when each is still at its
            // default, unlike the organization update, which leaves both untouched.
            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
                this.TransactionClient.TransactionSettingsTransactionScope.RowLimit  = 0;
            
            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
                this.TransactionClient.TransactionSettingsTransactionScope.RequestType  = TransactionRequestType.Requires;

            // ICUserId --------------------------
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            // A null user id leaves Value unset while the data type stays String; the public entry
            // points already reject null before this point.
            if (ICUserId != null) 
                parameter.Value = ICUserId.ToString();
            parameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter);

            // securityChecksum BEGIN -------------
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            // The checksum is always sent, as its decimal text tagged Integer; for example -42
            // becomes "-42".
            parameter.Value = securityChecksum.ToString();
            parameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter);
            // securityChecksum END ---------------

            // viewableUsers BEGIN -------------
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            // viewableUsers follows the same null-leaves-Value-unset rule as the user id.
            if (viewableUsers != null) 
                parameter.Value = viewableUsers.ToString();
            parameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter);
            // viewableUsers END ---------------


            
            //Trace Call
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // No output parameters are declared, so nothing is read back from transactionData on
            // success.
            bool transactionExecuteSucceeded = this.TransactionClient.Execute(ref transactionData);

            if (transactionExecuteSucceeded)
            {
                // On success the only step left is restoring the shared scope settings.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
            }

            else
            {
                // As in the organization update, the scope is reset before the IceLibException is
                // thrown, and WarningMessage goes to the trace and to LastError.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                
                IceLibException iceLibException = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                this.TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibException;
            }
        }
        
        // public functions
        public void UpdateUserSecurity(String ICUserId, long securityChecksum, String viewableUsers)
        {
            // Synchronous user-security update, traced under the session context.
            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace scope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Both string arguments must be non-null; the checksum, a value type, needs no
                    // check.
                    Guard.ArgumentNotNull(ICUserId, "ICUserId");
                    Guard.ArgumentNotNull(viewableUsers, "viewableUsers");
                    this.UpdateUserSecurityImpl(ICUserId, securityChecksum, viewableUsers);
                }

                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }

        }

        /// <summary>
        /// Async counterpart of UpdateUserSecurity: it checks its arguments synchronously, then
        /// queues the update and reports the outcome through completedCallback.
        /// </summary>
        public void UpdateUserSecurityAsync(String ICUserId, long securityChecksum, String viewableUsers, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(ICUserId, "ICUserId");
                    Guard.ArgumentNotNull(viewableUsers, "viewableUsers");
                    // The perform step reads _StringValue, _LongValue and _StringValue2 as user
                    // id, checksum and viewable users, so the state must hold these three values
                    // in that order.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(ICUserId, securityChecksum, viewableUsers, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, UpdateUserSecurityAsyncPerformTask,
                                                UpdateUserSecurityAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void UpdateUserSecurityAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
            
                try
                {
                    // The arguments reach the Impl method in the same order the async entry point
                    // received them.
                    UpdateUserSecurityImpl(asyncState._StringValue, asyncState._LongValue, asyncState._StringValue2);
                }

                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step for the user-security task: it hands the state's outcome and UserState
        /// to the caller's callback.
        /// </summary>
        private void UpdateUserSecurityAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args =
                    new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
        #endregion

        /// <summary>
        /// Builds a string id from a freshly generated GUID in three steps: pack, reorder, encode.
        /// </summary>
        private static string CreateId()
        {
            Guid guid = Guid.NewGuid();

            // Convert the GUID to an obfuscated long array 
            ulong[] longArray = GuidToLongArray(guid);
            ShuffleLongArray(longArray);

            return LongArrayToEncoded(longArray);
        }

        /// <summary>
        /// Packs the GUID's 16 bytes into four 32-bit values. Each ulong holds only a uint-sized
        /// result, so its upper 32 bits are always zero.
        /// </summary>
        private static ulong[] GuidToLongArray(Guid guid)
        {
            byte[] temp = guid.ToByteArray();
            ulong[] longArray = new ulong[4];

            // ToByteArray stores the first GUID field little-endian, so bytes 3..0 are taken high
            // to low. For GUID 00112233-4455-6677-8899-aabbccddeeff the bytes are 33 22 11 00,
            // which gives 0x00112233.
            longArray[0] = ((uint)temp[3] << 24) | ((uint)temp[2] << 16) | ((uint)temp[1] << 8) | ((uint)temp[0]);
            // The next two little-endian fields are each byte-swapped and joined; for the same
            // GUID, bytes 55 44 77 66 give 0x44556677.
            longArray[1] = ((uint)temp[5] << 24) | ((uint)temp[4] << 16) | ((uint)temp[7] << 8) | ((uint)temp[6]);
            // The last eight bytes are already in textual order and are taken as-is, four at a
            // time; for the same GUID this gives 0x8899AABB here and 0xCCDDEEFF below.
            longArray[2] = ((uint)temp[8] << 24) | ((uint)temp[9] << 16) | ((uint)temp[10] << 8) | ((uint)temp[11]);
            longArray[3] = ((uint)temp[12] << 24) | ((uint)temp[13] << 16) | ((uint)temp[14] << 8) | ((uint)temp[15]);
            return longArray;
        }

        private static void ShuffleLongArray(ulong[] longArray)
        {
        }

    }
}
