/*
 * Runs the tracker-admin queries for individual types: looking one up by id and listing all of
 * them, each with a blocking and a callback-based entry point. The public methods set up trace
 * context and delegate to a private Impl method, which builds a TransactionData, runs it through
 * TransactionClient.Execute and maps the returned tables onto IndividualType objects. Both Impl
 * methods share TransactionClient's transaction-scope settings, reset them before returning or
 * throwing their own IceLibException, and store a failure description in
 * TransactionClient.LastError. The async variants carry the input and the result in an
 * AsyncTrackerAdminState handed to _AsyncTaskTracker together with a perform delegate and a
 * completed delegate.
 */
using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerAdmin
	{
		#region GetIndividualTypeById()
		/// <summary>
		/// Sends one id to the server and builds a single IndividualType from table 0 of the reply,
		/// where rows 1 to 4 hold Id, Name, AdminEditable and Version in that order and row 0 is
		/// never read. In each of those rows, column 2 is a marker compared against
		/// ResultSetTypes.NullValue and column 3 holds the value. Throws IceLibException if
		/// execution fails or the table has too few rows.
		/// </summary>
		private IndividualType GetIndividualTypeByIdImpl(long id)
		{
			// Executes the named transaction; ProcedureName holds the same value as this method's
			// public name.
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "GetIndividualTypeById";
			transactionData.TransactionName = "spintx_get_IndivType_by_id";

			//db_id
			TransactionParameter transactionParameter0 = new TransactionParameter();
			// Every parameter is InOut, and the order they are added in is the positional order
			// the transaction receives them in.
			transactionParameter0.Type = ParameterType.InOut;
			// The id travels as its decimal string even though the declared data type is Integer,
			// so for example 42 is sent as "42".
			transactionParameter0.Value = id.ToString();
			transactionParameter0.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(transactionParameter0);

			// Parameters 1 to 4 carry no value. Their data types (Integer, String, Integer,
			// Integer) line up with the fields read back from result rows 1 to 4 (Id, Name,
			// AdminEditable, Version).
			TransactionParameter transactionParameter1 = new TransactionParameter();
			transactionParameter1.Type = ParameterType.InOut;
			transactionParameter1.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(transactionParameter1);

			TransactionParameter transactionParameter2 = new TransactionParameter();
			transactionParameter2.Type = ParameterType.InOut;
			transactionParameter2.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(transactionParameter2);

			TransactionParameter transactionParameter3 = new TransactionParameter();
			transactionParameter3.Type = ParameterType.InOut;
			transactionParameter3.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(transactionParameter3);

			TransactionParameter transactionParameter4 = new TransactionParameter();
			transactionParameter4.Type = ParameterType.InOut;
			transactionParameter4.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(transactionParameter4);

			// Logs the whole parameter set at verbose level before it is sent.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);
			// Execute takes the data by ref and fills in ResultSet and WarningMessage, which the
			// rest of the method reads. A false return skips straight to the failure path at the
			// end.
			if (TransactionClient.Execute(ref transactionData) == true)
			{
				TraceTopics.Tracker.note("Output parameters: ");
				// Filled field by field. If a later row is missing, the object built so far is
				// dropped and an exception is thrown instead.
				IndividualType individualType = new IndividualType();

				// Row n exists only when Rows.Count is greater than n, so a count of 5 (rows 0 to
				// 4) is the minimum that lets all four fields be read.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
				{
					// The field starts as null so that both the NULL marker and an empty column 3
					// leave it null.
					individualType.Id = null;
					// Column 2 must parse as an integer. A non-numeric string makes
					// Convert.ToInt64 throw FormatException, which propagates out of this method.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ResultSetTypes.NullValue)
					{
						TraceTopics.Tracker.note("individualType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
					{
						// Only reached when column 2 is not the NULL marker and column 3's text is
						// non-empty. A non-numeric value there also throws FormatException.
						individualType.Id = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
						TraceTopics.Tracker.note("individualType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", individualType.Id);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualType.Id (transactionData.ResultSet.Tables[0].Rows[1][3])");
					}
				}
				//No value returned for this result set value.  Therefore the
				//TQL string is either out of date with the result values expected..  Throw Exception
				else
				{
					// The transaction-scope settings are reset before any exception leaves this
					// method, so the next transaction starts from its defaults.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index ({}) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 1,
											 transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
												  transactionData.ResultSet.Tables[0].Rows.Count + ".";
					// The caller sees the generic DataFormatErrorString message. The row index and
					// row count are kept only in the trace and in LastError.
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Same pattern for Name, which is taken as the raw string of column 3 with no
				// conversion.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
					individualType.Name = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ResultSetTypes.NullValue)
					{
						TraceTopics.Tracker.note("individualType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
					{
						individualType.Name = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
						TraceTopics.Tracker.note("individualType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", individualType.Name);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualType.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");
					}
				}
				//No value returned for this result set value.  Therefore the
				//TQL string is either out of date with the result values expected..  Throw Exception
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index ({}) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 2,
											 transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
												  transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Same pattern for AdminEditable, converted to a nullable long.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
				{
					individualType.AdminEditable = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ResultSetTypes.NullValue)
					{
						TraceTopics.Tracker.note("individualType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
					{
						individualType.AdminEditable = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
						TraceTopics.Tracker.note("individualType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", individualType.AdminEditable);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualType.AdminEditable (transactionData.ResultSet.Tables[0].Rows[3][3])");
					}
				}
				//No value returned for this result set value.  Therefore the
				//TQL string is either out of date with the result values expected..  Throw Exception
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index ({}) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 3,
											 transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
												  transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Same pattern for Version, the last row this method expects. Any rows beyond
				// index 4 are ignored.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					individualType.Version = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ResultSetTypes.NullValue)
					{
						TraceTopics.Tracker.note("individualType.Version:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						individualType.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						TraceTopics.Tracker.note("individualType.Version:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", individualType.Version);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualType.Version (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				//No value returned for this result set value.  Therefore the
				//TQL string is either out of date with the result values expected..  Throw Exception
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index ({}) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", 4,
											 transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
												  transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// On success the scope is reset as well, so every path this method controls ends
				// with a reset.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				return individualType;
			}
			// Reached only when Execute returned false.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			// LastError takes the server's warning text, whereas the thrown exception carries the
			// generic TransactionExecutionErrorString.
			TransactionClient.LastError = transactionData.WarningMessage;
			throw iceLibException;
		}

		/// <summary>
		/// Blocking entry point: tags trace output with this session and a trace scope, then runs
		/// the lookup on the calling thread.
		/// </summary>
		public IndividualType GetIndividualTypeById(long id)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				// Any exception, including format and execution failures from the Impl method, is
				// traced and then rethrown unchanged with its original stack.
				try
				{
					return GetIndividualTypeByIdImpl(id);
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Non-blocking entry point: returns after handing the work to _AsyncTaskTracker, and the
		/// result arrives later through completedCallback together with userState.
		/// </summary>
		public void GetIndividualTypeByIdAsync(long id, EventHandler<QueryResultCompletedEventArgs<IndividualType>> completedCallback, object userState)
		{
			// The task id is created before the trace context so that the "Invoked" trace line
			// already carries it.
			long taskId = this._AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					// The state carries the id (read back later as _LongValue), the task id, the
					// callback and the caller's userState through to the perform and completed
					// steps.
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(id, taskId, completedCallback, userState);
					// Only failures raised while scheduling are caught here; failures inside the
					// lookup happen in the perform delegate.
					this._AsyncTaskTracker.PerformTask(asyncState, this.GetIndividualTypeByIdAsyncPerformTask, this.GetIndividualTypeByIdAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the lookup for a scheduled task under that task's trace id and stores the result on
		/// the state object.
		/// </summary>
		private void GetIndividualTypeByIdAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					// The result is written to _IndividualTypeReturn, which the completed step
					// reads. On an exception it keeps whatever value it held before.
					asyncState._IndividualTypeReturn = GetIndividualTypeByIdImpl(asyncState._LongValue);
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					// Rethrown after tracing so the failure leaves this method rather than being
					// swallowed. The completed step reports whatever Exception and Cancelled
					// values the state holds.
					throw;
				}
			}
		}

		/// <summary>
		/// Turns the finished state into event args and raises the caller's callback.
		/// </summary>
		private void GetIndividualTypeByIdAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The result, any exception, the cancelled flag and userState all come from the
				// state object, so a failed task delivers its exception here instead of throwing.
				QueryResultCompletedEventArgs<IndividualType> eventArgs = new QueryResultCompletedEventArgs<IndividualType>(asyncState._IndividualTypeReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback is raised through EventHelper.SafeRaise with this object as sender
				// and the Tracker trace topic.
				EventHelper.SafeRaise(asyncState._QueryIndividualTypeCompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}
		#endregion // GetIndividualTypeById()
	
		#region GetIndividualTypes()
		/// <summary>
		/// Lists all individual types by running a query transaction with no parameters and mapping
		/// each data row of one result table into an IndividualType. Throws IceLibException on
		/// execution failure or on a table shape that does not match.
		/// </summary>
		private Collection<IndividualType> GetIndividualTypesImpl()
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "GetIndividualTypes";
			transactionData.TransactionName = "spintx_query_IndividualTypes";
			// ReadOnly is forced to true only when it still equals the default. A value the caller
			// set explicitly on the scope is left as it is.
			if(this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
			}

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);
			// On success the result tables are read. On failure control falls through to the
			// execution-error path at the end.
			if (TransactionClient.Execute(ref transactionData) == true)
			{
				TraceTopics.Tracker.note("Result Sets: ");
				// Starts at 0 and is incremented before first use, so table 0 is never read.
				int curResultSet = 0;

				curResultSet++;
				// Table 1 is treated as a row-count table and skipped when it has at least one
				// row, exactly one column, and a first cell equal to ResultSetTypes.RowCount. For
				// example, with three tables where table 1 is a row count, the data is read from
				// table 2. A non-numeric first cell makes Int64.Parse throw FormatException.
				if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
					transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
					Int64.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
				{
					TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
					curResultSet++;
				}
				// Guards the index chosen above. For example, with two tables and table 1 skipped
				// as a row count, curResultSet is 2, which is not below the count of 2, so the
				// method throws.
				if (curResultSet >= transactionData.ResultSet.Tables.Count)
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
					// The count reported here is Tables.Count - 1, which is the highest valid
					// table index rather than the number of tables.
					TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of " +
											 "result sets ({}) contained in transactionData.ResultSet.Tables[].",
											 curResultSet, transactionData.ResultSet.Tables.Count - 1);
					TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of " +
												  "result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in " +
												  "transactionData.ResultSet.Tables[].";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Stays empty, and is returned empty, when the table has no rows beyond row 0.
				Collection<IndividualType> individualTypes = new Collection<IndividualType>();
				// Starts at row 1, so row 0 of the chosen table is never mapped into an
				// IndividualType.
				for (int curResultRow = 1; curResultRow < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curResultRow++)
				{
					IndividualType individualType = new IndividualType();
					// Column counts belong to the table, so each of these four checks gives the
					// same answer for every row. A table with fewer than four columns fails on the
					// first data row before anything is returned.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
					{
						string valueString = transactionData.ResultSet.Tables[curResultSet].Rows[curResultRow][0].ToString();
						// An empty cell becomes a null Id. Any other text must parse as a long, or
						// Int64.Parse throws FormatException.
						individualType.Id = (valueString != null && valueString != "") ? Int64.Parse(valueString) : (Nullable<Int64>)null;
						
						TraceTopics.Tracker.note("individualTypes[{}].Id = {}", curResultRow, individualType.Id);
					}
					//No value returned for this result set value.  Therefore the
					//TQL string is either out of date with the result values expected..  Throw Exception
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  " +
												 "Column count is {}.", 0,
												 transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  " +
													  "Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
					{
						// Name is stored exactly as the cell's text, so an empty cell gives ""
						// rather than null, unlike the numeric fields.
						individualType.Name = transactionData.ResultSet.Tables[curResultSet].Rows[curResultRow][1].ToString();
					
						TraceTopics.Tracker.note("individualTypes[{}].Name = {}", curResultRow, individualType.Name);
					}
					//No value returned for this result set value.  Therefore the
					//TQL string is either out of date with the result values expected..  Throw Exception
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  " +
												 "Column count is {}.", 1,
												 transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  " +
													  "Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
					{
						string valueString = transactionData.ResultSet.Tables[curResultSet].Rows[curResultRow][2].ToString();
						// AdminEditable follows the same rule as Id: empty text becomes null,
						// otherwise the text must parse as a long.
						individualType.AdminEditable = (valueString != null && valueString != "") ? Int64.Parse(valueString) : (Nullable<Int64>)null;
						
						TraceTopics.Tracker.note("individualTypes[{}].AdminEditable = {}", curResultRow, individualType.AdminEditable);
					}
					//No value returned for this result set value.  Therefore the
					//TQL string is either out of date with the result values expected..  Throw Exception
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  " +
												 "Column count is {}.", 2,
												 transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  " +
													  "Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
					{
						string valueString = transactionData.ResultSet.Tables[curResultSet].Rows[curResultRow][3].ToString();
						// Version follows the same rule: empty text becomes null, otherwise the
						// text must parse as a long.
						individualType.Version = (valueString != null && valueString != "") ? Int64.Parse(valueString) : (Nullable<Int64>)null;
						
						TraceTopics.Tracker.note("individualTypes[{}].Version = {}", curResultRow, individualType.Version);
					}
					//No value returned for this result set value.  Therefore the
					//TQL string is either out of date with the result values expected..  Throw Exception
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  " +
												 "Column count is {}.", 3,
												 transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  " +
													  "Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Rows are added in table order. Duplicate rows are not filtered out.
					individualTypes.Add(individualType);
				}
				// Resets the scope, including the ReadOnly flag possibly set above, before
				// returning.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				return individualTypes;
			}
			// Execution failed: the scope is reset, the server's WarningMessage goes to LastError,
			// and a generic IceLibException is thrown.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			TransactionClient.LastError = transactionData.WarningMessage;
			throw iceLibException;
		}

		/// <summary>
		/// Blocking entry point with the same tracing and rethrow behaviour as
		/// GetIndividualTypeById.
		/// </summary>
		public Collection<IndividualType> GetIndividualTypes()
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					return GetIndividualTypesImpl();
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Non-blocking listing: it returns right after scheduling, and the collection is delivered
		/// later through completedCallback.
		/// </summary>
		public void GetIndividualTypesAsync(EventHandler<QueryCollectionResultCompletedEventArgs<IndividualType>> completedCallback, object userState)
		{
			// As in GetIndividualTypeByIdAsync, the task id comes first so that every trace line
			// for this task carries it.
			long taskId = this._AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(this._Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					// This state constructor takes no query value, since the listing has no input.
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(taskId, completedCallback, userState);
					// The state is handed to _AsyncTaskTracker together with the perform and
					// completed delegates for the listing query.
					this._AsyncTaskTracker.PerformTask(asyncState, this.GetIndividualTypesAsyncPerformTask, this.GetIndividualTypesAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}
		#endregion // GetIndividualTypes()
	} //Class
} //NameSpace
