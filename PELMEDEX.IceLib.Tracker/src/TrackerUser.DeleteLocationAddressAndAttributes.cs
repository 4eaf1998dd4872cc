using System;
using System.ComponentModel;
using System.Globalization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser
	{
		/// <summary>
		/// This runs the interaction-attribute delete procedure with the parameters (interaction
		/// id, attribute type id, output success code). It throws IceLibException when execution
		/// fails, when the result table is too short, or when the success code signals an error.
		/// </summary>
		private void DeleteInteractionTrackerAttributeImpl(string interactionId, long trackerAttributeTypeId)
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "DeleteInteractionAttribute";
			transactionData.TransactionName = "spintx_delete_IntxAttribute";

			// The provider and ReadOnly settings are replaced only when they still hold their
			// defaults. A value the caller has already put on the scope is kept.
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}

			// This transaction deletes rows, so the scope must not stay read-only. The change is
			// made only when ReadOnly still holds its default value.
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			}
			TransactionParameter inputParam1 = new TransactionParameter();
			inputParam1.Type = ParameterType.In;
			// A null id leaves Value unset. The public entry points reject null before this point,
			// so this path runs only if the method is called directly.
			if (interactionId != null)
			{
				inputParam1.Value = interactionId.ToString();
			}
			inputParam1.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(inputParam1);
			TransactionParameter inputParam2 = new TransactionParameter();
			inputParam2.Type = ParameterType.In;
			// The long is sent as text with the Int data type, so the provider does the
			// conversion.
			inputParam2.Value = trackerAttributeTypeId.ToString();
			inputParam2.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(inputParam2);
			TransactionParameter outputParam3 = new TransactionParameter();
			outputParam3.Type = ParameterType.Out;
			outputParam3.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(outputParam3);
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);
			if (TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Output parameters: ");
				// The result table seems to hold one row per parameter, in the order they were
				// added. The output parameter was added third, so its row index is 2, and the
				// table must have at least 3 rows (Count > 2) before that row can be read.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
					// Column 2 of an output-parameter row is a null flag, and a value of 1 means
					// the output came back null. The value column is read only when this flag is
					// not 1.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						// The successCode output parameter was null.
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
					{
						// A value column that is not empty is converted to long. The branch above
						// has already handled the null flag.
						long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", successCode);
						// The returned code is handed to CheckSuccessCodeAndThrowIfError, which
						// decides whether it means an error and throws if it does. The session
						// culture is passed along with it.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
					}
					else
					{
						// An empty value column is only traced. The delete is still treated as
						// successful.
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[2][3])");
					}
				}
				else
				{
					// The scope is reset before throwing, so the changed settings do not carry
					// over after a failure.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					// The detailed row count goes into LastError and the trace. The exception
					// itself carries only the generic data-format message.
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// The scope settings changed above are returned to their defaults here, so the
				// next transaction on this client does not inherit them.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
			}
			else
			{
				// The scope is reset before throwing, so the changed provider and ReadOnly values
				// do not outlive this call.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException icex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				// The transaction's warning message is kept in LastError. The exception carries
				// only the generic execution-error message.
				TransactionClient.LastError = transactionData.WarningMessage;
				throw icex;
			}
		}
		
		/// <summary>
		/// Deletes all interaction based tracker attributes matching the specified type
		/// for the specified interaction.
		/// </summary>
		/// <param name="interactionId">The interaction id.</param>
		/// <param name="trackerAttributeTypeId">The tracker attribute type to delete.</param>
		/// <exception cref="IceLibException">Thrown when an error has occurred.</exception>
		/// <remarks>If the tracker attribute type provided does not exist, the transaction still completes successfully.</remarks>
		public void DeleteInteractionTrackerAttribute(string interactionId, long trackerAttributeTypeId)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			{
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						// The argument is checked inside the try block, so a null id is also
						// traced before it is rethrown.
						Guard.ArgumentNotNull(interactionId, "interactionId");
						DeleteInteractionTrackerAttributeImpl( interactionId , trackerAttributeTypeId );
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}
		
		/// <summary>
		/// Deletes all interaction based tracker attributes matching the passed in type for the 
		/// interaction asynchronously.
		/// </summary>
		/// <param name="interactionId">The interaction id.</param>
		/// <param name="trackerAttributeTypeId">The tracker attribute type to delete.</param>
		/// <param name="completedCallback">Callback to be executed when the asynchronous
		/// call completes.</param>
		/// <param name="userState">User state identifier.</param>
		/// <exception cref="IceLibException">Thrown when an error has occurred.</exception>
		/// <remarks>If the tracker attribute type provided does not exist, the transaction still completes successfully.</remarks>
		public void DeleteInteractionTrackerAttributeAsync(string interactionId, long trackerAttributeTypeId, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before the trace contexts are entered, so the calling thread
			// and the background work log under the same id.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					// The null check runs on the caller's thread, so a null id throws right away
					// and never reaches the background task or the callback.
					Guard.ArgumentNotNull(interactionId, "interactionId");
					// The id goes into the string slot and the type id goes into the long slot.
					// The perform-task method reads them back from _StringValue and _LongValue.
					var asyncState = new AsyncTrackerUserState(interactionId, trackerAttributeTypeId, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, DeleteInteractionTrackerAttributeAsyncPerformTask, DeleteInteractionTrackerAttributeAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}
		/// <summary>
		/// This runs in the background task. The session and task trace contexts are set again
		/// because this thread does not share the caller's contexts. An exception here is rethrown
		/// to the task tracker.
		/// </summary>
		private void DeleteInteractionTrackerAttributeAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						DeleteInteractionTrackerAttributeImpl( asyncState._StringValue , asyncState._LongValue );
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}
		/// <summary>
		/// The async state is passed into AsyncCompletedEventArgs, so the callback sees the task's
		/// exception and cancellation state together with the caller's userState.
		/// </summary>
		private void DeleteInteractionTrackerAttributeAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback is raised through SafeRaise, which receives the trace topic.
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}
		
		/// <summary>
		/// This runs the location-address delete procedure with the parameters (address id, output
		/// success code). It sets the provider and ReadOnly settings on the scope when they hold their defaults.
		/// </summary>
		private void DeleteLocationAddressImpl(long id)
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "DeleteLocAddress";
			transactionData.TransactionName = "spintx_delete_LocAddress";

			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}

			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			}

			TransactionParameter inputParam1 = new TransactionParameter();
			inputParam1.Type = ParameterType.In;
			inputParam1.Value = id.ToString();
			inputParam1.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(inputParam1);
			TransactionParameter outputParam1 = new TransactionParameter();
			outputParam1.Type = ParameterType.Out;
			outputParam1.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(outputParam1);
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);
			if (TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Output parameters: ");
				// This transaction has only two parameters, so the output row is index 1 and the
				// table needs at least 2 rows. If a parameter is added or removed here, this index
				// and the index in the trace and LastError text below must change with it.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
				{
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						// The successCode output parameter was null.
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
					{
						long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", successCode);
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[1][3])");
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				TransactionClient.TransactionSettingsTransactionScope.Reset();
			}
			else
			{
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException icex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw icex;
			}
		}
		
		/// <summary>
		/// Deletes all location address rows matching the specified location address id.
		/// </summary>
		/// <param name="id">Identifier for the location address.</param>
		/// <exception cref="IceLibException">Thrown when an error has occurred.</exception>
		/// <remarks>If no location address row matches the location address id, the
		/// transaction still completes successfully.</remarks>
		public void DeleteLocationAddress(long id)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			{
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						DeleteLocationAddressImpl(id);
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}
		
		/// <summary>
		/// Executes transactions to delete all location address rows matching the
		/// specified location address id asynchronously.
		/// </summary>
		/// <param name="id">Identifier for the location address.</param>
		/// <param name="completedCallback">Callback to be executed when the asynchronous
		/// call completes.</param>
		/// <param name="userState">User state identifier.</param>
		/// <exception cref="IceLibException">Thrown when an error has occurred.</exception>
		/// <remarks>If no location address row matches the location address id, the
		/// transaction still completes successfully.</remarks>
		public void DeleteLocationAddressAsync(long id, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The same task id is carried in the async state, so the background work and the
			// completion handler trace under it.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					// This overload stores only the long id, which is read back from _LongValue.
					var asyncState = new AsyncTrackerUserState(id, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, DeleteLocationAddressAsyncPerformTask, DeleteLocationAddressAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}
		/// <summary>
		/// This is the background body of the location-address delete. The trace contexts are set
		/// again for this thread.
		/// </summary>
		private void DeleteLocationAddressAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						DeleteLocationAddressImpl( asyncState._LongValue );
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}
		/// <summary>
		/// This builds the completion arguments from the async state for the location-address
		/// delete.
		/// </summary>
		private void DeleteLocationAddressAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}
		
		/// <summary>
		/// This runs the location-attribute delete procedure with the parameters (location id,
		/// attribute type id, output success code). The error handling is the same as in the
		/// interaction delete.
		/// </summary>
		private void DeleteLocationTrackerAttributeImpl(string locationId, long trackerAttributeTypeId)
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "DeleteLocAttribute";
			transactionData.TransactionName = "spintx_delete_LocAttribute";

			// The provider is replaced only when it still holds its default value, so a scope
			// value set earlier is kept.
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}

			// This transaction deletes rows, so a default read-only scope is switched to writable.
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			}
			TransactionParameter inputParam1 = new TransactionParameter();
			inputParam1.Type = ParameterType.In;
			// A null id leaves Value unset. The public entry points guard against null first.
			if (locationId != null)
			{
				inputParam1.Value = locationId.ToString();
			}
			inputParam1.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(inputParam1);
			TransactionParameter inputParam2 = new TransactionParameter();
			inputParam2.Type = ParameterType.In;
			inputParam2.Value = trackerAttributeTypeId.ToString();
			inputParam2.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(inputParam2);
			TransactionParameter outputParam3 = new TransactionParameter();
			outputParam3.Type = ParameterType.Out;
			outputParam3.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(outputParam3);
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);
			if (TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Output parameters: ");
				// This follows the same layout as the interaction delete: the third parameter is
				// the output, so its row index is 2 and it needs Count > 2.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						// The successCode output parameter was null.
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
					{
						long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", successCode);
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[2][3])");
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				TransactionClient.TransactionSettingsTransactionScope.Reset();
			}
			else
			{
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException icex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw icex;
			}
		}
		
		/// <summary>
		/// Deletes all location based tracker attributes matching the specified type
		/// for the specified location.
		/// </summary>
		/// <param name="locationId">Location to delete all tracker attibutes for</param>
		/// <param name="trackerAttributeTypeId">The type of tracker attribute to delete.</param>
		/// <exception cref="IceLibException">Thrown when an error has occurred.</exception>
		/// <remarks>If the tracker attribute type provided does not exist or the specified
		/// location does not have the tracker attibute type sesignated, the transaction
		/// still completes successfully.</remarks>
		public void DeleteLocationTrackerAttribute(string locationId, long trackerAttributeTypeId)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			{
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						Guard.ArgumentNotNull(locationId, "locationId");
						DeleteLocationTrackerAttributeImpl( locationId , trackerAttributeTypeId );
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}
		
		/// <summary>
		/// Deletes all location based tracker attributes matching the specified type
		/// for the specified location asynchronously.
		/// </summary>
		/// <param name="locationId">Location to delete all tracker attibutes for</param>
		/// <param name="trackerAttributeTypeId">The type of tracker attribute to delete.</param>
		/// <param name="completedCallback">Callback to be executed when the asynchronous
		/// call completes.</param>
		/// <param name="userState">User state identifier.</param>
		/// <exception cref="IceLibException">Thrown when an error has occurred.</exception>
		/// <remarks>If the tracker attribute type provided does not exist or the specified
		/// location does not have the tracker attibute type sesignated, the transaction
		/// still completes successfully.</remarks>
		public void DeleteLocationTrackerAttributeAsync(string locationId, long trackerAttributeTypeId, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					// The null check runs on the caller's thread, so a null id throws right away
					// and no background task is queued.
					Guard.ArgumentNotNull(locationId, "locationId");
					var asyncState = new AsyncTrackerUserState(locationId, trackerAttributeTypeId, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, DeleteLocationTrackerAttributeAsyncPerformTask, DeleteLocationTrackerAttributeAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}
		/// <summary>
		/// This is the background body of the location-attribute delete. The trace contexts are set
		/// again for this thread.
		/// </summary>
		private void DeleteLocationTrackerAttributeAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						DeleteLocationTrackerAttributeImpl( asyncState._StringValue , asyncState._LongValue );
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}
		/// <summary>
		/// This builds the completion arguments from the async state for the location-attribute
		/// delete.
		/// </summary>
		private void DeleteLocationTrackerAttributeAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}
	}
}
