/*
 * Inserts annotations and individual addresses through a stored-procedure transaction and returns
 * the new row identifier, with a blocking form and a callback form for each. The public methods
 * open trace context, reject a null argument and delegate to a private Impl method. The async
 * forms put the argument into an AsyncTrackerUserState and queue two steps: a worker that calls
 * the same Impl, and a completion step that raises the caller's callback with the result. Each
 * Impl builds an ordered list of typed parameters and adjusts shared transaction settings on
 * TransactionClient. It then executes, reads the output id from a fixed row of the first result
 * table, and resets those settings before it returns or throws.
 */
using System;
using System.ComponentModel;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Represents the users class.
    /// </summary>
    public partial class TrackerUser
    {
        #region Public Methods

        #region Annotations

        /// <summary>
        /// Inserts an annotation and returns the new identifier.
        /// </summary>
        public long AddAnnotation(Annotation annotation)
        {
            // The session and trace scopes wrap the whole call, so the invoke message, any logged
            // exception and the Impl's own trace lines are all tagged with this session.
            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Null is rejected here, before any transaction settings are touched; the
                    // catch below logs it and rethrows.
                    Guard.ArgumentNotNull(annotation, "annotation");
                    return AddAnnotationImpl(annotation);
                }
                catch(Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // The bare throw keeps the original stack trace, so callers see the exception
                    // from the Impl or the guard unchanged after it has been logged.
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously inserts an annotation and returns the new identifier.
        /// </summary>
        /// <param name="annotation">The annotation to insert.</param>
        /// <param name="completedCallback">The <see cref="EventHandler"/> callback invoked upon completion.</param>
        /// <param name="userState">Optional <see cref="Object"/> state that is available to the completion callback.</param>
        public void AddAnnotationAsync(Annotation annotation, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, Object userState)
        {
            // The task id is created before the trace scopes so the same id tags this call's trace
            // lines and, through asyncState.TaskId, those of the worker and completion steps.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Validation happens on the calling thread, so a null annotation throws to the
                    // caller directly instead of arriving through the callback.
                    Guard.ArgumentNotNull(annotation, "annotation");
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(annotation, taskId, completedCallback, userState);
                    // The tracker receives the state together with the worker and completion
                    // methods; the state carries the annotation in and the new id back out through
                    // _LongReturn.
                    _AsyncTaskTracker.PerformTask(asyncState, AddAnnotationAsyncPerformTask, AddAnnotationAsyncCompleted);
                }
                catch(Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker step: runs the same Impl as the blocking method and stores its result on the
        /// shared state, where the completion step picks it up. Trace scopes are opened again
        /// because it runs as a separate call from the tracker, outside the caller's using blocks.
        /// </summary>
        private void AddAnnotationAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using(TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    asyncState._LongReturn = AddAnnotationImpl(asyncState._Annotation);
                }
                catch(Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // The exception is logged and rethrown from the worker rather than assigned
                    // here; the completion step reports asyncState.Exception and Cancelled as it
                    // finds them on the state.
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Completion step: builds the event args from the stored id, Exception, Cancelled and the
        /// caller's UserState, then raises the caller's callback with this object as sender.
        /// </summary>
        private void AddAnnotationAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                NewIdCompletedEventArgs<long> eventArgs = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, eventArgs, TraceTopics.Tracker);
            }
        }
        
        /// <summary>
        /// Builds the InsertAnnotation call from six input parameters followed by one integer
        /// output, in a fixed order. It executes the call and returns the output id, or 0 when the
        /// output cell is null or empty.
        /// </summary>
        private long AddAnnotationImpl(Annotation annotation)
        {
            TransactionData transactionData = new TransactionData
            {
                ProcedureName = "InsertAnnotation",
                TransactionName = "spintx_insert_annotation",
            }; 
            // The shared settings scope is only overwritten while it still holds the defaults, so
            // a Provider or ReadOnly value set by the caller beforehand survives; ReadOnly is
            // forced to false because this call writes.
            if(TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if(TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // Each nullable field maps to a pair of data types: the Null variant with no Value
            // when the field is empty, or the plain type with the value as text. For an Id of 42
            // the parameter is Integer with Value "42".
            TransactionParameter parameterAnnotationId = new TransactionParameter();
            parameterAnnotationId.Type = ParameterType.In;
            if(!annotation.Id.HasValue)
            {
                parameterAnnotationId.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameterAnnotationId.DataType = ParameterDataType.Integer;
                parameterAnnotationId.Value = annotation.Id.ToString();
            }
            transactionData.Parameters.Add(parameterAnnotationId);

            TransactionParameter parameterInteractionId = new TransactionParameter();
            parameterInteractionId.Type = ParameterType.In;
            if(annotation.InteractionId == null)
            {
                parameterInteractionId.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameterInteractionId.DataType = ParameterDataType.String;
                parameterInteractionId.Value = annotation.InteractionId.ToString();
            }
            transactionData.Parameters.Add(parameterInteractionId);

            TransactionParameter parameterIndividualId = new TransactionParameter();
            parameterIndividualId.Type = ParameterType.In;
            if(annotation.IndividualId == null)
            {
                parameterIndividualId.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameterIndividualId.DataType = ParameterDataType.String;
                parameterIndividualId.Value = annotation.IndividualId.ToString();
            }
            transactionData.Parameters.Add(parameterIndividualId);

            // A nullable bool's ToString yields "True" or "False", and that is the text sent with
            // the Boolean type.
            TransactionParameter parameterIsPrivate = new TransactionParameter();
            parameterIsPrivate.Type = ParameterType.In;
            if(!annotation.IsPrivate.HasValue)
            {
                parameterIsPrivate.DataType = ParameterDataType.BooleanNull;
            }
            else
            {
                parameterIsPrivate.DataType = ParameterDataType.Boolean;
                parameterIsPrivate.Value = annotation.IsPrivate.ToString();
            }
            transactionData.Parameters.Add(parameterIsPrivate);

            TransactionParameter parameterText = new TransactionParameter();
            parameterText.Type = ParameterType.In;
            // String fields are tested for null only; an empty string is sent as String with an
            // empty Value, not as StringNull.
            if(annotation.Text == null)
            {
                parameterText.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameterText.DataType = ParameterDataType.String;
                parameterText.Value = annotation.Text.ToString();
            }
            transactionData.Parameters.Add(parameterText);

            TransactionParameter parameterVersion = new TransactionParameter();
            parameterVersion.Type = ParameterType.In;
            if(!annotation.Version.HasValue)
            {
                parameterVersion.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameterVersion.DataType = ParameterDataType.Integer;
                parameterVersion.Value = annotation.Version.ToString();
            }
            transactionData.Parameters.Add(parameterVersion);

            // The output parameter is added seventh, at list position 6, the same index the result
            // parsing reads below. Inserting a parameter before it moves that position, and the
            // hard-coded row index must move with it.
            TransactionParameter parameterStoredId = new TransactionParameter();
            parameterStoredId.Type = ParameterType.Out;
            parameterStoredId.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameterStoredId);

            // Dumps the full parameter list at verbose level before execution, which helps when
            // matching result rows to parameters.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute takes the data by ref and fills ResultSet and WarningMessage; a false return
            // leads to the failure path at the end of the method.
            if(TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                // Stays 0 when the output cell is marked null or is empty, so callers receive 0
                // rather than an exception in those cases.
                long newId = 0;

                // Value is ID of new annotation in Rows[6][3]
                if(transactionData.ResultSet.Tables[0].Rows.Count > 6)
                {
                    // Column 2 of the row is compared with the numeric value of the IntegerNull
                    // data type and treated as the null marker. Otherwise column 3 holds the
                    // value, and it is read only when non-empty.
                    if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("newId:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
                    }
                    else if(transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
                    {
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][3]);
                        TraceTopics.Tracker.note("newId:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", newId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for newId (transactionData.ResultSet.Tables[0].Rows[6][3])");
                    }
                }
                else
                {
                    // A table with 6 or fewer rows has no row 6. Settings are reset before the
                    // throw so the next transaction starts from defaults, and LastError records
                    // the row count for diagnosis.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Resetting after a successful read returns the shared settings scope to defaults,
                // undoing the Provider and ReadOnly changes made at the start.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // return the ID for the inserted Information
                return newId;
            }

            // Failure path, reached when Execute returned false: settings are reset, the warning
            // message is logged and copied to LastError, and a generic execution error is thrown.
            TransactionClient.TransactionSettingsTransactionScope.Reset();

            IceLibException transactionExecutionError = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
            TransactionClient.LastError = transactionData.WarningMessage;
            throw transactionExecutionError;
        }
        #endregion

        #region IndividualAddress

        /// <summary>
        /// Inserts an individual address and returns the new identifier.
        /// </summary>
        public long AddIndividualAddress(IndividualAddress individualAddress)
        {
            // Same wrapper shape as AddAnnotation: trace scopes, null guard, Impl call, then log
            // and rethrow.
            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(individualAddress, "individualAddress");
                    return AddIndividualAddressImpl(individualAddress);
                }
                catch(Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Asynchronously inserts an individual address and returns the new identifier.
        /// </summary>
        /// <param name="individualAddress">The individual address to insert.</param>
        /// <param name="completedCallback">The <see cref="EventHandler"/> callback invoked upon completion.</param>
        /// <param name="userState">Optional <see cref="Object"/> state that is available to the completion callback.</param>
        public void AddIndividualAddressAsync(IndividualAddress individualAddress, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, Object userState)
        {
            // Mirrors AddAnnotationAsync, including the choice to validate on the caller's thread;
            // the worker reads the address back from the state's _IndividualAddress.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(individualAddress, "individualAddress");
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(individualAddress, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, AddIndividualAddressAsyncPerformTask, AddIndividualAddressAsyncCompleted);
                }
                catch(Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker step for addresses. Its result goes to the same _LongReturn field the annotation
        /// path uses, so one state type serves both.
        /// </summary>
        private void AddIndividualAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using(TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    asyncState._LongReturn = AddIndividualAddressImpl(asyncState._IndividualAddress);
                }
                catch(Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Raises the caller's callback with the stored id, exactly as the annotation completion
        /// step does, including the same callback field.
        /// </summary>
        private void AddIndividualAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                NewIdCompletedEventArgs<long> eventArgs = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, eventArgs, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Builds the InsertIndivAddress call from eleven input parameters followed by one integer
        /// output. Only the Provider default is replaced here; ReadOnly stays at whatever the
        /// shared scope already holds.
        /// </summary>
        private long AddIndividualAddressImpl(IndividualAddress individualAddress)
        {
            TransactionData transactionData = new TransactionData
            {
                ProcedureName = "InsertIndivAddress",
                TransactionName = "spintx_insert_indivaddress",
            };
            if(TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            // One variable is reused for every parameter. Each assignment creates a new
            // TransactionParameter first, so entries already added to the list are not altered.
            TransactionParameter parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(!individualAddress.AddressInstanceId.HasValue)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = individualAddress.AddressInstanceId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(!individualAddress.AddressTypeId.HasValue)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = individualAddress.AddressTypeId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(individualAddress.IndividualId == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = individualAddress.IndividualId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(individualAddress.StreetAddress == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = individualAddress.StreetAddress.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(individualAddress.City == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = individualAddress.City.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(individualAddress.State == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = individualAddress.State.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(individualAddress.Zip == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = individualAddress.Zip.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(individualAddress.Country == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value = individualAddress.Country.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(!individualAddress.IsDefault.HasValue)
            {
                parameter.DataType = ParameterDataType.BooleanNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Boolean;
                parameter.Value = individualAddress.IsDefault.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(!individualAddress.SystemInsertDate.HasValue)
            {
                parameter.DataType = ParameterDataType.DateTimeNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.DateTime;
                // The date is sent as text with a fixed pattern and the invariant culture, so the
                // result does not depend on the thread's culture. The escaped separators appear
                // literally, and fff gives three digits of milliseconds.
                parameter.Value = individualAddress.SystemInsertDate.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if(!individualAddress.Version.HasValue)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value = individualAddress.Version.ToString();
            }
            transactionData.Parameters.Add(parameter);

            // The output parameter is the twelfth added, at list position 11, matching the row
            // index read after execution.
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.Out;
            parameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            if(TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                // Parsing follows the annotation path's rules but uses row 11: a null marker or an
                // empty cell leaves 0, and otherwise column 3 is converted to long.
                long newId = 0;

                // Value is ID of new IndInst in Rows[11][3]
                if(transactionData.ResultSet.Tables[0].Rows.Count > 11)
                {
                    if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL");
                    }
                    else if(transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0)
                    {
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", newId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[11][3])");
                    }
                }
                else
                {
                    // Fewer than 12 rows means there is no row 11: settings are reset, the count
                    // is recorded in LastError, and a data format error is thrown.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // return the ID for the inserted Information
                return newId;
            }

            // Execution failed: the same reset, logging and LastError handling as the annotation
            // failure path.
            TransactionClient.TransactionSettingsTransactionScope.Reset();

            IceLibException transactionExecutionError = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
            TransactionClient.LastError = transactionData.WarningMessage;
            throw transactionExecutionError;
        }
        #endregion
        
        #endregion
    }
}
