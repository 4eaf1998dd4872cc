/*
 * Inserts location address and location interaction address records. Each object's properties
 * become an ordered list of typed stored-procedure parameters, which run through
 * TransactionClient, and the new identifier is read back from a fixed row of the returned result
 * table. Public synchronous methods check the argument, set up tracing context and hand off to the
 * matching Impl method. The Async variant packs the argument, a task id, the callback and user
 * state into an AsyncTrackerUserState and gives a work step and a completion step to
 * _AsyncTaskTracker. Each Impl method may switch the shared TransactionSettingsTransactionScope
 * provider before executing, and it calls Reset on that scope wherever it returns or throws its
 * own exception.
 */
using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using System.Globalization;
using System.Security.Cryptography;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        /// <summary>
        /// Builds twelve input parameters and one integer output parameter in a fixed order,
        /// executes them, and returns the id found in result row 12. It returns 0 when that row
        /// reports a null type or an empty value. A failed execution, or a result table with 12
        /// rows or fewer, throws IceLibException.
        /// </summary>
        long AddLocationAddressImpl(LocationAddress locationAddress)
    {

        // TransactionName is also the name the verbose trace prints before execution.
        var transactionData = new TransactionData{ProcedureName = "InsertLocAddress", TransactionName = "spintx_insert_locaddress"};

        // The provider is overwritten only while the shared scope still holds the default, so a
        // provider already set on the scope is kept. Every exit below calls Reset on this same
        // scope.
        if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
        {
            TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
        }

        // No parameter is given a name, so its position in Parameters is its only identity. The
        // twelve inputs take indexes 0 through 11 and the output lands at index 12, which is the
        // row read after execution. Adding, removing or reordering an input shifts that index.
        var inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        // Every property follows one pattern: null becomes the matching *Null data type with Value
        // left unset, and anything else becomes the plain type with the value as a string.
        if(locationAddress.AddressInstanceId == null) {
            inputParm.DataType = ParameterDataType.IntegerNull;
        } else {
            inputParm.DataType = ParameterDataType.Integer;
            inputParm.Value = locationAddress.AddressInstanceId.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.AddressTypeId == null) {
            inputParm.DataType = ParameterDataType.IntegerNull;
        } else {
            inputParm.DataType = ParameterDataType.Integer;
            inputParm.Value = locationAddress.AddressTypeId.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.LocationId == null) {
            inputParm.DataType = ParameterDataType.StringNull;
        } else {
            inputParm.DataType = ParameterDataType.String;
            inputParm.Value = locationAddress.LocationId.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.StreetAddress == null) {
            inputParm.DataType = ParameterDataType.StringNull;
        } else {
            inputParm.DataType = ParameterDataType.String;
            inputParm.Value = locationAddress.StreetAddress.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.City == null) {
            inputParm.DataType = ParameterDataType.StringNull;
        } else {
            inputParm.DataType = ParameterDataType.String;
            inputParm.Value = locationAddress.City.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.State == null) {
            inputParm.DataType = ParameterDataType.StringNull;
        } else {
            inputParm.DataType = ParameterDataType.String;
            inputParm.Value = locationAddress.State.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.Zip == null) {
            inputParm.DataType = ParameterDataType.StringNull;
        } else {
            inputParm.DataType = ParameterDataType.String;
            inputParm.Value = locationAddress.Zip.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.Country == null) {
            inputParm.DataType = ParameterDataType.StringNull;
        } else {
            inputParm.DataType = ParameterDataType.String;
            inputParm.Value = locationAddress.Country.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        // A non-null nullable bool turns into "True" or "False" through ToString.
        if(locationAddress.IsDefault == null) {
            inputParm.DataType = ParameterDataType.BooleanNull;
        } else {
            inputParm.DataType = ParameterDataType.Boolean;
            inputParm.Value = locationAddress.IsDefault.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.IsDefaultAddressForIndividual == null) {
            inputParm.DataType = ParameterDataType.BooleanNull;
        } else {
            inputParm.DataType = ParameterDataType.Boolean;
            inputParm.Value = locationAddress.IsDefaultAddressForIndividual.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.SystemInsertDate == null) {
            inputParm.DataType = ParameterDataType.DateTimeNull;
        } else {
            inputParm.DataType = ParameterDataType.DateTime;
            // The backslashes escape the separators and the invariant format info is passed. The
            // text is therefore year-month-day with a 24-hour clock and three millisecond digits,
            // whatever the thread's culture.
            inputParm.Value = locationAddress.SystemInsertDate.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", DateTimeFormatInfo.InvariantInfo);
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationAddress.Version == null) {
            inputParm.DataType = ParameterDataType.IntegerNull;
        } else {
            inputParm.DataType = ParameterDataType.Integer;
            inputParm.Value = locationAddress.Version.ToString();
        }
        transactionData.Parameters.Add(inputParm);

        // This single output parameter carries the new id. It is declared Integer, while the
        // method returns long, and its value is parsed later with Convert.ToInt64.
        var outputParm = new TransactionParameter {
            Type = ParameterType.Out,
            DataType = ParameterDataType.Integer
        };
        transactionData.Parameters.Add(outputParm);

        // The whole parameter list is traced before execution, so verbose logs show what was sent
        // even when Execute reports failure.
        TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",transactionData.TransactionName, transactionData.ToString());
        // Execute takes transactionData by ref, so ResultSet and WarningMessage are read from
        // whatever object the call leaves in the variable.
        var success = TransactionClient.Execute(ref transactionData);

        if(success)
        {
            TraceTopics.Tracker.note("Output parameters: ");
            // Stays 0 when the output row reports a null type or an empty value, so callers get 0
            // rather than an exception in those two cases.
            long newId = 0;
            // Rows.Count must exceed 12 for row index 12 to exist. For example, a table of exactly
            // 12 rows, one per input, goes to the error branch.
            if(transactionData.ResultSet.Tables[0].Rows.Count >12) {
                // Column 2 of the row is parsed as a number and compared with the IntegerNull data
                // type code, and column 3 holds the value itself. A match means the procedure
                // returned no id, and newId stays 0.
                if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.IntegerNull) {
                    TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL");
                }else{
                    // An empty column 3 is logged rather than parsed, because Convert.ToInt64 on
                    // an empty string would throw.
                    if(transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length >0) {
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", newId);
                    }else{
                        TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[12][3])");
                    }
                }
            } else {
                // Reset runs before the throw so the provider change made above does not stay on
                // the shared scope.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                TraceTopics.Tracker.note("Error Details:  Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                // LastError receives the detailed row-count text, while the thrown exception
                // carries only the generic DataFormatErrorString.
                TransactionClient.LastError = "Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                throw new IceLibException(TransactionClient.DataFormatErrorString);
            }

            TransactionClient.TransactionSettingsTransactionScope.Reset();
            return newId;
        }

        // Reached only when Execute reports failure. The warning text is logged and stored in
        // LastError, but the exception message is the fixed TransactionExecutionErrorString.
        TransactionClient.TransactionSettingsTransactionScope.Reset();
        var iex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
        TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}",transactionData.WarningMessage);
        TransactionClient.LastError = transactionData.WarningMessage;
        throw iex;
    }

        /// <summary>
        /// Tags tracing with the session id and a scope for this call, and rejects a null argument
        /// through Guard before any transaction work. Any exception is traced and rethrown with
        /// throw; so its original stack trace is kept.
        /// </summary>
        public long AddLocationAddress(LocationAddress locationAddress)
        {
            // Both using blocks end before the method returns or rethrows, so trace context stays
            // limited to this call.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(locationAddress, "locationAddress");

                    return AddLocationAddressImpl(locationAddress);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts the insert through _AsyncTaskTracker and returns without waiting. The id reaches
        /// completedCallback in a NewIdCompletedEventArgs&lt;long&gt; together with userState. A
        /// null argument is rejected here, on the caller's thread, before any task is scheduled.
        /// </summary>
        public void AddLocationAddressAsync(LocationAddress locationAddress, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
        {
            // The task id is created before the trace contexts are entered, so the IceLibTaskId
            // context, the state object and the later work and completion steps all share one id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(locationAddress, "locationAddress");

                    // The two callbacks receive only this state object, so it has to carry the
                    // argument, the task id, the callback and the user state.
                    var state = new AsyncTrackerUserState(locationAddress, taskId, completedCallback, userState);

                    // The work step stores its result on the state, and the completion step reads
                    // that result back from it.
                    _AsyncTaskTracker.PerformTask(state, AddLocationAddressAsyncPerformTask, AddLocationAddressAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

    /// <summary>
    /// Work step of the asynchronous insert. It re-enters the session and task-id trace contexts
    /// from the state, then stores the Impl result in _LongReturn for the completion step.
    /// Exceptions are traced and rethrown to the task tracker.
    /// </summary>
    void AddLocationAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
    {
        using (TraceContext.SessionIdFromSession(_Session))
        using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
        using (TraceTopics.Tracker.scope())
        {
            TraceTopics.Tracker.status("Invoked.");

            try
            {

                // _LocationAddress is the argument captured when AddLocationAddressAsync built the
                // state.
                asyncState._LongReturn = AddLocationAddressImpl(asyncState._LocationAddress);
            }
            catch (Exception ex)
            {
                TraceTopics.Tracker.exception(ex);
                throw;
            }
        }
        }

        /// <summary>
        /// Completion step. It wraps the stored id, the state's Exception and Cancelled values and
        /// the caller's user state into event arguments. It then raises the stored callback through
        /// EventHelper.SafeRaise, with this TrackerUser as sender and the Tracker trace topic.
        /// </summary>
        void AddLocationAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The id is passed regardless of Exception or Cancelled, so a handler has to look
                // at those values to know whether the id is meaningful.
                var handler = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, handler, TraceTopics.Tracker);
            }
        }


        /// <summary>
        /// Same flow as AddLocationAddressImpl, but with nine inputs, so the output parameter sits
        /// at index 9 and the id is read from row 9. It throws IceLibException when execution fails
        /// or the table has 9 rows or fewer. It returns 0 when row 9 reports a null type or an
        /// empty value.
        /// </summary>
        long AddLocationInteractionAddressImpl(LocationInteractionAddress locationInteractionAddress)
    {

        var transactionData = new TransactionData{ProcedureName = "InsertLocConnection", TransactionName = "spintx_insert_locconnection"};

        // Same provider rule as the address insert: the provider is replaced only while the shared
        // scope still has the default, and every exit below calls Reset.
        if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
        {
            TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
        }

        // The inputs take indexes 0 through 8 in exactly this order, and the output parameter
        // added after them becomes index 9. Inserting a parameter anywhere here moves the row the
        // id is read from.
        var inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationInteractionAddress.InteractionAddressInstanceId == null) {
            inputParm.DataType = ParameterDataType.IntegerNull;
        } else {
            inputParm.DataType = ParameterDataType.Integer;
            inputParm.Value = locationInteractionAddress.InteractionAddressInstanceId.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationInteractionAddress.LocationId == null) {
            inputParm.DataType = ParameterDataType.StringNull;
        } else {
            inputParm.DataType = ParameterDataType.String;
            inputParm.Value = locationInteractionAddress.LocationId.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationInteractionAddress.InteractionAddressTypeId == null) {
            inputParm.DataType = ParameterDataType.IntegerNull;
        } else {
            inputParm.DataType = ParameterDataType.Integer;
            inputParm.Value = locationInteractionAddress.InteractionAddressTypeId.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationInteractionAddress.InteractionAddressSubtypeId == null) {
            inputParm.DataType = ParameterDataType.IntegerNull;
        } else {
            inputParm.DataType = ParameterDataType.Integer;
            inputParm.Value = locationInteractionAddress.InteractionAddressSubtypeId.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationInteractionAddress.Value == null) {
            inputParm.DataType = ParameterDataType.StringNull;
        } else {
            inputParm.DataType = ParameterDataType.String;
            inputParm.Value = locationInteractionAddress.Value.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationInteractionAddress.IsDefault == null) {
            inputParm.DataType = ParameterDataType.BooleanNull;
        } else {
            inputParm.DataType = ParameterDataType.Boolean;
            inputParm.Value = locationInteractionAddress.IsDefault.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationInteractionAddress.IsDefaultAddressForIndividual == null) {
            inputParm.DataType = ParameterDataType.BooleanNull;
        } else {
            inputParm.DataType = ParameterDataType.Boolean;
            inputParm.Value = locationInteractionAddress.IsDefaultAddressForIndividual.ToString();
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        // Uses the same escaped invariant format as the address insert, so the date text has one
        // layout in every culture.
        if(locationInteractionAddress.SystemInsertDate == null) {
            inputParm.DataType = ParameterDataType.DateTimeNull;
        } else {
            inputParm.DataType = ParameterDataType.DateTime;
            inputParm.Value = locationInteractionAddress.SystemInsertDate.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", DateTimeFormatInfo.InvariantInfo);
        }
        transactionData.Parameters.Add(inputParm);
        
        inputParm = new TransactionParameter {
            Type = ParameterType.In
        };
        if(locationInteractionAddress.Version == null) {
            inputParm.DataType = ParameterDataType.IntegerNull;
        } else {
            inputParm.DataType = ParameterDataType.Integer;
            inputParm.Value = locationInteractionAddress.Version.ToString();
        }
        transactionData.Parameters.Add(inputParm);

        var outputParm = new TransactionParameter {
            Type = ParameterType.Out,
            DataType = ParameterDataType.Integer
        };
        transactionData.Parameters.Add(outputParm);

        TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",transactionData.TransactionName, transactionData.ToString());
        // As above, the results are read from the object Execute leaves in transactionData.
        var success = TransactionClient.Execute(ref transactionData);

        if(success)
        {
            TraceTopics.Tracker.note("Output parameters: ");
            long newId = 0;
            // Needs at least 10 rows. A table with only one row per input, that is 9 rows, is
            // treated as a format error.
            if(transactionData.ResultSet.Tables[0].Rows.Count >9) {
                // The columns mean the same as in the address insert: column 2 is compared with
                // the IntegerNull code, and column 3 holds the id.
                if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull) {
                    TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
                }else{
                    if(transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length >0) {
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", newId);
                    }else{
                        TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[9][3])");
                    }
                }
            } else {
                // Reset runs before the throw so the scope's provider does not carry over to the
                // next transaction.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                TraceTopics.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                TransactionClient.LastError = "Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                throw new IceLibException(TransactionClient.DataFormatErrorString);
            }

            TransactionClient.TransactionSettingsTransactionScope.Reset();
            return newId;
        }

        // Execution failed. The warning goes to the trace and LastError, while the thrown
        // exception keeps the generic execution error text.
        TransactionClient.TransactionSettingsTransactionScope.Reset();
        var iex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
        TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}",transactionData.WarningMessage);
        TransactionClient.LastError = transactionData.WarningMessage;
        throw iex;
    }

        /// <summary>
        /// Synchronous wrapper for the interaction address insert. It has the same session tracing,
        /// null guard and log-then-rethrow behaviour as AddLocationAddress.
        /// </summary>
        public long AddLocationInteractionAddress(LocationInteractionAddress locationInteractionAddress)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(locationInteractionAddress, "locationInteractionAddress");

                    return AddLocationInteractionAddressImpl(locationInteractionAddress);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous form of the interaction address insert. It builds the same kind of state
        /// object and hands its own work and completion steps to _AsyncTaskTracker, so the new id
        /// reaches completedCallback rather than a return value.
        /// </summary>
        public void AddLocationInteractionAddressAsync(LocationInteractionAddress locationInteractionAddress, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
        {
            // As in AddLocationAddressAsync, the id is created first so every trace entry and
            // callback for this task carries it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(locationInteractionAddress, "locationInteractionAddress");

                    var state = new AsyncTrackerUserState(locationInteractionAddress, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(state, AddLocationInteractionAddressAsyncPerformTask, AddLocationInteractionAddressAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }


       }

}
