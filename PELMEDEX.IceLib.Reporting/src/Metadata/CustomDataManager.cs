/*
 * Adds, reads, updates and deletes report custom-data records for one session through
 * stored-procedure transactions, and keeps a Guid-keyed in-memory cache of the results. Each
 * operation has a private Impl method that builds the parameter list, runs it on the shared
 * TransactionClient and updates the cache under _CustomDataCacheLock. Public synchronous methods
 * call the Impl directly. The Async variants pack their arguments into a CustomDataAsyncState and
 * hand it to the task tracker, whose perform step stores the result and whose completed step
 * raises the caller's callback. The by-id and by-report reads filter the full list from
 * GetReportCustomDataImpl.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using ParameterDataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType;
using ParameterType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// The constructor is private, so instances come only from GetInstance. Every operation shares
	/// one TransactionClient: each Impl method sets its transaction-scope settings before executing
	/// and resets them in its finally block.
	/// </summary>
	internal class CustomDataManager
	{
		/// <summary>
		/// Carries one async call's inputs, callback and result between the Async entry method, the
		/// perform step and the completed step. Each constructor fills only the fields for one
		/// operation, leaving the rest at their defaults (null, false or Guid.Empty).
		/// </summary>
		private class CustomDataAsyncState : PELMEDEX.IceLib.Internal.AsyncTaskState
		{
			/// <summary>
			/// Only the callback matching the constructor used is set, and each completed step
			/// reads only its own, so a state built for one operation never raises another
			/// operation's callback.
			/// </summary>
			public readonly EventHandler<DeleteReportCustomDataCompletedEventArgs> CustomDataDeleteCompletedCallback;
			public readonly EventHandler<AddReportCustomDataCompletedEventArgs> AddReportCustomDataCompletedCallback;
			public readonly EventHandler<GetReportCustomDataCompletedEventArgs> GetReportCustomDataCompletedCallback;
			public readonly EventHandler<GetReportCustomDataByIdCompletedEventArgs> GetReportCustomDataByIdCompletedCallback;
			public readonly EventHandler<GetReportCustomDataByReportIdCompletedEventArgs> GetReportCustomDataByReportIdCompletedCallback;
			public readonly EventHandler<UpdateReportCustomDataCompletedEventArgs> UpdateReportCustomDataCompletedCallback;
			public readonly Guid DeleteCustomDataId;
			/// <summary>
			/// Set only by the full-list constructor; the by-id and by-report reads take their
			/// refresh flag from their parameter objects instead.
			/// </summary>
			public readonly Boolean RefreshCustomDataCache;
			public readonly AddReportCustomDataParameters AddReportCustomDataParameters;
			public readonly UpdateReportCustomDataParameters UpdateReportCustomDataParameters;
			public readonly GetReportCustomDataByIdParameters GetReportCustomDataByIdParameters;
			public readonly GetReportCustomDataByReportIdParameters GetReportCustomDataByReportIdParameters;
			/// <summary>
			/// Result slots are written by the perform step and read by the completed step. They
			/// are assigned only when the Impl call returns, so after a failure they keep their
			/// defaults.
			/// </summary>
			public ReadOnlyCollection<ReportCustomData> CustomDatasCollectionReturn;
			public ReportCustomData CustomDataReturn;
			public Boolean CustomDataDeleteCompleted;

			public CustomDataAsyncState(Boolean refreshCache, Int64 taskId, EventHandler<GetReportCustomDataCompletedEventArgs> completedCallback, Object userState)
				: base(taskId, userState)
			{
				this.GetReportCustomDataCompletedCallback = completedCallback;
				this.RefreshCustomDataCache = refreshCache;
			}

			public CustomDataAsyncState(GetReportCustomDataByIdParameters getReportCustomDataByIdParameters, Int64 taskId, EventHandler<GetReportCustomDataByIdCompletedEventArgs> completedCallback, Object userState)
				: base(taskId, userState)
			{
				this.GetReportCustomDataByIdParameters = getReportCustomDataByIdParameters;
				this.GetReportCustomDataByIdCompletedCallback = completedCallback;
			}

			public CustomDataAsyncState(GetReportCustomDataByReportIdParameters getReportCustomDataByReportIdParameters, Int64 taskId, EventHandler<GetReportCustomDataByReportIdCompletedEventArgs> completedCallback, Object userState)
				: base(taskId, userState)
			{
				this.GetReportCustomDataByReportIdParameters = getReportCustomDataByReportIdParameters;
				this.GetReportCustomDataByReportIdCompletedCallback = completedCallback;
			}

			public CustomDataAsyncState(AddReportCustomDataParameters addReportCustomDataParameters, Int64 taskId, EventHandler<AddReportCustomDataCompletedEventArgs> completedCallback, Object userState)
				: base(taskId, userState)
			{
				this.AddReportCustomDataParameters = addReportCustomDataParameters;
				this.AddReportCustomDataCompletedCallback = completedCallback;
			}

			public CustomDataAsyncState(UpdateReportCustomDataParameters updateReportCustomDataParameters, Int64 taskId, EventHandler<UpdateReportCustomDataCompletedEventArgs> completedCallback, Object userState)
				: base(taskId, userState)
			{
				this.UpdateReportCustomDataParameters = updateReportCustomDataParameters;
				this.UpdateReportCustomDataCompletedCallback = completedCallback;
			}

			/// <summary>
			/// The delete state carries only the record Guid, because the delete procedure takes no
			/// other input.
			/// </summary>
			public CustomDataAsyncState(Guid customDataId, Int64 taskId, EventHandler<DeleteReportCustomDataCompletedEventArgs> completedCallback, Object userState)
				: base(taskId, userState)
			{
				this.DeleteCustomDataId = customDataId;
				this.CustomDataDeleteCompletedCallback = completedCallback;
			}
		}
		/// <summary>
		/// Maps each Session to its manager; GetInstance reads and fills it through GetOrCreate.
		/// </summary>
		private static readonly ManagedWeakReferenceCache<Session, CustomDataManager> _MetaDataSectionManagerCache = new ManagedWeakReferenceCache<Session, CustomDataManager>(TraceTopics.Reporting);

		private readonly AsyncTaskTracker<CustomDataAsyncState> _CustomDataAsyncTaskTracker;
		private readonly Session _Session;
		private readonly TransactionClient _TransactionClient;
		/// <summary>
		/// Cache of records keyed by Id. After construction, every read or write of it goes through
		/// _CustomDataCacheLock, because the synchronous and async paths can reach it from
		/// different callers.
		/// </summary>
		private Dictionary<Guid, ReportCustomData> _CustomDataCache;
		private readonly Object _CustomDataCacheLock = new Object();

		/// <summary>
		/// Builds the per-session state: an empty cache, the task tracker and the transaction
		/// client. Any failure is logged and rethrown, so GetInstance sees the constructor's
		/// exception.
		/// </summary>
		private CustomDataManager(Session session)
		{
			try
			{
				Guard.ArgumentNotNull(session, "session");
				_Session = session;
				_CustomDataCache = new Dictionary<Guid, ReportCustomData>();
				_CustomDataAsyncTaskTracker = new AsyncTaskTracker<CustomDataAsyncState>(session);
				_TransactionClient = new TransactionClient(_Session);
				// The session's user id is set on the global scope once, here. The Impl methods
				// change other global settings on each call but never this one.
				_TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
			}
			catch (Exception ex)
			{
				TraceTopics.Reporting.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Exposes the session this manager was built for, which is also its key in the static
		/// cache.
		/// </summary>
		public Session Session
		{
			get { return _Session; }
		}

		/// <summary>
		/// Returns the manager held for this session in the static cache; the private constructor
		/// runs only when GetOrCreate invokes the factory. A null session fails the guard before
		/// the cache is touched.
		/// </summary>
		public static CustomDataManager GetInstance(Session session)
		{
			try
			{
				Guard.ArgumentNotNull(session, "session");
				var customDataSectionManager = _MetaDataSectionManagerCache.GetOrCreate(session,
					 () => new CustomDataManager(session));
				return customDataSectionManager;
			}
			catch (Exception ex)
			{
				TraceTopics.Reporting.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Runs the add procedure and, on success, builds the returned record from the caller's
		/// parameters rather than reading it back. Only the last-modified date comes from the
		/// server, and the version is set to ReportingVersions.ImportedConfigVersionNumber. The new
		/// record is then added to the cache. Failures are logged, recorded in
		/// _TransactionClient.LastError and thrown as IceLibException.
		/// </summary>
		private ReportCustomData AddReportCustomDataImpl(AddReportCustomDataParameters reportReportCustomDataParameters)
		{
			using (TraceTopics.Reporting.scope())
			{
				try
				{
					// TransactionName repeats the procedure name, and the verbose trace below
					// prints it.
					var transaction = new TransactionData { ProcedureName = ReportingDatabaseConstants.CustomDataTable.AddCustomDataSproc, TransactionName = ReportingDatabaseConstants.CustomDataTable.AddCustomDataSproc };
					// Transaction-scope settings are set fresh on every call because the finally
					// block resets them. The global-scope values set here persist on the shared
					// client into later calls; for example, a RowLimit of 100000 left by an
					// earlier GetReportCustomDataImpl call still applies.
					_TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
					_TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
					_TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
					_TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
					_TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

					// Parameters carry no names, so their order here is the order passed to the
					// procedure: Id, ReportId, Name, Description, IsEncrypted, Data, user id, then
					// a DateTime output and an Integer output. The Guids are sent as strings.
					var transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = reportReportCustomDataParameters.Id.ToString()
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = reportReportCustomDataParameters.ReportId.ToString()
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = reportReportCustomDataParameters.Name
					};
					transaction.Parameters.Add(transactionParameter);

					// A null Description is sent as StringNull with no Value. Any other string,
					// including an empty one, is sent as String.
					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
					};
					if (reportReportCustomDataParameters.Description == null)
					{
						transactionParameter.DataType = ParameterDataType.StringNull;
					}
					else
					{
						transactionParameter.DataType = ParameterDataType.String;
						transactionParameter.Value = reportReportCustomDataParameters.Description;
					}
					transaction.Parameters.Add(transactionParameter);

					// Boolean.ToString yields "True" or "False", and that text is what the Boolean
					// parameter carries.
					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.Boolean,
						Value = reportReportCustomDataParameters.IsEncrypted.ToString()
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
					};
					if (reportReportCustomDataParameters.Data == null)
					{
						transactionParameter.DataType = ParameterDataType.StringNull;
					}
					else
					{
						transactionParameter.DataType = ParameterDataType.String;
						transactionParameter.Value = reportReportCustomDataParameters.Data;
					}
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = _Session.UserId
					};
					transaction.Parameters.Add(transactionParameter);

					// The DateTime output sits at index 7 of Parameters, and the result read below
					// uses row 7 of table 0 for it.
					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.Out,
						DataType = ParameterDataType.DateTime,
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.Out,
						DataType = ParameterDataType.Integer,
					};
					transaction.Parameters.Add(transactionParameter);

					TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transaction.TransactionName, transaction.ToString());
					// When Execute returns false, control falls to the execution-error block after
					// this if, which saves the transaction's WarningMessage as LastError.
					if (_TransactionClient.Execute(ref transaction))
					{
						TraceTopics.Reporting.note("Result Condition: {}", transaction.ReturnCode);
						if (transaction.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
						{
							TraceTopics.Reporting.note("Result Condition: {}", transaction.ReturnCode);
							if (transaction.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
							{
								var lastModifiedDate = DateTime.Now;
								// Row 7 matches the DateTime output parameter's position, and
								// column 3 holds its value. When that value is empty, the local
								// clock time is kept instead of a server date. Adding or
								// reordering parameters above shifts this index.
								if (transaction.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
									lastModifiedDate = Utilities.ExtractDateTime(transaction, 0, 7, 3, String.Empty, _TransactionClient, TraceTopics.Reporting);

								var reportCustomDataAdded = new ReportCustomData(reportReportCustomDataParameters.Id,
																					reportReportCustomDataParameters.Name,
																					reportReportCustomDataParameters.Description,
																					reportReportCustomDataParameters.ReportId,
																					reportReportCustomDataParameters.Data,
																					reportReportCustomDataParameters.IsEncrypted,
																					(int)ReportingVersions.ImportedConfigVersionNumber,
																					_Session.UserId,
																					lastModifiedDate);
								// Dictionary.Add throws ArgumentException if the Id is already
								// cached. That happens after the procedure has succeeded, and the
								// exception reaches the caller through the catch below.
								lock (_CustomDataCacheLock)
									_CustomDataCache.Add(reportCustomDataAdded.Id, reportCustomDataAdded);
								return reportCustomDataAdded;
							}
						}
						// A non-success ReturnCode lands here. For example, ReturnCode 2 sets
						// LastError to text ending "Result Condition: 2", while the thrown
						// exception carries DataFormatErrorString.
						_TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}", transaction.ReturnCode);
						var iceLibExceptionDataFormat = new IceLibException(_TransactionClient.DataFormatErrorString);
						TraceTopics.Reporting.exception(iceLibExceptionDataFormat, "Error executing transaction. Message: {}", _TransactionClient.LastError);
						throw iceLibExceptionDataFormat;
					}

					var iceLibExceptionDataExecution = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
					TraceTopics.Reporting.exception(iceLibExceptionDataExecution, "Error executing transaction. Message: {}", transaction.WarningMessage);
					_TransactionClient.LastError = transaction.WarningMessage;
					throw iceLibExceptionDataExecution;
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
				finally
				{
					// Reset runs whether the call returns or throws, so the transaction-scope
					// settings set above are followed by a reset before the next operation on the
					// shared client.
					_TransactionClient.TransactionSettingsTransactionScope.Reset();
				}
			}
		}

		/// <summary>
		/// Synchronous add: guards against null parameters, then runs AddReportCustomDataImpl on
		/// the caller's thread and returns its record or lets its exception propagate.
		/// </summary>
		public ReportCustomData AddReportCustomData(AddReportCustomDataParameters addReportCustomDataParameters)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(addReportCustomDataParameters, "addReportCustomDataParameters");
					return AddReportCustomDataImpl(addReportCustomDataParameters);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// The task id is created before the trace context, so this call's log entries and the
		/// later perform and completed steps share one id. A null parameter set throws here, on the
		/// caller's side, before any task is handed to the tracker.
		/// </summary>
		public void AddReportCustomDataAsync(AddReportCustomDataParameters addReportCustomDataParameters, EventHandler<AddReportCustomDataCompletedEventArgs> completedCallback, Object userState)
		{
			var taskId = _CustomDataAsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(addReportCustomDataParameters, "addReportCustomDataParameters");
					var asyncState = new CustomDataAsyncState(addReportCustomDataParameters, taskId, completedCallback, userState);
					_CustomDataAsyncTaskTracker.PerformTask(asyncState, AddReportCustomDataAsyncPerformTask, AddReportCustomDataAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Perform step for add: stores the new record on the state. An exception from the Impl is
		/// logged and rethrown, leaving CustomDataReturn null.
		/// </summary>
		private void AddReportCustomDataAsyncPerformTask(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					asyncState.CustomDataReturn = AddReportCustomDataImpl(asyncState.AddReportCustomDataParameters);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Completed step for add: wraps the stored record, the state's exception, cancelled flag
		/// and user state into event args. If no callback was supplied, nothing is raised.
		/// </summary>
		private void AddReportCustomDataAsyncCompleted(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var e = new AddReportCustomDataCompletedEventArgs(asyncState.CustomDataReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				if (asyncState.AddReportCustomDataCompletedCallback != null)
					asyncState.AddReportCustomDataCompletedCallback.SafeRaise(this, e, TraceTopics.Reporting);
			}
		}

		/// <summary>
		/// Returns every cached record, querying the database only when refreshCache is true or the
		/// cache is empty. For example, with refreshCache false and three cached entries, those
		/// three are returned with no transaction; with an empty cache the query runs even though
		/// refreshCache is false. A query replaces the whole cache with the rows of result table 1.
		/// </summary>
		private ReadOnlyCollection<ReportCustomData> GetReportCustomDataImpl(Boolean refreshCache)
		{
			using (TraceTopics.Reporting.scope())
			{
				Object reportCustomDataLock = _CustomDataCacheLock;
				try
				{
					// The cache check and the later rebuild take the lock separately, and the
					// query runs outside it. Two callers that both see an empty cache therefore
					// each run the query and each rebuild, and the last to take the lock leaves
					// its rows in the cache.
					lock (reportCustomDataLock)
					{
						if (!refreshCache && _CustomDataCache.Values.Any())
						{
							// Returns a copy of the values, so later cache changes do not alter
							// the collection already handed out.
							var returnValue = new ReadOnlyCollection<ReportCustomData>(_CustomDataCache.Values.ToList());
							return returnValue;
						}
					}

					// Unlike the write procedures, this read turns on read-only mode and row-set
					// metadata and applies a timeout from ReportingDatabaseConstants.
					var transaction = new TransactionData { ProcedureName = ReportingDatabaseConstants.CustomDataTable.GetCustomDataSproc, TransactionName = ReportingDatabaseConstants.CustomDataTable.GetCustomDataSproc };
					_TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
					_TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
					_TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;
					_TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = true;
					// RowLimit caps the rows returned at 100000. It is set on the global scope,
					// not on the transaction scope that the finally block resets.
					_TransactionClient.TransactionSettingsGlobalScope.RowLimit = 100000;
					_TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;
					_TransactionClient.TransactionSettingsTransactionScope.Timeout = ReportingDatabaseConstants.BaseTable.ReportConfigTranProviderTimeoutSeconds;

					var transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In
					};

					// The only input is Utilities.ReleaseVersion. A null or empty value is sent as
					// StringNull rather than as an empty string.
					if (String.IsNullOrEmpty(Utilities.ReleaseVersion))
					{
						transactionParameter.DataType = ParameterDataType.StringNull;
					}
					else
					{
						transactionParameter.DataType = ParameterDataType.String;
						transactionParameter.Value = Utilities.ReleaseVersion;
					}
					transaction.Parameters.Add(transactionParameter);

					TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \n{}", transaction.TransactionName, transaction);
					if (_TransactionClient.Execute(ref transaction))
					{
						TraceTopics.Reporting.note("Result Sets: ");
						// Records are read from table 1, so at least two tables are required. For
						// example, a result with one table gives a count of 1, fails this check,
						// and the message reports index 1 against a highest index of 0.
						if (1 >= transaction.ResultSet.Tables.Count)
						{
							_TransactionClient.LastError = String.Format("The result set format contained an error. The current result set index ({0}) is out of range for the number of result sets ({1}) contained in transactionData.ResultSet.Tables[].", 1, transaction.ResultSet.Tables.Count - 1);
							var dataFormatException = new IceLibException(_TransactionClient.DataFormatErrorString);
							TraceTopics.Reporting.exception(dataFormatException, "Error executing transaction. Message: {}", _TransactionClient.LastError);
							throw dataFormatException;
						}

						lock (reportCustomDataLock)
						{
							// The cache is emptied first, so records missing from the new result
							// are dropped. If BuildReportCustomDataObject throws partway through,
							// the cache keeps only the rows read before the failure.
							_CustomDataCache.Clear();
							// Column names are lowercased before any row is read by the field-name
							// constants in BuildReportCustomDataObject.
							for (var i = 0; i < transaction.ResultSet.Tables[1].Columns.Count; i++)
								transaction.ResultSet.Tables[1].Columns[i].ColumnName = transaction.ResultSet.Tables[1].Columns[i].ColumnName.ToLowerInvariant();

							for (var i = 0; i < transaction.ResultSet.Tables[1].Rows.Count; i++)
							{
								var reportCustomData = BuildReportCustomDataObject(transaction.ResultSet.Tables[1].Rows[i]);
								// A repeated Id in the result overwrites the earlier row, so the
								// last row for each Id wins.
								if (_CustomDataCache.ContainsKey(reportCustomData.Id))
									_CustomDataCache[reportCustomData.Id] = reportCustomData;
								else
									_CustomDataCache.Add(reportCustomData.Id, reportCustomData);
							}

							var returnValue = new ReadOnlyCollection<ReportCustomData>(_CustomDataCache.Values.ToList());
							return returnValue;
						}
					}

					// Reached only when Execute returns false; a successful Execute either returns
					// above or throws the data-format error.
					var iceLibExceptionDataExecution = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
					TraceTopics.Reporting.exception(iceLibExceptionDataExecution, "Error executing transaction. Message: {}", transaction.WarningMessage);
					_TransactionClient.LastError = transaction.WarningMessage;
					throw iceLibExceptionDataExecution;
				}
				finally
				{
					_TransactionClient.TransactionSettingsTransactionScope.Reset();
				}
			}
		}

		/// <summary>
		/// This parameterless overload reads with refreshCache false, serving from the cache when
		/// it has entries.
		/// </summary>
		public ReadOnlyCollection<ReportCustomData> GetReportCustomData()
		{
			return GetReportCustomData(false);
		}

		public ReadOnlyCollection<ReportCustomData> GetReportCustomData(Boolean refreshCache)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					return GetReportCustomDataImpl(refreshCache);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// This overload queues a read with refreshCache false.
		/// </summary>
		public void GetReportCustomDataAsync(EventHandler<GetReportCustomDataCompletedEventArgs> completedCallback, Object userState)
		{
			GetReportCustomDataAsync(false, completedCallback, userState);
		}

		/// <summary>
		/// Queues a full-list read. No guard runs here, and a null callback is allowed because the
		/// completed step checks it before raising.
		/// </summary>
		public void GetReportCustomDataAsync(Boolean refreshCache, EventHandler<GetReportCustomDataCompletedEventArgs> completedCallback, Object userState)
		{
			var taskId = _CustomDataAsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					var asyncState = new CustomDataAsyncState(refreshCache, taskId, completedCallback, userState);
					_CustomDataAsyncTaskTracker.PerformTask(asyncState, GetReportCustomDataAsyncPerformTask, GetReportCustomDataAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Perform step for the full list: stores the collection on the state. On failure the
		/// collection stays null.
		/// </summary>
		private void GetReportCustomDataAsyncPerformTask(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					asyncState.CustomDatasCollectionReturn = GetReportCustomDataImpl(asyncState.RefreshCustomDataCache);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Completed step for the full list: raises the callback, if any, with the stored
		/// collection and the state's exception, cancelled flag and user state.
		/// </summary>
		private void GetReportCustomDataAsyncCompleted(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var e = new GetReportCustomDataCompletedEventArgs(asyncState.CustomDatasCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				if (asyncState.GetReportCustomDataCompletedCallback != null)
					asyncState.GetReportCustomDataCompletedCallback.SafeRaise(this, e, TraceTopics.Reporting);
			}
		}

		/// <summary>
		/// Reads the whole list, from the cache unless RefreshCache is set, and picks the record
		/// whose Id matches. FirstOrDefault returns null when no record matches.
		/// </summary>
		public ReportCustomData GetReportCustomDataById(GetReportCustomDataByIdParameters getMetaDataByIdParameters)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(getMetaDataByIdParameters, "getById");
					var customDatasCollectionReturn = GetReportCustomDataImpl(getMetaDataByIdParameters.RefreshCache);
					var customDataReturn = (from s in customDatasCollectionReturn
											where s.Id.Equals(getMetaDataByIdParameters.Id)
											select s).FirstOrDefault();
					return customDataReturn;
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// A null parameter set throws on the caller's side before any task is handed to the
		/// tracker.
		/// </summary>
		public void GetReportCustomDataByIdAsync(GetReportCustomDataByIdParameters getReportCustomDataByIdParameters, EventHandler<GetReportCustomDataByIdCompletedEventArgs> completedCallback, Object userState)
		{
			var taskId = _CustomDataAsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(getReportCustomDataByIdParameters, "getReportCustomDataByIdParameters");
					var asyncState = new CustomDataAsyncState(getReportCustomDataByIdParameters, taskId, completedCallback, userState);
					_CustomDataAsyncTaskTracker.PerformTask(asyncState, GetReportCustomDataByIdAsyncPerformTask, GetReportCustomDataByIdAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Unlike the synchronous GetReportCustomDataById, which returns null, First throws
		/// InvalidOperationException when no record has the requested Id. That exception is logged
		/// and rethrown, and CustomDataReturn stays null.
		/// </summary>
		private void GetReportCustomDataByIdAsyncPerformTask(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					var customDatasCollectionReturn = GetReportCustomDataImpl(asyncState.GetReportCustomDataByIdParameters.RefreshCache);
					asyncState.CustomDataReturn = (from s in customDatasCollectionReturn
												   where s.Id.Equals(asyncState.GetReportCustomDataByIdParameters.Id)
												   select s).First();
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Completed step for the by-id read: raises the callback, if any, with the stored record,
		/// or null after a failure.
		/// </summary>
		private void GetReportCustomDataByIdAsyncCompleted(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var e = new GetReportCustomDataByIdCompletedEventArgs(asyncState.CustomDataReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				if (asyncState.GetReportCustomDataByIdCompletedCallback != null)
					asyncState.GetReportCustomDataByIdCompletedCallback.SafeRaise(this, e, TraceTopics.Reporting);
			}
		}

		/// <summary>
		/// Filters the full list by ReportId into a new read-only collection. A report with no
		/// records yields an empty collection, not null.
		/// </summary>
		public ReadOnlyCollection<ReportCustomData> GetReportCustomDataByReportId(GetReportCustomDataByReportIdParameters getReportCustomDataByReportIdParameters)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(getReportCustomDataByReportIdParameters, "getReportCustomDataByReportIdParameters");
					var customDatasCollectionReturn = GetReportCustomDataImpl(getReportCustomDataByReportIdParameters.RefreshCache);

					return new ReadOnlyCollection<ReportCustomData>((from s in customDatasCollectionReturn
																	 where s.ReportId.Equals(getReportCustomDataByReportIdParameters.ReportId)
																	 select s).ToList());
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		public void GetReportCustomDataByReportIdAsync(GetReportCustomDataByReportIdParameters getReportCustomDataByReportIdParameters, EventHandler<GetReportCustomDataByReportIdCompletedEventArgs> completedCallback, Object userState)
		{
			var taskId = _CustomDataAsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(getReportCustomDataByReportIdParameters, "getReportCustomDataByReportIdParameters");
					var asyncState = new CustomDataAsyncState(getReportCustomDataByReportIdParameters, taskId, completedCallback, userState);
					_CustomDataAsyncTaskTracker.PerformTask(asyncState, GetReportCustomDataByReportIdAsyncPerformTask, GetReportCustomDataByReportIdAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Applies the same ReportId filter as the synchronous method and stores the result on the
		/// state.
		/// </summary>
		private void GetReportCustomDataByReportIdAsyncPerformTask(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					var customDatasCollectionReturn = GetReportCustomDataImpl(asyncState.GetReportCustomDataByReportIdParameters.RefreshCache);
					asyncState.CustomDatasCollectionReturn = new ReadOnlyCollection<ReportCustomData>((from s in customDatasCollectionReturn
																										where s.ReportId.Equals(asyncState.GetReportCustomDataByReportIdParameters.ReportId)
																										select s).ToList());
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Completed step for the by-report read: raises the callback, if any, with the filtered
		/// collection.
		/// </summary>
		private void GetReportCustomDataByReportIdAsyncCompleted(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var e = new GetReportCustomDataByReportIdCompletedEventArgs(asyncState.CustomDatasCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				if (asyncState.GetReportCustomDataByReportIdCompletedCallback != null)
					asyncState.GetReportCustomDataByReportIdCompletedCallback.SafeRaise(this, e, TraceTopics.Reporting);
			}
		}

		/// <summary>
		/// Runs the update procedure, which takes the caller's Version as well as the record
		/// fields. The outcome comes from the procedure's Integer output: 0 means updated, 1 is
		/// reported as the item having been deleted, and any other value as the item being out of
		/// date. On success the cached entry is replaced, or added if absent, with a record built
		/// from the parameters and the returned date.
		/// </summary>
		private ReportCustomData UpdateReportCustomDataImpl(UpdateReportCustomDataParameters reportReportCustomDataParameters)
		{
			using (TraceTopics.Reporting.scope())
			{
				try
				{
					var transaction = new TransactionData { ProcedureName = ReportingDatabaseConstants.CustomDataTable.UpdateCustomDataSproc, TransactionName = ReportingDatabaseConstants.CustomDataTable.UpdateCustomDataSproc };
					_TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
					_TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
					_TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
					_TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
					_TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

					// Parameter order is Id, ReportId, Name, Description, IsEncrypted, Data,
					// Version and user id, then the DateTime output at index 8 and the Integer
					// output at index 9. The row indexes read below depend on this order.
					var transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = reportReportCustomDataParameters.Id.ToString()
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = reportReportCustomDataParameters.ReportId.ToString()
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = reportReportCustomDataParameters.Name
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
					};
					if (reportReportCustomDataParameters.Description == null)
					{
						transactionParameter.DataType = ParameterDataType.StringNull;
					}
					else
					{
						transactionParameter.DataType = ParameterDataType.String;
						transactionParameter.Value = reportReportCustomDataParameters.Description;
					}
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.Boolean,
						Value = reportReportCustomDataParameters.IsEncrypted.ToString()
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
					};
					if (reportReportCustomDataParameters.Data == null)
					{
						transactionParameter.DataType = ParameterDataType.StringNull;
					}
					else
					{
						transactionParameter.DataType = ParameterDataType.String;
						transactionParameter.Value = reportReportCustomDataParameters.Data;
					}
					transaction.Parameters.Add(transactionParameter);

					// Version is sent as its decimal string through an Integer parameter.
					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.Integer,
						Value = reportReportCustomDataParameters.Version.ToString()
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = _Session.UserId
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.Out,
						DataType = ParameterDataType.DateTime,
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.Out,
						DataType = ParameterDataType.Integer,
					};
					transaction.Parameters.Add(transactionParameter);

					TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transaction.TransactionName, transaction.ToString());
					// Starts at 0. Int32.TryParse also writes 0 when it fails, so an unparsable
					// output lands on the out-of-date branch with 0 in the message.
					var integerReturnValue = 0;
					if (_TransactionClient.Execute(ref transaction))
					{
						TraceTopics.Reporting.note("Result Condition: {}", transaction.ReturnCode);
						if (transaction.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
						{
							// Row 9, column 3 holds the Integer output. For example, "0" parses to
							// 0 and the update is accepted. "1" skips this block and throws the
							// deleted error, and "2" throws the out-of-date error with 2. A null
							// value skips the parse and reaches the out-of-date error with 0.
							if (transaction.ResultSet.Tables[0].Rows[9].ItemArray[3] != null && Int32.TryParse(transaction.ResultSet.Tables[0].Rows[9].ItemArray[3].ToString(), out integerReturnValue) && integerReturnValue == 0)
							{
								var lastModifiedDate = DateTime.Now;
								// Row 8 holds the DateTime output; an empty value keeps the local
								// clock time.
								if (transaction.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
									lastModifiedDate = Utilities.ExtractDateTime(transaction, 0, 8, 3, String.Empty, _TransactionClient, TraceTopics.Reporting);

								var reportCustomDataUpdated = new ReportCustomData(reportReportCustomDataParameters.Id,
																					  reportReportCustomDataParameters.Name,
																					  reportReportCustomDataParameters.Description,
																					  reportReportCustomDataParameters.ReportId,
																					  reportReportCustomDataParameters.Data,
																					  reportReportCustomDataParameters.IsEncrypted,
																					  reportReportCustomDataParameters.Version,
																					  _Session.UserId,
																					  lastModifiedDate);
								lock (_CustomDataCacheLock)
									_CustomDataCache[reportCustomDataUpdated.Id] = reportCustomDataUpdated;
								return reportCustomDataUpdated;
							}
							// Reached only when the output parsed to a non-zero value or could not
							// be read; 1 is singled out as a deleted record.
							if (integerReturnValue == 1)
							{
								_TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details: Item Deleted. Result Condition: {0}", integerReturnValue);
								var iceLibExceptionDataFormatCustomDataDeleted = new IceLibException(_TransactionClient.DataFormatErrorString);
								TraceTopics.Reporting.exception(iceLibExceptionDataFormatCustomDataDeleted, "Error executing transaction. Message: {}", _TransactionClient.LastError);
								throw iceLibExceptionDataFormatCustomDataDeleted;
							}

							_TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details: Item out of date. Result Condition: {0}", integerReturnValue);
							var iceLibExceptionDataFormatCustomDataVersionError = new IceLibException(_TransactionClient.DataFormatErrorString);
							TraceTopics.Reporting.exception(iceLibExceptionDataFormatCustomDataVersionError, "Error executing transaction. Message: {}", _TransactionClient.LastError);
							throw iceLibExceptionDataFormatCustomDataVersionError;
						}

						// A non-success ReturnCode skips the output check entirely and throws
						// here.
						_TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}", transaction.ReturnCode);
						var iceLibExceptionDataFormat = new IceLibException(_TransactionClient.DataFormatErrorString);
						TraceTopics.Reporting.exception(iceLibExceptionDataFormat, "Error executing transaction. Message: {}", _TransactionClient.LastError);
						throw iceLibExceptionDataFormat;
					}

					var iceLibExceptionDataExecution = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
					TraceTopics.Reporting.exception(iceLibExceptionDataExecution, "Error executing transaction. Message: {}", transaction.WarningMessage);
					_TransactionClient.LastError = transaction.WarningMessage;
					throw iceLibExceptionDataExecution;
				}
				finally
				{
					// Runs on success and on failure, so the next operation starts after a reset
					// of the transaction-scope settings.
					_TransactionClient.TransactionSettingsTransactionScope.Reset();
				}
			}
		}

		/// <summary>
		/// Synchronous update: guards against null parameters and returns the updated record, or
		/// propagates the deleted, out-of-date or execution error.
		/// </summary>
		public ReportCustomData UpdateReportCustomData(UpdateReportCustomDataParameters updateReportCustomDataParameters)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(updateReportCustomDataParameters, "updateReportCustomDataParameters");
					return UpdateReportCustomDataImpl(updateReportCustomDataParameters);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Queues an update; a null parameter set throws before any task is handed to the tracker.
		/// </summary>
		public void UpdateReportCustomDataAsync(UpdateReportCustomDataParameters updateReportCustomDataParameters, EventHandler<UpdateReportCustomDataCompletedEventArgs> completedCallback, Object userState)
		{
			var taskId = _CustomDataAsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(updateReportCustomDataParameters, "updateReportCustomDataParameters");
					var asyncState = new CustomDataAsyncState(updateReportCustomDataParameters, taskId, completedCallback, userState);
					_CustomDataAsyncTaskTracker.PerformTask(asyncState, UpdateReportCustomDataAsyncPerformTask, UpdateReportCustomDataAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Perform step for update: stores the updated record on the state, or leaves it null when
		/// the Impl throws.
		/// </summary>
		private void UpdateReportCustomDataAsyncPerformTask(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					asyncState.CustomDataReturn = UpdateReportCustomDataImpl(asyncState.UpdateReportCustomDataParameters);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Completed step for update: raises the callback, if any, with the stored record and the
		/// state's exception.
		/// </summary>
		private void UpdateReportCustomDataAsyncCompleted(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var e = new UpdateReportCustomDataCompletedEventArgs(asyncState.CustomDataReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				if (asyncState.UpdateReportCustomDataCompletedCallback != null)
					asyncState.UpdateReportCustomDataCompletedCallback.SafeRaise(this, e, TraceTopics.Reporting);
			}
		}

		/// <summary>
		/// Runs the delete procedure for one Id and, on a success ReturnCode, removes that Id from
		/// the cache; Remove does nothing when the Id was not cached. The method returns true or
		/// throws, never false.
		/// </summary>
		private Boolean DeleteReportCustomDataImpl(Guid reportCustomDataId)
		{
			using (TraceTopics.Reporting.scope())
			{
				try
				{
					var transaction = new TransactionData { ProcedureName = ReportingDatabaseConstants.CustomDataTable.DeleteCustomDataSproc, TransactionName = ReportingDatabaseConstants.CustomDataTable.DeleteCustomDataSproc };
					_TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
					_TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
					_TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
					_TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
					_TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

					var transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.In,
						DataType = ParameterDataType.String,
						Value = reportCustomDataId.ToString()
					};
					transaction.Parameters.Add(transactionParameter);

					transactionParameter = new TransactionParameter()
					{
						Type = ParameterType.Out,
						DataType = ParameterDataType.Integer,
					};
					transaction.Parameters.Add(transactionParameter);

					TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transaction.TransactionName, transaction.ToString());
					if (_TransactionClient.Execute(ref transaction))
					{
						TraceTopics.Reporting.note("Result Condition: {}", transaction.ReturnCode);
						if (transaction.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
						{
							lock (_CustomDataCacheLock)
								_CustomDataCache.Remove(reportCustomDataId);
							return true;
						}
						_TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}", transaction.ReturnCode);
						var iceLibExceptionDataFormat = new IceLibException(_TransactionClient.DataFormatErrorString);
						TraceTopics.Reporting.exception(iceLibExceptionDataFormat, "Error executing transaction. Message: {}", _TransactionClient.LastError);
						throw iceLibExceptionDataFormat;
					}

					var iceLibExceptionDataExecution = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
					TraceTopics.Reporting.exception(iceLibExceptionDataExecution, "Error executing transaction. Message: {}", transaction.WarningMessage);
					_TransactionClient.LastError = transaction.WarningMessage;
					throw iceLibExceptionDataExecution;
				}
				finally
				{
					_TransactionClient.TransactionSettingsTransactionScope.Reset();
				}
			}
		}

		/// <summary>
		/// Synchronous delete: returns DeleteReportCustomDataImpl's result, which is true whenever
		/// the call does not throw.
		/// </summary>
		public Boolean DeleteReportCustomData(Guid customDataId)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(customDataId, "customDataId");
					return DeleteReportCustomDataImpl(customDataId);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Queues a delete for one Id; the Guid travels to the perform step inside the state.
		/// </summary>
		public void DeleteReportCustomDataAsync(Guid customDataId, EventHandler<DeleteReportCustomDataCompletedEventArgs> completedCallback, Object userState)
		{
			var taskId = _CustomDataAsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(customDataId, "customDataId");
					var asyncState = new CustomDataAsyncState(customDataId, taskId, completedCallback, userState);
					_CustomDataAsyncTaskTracker.PerformTask(asyncState, DeleteReportCustomDataAsyncPerformTask, DeleteReportCustomDataAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// CustomDataDeleteCompleted stays false if the Impl throws, so any completed event raised
		/// afterward carries false.
		/// </summary>
		private void DeleteReportCustomDataAsyncPerformTask(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Reporting.scope())
			{
				TraceTopics.Reporting.status("Invoked.");
				try
				{
					asyncState.CustomDataDeleteCompleted = DeleteReportCustomDataImpl(asyncState.DeleteCustomDataId);
				}
				catch (Exception ex)
				{
					TraceTopics.Reporting.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Completed step for delete: raises the callback, if any, with the stored flag, exception,
		/// cancelled flag and user state.
		/// </summary>
		private void DeleteReportCustomDataAsyncCompleted(CustomDataAsyncState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var e = new DeleteReportCustomDataCompletedEventArgs(asyncState.CustomDataDeleteCompleted, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				if (asyncState.CustomDataDeleteCompletedCallback != null)
					asyncState.CustomDataDeleteCompletedCallback.SafeRaise(this, e, TraceTopics.Reporting);
			}
		}

		/// <summary>
		/// Builds one record from a row of result table 1, reading each column by its field-name
		/// constant. The encrypted column is read as an integer and then converted to Boolean, and
		/// the version is read as an integer. Any conversion failure is logged and rethrown, which
		/// stops the cache rebuild in GetReportCustomDataImpl.
		/// </summary>
		private static ReportCustomData BuildReportCustomDataObject(DataRow dataRow)
		{
			try
			{
				Guard.ArgumentNotNull(dataRow, "dataRow");
				var reportCustomData = new ReportCustomData(Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.CustomDataTable.IdField]),
											   Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CustomDataTable.NameField]),
											   Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CustomDataTable.DescriptionField]),
											   Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.CustomDataTable.ReportIdField]),
											   Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CustomDataTable.CustomDataField]),
											   Utilities.DataRowValueToBoolean(Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.CustomDataTable.EncryptedField])),
											   Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.CustomDataTable.VersionField]),
											   Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CustomDataTable.LastModifiedUserField]),
											   Utilities.DataRowValueToDateTime(dataRow[ReportingDatabaseConstants.CustomDataTable.LastModifiedDateField]));
				return reportCustomData;
			}
			catch (Exception ex)
			{
				TraceTopics.Reporting.exception(ex);
				throw;
			}
		}
	}
}
