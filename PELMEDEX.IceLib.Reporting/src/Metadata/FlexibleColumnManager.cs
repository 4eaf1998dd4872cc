/*
 * Adds, lists, looks up, updates and deletes report flexible-column records for one session
 * through stored procedures, and keeps the results in a dictionary cache keyed by column id.
 * GetInstance obtains the manager for a session from a static cache keyed by that session. Each
 * public synchronous method sets the tracing context and calls a private Impl method. Each Async
 * method packs its input into a FlexibleColumnAsyncState and hands the tracker a PerformTask
 * method, which calls the same Impl, and a Completed method, which raises the caller's handler.
 * Every Impl holds _Locker while it configures the shared TransactionClient, runs the procedure
 * and changes the cache, and resets the client's transaction-scope settings before the lock is
 * released.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Connection;
using System.Collections.ObjectModel;

#endregion

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// The constructor is private, so instances come only from GetInstance. All mutable state below
    /// belongs to one instance and is shared by every caller that uses the same session.
    /// </summary>
    internal class FlexibleColumnManager
    {
        //singleton instances of FlexibleColumnManager 
        static readonly ManagedWeakReferenceCache<Session, FlexibleColumnManager> _MetaDataSectionManagerCache = new ManagedWeakReferenceCache<Session, FlexibleColumnManager>(TraceTopics.Reporting);

        /// <summary>
        /// Creates the task ids used for tracing and runs the PerformTask and Completed pairs
        /// passed to it by the Async methods; it is built with the same session as this manager.
        /// </summary>
        readonly AsyncTaskTracker<FlexibleColumnAsyncState> _FlexibleColumnAsyncTaskTracker;
        /// <summary>
        /// The session this manager serves. Its UserId is sent as the last-modified user on add and
        /// update, and its id is attached to every trace scope.
        /// </summary>
        readonly Session _Session;
        /// <summary>
        /// One client shared by every Impl method. Each call changes its scope settings before
        /// executing, so calls must not overlap; _Locker serializes them and the finally blocks
        /// reset the transaction scope afterwards.
        /// </summary>
        readonly TransactionClient _TransactionClient;
        /// <summary>
        /// Cached columns keyed by Id. GetReportFlexibleColumnsImpl clears and rebuilds it, Add
        /// inserts, Update inserts or replaces, and Delete removes. It is only read or written
        /// while _Locker is held.
        /// </summary>
        Dictionary<Guid, ReportFlexibleColumn> _FlexibleColumnCache;
        /// <summary>
        /// Guards both _TransactionClient settings and _FlexibleColumnCache across synchronous
        /// callers and the tracker's tasks.
        /// </summary>
        readonly object _Locker = new object();

        /// <summary>
        /// Builds the per-session state; reached only through the factory passed to the cache in
        /// GetInstance.
        /// </summary>
        private FlexibleColumnManager(Session session)
        {
            try
            {
                // A null session throws here, before any field is set, and the catch below traces
                // and rethrows it.
                Guard.ArgumentNotNull(session, "session");
                _Session = session;

                // Starts empty, so the first read through GetReportFlexibleColumnsImpl always goes
                // to the database.
                _FlexibleColumnCache = new Dictionary<Guid, ReportFlexibleColumn>();
                _FlexibleColumnAsyncTaskTracker = new AsyncTaskTracker<FlexibleColumnAsyncState>(session);

                // A single client is created for the whole lifetime of the manager rather than one
                // per call.
                _TransactionClient = new TransactionClient(_Session);
                // Set once at global scope; the finally blocks in the Impl methods reset only the
                // transaction scope, so this user id stays in effect for every later transaction.
                _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
            }
            catch (Exception error)
            {
                // Construction failures are traced here and rethrown to the caller of GetInstance.
                TraceTopics.Reporting.exception(error);
                throw;
            }
        }

        /// <summary>
        /// Exposes the session this manager was created for.
        /// </summary>
        public Session Session
        {
            get { return _Session; }
        }
        /// <summary>
        /// Returns the manager held for this session in the static cache, passing a factory that
        /// builds a new one with the private constructor.
        /// </summary>
        public static FlexibleColumnManager GetInstance(Session session)
        {
            try
            {
                // Checked before the cache is touched, so a null session never becomes a cache
                // key.
                Guard.ArgumentNotNull(session, "session");
                // The lambda captures the session so that any instance created is bound to the
                // same session used as the key.
                return _MetaDataSectionManagerCache.GetOrCreate(session, () => new FlexibleColumnManager(session));
            }
            catch (Exception error)
            {
                // Errors from the guard or from construction are traced once here and rethrown
                // unchanged.
                TraceTopics.Reporting.exception(error);
                throw;
            }
        }
        
        /// <summary>
        /// Runs the add procedure and, on success, builds the new column from the caller's values
        /// plus the server's modified date, adds it to the cache and returns it. Every failure path
        /// throws; a null result is never returned.
        /// </summary>
        private ReportFlexibleColumn AddReportFlexibleColumnImpl(AddReportFlexibleColumnParameters reportReportFlexibleColumnParameters)
        {
            using (TraceTopics.Reporting.scope())
            {
                // The lock covers the whole try, including the finally that resets the client, so
                // the next caller always finds the transaction-scope settings reset.
                lock (_Locker)
                try
                {
                    //transaction setup 
                    var transactionData = new TransactionData
                                              {
                                                  ProcedureName = ReportingDatabaseConstants.FlexibleColumnTable.AddFlexibleColumnsSproc,
                                                  TransactionName = ReportingDatabaseConstants.FlexibleColumnTable.AddFlexibleColumnsSproc
                                              };

                    // Write transaction: ReadOnly false and no row-set metadata, because only
                    // output parameters are read back.
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;

                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    // The global-scope settings written here are not reset afterwards; for
                    // example, the RowLimit set by a read stays in effect for this call as well.
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    //parameter setup 
                    // @g_id voice.flexible_column.id%TYPE, 
                    var flexibleColumnIdParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportReportFlexibleColumnParameters.Id.ToString() };
                    // Guids are sent as their string form, for example
                    // "00000000-0000-0000-0000-000000000000" layout with hyphens.
                    transactionData.Parameters.Add(flexibleColumnIdParameter);

                    //@g_report_id voice.flexible_column.report_id%TYPE, 
                    var reportIdParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportReportFlexibleColumnParameters.ReportId.ToString() };
                    // The report id is sent the same way as the column id, as a hyphenated Guid
                    // string.
                    transactionData.Parameters.Add(reportIdParameter);

                    //@name voice.flexible_column.name%TYPE, 
                    var flexibleColumnParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportReportFlexibleColumnParameters.Name }; ;
                    // Name is sent as a String even when null; only the three optional text fields
                    // below switch to StringNull.
                    transactionData.Parameters.Add(flexibleColumnParameter);

                    //@name_resource voice.flexible_column.name_resource%TYPE, 
                    var flexibleColumnResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    // A null value is sent as StringNull with no Value set; an empty string is not
                    // null and goes as a String with the value "".
                    if (reportReportFlexibleColumnParameters.NameResource == null)
                    {
                        flexibleColumnResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        flexibleColumnResourceParameter.DataType = ParameterDataType.String;
                        flexibleColumnResourceParameter.Value = reportReportFlexibleColumnParameters.NameResource;
                    }
                    transactionData.Parameters.Add(flexibleColumnResourceParameter);

                    //@description voice.flexible_column.description%TYPE, 
                    var flexibleColumnDescriptionParameter = new TransactionParameter { Type = ParameterType.In };
                    // Same null handling as the name resource: null becomes StringNull, any other
                    // string, empty included, is sent as is.
                    if (reportReportFlexibleColumnParameters.Description == null)
                    {
                        flexibleColumnDescriptionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        flexibleColumnDescriptionParameter.DataType = ParameterDataType.String;
                        flexibleColumnDescriptionParameter.Value = reportReportFlexibleColumnParameters.Description;
                    }
                    transactionData.Parameters.Add(flexibleColumnDescriptionParameter);

                    //@description_resource voice.flexible_column.description_resource%TYPE, 
                    var flexibleColumnDescriptionResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    // Same null handling as above for the description resource.
                    if (reportReportFlexibleColumnParameters.DescriptionResource == null)
                    {
                        flexibleColumnDescriptionResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        flexibleColumnDescriptionResourceParameter.DataType = ParameterDataType.String;
                        flexibleColumnDescriptionResourceParameter.Value = reportReportFlexibleColumnParameters.DescriptionResource;
                    }
                    transactionData.Parameters.Add(flexibleColumnDescriptionResourceParameter);

                    //@g_column_name voice.flexible_column.column_name%TYPE, 
                    var columnNameParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportReportFlexibleColumnParameters.ColumnName };
                    // Column name is sent as a plain String with no null check.
                    transactionData.Parameters.Add(columnNameParameter);

                    //@g_last_modified_user voice.flexible_column.last_modified_user%TYPE, 
                    var modifiedUserParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = _Session.UserId };
                    // The modified user is taken from the session, not from the parameters object.
                    transactionData.Parameters.Add(modifiedUserParameter);

                    //@g_last_modified_dt voice.flexible_column.last_modified_dt%TYPE, 
                    var modifiedDateParameter = new TransactionParameter { Type = ParameterType.Out, DataType = ParameterDataType.DateTime };
                    // Output parameter that receives the server's modification date; it is the
                    // ninth parameter added, so it sits at index 8.
                    transactionData.Parameters.Add(modifiedDateParameter);

                    //@g_created number, 
                    var createdParameter = new TransactionParameter { Type = ParameterType.Out, DataType = ParameterDataType.Integer };
                    // Tenth parameter, an integer output; its value is not read back below.
                    transactionData.Parameters.Add(createdParameter);

                    //transaction call 
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

                    // Execute returning false means the call itself failed; that path skips to the
                    // execution error further down. True only means the call ran, so ReturnCode is
                    // checked next.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        if(transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                            if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                            {
                                // Falls back to the local clock when the date output is empty.
                                // Example: a DBNull cell turns into "" through ToString, the
                                // length is 0, and the column keeps DateTime.Now.
                                var dateTime = DateTime.Now;
                                // Table 0, row 8, column 3 is read as the value of the ninth
                                // parameter added, the modified-date output.
                                if (transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
                                {
                                    // Reads the same cell, table 0, row 8, column 3, and converts
                                    // it to a DateTime through the shared helper.
                                    dateTime = Utilities.ExtractDateTime(transactionData, 0, 8, 3, string.Empty, _TransactionClient, TraceTopics.Reporting);
                                }


                                // Create the flexible column object and add it to the cache.
                                var flexibleColumn = new ReportFlexibleColumn(reportReportFlexibleColumnParameters.Id,
                                                                                   reportReportFlexibleColumnParameters.ReportId,
                                                                                   reportReportFlexibleColumnParameters.Name,
                                                                                   reportReportFlexibleColumnParameters.NameResource,
                                                                                   reportReportFlexibleColumnParameters.Description,
                                                                                   reportReportFlexibleColumnParameters.DescriptionResource,
                                                                                   reportReportFlexibleColumnParameters.ColumnName,
                                                                                   (int)ReportingVersions.ImportedConfigVersionNumber,
                                                                                   _Session.UserId,
                                                                                   dateTime);

                                // Dictionary.Add throws ArgumentException if a column with this Id
                                // is already cached; the catch below traces and rethrows it.
                                _FlexibleColumnCache.Add(flexibleColumn.Id, flexibleColumn);

                                // The returned object is the same instance stored in the cache.
                                return flexibleColumn;
                            }
                        }

                        // Reached when the call ran but ReturnCode was not Success. The code is
                        // put into LastError, while the thrown exception carries the client's
                        // generic data-format message.
                        _TransactionClient.LastError =
                            string.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                                          transactionData.ReturnCode);
                        // The exception text is the client's DataFormatErrorString; the specific
                        // return code is only in LastError and the trace.
                        var resultCodeError = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(resultCodeError,
                                                        "Error executing transaction. Message: {}",
                                                        _TransactionClient.LastError);
                        // Thrown inside the try, so the catch below traces it a second time before
                        // it leaves the method.
                        throw resultCodeError;
                    }

                    // Reached only when Execute returned false; the server's WarningMessage goes
                    // to the trace and to LastError.
                    var error = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(error, "Error executing transaction. Message: {}",
                                                    transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw error;
                }
                catch (Exception error)
                {
                    // Every exception from the body, including the ones built above, is traced
                    // here and rethrown unchanged.
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
                finally
                {
                    //since the transaction client is a singleton in this object,
                    //reset to ensure the properties are proper for the next call.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }
        /// <summary>
        /// Synchronous add: checks the argument, then runs AddReportFlexibleColumnImpl on the
        /// calling thread and returns the new cached column.
        /// </summary>
        public ReportFlexibleColumn AddReportFlexibleColumn(AddReportFlexibleColumnParameters addReportFlexibleColumnParameters)
        {
            // Attaches the session id to traces written during this call; disposed when the using
            // block ends.
            using (ContextAttributeTracer attributeTracer = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked here rather than in the Impl, which does no null check of its own
                    // before reading the parameters.
                    Guard.ArgumentNotNull(addReportFlexibleColumnParameters, "addReportFlexibleColumnParameters");

                    // Blocks until the database call completes; waits on _Locker if another
                    // operation is running.
                    return AddReportFlexibleColumnImpl(addReportFlexibleColumnParameters);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous add: validates the argument on the calling thread, then queues the work
        /// with the tracker; the result or error arrives through completedCallback along with
        /// userState.
        /// </summary>
        public void AddReportFlexibleColumnAsync(AddReportFlexibleColumnParameters addReportFlexibleColumnParameters, EventHandler<AddReportFlexibleColumnCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the tracing scopes so that it can be attached to
            // traces here and again inside PerformTask and Completed.
            var taskId = _FlexibleColumnAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // A null argument throws synchronously to the caller; no task is queued and
                    // the callback is never raised.
                    Guard.ArgumentNotNull(addReportFlexibleColumnParameters, "addReportFlexibleColumnParameters");

                    // Uses the add overload of the state constructor, which fills only the add
                    // parameters and the add callback.
                    var asyncState = new FlexibleColumnAsyncState(addReportFlexibleColumnParameters, taskId, completedCallback, userState);
                    // The tracker is given the state, the work method and the completion method;
                    // the completion method reads what the work method stored in the state.
                    _FlexibleColumnAsyncTaskTracker.PerformTask(asyncState, AddReportFlexibleColumnPerformTask, AddReportFlexibleColumnAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the async add; stores the Impl result in the state for the completion step
        /// to read.
        /// </summary>
        private void AddReportFlexibleColumnPerformTask(FlexibleColumnAsyncState asyncState)
        {
            // Tracing context is set again here because this method runs from the tracker rather
            // than inside the scopes opened by AddReportFlexibleColumnAsync.
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // On failure no result is stored; the exception is rethrown to the tracker
                    // after tracing.
                    asyncState.FlexibleColumnReturn = AddReportFlexibleColumnImpl(asyncState.AddReportFlexibleColumnParameters);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step of the async add: wraps the state's result, Exception, Cancelled flag
        /// and user state into event args for the caller.
        /// </summary>
        private void AddReportFlexibleColumnAsyncCompleted(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // FlexibleColumnReturn is still null when the work step threw, so the args carry a
                // null column together with the exception.
                var eventArgs = new AddReportFlexibleColumnCompletedEventArgs(asyncState.FlexibleColumnReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // A null callback is allowed; the args are built but nothing is raised.
                if (asyncState.AddReportFlexibleColumnCompletedCallback != null)
                    EventHelper.SafeRaise(asyncState.AddReportFlexibleColumnCompletedCallback, this, eventArgs, TraceTopics.Reporting);
            }
        }

        /// <summary>
        /// Returns every column, from the cache or from the database. The cache is used only when
        /// refreshCache is false and it holds at least one entry; otherwise the list procedure runs
        /// and the cache is rebuilt from its second result table.
        /// </summary>
        private ReadOnlyCollection<ReportFlexibleColumn> GetReportFlexibleColumnsImpl(bool refreshCache)
        {
            using (TraceTopics.Reporting.scope())
            {
                // Held for the cache check as well, so a reader never sees the cache while another
                // call is clearing or rebuilding it.
                lock (_Locker)
                try
                {
                    // An empty cache always triggers a database read, even with refreshCache
                    // false. Example: after the last cached column is deleted, the next plain read
                    // queries the database again.
                    if (!refreshCache && _FlexibleColumnCache.Any())
                    {
                        // ToList copies the values into a new list, so later cache changes do not
                        // show up in the collection already returned.
                        return new ReadOnlyCollection<ReportFlexibleColumn>(_FlexibleColumnCache.Values.ToList());
                    }

                    // No catch here; exceptions go straight out after the finally resets the
                    // client, and the public callers trace them.
                    var transactionData = new TransactionData
                                              {
                                                  ProcedureName = ReportingDatabaseConstants.FlexibleColumnTable.GetFlexibleColumnsSproc,
                                                  TransactionName = ReportingDatabaseConstants.FlexibleColumnTable.GetFlexibleColumnsSproc
                                              };

                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    // Read-only transaction with row-set metadata, because the rows of the result
                    // table are read by column name below.
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;

                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = true;
                    // Sets the global row limit to 100000; only the transaction scope is reset in
                    // the finally, so this value stays set for later calls on the client.
                    _TransactionClient.TransactionSettingsGlobalScope.RowLimit = 100000;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Only this read sets a transaction-scope timeout; the Reset in the finally
                    // clears it for the next call.
                    _TransactionClient.TransactionSettingsTransactionScope.Timeout = ReportingDatabaseConstants.BaseTable.ReportConfigTranProviderTimeoutSeconds;

                    // Add the release version parameter for tracking purposes.
                    var releaseVersionParameter = new TransactionParameter { Type = ParameterType.In };
                    // Both null and empty release versions are sent as StringNull with no value.
                    if (string.IsNullOrEmpty(Utilities.ReleaseVersion))
                    {
                        releaseVersionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        releaseVersionParameter.DataType = ParameterDataType.String;
                        releaseVersionParameter.Value = Utilities.ReleaseVersion;

                    }
                    // The release version is the only parameter of the list procedure.
                    transactionData.Parameters.Add(releaseVersionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \n{}", transactionData.TransactionName, transactionData);

                    // False means the call failed and control goes to the execution error at the
                    // end.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Sets: ");
                        // At least two result tables are required because the rows are read from
                        // Tables[1]. Example: with one table the test 1 >= 1 holds and the call
                        // throws; with two, 1 >= 2 is false and reading goes on.
                        if (1 >= transactionData.ResultSet.Tables.Count)
                        {
                            // The message reports Count - 1 as the number of result sets. Example:
                            // with one table it reads "index (1) is out of range ... (0)".
                            _TransactionClient.LastError =
                                string.Format("The result set format contained an error. The current result set index ({0}) is out of range for the number of result sets ({1}) contained in transactionData.ResultSet.Tables[].",
                                              1, transactionData.ResultSet.Tables.Count - 1);
                            var errorException = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(errorException, "Error executing transaction. Message: {}",
                                                            _TransactionClient.LastError);
                            throw errorException;
                        }

                        // Cleared only after the format check passes, so a malformed reply leaves
                        // the previous cache untouched.
                        _FlexibleColumnCache.Clear();
                        // Every column of the result table is renamed to lower case before any row
                        // is read, so the by-name lookups in BuildReportFlexibleColumnObject see
                        // lower-case names.
                        for (int col = 0; col < transactionData.ResultSet.Tables[1].Columns.Count; col++)
                        {
                            transactionData.ResultSet.Tables[1].Columns[col].ColumnName = transactionData.ResultSet.Tables[1].Columns[col].ColumnName.ToLowerInvariant();
                        }
                        // Each row becomes one ReportFlexibleColumn; zero rows leaves the cache
                        // empty and returns an empty collection.
                        for (int rowIndex = 0; rowIndex < transactionData.ResultSet.Tables[1].Rows.Count; rowIndex++)
                        {
                            // A row whose fields fail to convert throws out of
                            // BuildReportFlexibleColumnObject and ends the read with the cache
                            // partly rebuilt.
                            var flexibleColumn = BuildReportFlexibleColumnObject(transactionData.ResultSet.Tables[1].Rows[rowIndex]);

                            // Rows sharing an Id do not throw; the later row replaces the earlier
                            // one. Example: two rows with the same Id leave one cache entry
                            // holding the second row.
                            if (_FlexibleColumnCache.ContainsKey(flexibleColumn.Id))
                                _FlexibleColumnCache[flexibleColumn.Id] = flexibleColumn;
                            else
                                _FlexibleColumnCache.Add(flexibleColumn.Id, flexibleColumn);
                        }

                        // Returns a snapshot of the rebuilt cache, in dictionary order.
                        return new ReadOnlyCollection<ReportFlexibleColumn>(_FlexibleColumnCache.Values.ToList());
                    }

                    // Execution failure: the WarningMessage goes to LastError and the trace, and
                    // the exception carries the client's generic execution message.
                    var transactionExecuteError = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(transactionExecuteError, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw transactionExecuteError;
                }
                finally
                {
                    //since the transaction client is a singleton in this object,
                    //reset to ensure the properties are proper for the next call.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Same as GetReportFlexibleColumns(false): served from the cache whenever it is not empty.
        /// </summary>
        public ReadOnlyCollection<ReportFlexibleColumn> GetReportFlexibleColumns()
        {
            return GetReportFlexibleColumns(false);
        }

        /// <summary>
        /// Synchronous list of all columns; pass true to force a database read and rebuild of the
        /// cache.
        /// </summary>
        public ReadOnlyCollection<ReportFlexibleColumn> GetReportFlexibleColumns(bool refreshCache)
        {
            using (ContextAttributeTracer attributeTracer = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Blocks on _Locker and, if needed, on the database call.
                    return GetReportFlexibleColumnsImpl(refreshCache);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async list that uses the cache when it is not empty.
        /// </summary>
        public void GetReportFlexibleColumnsAsync(EventHandler<GetReportFlexibleColumnsCompletedEventArgs> completedCallback, object userState)
        {
            GetReportFlexibleColumnsAsync(false, completedCallback, userState);
        }

        /// <summary>
        /// Async list of all columns; the collection is delivered through completedCallback with
        /// the caller's userState.
        /// </summary>
        public void GetReportFlexibleColumnsAsync(bool refreshCache, EventHandler<GetReportFlexibleColumnsCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _FlexibleColumnAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The bool overload of the state constructor is the one for the list
                    // operation; it stores the refresh flag and the list callback only.
                    var asyncState = new FlexibleColumnAsyncState(refreshCache, taskId, completedCallback, userState);
                    _FlexibleColumnAsyncTaskTracker.PerformTask(asyncState, GetReportFlexibleColumnsAsyncPerformTask, GetReportFlexibleColumnsAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the async list; stores the collection in the state's
        /// FlexibleColumnsCollectionReturn.
        /// </summary>
        private void GetReportFlexibleColumnsAsyncPerformTask(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Uses the refresh flag captured when the task was queued, not any later
                    // value.
                    asyncState.FlexibleColumnsCollectionReturn = GetReportFlexibleColumnsImpl(asyncState.RefreshFlexibleColumnCache);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }


        /// <summary>
        /// Completion step of the async list; the collection is null if the work step threw.
        /// </summary>
        private void GetReportFlexibleColumnsAsyncCompleted(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The collection, exception, cancelled flag and user state all come from the
                // shared state object filled by the tracker and the work step.
                var eventArgs = new GetReportFlexibleColumnsCompletedEventArgs(asyncState.FlexibleColumnsCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                if (asyncState.GetReportFlexibleColumnsCompletedCallback != null)
                    EventHelper.SafeRaise(asyncState.GetReportFlexibleColumnsCompletedCallback, this, eventArgs, TraceTopics.Reporting);
            }
        }

        /// <summary>
        /// Looks up one column by Id from the full list, which comes from the cache or the database
        /// depending on RefreshCache and whether the cache is empty.
        /// </summary>
        public ReportFlexibleColumn GetReportFlexibleColumnById(GetReportFlexibleColumnByIdParameters getReportFlexibleColumnByIdParameters)
        {
            using (ContextAttributeTracer attributeTracer = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(getReportFlexibleColumnByIdParameters, "getReportFlexibleColumnByIdParameters");

                    // The whole list is loaded or taken from the cache first; the filter then runs
                    // outside the lock on the returned snapshot.
                    var flexibleColumns = GetReportFlexibleColumnsImpl(getReportFlexibleColumnByIdParameters.RefreshCache);
                    // FirstOrDefault returns null when no column has the requested Id, rather than
                    // throwing.
                    return flexibleColumns.Where(s => s.Id.Equals(getReportFlexibleColumnByIdParameters.Id)).FirstOrDefault();
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async lookup by Id; the found column, or the error, is delivered through
        /// completedCallback.
        /// </summary>
        public void GetReportFlexibleColumnByIdAsync(GetReportFlexibleColumnByIdParameters getReportFlexibleColumnByIdParameters, EventHandler<GetReportFlexibleColumnByIdCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _FlexibleColumnAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // A null parameters object throws here and no task is queued.
                    Guard.ArgumentNotNull(getReportFlexibleColumnByIdParameters, "getReportFlexibleColumnByIdParameters");

                    // The by-Id parameters overload stores the lookup parameters and the by-Id
                    // callback only.
                    var asyncState = new FlexibleColumnAsyncState(getReportFlexibleColumnByIdParameters, taskId, completedCallback, userState);
                    _FlexibleColumnAsyncTaskTracker.PerformTask(asyncState, GetReportFlexibleColumnByIdAsyncPerformTask, GetReportFlexibleColumnByIdAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the async lookup by Id; stores the match in FlexibleColumnReturn.
        /// </summary>
        private void GetReportFlexibleColumnByIdAsyncPerformTask(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // First throws InvalidOperationException when no column has the Id, unlike the
                    // synchronous lookup, which returns null in that case.
                    asyncState.FlexibleColumnReturn = GetReportFlexibleColumnsImpl(asyncState.GetReportFlexibleColumnByIdParameters.RefreshCache).Where(s => s.Id.Equals(asyncState.GetReportFlexibleColumnByIdParameters.Id)).First();
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step of the async lookup; the column is null when the work step threw.
        /// </summary>
        private void GetReportFlexibleColumnByIdAsyncCompleted(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Built from the same state object whose FlexibleColumnReturn the work step
                // filled.
                var eventArgs = new GetReportFlexibleColumnByIdCompletedEventArgs(asyncState.FlexibleColumnReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                if (asyncState.GetReportFlexibleColumnByIdCompletedCallback != null)
                    EventHelper.SafeRaise(asyncState.GetReportFlexibleColumnByIdCompletedCallback, this, eventArgs, TraceTopics.Reporting);
            }
        }

        /// <summary>
        /// Returns the columns belonging to one report, filtered from the full list; an unknown
        /// report id yields an empty collection, not null.
        /// </summary>
        public ReadOnlyCollection<ReportFlexibleColumn> GetReportFlexibleColumnsByReportId(GetReportFlexibleColumnsByReportIdParameters getReportFlexibleColumnsByReportIdParameters)
        {
            using (ContextAttributeTracer attributeTracer = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(getReportFlexibleColumnsByReportIdParameters, "getReportFlexibleColumnsByReportIdParameters");

                    // RefreshCache decides, together with the cache being empty or not, whether
                    // the database is queried.
                    var flexibleColumns = GetReportFlexibleColumnsImpl(getReportFlexibleColumnsByReportIdParameters.RefreshCache);
                    // The match is on ReportId only, and the filtered list is wrapped in a new
                    // read-only collection.
                    return new ReadOnlyCollection<ReportFlexibleColumn>(flexibleColumns.Where(s => s.ReportId.Equals(getReportFlexibleColumnsByReportIdParameters.ReportId)).ToList());
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async lookup by report id; the filtered collection is delivered through
        /// completedCallback.
        /// </summary>
        public void GetReportFlexibleColumnsByReportIdAsync(GetReportFlexibleColumnsByReportIdParameters getReportFlexibleColumnsByReportIdParameters, EventHandler<GetReportFlexibleColumnsByReportIdCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _FlexibleColumnAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // A null parameters object throws synchronously and no task is started.
                    Guard.ArgumentNotNull(getReportFlexibleColumnsByReportIdParameters, "getReportFlexibleColumnsByReportIdParameters");

                    var asyncState = new FlexibleColumnAsyncState(getReportFlexibleColumnsByReportIdParameters, taskId, completedCallback, userState);
                    _FlexibleColumnAsyncTaskTracker.PerformTask(asyncState, GetReportFlexibleColumnsByReportIdAsyncPerformTask, GetReportFlexibleColumnsByReportIdAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the async lookup by report; it filters the same way as the synchronous
        /// method.
        /// </summary>
        private void GetReportFlexibleColumnsByReportIdAsyncPerformTask(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    var flexibleColumns = GetReportFlexibleColumnsImpl(asyncState.GetReportFlexibleColumnsByReportIdParameters.RefreshCache);
                    // Stored in FlexibleColumnsCollectionReturn, the same field the async list of
                    // all columns uses.
                    asyncState.FlexibleColumnsCollectionReturn = new ReadOnlyCollection<ReportFlexibleColumn>(flexibleColumns.Where(s => s.ReportId.Equals(asyncState.GetReportFlexibleColumnsByReportIdParameters.ReportId)).ToList());
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step of the async lookup by report; the collection is null when the work step
        /// threw.
        /// </summary>
        private void GetReportFlexibleColumnsByReportIdAsyncCompleted(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Raised only when a handler was supplied at queue time.
                var eventArgs = new GetReportFlexibleColumnsByReportIdCompletedEventArgs(asyncState.FlexibleColumnsCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                if (asyncState.GetReportFlexibleColumnsByReportIdCompletedCallback != null)
                    EventHelper.SafeRaise(asyncState.GetReportFlexibleColumnsByReportIdCompletedCallback, this, eventArgs, TraceTopics.Reporting);
            }
        }

        /// <summary>
        /// Runs the update procedure and, when the procedure's return value is 0, stores a column
        /// built from the caller's values and the server date in the cache. A return value of 1 and
        /// any other value each raise their own error, so the method never returns null.
        /// </summary>
        private ReportFlexibleColumn UpdateReportFlexibleColumnImpl(UpdateReportFlexibleColumnParameters reportReportFlexibleColumnParameters)
        {
            using (TraceTopics.Reporting.scope())
            {
                // The lock covers the reset in the finally, so settings are restored before
                // another operation can start.
                lock (_Locker)
                try
                {
                    // The name passed to the guard differs from the parameter's name; only the
                    // check itself matters for behavior.
                    Guard.ArgumentNotNull(reportReportFlexibleColumnParameters, "reportFlexibleColumn");

                    //transaction setup 
                    var transactionData = new TransactionData
                                              {
                                                  ProcedureName = ReportingDatabaseConstants.FlexibleColumnTable.UpdateFlexibleColumnsSproc,
                                                  TransactionName = ReportingDatabaseConstants.FlexibleColumnTable.UpdateFlexibleColumnsSproc
                                              };

                    // Write transaction with no row-set metadata, the same settings as the add.
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;

                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    //parameter setup 
                    // @g_id voice.report_column_metadata.id%TYPE, 
                    var flexibleColumnIdParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportReportFlexibleColumnParameters.Id.ToString() };
                    // First of eleven parameters; their order fixes the row indexes read back
                    // below, 9 for the date and 10 for the return value.
                    transactionData.Parameters.Add(flexibleColumnIdParameter);

                    //@g_report_id voice.flexible_column.report_id%TYPE, 
                    var reportIdParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportReportFlexibleColumnParameters.ReportId.ToString() };
                    transactionData.Parameters.Add(reportIdParameter);

                    //@name voice.flexible_column.name%TYPE, 
                    var flexibleColumnNameParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportReportFlexibleColumnParameters.Name }; ;
                    transactionData.Parameters.Add(flexibleColumnNameParameter);

                    //@name_resource voice.flexible_column.name_resource%TYPE, 
                    var flexibleColumnNameResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    // Null becomes StringNull with no value; an empty string is still sent as a
                    // String.
                    if (reportReportFlexibleColumnParameters.NameResource == null)
                    {
                        flexibleColumnNameResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        flexibleColumnNameResourceParameter.DataType = ParameterDataType.String;
                        flexibleColumnNameResourceParameter.Value = reportReportFlexibleColumnParameters.NameResource;
                    }

                    transactionData.Parameters.Add(flexibleColumnNameResourceParameter);

                    //@description voice.flexible_column.description%TYPE, 
                    var flexibleColumnDescriptionParameter = new TransactionParameter { Type = ParameterType.In };
                    // Same null handling as the name resource.
                    if (reportReportFlexibleColumnParameters.Description == null)
                    {
                        flexibleColumnDescriptionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        flexibleColumnDescriptionParameter.DataType = ParameterDataType.String;
                        flexibleColumnDescriptionParameter.Value = reportReportFlexibleColumnParameters.Description;
                    }
                    transactionData.Parameters.Add(flexibleColumnDescriptionParameter);

                    //@description_resource voice.flexible_column.description_resource%TYPE, 
                    var flexibleColumnDescriptionResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    // Same null handling for the description resource.
                    if (reportReportFlexibleColumnParameters.DescriptionResource == null)
                    {
                        flexibleColumnDescriptionResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        flexibleColumnDescriptionResourceParameter.DataType = ParameterDataType.String;
                        flexibleColumnDescriptionResourceParameter.Value = reportReportFlexibleColumnParameters.DescriptionResource;
                    }
                    transactionData.Parameters.Add(flexibleColumnDescriptionResourceParameter);

                    //@column_name voice.flexible_column.column_name%TYPE, 
                    var columnNameParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportReportFlexibleColumnParameters.ColumnName };
                    transactionData.Parameters.Add(columnNameParameter);

                    //@version voice.flexible_column.version%TYPE, 
                    var versionParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = reportReportFlexibleColumnParameters.Version.ToString() };
                    // The version number is sent as text under the Integer data type.
                    transactionData.Parameters.Add(versionParameter);

                    //@last_modified_user voice.flexible_column.last_modified_user%TYPE, 
                    var modifiedUserParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = _Session.UserId };
                    // The modified user comes from the session, as in the add.
                    transactionData.Parameters.Add(modifiedUserParameter);
                    
                    //@last_modified_dt OUT voice.flexible_column.last_modified_dt%TYPE 
                    var createdParameter = new TransactionParameter { Type = ParameterType.Out, DataType = ParameterDataType.DateTime };
                    // Tenth parameter, index 9: the date output read back from row 9.
                    transactionData.Parameters.Add(createdParameter);
                    
                    //@ RetVal
                    var modifiedDateParameter = new TransactionParameter { Type = ParameterType.Out, DataType = ParameterDataType.Integer };
                    // Eleventh parameter, index 10: the integer return value read back from row 10
                    // and parsed into result.
                    transactionData.Parameters.Add(modifiedDateParameter);

                    //transaction call 
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

                    // Starts at 0 but is overwritten by TryParse, which sets it to 0 on failure.
                    var result = 0;
                    // False means the call failed and control goes to the execution error at the
                    // end.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        // Anything other than Success goes to the generic result-condition error
                        // after this block.
                        if(transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // All three tests must hold to take the success branch. Example: a
                            // cell "0" parses to 0 and succeeds; "1" goes to the deleted error;
                            // "2", or text that does not parse (result 0 but TryParse false), goes
                            // to the out-of-date error.
                            if (transactionData.ResultSet.Tables[0].Rows[10].ItemArray[3] != null
                                && int.TryParse(transactionData.ResultSet.Tables[0].Rows[10].ItemArray[3].ToString(), out result)
                                && result == 0)
                            {
                                // Local clock fallback when the date cell's text is empty, for
                                // example a DBNull cell.
                                var dateTime = DateTime.Now;
                                // Table 0, row 9, column 3 holds the value of the date output
                                // parameter.
                                if (transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0)
                                {
                                    // Converts the same cell, table 0, row 9, column 3, through
                                    // the shared date helper.
                                    dateTime = Utilities.ExtractDateTime(transactionData, 0, 9, 3, string.Empty, _TransactionClient, TraceTopics.Reporting);
                                }


                                // Create the flexible column object and store it in the cache.
                                var flexibleColumn = new ReportFlexibleColumn(reportReportFlexibleColumnParameters.Id,
                                                                              reportReportFlexibleColumnParameters.ReportId,
                                                                              reportReportFlexibleColumnParameters.Name,
                                                                              reportReportFlexibleColumnParameters.NameResource,
                                                                              reportReportFlexibleColumnParameters.Description,
                                                                              reportReportFlexibleColumnParameters.DescriptionResource,
                                                                              reportReportFlexibleColumnParameters.ColumnName,
                                                                              reportReportFlexibleColumnParameters.Version,
                                                                              _Session.UserId,
                                                                              dateTime);

                                // The indexer inserts when the Id is not cached and replaces
                                // otherwise, so an update never throws on a missing or present
                                // key.
                                _FlexibleColumnCache[flexibleColumn.Id] = flexibleColumn;

                                // The returned object is the instance just stored in the cache.
                                return flexibleColumn;
                            }
                            // A return value of 1 gets its own message naming the item as deleted.
                            if (result == 1)
                            {
                                _TransactionClient.LastError =
                                string.Format(
                                    "The result Condition indicated an error.  Error Details: Item Deleted. Result Condition: {0}",
                                    result);
                                var resultCodeError = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(resultCodeError,
                                                                "Error executing transaction. Message: {}",
                                                                _TransactionClient.LastError);
                                throw resultCodeError;
                            }

                            // Any other value, including text that failed to parse, gets the
                            // out-of-date message.
                            _TransactionClient.LastError =
                                string.Format(
                                    "The result Condition indicated an error.  Error Details: Item out of date. Result Condition: {0}",
                                    result);
                            var resultOutOfDateCodeError = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(resultOutOfDateCodeError,
                                                            "Error executing transaction. Message: {}",
                                                            _TransactionClient.LastError);
                            throw resultOutOfDateCodeError;
                        }
                        // Reached when ReturnCode was not Success; the code itself goes into
                        // LastError.
                        _TransactionClient.LastError =
                            string.Format(
                                "The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                                transactionData.ReturnCode);
                        var resultCodeErrordb = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(resultCodeErrordb,
                                                        "Error executing transaction. Message: {}",
                                                        _TransactionClient.LastError);
                        throw resultCodeErrordb;
                    }

                    // Execute returned false; the server's WarningMessage goes into LastError.
                    var error = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(error, "Error executing transaction. Message: {}",
                                                    transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw error;
                }
                finally
                {
                    //since the transaction client is a singleton in this object,
                    //reset to ensure the properties are proper for the next call.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Synchronous update: checks the argument and runs UpdateReportFlexibleColumnImpl on the
        /// calling thread.
        /// </summary>
        public ReportFlexibleColumn UpdateReportFlexibleColumn( UpdateReportFlexibleColumnParameters updateReportFlexibleColumnParameters)
        {
            using (ContextAttributeTracer attributeTracer = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(updateReportFlexibleColumnParameters, "updateReportFlexibleColumnParameters");

                    // Returns the column now in the cache, or throws for a deleted, out-of-date or
                    // failed update.
                    return UpdateReportFlexibleColumnImpl(updateReportFlexibleColumnParameters);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async update; the updated column or the error reaches the caller through
        /// completedCallback.
        /// </summary>
        public void UpdateReportFlexibleColumnAsync(UpdateReportFlexibleColumnParameters updateReportFlexibleColumnParameters, EventHandler<UpdateReportFlexibleColumnCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _FlexibleColumnAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // A null argument throws before any task is queued.
                    Guard.ArgumentNotNull(updateReportFlexibleColumnParameters, "updateReportFlexibleColumnParameters");

                    // The update overload of the state constructor stores only the update
                    // parameters and callback.
                    var asyncState = new FlexibleColumnAsyncState(updateReportFlexibleColumnParameters, taskId, completedCallback, userState);
                    _FlexibleColumnAsyncTaskTracker.PerformTask(asyncState, UpdateReportFlexibleColumnAsyncPerformTask, UpdateReportFlexibleColumnAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the async update; stores the result in FlexibleColumnReturn.
        /// </summary>
        private void UpdateReportFlexibleColumnAsyncPerformTask(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Deleted and out-of-date results throw here and are rethrown to the tracker
                    // after tracing.
                    asyncState.FlexibleColumnReturn = UpdateReportFlexibleColumnImpl(asyncState.UpdateReportFlexibleColumnParameters);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step of the async update; the column is null when the work step threw.
        /// </summary>
        private void UpdateReportFlexibleColumnAsyncCompleted(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Event args wrap the state's result, Exception, Cancelled flag and user state.
                var eventArgs = new UpdateReportFlexibleColumnCompletedEventArgs(asyncState.FlexibleColumnReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                if (asyncState.UpdateReportFlexibleColumnCompletedCallback != null)
                    EventHelper.SafeRaise(asyncState.UpdateReportFlexibleColumnCompletedCallback, this, eventArgs, TraceTopics.Reporting);
            }
        }

        /// <summary>
        /// Runs the delete procedure and removes the Id from the cache on success. It returns true
        /// on success and throws on every other path, so false is never returned.
        /// </summary>
        private bool DeleteReportFlexibleColumnImpl(Guid reportFlexibleColumnId)
        {
            using (TraceTopics.Reporting.scope())
            {
                // Same locking and reset pattern as the other Impl methods.
                lock (_Locker)
                try
                {
                    //transaction setup
                    var transactionData = new TransactionData
                                              {
                                                  ProcedureName = ReportingDatabaseConstants.FlexibleColumnTable.DeleteFlexibleColumnsSproc,
                                                  TransactionName = ReportingDatabaseConstants.FlexibleColumnTable.DeleteFlexibleColumnsSproc
                                              };

                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;

                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    //parameter setup
                    // @g_id voice.flexible_column.id%TYPE, 
                    var flexibleColumnParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportFlexibleColumnId.ToString() };

                    // Only the Id is sent as input; it goes as its string form.
                    transactionData.Parameters.Add(flexibleColumnParameter);

                    //@ RetVal
                    var retValParameter = new TransactionParameter { Type = ParameterType.Out, DataType = ParameterDataType.Integer };
                    // Integer output parameter; its value is not read back, only ReturnCode is
                    // checked.
                    transactionData.Parameters.Add(retValParameter);

                    //transaction call 
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

                    // False means the call failed and control goes to the execution error at the
                    // end.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        // Success is judged by ReturnCode alone.
                        if(transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // Remove does nothing when the Id is not cached, so deleting an
                            // uncached column still succeeds.
                            _FlexibleColumnCache.Remove(reportFlexibleColumnId);
                            return true;
                        }

                        // Non-success return code: the code goes into LastError and the client's
                        // data-format message is thrown.
                        _TransactionClient.LastError =
                            string.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                                          transactionData.ReturnCode);
                        var resultCodeError = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(resultCodeError,
                                                        "Error executing transaction. Message: {}",
                                                        _TransactionClient.LastError);
                        throw resultCodeError;
                    }

                    // Execution failure: the WarningMessage goes into LastError and the trace.
                    var error = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(error, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw error;
                }
                finally
                {
                    //since the transaction client is a singleton in this object,
                    //reset to ensure the properties are proper for the next call.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Synchronous delete by Id; returns true or throws, as DeleteReportFlexibleColumnImpl
        /// does.
        /// </summary>
        public bool DeleteReportFlexibleColumn(Guid flexibleColumnId) 
        {
            using (ContextAttributeTracer attributeTracer = TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(flexibleColumnId, "flexibleColumnId");

                    // Waits on _Locker if another operation is running on this manager.
                    return DeleteReportFlexibleColumnImpl(flexibleColumnId);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async delete; the outcome is delivered as a bool through completedCallback.
        /// </summary>
        public void DeleteReportFlexibleColumnAsync(Guid flexibleColumnId, EventHandler<DeleteReportFlexibleColumnCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _FlexibleColumnAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(flexibleColumnId, "flexibleColumnId");

                    // The Guid overload of the state constructor is the one for delete; it stores
                    // the Id and the delete callback only.
                    var asyncState = new FlexibleColumnAsyncState(flexibleColumnId, taskId, completedCallback, userState);
                    _FlexibleColumnAsyncTaskTracker.PerformTask(asyncState, DeleteReportFlexibleColumnAsyncPerformTask, DeleteReportFlexibleColumnAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the async delete; stores the Impl result in FlexibleColumnDeleteCompleted.
        /// </summary>
        private void DeleteReportFlexibleColumnAsyncPerformTask(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // When the Impl throws, the flag keeps its default of false.
                    asyncState.FlexibleColumnDeleteCompleted = DeleteReportFlexibleColumnImpl(asyncState.DeleteFlexibleColumnId);
                }
                catch (Exception error)
                {
                    TraceTopics.Reporting.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step of the async delete; the flag is false when the work step threw.
        /// </summary>
        private void DeleteReportFlexibleColumnAsyncCompleted(FlexibleColumnAsyncState asyncState)
        {
            using (ContextAttributeTracer attributeTracer1 = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer attributeTracer2 = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The delete flag, exception, cancelled flag and user state all come from the
                // state object.
                var eventArgs = new DeleteReportFlexibleColumnCompletedEventArgs(asyncState.FlexibleColumnDeleteCompleted, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                if (asyncState.DeleteReportFlexibleColumnCompletedCallback != null)
                    EventHelper.SafeRaise(asyncState.DeleteReportFlexibleColumnCompletedCallback, this, eventArgs, TraceTopics.Reporting);
            }
        }

        /// <summary>
        /// Turns one row of the list result into a ReportFlexibleColumn, reading each field by its
        /// name constant and converting it with the matching Utilities helper. The argument order
        /// matches the constructor calls in Add and Update.
        /// </summary>
        private static ReportFlexibleColumn BuildReportFlexibleColumnObject(DataRow dataRow)
        {
            try
            {
                // A null row throws here and is traced and rethrown by the catch below.
                Guard.ArgumentNotNull(dataRow, "dataRow");

                // Create report column object.
                return new ReportFlexibleColumn(Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.IdField]),
                                                Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.ReportIdField]),
                                                Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.NameField]),
                                                Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.NameResourceField]),
                                                Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.DescriptionField]),
                                                Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.DescriptionResourceField]),
                                                Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.ColumnNameField]),
                                                Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.VersionField]),
                                                Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.LastModifiedUserField]),
                                                Utilities.DataRowValueToDateTime(dataRow[ReportingDatabaseConstants.FlexibleColumnTable.LastModifiedDateField]));
            }
            catch (Exception error)
            {
                TraceTopics.Reporting.exception(error);
                throw;
            }
        }

        /// <summary>
        /// One state class serves all six async operations. Each constructor fills only the input
        /// and callback fields of its own operation, and the other fields keep their defaults:
        /// null, false or Guid.Empty.
        /// </summary>
        private class FlexibleColumnAsyncState : AsyncTaskState
        {
            /// <summary>
            /// Exactly one of these six callback fields is set per instance, chosen by the
            /// constructor overload used.
            /// </summary>
            public readonly EventHandler<AddReportFlexibleColumnCompletedEventArgs> AddReportFlexibleColumnCompletedCallback;
            public readonly EventHandler<GetReportFlexibleColumnsByReportIdCompletedEventArgs> GetReportFlexibleColumnsByReportIdCompletedCallback;
            public readonly EventHandler<GetReportFlexibleColumnsCompletedEventArgs> GetReportFlexibleColumnsCompletedCallback;
            public readonly EventHandler<GetReportFlexibleColumnByIdCompletedEventArgs> GetReportFlexibleColumnByIdCompletedCallback;
            public readonly EventHandler<UpdateReportFlexibleColumnCompletedEventArgs> UpdateReportFlexibleColumnCompletedCallback;
            public readonly EventHandler<DeleteReportFlexibleColumnCompletedEventArgs> DeleteReportFlexibleColumnCompletedCallback;
            /// <summary>
            /// Input for delete only; Guid.Empty for every other operation.
            /// </summary>
            public readonly Guid DeleteFlexibleColumnId;
            /// <summary>
            /// Input for the async list of all columns only; false otherwise.
            /// </summary>
            public readonly bool RefreshFlexibleColumnCache;
            public readonly AddReportFlexibleColumnParameters AddReportFlexibleColumnParameters;
            public readonly UpdateReportFlexibleColumnParameters UpdateReportFlexibleColumnParameters;
            public readonly GetReportFlexibleColumnByIdParameters GetReportFlexibleColumnByIdParameters;
            public readonly GetReportFlexibleColumnsByReportIdParameters GetReportFlexibleColumnsByReportIdParameters;
            /// <summary>
            /// Written by the work steps of the list and by-report operations and read by their
            /// completion steps.
            /// </summary>
            public ReadOnlyCollection<ReportFlexibleColumn> FlexibleColumnsCollectionReturn;
            /// <summary>
            /// Written by the work steps of add, update and lookup by Id.
            /// </summary>
            public ReportFlexibleColumn FlexibleColumnReturn;
            /// <summary>
            /// Written only by the delete work step; stays false if it threw.
            /// </summary>
            public bool FlexibleColumnDeleteCompleted;

            /// <summary>
            /// List overload, chosen by the bool first argument.
            /// </summary>
            public FlexibleColumnAsyncState(bool refreshCache, long taskId, EventHandler<GetReportFlexibleColumnsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportFlexibleColumnsCompletedCallback = completedCallback;
                RefreshFlexibleColumnCache = refreshCache;
            }

            /// <summary>
            /// Lookup-by-Id overload; stores the lookup parameters and the by-Id callback.
            /// </summary>
            public FlexibleColumnAsyncState(GetReportFlexibleColumnByIdParameters getReportFlexibleColumnByIdParameters, long taskId, EventHandler<GetReportFlexibleColumnByIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportFlexibleColumnByIdCompletedCallback = completedCallback;
                GetReportFlexibleColumnByIdParameters = getReportFlexibleColumnByIdParameters;
            }

            /// <summary>
            /// By-report overload; stores the report filter parameters and the by-report callback.
            /// </summary>
            public FlexibleColumnAsyncState(GetReportFlexibleColumnsByReportIdParameters getReportFlexibleColumnsByReportIdParameters, long taskId, EventHandler<GetReportFlexibleColumnsByReportIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportFlexibleColumnsByReportIdParameters = getReportFlexibleColumnsByReportIdParameters;
                GetReportFlexibleColumnsByReportIdCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Add overload; stores the add parameters and the add callback.
            /// </summary>
            public FlexibleColumnAsyncState(AddReportFlexibleColumnParameters addReportFlexibleColumnParameters, long taskId, EventHandler<AddReportFlexibleColumnCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                AddReportFlexibleColumnParameters = addReportFlexibleColumnParameters;
                AddReportFlexibleColumnCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Update overload; stores the update parameters and the update callback.
            /// </summary>
            public FlexibleColumnAsyncState(UpdateReportFlexibleColumnParameters updateReportFlexibleColumnParameters, long taskId, EventHandler<UpdateReportFlexibleColumnCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                UpdateReportFlexibleColumnParameters = updateReportFlexibleColumnParameters;
                UpdateReportFlexibleColumnCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Delete overload, chosen by the Guid first argument.
            /// </summary>
            public FlexibleColumnAsyncState(Guid flexibleColumnId, long taskId, EventHandler<DeleteReportFlexibleColumnCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                DeleteFlexibleColumnId = flexibleColumnId;
                DeleteReportFlexibleColumnCompletedCallback = completedCallback;
            }
        }
    }
}
