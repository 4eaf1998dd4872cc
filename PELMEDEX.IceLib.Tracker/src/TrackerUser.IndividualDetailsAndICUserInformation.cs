using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// Description of Tracker bits including Function calls related to clientside data access to CTI Transactions based on TransactionClient
	/// </summary>
	public partial class TrackerUser
	{
		/// <summary>
		/// Serves as a value structure to carry variables asynchronously and as a representation for entries in the asynchronous task list. 
		/// </summary>
		private partial class AsyncTrackerUserState : AsyncTaskState
		{
			/// <summary>
			/// Each constructor sets only one of the two callbacks, so a state object serves
			/// exactly one operation.
			/// </summary>
			public AsyncTrackerUserState(
				string stringValue,
				long taskId,
				EventHandler<GetIndividualDetailsCompletedEventArgs> getIndividualDetailsCompletedCallback,
				object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_GetIndividualDetailsCompletedCallback = getIndividualDetailsCompletedCallback;
			}

			public AsyncTrackerUserState(
				string stringValue,
				long taskId,
				EventHandler<GetICUserIndividualInformationCompletedEventArgs> getICUserIndividualInformationCompletedCallback,
				object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_GetICUserIndividualInformationCompletedCallback = getICUserIndividualInformationCompletedCallback;
			}

			/// <summary>
			/// This holds the input id for either lookup.
			/// </summary>
			public string _StringValue;

			public IndividualDetails _IndividualDetailsReturn;
			public EventHandler<GetIndividualDetailsCompletedEventArgs> _GetIndividualDetailsCompletedCallback;

			public ICUserIndividualInformation _ICUserIndividualInformationReturn;
			public EventHandler<GetICUserIndividualInformationCompletedEventArgs> _GetICUserIndividualInformationCompletedCallback;
		}

		#region Interaction([Synchronous|Asynchronous]): SoucePart(TransactionClient)

		/// <summary>
		/// Synchronous implementation of GetIndividualDetails.
		/// </summary>
		/// <param name="individualId">The id of the individual to look up.</param>
		/// <returns>An IndividualDetails object which contains the results of the transaction.</returns>
		public IndividualDetails GetIndividualDetails(
			string individualId)
		{
			// The trace scopes are opened before the guard so that a rejected argument is still
			// logged under this session.
			using (TraceContext.SessionIdFromSession(_Session))
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						Guard.ArgumentNotNull(individualId, "individualId");
						return GetIndividualDetailsImpl(individualId);
					}
					catch (Exception ex)
					{
						// Exceptions are logged and then rethrown unchanged, so callers get the
						// original type and stack.
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
		}

		/// <summary>
		/// This method starts an asynchronous request to GetIndividualDetails
		/// </summary>
		/// <param name="individualId">The id of the individual to look up.</param>
		/// <param name="completedCallback">Will be called when the async operation has been completed.</param>
		/// <param name="userState">Optional parameter can be any reference type and will be maintained throughout the operation.</param>
		public void GetIndividualDetailsAsync(
			string individualId,
			EventHandler<GetIndividualDetailsCompletedEventArgs> completedCallback,
			object userState)
		{
			// The task id is created before the argument check, so a rejected null argument still
			// uses up an id.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						Guard.ArgumentNotNull(individualId, "individualId");

						// Only the callback for this operation is stored, and the other callback
						// field stays null.
						AsyncTrackerUserState asyncState = new AsyncTrackerUserState(individualId, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, GetIndividualDetailsAsyncPerformTask, GetIndividualDetailsAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
		}

		/// <summary>
		/// This method is used internally to perform the asynchronous operation, a call to the synchronous version of the method.
		/// </summary>
		private void GetIndividualDetailsAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			// Session, task id and topic scope are opened again because this runs as a separate
			// step from the starting call.
			using (TraceContext.SessionIdFromSession(_Session))
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
					using (TraceTopics.Tracker.scope())
					{
						TraceTopics.Tracker.status("Invoked.");
						try
						{
							// If the transaction throws, the return field is never assigned, so
							// the completed handler sees null. The exception is rethrown after
							// being traced so it reaches the task tracker.
							asyncState._IndividualDetailsReturn = GetIndividualDetailsImpl(asyncState._StringValue);
						}
						catch (Exception ex)
						{
							TraceTopics.Tracker.exception(ex);
							throw;
						}
					}
		}

		/// <summary>
		/// This method is used internally to contain the code to be called after the asynchronous operation has been performed.
		/// </summary>
		private void GetIndividualDetailsAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			// The completed step opens no topic scope; only session and task id are restored.
			using (TraceContext.SessionIdFromSession(_Session))
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// The result, exception, cancel flag and user state are all taken from the
					// shared state object filled in by the perform step.
					GetIndividualDetailsCompletedEventArgs eventArgs = new GetIndividualDetailsCompletedEventArgs(asyncState._IndividualDetailsReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					// The event is raised through SafeRaise with this object as sender. A null
					// callback is passed as it stands.
					EventHelper.SafeRaise(asyncState._GetIndividualDetailsCompletedCallback, this, eventArgs, TraceTopics.Tracker);
				}
		}

		/// <summary>
		/// Runs the transaction that reads the individual information of a user.
		/// </summary>
		private ICUserIndividualInformation GetICUserIndividualInformationImpl(string icUserId)
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "GetICUserInfo";
			transactionData.TransactionName = "spintx_get_ICUser_info";
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = Boolean.Parse("True");
			}
			if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
			{
				// Settings are written only while they still hold their defaults, so a value the
				// caller has already set on the transaction scope is kept. The scope is reset on
				// every path after Execute, both on success and before each throw.
				TransactionClient.TransactionSettingsTransactionScope.RowLimit = Int32.Parse("1");
			}
			if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			{
				TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
			}

			TransactionParameter parameter_1 = new TransactionParameter();
			parameter_1.Type = ParameterType.In;
			// A null id leaves Value unset. Both public entry points reject null before reaching
			// here.
			if (icUserId != null)
			{
				parameter_1.Value = icUserId.ToString();
			}
			// The id is sent as a unique identifier, so its text must parse as one on the database
			// side.
			parameter_1.DataType = ParameterDataType.Guid;
			transactionData.Parameters.Add(parameter_1);
			// Parameters 2 to 5 are the output slots and are added in the order the procedure
			// declares them. Reordering these additions changes which output lands in which row.
			TransactionParameter parameter_2 = new TransactionParameter();
			parameter_2.Type = ParameterType.InOut;
			parameter_2.DataType = ParameterDataType.Guid;
			transactionData.Parameters.Add(parameter_2);
			TransactionParameter parameter_3 = new TransactionParameter();
			parameter_3.Type = ParameterType.InOut;
			parameter_3.DataType = ParameterDataType.Guid;
			transactionData.Parameters.Add(parameter_3);
			TransactionParameter parameter_4 = new TransactionParameter();
			parameter_4.Type = ParameterType.InOut;
			parameter_4.DataType = ParameterDataType.Guid;
			transactionData.Parameters.Add(parameter_4);
			TransactionParameter parameter_5 = new TransactionParameter();
			parameter_5.Type = ParameterType.InOut;
			parameter_5.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(parameter_5);
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
			// Execute takes the data by ref, so transactionData is read again only after the call
			// returns.
			if (TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Output parameters: ");
				string returnVal_p_strIndivID = string.Empty;
				string returnVal_p_strOrgID = string.Empty;
				string returnVal_p_strLocID = string.Empty;
				long returnVal_p_nSecChecksum = 0;
				// Output parameters are read from rows 1 to 4 of the first table: individual id,
				// location id, organization id, then checksum. Row 0 is never read. Each row needs
				// at least 4 columns: column 2 is a status and column 3 holds the value.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
				{
					// A status of 7 is logged as NULL and the default is kept. For ids the default
					// is string.Empty.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("p_strIndivID:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
					{
						returnVal_p_strIndivID = transactionData.ResultSet.Tables[0].Rows[1][3].ToString();
						TraceTopics.Tracker.note("p_strIndivID:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", returnVal_p_strIndivID);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for p_strIndivID (transactionData.ResultSet.Tables[0].Rows[1][3])");
					}
				}
				else
				{
					// There was an error in the format of the resultset.
					// Reset the transaction settings
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					// Throw an exception
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// The rows are checked one at a time, so a short result set fails part way
				// through. For example, with 3 rows, rows 1 and 2 are parsed and the check for row
				// 3 throws.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("p_strLocID:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
					{
						returnVal_p_strLocID = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
						TraceTopics.Tracker.note("p_strLocID:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", returnVal_p_strLocID);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for p_strLocID (transactionData.ResultSet.Tables[0].Rows[2][3])");
					}
				}
				else
				{
					// There was an error in the format of the resultset.
					// Reset the transaction settings
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					// Throw an exception
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
				{
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("p_strOrgID:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
					{
						returnVal_p_strOrgID = transactionData.ResultSet.Tables[0].Rows[3][3].ToString();
						TraceTopics.Tracker.note("p_strOrgID:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", returnVal_p_strOrgID);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for p_strOrgID (transactionData.ResultSet.Tables[0].Rows[3][3])");
					}
				}
				else
				{
					// There was an error in the format of the resultset.
					// Reset the transaction settings
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					// Throw an exception
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					// The checksum row uses status 1, not 7, for its NULL case. In that case the
					// checksum stays 0.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("p_nSecChecksum:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						// Convert.ToInt64 throws if column 3 is text that is not a whole number.
						// That exception escapes without the scope being reset.
						returnVal_p_nSecChecksum = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						TraceTopics.Tracker.note("p_nSecChecksum:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", returnVal_p_nSecChecksum);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for p_nSecChecksum (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					// There was an error in the format of the resultset.
					// Reset the transaction settings
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					// Throw an exception
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// The reset happens before returning, so the next transaction on this scope starts
				// from its defaults.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				// The constructor takes the organization id before the location id. This differs
				// from the order the rows are read, so keep the arguments matched by name.
				return new global::PELMEDEX.IceLib.Tracker.ICUserIndividualInformation(returnVal_p_strIndivID, returnVal_p_strOrgID, returnVal_p_strLocID, returnVal_p_nSecChecksum);
			}
			else
			{
				// The reset comes before the exception is built. The warning message is kept in
				// LastError for callers that inspect it after the throw.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw iceLibException;
			}
		}

		/// <summary>
		/// Synchronous implementation of GetICUserIndividualInformation.
		/// </summary>
		/// <param name="icUserId">The id of the user to look up.</param>
		/// <returns>An ICUserIndividualInformation object which contains the results of the transaction.</returns>
		public ICUserIndividualInformation GetICUserIndividualInformation(
			string icUserId)
		{
			using (TraceContext.SessionIdFromSession(_Session))
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						// The argument name reported is "individualId" even though the parameter
						// is icUserId, so existing error text stays the same.
						Guard.ArgumentNotNull(icUserId, "individualId");
						return GetICUserIndividualInformationImpl(icUserId);
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
		}

		/// <summary>
		/// This method starts an asynchronous request to GetICUserIndividualInformation
		/// </summary>
		/// <param name="icUserId">The id of the user to look up.</param>
		/// <param name="completedCallback">Will be called when the async operation has been completed.</param>
		/// <param name="userState">Optional parameter can be any reference type and will be maintained throughout the operation.</param>
		public void GetICUserIndividualInformationAsync(
			string icUserId,
			EventHandler<GetICUserIndividualInformationCompletedEventArgs> completedCallback,
			object userState)
		{
			// The task id is taken first so the trace context below can carry it for the whole
			// call.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						// The argument name reported here is "individualId", matching the other
						// lookup.
						Guard.ArgumentNotNull(icUserId, "individualId");

						AsyncTrackerUserState asyncState = new AsyncTrackerUserState(icUserId, taskId, completedCallback, userState);
						// The perform step and the completed step share one state object, which
						// carries the input id in and the result out.
						_AsyncTaskTracker.PerformTask(asyncState, GetICUserIndividualInformationAsyncPerformTask, GetICUserIndividualInformationAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
		}

		/// <summary>
		/// This method is used internally to perform the asynchronous operation, a call to the synchronous version of the method.
		/// </summary>
		private void GetICUserIndividualInformationAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
					using (TraceTopics.Tracker.scope())
					{
						TraceTopics.Tracker.status("Invoked.");
						try
						{
							// The async path calls the Impl method directly and skips the public
							// wrapper's null check, which already ran when the task was started.
							asyncState._ICUserIndividualInformationReturn = GetICUserIndividualInformationImpl(asyncState._StringValue);
						}
						catch (Exception ex)
						{
							TraceTopics.Tracker.exception(ex);
							throw;
						}
					}
		}

		/// <summary>
		/// This method is used internally to contain the code to be called after the asynchronous operation has been performed.
		/// </summary>
		private void GetICUserIndividualInformationAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			// The session and task id are restored here because completion may run outside the
			// scope opened when the task was started.
			using (TraceContext.SessionIdFromSession(_Session))
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					GetICUserIndividualInformationCompletedEventArgs eventArgs = new GetICUserIndividualInformationCompletedEventArgs(asyncState._ICUserIndividualInformationReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					EventHelper.SafeRaise(asyncState._GetICUserIndividualInformationCompletedCallback, this, eventArgs, TraceTopics.Tracker);
				}
		}
		#endregion Public Members
	}
}
