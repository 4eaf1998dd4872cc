/*
 * Fetches the inherited individual address for a location and organization, either synchronously
 * or through a queued task whose result reaches a caller-supplied callback. The async path creates
 * a task id, packs the arguments, callback and user state into one AsyncTrackerUserState, and
 * hands two methods to _AsyncTaskTracker.PerformTask. The worker method stores its result on that
 * shared state, and the completion method reads it back with the exception and cancel flags. The
 * private method builds a read-only stored-procedure transaction, runs it, and maps rows 2 through
 * 9 of the first result table onto an IndividualInteractionAddress, throwing IceLibException on a
 * failed run or a short result.
 */
using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;

using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Tracker;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Defines tracker user.
    /// </summary> 
    public partial class TrackerUser
    {
        #region General

        /// <summary>
        /// Retrieves an InheritedIndividualAddress  item.
        /// </summary>
        /// <param name="locationId">Id of the location containing inherited individual addressses.</param>
        /// <param name="organizationId">Organization of the inherited individual address object.</param>
        /// <returns>IndividualAddress item.</returns>
        public IndividualAddress GetInheritedIndividualAddress(string locationId, string organizationId)
        {
            // The session id and tracker scope are opened before the try, so the trace lines
            // inside and the exception logged in the catch are both tagged with this session.
            using(TraceContext.SessionIdFromSession(_Session))
            using(TraceTopics.Tracker.scope())
                try
                {
                    TraceTopics.Tracker.status("Invoked.");
                    // Both ids are checked here on the calling thread before any transaction work,
                    // so a null id fails at once and never reaches the data layer.
                    Guard.ArgumentNotNull(locationId, "locationId");
                    Guard.ArgumentNotNull(organizationId, "organizationId");
                    return GetInheritedIndividualAddressImpl(locationId, organizationId);
                }
                catch (Exception e)
                {
                    // Logs the failure, then rethrows with a bare throw so the caller gets the
                    // original exception and stack trace, not a wrapped one.
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
        }

        /// <summary>
        /// Asynchronously retrieves an inherited individual address item.
        /// </summary>
        /// <param name="locationId">locationId to fetch inherited individual address.</param>
        /// <param name="organizationId">organizationId to fetch inherited individual address.</param>
        /// <param name="completedCallback">Delegate that is invoked when the retrieval is complete.</param>
        /// <param name="userState">User-defined state object.</param>
        public void GetInheritedIndividualAddressAsync(string locationId, string organizationId, EventHandler<QueryResultCompletedEventArgs<IndividualAddress>> completedCallback, object userState)
        {
            // The task id is made before the trace contexts open because it is itself pushed into
            // the trace context, and the same id goes into the async state so the worker and
            // completion traces carry it too.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using(TraceContext.IceLibTaskId.create(taskId))
                try
                {
                    TraceTopics.Tracker.status("Invoked.");
                    // Null arguments throw here, synchronously to the caller of this method,
                    // rather than being reported later through the completion callback.
                    Guard.ArgumentNotNull(locationId, "locationId");
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    // The async state carries everything the later steps need: both ids, the task
                    // id, the callback and the caller's userState, which comes back unchanged in
                    // the event args.
                    var asyncState = new AsyncTrackerUserState(locationId, organizationId, taskId, completedCallback, userState);
                    // The tracker receives the worker and the completion method as a pair; the
                    // worker fills the state and the completion method reads that same state
                    // object to build the callback's arguments.
                    _AsyncTaskTracker.PerformTask(asyncState, GetInheritedIndividualAddressAsyncPerformTask, GetInheritedIndividualAddressAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
        
        }

        /// <summary>
        /// Worker step of the async retrieval; it reopens the session, task id and tracker scope
        /// trace contexts because it may run outside the scopes opened by the method that queued
        /// it.
        /// </summary>
        private void GetInheritedIndividualAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope()) {
                try {
                    TraceTopics.Tracker.status("Invoked.");
                    // _StringValue is passed as the location id and _StringValue2 as the
                    // organization id, following the parameter order of the retrieval call; the
                    // result is kept on the state for the completion step.
                    asyncState._IndividualAddressReturn = GetInheritedIndividualAddressImpl(asyncState._StringValue, asyncState._StringValue2);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // The exception is rethrown rather than swallowed, so the failure leaves this
                    // worker; the completion step reads asyncState.Exception when building the
                    // event args.
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step; it always builds event args from the state, so on failure or cancel the
        /// result field may still be null while Exception or Cancelled tells the callback why.
        /// </summary>
        private void GetInheritedIndividualAddressAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new QueryResultCompletedEventArgs<IndividualAddress>(asyncState._IndividualAddressReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The caller's callback is invoked through EventHelper.SafeRaise with this
                // TrackerUser as sender and the tracker trace topic.
                EventHelper.SafeRaise(asyncState._QueryIndividualAddressCompletedCallback, this, e, TraceTopics.Tracker);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Builds and runs the GetInheritedIndivConnection stored-procedure transaction, then reads
        /// rows 2 to 9 of the first result table into a new IndividualInteractionAddress; it throws
        /// IceLibException if execution fails or any of those rows is missing.
        /// </summary>
        private IndividualInteractionAddress GetInheritedIndividualInteractionAddressImpl(string locationId, string organizationId)
        {
  
            // ProcedureName and TransactionName identify the stored procedure to run; the
            // parameters added below are positional, with no names.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "GetInheritedIndivConnection";
            transactionData.TransactionName = "spintx_get_inherited_IndivConn";

            // Each setting on the shared transaction scope is replaced only while it still equals
            // its default, so any value already set there before this call is kept as it is.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                // Marks the call read-only, unless ReadOnly was already moved off its default.
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                // A row limit of 1 is applied only when no other limit has been set on the scope.
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                // RequestType becomes Requires only if it is still at its default value.
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }               

            #region Input Parameters

            // Input parameters carry no names, so their order in the list, location first and
            // organization second, is what ties each value to the procedure's input.
            transactionData.Parameters.Add(new TransactionParameter() 
                {
                    Type = ParameterType.In,
                    Value = locationId == null ? locationId : locationId.ToString(),
                    DataType = ParameterDataType.String
                });
                    

            transactionData.Parameters.Add(new TransactionParameter() 
                {
                    Type = ParameterType.In,
                    Value = organizationId == null ? organizationId : organizationId.ToString(),
                    DataType = ParameterDataType.String
                });           
            #endregion

            #region Output Parameters


            // Eight output parameters follow; their data types in order are Integer, String,
            // Integer, Integer, String, Integer, DateTime, Integer, which matches the null markers
            // checked later for rows 2 through 9.
            transactionData.Parameters.Add(new TransactionParameter() 
            {
                Type = ParameterType.Out,
                DataType = ParameterDataType.Integer
            });


            transactionData.Parameters.Add(new TransactionParameter() 
            {
                Type = ParameterType.Out,
                DataType = ParameterDataType.String
            });

            transactionData.Parameters.Add(new TransactionParameter()
            {
                Type = ParameterType.Out,
                DataType = ParameterDataType.Integer
            });

            transactionData.Parameters.Add(new TransactionParameter()
            {
                Type = ParameterType.Out,
                DataType = ParameterDataType.Integer
            });

            transactionData.Parameters.Add(new TransactionParameter()
            {
                Type = ParameterType.Out,
                DataType = ParameterDataType.String
            });

            transactionData.Parameters.Add(new TransactionParameter()
            {
                Type = ParameterType.Out,
                DataType = ParameterDataType.Integer
            });

            transactionData.Parameters.Add(new TransactionParameter()
            {
                Type = ParameterType.Out,
                DataType = ParameterDataType.DateTime
            });

            transactionData.Parameters.Add(new TransactionParameter()
            {
                Type = ParameterType.Out,
                DataType = ParameterDataType.Integer
            });

            #endregion

            // Dumps the transaction name and the whole transaction data at verbose level before it
            // runs, so a failed call can be matched against the exact parameters that were sent.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by ref and returns success; on true, ResultSet holds the rows
            // read below, and on false the else branch raises the error.
            if (TransactionClient.Execute(ref transactionData))
            {

                TraceTopics.Tracker.note("Output parameters: ");

                // The address starts empty, and each block below fills one property from one row
                // of the first table.
                IndividualInteractionAddress individualInteractionAddress = new IndividualInteractionAddress();

                #region Output Parameters

				// Each block follows one pattern: row N must exist, column 2 holds a type code
				// compared with that type's null marker, and column 3 holds the value as text.
				// Rows 0 and 1 are not read here.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
					// The property is cleared first so that the null-marker and empty-text
					// branches both leave it null.
					individualInteractionAddress.InteractionAddressInstanceId = null;
					// Column 2 is read as a 64-bit number and compared with IntegerNull cast to
					// long; text that is not a number makes Convert.ToInt64 throw a
					// FormatException.
					if(System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualInteractionAddress.InteractionAddressInstanceId:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
					{
						// Non-empty column 3 is converted with Convert.ToInt64, so a value like
						// "42" becomes 42 and text that is not a number throws.
						individualInteractionAddress.InteractionAddressInstanceId = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
						TraceTopics.Tracker.note("individualInteractionAddress.InteractionAddressInstanceId:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}",individualInteractionAddress.InteractionAddressInstanceId);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualInteractionAddress.InteractionAddressInstanceId (transactionData.ResultSet.Tables[0].Rows[2][3])");
					}
				}
				else
				{
					//The expected result set was not returned.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					// A missing row is treated as a bad result format: the scope is reset first,
					// then the error is logged and recorded in LastError before the throw.
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					// LastError gets the detailed row message, while the exception carries only
					// the shared DataFormatErrorString text.
					TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +transactionData.ResultSet.Tables[0].Rows.Count+ ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// The row checks run in order and each one throws on failure, so in effect at
				// least 10 rows are needed; with a count of 5, rows 2 to 4 are read and the check
				// for row 5 throws.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 3)
				{
					individualInteractionAddress.IndividualId = null;
					// Row 3 is string-typed, so it is checked against the StringNull marker rather
					// than IntegerNull.
					if(System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("individualInteractionAddress.IndividualId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
					{
						// The string value is taken as is from column 3, with no trimming.
						individualInteractionAddress.IndividualId = transactionData.ResultSet.Tables[0].Rows[3][3].ToString();
						TraceTopics.Tracker.note("individualInteractionAddress.IndividualId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}",individualInteractionAddress.IndividualId);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualInteractionAddress.IndividualId (transactionData.ResultSet.Tables[0].Rows[3][3])");
					}
				}
				else
				{
					//The expected result set was not returned.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +transactionData.ResultSet.Tables[0].Rows.Count+ ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Row 4 is integer-typed and is read into InteractionAddressTypeId by the same
				// pattern.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					individualInteractionAddress.InteractionAddressTypeId = null;
					if(System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualInteractionAddress.InteractionAddressTypeId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						// Same conversion as row 2; the nullable long stays null on the marker and
						// empty-text branches.
						individualInteractionAddress.InteractionAddressTypeId = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						TraceTopics.Tracker.note("individualInteractionAddress.InteractionAddressTypeId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}",individualInteractionAddress.InteractionAddressTypeId);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualInteractionAddress.InteractionAddressTypeId (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					//The expected result set was not returned.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +transactionData.ResultSet.Tables[0].Rows.Count+ ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Row 5 is integer-typed and fills InteractionAddressSubtypeId.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 5)
				{
					individualInteractionAddress.InteractionAddressSubtypeId = null;
					if(System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualInteractionAddress.InteractionAddressSubtypeId:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
					{
						individualInteractionAddress.InteractionAddressSubtypeId = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
						TraceTopics.Tracker.note("individualInteractionAddress.InteractionAddressSubtypeId:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}",individualInteractionAddress.InteractionAddressSubtypeId);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualInteractionAddress.InteractionAddressSubtypeId (transactionData.ResultSet.Tables[0].Rows[5][3])");
					}
				}
				else
				{
					//The expected result set was not returned.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +transactionData.ResultSet.Tables[0].Rows.Count+ ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Row 6 is string-typed and fills Value, checked against StringNull.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 6)
				{
					individualInteractionAddress.Value = null;
					if(System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("individualInteractionAddress.Value:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
					{
						individualInteractionAddress.Value = transactionData.ResultSet.Tables[0].Rows[6][3].ToString();
						TraceTopics.Tracker.note("individualInteractionAddress.Value:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}",individualInteractionAddress.Value);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualInteractionAddress.Value (transactionData.ResultSet.Tables[0].Rows[6][3])");
					}
				}
				else
				{
					//The expected result set was not returned.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +transactionData.ResultSet.Tables[0].Rows.Count+ ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Row 7 holds IsDefault and is checked against IntegerNull like the other integer
				// rows.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 7)
				{
					individualInteractionAddress.IsDefault = null;
					if(System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualInteractionAddress.IsDefault:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
					{
						// Only the exact text "1" gives true; any other non-empty text, such as
						// "0", "-1" or "true", gives false.
						individualInteractionAddress.IsDefault = (transactionData.ResultSet.Tables[0].Rows[7][3].ToString() == "1" ? true : false);
						TraceTopics.Tracker.note("individualInteractionAddress.IsDefault:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}",individualInteractionAddress.IsDefault);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualInteractionAddress.IsDefault (transactionData.ResultSet.Tables[0].Rows[7][3])");
					}
				}
				else
				{
					//The expected result set was not returned.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +transactionData.ResultSet.Tables[0].Rows.Count+ ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Row 8 is date-typed and is checked against the DateTimeNull marker.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 8)
				{
					individualInteractionAddress.SystemInsertDate = null;
					if(System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.DateTimeNull)
					{
						TraceTopics.Tracker.note("individualInteractionAddress.SystemInsertDate:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
					{
						var variable = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
                        // The date text is parsed with the invariant culture, so it does not
                        // depend on the machine's regional settings; text DateTime.Parse cannot
                        // read throws a FormatException.
                        individualInteractionAddress.SystemInsertDate = (variable != null && variable != "") ? DateTime.Parse(variable, System.Globalization.DateTimeFormatInfo.InvariantInfo) : new System.Nullable<DateTime>();
						TraceTopics.Tracker.note("individualInteractionAddress.SystemInsertDate:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}",individualInteractionAddress.SystemInsertDate);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualInteractionAddress.SystemInsertDate (transactionData.ResultSet.Tables[0].Rows[8][3])");
					}
				}
				else
				{
					//The expected result set was not returned.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +transactionData.ResultSet.Tables[0].Rows.Count+ ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Row 9 is integer-typed and fills Version, the last property read from the
				// result.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 9)
				{
					individualInteractionAddress.Version = null;
					if(System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualInteractionAddress.Version:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0)
					{
						individualInteractionAddress.Version = System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][3]);
						TraceTopics.Tracker.note("individualInteractionAddress.Version:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}",individualInteractionAddress.Version);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualInteractionAddress.Version (transactionData.ResultSet.Tables[0].Rows[9][3])");
					}
				}
				else
				{
					//The expected result set was not returned.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +transactionData.ResultSet.Tables[0].Rows.Count+ ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}



                #endregion
                // The shared transaction scope is reset before the address is returned, so the
                // defaults applied at the start of this method do not carry over to the next
                // transaction.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                return individualInteractionAddress;
            }
            else
            {
                // On a failed execution the scope is reset before throwing, just as on the success
                // and bad-format paths.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // The exception carries the generic TransactionExecutionErrorString, while the
                // transaction's WarningMessage is logged and stored in LastError for callers that
                // read it there.
                IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}",transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw exception;
            }

        }

        #endregion

    }
}
