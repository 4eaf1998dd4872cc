/*
 * Deletes three kinds of tracker records by running named stored-procedure transactions through
 * TransactionClient: an individual's attribute, an interaction address chosen by numeric id, and
 * an individual. Each operation has the same shape. A private Impl builds a TransactionData with
 * In parameters and one Out integer, executes it, reads the Out value from a fixed row of the
 * first result table, and hands that value to CheckSuccessCodeAndThrowIfError. A public
 * synchronous wrapper validates the arguments and traces the call. A public Async method packs the
 * arguments into an AsyncTrackerUserState and gives _AsyncTaskTracker a perform delegate and a
 * completion delegate. The Impls share TransactionClient.TransactionSettingsTransactionScope: they
 * fill in its defaults before executing and reset it on the branches they control.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Data.TransactionBuilder;


namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser 
    {
        #region DeleteIndividualTrackerAttribute

        /// <summary>
        /// Runs spintx_delete_IndivAttribute with the individual id, the attribute type id and one
        /// Out integer, then passes a non-null Out value to CheckSuccessCodeAndThrowIfError. It
        /// throws IceLibException when execution fails or the result table is too short. A NULL or
        /// empty Out value makes it return normally without any check.
        /// </summary>
        private void DeleteIndividualTrackerAttributeImpl( 
                                  string individualId, 
                                    long trackerAttributeTypeId)

        {
            // ProcedureName and TransactionName identify what the client runs; TransactionName is
            // also what the verbose trace below prints.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteIndivAttribute";
            transactionData.TransactionName = "spintx_delete_IndivAttribute";

            // Scope settings are only filled in while they still hold the default, so a value
            // already placed on the shared scope is kept rather than overwritten.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            // A delete writes, so ReadOnly moves from its default to false unless something else
            // already set it.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // Parameter order matters: results are read back by row position, and the Out
            // parameter added third is the one read from row index 2 below.
            TransactionParameter iceTransactionParameter1 = new TransactionParameter();

            iceTransactionParameter1.Type = ParameterType.In;
            // With a null id the Value stays unset; the public wrappers reject null before
            // reaching here, so only other callers can get this case.
            if (individualId != null)
            {
                iceTransactionParameter1.Value = individualId;
            }
            iceTransactionParameter1.DataType = ParameterDataType.String;

            transactionData.Parameters.Add(iceTransactionParameter1);

            TransactionParameter iceTransactionParameter2 = new TransactionParameter();

            iceTransactionParameter2.Type = ParameterType.In;
            // Integer parameters travel as text, for example an attribute type id of 42 becomes
            // "42" with DataType Integer.
            iceTransactionParameter2.Value = trackerAttributeTypeId.ToString();
            iceTransactionParameter2.DataType = ParameterDataType.Integer;

            transactionData.Parameters.Add(iceTransactionParameter2);

            // This parameter receives the procedure's success code, so it is given no Value of its
            // own.
            TransactionParameter iceTransactionParameter3 = new TransactionParameter();

            iceTransactionParameter3.Type = ParameterType.Out;
            iceTransactionParameter3.DataType = ParameterDataType.Integer;

            transactionData.Parameters.Add(iceTransactionParameter3);

            // The whole TransactionData, including parameter values, is traced at verbose level
            // before execution.
            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);

            // Execute takes the data by ref and fills in ResultSet and WarningMessage; a false
            // return means the transaction itself failed.
            if (TransactionClient.Execute(ref transactionData))
            {
                Internal.TraceTopics.Tracker.note("Output parameters: ");
                // Reading row index 2 needs at least three rows; with two rows or fewer the else
                // branch treats the result as malformed.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    // Column 2 is compared with the IntegerNull marker to detect a NULL Out value;
                    // in that case nothing is checked and the method goes on to the final reset
                    // and returns normally.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Column 3 holds the value; it is only converted when its text is
                        // non-empty, and an empty value takes the logging-only branch below.
                        long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", successCode);

                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        // The session's CultureInfo is passed along with the code; which codes
                        // count as errors is decided there, and a code that passes falls through
                        // to the final reset.
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        // An empty value is only logged, after which the method resets the scope
                        // and returns as if the delete succeeded.
                        Internal.TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    // Malformed result: the scope is reset first. LastError keeps the row count
                    // for later readers of TransactionClient, while the thrown exception carries
                    // only the generic DataFormatErrorString.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
            }
            else
            {
                // Execution failed: the exception carries the generic
                // TransactionExecutionErrorString, while the WarningMessage from the transaction
                // goes to the trace and to TransactionClient.LastError.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw exception;
            } //outer if
            // Reached only on success or on a NULL or empty success code. Exceptions from
            // CheckSuccessCodeAndThrowIfError leave the method without passing here, so the scope
            // is reset before that check.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
        } // DeleteIndividualTrackerAttributeImpl


        /// <summary>
        /// Synchronous entry point: validates individualId, then runs the delete on the calling
        /// thread inside session and trace scopes. A null individualId is rejected by Guard before
        /// any transaction is built.
        /// </summary>
        public void DeleteIndividualTrackerAttribute( 
					string individualId, 
					long trackerAttributeTypeId)
        {
            // These using blocks tag all trace output of the call with the session id and a
            // Tracker scope, and close both when the call leaves, including by exception.
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceTopics.Tracker.scope())
            {
                Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(individualId, "individualId");
                        
                    DeleteIndividualTrackerAttributeImpl (   
                                                    individualId, 
                                                    trackerAttributeTypeId);
                        
                } // try
                catch (Exception exception) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    // A bare throw rethrows the same exception with its stack trace, so callers
                    // see the original error after it has been logged.
                    throw;
                } // catch
            } // using
        } // DeleteIndividualTrackerAttribute


        /// <summary>
        /// Asynchronous entry point. Argument checks and task setup run on the caller's thread, so
        /// a null individualId throws here instead of arriving through completedCallback. The
        /// delete itself is handed to _AsyncTaskTracker as a perform delegate and a completion
        /// delegate that share one AsyncTrackerUserState.
        /// </summary>
        public void DeleteIndividualTrackerAttributeAsync( 
					string individualId, 
					long trackerAttributeTypeId,
                    AsyncCompletedEventHandler completedCallback,
                    object userState
					 )               
        {
            // The task id is created before the trace contexts so they and the state object carry
            // the same id; the perform and completion methods reopen a trace context with it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(individualId, "individualId");

                    // The state bundles the arguments with the task id, the callback and the
                    // caller's userState; the perform method reads the arguments back as
                    // _StringValue and _LongValue.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState (
                                                            individualId,
                                                            trackerAttributeTypeId,
                                                            taskId,
                                                            completedCallback,
                                                                userState
						                                 );
                        
                    // PerformTask receives the work delegate first and the completion delegate
                    // second.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                            new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(DeleteIndividualTrackerAttributeAsyncPerformTask),
                        new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(DeleteIndividualTrackerAttributeAsyncCompleted));
                        
                } // try
                catch ( Exception exception ) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    throw;
                } // catch
            } // using
        } // end of DeleteIndividualTrackerAttributeAsync()
        
        /// <summary>
        /// Runs the delete for an async request, restoring the session and task id trace contexts
        /// for whatever thread calls it, and logs any failure before rethrowing it.
        /// </summary>
        private void DeleteIndividualTrackerAttributeAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (Internal.TraceTopics.Tracker.scope())
            {
            	Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
					DeleteIndividualTrackerAttributeImpl (
												asyncState._StringValue,
												asyncState._LongValue
												 );
                }
                catch ( Exception exception ) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    // The exception goes back to _AsyncTaskTracker; the caller's handler only sees
                    // the Exception stored on the state when the completion delegate runs.
                    throw;
                } // catch
            } // using
        } // DeleteIndividualTrackerAttributeAsyncPerformTask
        
        /// <summary>
        /// Reports the outcome by building AsyncCompletedEventArgs from the state's Exception,
        /// Cancelled flag and original userState, and raising completedCallback through
        /// EventHelper.SafeRaise with this TrackerUser as sender.
        /// </summary>
        private void DeleteIndividualTrackerAttributeAsyncCompleted (AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
					AsyncCompletedEventArgs arg = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
    
                	Internal.EventHelper.SafeRaise (
                	    asyncState._CompletedCallback,
                	    this,
                	    arg,
                	    Internal.TraceTopics.Tracker);
            } // using
        } // DeleteIndividualTrackerAttributeAsyncCompleted

        #endregion
        
        #region DeleteIndividualInteractionAddress

        /// <summary>
        /// Same pattern as the attribute delete but with a single In parameter, the numeric
        /// connection id, so the Out value sits in row 1 instead of row 2. Unlike the other two
        /// Impls it does not fill in Provider, so the scope keeps whatever Provider it already
        /// holds.
        /// </summary>
        private void DeleteIndividualInteractionAddressImpl(long id)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteIndivConnection";
            transactionData.TransactionName = "spintx_delete_IndivConnection";

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            TransactionParameter iceTransactionParameter1 = new TransactionParameter();

            iceTransactionParameter1.Type = ParameterType.In;
            // For example id 7 is sent as "7" with DataType Integer.
            iceTransactionParameter1.Value = id.ToString();
            iceTransactionParameter1.DataType = ParameterDataType.Integer;

            transactionData.Parameters.Add(iceTransactionParameter1);

            // The Out success code is the second parameter, which is why the result is read from
            // row index 1.
            TransactionParameter iceTransactionParameter2 = new TransactionParameter();

            iceTransactionParameter2.Type = ParameterType.Out;
            iceTransactionParameter2.DataType = ParameterDataType.Integer;

            transactionData.Parameters.Add(iceTransactionParameter2);

            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);

            if (TransactionClient.Execute(ref transactionData))
            {
                Internal.TraceTopics.Tracker.note("Output parameters: ");
                // Row 1 exists only with at least two rows; a single row or an empty table goes to
                // the malformed-result branch.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Same NULL-marker test as in the attribute delete, applied to row 1.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", successCode);

                        // The scope is reset before the check for the same reason as in the
                        // attribute delete, since the check may throw.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        Internal.TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // The scope is reset before throwing; LastError records that index 1 was
                    // missing, together with the actual row count.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
            }
            else
            {
                // Same failure handling as the attribute delete: generic message in the exception,
                // WarningMessage in LastError.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw exception;
            } //outer if
            // Final reset for the NULL, empty and accepted-code paths.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
        } // DeleteIndividualInteractionAddressImpl


        /// <summary>
        /// Synchronous wrapper with no argument check, because a long cannot be null; any id,
        /// including 0 or a negative value, goes to the transaction unchanged.
        /// </summary>
        public void DeleteIndividualInteractionAddress(long id)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceTopics.Tracker.scope())
            {
                Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
                    DeleteIndividualInteractionAddressImpl(id);
                        
                } // try
                catch (Exception exception) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    throw;
                } // catch
            } // using
        } // DeleteIndividualInteractionAddress


        /// <summary>
        /// Async form of the address delete. The state is built from the id alone, and the perform
        /// method reads it back as _LongValue. Nothing is validated before the task is handed over.
        /// </summary>
        public void DeleteIndividualInteractionAddressAsync(
					long id,
                    AsyncCompletedEventHandler completedCallback,
                    object userState
					 )               
        {
            // The task id created here labels both this call's trace context and the state used by
            // the perform and completion methods.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState (
                                                            id,
                                                            taskId,
                                                            completedCallback,
                                                                userState
						                                 );
                        
                                        _AsyncTaskTracker.PerformTask(
                        asyncState,
                            new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(DeleteIndividualInteractionAddressAsyncPerformTask),
                        new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(DeleteIndividualInteractionAddressAsyncCompleted));
                        
                } // try
                catch ( Exception exception ) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    throw;
                } // catch
            } // using
        } // end of DeleteIndividualInteractionAddressAsync()
        
        /// <summary>
        /// Runs the address delete for an async request inside the saved session and task id trace
        /// contexts, then logs and rethrows any failure.
        /// </summary>
        private void DeleteIndividualInteractionAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (Internal.TraceTopics.Tracker.scope())
            {
            	Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
					DeleteIndividualInteractionAddressImpl (
												asyncState._LongValue
												 );
                }
                catch ( Exception exception ) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    throw;
                } // catch
            } // using
        } // DeleteIndividualInteractionAddressAsyncPerformTask
        
        /// <summary>
        /// Builds the completion arguments from the state and raises the caller's callback with
        /// this TrackerUser as sender.
        /// </summary>
        private void DeleteIndividualInteractionAddressAsyncCompleted (AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
					AsyncCompletedEventArgs arg = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
    
                	Internal.EventHelper.SafeRaise (
                	    asyncState._CompletedCallback,
                	    this,
                	    arg,
                	    Internal.TraceTopics.Tracker);
            } // using
        } // DeleteIndividualInteractionAddressAsyncCompleted

        #endregion

        #region DeleteIndividual

        /// <summary>
        /// Deletes an individual through spintx_delete_Individual, passing the id, the
        /// deactivateIfDependencies flag and one Out integer. Result handling matches the attribute
        /// delete, with the Out value read from row 2. It fills in two more scope settings than the
        /// other Impls.
        /// </summary>
        private void DeleteIndividualImpl( 
                                  string individualId, 
									bool deactivateIfDependencies)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteIndividual";
            transactionData.TransactionName = "spintx_delete_Individual";

            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            // RowLimit is set to 0 only while it is still at its default; a caller's own limit is
            // kept.
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }

            // RequestType at its default becomes TransactionRequestType.Requires; any value
            // already set stays.
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType) 
            { 
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            TransactionParameter iceTransactionParameter1 = new TransactionParameter();

            iceTransactionParameter1.Type = ParameterType.In;
            if (individualId != null)
            {
                iceTransactionParameter1.Value = individualId;
            }
            iceTransactionParameter1.DataType = ParameterDataType.String;

            transactionData.Parameters.Add(iceTransactionParameter1);

            TransactionParameter iceTransactionParameter2 = new TransactionParameter();

            iceTransactionParameter2.Type = ParameterType.In;
            // bool.ToString() yields "True" or "False", which is sent as text with DataType
            // Boolean.
            iceTransactionParameter2.Value = deactivateIfDependencies.ToString();
            iceTransactionParameter2.DataType = ParameterDataType.Boolean;

            transactionData.Parameters.Add(iceTransactionParameter2);

            TransactionParameter iceTransactionParameter3 = new TransactionParameter();

            iceTransactionParameter3.Type = ParameterType.Out;
            iceTransactionParameter3.DataType = ParameterDataType.Integer;

            // The Out parameter is added third, matching the row index 2 read below.
            transactionData.Parameters.Add(iceTransactionParameter3);

            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);

            if (TransactionClient.Execute(ref transactionData))
            {
                Internal.TraceTopics.Tracker.note("Output parameters: ");
                // As in the attribute delete, three rows are needed because the Out parameter was
                // the third one added.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
                        Internal.TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", successCode);

                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        // The scope was reset just above, so if this check throws, the shared
                        // scope is already clean.
                        CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    }
                    else
                    {
                        Internal.TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    // The scope is reset before the format error is logged, recorded in LastError
                    // and thrown.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
            }
            else
            {
                // On failure the scope is reset, WarningMessage is logged and stored, and only the
                // generic message is thrown.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;

                throw exception;
            } //outer if
            // Reached on the NULL, empty and accepted-code paths; on the accepted-code path the
            // scope was already reset before the check.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
        } // DeleteIndividualImpl


        /// <summary>
        /// Synchronous wrapper: the exception from Guard for a null individualId is raised inside
        /// the try, so it is traced before being rethrown to the caller.
        /// </summary>
        public void DeleteIndividual( 
					string individualId, 
					bool deactivateIfDependencies)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceTopics.Tracker.scope())
            {
                Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(individualId, "individualId");
                        
                    DeleteIndividualImpl (   
                                                    individualId, 
													deactivateIfDependencies);
                        
                } // try
                catch (Exception exception) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    throw;
                } // catch
            } // using
        } // DeleteIndividual


        /// <summary>
        /// Async form of DeleteIndividual; the state carries the id and the flag, which the perform
        /// method reads back as _StringValue and _BoolValue.
        /// </summary>
        public void DeleteIndividualAsync( 
					string individualId, 
					bool deactivateIfDependencies,
                    AsyncCompletedEventHandler completedCallback,
                    object userState
					 )               
        {
            // The task id links this call's trace output with the later perform and completion
            // calls.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(individualId, "individualId");

                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState (
                                                            individualId,
                                                            deactivateIfDependencies,
                                                            taskId,
                                                            completedCallback,
                                                                userState
						                                 );
                        
                                        _AsyncTaskTracker.PerformTask(
                        asyncState,
                            new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(DeleteIndividualAsyncPerformTask),
                        new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(DeleteIndividualAsyncCompleted));
                        
                } // try
                catch ( Exception exception ) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    throw;
                } // catch
            } // using
        } // end of DeleteIndividualAsync()
        
        /// <summary>
        /// Runs the individual delete for an async request inside the saved trace contexts,
        /// rethrowing any failure after logging it.
        /// </summary>
        private void DeleteIndividualAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (Internal.TraceTopics.Tracker.scope())
            {
            	Internal.TraceTopics.Tracker.status("Invoked.");
                try
                {
					DeleteIndividualImpl (
												asyncState._StringValue,
												asyncState._BoolValue
												 );
                }
                catch ( Exception exception ) 
                {
                    Internal.TraceTopics.Tracker.exception(exception); 
                    throw;
                } // catch
            } // using
        } // DeleteIndividualAsyncPerformTask
        
        /// <summary>
        /// Raises the caller's callback with the outcome recorded on the state, including its
        /// Exception and Cancelled values and the original userState.
        /// </summary>
        private void DeleteIndividualAsyncCompleted (AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
					AsyncCompletedEventArgs arg = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
    
                	Internal.EventHelper.SafeRaise (
                	    asyncState._CompletedCallback,
                	    this,
                	    arg,
                	    Internal.TraceTopics.Tracker);
            } // using
        } // DeleteIndividualAsyncCompleted

        #endregion
    } // End of TrackerUser
} // End of namespace
