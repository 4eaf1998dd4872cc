using System;
using System.ComponentModel;
using System.Globalization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using Object = System.Object;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        #region UpdateLocationAddress implementation...

        /// <summary>
        /// This method will update the specified location address object.
        /// </summary>
        /// <param name="locationAddress">The location address with data used to update the record in the database.</param>
        /// The specification for this transaction:
        /// Use procedure name "UpdateLocAddress" with transaction name "spintx_update_LocAddress".
        /// 
        ///  Table: LocAddress
        ///  ------------------------------------------------ 
        ///  locAddress_instanceID int(num)
        ///  locAddress_typeID int(num)
        ///  locInfo_locationID int(num)
        ///  locAddress_streetAddress varchar
        ///  locAddress_city varchar
        ///  locAddress_state varchar
        ///  locAddress_zip varchar
        ///  locAddress_country varchar
        ///  locAddress_isDefault bit(0/1) 
        ///  locAddress_isDefaultAddressForIndividual bit(0/1) 
        ///  locAddress_sysInsertDate sysdatetime
        ///  locAddress_version int(num)
        /// 
        /// Parameters (order is important):
        /// -------------------------------- 
        ///  1.  locAddress_instanceID TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Integer;  Value = locationAddress.AddressInstanceId.ToString() 
        ///  2.  locAddress_typeID TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Integer;  Value = locationAddress.AddressTypeId.ToString() 
        ///  3.  locInfo_locationID TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.String;  Value = locationAddress.LocationId.ToString() 
        ///  4.  locAddress_streetAddress TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.String;  Value = locationAddress.StreetAddress 
        ///  5.  locAddress_city TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.String;  Value = locationAddress.City 
        ///  6.  locAddress_state TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.String;  Value = locationAddress.State 
        ///  7.  locAddress_zip TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.String;  Value = locationAddress.Zip 
        ///  8.  locAddress_country TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.String;  Value = locationAddress.Country 
        ///  9.  locAddress_isDefault TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Boolean;  Value = locationAddress.IsDefault.ToString() 
        ///  10. locAddress_isDefaultAddressForIndividual TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Boolean;  Value = locationAddress.IsDefaultAddressForIndividual.ToString() 
        ///  11. locAddress_sysInsertDate TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.DateTime;  Value = locationAddress.SystemInsertDate.ToString("yyyy-MM-dd HH:mm:ss.fff") 
        ///  12. locAddress_version TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Integer;  Value = locationAddress.Version.ToString() 
        ///  13. successCode TransactionParameter.Type = ParameterType.Out;  DataType = ParameterDataType.Integer;   (Checked with CheckSuccessCodeAndThrowIfError.)
        private void UpdateLocationAddressImpl(LocationAddress locationAddress)
        {
            TransactionData transactionData = new TransactionData();

            transactionData.ProcedureName = @"UpdateLocAddress";
            transactionData.TransactionName = @"spintx_update_LocAddress";

            // The provider is only replaced while it still holds the default value, so a provider
            // set by the caller on this scope is kept. The same applies to ReadOnly below. This
            // update needs a writable transaction.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = @"PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }
            
            // Parameters are positional. Each Add must follow the procedure's parameter order in
            // the specification above, because the result rows are read back by index.
            TransactionParameter parameter;
            
            // Prepare the parameter for @"@locAddress_instanceID". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            // A missing integer is sent as ParameterDataType.IntegerNull with no Value. Missing strings
            // use StringNull, booleans BooleanNull, and dates DateTimeNull. Every slot is still
            // added, so the positions never shift.
            if (locationAddress.AddressInstanceId == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = locationAddress.AddressInstanceId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_typeID". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.AddressTypeId == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = locationAddress.AddressTypeId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locInfo_locationID". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            // The location id is passed as a String parameter even though the column is listed as
            // int(num), matching the specification above.
            if (locationAddress.LocationId == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = locationAddress.LocationId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_streetAddress". (DataType @"varchar")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.StreetAddress == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = locationAddress.StreetAddress.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_city". (DataType @"varchar")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.City == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = locationAddress.City.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_state". (DataType @"varchar")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.State == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = locationAddress.State.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_zip". (DataType @"varchar")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.Zip == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = locationAddress.Zip.ToString();
            }
            transactionData.Parameters.Add(parameter);
            
            // Prepare the parameter for @"@locAddress_country". (DataType @"varchar")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.Country == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = locationAddress.Country.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_isDefault". (DataType @"bit(0/1)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.IsDefault == null)
            {
                parameter.DataType = ParameterDataType.BooleanNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Boolean;
                parameter.Value = locationAddress.IsDefault.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_isDefaultAddressForIndividual". (DataType @"bit(0/1)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.IsDefaultAddressForIndividual == null)
            {
                parameter.DataType = ParameterDataType.BooleanNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Boolean;
                parameter.Value = locationAddress.IsDefaultAddressForIndividual.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_sysInsertDate". (DataType @"sysdatetime")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.SystemInsertDate == null)
            {
                parameter.DataType = ParameterDataType.DateTimeNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.DateTime;
                // The invariant culture keeps the separators and digits fixed whatever the thread
                // culture is. The "fff" part keeps millisecond precision, for example a time of
                // 14:05:09.250 is written as "14:05:09.250".
                parameter.Value = locationAddress.SystemInsertDate.Value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locAddress_version". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationAddress.Version == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = locationAddress.Version.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@successCode". (DataType @"int(num)")
            parameter = new TransactionParameter();
            // This output slot has no Value. Its result comes back in row 12 of the result set,
            // not in this object.
            parameter.Type = ParameterType.Out;
            parameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter);

            // The whole transaction data, including every parameter value, is written at verbose
            // level before execution.
            TraceTopics.Tracker.verbose(@"Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note(@"Output parameters: ");

                // The procedure returns one result row per parameter, in the order they were
                // added. successCode is the 13th parameter, so its row is index 12. Without this
                // count check, a short result set would fail with an index error instead of the
                // data-format error below.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 12) {
                    // Column 2 of a parameter row is read as a null flag, and a value of 1 means
                    // the output came back NULL. Column 3 holds the value itself and is only read
                    // when the flag is not 1.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length > 0)
                    {
                        long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][3]);
                        TraceTopics.Tracker.note(@"successCode:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", successCode);
                        // A nonzero or unexpected status is turned into an exception here, using
                        // the session culture for the message. This is the only place the stored
                        // procedure's own result can fail the update.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else {
                        TraceTopics.Tracker.note(@"No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[12][3])");
                    }
                }
                else {
                    // The scope settings are reset before throwing, so the Provider and ReadOnly
                    // values set above do not carry over to the next transaction on this client.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error(@"The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(@"Error Details:  Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError keeps the detailed row-count text, while the exception carries
                    // only the generic DataFormatErrorString.
                    TransactionClient.LastError = @"Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + @".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // This reset runs on the success paths of the row-count branch, so the next
                // transaction starts from default settings.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // The reset runs before the throw, for the same reason as in the format-error
                // branch.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The exception is built from TransactionExecutionErrorString. The transaction's
                // own WarningMessage goes only to the trace and to LastError.
                IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error(@"Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw exception;
            }
        }

        /// <summary>
        /// This method will update the specified location address object.
        /// </summary>
        /// <param name="locationAddress">The location address with data used to update the record in the database.</param>
        public void UpdateLocationAddress(LocationAddress locationAddress)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status(@"Invoked.");
                    try {
                        // The null check runs inside the try, so a null argument is traced before
                        // it is rethrown to the caller.
                        Guard.ArgumentNotNull(locationAddress, @"locationAddress");

                        UpdateLocationAddressImpl(locationAddress);
                    }
                    catch (Exception e) {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This method will update the specified location address object asynchronously.
        /// </summary>
        /// <param name="locationAddress">The location address with data used to update the record in the database.</param>
        /// <param name="completedCallback">The callback method to invoke when the operation is finished.</param>
        /// <param name="userState">A user defined state to be used when invoking the supplied completedCallback.</param>
        public void UpdateLocationAddressAsync(LocationAddress locationAddress, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created first so that the trace context below and the async state
            // both carry the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status(@"Invoked.");
                    try
                    {
                        // Validation happens on the calling thread. A null argument is thrown to
                        // the caller directly and never reaches completedCallback.
                        Guard.ArgumentNotNull(locationAddress, @"locationAddress");

                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(locationAddress, taskId, completedCallback, userState);

                        // PerformTask receives the work method and the completion method. The
                        // completion method raises completedCallback with the state's Exception,
                        // Cancelled and UserState.
                        _AsyncTaskTracker.PerformTask(asyncState,
                            UpdateLocationAddressAsyncPerformTask,
                            UpdateLocationAddressAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This is the worker body for the async update. It restores the session and task-id trace
        /// context, because this may run away from the thread that called
        /// UpdateLocationAddressAsync.
        /// </summary>
        private void UpdateLocationAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Tracker.scope())
                    {
                        TraceTopics.Tracker.status(@"Invoked.");
                        try
                        {
                            UpdateLocationAddressImpl(asyncState._LocationAddress);
                        }
                        catch (Exception e)
                        {
                            TraceTopics.Tracker.exception(e);
                            // The exception is rethrown after tracing, so it propagates out of the
                            // worker rather than being swallowed here.
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completion builds AsyncCompletedEventArgs from the async state. Callers must check
        /// args.Error rather than expect an exception, since failures in the worker reach the
        /// callback this way.
        /// </summary>
        private void UpdateLocationAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                        asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                    // The callback is raised through EventHelper.SafeRaise, with this TrackerUser
                    // as the sender.
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
                }
            }
        }
        #endregion

        #region UpdateLocationInteractionAddress implementation...

        /// <summary>
        /// This method will update the specified location address object.
        /// </summary>
        /// <param name="locationInteractionAddress">The location address with data used to update the record in the database.</param>
        /// The specification for this transaction:
        /// Use procedure name "UpdateLocConnection" with transaction name "spintx_update_LocConnection".
        /// 
        ///  Table: LocConnection
        ///  ------------------------------------------------ 
        ///  locConnection_instanceID int(num)
        ///  locInfo_locationID int(num)
        ///  locConnection_typeID int(num)
        ///  locConnection_subtypeID int(num)
        ///  locConnection_value varchar
        ///  locConnection_bIsDefault bit(0/1) 
        ///  locConnection_bIsDefaultForIndividual bit(0/1) 
        ///  locConnection_sysInsertDate sysdatetime
        ///  locConnection_version int(num)
        /// 
        /// Parameters (order is important):
        /// -------------------------------- 
        ///  1.  locConnection_instanceID TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Integer;  Value = locationInteractionAddress.InteractionAddressInstanceId.ToString() 
        ///  2.  locInfo_locationID TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.String;  Value = locationInteractionAddress.LocationId.ToString() 
        ///  3.  locConnection_typeID TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Integer;  Value = locationInteractionAddress.InteractionAddressTypeId.ToString() 
        ///  4.  locConnection_subtypeID TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Integer;  Value = locationInteractionAddress.InteractionAddressSubtypeId.ToString() 
        ///  5.  locConnection_value TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.String;  Value = locationInteractionAddress.Value.ToString() 
        ///  6.  locConnection_bIsDefault TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Boolean;  Value = locationInteractionAddress.IsDefault.ToString() 
        ///  7.  locConnection_bIsDefaultForIndividual TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Boolean;  Value = locationInteractionAddress.IsDefaultAddressForIndividual.ToString() 
        ///  8.  locConnection_sysInsertDate TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.DateTime;  Value = locationInteractionAddress.SystemInsertDate.ToString("yyyy-MM-dd HH:mm:ss.fff") 
        ///  9.  locConnection_version TransactionParameter.Type = ParameterType.In;  DataType = ParameterDataType.Integer;  Value = locationInteractionAddress.Version.ToString() 
        ///  10. successCode TransactionParameter.Type = ParameterType.Out;  DataType = ParameterDataType.Integer;   (Checked with CheckSuccessCodeAndThrowIfError.)
        private void UpdateLocationInteractionAddressImpl(LocationInteractionAddress locationInteractionAddress)
        {
            TransactionData transactionData = new TransactionData();

            transactionData.ProcedureName = @"UpdateLocConnection";
            transactionData.TransactionName = @"spintx_update_LocConnection";

            // The provider is only set when the scope still has the default, so a caller's
            // explicit choice wins. ReadOnly is forced to false the same way because this call
            // writes.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = @"PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }
            
            // Parameters are positional and must stay in the order listed in the specification.
            // The status row index 9 depends on this order.
            TransactionParameter parameter;
            
            // Prepare the parameter for @"@locConnection_instanceID". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            // A null instance id becomes an Empty parameter with no Value, so the slot stays in
            // place.
            if (locationInteractionAddress.InteractionAddressInstanceId == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = locationInteractionAddress.InteractionAddressInstanceId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locInfo_locationID". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            // The location id is sent as a String, or as StringNull when it is missing, as the
            // specification lists it.
            if (locationInteractionAddress.LocationId == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = locationInteractionAddress.LocationId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locConnection_typeID". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationInteractionAddress.InteractionAddressTypeId == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = locationInteractionAddress.InteractionAddressTypeId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locConnection_subtypeID". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationInteractionAddress.InteractionAddressSubtypeId == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = locationInteractionAddress.InteractionAddressSubtypeId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locConnection_value". (DataType @"varchar")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationInteractionAddress.Value == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = locationInteractionAddress.Value.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locConnection_bIsDefault". (DataType @"bit(0/1)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationInteractionAddress.IsDefault == null)
            {
                parameter.DataType = ParameterDataType.BooleanNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Boolean;
                parameter.Value = locationInteractionAddress.IsDefault.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locConnection_bIsDefaultForIndividual". (DataType @"bit(0/1)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationInteractionAddress.IsDefaultAddressForIndividual == null)
            {
                parameter.DataType = ParameterDataType.BooleanNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Boolean;
                parameter.Value = locationInteractionAddress.IsDefaultAddressForIndividual.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locConnection_sysInsertDate". (DataType @"sysdatetime")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationInteractionAddress.SystemInsertDate == null)
            {
                parameter.DataType = ParameterDataType.DateTimeNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.DateTime;
                // The date is written in the invariant culture with milliseconds, in the same form
                // as for location addresses.
                parameter.Value = locationInteractionAddress.SystemInsertDate.Value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@locConnection_version". (DataType @"int(num)")
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;

            if (locationInteractionAddress.Version == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = locationInteractionAddress.Version.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // Prepare the parameter for @"@successCode". (DataType @"int(num)")
            parameter = new TransactionParameter();
            // This is the output slot for the status code. It is read back from result row 9.
            parameter.Type = ParameterType.Out;
            parameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter);

            TraceTopics.Tracker.verbose(@"Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note(@"Output parameters: ");

                // The LocConnection procedure takes ten parameters, so successCode is the 10th and
                // its result row is index 9. Five or more rows short of that, or any count up to
                // 9, goes to the format-error branch.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 9) {
                    // This uses the same layout as the address update: column 2 equal to 1 means
                    // NULL, and column 3 holds the value.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0)
                    {
                        long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][3]);
                        TraceTopics.Tracker.note(@"successCode:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", successCode);
                        // The procedure's status is checked here. A failing code throws out of the
                        // Impl method.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else {
                        TraceTopics.Tracker.note(@"No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[9][3])");
                    }
                }
                else {
                    // Reset before throwing, so this transaction's Provider and ReadOnly settings
                    // do not leak into later calls.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error(@"The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(@"Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = @"Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + @".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Reset after a completed read of the status row.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
            else
            {
                // Reset before reporting the execution failure. LastError receives the
                // transaction's WarningMessage.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error(@"Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw exception;
            }
        }

        /// <summary>
        /// This method will update the specified location address object.
        /// </summary>
        /// <param name="locationInteractionAddress">The location address with data used to update the record in the database.</param>
        public void UpdateLocationInteractionAddress(LocationInteractionAddress locationInteractionAddress)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status(@"Invoked.");
                    try {
                        // The null check is inside the try, so the ArgumentNullException is traced
                        // before being rethrown.
                        Guard.ArgumentNotNull(locationInteractionAddress, @"locationInteractionAddress");

                        UpdateLocationInteractionAddressImpl(locationInteractionAddress);
                    }
                    catch (Exception e) {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This method will update the specified location address object asynchronously.
        /// </summary>
        /// <param name="locationInteractionAddress">The location address with data used to update the record in the database.</param>
        /// <param name="completedCallback">The callback method to invoke when the operation is finished.</param>
        /// <param name="userState">A user defined state to be used when invoking the supplied completedCallback.</param>
        public void UpdateLocationInteractionAddressAsync(LocationInteractionAddress locationInteractionAddress, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id comes first so every trace line of this call, and the async state, share
            // it.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status(@"Invoked.");
                    try
                    {
                        // A null argument is raised synchronously to the caller and is not
                        // reported through completedCallback.
                        Guard.ArgumentNotNull(locationInteractionAddress, @"locationInteractionAddress");

                        // The interaction address, the task id, the callback and the user state
                        // are carried together to the worker and to completion.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(locationInteractionAddress, taskId, completedCallback, userState);

                        // PerformTask is given the worker method and the completion method that
                        // raises completedCallback.
                        _AsyncTaskTracker.PerformTask(asyncState,
                            UpdateLocationInteractionAddressAsyncPerformTask,
                            UpdateLocationInteractionAddressAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }
        #endregion
    }
}
