/*
 * Updates an organization's street address and an organization's interaction address by turning
 * each record into a positional parameter list for a stored-procedure transaction and running it
 * through TransactionClient. Each Impl method first fills default provider and read-only values
 * into the shared transaction scope. It then adds one In parameter per field and a trailing Out
 * success-code parameter, executes, and reads the success code from the result-set row whose index
 * equals that Out parameter's zero-based position. The public methods trace, guard against a null
 * argument and call Impl, while the async method hands the same Impl to _AsyncTaskTracker with a
 * completion step that raises the caller's handler.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Represents one instance of a user tracker.
    /// </summary>
    public partial class TrackerUser
    {
        /// <summary>
        /// Runs "spintx_update_OrgAddress" for one address. The caller must pass a non-null
        /// address, and both public entry points check this first. Thirteen In parameters are
        /// added, then the Out success code as the fourteenth, at zero-based index 13. The result
        /// checks below hard-code row 13, so adding or removing a parameter means changing every 13
        /// in this method.
        /// </summary>
        void UpdateOrganizationAddressImpl(OrganizationAddress organizationAddress)
        {
             // A new TransactionData per call. It is passed by ref to Execute, so the result set
             // and warning message are read from whatever object the variable holds after that
             // call.
             TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "UpdateOrganizationAddress";
            transactionData.TransactionName = "spintx_update_OrgAddress";


            // Set default transaction settings if transaction settings are not specified
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                // Overwritten only while the shared scope still holds the library default, so a
                // provider a caller set on the scope beforehand is kept.
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                // Same rule for ReadOnly: an explicit caller value stays, and only the default is
                // replaced with false.
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // @addressInstanceID

            TransactionParameter transactionParameter1 = new TransactionParameter();
            // Parameters carry no name, only a position, so the order of the Add calls is what
            // ties each value to its procedure argument. Each one is an In parameter, and a null
            // property is sent with DataType StringNull and no Value.
            transactionParameter1.Type = ParameterType.In;
            if (organizationAddress.AddressInstanceId == null)
            {
              transactionParameter1.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter1.DataType = ParameterDataType.Integer;
              // Values travel as text, so an AddressInstanceId of 42 is sent as DataType Integer
              // with Value "42".
              transactionParameter1.Value = organizationAddress.AddressInstanceId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter1);

            // @addressTypeID

            TransactionParameter transactionParameter2 = new TransactionParameter();
            transactionParameter2.Type = ParameterType.In;
            if (organizationAddress.AddressTypeId == null)
            {
              transactionParameter2.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter2.DataType = ParameterDataType.Integer;
              // Same null rule as the instance id: StringNull when absent, otherwise Integer text.
              transactionParameter2.Value = organizationAddress.AddressTypeId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter2);

            // @organizationID

            TransactionParameter transactionParameter3 = new TransactionParameter();
            transactionParameter3.Type = ParameterType.In;
            if (organizationAddress.OrganizationId == null)
            {
              transactionParameter3.DataType = ParameterDataType.StringNull;
            }
            else
            {
              // OrganizationId is sent as String rather than Integer, unlike the other ids, so its
              // ToString text passes through unchanged.
              transactionParameter3.DataType = ParameterDataType.String;
              transactionParameter3.Value = organizationAddress.OrganizationId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter3);

            // @streetAddress

            TransactionParameter transactionParameter4 = new TransactionParameter();
            transactionParameter4.Type = ParameterType.In;
            if (organizationAddress.StreetAddress == null)
            {
              transactionParameter4.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter4.DataType = ParameterDataType.String;
              // StreetAddress, City, State, Zip and Country all use the String/StringNull rule. An
              // empty string is not null, so it goes out as an empty String value rather than as
              // StringNull.
              transactionParameter4.Value = organizationAddress.StreetAddress.ToString();
            }
            transactionData.Parameters.Add(transactionParameter4);

            // @city

            TransactionParameter transactionParameter5 = new TransactionParameter();
            transactionParameter5.Type = ParameterType.In;
            if (organizationAddress.City == null)
            {
              transactionParameter5.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter5.DataType = ParameterDataType.String;
              transactionParameter5.Value = organizationAddress.City.ToString();
            }
            transactionData.Parameters.Add(transactionParameter5);

            // @state

            TransactionParameter transactionParameter6 = new TransactionParameter();
            transactionParameter6.Type = ParameterType.In;
            if (organizationAddress.State == null)
            {
              transactionParameter6.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter6.DataType = ParameterDataType.String;
              transactionParameter6.Value = organizationAddress.State.ToString();
            }
            transactionData.Parameters.Add(transactionParameter6);

            // @zip

            TransactionParameter transactionParameter7 = new TransactionParameter();
            transactionParameter7.Type = ParameterType.In;
            if (organizationAddress.Zip == null)
            {
              transactionParameter7.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter7.DataType = ParameterDataType.String;
              transactionParameter7.Value = organizationAddress.Zip.ToString();
            }
            transactionData.Parameters.Add(transactionParameter7);

            // @country

            TransactionParameter transactionParameter8 = new TransactionParameter();
            transactionParameter8.Type = ParameterType.In;
            if (organizationAddress.Country == null)
            {
              transactionParameter8.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter8.DataType = ParameterDataType.String;
              transactionParameter8.Value = organizationAddress.Country.ToString();
            }
            transactionData.Parameters.Add(transactionParameter8);

            // @isDefault

            TransactionParameter transactionParameter9 = new TransactionParameter();
            transactionParameter9.Type = ParameterType.In;
            if (organizationAddress.IsDefault == null)
            {
              // The Boolean flags differ from the other fields: when null, the DataType stays
              // Boolean and Value is never assigned, so the parameter keeps whatever Value a new
              // TransactionParameter starts with.
              transactionParameter9.DataType = ParameterDataType.Boolean;
            }
            else
            {
              transactionParameter9.DataType = ParameterDataType.Boolean;
              // bool.ToString gives "True" or "False", so a set flag is sent as that text.
              transactionParameter9.Value = organizationAddress.IsDefault.ToString();
            }
            transactionData.Parameters.Add(transactionParameter9);

            // @isDefaultAddrForLoca

            TransactionParameter transactionParameter10 = new TransactionParameter();
            transactionParameter10.Type = ParameterType.In;
            if (organizationAddress.IsDefaultAddressForLocation == null)
            {
              // Same null handling as IsDefault: Boolean type, no Value.
              transactionParameter10.DataType = ParameterDataType.Boolean;
            }
            else
            {
              transactionParameter10.DataType = ParameterDataType.Boolean;
              transactionParameter10.Value = organizationAddress.IsDefaultAddressForLocation.ToString();
            }
            transactionData.Parameters.Add(transactionParameter10);

            // @isDefaultAddrForIndi

            TransactionParameter transactionParameter11 = new TransactionParameter();
            transactionParameter11.Type = ParameterType.In;
            if (organizationAddress.IsDefaultAddressForIndividual == null)
            {
              // Same null handling as the other two flags.
              transactionParameter11.DataType = ParameterDataType.Boolean;
            }
            else
            {
              transactionParameter11.DataType = ParameterDataType.Boolean;
              transactionParameter11.Value = organizationAddress.IsDefaultAddressForIndividual.ToString();
            }
            transactionData.Parameters.Add(transactionParameter11);

            // @timestamp

            TransactionParameter transactionParameter12 = new TransactionParameter();
            transactionParameter12.Type = ParameterType.In;
            // SystemInsertDate fills the @timestamp slot. A null date is handled like the Boolean
            // flags, keeping the DateTime type with no Value.
            if (organizationAddress.SystemInsertDate == null)
            {
              transactionParameter12.DataType = ParameterDataType.DateTime;
            }
            else
            {
              transactionParameter12.DataType = ParameterDataType.DateTime;
              // The custom format with InvariantInfo gives culture-independent text, and the
              // escaped '-' and ':' stay literal instead of becoming culture separators. HH is
              // 24-hour time and fff is milliseconds, so 2:07:09 PM plus 250 ms renders its time
              // part as "14:07:09.250". The DateTime's Kind is not converted.
              transactionParameter12.Value = ((DateTime)organizationAddress.SystemInsertDate).ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", DateTimeFormatInfo.InvariantInfo);
            }
            transactionData.Parameters.Add(transactionParameter12);

            // @version

            TransactionParameter transactionParameter13 = new TransactionParameter();
            transactionParameter13.Type = ParameterType.In;
            if (organizationAddress.Version == null)
            {
              transactionParameter13.DataType = ParameterDataType.StringNull;
            }
            else
            {
              // Version is sent as Integer text, or as StringNull when absent.
              transactionParameter13.DataType = ParameterDataType.Integer;
              transactionParameter13.Value = organizationAddress.Version.ToString();
            }
            transactionData.Parameters.Add(transactionParameter13);
            
            // Success code output parameter
            TransactionParameter transactionParameter14 = new TransactionParameter();
            // The Out parameter is added last with no Value, at zero-based index 13. Its returned
            // value is read from the result set, not from this object.
            transactionParameter14.Type = ParameterType.Out;
            transactionParameter14.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter14);
            
            // The full TransactionData text, including every parameter value, goes to the verbose
            // trace.
            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // A false return is handled in the else branch. On true, the returned result set's
            // first table must hold the output rows.
            if (TransactionClient.Execute(ref transactionData))
            {
                // Log success and check result code
                Internal.TraceTopics.Tracker.note("Output parameters: ");               
                // At least 14 rows are needed for Rows[13] to exist. For example, a result with 13
                // rows falls to the else branch and throws the data-format exception.
                if(transactionData.ResultSet.Tables[0].Rows.Count > 13)
                {  
                    // When column 2 of row 13 equals the numeric IntegerNull code, column 3 is
                    // never read. Only a note is logged, and the method returns normally without a
                    // success-code check. Column 2 must hold integer text, or Convert.ToInt64
                    // throws a FormatException.
                    if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
                    }
                    else if(transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0)
                    {
                        // Convert.ToInt64 accepts the cell whether it holds a numeric type or
                        // numeric text.
                        Int64 successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][3]);
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", successCode);
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        // Passes the session's culture along with the code. Any exception raised
                        // here leaves Impl and is logged and rethrown by the calling wrapper.
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        // An empty column 3 is only logged: no check runs, and the method returns
                        // normally.
                        Internal.TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[13][3])");
                    }
                }
                else
                {
                    // Unexpected number of rows.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    // The row-count mismatch is logged at error level, then detailed at note
                    // level.
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError gets the detailed row count, while the exception carries only the
                    // generic DataFormatErrorString. Callers needing the count read
                    // TransactionClient.LastError, which with 10 rows ends "Row count is 10.".
                    TransactionClient.LastError = "Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // Reset runs on every exit path, since the defaults applied at the top change
                // shared scope state. The success-code path resets before
                // CheckSuccessCodeAndThrowIfError, since that call may throw.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // On an Execute failure the scope is reset first. The transaction's WarningMessage
                // is then logged and stored in LastError, while the exception itself carries the
                // generic TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibException;
            }

        }

        /// <summary>
        /// Updates Organizational Address.
        /// </summary>
        /// <param name="organizationAddress">The Organizational Address to update.</param>
        public void UpdateOrganizationAddress(OrganizationAddress organizationAddress)
        {
            // Both using blocks are disposed when the block exits, including when it throws, so
            // the session trace context set here ends with this call.
            using (TraceContext.SessionIdFromSession(_Session))
            using (var scope = Internal.TraceTopics.Tracker.scope())
            {
                Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null argument fails here, before the shared transaction scope is touched.
                    // Guard's exception then goes through the same log-and-rethrow catch as any
                    // other.
                    Guard.ArgumentNotNull(organizationAddress, "organizationAddress");
                   
                    UpdateOrganizationAddressImpl(organizationAddress);
                }
                catch (Exception ex)
                {
                    Internal.TraceTopics.Tracker.exception(ex);
                    // A bare throw keeps the original exception and stack trace, so callers see
                    // exactly what Impl or Guard raised, after one log entry here.
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates Organizational Address asynchronously.
        /// </summary>
        /// <param name="organizationAddress">The Organizational Address to update.</param>
        /// <param name="completedCallback">Event handler for the completed callback. When the event is fired you should check that args.Error is not null.</param>
        /// <param name="userState">Any object that you want to have returned in the completed callback.</param>
        public void UpdateOrganizationAddressAsync(OrganizationAddress organizationAddress, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // The task id is created first so that trace output here, in the worker and in the
            // completion method carries the same id. The later methods get it through
            // AsyncTrackerUserState.TaskId.
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            {
                Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The null check runs synchronously on the calling thread, so a null address
                    // throws to the caller instead of being reported through the callback.
                    Guard.ArgumentNotNull(organizationAddress, "organizationAddress");
                    // The state object carries the address, task id, callback and user state to
                    // the worker. The completion method later reads Exception, Cancelled and
                    // UserState from it.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(organizationAddress, asyncTaskId, completedCallback, userState);
                    // The worker runs the same Impl as the synchronous path, and the completion
                    // method turns the state into the event arguments given to completedCallback.
                    _AsyncTaskTracker.PerformTask(asyncState, UpdateOrganizationAddressAsyncPerformTask, UpdateOrganizationAddressAsyncCompleted);
                }
                catch (Exception ex)
                {
                    Internal.TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void UpdateOrganizationAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            // The session and task-id trace context is set again from the state, so log lines
            // written by Impl carry the task id created in UpdateOrganizationAddressAsync.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var scope = Internal.TraceTopics.Tracker.scope())
            {
                Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Uses the address captured in the state object, not a value passed to this
                    // method.
                    UpdateOrganizationAddressImpl(asyncState._OrganizationAddress);
                }
                catch (Exception ex)
                {
                    Internal.TraceTopics.Tracker.exception(ex);
                    // Rethrown to _AsyncTaskTracker after logging, rather than swallowed here.
                    throw;
                }
            }
        }

        private void UpdateOrganizationAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // AsyncCompletedEventArgs exposes the state's Exception as Error, which is what
                // the public documentation tells callers to check. Cancelled and UserState pass
                // through as given.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The handler is raised with this TrackerUser as sender. completedCallback is not
                // null-checked in this file, so a null handler reaches SafeRaise as it is.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, Internal.TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Same steps as the address update, but for "spintx_update_OrgConnection". Ten In
        /// parameters are followed by the Out success code as the eleventh, so every result check
        /// here reads row 10 instead of 13.
        /// </summary>
        void UpdateOrganizationInteractionAddressImpl(OrganizationInteractionAddress organizationInteractionAddress)
        {
             // A fresh TransactionData passed by ref to Execute, read back afterwards just as in
             // the address update.
             TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "UpdateOrgConnection";
            transactionData.TransactionName = "spintx_update_OrgConnection";


            // Set default transaction settings if transaction settings are not specified
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                // Replaced only while still at the library default, so a caller-chosen provider is
                // kept.
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                // ReadOnly is forced to false only when the caller left it at its default.
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // @InteractionAddressInstanceID

            TransactionParameter transactionParameter1 = new TransactionParameter();
            // The order differs from the address update: the organization id comes second, ahead
            // of the type ids. Because position alone identifies a parameter, reordering these
            // blocks changes which procedure argument gets each value.
            transactionParameter1.Type = ParameterType.In;
            if (organizationInteractionAddress.InteractionAddressInstanceId == null)
            {
              transactionParameter1.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter1.DataType = ParameterDataType.Integer;
              // An interaction address instance id of 7 is sent as Integer "7", and a null one as
              // StringNull.
              transactionParameter1.Value = organizationInteractionAddress.InteractionAddressInstanceId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter1);

            // @organizationId

            TransactionParameter transactionParameter2 = new TransactionParameter();
            transactionParameter2.Type = ParameterType.In;
            if (organizationInteractionAddress.OrganizationId == null)
            {
              transactionParameter2.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter2.DataType = ParameterDataType.String;
              // As in the address update, OrganizationId is sent as String text rather than
              // Integer.
              transactionParameter2.Value = organizationInteractionAddress.OrganizationId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter2);

            // @InteractionAddressTypeID

            TransactionParameter transactionParameter3 = new TransactionParameter();
            transactionParameter3.Type = ParameterType.In;
            if (organizationInteractionAddress.InteractionAddressTypeId == null)
            {
              transactionParameter3.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter3.DataType = ParameterDataType.Integer;
              // The type id uses the Integer/StringNull rule like the other numeric ids.
              transactionParameter3.Value = organizationInteractionAddress.InteractionAddressTypeId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter3);

            // @InteractionAddressSubtypeID

            TransactionParameter transactionParameter4 = new TransactionParameter();
            transactionParameter4.Type = ParameterType.In;
            if (organizationInteractionAddress.InteractionAddressSubtypeId == null)
            {
              transactionParameter4.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter4.DataType = ParameterDataType.Integer;
              // The subtype id is independent of the type id; each is null-checked on its own.
              transactionParameter4.Value = organizationInteractionAddress.InteractionAddressSubtypeId.ToString();
            }
            transactionData.Parameters.Add(transactionParameter4);

            // @value

            TransactionParameter transactionParameter5 = new TransactionParameter();
            transactionParameter5.Type = ParameterType.In;
            if (organizationInteractionAddress.Value == null)
            {
              transactionParameter5.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter5.DataType = ParameterDataType.String;
              // An empty string is not null, so it is sent as an empty String value rather than
              // StringNull.
              transactionParameter5.Value = organizationInteractionAddress.Value.ToString();
            }
            transactionData.Parameters.Add(transactionParameter5);

            // @isDefault

            TransactionParameter transactionParameter6 = new TransactionParameter();
            transactionParameter6.Type = ParameterType.In;
            if (organizationInteractionAddress.IsDefault == null)
            {
              // A null flag keeps the Boolean type and gets no Value, the same as the flags in the
              // address update.
              transactionParameter6.DataType = ParameterDataType.Boolean;
            }
            else
            {
              transactionParameter6.DataType = ParameterDataType.Boolean;
              // Sent as "True" or "False".
              transactionParameter6.Value = organizationInteractionAddress.IsDefault.ToString();
            }
            transactionData.Parameters.Add(transactionParameter6);

            // @IsDefaultForLocation

            TransactionParameter transactionParameter7 = new TransactionParameter();
            transactionParameter7.Type = ParameterType.In;
            if (organizationInteractionAddress.IsDefaultInteractionAddressForLocation == null)
            {
              // Same null handling as IsDefault.
              transactionParameter7.DataType = ParameterDataType.Boolean;
            }
            else
            {
              transactionParameter7.DataType = ParameterDataType.Boolean;
              transactionParameter7.Value = organizationInteractionAddress.IsDefaultInteractionAddressForLocation.ToString();
            }
            transactionData.Parameters.Add(transactionParameter7);

            // @IsDefaultForIndividual

            TransactionParameter transactionParameter8 = new TransactionParameter();
            transactionParameter8.Type = ParameterType.In;
            if (organizationInteractionAddress.IsDefaultInteractionAddressForIndividual == null)
            {
              // Same null handling as the other two flags.
              transactionParameter8.DataType = ParameterDataType.Boolean;
            }
            else
            {
              transactionParameter8.DataType = ParameterDataType.Boolean;
              transactionParameter8.Value = organizationInteractionAddress.IsDefaultInteractionAddressForIndividual.ToString();
            }
            transactionData.Parameters.Add(transactionParameter8);

            // @timestamp

            TransactionParameter transactionParameter9 = new TransactionParameter();
            transactionParameter9.Type = ParameterType.In;
            if (organizationInteractionAddress.SystemInsertDate == null)
            {
              // A null SystemInsertDate keeps the DateTime type with no Value.
              transactionParameter9.DataType = ParameterDataType.DateTime;
            }
            else
            {
              transactionParameter9.DataType = ParameterDataType.DateTime;
              // Same invariant "yyyy-MM-dd HH:mm:ss.fff" text as the address update's @timestamp.
              transactionParameter9.Value = ((DateTime)organizationInteractionAddress.SystemInsertDate).ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", DateTimeFormatInfo.InvariantInfo);
            }
            transactionData.Parameters.Add(transactionParameter9);

            // @version

            TransactionParameter transactionParameter10 = new TransactionParameter();
            transactionParameter10.Type = ParameterType.In;
            if (organizationInteractionAddress.Version == null)
            {
              // Version is sent as StringNull when absent, otherwise as Integer text.
              transactionParameter10.DataType = ParameterDataType.StringNull;
            }
            else
            {
              transactionParameter10.DataType = ParameterDataType.Integer;
              transactionParameter10.Value = organizationInteractionAddress.Version.ToString();
            }
            transactionData.Parameters.Add(transactionParameter10);
            
            // Success code output parameter
            TransactionParameter transactionParameter11 = new TransactionParameter();
            // The Out success code is the eleventh parameter, zero-based index 10, the row read
            // after Execute.
            transactionParameter11.Type = ParameterType.Out;
            transactionParameter11.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter11);
            
            // The whole parameter set is written to the verbose trace.
            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            if (TransactionClient.Execute(ref transactionData))
            {
                // Log success and check result code
                Internal.TraceTopics.Tracker.note("Output parameters: ");               
                // At least 11 rows are needed for Rows[10] to exist. A shorter result takes the
                // data-format error branch.
                if(transactionData.ResultSet.Tables[0].Rows.Count > 10)
                {  
                    // A column 2 equal to the IntegerNull code means column 3 is skipped, and the
                    // method returns normally after the final Reset.
                    if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL");
                    }
                    else if(transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0)
                    {
                        // The cell converts whether it holds numeric text or a numeric type.
                        Int64 successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][3]);
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", successCode);
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        // Any exception from the check leaves Impl and is logged and rethrown by
                        // UpdateOrganizationInteractionAddress.
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        // An empty column 3 is only logged, and no exception follows.
                        Internal.TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[10][3])");
                    }
                }
                else
                {
                    // Unexpected number of rows.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // The detail goes to LastError, while the thrown exception keeps the generic
                    // DataFormatErrorString.
                    TransactionClient.LastError = "Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // When the success-code check passes, this runs after the Reset made before it, so
                // the scope is reset twice on that path.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // On an Execute failure the scope is reset before the exception is built and
                // thrown.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibException;
            }

        }

        /// <summary>
        /// Updates a user's Organizational Interaction Address.
        /// </summary>
        /// <param name="organizationInteractionAddress">The user's Organizational Interaction Address to update.</param>
        public void UpdateOrganizationInteractionAddress(OrganizationInteractionAddress organizationInteractionAddress)
        {
            // Follows the same trace, guard and log-and-rethrow shape as
            // UpdateOrganizationAddress.
            using (TraceContext.SessionIdFromSession(_Session))
            using (var scope = Internal.TraceTopics.Tracker.scope())
            {
                Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null argument throws here, before Impl changes the shared transaction
                    // scope.
                    Guard.ArgumentNotNull(organizationInteractionAddress, "organizationInteractionAddress");
                   
                    UpdateOrganizationInteractionAddressImpl(organizationInteractionAddress);
                }
                catch (Exception ex)
                {
                    Internal.TraceTopics.Tracker.exception(ex);
                    // The original exception reaches the caller unchanged after being logged once.
                    throw;
                }
            }
        }
    }
}
