/*
 * Adds or updates a tracker extension attribute on an individual or on an interaction by running a
 * stored-procedure transaction through TransactionClient. Each kind has a synchronous entry point
 * that checks for null, then calls its Impl method. It also has an async entry point that packs
 * the attribute, a task id, the callback and the user state into an AsyncTrackerUserState and
 * gives it to _AsyncTaskTracker with two delegates: a PerformTask method that stores the Impl
 * result on that state, and a Completed method that reads it back and raises the callback. Each
 * Impl method fills in any shared transaction-scope settings still at their defaults, sends four
 * input and two output parameters, and reads the outputs from rows 4 and 5 of the first result
 * table. It resets those shared settings before it returns and on each error it detects itself.
 */
using System;
using System.Globalization;
using System.Security.Permissions;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
// ReSharper disable PartialMethodWithSinglePart


#pragma warning disable 1591

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// The TrackerUser class provides access to Tracker Extension attribute information.
    /// </summary>
    public partial class TrackerUser
    {
        #region Public Methods

        /// <summary>
		/// Updates a tracker user extension attribute
		/// </summary>
		/// <param name="trackerAttribute"><see cref="TrackerAttribute"/> instance with the information about the tracker extension attribute.</param>
        /// <returns>TRUE if successfully added or updated an attribute.  FALSE if skipped due to being out-dated.</returns>
		public bool AddUpdateIndividualTrackerAttribute(TrackerAttribute trackerAttribute)
		{
            // The session trace context and the tracker scope cover the whole call, so the status
            // line, any exception trace and every trace line written inside the Impl method carry
            // this session's id.
            using(TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    // Any exception, including the one from Guard for a null argument, is traced
                    // and then rethrown with a bare throw, so the caller gets the original
                    // exception and stack trace.
                    try
                    {

                        Guard.ArgumentNotNull(trackerAttribute, "trackerAttribute");
                        // The result is the procedure's wasAdded output, which is true only when
                        // that output reads exactly "1". A null or empty output also gives false.
                        return AddUpdateIndividualTrackerAttributeImpl(trackerAttribute);
                    }
                    catch(Exception e)
                    {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Updates a tracker user extension attribute asynchronously
        /// </summary>
        /// <param name="trackerAttribute"><see cref="TrackerAttribute"/> instance with the information about the tracker extension attribute.</param>
        /// <param name="completedCallback"></param>
        /// <param name="userState"></param>
        public void AddUpdateIndividualTrackerAttributeAsync(TrackerAttribute trackerAttribute, EventHandler<AddUpdateCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is made before the trace contexts so one id tags this call's trace and
            // also, through asyncState.TaskId, the later PerformTask and Completed calls.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {

                        // Validation runs on the caller's thread, so a null attribute throws here
                        // to the caller instead of being reported through completedCallback.
                        Guard.ArgumentNotNull(trackerAttribute, "trackerAttribute");
                        // The state object carries the attribute and task id into the work step
                        // and carries _BoolReturn from the work step to the completed step,
                        // together with the caller's callback and userState.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(trackerAttribute, taskId,
                                                           completedCallback, userState);

                        // The first delegate does the work and writes _BoolReturn on asyncState.
                        // The second builds the callback arguments from that same state, so both
                        // delegates must receive this one object.
                        _AsyncTaskTracker.PerformTask(
                            asyncState,
                            new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(AddUpdateIndividualTrackerAttributeAsyncPerformTask),
                            new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(AddUpdateIndividualTrackerAttributeAsyncCompleted));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Updates a tracker user extension attribute
        /// </summary>
        /// <param name="trackerAttribute"><see cref="TrackerAttribute"/> instance with the information about the tracker extension attribute.</param>
        /// <returns>TRUE if successfully added or updated attribute.  FALSE if skipped due to being out-dated.</returns>
        public bool AddUpdateInteractionTrackerAttribute(TrackerAttribute trackerAttribute)
        {
            using(TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {

                        Guard.ArgumentNotNull(trackerAttribute, "trackerAttribute");
                        // Same path as the individual method. Only the Impl it calls differs, and
                        // that Impl targets the interaction procedure.
                        return AddUpdateInteractionTrackerAttributeImpl(trackerAttribute);
                    }
                    catch(Exception e)
                    {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Updates a tracker user extension attribute asynchronously
        /// </summary>
        /// <param name="trackerAttribute"><see cref="TrackerAttribute"/> instance with the information about the tracker extension attribute.</param>
        /// <param name="completedCallback"></param>
        /// <param name="userState"></param>
        public void AddUpdateInteractionTrackerAttributeAsync(TrackerAttribute trackerAttribute, EventHandler<AddUpdateCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {

                        // As in the individual async method, a null attribute throws synchronously
                        // here and never reaches the callback.
                        Guard.ArgumentNotNull(trackerAttribute, "trackerAttribute");
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(trackerAttribute, taskId,
                                                           completedCallback, userState);

                        // The method groups are passed directly here and are converted to
                        // AsyncTaskDelegate implicitly. The individual method does the same thing
                        // with explicit constructor calls.
                        _AsyncTaskTracker.PerformTask(
                            asyncState,
                            AddUpdateInteractionTrackerAttributeAsyncPerformTask,
                            AddUpdateInteractionTrackerAttributeAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Parameter order is fixed: the four inputs take positions 0 to 3, and the two outputs
        /// take 4 and 5. After execution the code reads result rows 4 and 5 as wasAdded and
        /// successCode, so inserting or reordering a parameter would shift which row is read.
        /// </summary>
        private bool AddUpdateIndividualTrackerAttributeImpl(TrackerAttribute individualTrackerAttribute)
        {
			TransactionData transactionData = new TransactionData();
            // ProcedureName and TransactionName pick the server-side transaction. TransactionName
            // is the one written to the verbose trace below.
            transactionData.ProcedureName = "InsertUpdateIndivAttribute";
            transactionData.TransactionName = "spintx_ins_upd_IndivAttribute";

			// Decide transaction level settings

			// Win32 provider
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				// Each setting on the shared TransactionSettingsTransactionScope is overwritten
				// only while it still equals its TransactionSettingDefaults value, so a value the
				// caller set before this call is kept.
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}
			// ReadOnly
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				// This transaction writes data, so a scope left at the default is switched out of
				// read-only mode.
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			}
			// RowLimit
			if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
			{
				TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
			}
			// RequestType
			if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			{
                // Once these four settings are decided they stay on the shared scope until one of
                // the Reset calls below clears them.
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
			}
			
			// Create first parameter
			var parameter0 = new TransactionParameter();
			// All four inputs follow one pattern: a null property is sent as StringNull with no
			// Value; otherwise the parameter gets a data type and the property's ToString() text
			// as its Value.
			parameter0.Type = ParameterType.In;
						
			// A null entity id is sent as StringNull, so the procedure receives a database null
			// rather than an empty string.
			if (individualTrackerAttribute.TrackerEntityId == null)
			{   
				// Value is NULL
                parameter0.DataType = ParameterDataType.StringNull;
			} // end if
			else
			{   
                parameter0.DataType = ParameterDataType.String;
                parameter0.Value = individualTrackerAttribute.TrackerEntityId.ToString();
			} // end else
			
			transactionData.Parameters.Add(parameter0);

            // Create second parameter
            var parameter1 = new TransactionParameter();
            parameter1.Type = ParameterType.In;

			// A null type id is marked StringNull even though the non-null case is declared
			// Integer.
			if (individualTrackerAttribute.TrackerAttributeTypeId == null)
			{   
				// Value is NULL
                parameter1.DataType = ParameterDataType.StringNull;
			} // end if
			else
			{   
                parameter1.DataType = ParameterDataType.Integer;
                // Integer parameters still carry text; a type id of 7 is sent as Value "7" with
                // DataType Integer.
                parameter1.Value = individualTrackerAttribute.TrackerAttributeTypeId.ToString();
			} // end else
			
			transactionData.Parameters.Add(parameter1);

            // Create third parameter
            var parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.In;
						
			// A null attribute value is sent as a database null; any other value goes as its
			// ToString() text.
			if (individualTrackerAttribute.Value == null)
			{   
				// Value is NULL
                parameter2.DataType = ParameterDataType.StringNull;
			} // end if
			else
			{   
                parameter2.DataType = ParameterDataType.String;
                parameter2.Value = individualTrackerAttribute.Value.ToString();
			} // end else
			
			transactionData.Parameters.Add(parameter2);

            // Create fourth parameter
            var parameter3 = new TransactionParameter();
            parameter3.Type = ParameterType.In;
						
			// Version follows the same rule: StringNull when null, otherwise Integer with text
			// such as "3".
			if (individualTrackerAttribute.Version == null)
			{   
				// Value is NULL
                parameter3.DataType = ParameterDataType.StringNull;
			} // end if
			else
			{   
                parameter3.DataType = ParameterDataType.Integer;
                parameter3.Value = individualTrackerAttribute.Version.ToString();
			} // end else
			
			transactionData.Parameters.Add(parameter3);

            // "wasAdded" output parameter
            var parameter4 = new TransactionParameter();
            // Output parameters get only a direction and a data type. Their returned values are
            // read back from the result set rather than from these objects.
            parameter4.Type = ParameterType.Out;
            parameter4.DataType = ParameterDataType.Boolean;
			transactionData.Parameters.Add(parameter4);

            // "successCode" output parameter
            var parameter5 = new TransactionParameter();
            parameter5.Type = ParameterType.Out;
            parameter5.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(parameter5);

            // The whole transaction, parameters included, goes to the verbose trace before
            // execution, which is where to look when the server rejects it.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);
			
			// Execute the transaction
			if (TransactionClient.Execute(ref transactionData))
			{   
				// The result set's first table has one row per parameter. Column 2 holds a
				// data-type code and column 3 holds the value text, which is how the output rows
				// are read below.
				TraceTopics.Tracker.note("Output parameters: ");
										
				// Retrieve the value of output parameter 4
				bool wasAdded = false;
				// Rows.Count > 4 guarantees that Rows[4] exists. With 6 rows this passes; with 4
				// rows the code goes to the format-error branch.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{   
					// A null output is recognised by the type code in column 2 equalling
					// IntegerNull, and wasAdded then stays false. Column 2 must hold numeric text,
					// or Convert.ToInt64 throws a FormatException before any Reset runs.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{   
						// Output value is NULL, remove dbnull
						TraceTopics.Tracker.note("wasAdded:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					} // end if
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{   
						// Only the exact text "1" gives true; "0", "True" or any other text gives
						// false.
						wasAdded = (transactionData.ResultSet.Tables[0].Rows[4][3].ToString() == "1") ? true : false;
						TraceTopics.Tracker.note("wasAdded:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", wasAdded);
					} // end else if
					else
					{
						// An empty value is only traced, and wasAdded stays false.
						TraceTopics.Tracker.note("No Value Returned for wasAdded (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				} // end if
				else
				{   
					// The scope is reset before throwing so the next call's default checks start
					// fresh. LastError gets the row-count detail, while the exception carries only
					// the generic DataFormatErrorString.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
						transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new PELMEDEX.IceLib.IceLibException(TransactionClient.DataFormatErrorString);
				} // end else

				// Retrieve the value of output parameter 5
				if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
				{   
					// The same null, value and empty cases are applied to row 5. A result with
					// exactly 5 rows passes the row-4 check but fails here.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{   
						// Output value is NULL, remove dbnull
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
					} // end if
					else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
					{   
						// The reset comes before CheckSuccessCodeAndThrowIfError, so the shared
						// scope is already cleared if that call throws. On the normal path the
						// Reset after this block runs a second time.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						// This conversion takes the cell object directly rather than its
						// ToString() text as the row-4 read does.
						long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", successCode);
						// The session's culture and the code are passed on. Any exception thrown
						// there leaves this method, and wasAdded is never returned.
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
					} // end else if
					else
					{
						// A missing successCode is only traced, and the method still returns the
						// wasAdded value read earlier.
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[5][3])");
					}
				} // end if
				else
				{   
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
						transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new PELMEDEX.IceLib.IceLibException(TransactionClient.DataFormatErrorString);
				} // end else

				// Success path: the scope is cleared so later transactions on this client do not
				// inherit the provider, read-only and request-type values chosen above.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
			
				// Write to return statement
				return (wasAdded);
			} // end if
			else
			{
				// Execute returned false. The scope is reset, the server's WarningMessage goes to
				// the trace and to LastError, and the thrown exception carries only the generic
				// TransactionExecutionErrorString.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				
				// Write an error message to the trace
				var iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw (iceLibException);

			} // end if
        }


        /// <summary>
        /// The steps, parameter positions, null handling and reset order match
        /// AddUpdateIndividualTrackerAttributeImpl. Only the procedure and transaction names
        /// differ, so a change to the parameter layout has to be made in both methods to keep rows
        /// 4 and 5 valid.
        /// </summary>
        private bool AddUpdateInteractionTrackerAttributeImpl(TrackerAttribute interactionTrackerAttribute)
        {
			TransactionData transactionData = new TransactionData();
            // These names send the same six parameters to the interaction transaction instead of
            // the individual one.
            transactionData.ProcedureName = "InsertUpdateInteractionAttribute";
            transactionData.TransactionName = "spintx_ins_upd_IntxAttribute";
			
			// Decide transaction level settings

			// Win32 provider
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}
			// ReadOnly
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			}
			// RowLimit
			if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
			{
				TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
			}
			// RequestType
			if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			{
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
			}
			
			// Create first parameter
			var parameter0 = new TransactionParameter();
			parameter0.Type = ParameterType.In;
						
			if (interactionTrackerAttribute.TrackerEntityId == null)
			{   
				// Value is NULL
                parameter0.DataType = ParameterDataType.StringNull;
			} // end if
			else
			{   
                parameter0.DataType = ParameterDataType.String;
                parameter0.Value = interactionTrackerAttribute.TrackerEntityId.ToString();
			} // end else
			
			transactionData.Parameters.Add(parameter0);

            // Create second parameter
            var parameter1 = new TransactionParameter();
            parameter1.Type = ParameterType.In;

			if (interactionTrackerAttribute.TrackerAttributeTypeId == null)
			{   
				// Value is NULL
                parameter1.DataType = ParameterDataType.StringNull;
			} // end if
			else
			{   
                parameter1.DataType = ParameterDataType.Integer;
                parameter1.Value = interactionTrackerAttribute.TrackerAttributeTypeId.ToString();
			} // end else
			
			transactionData.Parameters.Add(parameter1);

            // Create third parameter
            var parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.In;
						
			if (interactionTrackerAttribute.Value == null)
			{   
				// Value is NULL
                parameter2.DataType = ParameterDataType.StringNull;
			} // end if
			else
			{   
                parameter2.DataType = ParameterDataType.String;
                parameter2.Value = interactionTrackerAttribute.Value.ToString();
			} // end else
			
			transactionData.Parameters.Add(parameter2);

            // Create fourth parameter
            var parameter3 = new TransactionParameter();
            parameter3.Type = ParameterType.In;
						
			if (interactionTrackerAttribute.Version == null)
			{   
				// Value is NULL
                parameter3.DataType = ParameterDataType.StringNull;
			} // end if
			else
			{   
                parameter3.DataType = ParameterDataType.Integer;
                parameter3.Value = interactionTrackerAttribute.Version.ToString();
			} // end else
			
			transactionData.Parameters.Add(parameter3);

            // "wasAdded" output parameter
            var parameter4 = new TransactionParameter();
            parameter4.Type = ParameterType.Out;
            parameter4.DataType = ParameterDataType.Boolean;
			transactionData.Parameters.Add(parameter4);

            // "successCode" output parameter
            var parameter5 = new TransactionParameter();
            parameter5.Type = ParameterType.Out;
            parameter5.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(parameter5);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);
			
			// Execute the transaction
			if (TransactionClient.Execute(ref transactionData))
			{   
				TraceTopics.Tracker.note("Output parameters: ");
										
				// Retrieve the value of output parameter 4
				bool wasAdded = false;
				// As in the individual method, fewer than 5 rows is treated as a format error and
				// throws after a Reset.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{   
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{   
						// Output value is NULL, remove dbnull
						TraceTopics.Tracker.note("wasAdded:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					} // end if
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{   
						wasAdded = (transactionData.ResultSet.Tables[0].Rows[4][3].ToString() == "1") ? true : false;
						TraceTopics.Tracker.note("wasAdded:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", wasAdded);
					} // end else if
					else
					{
						TraceTopics.Tracker.note("No Value Returned for wasAdded (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				} // end if
				else
				{   
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
						transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new PELMEDEX.IceLib.IceLibException(TransactionClient.DataFormatErrorString);
				} // end else

				// Retrieve the value of output parameter 5
				if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
				{   
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{   
						// Output value is NULL, remove dbnull
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
					} // end if
					else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
					{   
						// The reset happens before the success-code check, so a throw from that
						// check leaves the shared scope already cleared.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", successCode);
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                    } // end else if
					else
					{
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[5][3])");
					}
				} // end if
				else
				{   
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
						transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new PELMEDEX.IceLib.IceLibException(TransactionClient.DataFormatErrorString);
				} // end else

				TransactionClient.TransactionSettingsTransactionScope.Reset();

				// Write to return statement
				return (wasAdded);
			} // end if
			else
			{
				// Failed execution is handled exactly as in the individual method: reset, trace
				// and LastError from WarningMessage, then a generic IceLibException.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				
				// Write an error message to the trace
                var iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw (iceLibException);
			} // end if
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Runs the synchronous Impl with the attribute stored on the state, inside the task's
        /// session and task-id trace contexts, so its trace lines can be matched to the originating
        /// async call.
        /// </summary>
        private void AddUpdateIndividualTrackerAttributeAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                    using (TraceTopics.Tracker.scope())
                    {
                        TraceTopics.Tracker.status("Invoked.");
                        try
                        {
                        // The result is written to the shared state object because the completed
                        // step reads it from there, not from a return value.
                        asyncState._BoolReturn = AddUpdateIndividualTrackerAttributeImpl(
                                asyncState._TrackerAttribute);
                        }
                        catch(Exception e)
                        {
                            // The exception is traced under this task's id and rethrown to
                            // whatever invoked the delegate. _BoolReturn is not assigned in that
                            // case.
                            TraceTopics.Tracker.exception(e);
                            throw;
                        }
                    }
        }

        /// <summary>
        /// Builds the event arguments from the state's result, exception, cancel flag and user
        /// state, then raises the caller's callback with this TrackerUser as sender.
        /// </summary>
        private void AddUpdateIndividualTrackerAttributeAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AddUpdateCompletedEventArgs args = new AddUpdateCompletedEventArgs(asyncState._BoolReturn, asyncState.Exception,
                                      asyncState.Cancelled, asyncState.UserState);

                // SafeRaise is given the tracker trace topic, and the callback is raised inside
                // the task-id context so trace lines from the handler stay tagged with this task.
                EventHelper.SafeRaise(asyncState._AddUpdateCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Interaction counterpart of the individual work step: it stores
        /// AddUpdateInteractionTrackerAttributeImpl's result in _BoolReturn on the shared state.
        /// </summary>
        private void AddUpdateInteractionTrackerAttributeAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                    using (TraceTopics.Tracker.scope())
                    {
                        TraceTopics.Tracker.status("Invoked.");
                        try
                        {
                            asyncState._BoolReturn = AddUpdateInteractionTrackerAttributeImpl(
                                    asyncState._TrackerAttribute);
                        }
                        catch (Exception e)
                        {
                            TraceTopics.Tracker.exception(e);
                            throw;
                        }
                    }
        }

        /// <summary>
        /// Interaction counterpart of the individual completed step. It builds the same
        /// AddUpdateCompletedEventArgs from the shared state and raises the caller's callback.
        /// </summary>
        private void AddUpdateInteractionTrackerAttributeAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AddUpdateCompletedEventArgs args = new AddUpdateCompletedEventArgs(asyncState._BoolReturn, asyncState.Exception,
                                      asyncState.Cancelled, asyncState.UserState);

                EventHelper.SafeRaise(asyncState._AddUpdateCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        #endregion
    }
}

#pragma warning restore 1591
