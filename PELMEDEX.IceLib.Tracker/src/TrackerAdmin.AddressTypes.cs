/*
 * Fetches the list of address types from the database through a stored-procedure transaction and
 * turns each data row into an AddressType. The synchronous GetAddressTypes and the background task
 * started by GetAddressTypesAsync both call GetAddressTypesImpl for the actual work. The async
 * path stores the collection on an AsyncTrackerAdminState, and the completion handler packs it,
 * together with the state's exception and cancelled flag, into event args for the caller's
 * callback. GetAddressTypesImpl fills any unset fields of the shared TransactionClient transaction
 * scope before executing, and resets that scope before it returns or throws its own
 * IceLibException.
 */
using System;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// Provides methods to create, modify, and remove Interaction Tracker related
	/// database objects.
	/// </summary>
	public partial class TrackerAdmin
	{
		#region GetAddressTypes

		/// <summary>
		/// Returns a list of available address types.
		/// </summary>
		public Collection<AddressType> GetAddressTypes()
		{
			// Trace contexts tag every log entry from this call with the session id and the
			// tracker scope; failures are logged and rethrown with a bare throw so the original
			// stack trace is kept.
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					return GetAddressTypesImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Asynchronously returns a list of available address types.
		/// </summary>
		/// <param name="completedCallback">The method to call when the operation completes.</param>
		/// <param name="userState">The optional user state to pass in.</param>
		public void GetAddressTypesAsync(EventHandler<QueryCollectionResultCompletedEventArgs<AddressType>> completedCallback, object userState)
		{
			// The task id is created first so the same id tags this call, the background work and
			// the completion handler, all of which read it from the state object.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					var asyncState = new AsyncTrackerAdminState(taskId, completedCallback, userState);
					// The tracker is handed the work method and the completion method; the
					// completion method reads the result, Exception and Cancelled from this same
					// asyncState.
					_AsyncTaskTracker.PerformTask(asyncState, GetAddressTypesAsyncPerformTask, GetAddressTypesAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the query under the task's trace id and stores the result on the state instead of
		/// returning it, since the completion handler reads it from there; errors are logged and
		/// rethrown rather than handled here.
		/// </summary>
		void GetAddressTypesAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					asyncState._AddressTypeCollectionReturn = GetAddressTypesImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Raises the caller's callback with this TrackerAdmin as sender and the user state passed
		/// to GetAddressTypesAsync, using the collection stored by the work method.
		/// </summary>
		void GetAddressTypesAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new QueryCollectionResultCompletedEventArgs<AddressType>(asyncState._AddressTypeCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._QueryAddressTypesCompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}

		/// <summary>
		/// Executes the GetAddressTypes transaction and maps each data row's five columns, in the
		/// order Id, Name, InsertionOrder, AdminEditable, Version, onto a new AddressType.
		/// </summary>
		Collection<AddressType> GetAddressTypesImpl()
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "GetAddressTypes";
			transactionData.TransactionName = "spintx_query_AddressTypes";
			// Each scope setting is overwritten only while it still equals its default, so a value
			// the caller set on the scope beforehand is kept; for example, a caller-chosen
			// Provider is used instead of the one written here.
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}	
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
			}
			if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			{
				TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
			}
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
			// Execute takes the data by ref; on true the ResultSet tables are filled, on false
			// control drops to the error path at the end of the method.
			if (TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Result Sets: ");
				// Reading starts at table 1, so table 0 is never examined. If table 1 has at least
				// one row, exactly one column, and its first cell parses to the RowCount marker,
				// it is skipped and table 2 holds the data; otherwise table 1 is the data table.
				// Table 1 is indexed here before any table count is checked.
				int curResultSet = 0;
				curResultSet++;
				// If it's a row count result, skip it
				if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
					transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && 
					long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
				{
					TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
					curResultSet++;
				}
				// Catches the case where skipping the row count table moved past the last table,
				// e.g. Tables.Count of 2 with index 2; the messages report Count - 1 as the
				// highest valid index.
				if (curResultSet >= transactionData.ResultSet.Tables.Count)
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
					TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
					// LastError keeps the detailed text while the thrown exception carries only
					// the generic data format message.
					TransactionClient.LastError = String.Concat("The current result set index (",
						curResultSet,
						") is out of range for the number of result sets (",
						transactionData.ResultSet.Tables.Count - 1, 
						") contained in transactionData.ResultSet.Tables[].");
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}	
				Collection<AddressType> addressTypes = new Collection<AddressType>();
				// Rows start at index 1, so row 0 of the data table is never converted; a data
				// table with a single row yields an empty collection.
				for (int row = 1; row < transactionData.ResultSet.Tables[curResultSet].Rows.Count; row++)
				{
					AddressType addressType = new AddressType();
					// Each column check throws as soon as the table is too narrow, so any table
					// with fewer than five columns aborts the whole call even if earlier rows
					// parsed, after resetting the scope.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
 					{
						string resultString = transactionData.ResultSet.Tables[curResultSet].Rows[row][0].ToString();
						// An empty cell maps to a null Id; non-numeric text makes long.Parse throw
						// a FormatException, which leaves the method without the scope reset done
						// on the other exits.
						addressType.Id = (resultString != null && resultString != "" ? long.Parse(resultString) : (long?) null);
						TraceTopics.Tracker.note("addressTypes[{}].Id = {}", row, addressType.Id);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);						
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
					{
						// Name is copied as text with no empty-to-null conversion, unlike the
						// numeric columns.
						addressType.Name = transactionData.ResultSet.Tables[curResultSet].Rows[row][1].ToString();
						TraceTopics.Tracker.note("addressTypes[{}].Name = {}", row, addressType.Name);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);						
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
					{
						string resultString = transactionData.ResultSet.Tables[curResultSet].Rows[row][2].ToString();
						// Same empty-to-null rule as Id applies to InsertionOrder.
						addressType.InsertionOrder = (resultString != null && resultString != "" ? long.Parse(resultString) : (long?) null);
						TraceTopics.Tracker.note("addressTypes[{}].InsertionOrder = {}", row, addressType.InsertionOrder);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);						
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
					{
						string resultString = transactionData.ResultSet.Tables[curResultSet].Rows[row][3].ToString();
						// AdminEditable is read as a nullable number, not a boolean, using the
						// same empty-to-null rule.
						addressType.AdminEditable = (resultString != null && resultString != "" ? long.Parse(resultString) : (long?) null);
						TraceTopics.Tracker.note("addressTypes[{}].AdminEditable = {}", row, addressType.AdminEditable);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);						
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
					{
						string resultString = transactionData.ResultSet.Tables[curResultSet].Rows[row][4].ToString();
						// Version uses the same empty-to-null parsing as the other numeric
						// columns.
						addressType.Version = (resultString != null && resultString != "" ? long.Parse(resultString) : (long?) null);
						TraceTopics.Tracker.note("addressTypes[{}].Version = {}", row, addressType.Version);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);						
					}
					addressTypes.Add(addressType);
				}
				// Resetting before returning keeps the values filled in at the start from staying
				// on the shared scope after this transaction.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				return addressTypes;
			}
			// Execute reported failure: the transaction's WarningMessage goes to the log and
			// LastError, while the thrown exception holds only the generic execution error string.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			TransactionClient.LastError = transactionData.WarningMessage;
			throw exception;
		}

		#endregion

	}
}
