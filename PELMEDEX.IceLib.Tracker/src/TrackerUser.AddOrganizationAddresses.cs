/*
 * Adds tracker directory records through stored-procedure transactions, in both synchronous and
 * callback-based forms. Each Impl method turns one object's fields into an ordered list of typed
 * transaction parameters, sending a null-typed parameter for each unset field. It runs the list
 * through TransactionClient and either returns a new id or throws IceLibException. The
 * interaction-address insert reads its new id back from the result set, while the organization
 * insert returns an id it creates itself before the call. The async methods check the argument,
 * pack it into an AsyncTrackerUserState and give _AsyncTaskTracker a work step, which stores the
 * id in that state, and a completion step, which passes it to the caller's callback.
 */
using System;
using System.Globalization;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// An IceLib interface for using the Tracker services.  Use the API provided
    /// by this class to perform user operations on the Tracker service on a per 
    /// session basis.
    /// </summary>
    public partial class TrackerUser
    {
        #region public AddOrganizationAddressAsync (AsyncPattern Method, Creates New Object)

        /// <summary>
        /// Asynchronously adds an Organization Address to the directory.
        /// </summary>
        /// <param name="organizationAddress">Fully configured OrganizationAddress object.  All values must be set up properly</param>
        /// <param name="completedCallback">Called when operation has completed, or operation has finished with exception or cancellation.</param>
        /// <param name="userState">User data provided in the completed event argument</param>
        public void AddOrganizationAddressAsync(OrganizationAddress organizationAddress, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
        {
            // The task id is taken before any trace scope opens, so the same value can tag this
            // call's trace lines and be stored in the state that the work and completion steps
            // read later.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerUserState asyncState;

            // The session and task trace scopes are disposed when this method returns, which can
            // be before the queued work has run; the two private steps open their own scopes
            // again.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null argument throws here, on the caller's thread, before any task is
                    // queued, so in that case the completion callback is never raised and the
                    // caller sees the exception directly.
                    Guard.ArgumentNotNull(organizationAddress, "organizationAddress");

                    // The state object carries everything the later steps need: the address (read
                    // back as _OrganizationAddress), the task id for tracing, the callback and the
                    // caller's userState, which comes back unchanged in the event args.
                    asyncState = new AsyncTrackerUserState(organizationAddress, taskId, completedCallback, userState);

                    // Kick off the async operation
                    _AsyncTaskTracker.PerformTask(asyncState, AddOrganizationAddressAsyncPerformTask, AddOrganizationAddressAsyncCompleted);
                }
                catch (Exception e)
                {
                    // Failures from the guard or from queuing are traced and then rethrown
                    // unchanged with throw, which keeps the original stack trace.
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step handed to PerformTask. It writes the new id into asyncState._LongReturn
        /// instead of returning it, because the completion step receives only the state object and
        /// reads the id from there.
        /// </summary>
        private void AddOrganizationAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            // The trace context is rebuilt from the session and from the task id saved in the
            // state, so this step's trace lines carry the same task id as the public call that
            // queued it.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                // This check runs only in debug builds; in release builds a missing address would
                // reach AddOrganizationAddressImpl unchanged.
                System.Diagnostics.Debug.Assert(asyncState._OrganizationAddress != null, "Improper OrganizationAddress state");

                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Do the task
                    asyncState._LongReturn = AddOrganizationAddressImpl(asyncState._OrganizationAddress);
                }
                catch (Exception e)
                {
                    // The exception is traced here and rethrown, so it leaves this step; the
                    // completion step reads any failure from asyncState.Exception and Cancelled
                    // rather than catching it itself.
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step handed to PerformTask. It does no database work; it only passes what the
        /// work step left in the state to the caller's callback.
        /// </summary>
        private void AddOrganizationAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            // The scopes are opened again with the stored task id so that tracing inside the
            // callback is tied to the same task.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Create the event-args with all the data that we have
                var args = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled,
                                                               asyncState.UserState);

                // Invoke the callback with guards
                EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        #endregion


        #region private AddOrganizationInteractionAddressImpl

        /// <summary>
        /// Adds an Organization Interaction Address to the directory.
        /// </summary>
        /// <param name="organizationInteractionAddress">Fully configured OrganizationInteractionAddress object.</param>
        /// <returns>long, containing the ID of the new object.</returns>
        private long AddOrganizationInteractionAddressImpl(OrganizationInteractionAddress organizationInteractionAddress)
        {
            // Builds ten input parameters and one output parameter, executes the transaction, then
            // takes the new id from row 10 of the first result table. It returns 0 when that row
            // reports a null or empty value, and throws IceLibException when execution fails or
            // the table has too few rows.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "InsertOrgConnection";
            // TransactionName is what the verbose trace before execution prints to identify this
            // call; ProcedureName is set alongside it on the same TransactionData.
            transactionData.TransactionName = "spintx_insert_orgconnection";

            // The provider is replaced with a fixed provider string only while it still equals
            // TransactionSettingDefaults.Provider, so a provider the user set is kept. Every
            // branch after execution calls Reset on the same settings object.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";

            // Interaction address instance
            TransactionParameter transactionParameter = new TransactionParameter();
            // Parameters get no names here, only a direction, a data type and a text value. Their
            // position in transactionData.Parameters is therefore the only thing that ties each
            // value to its place in the procedure call, so the order of these blocks must not
            // change.
            transactionParameter.Type = ParameterType.In;
            // Pattern for nullable ints: with a value, send Integer plus its text; without one,
            // send IntegerNull and leave Value unset. For example, an instance id of 7 is sent as
            // Integer "7", and a missing one as IntegerNull with no value.
            if (organizationInteractionAddress.InteractionAddressInstanceId.HasValue)
            {
                transactionParameter.DataType = ParameterDataType.Integer;
                transactionParameter.Value = organizationInteractionAddress.InteractionAddressInstanceId.ToString();
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.IntegerNull;
            }
            transactionData.Parameters.Add(transactionParameter);

            // Organization
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            // Reference-typed fields are tested against null instead of HasValue. A null field is
            // sent as StringNull with no value; any other value is sent as String using its
            // ToString text.
            if (organizationInteractionAddress.OrganizationId == null)
            {
                transactionParameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = organizationInteractionAddress.OrganizationId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            // Interaction address type
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (organizationInteractionAddress.InteractionAddressTypeId.HasValue)
            {
                transactionParameter.DataType = ParameterDataType.Integer;
                transactionParameter.Value = organizationInteractionAddress.InteractionAddressTypeId.ToString();
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.IntegerNull;
            }
            transactionData.Parameters.Add(transactionParameter);

            // Interaction address subtype
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (organizationInteractionAddress.InteractionAddressSubtypeId.HasValue)
            {
                transactionParameter.DataType = ParameterDataType.Integer;
                transactionParameter.Value = organizationInteractionAddress.InteractionAddressSubtypeId.ToString();
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.IntegerNull;
            }
            transactionData.Parameters.Add(transactionParameter);

            // Value
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            // Only null becomes StringNull. An empty string is still sent as a String parameter
            // whose value is empty, so the two cases stay distinct for the procedure.
            if (organizationInteractionAddress.Value == null)
            {
                transactionParameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.String;
                transactionParameter.Value = organizationInteractionAddress.Value.ToString();
            }
            transactionData.Parameters.Add(transactionParameter);

            // Default flag
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (organizationInteractionAddress.IsDefault.HasValue)
            {
                transactionParameter.DataType = ParameterDataType.Boolean;
                // Nullable<bool>.ToString on a set value gives "True" or "False", so boolean
                // parameters travel as that text together with the Boolean data type.
                transactionParameter.Value = organizationInteractionAddress.IsDefault.ToString();
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.BooleanNull;
            }
            transactionData.Parameters.Add(transactionParameter);

            // Default for location flag
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (organizationInteractionAddress.IsDefaultInteractionAddressForLocation.HasValue)
            {
                transactionParameter.DataType = ParameterDataType.Boolean;
                transactionParameter.Value = organizationInteractionAddress.IsDefaultInteractionAddressForLocation.ToString();
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.BooleanNull;
            }
            transactionData.Parameters.Add(transactionParameter);

            // Default for individual flag
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (organizationInteractionAddress.IsDefaultInteractionAddressForIndividual.HasValue)
            {
                transactionParameter.DataType = ParameterDataType.Boolean;
                transactionParameter.Value = organizationInteractionAddress.IsDefaultInteractionAddressForIndividual.ToString();
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.BooleanNull;
            }
            transactionData.Parameters.Add(transactionParameter);

            // System insert date
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (organizationInteractionAddress.SystemInsertDate.HasValue)
            {
                transactionParameter.DataType = ParameterDataType.DateTime;
                // The format writes a four-digit year, month and day, then 24-hour time with
                // milliseconds. The separators are escaped as literals and the invariant culture
                // is used, so the text does not change with the machine's regional settings.
                transactionParameter.Value = organizationInteractionAddress.SystemInsertDate.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", CultureInfo.InvariantCulture.DateTimeFormat);
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.DateTimeNull;
            }
            transactionData.Parameters.Add(transactionParameter);

            // Version
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
            if (organizationInteractionAddress.Version.HasValue)
            {
                transactionParameter.DataType = ParameterDataType.Integer;
                transactionParameter.Value = organizationInteractionAddress.Version.ToString();
            }
            else
            {
                transactionParameter.DataType = ParameterDataType.IntegerNull;
            }
            // Ten input parameters have been added by this point, at indexes 0 to 9, so the output
            // parameter below becomes index 10. That is the same index later read from the result
            // set.
            transactionData.Parameters.Add(transactionParameter);

            // New id (output)
            transactionParameter = new TransactionParameter();
            // The output parameter has only a direction and a data type; its value is read back
            // from the result set after execution, not from this object.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter);

            // The whole parameter list is written at verbose level before execution, so a failed
            // insert can be matched against the exact values that were sent.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // transactionData is passed by ref, and every later read, such as ResultSet or
            // WarningMessage, goes through this variable after the call returns.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // newId stays 0 unless the result row holds a non-empty value, so both a reported
                // null and an empty value make the method return 0 rather than throw.
                long newId = 0;

                // The first table needs at least 11 rows so that index 10 exists. With 10 or fewer
                // rows, execution has succeeded but the result is treated as malformed and the
                // else branch throws.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 10)
                {
                    // Column 2 of row 10 is compared with the numeric code of
                    // ParameterDataType.IntegerNull; a match means the procedure returned a null
                    // id. Convert.ToInt64 throws if that column does not hold integer text, and
                    // that exception leaves the method before any Reset call.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0)
                    {
                        // Column 3 holds the id value. For example, a cell containing "42" makes
                        // newId 42, and that value is traced and then returned.
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", newId);
                    }
                    else
                    {
                        // An empty column 3 is traced but is not an error; newId remains 0.
                        TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[10][3])");
                    }
                }
                else
                {
                    // Reset runs before the exception is built, so the settings are reset on this
                    // failure path as well as on success.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // The row count is stored in LastError. For example, a result table with 4
                    // rows sets LastError to the out-of-range message ending "Row count is 4.",
                    // while the thrown exception carries only DataFormatErrorString.
                    TransactionClient.LastError = "Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // After Reset, whatever newId holds is returned: the parsed id, or 0 when the row
                // reported null or empty.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return newId;
            }
            else
            {
                // Execute returned false. The settings are reset, the warning text from the
                // transaction is traced and copied into TransactionClient.LastError, and then an
                // IceLibException carrying only the generic TransactionExecutionErrorString is
                // thrown.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException iExc = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iExc;
            }
        }
        #endregion


        #region public long AddOrganizationInteractionAddress (SyncPattern Method, Returns New Object)

        /// <summary>
        /// Synchronously adds an Organization Interction Address to the directory.
        /// </summary>
        /// <param name="organizationInteractionAddress">Fully configured OrganizationInteractionAddress object.  All values must be set up properly</param>
        /// <returns>long, containing the ID of the object returned.</returns>
        public long AddOrganizationInteractionAddress(OrganizationInteractionAddress organizationInteractionAddress)
        {
            // Synchronous entry point: it runs AddOrganizationInteractionAddressImpl directly on
            // the caller's thread, inside session and trace scopes, and returns its id.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null argument fails here, before any parameter is built or the provider
                    // setting is touched.
                    Guard.ArgumentNotNull(organizationInteractionAddress, "organizationInteractionAddress");

                    // Any IceLibException from the Impl method, whether from execution or from a
                    // malformed result, reaches the caller through the catch below after it has
                    // been traced.
                    var tempVal = AddOrganizationInteractionAddressImpl(organizationInteractionAddress);

                    return tempVal;
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }
        #endregion


        #region public AddOrganizationInteractionAddressAsync (AsyncPattern Method, Creates New Object)

        /// <summary>
        /// Asynchronously adds an OrganizationInteractionAddress to the directory.
        /// </summary>
        /// <param name="organizationInteractionAddress">Fully configured OrganizationInteractionAddress object.  All required values must be set up properly</param>
        /// <param name="completedCallback">Called when operation has completed, or operation has finished with exception or cancellation.</param>
        /// <param name="userState">User data provided in the completed event argument</param>
        public void AddOrganizationInteractionAddressAsync(OrganizationInteractionAddress organizationInteractionAddress, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
        {
            // Same flow as AddOrganizationAddressAsync: the task id, the null guard and the state
            // packing all happen on the caller's thread, and only the Impl call runs as queued
            // work.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerUserState asyncState;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(organizationInteractionAddress, "organizationInteractionAddress");

                    // This AsyncTrackerUserState overload takes an OrganizationInteractionAddress;
                    // the work step reads it back as _OrganizationInteractionAddress.
                    asyncState = new AsyncTrackerUserState(organizationInteractionAddress, taskId, completedCallback, userState);

                    // Kick off the async operation
                    _AsyncTaskTracker.PerformTask(asyncState, AddOrganizationInteractionAddressAsyncPerformTask, AddOrganizationInteractionAddressAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for the interaction-address insert. It stores the id returned by
        /// AddOrganizationInteractionAddressImpl in _LongReturn, where the completion step reads
        /// it.
        /// </summary>
        private void AddOrganizationInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                // The check applies only to debug builds, against the field that this work step
                // reads.
                System.Diagnostics.Debug.Assert(asyncState._OrganizationInteractionAddress != null, "Improper OrganizationAddress state");

                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // If the Impl method throws, _LongReturn is not assigned here, and the
                    // exception is rethrown below after it has been traced.
                    asyncState._LongReturn = AddOrganizationInteractionAddressImpl(asyncState._OrganizationInteractionAddress);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the caller's callback with the id or the failure recorded in the state. It is
        /// built the same way as the completion step for organization addresses, using the same
        /// args type.
        /// </summary>
        private void AddOrganizationInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            // Scopes are opened again from the stored task id so that trace output inside the
            // callback is tied to this task.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Create the event-args with all the data that we have
                var args = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled,
                                                               asyncState.UserState);

                // Invoke the callback with guards
                EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        #endregion


        #region public AddOrganization (SyncPattern Method, Returns New Object)

        /// <summary>
        /// Synchronously adds an Organization to the directory.
        /// </summary>
        /// <param name="organization">Fully configured Organization object.  All required values must be set up properly</param>
        /// <returns>string, containing the ID of the object returned.</returns>
        private string AddOrganizationImpl(Organization organization)
        {
            // The organization id is created here, before any database call, and that same value
            // is returned on success. The procedure is not asked for an id, and no result set is
            // read.
            string id = CreateId();

            // Builds thirteen input parameters, all positional, and no output parameter; the order
            // of the blocks below is the order in which the values are sent.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "InsertOrganization";
            transactionData.TransactionName = "spintx_insert_organization";

            /* There is a bug in .Net remoting in .Net 2.0.  To work around this bug, we have to 
               check the value of TransactionSettings.Provider.  If ot matches TransactionSettingDefaults.Provider, then 
               we're going to change it to "PELMEDEX.I3DBTranSPProvider.1, instead
               Otherwise we will use whatever the user set up
             */

            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";

            //id_organization: id_organization	uniqueidentifier	
            try
            {
                // The generated id is the first parameter. If CreateId returns null, StringNull is
                // sent and the method still returns null after a successful execution.
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                if (id == null)
                {
                    transactionParameter.DataType = ParameterDataType.StringNull;
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = id.ToString();
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //organization_name: organization_name	nvarchar	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                // The name follows the string rule: null becomes StringNull, and any other value,
                // including an empty string, is sent as String.
                if (organization.Name == null)
                {
                    transactionParameter.DataType = ParameterDataType.StringNull;
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = organization.Name.ToString();
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //id_organizationtype: id_organizationtype	uniqueidentifier	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                // OrganizationTypeId is a nullable value sent as Integer text, or as IntegerNull
                // when it is unset.
                if (organization.OrganizationTypeId.HasValue)
                {
                    transactionParameter.DataType = ParameterDataType.Integer;
                    transactionParameter.Value = organization.OrganizationTypeId.ToString();
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.IntegerNull;
                }                
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //organization_bitflags_isactive: organization_bitflags_isactive	bit	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                // IsActive and IsPrivate are sent as Boolean "True"/"False" text, or as
                // BooleanNull when they are unset, so an unset flag is passed on as null rather
                // than as false.
                if (organization.IsActive.HasValue)
                {                    
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = organization.IsActive.ToString();
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.BooleanNull;
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //organization_bitflags_isprivate: organization_bitflags_isprivate	bit	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                if (organization.IsPrivate.HasValue)
                {                    
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = organization.IsPrivate.ToString();
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.BooleanNull;
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //id_organization_owner: id_organization_owner	uniqueidentifier	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                // OwnerId is checked against null rather than with HasValue and is sent as String
                // text.
                if (organization.OwnerId == null)
                {
                    transactionParameter.DataType = ParameterDataType.StringNull;
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = organization.OwnerId.ToString();
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //organization_externalid: organization_externalid	nvarchar	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                if (organization.ExternalId == null)
                {
                    transactionParameter.DataType = ParameterDataType.StringNull;
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = organization.ExternalId.ToString();
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //organization_externalsource: organization_externalsource	nvarchar	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                if (organization.ExternalSource == null)
                {
                    transactionParameter.DataType = ParameterDataType.StringNull;
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = organization.ExternalSource.ToString();
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //id_site: id_site	uniqueidentifier	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                // SiteId follows the nullable-integer rule: Integer text when it is set,
                // IntegerNull otherwise.
                if (organization.SiteId.HasValue)
                {                    
                    transactionParameter.DataType = ParameterDataType.Integer;
                    transactionParameter.Value = organization.SiteId.ToString();
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.IntegerNull;
                }                
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //id_applicationorganization: id_applicationorganization	uniqueidentifier	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                // ApplicationOrganizationId and UnknownIndividualId below both follow the string
                // rule: null becomes StringNull, and any other value becomes its ToString text.
                if (organization.ApplicationOrganizationId == null)
                {
                    transactionParameter.DataType = ParameterDataType.StringNull;
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = organization.ApplicationOrganizationId.ToString();
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //id_unknownindividual: id_unknownindividual	uniqueidentifier	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                if (organization.UnknownIndividualId == null)
                {
                    transactionParameter.DataType = ParameterDataType.StringNull;
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = organization.UnknownIndividualId.ToString();
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //systemmodifydate: systemmodifydate	datetime	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                if (organization.ModifyDateTime.HasValue)
                {                    
                    transactionParameter.DataType = ParameterDataType.DateTime;
                    // Uses the same invariant-culture format with escaped separators as the insert
                    // date in the interaction-address insert, so both methods send dates in one
                    // text form.
                    transactionParameter.Value = organization.ModifyDateTime.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", CultureInfo.InvariantCulture.DateTimeFormat);
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.DateTimeNull;
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            //version: version	int	
            try
            {
                TransactionParameter transactionParameter = new TransactionParameter();
                transactionParameter.Type = ParameterType.In;
                // Version is the last parameter, sent as Integer text or as IntegerNull.
                if (organization.Version.HasValue)
                {                    
                    transactionParameter.DataType = ParameterDataType.Integer;
                    transactionParameter.Value = organization.Version.ToString();
                }
                else
                {
                    transactionParameter.DataType = ParameterDataType.IntegerNull;
                }
                transactionData.Parameters.Add(transactionParameter);
            }
            catch (Exception e)
            {
                throw;
            }

            // The full parameter list is traced at verbose level before execution, in the same way
            // as in the interaction-address insert.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Success is decided only by Execute's return value. Nothing in ResultSet is checked,
            // and the locally generated id is returned once the settings have been reset.
            if (TransactionClient.Execute(ref transactionData))
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return id;
            }
            else
            {
                // Failure path matching the interaction-address insert: reset the settings, trace
                // the warning message, copy it into LastError, and throw an IceLibException that
                // carries only the generic execution-error string.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException iExc = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iExc;
            }
        }
        #endregion
    }
}
