/*
 * Inserts one individual interaction address through a stored-procedure transaction and returns
 * the id it reports back, with a blocking call and a callback-based async call. Both entry points
 * end in the shared Impl method, which packs eight input parameters and one output parameter into
 * a TransactionData, runs it through TransactionClient and reads the new id from the result set.
 * The transaction scope's provider is set only while it still holds the default, and is reset
 * before returning the id and before throwing on a failed execution or a short result set. The
 * async path hands a state object to _AsyncTaskTracker: the perform-task method stores the id in
 * that state, and the completed method raises the caller's event from it.
 */
using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>Contains methods for the users of the tracker.</summary>
    public partial class TrackerUser
    {
        /// <summary>
        /// The order of the Add calls below fixes each parameter's position: instance id,
        /// individual id, type id, subtype id, value, default flag, insert date, version, then the
        /// output id. Every value is sent as a string, and a null property is sent as the matching
        /// Null data type with no Value set.
        /// </summary>
        private long AddIndividualInteractionAddressImpl(IndividualInteractionAddress individualInteractionAddress)
        {
            TransactionData transactionData;

            transactionData = new TransactionData();
            transactionData.ProcedureName = "InsertIndivConnection";
            transactionData.TransactionName = "spintx_insert_indivconnection";

            //  If the provider isn't already set in the tscope, then use this one:
            if
            (
              TransactionClient.TransactionSettingsTransactionScope.Provider ==
              TransactionSettingDefaults.Provider
            )
            {
                // A provider the caller already put on the scope is kept; this one is used only
                // when the scope still holds the default. The Reset calls further down undo it
                // after execution.
                TransactionClient.TransactionSettingsTransactionScope.Provider =
                    "PELMEDEX.I3DBTranSPProvider.1";
            }

            TransactionParameter parameter;

            // Each parameter is a new object, so no Value left from the previous parameter can
            // leak into this one.
            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            // When the id is null, Value stays unset and only the IntegerNull data type signals
            // the null.
            if (individualInteractionAddress.InteractionAddressInstanceId == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value =
                    individualInteractionAddress.InteractionAddressInstanceId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            // Unlike the other ids, the individual id is sent as a String rather than an Integer.
            if (individualInteractionAddress.IndividualId == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value =
                    individualInteractionAddress.IndividualId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if (individualInteractionAddress.InteractionAddressTypeId == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value =
                    individualInteractionAddress.InteractionAddressTypeId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if (individualInteractionAddress.InteractionAddressSubtypeId == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value =
                    individualInteractionAddress.InteractionAddressSubtypeId.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if (individualInteractionAddress.Value == null)
            {
                parameter.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.String;
                parameter.Value =
                    individualInteractionAddress.Value.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if (individualInteractionAddress.IsDefault == null)
            {
                parameter.DataType = ParameterDataType.BooleanNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Boolean;
                // A non-null bool? formats as "True" or "False" here.
                parameter.Value =
                    individualInteractionAddress.IsDefault.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if (individualInteractionAddress.SystemInsertDate == null)
            {
                parameter.DataType = ParameterDataType.DateTimeNull;
            }
            else
            {
                // The explicit pattern gives a 24-hour clock and three-digit milliseconds. The
                // invariant culture keeps the separators independent of the machine's locale.
                parameter.DataType = ParameterDataType.DateTime;

                //  The odd-looking whack characters just escape things so the ones that
                //  need to be escaped get escaped. I don't trust ToString("o") here:
                parameter.Value =
                  individualInteractionAddress.SystemInsertDate.Value.ToString
                  (
                    @"yyyy\-MM\-dd HH\:mm\:ss\.fff",
                    System.Globalization.DateTimeFormatInfo.InvariantInfo
                  );
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            if (individualInteractionAddress.Version == null)
            {
                parameter.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter.DataType = ParameterDataType.Integer;
                parameter.Value =
                    individualInteractionAddress.Version.ToString();
            }
            transactionData.Parameters.Add(parameter);

            parameter = new TransactionParameter();
            // The output parameter has no Value; it only reserves the ninth slot, index 8, for the
            // id coming back.
            parameter.Type = ParameterType.Out; //  DataServices commands
            parameter.DataType = ParameterDataType.Integer; //  always int32
            transactionData.Parameters.Add(parameter);

            //  Some trace junk:
            TraceTopics.Tracker.verbose
            (
                "Executing Transaction {} with transaction data: \r\n{}",
                transactionData.TransactionName,
                transactionData.ToString()
            );

            // Execute takes the data by ref, and the code after it reads ResultSet and
            // WarningMessage from the same variable.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                long newId = 0;

                // Index 8 is the position of the ninth parameter added above, the output one, so
                // fewer than nine rows means there is no output row to read. For example, 9 rows
                // reaches the read, while 8 rows goes to the error branch.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 8)
                {
                    // Column 2 of the row is compared with the numeric value of IntegerNull. If
                    // they match, a null id came back and newId stays 0.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[8][3] = " + "NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
                    {
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", newId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for " + " newId " + "(transactionData.ResultSet.Tables[0].Rows[8][3])");
                    }
                }
                else
                {
                    // The reset happens here because the throw below skips the reset that follows
                    // the success path.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note
                    (
                      "Error Details:  Row index (8) out of range " + "for transactionData.ResultSet.Tables[0].Rows.Count" + ".  Row count is {}.",
                      transactionData.ResultSet.Tables[0].Rows.Count
                    );
                    // The detailed row-count text goes to LastError, while the exception itself
                    // carries only the generic DataFormatErrorString.
                    TransactionClient.LastError = "Row index (8) out of range " + "for transactionData.ResultSet.Tables[0].Rows.Count" + ".  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                TransactionClient.TransactionSettingsTransactionScope.Reset();

                return newId;
            }
            else
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // The exception message is the generic TransactionExecutionErrorString. The
                // transaction's WarningMessage is kept only in the trace and in LastError.
                IceLibException iex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iex;
            }
        }

        /// <summary>
        /// Adds the given individual interaction address.
        /// </summary>
        /// <param name="individualInteractionAddress"></param>
        public long AddIndividualInteractionAddress(IndividualInteractionAddress individualInteractionAddress)
        {
            // The session trace context and the tracker scope wrap the whole call, so messages
            // logged inside Impl are tagged with this session.
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null address throws here, before Impl touches TransactionClient or the
                    // transaction scope.
                    Guard.ArgumentNotNull(individualInteractionAddress, "individualInteractionAddress");

                    return AddIndividualInteractionAddressImpl(individualInteractionAddress);
                }
                catch (Exception e)
                {
                    // Any exception, including the Guard failure, is traced and then rethrown with
                    // a bare throw, which keeps the original stack trace.
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the given individual interaction address asynchronously.
        /// </summary>
        /// <param name="individualInteractionAddress"></param>
        /// <param name="completedCallback"></param>
        /// <param name="userState"></param>
        public void AddIndividualInteractionAddressAsync(IndividualInteractionAddress individualInteractionAddress, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
        {
            // The task id is made before the trace contexts so it can tag this call's trace
            // messages and travel in the state object to the worker and completion methods.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null address throws here, to the caller of this method, rather than
                    // reaching the completion callback.
                    Guard.ArgumentNotNull(individualInteractionAddress, "individualInteractionAddress");

                    AsyncTrackerUserState asyncTrackerUserState = new AsyncTrackerUserState(individualInteractionAddress, taskId, completedCallback, userState);
                    // The work method and the completion method are passed as delegates, and both
                    // receive the same AsyncTrackerUserState instance.
                    _AsyncTaskTracker.PerformTask(asyncTrackerUserState, this.AddIndividualInteractionAddressAsyncPerformTask, this.AddIndividualInteractionAddressAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        void AddIndividualInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            // The session and task-id trace contexts are rebuilt here from _Session and the
            // state's TaskId, the same values the async entry point used.
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The id is kept in the shared state so the completed method can put it into
                    // the event args.
                    asyncState._LongReturn = AddIndividualInteractionAddressImpl(asyncState._IndividualInteractionAddress);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // The exception is rethrown after tracing rather than swallowed in this
                    // method.
                    throw;
                }
            }
        }

        void AddIndividualInteractionAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The event args carry the stored id together with the state's Exception,
                // Cancelled flag and the caller's original userState.
                NewIdCompletedEventArgs<long> newLongEventArgs = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback is raised through EventHelper.SafeRaise, with the tracker trace
                // topic passed along.
                EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, newLongEventArgs, TraceTopics.Tracker);
            }
        }
    }
}
