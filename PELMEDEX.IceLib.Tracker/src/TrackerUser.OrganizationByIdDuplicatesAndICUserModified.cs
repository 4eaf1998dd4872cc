/*
 * Provides three tracker operations, each in a blocking form and a callback-based asynchronous
 * form: fetching an organization by id, looking up a possible duplicate individual by last name,
 * first name and interaction address, and running the ICUserModified procedure for a user id. The
 * public methods set a trace context, reject null arguments, log and rethrow any exception, and
 * delegate to a private Impl method. The asynchronous forms pack their arguments into an
 * AsyncTrackerUserState and hand _AsyncTaskTracker a work delegate and a completion delegate. The
 * work delegate stores the result on that state, and the completion delegate turns it into event
 * args for the caller's callback. The two Impl methods shown build a TransactionData, adjust the
 * shared TransactionSettingsTransactionScope, run it through TransactionClient.Execute, and reset
 * the scope before returning or throwing.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        #region Query methods

        /// <summary>
        /// Blocking lookup. A null id fails in Guard before any work is done, and it is logged and
        /// rethrown like any exception from the lookup, so callers see the original exception type.
        /// </summary>
        public Organization GetOrganizationById(string id)
        {
            // The session id and tracer scope are disposed in reverse order when the block exits,
            // including when the catch rethrows.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(id, "id");
                    return GetOrganizationByIdImpl(id);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous counterpart. Argument errors surface synchronously from this call, while
        /// the outcome of the lookup itself is reported through completedCallback.
        /// </summary>
        public void GetOrganizationByIdAsync(string id, EventHandler<QueryResultCompletedEventArgs<Organization>> completedCallback, object userState)
        {
            // The task id is taken before the trace context so that the same id tags this call's
            // trace and, through asyncState.TaskId, the work and completion delegates.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(id, "id");
                    // The work delegate reads the id back from _StringValue and stores its answer
                    // in _OrganizationReturn on this same state object.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(id, taskId, completedCallback, userState);
                    // PerformTask receives both delegates. The completion delegate reads
                    // _OrganizationReturn, which only the work delegate writes.
                    _AsyncTaskTracker.PerformTask
                    (
                        asyncState,
                        new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(GetOrganizationByIdAsyncPerformTask),
                        new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(GetOrganizationByIdAsyncCompleted)
                    );
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work delegate. It sets its own trace context from asyncState.TaskId so its trace lines
        /// carry the same task id as the call that queued it.
        /// </summary>
        private void GetOrganizationByIdAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The result is only stored on the state and nothing is returned here. If the
                    // lookup throws, _OrganizationReturn is not assigned, and the exception is
                    // logged and rethrown to the tracker.
                    asyncState._OrganizationReturn = GetOrganizationByIdImpl(asyncState._StringValue);
                }
               catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion delegate. It wraps the result, asyncState.Exception, Cancelled and UserState
        /// in QueryResultCompletedEventArgs and raises _QueryOrganizationCompletedCallback through
        /// EventHelper.SafeRaise, with this TrackerUser as sender.
        /// </summary>
        private void GetOrganizationByIdAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                QueryResultCompletedEventArgs<Organization> args = new QueryResultCompletedEventArgs<Organization>(asyncState._OrganizationReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._QueryOrganizationCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Runs the duplicate-individual query and returns the id string it yields, or string.Empty
        /// when the output is flagged null or is empty. The parameters are positional: last name,
        /// first name and interaction address as inputs, then one string output.
        /// </summary>
        private string GetPossibleDuplicateIndividualImpl(string lastName, string firstName, string interactionAddress)
        {
        

            TransactionData transactionData = new TransactionData();
            TransactionParameter transactionParameter = null;

            transactionData.ProcedureName = "GetPossibleDupIndiv";

            transactionData.TransactionName = "spintx_GetPossibleDupIndiv";

            // Each setting is overridden only while it still equals its default, so a value the
            // caller set on the shared scope beforehand wins. This query asks for read-only
            // access, a one-row limit and RequestType Requires.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1" ;
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true ;
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1 ;
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires ;

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
			                    
            // A null argument leaves Value unset rather than failing. Every caller shown guards
            // against null first, so through them this branch always sets Value.
            if (lastName != null)
            transactionParameter.Value = lastName.ToString();
            transactionParameter.DataType = ParameterDataType.String;
            
            transactionData.Parameters.Add(transactionParameter);

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
			                    
            if (firstName != null)
            transactionParameter.Value = firstName.ToString();
            transactionParameter.DataType = ParameterDataType.String;
            
            transactionData.Parameters.Add(transactionParameter);
        
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
			                    
            if (interactionAddress != null)
            transactionParameter.Value = interactionAddress.ToString();
            transactionParameter.DataType = ParameterDataType.String;
            
            transactionData.Parameters.Add(transactionParameter);

            // This output slot gets no value; its result is read back from the result set after
            // execution.
            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.String;

            transactionData.Parameters.Add(transactionParameter);

          
            
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            try
            {
            // Because transactionData is passed by ref, Execute can replace it, so the result set
            // and WarningMessage read afterwards come from the executed transaction.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                
            	// This is the return value when the output is flagged null or holds an empty
            	// string.
            	String individualId = string.Empty;

				// The output is read from the fourth row (index 3), matching the position of the
				// fourth parameter added above, so at least four rows are required. With three
				// rows, for example, the else branch throws a data-format error.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
				{	
				// Column 2 holds a type code. When it converts to the numeric value of
				// ParameterDataType.StringNull, the output counts as null and individualId stays
				// empty. A non-numeric code makes Convert.ToInt64 throw, which the outer catch
				// handles after resetting the scope.
				if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.StringNull)
                    TraceTopics.Tracker.note("individualId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
				else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
					{
						// Column 3 holds the value itself. A non-empty cell such as "1234" is
						// returned unchanged as the individual id.
						individualId =	transactionData.ResultSet.Tables[0].Rows[3][3].ToString();
						
						TraceTopics.Tracker.note("individualId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", individualId);
				     }
                else
				TraceTopics.Tracker.note("No Value Returned for individualId (transactionData.ResultSet.Tables[0].Rows[3][3])");		
                
               }
				else
				{
                // error: transaction result set format was not parsable, it was not what we expected
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");					
                TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);	
							
                // LastError is set before throwing so that callers can read the actual row count
                // after catching the generic data-format exception.
                TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					
                throw new IceLibException(TransactionClient.DataFormatErrorString);	
					
				}	

                // The scope is reset on success so the next transaction starts from default
                // settings again.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return individualId;
            }	
            }
            catch
            {
                // Any exception from Execute or from parsing the result resets the shared scope
                // before propagating, so the overrides made above do not carry over into later
                // transactions.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                throw;
            }
          
		
			// Reached only when Execute returns false; exceptions are reset in the catch above.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
						
			
            // The thrown exception carries only the generic TransactionExecutionErrorString. The
            // transaction's own WarningMessage goes to the trace and to LastError.
            IceLibException state = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);	
						
			TransactionClient.LastError = transactionData.WarningMessage;
			
            throw state;
        }	
            
        /// <summary>
        /// Blocking duplicate check. The three strings are checked for null in order, so the first
        /// null one is named in the Guard failure. It returns the matching individual's id or
        /// string.Empty.
        /// </summary>
        public string GetPossibleDuplicateIndividual(string lastName, string firstName, string interactionAddressValue)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(lastName, "lastName");
                    Guard.ArgumentNotNull(firstName, "firstName");
                    Guard.ArgumentNotNull(interactionAddressValue, "interactionAddressValue");
                    return GetPossibleDuplicateIndividualImpl(lastName, firstName, interactionAddressValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous form. All three strings are validated here, before any task is handed to
        /// the tracker.
        /// </summary>
        public void GetPossibleDuplicateIndividualAsync(string lastName, string firstName, string interactionAddressValue, EventHandler<GetPossibleDuplicateIndividualCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(lastName, "lastName");
                    Guard.ArgumentNotNull(firstName, "firstName");
                    Guard.ArgumentNotNull(interactionAddressValue, "interactionAddressValue");
                    // The work delegate reads the strings back as _StringValue, _StringValue2 and
                    // _StringValue3 and passes them on in that order as last name, first name and
                    // address.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(lastName, firstName, interactionAddressValue, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask
                    (
                        asyncState,
                        new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(GetPossibleDuplicateIndividualAsyncPerformTask),
                        new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(GetPossibleDuplicateIndividualAsyncCompleted)
                    );
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void GetPossibleDuplicateIndividualAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The result goes to _StringReturn, which the completion delegate passes into
                    // GetPossibleDuplicateIndividualCompletedEventArgs.
                    asyncState._StringReturn = GetPossibleDuplicateIndividualImpl(asyncState._StringValue, asyncState._StringValue2, asyncState._StringValue3);
                }
               catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises _GetPossibleDuplicateIndividualCompletedCallback with the string result plus the
        /// state's Exception, Cancelled flag and UserState.
        /// </summary>
        private void GetPossibleDuplicateIndividualAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                GetPossibleDuplicateIndividualCompletedEventArgs args = new GetPossibleDuplicateIndividualCompletedEventArgs(asyncState._StringReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._GetPossibleDuplicateIndividualCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

       /// <summary>
       /// Runs the ICUserModified procedure with the user id as its only input. Writes are allowed
       /// (ReadOnly false) and no output is read, so success just means Execute returned true.
       /// </summary>
       private void ICUserModifiedImpl(string ICUserId)
        {
        

            TransactionData transactionData = new TransactionData();
            TransactionParameter transactionParameter = null;

            transactionData.ProcedureName = "ICUserModified";

            // TransactionName is empty, so the verbose trace below shows an empty name and only
            // ProcedureName identifies the call.
            transactionData.TransactionName = "";

            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1" ;
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false ;
            // RowLimit 0 is applied only while the scope still holds the default; as with the
            // other settings, a value the caller set is kept.
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0 ;
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires ;

            transactionParameter = new TransactionParameter();
            transactionParameter.Type = ParameterType.In;
			                    
            if (ICUserId != null)
            transactionParameter.Value = ICUserId.ToString();
            transactionParameter.DataType = ParameterDataType.String;
            
            transactionData.Parameters.Add(transactionParameter);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // A true result resets the scope and returns without inspecting any result set.
            if (TransactionClient.Execute(ref transactionData))
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                
            return;
            }	
          
		
			// On a false result the scope is reset first. Then LastError takes WarningMessage, and
			// an IceLibException with the generic execution error text is thrown.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
						
			
            IceLibException state = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);	
						
			TransactionClient.LastError = transactionData.WarningMessage;
			
            throw state;
        }	
            
        /// <summary>
        /// Blocking form. A null ICUserId fails in Guard, and any failure is logged and rethrown.
        /// </summary>
        public void ICUserModified(string ICUserId)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(ICUserId, "ICUserId");
                     ICUserModifiedImpl(ICUserId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion is reported through a plain AsyncCompletedEventHandler because the operation
        /// yields no result value.
        /// </summary>
        public void ICUserModifiedAsync(string ICUserId, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(ICUserId, "ICUserId");
                    // The user id is kept on the state for the work delegate to read from
                    // _StringValue, and the completion delegate raises the callback as
                    // _CompletedCallback.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(ICUserId, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask
                    (
                        asyncState,
                        new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(ICUserModifiedAsyncPerformTask),
                        new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(ICUserModifiedAsyncCompleted)
                    );
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void ICUserModifiedAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // No result is recorded. The completion delegate reports only the state's
                    // Exception and Cancelled values.
                    ICUserModifiedImpl(asyncState._StringValue);
                }
               catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds a standard AsyncCompletedEventArgs and raises _CompletedCallback through
        /// SafeRaise, with this instance as sender.
        /// </summary>
        private void ICUserModifiedAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

         #endregion
    }
}
