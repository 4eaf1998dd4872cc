/*
 * Keeps a per-session cache of report table records and reads and writes those records through
 * stored procedures run on one shared TransactionClient. Each public synchronous method opens a
 * trace context and calls a private Impl method. Each Async method creates a task id and packs its
 * inputs and callback into a TableAsyncState. It then hands the task tracker a work step, which
 * calls the same Impl and stores the result on the state, and a completion step, which raises the
 * callback. Every Impl holds _TableLock while it configures the client, executes and patches
 * _TableCache, then resets the transaction-scope settings. The lookups by id and by report id
 * reuse the list Impl and filter its snapshot in memory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Instances come only from GetInstance, so every caller using the same Session object shares
    /// one cache, one lock and one TransactionClient.
    /// </summary>
    internal class TableManager
    {
        /// <summary>
        /// Index into ResultSet.Tables of the result set whose rows GetReportTablesImpl turns into
        /// ReportTable objects; that method refuses any reply with fewer than two result sets so
        /// this index exists.
        /// </summary>
        private const int UtilitiesResultSetIndex = 1;

        /// <summary>
        /// Issues the task ids and runs the work/completion delegate pairs for every Async method;
        /// each operation's inputs and outputs travel in a TableAsyncState.
        /// </summary>
        private readonly AsyncTaskTracker<TableAsyncState> _TableAsyncTaskTracker;

        /// <summary>
        /// Supplies the user id sent with add and update calls and stamped on the records they
        /// return, and the session id attached to every trace context opened here.
        /// </summary>
        private readonly Session _Session;

        /// <summary>
        /// One client reused by all operations, so its settings are shared mutable state and are
        /// only changed while _TableLock is held. Transaction-scope settings are reset after each
        /// call, but global-scope settings persist from one call to the next.
        /// </summary>
        private readonly TransactionClient _TransactionClient;
        /// <summary>
        /// Records keyed by table Id. GetReportTablesImpl rebuilds it from the database, while add,
        /// update and delete patch it after a successful call; every read and write happens under
        /// _TableLock.
        /// </summary>
        private readonly Dictionary<Guid, ReportTable> _TableCache;

        /// <summary>
        /// Serializes all four Impl methods so that one call's client configuration cannot be
        /// overwritten by another call before it executes, and so that cache changes from sync and
        /// async callers do not interleave.
        /// </summary>
        private readonly object _TableLock = new object();

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>
        /// The session.
        /// </value>
        public Session Session { get { return _Session; } }

        /// <summary>
        /// Static, so it is shared by all sessions; GetInstance asks it for the manager of a given
        /// session and passes the private constructor as the factory.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, TableManager>
            _MetadataTableManagerCache =
                new ManagedWeakReferenceCache<Session, TableManager>(TraceTopics.Reporting);

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <param name="session">The session.</param>
        public static TableManager GetInstance(Session session)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");
                // The private constructor is reached only through this factory lambda, so nothing
                // in this class builds a manager outside the cache; a null session fails the guard
                // before the cache is consulted.
                return _MetadataTableManagerCache.GetOrCreate(session, () => new TableManager(session));
            }
            catch (System.Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        private TableManager(Session session)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");

                _Session = session;

                _TableCache = new Dictionary<Guid, ReportTable>();

                _TableAsyncTaskTracker = new AsyncTaskTracker<TableAsyncState>(session);
                _TransactionClient = new TransactionClient(_Session);
                // UserId is set on the global scope once here; the finally blocks of the Impl
                // methods reset only the transaction scope, so this value stays in place for the
                // life of the manager.
                _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
            }
            catch (System.Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs the add-tables procedure and, on success, builds the ReportTable from the caller's
        /// inputs plus the returned last-modified date and caches it. It is used by AddReportTable
        /// and by AddReportTableAsyncPerformTask. It throws IceLibException when execution fails or
        /// the return code is not Success.
        /// </summary>
        private ReportTable AddReportTableImpl(AddReportTableParameters reportReportTableParameters)
        {
            // The trace scope is opened before the lock, so any wait for another operation to
            // release _TableLock falls inside this scope.
            using (TraceTopics.Reporting.scope())
            lock (_TableLock)
            {
                try
                {
                    // Establish data to handle the request
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.TableTable.AddTablesSproc,
                        TransactionName = ReportingDatabaseConstants.TableTable.AddTablesSproc
                    };

                    // Set data providers up
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    // Global-scope settings are not reset in the finally block, so each Impl sets
                    // the ones it depends on every time. A previous list call leaves
                    // IncludeRowSetMetadata true and RowLimit at 100000, and only the first of
                    // these is put back here.
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // No parameter carries a name, so the order they are added in is what the
                    // procedure sees, and the success path reads the first result set by row
                    // position. Inserting or reordering a parameter therefore shifts those rows.
                    // Guid ids are sent in their default hyphenated string form.
                    var transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportTableParameters.Id.ToString()
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportTableParameters.ReportId.ToString()
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportTableParameters.TableName
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportTableParameters.IcDataSource
                    };
                    transactionData.Parameters.Add(transactionParam);

                    // Invariant formatting keeps the Sequence digits and sign independent of the
                    // thread's current culture.
                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportReportTableParameters.Sequence.ToString(CultureInfo.InvariantCulture)
                    };
                    transactionData.Parameters.Add(transactionParam);

                    // The session's user is sent as the modifying user; the same value is stamped
                    // on the returned ReportTable.
                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = _Session.UserId
                    };
                    transactionData.Parameters.Add(transactionParam);

                    // Output slot for the last-modified date; it is the seventh parameter added
                    // (zero-based position 6), matching the row read back below.
                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.DateTime
                    };
                    transactionData.Parameters.Add(transactionParam);

                    // Output integer at zero-based position 7; the add path does not read it,
                    // while the update path reads its counterpart at position 8 as a result
                    // condition.
                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.Integer
                    };
                    transactionData.Parameters.Add(transactionParam);

                    // The full transaction data, including every parameter value, is written to
                    // the verbose trace before execution.
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}",
                                                  transactionData.TransactionName, transactionData.ToString());
                    // False means the call itself failed and control drops to the execution-error
                    // exception at the end. True only means the call ran, so ReturnCode is checked
                    // next.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);

                        // Any return code other than Success falls through both nested checks to
                        // the result-condition error below.
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);

                            if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                            {
                                // Local time is the fallback when the procedure leaves the date
                                // output empty; a DBNull cell prints as an empty string and keeps
                                // this fallback.
                                var lastModifiedDate = DateTime.Now;

                                // Row 6, column 3 of the first result set lines up with the
                                // seventh parameter added above, the DateTime output. The update
                                // path reads row 7 for the same output because it sends one extra
                                // input. Indexing throws if the first result set has fewer than
                                // seven rows.
                                if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
                                {
                                    // ExtractDateTime is handed the same table, row and column
                                    // that were just checked, plus the client and trace topic.
                                    lastModifiedDate = Utilities.ExtractDateTime(transactionData,
                                                                                 0,
                                                                                 6,
                                                                                 3,
                                                                                 string.Empty,
                                                                                 _TransactionClient,
                                                                                 TraceTopics.Reporting);
                                }


                                // Version is the imported-config version constant rather than a
                                // value read back from the procedure, and the user is the session
                                // user; the argument order matches the one used in
                                // BuildReportTableObject.
                                var reportTable = new ReportTable(reportReportTableParameters.Id,
                                                                  reportReportTableParameters.ReportId,
                                                                  reportReportTableParameters.TableName,
                                                                  reportReportTableParameters.IcDataSource,
                                                                  reportReportTableParameters.Sequence,
                                                                  (int)ReportingVersions.ImportedConfigVersionNumber,
                                                                  _Session.UserId,
                                                                  lastModifiedDate);
                                // Dictionary.Add throws ArgumentException when this Id is already
                                // cached, for example after a list call loaded it. That exception
                                // passes through the catch below, so the caller sees a failure
                                // even though the procedure returned Success.
                                _TableCache.Add(reportTable.Id,reportTable);
                                return reportTable;
                            }
                        }


                        // Execute ran but the return code was not Success. LastError records the
                        // code, while the thrown exception carries only the client's generic
                        // data-format text.
                        _TransactionClient.LastError = string.Format(
                            "The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                            transactionData.ReturnCode);
                        var resultConditionException = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(resultConditionException, "Error executing transaction. Message: {}",
                                                        _TransactionClient.LastError);
                        throw resultConditionException;
                    }

                    // Execute returned false. The procedure's warning message is traced and stored
                    // in LastError, and the exception uses the client's generic execution-failure
                    // text.
                    var transactionException = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(transactionException, "Error executing transaction. Message: {}",
                                                    transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw transactionException;
                }
                catch (System.Exception ex)
                {
                    // Every exception, including the ones created and traced just above, is traced
                    // again here and rethrown unchanged.
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
                finally
                {
                    // Runs on every exit path and still inside the lock, so the next operation
                    // starts from reset transaction-scope settings; global-scope settings stay as
                    // this call left them.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Adds the report table.
        /// </summary>
        /// <param name="addReportTableParameters">The add report table parameters.</param>
        public ReportTable AddReportTable(AddReportTableParameters addReportTableParameters)
        {
            // Tags traces with the session id and checks the argument before AddReportTableImpl
            // takes the lock, so a null argument throws without touching the client or the cache.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(addReportTableParameters, "addReportTableParameters");
                    return AddReportTableImpl(addReportTableParameters);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues the add on the task tracker and returns at once; the new ReportTable or the
        /// failure arrives later through completedCallback, together with userState.
        /// </summary>
        public void AddReportTableAsync(AddReportTableParameters addReportTableParameters,
                                        EventHandler<AddReportTableCompletedEventArgs> completedCallback,
                                        object userState)
        {
            // The task id is created before the trace context so that context can carry it; the
            // same id is stored in the state and applied again on the worker's trace context.
            var taskId = _TableAsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // A null argument throws here, on the caller's thread, before any task is
                    // handed to the tracker.
                    Guard.ArgumentNotNull(addReportTableParameters, "addReportTableParameters");
                    var tableAsyncState = new TableAsyncState(addReportTableParameters,
                                                              taskId,
                                                              completedCallback,
                                                              userState);

                    // The work step and the completion step both read and write this same
                    // tableAsyncState object.
                    _TableAsyncTaskTracker.PerformTask(
                        tableAsyncState,
                        AddReportTableAsyncPerformTask,
                        AddReportTableAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for the async add: it runs the same Impl as the synchronous path, so it waits
        /// on the same lock. The result is stored on the state for the completion step, and any
        /// exception is traced and rethrown.
        /// </summary>
        private void AddReportTableAsyncPerformTask(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    asyncState.TableReturn = AddReportTableImpl(asyncState.AddReportTableParameters);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: packs the stored result, the state's Exception, its Cancelled flag and
        /// userState into the event args. TableReturn stays null when the work step threw.
        /// </summary>
        private void AddReportTableAsyncCompleted(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new AddReportTableCompletedEventArgs(
                    asyncState.TableReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // A null callback is accepted; the add still ran, and the result is simply not
                // delivered to anyone.
                if (asyncState.AddReportTableCompletedCallback != null)
                {
                    // SafeRaise is given this manager as the sender.
                    EventHelper.SafeRaise(asyncState.AddReportTableCompletedCallback, this, e, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Returns a snapshot of all cached tables, first reloading the whole cache from the
        /// get-tables procedure when refreshCache is true or the cache is empty. It is shared by
        /// the list, by-id and by-report-id paths, both sync and async. Execution failures throw
        /// IceLibException.
        /// </summary>
        private ReadOnlyCollection<ReportTable> GetReportTablesImpl(bool refreshCache)
        {
            using (TraceTopics.Reporting.scope())
            lock (_TableLock)
            {
                // Establish data to handle the request
                try
                {
                    // Optimize Cache 
                    if (!refreshCache && _TableCache.Values.Any())
                    {
                        // Without a refresh, any entry counts as a loaded cache, whether it came
                        // from a full load or from an add or update. An empty cache goes to the
                        // database, so a session with no tables queries on every call. ToList
                        // copies the values, so the returned collection does not follow later
                        // cache changes.
                        return new ReadOnlyCollection<ReportTable>(_TableCache.Values.ToList());
                    }

                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.TableTable.GetTablesSproc,
                        TransactionName = ReportingDatabaseConstants.TableTable.GetTablesSproc
                    };

                    // Set data providers up
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    // This is the only read-only call here. The metadata and row-limit settings
                    // below stay on the global scope for later calls, which turn
                    // IncludeRowSetMetadata off again but leave RowLimit as set.
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = true;
                    // RowLimit is a global-scope setting, so after the first reload it stays at
                    // 100000 for every later call on this client; no other method of this class
                    // sets it.
                    _TransactionClient.TransactionSettingsGlobalScope.RowLimit = 100000;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;
                    // Only this read sets a transaction timeout; it is part of the transaction
                    // scope that the finally block resets.
                    _TransactionClient.TransactionSettingsTransactionScope.Timeout = ReportingDatabaseConstants.BaseTable.ReportConfigTranProviderTimeoutSeconds;

                    // Setup parameters
                    TransactionParameter transactionParam;
                    // The single input is the release version. A null or empty
                    // Utilities.ReleaseVersion is sent as a typed null with no value; otherwise
                    // its text is sent as a string.
                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                    };

                    if (string.IsNullOrEmpty(Utilities.ReleaseVersion))
                    {
                        transactionParam.DataType = ParameterDataType.StringNull;

                    }
                    else
                    {
                        transactionParam.DataType = ParameterDataType.String;
                        transactionParam.Value = Utilities.ReleaseVersion;
                    }
                    transactionData.Parameters.Add(transactionParam);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \n{}",
                                                  transactionData.TransactionName, transactionData);
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Sets: ");
                        // At least two result sets are needed because the rows are read from index
                        // 1. Example: with one result set the message reports index 1 against 0,
                        // the highest index present, and the exception is thrown before the cache
                        // is touched.
                        if (1 >= transactionData.ResultSet.Tables.Count)
                        {
                            _TransactionClient.LastError =
                                string.Format(
                                    "The result set format contained an error. " +
@"The current result set index ({0}) is out of range for the number of result sets ({1}) contained in transactionData.ResultSet.Tables[].",
                                    UtilitiesResultSetIndex,
                                    (transactionData.ResultSet.Tables.Count - 1));
                            var dataFormatException = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(dataFormatException,
                                                            "Error executing transaction. Message: {}",
                                                            _TransactionClient.LastError);
                            throw dataFormatException;
                        }

                        // The cache is cleared before any row is read, so tables missing from the
                        // reply disappear from it. If a row fails to convert, the loop stops with
                        // only the earlier rows cached, and a non-empty partial set is what later
                        // non-refresh calls return.
                        _TableCache.Clear();
                        // Column names of the rows' result set are lower-cased in place before
                        // BuildReportTableObject reads any row by name.
                        for (var i = 0; i < transactionData.ResultSet.Tables[UtilitiesResultSetIndex].Columns.Count; i++)
                        {
                            transactionData.ResultSet.Tables[UtilitiesResultSetIndex].Columns[i].ColumnName =
                                transactionData.ResultSet.Tables[UtilitiesResultSetIndex].Columns[i].ColumnName
                                               .ToLowerInvariant();
                        }
                        // Walks every row of the same result set; the literal Tables[1] below
                        // refers to the same table as UtilitiesResultSetIndex.
                        for (var i = 0;
                             i <= (transactionData.ResultSet.Tables[UtilitiesResultSetIndex].Rows.Count - 1);
                             i++)
                        {
                            var reportTable = BuildReportTableObject(
                                        transactionData.ResultSet.Tables[1].Rows[i]);
                            // A repeated Id replaces the earlier entry, so the last row with that
                            // Id wins and no duplicate-key exception is thrown.
                            if (_TableCache.ContainsKey(reportTable.Id))
                            {
                                _TableCache[reportTable.Id] = reportTable;
                            }
                            else
                            {
                                _TableCache.Add(reportTable.Id,reportTable);
                            }
                        }

                        //Return results from cache
                        return new ReadOnlyCollection<ReportTable>(_TableCache.Values.ToList());
                    }

                    // Execute returned false; the cache is unchanged, because it is cleared only
                    // on the success path.
                    var transactionException = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(transactionException, "Error executing transaction. Message: {}",
                                                    transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw transactionException;
                }
                finally
                {
                    // Also runs when the cache shortcut returns early, in which case it resets
                    // settings this call never changed.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Gets the report tables.
        /// Has its own TraceContext
        /// </summary>
        public ReadOnlyCollection<ReportTable> GetReportTables()
        {
            // Uses the cached records whenever the cache has any entry.
            return GetReportTables(false);
        }

        /// <summary>
        /// Gets the report tables.
        /// Has its own TraceContext
        /// </summary>
        public ReadOnlyCollection<ReportTable> GetReportTables(bool refreshCache)
        {
            // Passing true forces a reload from the database and a rebuild of the cache.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    return GetReportTablesImpl(refreshCache);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same as calling the refreshCache overload with false.
        /// </summary>
        public void GetReportTableAsync(EventHandler<GetReportTablesCompletedEventArgs> completedCallback, object userState)
        {
            GetReportTableAsync(false, completedCallback, userState);
        }

        public void GetReportTableAsync(
            bool refreshCache,
            EventHandler<GetReportTablesCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _TableAsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // There is no argument to validate; the state records only the refresh flag
                    // and the list callback.
                    var tableAsyncState = new TableAsyncState(refreshCache,
                                                              taskId,
                                                              completedCallback,
                                                              userState);

                    _TableAsyncTaskTracker.PerformTask(
                        tableAsyncState,
                        GetReportTablesAsyncPerformTask,
                        GetReportTablesAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for the async list: runs the shared list Impl under the lock and stores its
        /// snapshot on the state.
        /// </summary>
        private void GetReportTablesAsyncPerformTask(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    asyncState.TablesCollectionReturn = GetReportTablesImpl(asyncState.RefreshTableCache);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: TablesCollectionReturn is null when the work step threw.
        /// </summary>
        private void GetReportTablesAsyncCompleted(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new GetReportTablesCompletedEventArgs(
                    asyncState.TablesCollectionReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                if (asyncState.GetReportTablesCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.GetReportTablesCompletedCallback, this, e,
                                          TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Looks the Id up in the snapshot from the list path, reloading first when RefreshCache is
        /// set or the cache is empty. It returns null when no table has that Id.
        /// </summary>
        public ReportTable GetReportTableById(GetReportTableByIdParameters getReportTableByIdParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportTableByIdParameters, "getById");

                    //use global function for getting Report Data
                    var tables = GetReportTablesImpl(getReportTableByIdParameters.RefreshCache);
                    // Guid.Equals compares values; FirstOrDefault yields null for an unknown Id
                    // without any database call beyond a possible reload.
                    return tables.FirstOrDefault(s => s.Id.Equals(getReportTableByIdParameters.Id));
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues the by-id lookup; a null parameter object throws on the caller's thread before
        /// anything is queued.
        /// </summary>
        public void GetReportTableByIdAsync(GetReportTableByIdParameters getReportTableByIdParameters,
                                            EventHandler<GetReportTableByIdCompletedEventArgs>
                                                completedCallback, object userState)
        {
            var taskId = _TableAsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportTableByIdParameters, "getReportTableByIdParameters");
                    var tableAsyncState = new TableAsyncState(getReportTableByIdParameters,
                                                              taskId,
                                                              completedCallback,
                                                              userState);

                    _TableAsyncTaskTracker.PerformTask(
                        tableAsyncState,
                        GetReportTableByIdAsyncPerformTask,
                        GetReportTableByIdAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for the async by-id lookup. It uses First rather than FirstOrDefault, so an
        /// unknown Id throws InvalidOperationException here instead of giving the null result of
        /// the synchronous method; that exception is traced and rethrown.
        /// </summary>
        private void GetReportTableByIdAsyncPerformTask(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    //use global function for getting Report Data
                    asyncState.TableReturn =
                        GetReportTablesImpl(
                            asyncState.GetReportTableByIdParameters.RefreshCache).First(
                                s => s.Id.Equals(asyncState.GetReportTableByIdParameters.Id));
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: TableReturn is null when the work step threw, including the unknown-Id
        /// case.
        /// </summary>
        private void GetReportTableByIdAsyncCompleted(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new GetReportTableByIdCompletedEventArgs(
                    asyncState.TableReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                if (asyncState.GetReportTableByIdCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.GetReportTableByIdCompletedCallback, this, e,
                                          TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Filters the full snapshot by ReportId in memory, reloading first when RefreshCache is
        /// set or the cache is empty.
        /// </summary>
        public ReadOnlyCollection<ReportTable> GetReportTablesByReportId(GetReportTablesByReportIdParameters
                                                                             getReportTablesByReportIdParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportTablesByReportIdParameters, "getReportTablesByReportIdParameters");

                    //use global function for getting Report Data
                    var tables = GetReportTablesImpl(getReportTablesByReportIdParameters.RefreshCache);
                    // An unknown ReportId gives an empty collection rather than null; the filtered
                    // list is new, so the result does not follow the cache.
                    return new ReadOnlyCollection<ReportTable>(tables.Where(s => s.ReportId.Equals(getReportTablesByReportIdParameters.ReportId)).ToList());
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues the by-report lookup; a null parameter object throws on the caller's thread
        /// before anything is queued.
        /// </summary>
        public void GetReportTablesByReportIdAsync(GetReportTablesByReportIdParameters getReportTablesByReportIdParameters,EventHandler<GetReportTablesByReportIdCompletedEventArgs>
                                                       completedCallback, object userState)
        {
            var taskId = _TableAsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportTablesByReportIdParameters, "getReportTablesByReportIdParameters");
                    var tableAsyncState = new TableAsyncState(getReportTablesByReportIdParameters,
                                                              taskId,
                                                              completedCallback,
                                                              userState);

                    _TableAsyncTaskTracker.PerformTask(
                        tableAsyncState,
                        GetReportTablesByReportIdAsyncPerformTask,
                        GetReportTablesByReportIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for the async by-report lookup: applies the same ReportId filter as the
        /// synchronous method to the shared list snapshot.
        /// </summary>
        private void GetReportTablesByReportIdAsyncPerformTask(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    //use global function for getting Report Data
                    var tables = GetReportTablesImpl(asyncState.GetReportTablesByReportIdParameters.RefreshCache);
                    asyncState.TablesCollectionReturn = new ReadOnlyCollection<ReportTable>(tables.Where(s => s.ReportId.Equals(asyncState.GetReportTablesByReportIdParameters.ReportId)).ToList());
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: TablesCollectionReturn is null when the work step threw.
        /// </summary>
        private void GetReportTablesByReportIdAsyncCompleted(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new GetReportTablesByReportIdCompletedEventArgs(
                    asyncState.TablesCollectionReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                if (asyncState.GetReportTablesByReportIdCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.GetReportTablesByReportIdCompletedCallback, this, e,
                                          TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Runs the update procedure with the caller's Version. Success needs both a Success return
        /// code and a procedure result condition of 0, and then the cached entry is replaced. A
        /// result condition of 1 is reported as a deleted item, and any other value as out of date;
        /// all failures throw IceLibException.
        /// </summary>
        private ReportTable UpdateReportTableImpl(UpdateReportTableParameters reportTableParameters)
        {
            using (TraceTopics.Reporting.scope())
            lock (_TableLock)
            {
                try
                {
                    // Establish data to handle the request
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.TableTable.UpdateTablesSproc,
                        TransactionName = ReportingDatabaseConstants.TableTable.UpdateTablesSproc
                    };
                    // Set data providers up
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Same positional layout as the add path with Version inserted after Sequence,
                    // which moves the DateTime output to position 7 and the integer output to
                    // position 8.
                    var transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportTableParameters.Id.ToString()
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportTableParameters.ReportId.ToString()
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportTableParameters.TableName
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportTableParameters.IcDataSource
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportTableParameters.Sequence.ToString(CultureInfo.InvariantCulture)
                    };
                    transactionData.Parameters.Add(transactionParam);

                    // The caller's Version is sent and later copied unchanged into the returned
                    // record; nothing in this method increments it.
                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportTableParameters.Version.ToString(CultureInfo.InvariantCulture)
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = _Session.UserId
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.DateTime
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.Integer
                    };
                    transactionData.Parameters.Add(transactionParam);
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}",
                                                  transactionData.TransactionName, transactionData.ToString());
                    // Holds the procedure's own result condition. It stays 0 if the value cannot
                    // be parsed, because int.TryParse writes 0 on failure.
                    var returnConditionCode = 0;
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);


                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // Row 8, column 3 is the integer output, and only a parsed 0 counts as
                            // success. Example: a DBNull cell prints as empty, TryParse fails and
                            // leaves 0, so the check for 1 below is skipped and "out of date" is
                            // reported with condition 0. A value of 1 reports a deleted item, and
                            // 2 reports out of date with condition 2.
                            if ((transactionData.ResultSet.Tables[0].Rows[8].ItemArray[3] != null) &&
                                (int.TryParse(transactionData.ResultSet.Tables[0].Rows[8].ItemArray[3].ToString(),
                                              out returnConditionCode) && (returnConditionCode == 0)))
                            {
                                var lastModifiedDate = DateTime.Now;

                                // Row 7 is the DateTime output on this path; an empty value keeps
                                // the local-time fallback.
                                if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
                                {
                                    lastModifiedDate = Utilities.ExtractDateTime(transactionData,
                                                                                 0,
                                                                                 7,
                                                                                 3,
                                                                                 string.Empty,
                                                                                 _TransactionClient,
                                                                                 TraceTopics.Reporting);
                                }
                                // The record is built from the caller's inputs, the session user
                                // and the returned date, in the same argument order as the add
                                // path.
                                var reportTableFinal = new ReportTable(reportTableParameters.Id,
                                                                  reportTableParameters.ReportId,
                                                                  reportTableParameters.TableName,
                                                                  reportTableParameters.IcDataSource,
                                                                  reportTableParameters.Sequence,
                                                                  reportTableParameters.Version,
                                                                  _Session.UserId,
                                                                  lastModifiedDate);
                                // The indexer inserts or replaces, so updating a table that is not
                                // cached yet adds it, whereas the add path throws on an existing
                                // key.
                                _TableCache[reportTableFinal.Id] = reportTableFinal;
                                return reportTableFinal;
                            }
                            // Condition 1 is reported as a deleted item, with the code in
                            // LastError.
                            if (returnConditionCode == 1)
                            {
                                _TransactionClient.LastError = string.Format(
                                    "The result Condition indicated an error.  Error Details: Item Deleted. Result Condition: {0}",
                                    returnConditionCode);
                                var itemDeletedException = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(itemDeletedException, "Error executing transaction. Message: {}",
                                                                _TransactionClient.LastError);
                                throw itemDeletedException;
                            }
                            // Every other condition, including the 0 left by an unparsable value,
                            // is reported as out of date.
                            _TransactionClient.LastError = string.Format(
                                "The result Condition indicated an error.  Error Details: Item out of date. Result Condition: {0}",
                                returnConditionCode);
                            var dataFormatException = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(dataFormatException, "Error executing transaction. Message: {}",
                                                            _TransactionClient.LastError);
                            throw dataFormatException;
                        }

                        // The return code itself was not Success; the result condition was never
                        // read.
                        _TransactionClient.LastError = string.Format(
                            "The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                            transactionData.ReturnCode);
                        var resultConditionException = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(resultConditionException, "Error executing transaction. Message: {}",
                                                        _TransactionClient.LastError);
                        throw resultConditionException;
                    }

                    // Execute returned false; the cache is unchanged.
                    var transactionException = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(transactionException, "Error executing transaction. Message: {}",
                                                    transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw transactionException;
                }
                finally
                {
                    // Runs on every exit path, still inside the lock.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        public ReportTable UpdateReportTable(UpdateReportTableParameters updateReportTableParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // A null parameter object throws before UpdateReportTableImpl takes the lock.
                    Guard.ArgumentNotNull(updateReportTableParameters, "updateReportTableParameters");
                    return UpdateReportTableImpl(updateReportTableParameters);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues the update; the result or failure, including the deleted and out-of-date
        /// conditions, arrives through completedCallback.
        /// </summary>
        public void UpdateReportTableAsync(UpdateReportTableParameters updateReportTableParameters,
                                           EventHandler<UpdateReportTableCompletedEventArgs>
                                               completedCallback, object userState)
        {
            var taskId = _TableAsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(updateReportTableParameters, "updateReportTableParameters");
                    var tableAsyncState = new TableAsyncState(updateReportTableParameters,
                                                              taskId,
                                                              completedCallback,
                                                              userState);

                    _TableAsyncTaskTracker.PerformTask(
                        tableAsyncState,
                        UpdateReportTableAsyncPerformTask,
                        UpdateReportTableAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for the async update: runs the same Impl under the same lock and stores the
        /// updated record on the state.
        /// </summary>
        private void UpdateReportTableAsyncPerformTask(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    asyncState.TableReturn = UpdateReportTableImpl(asyncState.UpdateReportTableParameters);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: TableReturn is null when the work step threw.
        /// </summary>
        private void UpdateReportTableAsyncCompleted(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new UpdateReportTableCompletedEventArgs(
                    asyncState.TableReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                if (asyncState.UpdateReportTableCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.UpdateReportTableCompletedCallback, this, e,
                                          TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Runs the delete procedure for the Id and drops it from the cache on success. This method
        /// only returns true, because every failure throws, so the bool never reports a failure.
        /// </summary>
        private bool DeleteReportTableImpl(Guid reportTableId)
        {
            using (TraceTopics.Reporting.scope())
            lock (_TableLock)
            {
                try
                {
                    // Establish data to handle the request
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.TableTable.DeleteTablesSproc,
                        TransactionName = ReportingDatabaseConstants.TableTable.DeleteTablesSproc
                    };
                    // Set data providers up
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // The Id is the only input; the integer output added next is not read by this
                    // method.
                    var transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportTableId.ToString()
                    };
                    transactionData.Parameters.Add(transactionParam);

                    transactionParam = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.Integer
                    };
                    transactionData.Parameters.Add(transactionParam);
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}",
                                                  transactionData.TransactionName, transactionData.ToString());
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // Dictionary.Remove returns false without throwing when the Id was
                            // never cached, so deleting an uncached table still returns true.
                            _TableCache.Remove(reportTableId);
                            return true;
                        }
                        // Execute ran but the return code was not Success; the cache keeps the
                        // entry.
                        _TransactionClient.LastError = string.Format(
                            "The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                            transactionData.ReturnCode);
                        var resultConditionException = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(resultConditionException, "Error executing transaction. Message: {}",
                                                        _TransactionClient.LastError);
                        throw resultConditionException;
                    }

                    // Execute returned false; the cache keeps the entry.
                    var transactionException = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(transactionException, "Error executing transaction. Message: {}",
                                                    transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw transactionException;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Returns true when the delete succeeds; every failure surfaces as an exception instead of
        /// false.
        /// </summary>
        public bool DeleteReportTable(Guid tableId)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(tableId, "TableId");
                    return DeleteReportTableImpl(tableId);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues the delete; the outcome arrives through completedCallback, with any failure in
        /// the event args' exception.
        /// </summary>
        public void DeleteReportTableAsync(Guid tableId,
                                           EventHandler<DeleteReportTableCompletedEventArgs> completedCallback,
                                           object userState)
        {
            var taskId = _TableAsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(tableId, "TableId");
                    var tableAsyncState = new TableAsyncState(tableId,
                                                              taskId,
                                                              completedCallback,
                                                              userState);

                    _TableAsyncTaskTracker.PerformTask(
                        tableAsyncState,
                        DeleteReportTableAsyncPerformTask,
                        DeleteReportTableAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for the async delete: runs the same Impl under the lock and records its result
        /// on the state.
        /// </summary>
        private void DeleteReportTableAsyncPerformTask(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    asyncState.TableDeleteCompleted = DeleteReportTableImpl(asyncState.DeleteTableId);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: TableDeleteCompleted keeps its default false when the work step threw.
        /// </summary>
        private void DeleteReportTableAsyncCompleted(TableAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new DeleteReportTableCompletedEventArgs(
                    asyncState.TableDeleteCompleted,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                if (asyncState.TableDeleteCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.TableDeleteCompletedCallback, this, e, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Converts one row of the list result set into a ReportTable by column name through the
        /// Utilities converters, in the same argument order the add and update paths use. A missing
        /// column or a failed conversion is traced and rethrown, which stops the caller's loop
        /// part-way.
        /// </summary>
        private static ReportTable BuildReportTableObject(DataRow dataRow)
        {
            try
            {
                Guard.ArgumentNotNull(dataRow, "dataRow");
                return new ReportTable(Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.TableTable.IdField]),
                                       Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.TableTable.ReportIdField]),
                                       Utilities.DataRowValueToString(
                                           dataRow[ReportingDatabaseConstants.TableTable.TableNameField]),
                                       Utilities.DataRowValueToString(
                                           dataRow[ReportingDatabaseConstants.TableTable.IcDataSourceField]),
                                       Utilities.DataRowValueToInteger(
                                           dataRow[ReportingDatabaseConstants.TableTable.SequenceField]),
                                       Utilities.DataRowValueToInteger(
                                           dataRow[ReportingDatabaseConstants.TableTable.VersionField]),
                                       Utilities.DataRowValueToString(
                                           dataRow[ReportingDatabaseConstants.TableTable.LastModifiedUserField]),
                                       Utilities.DataRowValueToDateTime(
                                           dataRow[ReportingDatabaseConstants.TableTable.LastModifiedDateField]));
            }
            catch (System.Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// One state type serves all six async operations. Each constructor fills only its own
        /// operation's input and callback, leaving the other fields at their defaults. The work
        /// step writes the matching result field for the completion step to read.
        /// </summary>
        private class TableAsyncState : AsyncTaskState
        {
            public readonly EventHandler<DeleteReportTableCompletedEventArgs> TableDeleteCompletedCallback;
            public readonly EventHandler<AddReportTableCompletedEventArgs> AddReportTableCompletedCallback;
            public readonly EventHandler<GetReportTablesCompletedEventArgs> GetReportTablesCompletedCallback;
            public readonly EventHandler<GetReportTableByIdCompletedEventArgs> GetReportTableByIdCompletedCallback;
            public readonly EventHandler<GetReportTablesByReportIdCompletedEventArgs> GetReportTablesByReportIdCompletedCallback;
            public readonly EventHandler<UpdateReportTableCompletedEventArgs> UpdateReportTableCompletedCallback;

            /// <summary>
            /// Only the delete constructor sets DeleteTableId; the others leave it at Guid.Empty.
            /// </summary>
            public readonly Guid DeleteTableId;
            /// <summary>
            /// Only the plain list operation uses this flag; the by-id and by-report-id paths take
            /// their refresh flag from their parameter objects.
            /// </summary>
            public readonly bool RefreshTableCache;
            public readonly AddReportTableParameters AddReportTableParameters;
            public readonly UpdateReportTableParameters UpdateReportTableParameters;
            public readonly GetReportTableByIdParameters GetReportTableByIdParameters;
            public readonly GetReportTablesByReportIdParameters GetReportTablesByReportIdParameters;

            /// <summary>
            /// Results, written by the work step and read by the completion step; they keep their
            /// defaults when the work step throws.
            /// </summary>
            public ReadOnlyCollection<ReportTable> TablesCollectionReturn;
            public ReportTable TableReturn;
            public bool TableDeleteCompleted;

            /// <summary>
            /// List operation: the refresh flag and the list callback.
            /// </summary>
            public TableAsyncState(bool refreshCache,
                                   long taskId,
                                   EventHandler<GetReportTablesCompletedEventArgs> completedCallback,
                                   object userState)
                : base(taskId, userState)
            {
                GetReportTablesCompletedCallback = completedCallback;
                RefreshTableCache = refreshCache;
            }

            public TableAsyncState(GetReportTableByIdParameters getReportTableByIdParameters,
                                   long taskId,
                                   EventHandler<GetReportTableByIdCompletedEventArgs> completedCallback,
                                   object userState)
                : base(taskId, userState)
            {
                GetReportTableByIdParameters = getReportTableByIdParameters;
                GetReportTableByIdCompletedCallback = completedCallback;
            }

            public TableAsyncState(GetReportTablesByReportIdParameters getReportTablesByReportIdParameters,
                                   long taskId,
                                   EventHandler<GetReportTablesByReportIdCompletedEventArgs> completedCallback,
                                   object userState)
                : base(taskId, userState)
            {
                GetReportTablesByReportIdParameters = getReportTablesByReportIdParameters;
                GetReportTablesByReportIdCompletedCallback = completedCallback;
            }

            public TableAsyncState(AddReportTableParameters addReportTableParameters,
                                   long taskId,
                                   EventHandler<AddReportTableCompletedEventArgs> completedCallback,
                                   object userState)
                : base(taskId, userState)
            {
                AddReportTableParameters = addReportTableParameters;
                AddReportTableCompletedCallback = completedCallback;
            }

            public TableAsyncState(UpdateReportTableParameters updateReportTableParameters,
                                   long taskId,
                                   EventHandler<UpdateReportTableCompletedEventArgs> completedCallback,
                                   object userState)
                : base(taskId, userState)
            {
                UpdateReportTableParameters = updateReportTableParameters;
                UpdateReportTableCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Delete operation, picked by overload resolution from the Guid first argument.
            /// </summary>
            public TableAsyncState(Guid tableId,
                                   long taskId,
                                   EventHandler<DeleteReportTableCompletedEventArgs> completedCallback,
                                   object userState)
                : base(taskId, userState)
            {
                DeleteTableId = tableId;
                TableDeleteCompletedCallback = completedCallback;
            }
        }
    }
}
