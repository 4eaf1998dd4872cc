using System;
using System.ComponentModel;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using IceTrace = PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker 
{
    /// <summary>
    /// This class defines the public interface to all of the IceLib Tracker functionality.
    /// TrackerUser is the primary operational interface to send requests to the Active
    /// Archive server.
    /// </summary>
    public partial class TrackerUser
    {
        //Shared variables between all external application threads (don't put specialized data on this object)
        private readonly Session _Session;
        private readonly TransactionClient _TransactionClient;

        private readonly AsyncTaskTracker<AsyncTrackerUserState> _AsyncTaskTracker;

        /// <summary>
        /// Constructor that initializes the TrackerUser object, which 
        /// defines the communication requests the server can handle.
        /// </summary>
        /// <param name="session">An active Session object.</param>
        public TrackerUser(Session session)
        {
            Guard.ArgumentNotNull(session, "session");
            // The async tracker is tied to the same session, so background tasks trace under this
            // session.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncTrackerUserState>(session);
            _Session = session;
            _TransactionClient = new TransactionClient(_Session);
            // Every transaction from this object runs as the session's user, set once at global
            // scope. Per-call settings live in transaction scope and are reset after each call.
            _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
        }

		/// <summary>
		/// Returns the TransactionClient for this session
		/// </summary>
		public TransactionClient TransactionClient 
        {
			get { return _TransactionClient; }
		} 

        #region public Tracker Sync Commands

        #region public bool CanViewInteraction(string interactionId, bool canViewOtherPrivate)/Async

        /// <summary>
        /// Semi-public method that determines whether the user has access to an interaction or not.  
        /// </summary>
        /// <remarks>
        /// Currently used by the
        /// GUI layer to determine at runtime if an interaction is available to be displayed.
        /// 
        /// If the transaction was executed but no records are available, false is returned and a valueless column
        /// is returned (we use the result 'true' to indicate the record is available to view since there is no true boolean
        /// available in SQLServer).  The purpose of the third column is to help map the result data for 
        /// SQLServer and Oracle respectively.
        /// </remarks>
        /// <param name="interactionId">The interactionId (in string format) to check.</param>
        /// <param name="canViewOtherPrivate">Whether to ignore aggregation restrictions</param>
        public bool CanViewInteraction(string interactionId, bool canViewOtherPrivate)
        {
            // The session id is attached to the trace context before the scope opens, so every
            // trace line in this call, including the rethrown exception, carries it.
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        return CanViewInteractionImpl(interactionId, canViewOtherPrivate);
                    }
                    catch (Exception err)
                    {
                        TraceTopics.Tracker.exception(err);
                        // A bare throw keeps the original stack trace after logging.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This builds and runs the CanViewInteraction procedure through the shared
        /// TransactionClient and returns whether the stored interaction may be viewed. It is shared
        /// by the sync and async entry points. It throws IceLibException on execution failure or an
        /// unexpected result shape.
        /// </summary>
        private bool CanViewInteractionImpl(string interactionId, bool canViewOtherPrivate)
        {
            TransactionData tran = new TransactionData();
            tran.ProcedureName = "CanViewInteraction";
            tran.TransactionName = "";  //Not used for this transaction

            // Each transaction-scope setting is overridden only while it still equals its library
            // default. A value a caller set on TransactionClient beforehand is kept for this call.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";//Must explicitly set this for tracker calls
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                // Overriding only the default means a caller who explicitly set ReadOnly keeps
                // that value. Otherwise this check always runs read-only.
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;//Any operation we perform here is readonly, so override any other setting
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                // Zero is written in place of the default row limit. The row-limit default is not
                // relied upon for Tracker calls.
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;//Don't allow a row limit for Tracker 
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;//Must explicitly set this for tracker calls
            }

            TransactionParameter interactionId_Input = new TransactionParameter();
            interactionId_Input.Type = ParameterType.In;
            // A null interactionId leaves the parameter value unset rather than failing here. The
            // stored procedure then receives whatever an unset input means to the transaction
            // layer.
            if (interactionId != null)
            {
                interactionId_Input.Value = interactionId.ToString();
            }
            interactionId_Input.DataType = ParameterDataType.String;
            tran.Parameters.Add(interactionId_Input);

            TransactionParameter canViewOtherPrivate_Input = new TransactionParameter();
            canViewOtherPrivate_Input.Type = ParameterType.In;
            // Booleans are sent as text, for example "True" or "False" from bool.ToString, and
            // typed by DataType as Bool.
            canViewOtherPrivate_Input.Value = canViewOtherPrivate.ToString();
            canViewOtherPrivate_Input.DataType = ParameterDataType.Boolean;
            tran.Parameters.Add(canViewOtherPrivate_Input);

            // This output parameter has no value. It reserves the slot the procedure's result is
            // returned in, which is read back from the result table below.
            TransactionParameter success_Output = new TransactionParameter();
            success_Output.Type = ParameterType.Out;
            success_Output.DataType = ParameterDataType.Boolean;
            tran.Parameters.Add(success_Output);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[] { tran.TransactionName, tran.ToString() });
            if (TransactionClient.Execute(ref tran))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                Boolean canView = false;
                // This next line assumes that the first table is the output parameters and the first row 
                // of the first table is the output parameters.  We are only expecting a single output 
                // parameter value.  In addition, we are checking to be sure that only the return
                // value was passed from the stored procedure
                if (tran.ResultSet.Tables[0].Rows.Count > 2)
                {
                    // Column 2 of the row is compared with the library's null marker before column
                    // 3 is read. A null result therefore leaves canView false instead of
                    // converting an empty cell. Convert.ToInt64 throws if column 2 is not numeric
                    // text.
                    if (Convert.ToInt64((tran.ResultSet.Tables[0].Rows[2][2]).ToString()) == (int)TransactionDatabaseNullDisplayValues.True)
                    {
                        TraceTopics.Tracker.note("canView:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if ((tran.ResultSet.Tables[0].Rows[2][3]).ToString().Length > 0)
                    {
                        // Only the exact text "1" grants access. Any other non-empty value, such
                        // as "0" or "true", yields false.
                        canView = ((tran.ResultSet.Tables[0].Rows[2][3]).ToString() == "1" ? true : false);
                        TraceTopics.Tracker.note("canView:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", new object[] { canView });
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for canView (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    // The scope settings are reset before throwing so the next call on this shared
                    // TransactionClient starts again from the defaults. The same reset happens on
                    // every return and throw path after Execute.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { tran.ResultSet.Tables[0].Rows.Count });
                    // LastError is set before throwing so callers can read detail that the generic
                    // DataFormatErrorString message lacks.
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + tran.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // The reset also happens on success, so the overrides applied above never carry
                // over to another method's call.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return canView;
            }
            else
            {
                // A false return from Execute means the transaction did not run. The server's
                // WarningMessage is kept in LastError and trace, while the exception carries only
                // the generic message.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[] { tran.WarningMessage });
                TransactionClient.LastError = tran.WarningMessage;
                throw ex;
            }

        }

        /// <summary>
        /// Asynchronously determines whether the user has access to an interaction or not.
        /// </summary>
        /// <param name="interactionId">The interactionId (in string format) to check.</param>
        /// <param name="canViewOtherPrivate">Whether to ignore aggregation restrictions</param>
        /// <param name="completedCallback">The delegate to call when the operation completes.</param>
        /// <param name="userState">The object passed as the last parameter in CanViewInteraction.</param>
        public void CanViewInteractionAsync(string interactionId, bool canViewOtherPrivate, EventHandler<CanViewInteractionCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace context so the Invoked line and any setup
            // failure are tagged with it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // The string, bool and callback are captured in the state object. The
                        // background task reads them from there, not from these arguments.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(interactionId, canViewOtherPrivate, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, CanViewInteractionAsyncPerformTask, CanViewInteractionAsyncCompleted);
                    }
                    catch (Exception err)
                    {
                        TraceTopics.Tracker.exception(err);
                        throw;
                    }
                }
            }
        }

        private void CanViewInteractionAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Tracker.scope())
                    {
                        TraceTopics.Tracker.status("Invoked.");
                        try
                        {
                            // The result is stored on the state rather than returned, because the
                            // completion step builds the event args from asyncState._BoolReturn.
                            asyncState._BoolReturn = CanViewInteractionImpl(asyncState._StringValue, asyncState._BoolValue);
                        }
                        catch (Exception err)
                        {
                            TraceTopics.Tracker.exception(err);
                            // The rethrow lets the async tracker record the failure. The
                            // completion step then reports it through asyncState.Exception.
                            throw;
                        }
                    }
                }
            }
        }

        private void CanViewInteractionAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // If the task failed, _BoolReturn keeps its unset value, so callers should
                    // check Error before Result.
                    CanViewInteractionCompletedEventArgs eventArgs = new CanViewInteractionCompletedEventArgs(asyncState._BoolReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    // SafeRaise is given the Tracker trace topic, so problems from raising the
                    // callback are reported under the Tracker topic.
                    EventHelper.SafeRaise(asyncState._CanViewInteractionCompletedCallback, this, eventArgs, TraceTopics.Tracker);
                }
            }
        }

        #endregion



        #region public void DeleteAnnotation(long id)/Async

        /// <summary>
        /// <p>
        /// This method is not intended for external API use.  No results will be returned.
        /// The calling interface should verify that nothing else is associated to the object.
        /// </p>
        /// 
        /// <p>
        /// Deletes an annotation.
        /// </p>
        /// </summary>
        /// 
        /// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown if transaction execution failed.  Transaction building error?  Not authorized?</exception>
        /// 
        /// <param name="id">The ID (long data type) of the annotation to delete</param>
        /// 
        public void DeleteAnnotation(long id)
        {
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        DeleteAnnotationImpl(id);
                    }
                    catch (Exception err)
                    {
                        TraceTopics.Tracker.exception(err);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the annotation delete procedure with the id as a Long input and a Long success-code
        /// output. Nothing is returned. Failures surface as IceLibException.
        /// </summary>
        private void DeleteAnnotationImpl(long id)
        {
            TransactionData tran = new TransactionData();
            tran.ProcedureName = "DeleteAnnotation";
            tran.TransactionName = "spintx_delete_IntxAnnotation";
            // Deletes use a different provider from CanViewInteraction. The same only-if-default
            // rule keeps any caller choice.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";//Must explicitly set this for tracker calls
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                // Deletes write to the database, so read-only is switched off unless a caller
                // already chose a value.
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            TransactionParameter id_Arg = new TransactionParameter();
            id_Arg.Type = ParameterType.In;
            id_Arg.Value = id.ToString();
            id_Arg.DataType = ParameterDataType.Integer;
            tran.Parameters.Add(id_Arg);

            TransactionParameter successCode_Output = new TransactionParameter();
            successCode_Output.Type = ParameterType.Out;
            successCode_Output.DataType = ParameterDataType.Integer;
            tran.Parameters.Add(successCode_Output);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[] { tran.TransactionName, tran.ToString() });
            if (TransactionClient.Execute(ref tran))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // This next line assumes that the first table is the output parameters and the first row 
                // of the first table is the output parameters.  We are only expecting a single output 
                // parameter value.  In addition, we are checking to be sure that only the return
                // value was passed from the stored procedure
                if (tran.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // A null success code is only traced. The delete is then treated as completed
                    // without error.
                    if (Convert.ToInt64((tran.ResultSet.Tables[0].Rows[1][2]).ToString()) == (int)TransactionDatabaseNullDisplayValues.True)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if ((tran.ResultSet.Tables[0].Rows[1][3]).ToString().Length > 0)
                    {
                        // Only a non-empty, non-null code is checked.
                        // CheckSuccessCodeAndThrowIfError turns it into an exception using the
                        // session culture for the message.
                        long successCode = Convert.ToInt64(tran.ResultSet.Tables[0].Rows[1][3]);
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", new object[] { successCode });
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError (_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        // An empty value is also accepted silently, as with the null case.
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { tran.ResultSet.Tables[0].Rows.Count });
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + tran.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return;
            }
            else
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[] { tran.WarningMessage });
                TransactionClient.LastError = tran.WarningMessage;
                throw ex;
            }
        }

        /// <summary>
        /// Asynchronously deletes an annotation.
        /// </summary>
        /// <param name="id">ID reference to the annotation.</param>
        /// <param name="completedCallback">The delegate to call when the operation completes.</param>
        /// <param name="userState">The object passed as the last parameter in DeleteAnnotation.</param>
        public void DeleteAnnotationAsync(long id, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is taken first so the whole request, including background work, shares
            // one trace id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // The id goes into _LongValue, which DeleteAnnotationAsyncPerformTask
                        // passes to the delete.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(id, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, DeleteAnnotationAsyncPerformTask, DeleteAnnotationAsyncCompleted);
                    }
                    catch (Exception err)
                    {
                        TraceTopics.Tracker.exception(err);
                        throw;
                    }
                }
            }
        }

        private void DeleteAnnotationAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Tracker.scope())
                    {
                        TraceTopics.Tracker.status("Invoked.");
                        try
                        {
                            DeleteAnnotationImpl(asyncState._LongValue);
                        }
                        catch (Exception err)
                        {
                            TraceTopics.Tracker.exception(err);
                            throw;
                        }
                    }
                }
            }
        }

        private void DeleteAnnotationAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Only the error, cancel flag and user state are reported, since the delete
                    // has no result.
                    AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
                }
            }
        }

        #endregion




        #region public void DeleteIndividualAddress(long id)/Async

        /// <summary>
        /// <p>
        /// This method is not intended for external API use.  No results will be returned.
        /// The calling interface should verify that nothing else is associated to the object.
        /// </p>
        /// 
        /// <p>
        /// Deletes an individual address.
        /// </p>
        /// </summary>
        /// 
        /// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown if transaction execution failed.  Transaction building error?  Not authorized?</exception>
        /// 
        /// <param name="id">The ID (long data type) of the individual address to delete</param>
        /// 
        public void DeleteIndividualAddress(long id)
        {
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        DeleteIndividualAddressImpl(id);
                    }
                    catch (Exception err)
                    {
                        TraceTopics.Tracker.exception(err);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as DeleteAnnotationImpl, against the individual address procedure. The
        /// success-code handling, row index 1 and reset rules are identical.
        /// </summary>
        private void DeleteIndividualAddressImpl(long id)
        {
            TransactionData tran = new TransactionData();
            tran.ProcedureName = "DeleteIndivAddress";
            tran.TransactionName = "spintx_delete_IndivAddress";
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";//Must explicitly set this for tracker calls
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            TransactionParameter id_Arg = new TransactionParameter();
            id_Arg.Type = ParameterType.In;
            id_Arg.Value = id.ToString();
            id_Arg.DataType = ParameterDataType.Integer;
            tran.Parameters.Add(id_Arg);

            TransactionParameter successCode_Output = new TransactionParameter();
            successCode_Output.Type = ParameterType.Out;
            successCode_Output.DataType = ParameterDataType.Integer;
            tran.Parameters.Add(successCode_Output);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[] { tran.TransactionName, tran.ToString() });
            if (TransactionClient.Execute(ref tran))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // This next line assumes that the first table is the output parameters and the first row 
                // of the first table is the output parameters.  We are only expecting a single output 
                // parameter value.  In addition, we are checking to be sure that only the return
                // value was passed from the stored procedure
                if (tran.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // A null code is traced only and counts as success.
                    if (Convert.ToInt64((tran.ResultSet.Tables[0].Rows[1][2]).ToString()) == (int)TransactionDatabaseNullDisplayValues.True)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if ((tran.ResultSet.Tables[0].Rows[1][3]).ToString().Length > 0)
                    {
                        long successCode = Convert.ToInt64(tran.ResultSet.Tables[0].Rows[1][3]);
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", new object[] { successCode });
                        // A non-empty code is handed to CheckSuccessCodeAndThrowIfError, which may
                        // throw with a session-culture message.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError (_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // The reset happens before the throw so the shared scope settings do not leak
                    // into the next call.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { tran.ResultSet.Tables[0].Rows.Count });
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + tran.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return;
            }
            else
            {
                // The execution failure detail goes to LastError. The thrown exception uses the
                // generic execution error string.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[] { tran.WarningMessage });
                TransactionClient.LastError = tran.WarningMessage;
                throw ex;
            }
        }

        /// <summary>
        /// Asynchronously deletes an individual address.
        /// </summary>
        /// <param name="id">ID reference to the individual address.</param>
        /// <param name="completedCallback">The delegate to call when the operation completes.</param>
        /// <param name="userState">The object passed as the last parameter in DeleteIndividualAddress.</param>
        public void DeleteIndividualAddressAsync(long id, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // Same state shape as the annotation delete. The id is read back from
                        // _LongValue in the task.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(id, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, DeleteIndividualAddressAsyncPerformTask, DeleteIndividualAddressAsyncCompleted);
                    }
                    catch (Exception err)
                    {
                        TraceTopics.Tracker.exception(err);
                        throw;
                    }
                }
            }
        }

        private void DeleteIndividualAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Tracker.scope())
                    {
                        TraceTopics.Tracker.status("Invoked.");
                        try
                        {
                            DeleteIndividualAddressImpl(asyncState._LongValue);
                        }
                        catch (Exception err)
                        {
                            TraceTopics.Tracker.exception(err);
                            throw;
                        }
                    }
                }
            }
        }

        private void DeleteIndividualAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (IceTrace.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceTrace.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // No result is reported, only completion status and the caller's user state.
                    AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
                }
            }
        }

        #endregion
        #endregion
    }
}
