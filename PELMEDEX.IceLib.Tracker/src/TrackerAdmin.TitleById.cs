/*
 * Provides two lookups on TrackerAdmin: an asynchronous query for organization types, and a
 * synchronous or asynchronous fetch of one title by its id. Each asynchronous entry point creates
 * a task id and packs its arguments, callback and user state into an AsyncTrackerAdminState. It
 * then hands _AsyncTaskTracker.PerformTask two methods: a perform step that runs the matching Impl
 * method and stores the result on the state, and a completion step that turns that state into
 * event args for the caller's callback. GetTitleByIdImpl builds a transaction with one input and
 * four output parameters, runs it through TransactionClient and maps rows 1 to 4 of the first
 * result table onto a Title. Every method runs inside trace scopes keyed by the session and, for
 * async work, the task id.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Xsl;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Data.TransactionBuilder;

namespace PELMEDEX.IceLib.Tracker
{
#pragma warning disable 1591

#region PELMEDEX.IceLib.Tracker.TrackerAdmin
	public partial class TrackerAdmin
	{

		#region Class Methods

		#region QueryOrganizationTypes
		/// <summary>
		/// Query Organization Types
		/// </summary>
		public void GetOrganizationTypesAsync(EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationType>> completedCallback, object userState)
		{
			// The task id is created before any trace scope is opened so the scope below can be
			// tagged with it; the same id travels on the state into both later steps.
			long asyncTaskId = _AsyncTaskTracker.CreateTaskId();

			using(TraceContext.SessionIdFromSession(_Session))
			{
				using(TraceContext.IceLibTaskId.create(asyncTaskId))
				{
					TraceTopics.Tracker.status("Invoked.");

					try
					{
						// Create the AsyncState
						AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(asyncTaskId,
							completedCallback,
							userState);
						// Execute the task
						_AsyncTaskTracker.PerformTask(asyncState,
							GetOrganizationTypesAsyncPerformTask,
							GetOrganizationTypesAsyncCompleted);
					}
					catch(Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						// Only failures while building the state or scheduling the task reach this
						// handler; they are logged and rethrown with the original stack.
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Called by the task tracker with the state built in GetOrganizationTypesAsync; it reopens
		/// the session and task-id trace scopes because it may run outside the caller's scopes.
		/// </summary>
		private void GetOrganizationTypesAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using(TraceContext.SessionIdFromSession(_Session))
			{
				using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using(TraceTopics.Tracker.scope())
					{
						TraceTopics.Tracker.status("Invoked.");

						try
						{
							// The result is parked on the shared state rather than returned,
							// because the completion step reads it from there; if the Impl call
							// throws, this field is not assigned here.
							asyncState._OrganizationTypeCollectionReturn = GetOrganizationTypesImpl();
						}
						catch(Exception ex)
						{
							TraceTopics.Tracker.exception(ex);
							throw;
						}
					}
				}
			}
		}

		private void GetOrganizationTypesAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using(TraceContext.SessionIdFromSession(_Session))
			{
				using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Result, exception, cancel flag and user state are all taken from the same
					// state object, so the callback receives whatever the perform step and the
					// tracker left on it.
					QueryCollectionResultCompletedEventArgs<OrganizationType> eventArgs = new QueryCollectionResultCompletedEventArgs<OrganizationType>(asyncState._OrganizationTypeCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// SafeRaise is given the trace topic, so the callback is raised together with
					// the Tracker trace topic rather than invoked directly.
					EventHelper.SafeRaise(asyncState._QueryOrganizationTypesCompletedCallback, this, eventArgs, TraceTopics.Tracker);
				}
			}
		}
		#endregion QueryOrganizationTypes

		#region QueryTitle
		/// <summary>
		/// Returns the title
		/// </summary>
		/// <param name="id"> 
		/// System.Int64 
		///</param>
		private Title GetTitleByIdImpl(System.Int64 id)
		{
			// The id is sent as a string input, followed by four output parameters typed String,
			// Integer, String, String; the result rows are read back purely by position, so adding
			// or reordering parameters shifts every row index below.
			global::PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData transactionData = new global::PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData();
			///Set transaction name or procedure name
			//Calling a stored proc?
			transactionData.ProcedureName = "GetTitleById";
			//Calling a transaction?
			transactionData.TransactionName = "spintx_get_Title_by_id";

			//Add query input parameter
			TransactionParameter param0 = new TransactionParameter();
			//Set parameter type
			param0.Type = ParameterType.In;
			//Set parameter value
			param0.Value = id.ToString();
			//Set input type
			param0.DataType = ParameterDataType.String;
			//Add parameter to transaction
			transactionData.Parameters.Add(param0);

			//Add query output parameter
			TransactionParameter param1 = new TransactionParameter();
			//Set parameter type
			param1.Type = ParameterType.Out;
			//Set output type
			param1.DataType = ParameterDataType.String;
			//Add parameter to transaction
			transactionData.Parameters.Add(param1);

			//Add query output parameter
			TransactionParameter param2 = new TransactionParameter();
			//Set parameter type
			param2.Type = ParameterType.Out;
			//Set output type
			param2.DataType = ParameterDataType.Integer;
			//Add parameter to transaction
			transactionData.Parameters.Add(param2);

			//Add query output parameter
			TransactionParameter param3 = new TransactionParameter();
			//Set parameter type
			param3.Type = ParameterType.Out;
			//Set output type
			param3.DataType = ParameterDataType.String;
			//Add parameter to transaction
			transactionData.Parameters.Add(param3);

			//Add query output parameter
			TransactionParameter param4 = new TransactionParameter();
			//Set parameter type
			param4.Type = ParameterType.Out;
			//Set output type
			param4.DataType = ParameterDataType.String;
			//Add parameter to transaction
			transactionData.Parameters.Add(param4);

			// Verbose trace dumps the whole transaction data, including the id value, before
			// execution.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

			// The transaction data is passed by ref, so ResultSet and WarningMessage below are
			// read from whatever the call leaves in the variable.
			if(TransactionClient.Execute(ref transactionData))
			{
				///Get output values:  Map values in result set to output properties
				TraceTopics.Tracker.note("Output parameters: ");
				Title title = new Title();
				// Row 0 of the first table is never read; row n holds output n, with column 2
				// carrying a marker compared against the null sentinels and column 3 the value.
				// Example: with 3 rows, Id and Name are mapped, the check for Rows.Count > 3 fails
				// and the method throws mentioning row index 3, discarding the partly filled
				// title.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 1)
				{
					// Cleared first so that a null marker or an empty value both leave Id null
					// rather than at whatever the new Title held.
					title.Id = null;
					// Column 2 is converted through its string form; a non-numeric marker makes
					// Convert.ToInt64 throw a FormatException instead of the IceLibException used
					// for short result sets.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("title.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
					{
						// Only reached when the marker is not IntegerNull and column 3 is
						// non-empty, so the conversion sees a non-empty value.
						title.Id = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
						TraceTopics.Tracker.note("title.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", title.Id);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for title.Id (transactionData.ResultSet.Tables[0].Rows[1][3])");
					}
				}
				else
				{
					// The scope is reset before throwing; the detailed row-count text goes to
					// LastError while the exception itself only carries the generic
					// DataFormatErrorString.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				if(transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
					title.Name = null;
					// Name is checked against StringNull rather than IntegerNull, and its column 3
					// value is copied as a string with no numeric conversion.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("title.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
					{
						// An empty column 3 is treated as no value, so Name stays null rather than
						// becoming an empty string.
						title.Name = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
						TraceTopics.Tracker.note("title.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", title.Name);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for title.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");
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
				if(transactionData.ResultSet.Tables[0].Rows.Count > 3)
				{
					title.AdminEditable = null;
					// AdminEditable follows the same pattern as Id: IntegerNull marker in column
					// 2, long value in column 3.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("title.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
					{
						title.AdminEditable = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
						TraceTopics.Tracker.note("title.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", title.AdminEditable);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for title.AdminEditable (transactionData.ResultSet.Tables[0].Rows[3][3])");
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				if(transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					title.Version = null;
					// Version is the last mapped row; rows beyond index 4 are ignored, so a longer
					// result table still succeeds.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("title.Version:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						title.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						TraceTopics.Tracker.note("title.Version:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", title.Version);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for title.Version (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// The scope is reset on the success path as well, just before the filled title is
				// returned.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				return title;
			}
			else
			{
				// When Execute reports failure, the result set is not inspected; the warning text
				// becomes LastError and the thrown exception carries only
				// TransactionExecutionErrorString.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException tcle = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw tcle;
			}
		}

		/// <summary>
		/// Returns the title
		/// </summary>
		/// <param name="id"> 
		/// System.Int64 
		///</param>
		public Title GetTitleById(System.Int64 id)
		{
			// The synchronous path opens only the session trace scope and no task-id scope, runs
			// the query on the caller's thread and logs then rethrows any failure.
			using(TraceContext.SessionIdFromSession(_Session))
			{
				using(TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");

					try
					{
						return GetTitleByIdImpl(id);
					}
					catch(Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Returns the title
		/// </summary>
		/// <param name="id"> 
		/// System.Int64 
		///</param>
		public void GetTitleByIdAsync(System.Int64 id, EventHandler<QueryResultCompletedEventArgs<Title>> completedCallback, object userState)
		{
			// The async title lookup follows the same schedule-perform-complete flow as the
			// organization-type query, with the id added to the state.
			long asyncTaskId = _AsyncTaskTracker.CreateTaskId();

			using(TraceContext.SessionIdFromSession(_Session))
			{
				using(TraceContext.IceLibTaskId.create(asyncTaskId))
				{
					TraceTopics.Tracker.status("Invoked.");

					try
					{
						// Create the AsyncState
						AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(id,
							asyncTaskId,
							completedCallback,
							userState);
						// Execute the task
						_AsyncTaskTracker.PerformTask(asyncState,
							GetTitleByIdAsyncPerformTask,
							GetTitleByIdAsyncCompleted);
					}
					catch(Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}

		private void GetTitleByIdAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using(TraceContext.SessionIdFromSession(_Session))
			{
				using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using(TraceTopics.Tracker.scope())
					{
						TraceTopics.Tracker.status("Invoked.");

						try
						{
							// The id comes from the state, not a captured parameter, so the lookup
							// uses the value stored when the task was scheduled.
							asyncState._TitleReturn = GetTitleByIdImpl(asyncState._LongValue);
						}
						catch(Exception ex)
						{
							TraceTopics.Tracker.exception(ex);
							throw;
						}
					}
				}
			}
		}

		private void GetTitleByIdAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using(TraceContext.SessionIdFromSession(_Session))
			{
				using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// If the Impl call threw, _TitleReturn was not assigned by the perform step,
					// and the callback reads the outcome from the state's Exception field.
					QueryResultCompletedEventArgs<Title> eventArgs = new QueryResultCompletedEventArgs<Title>(asyncState._TitleReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// The title callback is stored in its own field on the state, separate from
					// the organization-type callback used above.
					EventHelper.SafeRaise(asyncState._QueryTitleCompletedCallback, this, eventArgs, TraceTopics.Tracker);
				}
			}
		}
		#endregion QueryTitle
		#endregion Class Methods
	}
	#endregion PELMEDEX.IceLib.Tracker.TrackerAdmin
#pragma warning restore 1591
}
