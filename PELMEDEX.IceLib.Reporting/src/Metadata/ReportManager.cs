using System;
namespace PELMEDEX.IceLib.Reporting.Metadata
{
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Data.TransactionBuilder;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// This class allows the caller to perform operations addressed to reports.
    /// </summary>
    internal class ReportManager
    {
        #region Class Members

        /// <summary>
        /// Cache of report manager instances per session.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, ReportManager> _MetaDataSectionManagerCache = new ManagedWeakReferenceCache<Session, ReportManager>(TraceTopics.Reporting);

        /// <summary>
        /// Dictionary used to cache ReportMasters locally.
        /// </summary>
        private readonly Dictionary<Guid, ReportMaster> _ReportCache;

        /// <summary>
        /// True once the cache has been filled from the server.
        /// </summary>
        private bool _ReportCacheLoaded;

        /// <summary>
        /// The asynchronous task tracker.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Code speed is more important than the metric.")]
        private readonly AsyncTaskTracker<ReportAsyncState> _ReportAsyncTaskTracker;

        /// <summary>
        /// SectionManger.
        /// </summary>
        private readonly SectionManager _SectionManager;

        /// <summary>
        /// Session that this onject belongs too.
        /// </summary>
        private readonly Session _Session;

        /// <summary>
        /// Internal Properties Transaction client.
        /// </summary>
        private readonly TransactionClient _TransactionClient;

        /// <summary>
        /// Internal CustomDataManager Instance
        /// </summary>
        private readonly CustomDataManager _CustomDataManager;

        /// <summary>
        /// Internal FlexibleColumnManager Instance
        /// </summary>
        private readonly FlexibleColumnManager _FlexibleColumnManager;

        /// <summary>
        /// Internal ParameterManager Instance
        /// </summary>
        private readonly ParameterManager _ParameterManager;

        /// <summary>
        /// Internal TableManager Instance
        /// </summary>
        private readonly TableManager _TableManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportManager"/> class. 
        /// This constructor is private to enforce singleton pattern.
        /// Use the public static GetInstance function to create a report manager object.
        /// </summary>
        /// <param name="session">The session object that contains information about this connection to the server.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Code speed is more important than the metric.")]
        private ReportManager(Session session)
        {
            // The constructor body is wrapped in try so that any failure while building the
            // manager, such as a child manager's GetInstance throwing, is written to the Reporting
            // trace before it reaches GetInstance. GetInstance then traces it again in its own
            // catch and rethrows it.
            try
            {
                // The session is checked before any field is assigned, because every later step in
                // this constructor is built from it: the task tracker, the transaction client, the
                // client's user id and the five child managers.
                Guard.ArgumentNotNull(session, "session");
                // Held for the manager's lifetime. Every public method reads it for the trace
                // context, and the add, update and last-run paths send its UserId as the modifying
                // user.
                _Session = session;

                // The cache starts empty and _ReportCacheLoaded starts false, so the first listing
                // or lookup always goes to the server, whatever refreshCache flag the caller
                // passes.
                _ReportCache = new Dictionary<Guid, ReportMaster>();
                // Every Async method takes its task id from this tracker and hands it the pair of
                // work and completion methods for that operation.
                _ReportAsyncTaskTracker = new AsyncTaskTracker<ReportAsyncState>(session);
                // One client serves every stored procedure call this manager makes, including the
                // nested calls inside delete, copy and last-run. Its settings are therefore shared
                // state, and each caller sets the scopes it needs just before Execute.
                _TransactionClient = new TransactionClient(_Session);
                // The user id is set once on the global scope. The per-call Reset in every method
                // clears only the transaction scope, so the user id survives between calls.
                _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;

                // The five child managers are obtained per session through their own GetInstance,
                // as this class is. PopulateLists reads their caches, and PrePopulateLists asks
                // four of them to reload.
                _CustomDataManager = CustomDataManager.GetInstance(session);
                _FlexibleColumnManager = FlexibleColumnManager.GetInstance(session);
                _SectionManager = SectionManager.GetInstance(session);
                _ParameterManager = ParameterManager.GetInstance(session);
                // The table manager is read by PopulateLists and written to by the copy, but
                // PrePopulateLists never asks it to refresh.
                _TableManager = TableManager.GetInstance(session);

            }
            catch (Exception e)
            {
                // A bare throw rethrows the same exception with its original stack trace after it
                // has been traced.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the session object being used for this connection.
        /// </summary>
        /// <value>The session object being used for connection.</value>
        public Session Session
        {
            // CopyReportMasterImpl and MoveReportMasterImpl use this property to reach the
            // CategoryManager of the same session when they check the target category.
            get { return _Session; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns an instance of ReportManager for the session.
        /// </summary>
        /// <param name="session">The session object that contains information about this connection to the server.</param>
        /// <returns>The report manager object for the given session.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public static ReportManager GetInstance(Session session)
        {
            // The constructor is private, so this method is the only way to obtain a manager.
            // Failures from the check, the cache lookup or the constructor all pass through the
            // catch below.
            try
            {
                // The session is checked before it is used as the cache key and before the
                // constructor can run.
                Guard.ArgumentNotNull(session, "session");

                // There is one ReportManager per session, held through a weak-reference cache.
                // Repeated calls with the same session return the same instance and the same
                // _ReportCache.
                return _MetaDataSectionManagerCache.GetOrCreate(session, () => new ReportManager(session));
            }
            catch (Exception e)
            {
                // A constructor failure has already been traced once inside the constructor, so it
                // appears twice in the trace before it reaches the caller.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the report masters based on the report release status.
        /// </summary>
        /// <param name="refreshCache">Specifies whether or not to refresh the cache.</param>
        /// <returns>The list of report masters.</returns>
        /// <remarts>
        /// This is a private method that actually gets the report masters based on the report release status.
        /// </remarts>
        private ReadOnlyCollection<ReportMaster> GetReportMastersImpl(bool refreshCache)
        {
            // Every listing, every lookup by id, category or friendly key, and the delete path
            // pass through this method. It either answers from _ReportCache or replaces the whole
            // cache with a fresh server read, so a lookup filters the complete released list
            // rather than asking the server for one report.
            using (TraceTopics.Reporting.scope())
            {
                // There is no catch here. Exceptions go straight to the caller, and the finally
                // block below still resets the transaction scope.
                try
                {
                    // The cache is served only when the caller did not ask for a refresh and it
                    // has been filled from the server and holds at least one report. An empty
                    // cache, or one that holds only reports added or updated before it was ever
                    // filled, always goes to the server, even with refreshCache false.
                    if (!refreshCache && _ReportCacheLoaded && _ReportCache.Any())
                    {
                        //revert to using linq to sort
                        return new ReadOnlyCollection<ReportMaster>(_ReportCache.Values.OrderBy(r => r.Sequence).ToList());
                    }

                    // The released-reports procedure name serves both as the procedure to run and
                    // as the transaction name that the trace line prints.
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.ReportTable.GetReleasedReportsSproc,
                        TransactionName = ReportingDatabaseConstants.ReportTable.GetReleasedReportsSproc
                    };

                    // These transaction-scope values apply to this call only. The finally block
                    // clears them, and the next method sets its own.
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    // Row-set metadata is requested in both scopes for the listing. The add,
                    // update, delete and last-run paths switch it off in both scopes before they
                    // run, and this method switches it back on each time.
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = true;
                    // At most 100000 rows are requested for the listing.
                    _TransactionClient.TransactionSettingsGlobalScope.RowLimit = 100000;
                    // The connection information in the global scope is set again on every call,
                    // not once in the constructor, so each call uses whatever
                    // ReportingDatabaseConstants.DataSource holds at that moment.
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Fill out data here
                    var releaseVersionParameter = new TransactionParameter { Type = ParameterType.In };
                    // A null or empty release version is sent as SQL NULL rather than as an empty
                    // string.
                    if (String.IsNullOrEmpty(Utilities.ReleaseVersion))
                    {
                        releaseVersionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        releaseVersionParameter.DataType = ParameterDataType.String;
                        // The release version is read at call time. A loaded cache is served
                        // without a server call, so a change to Utilities.ReleaseVersion takes
                        // effect only on the next refresh or when the cache is empty.
                        releaseVersionParameter.Value = Utilities.ReleaseVersion;
                    }
                    // The release version is the only parameter the listing procedure receives.
                    transactionData.Parameters.Add(releaseVersionParameter);

                    // The whole transactionData, parameters included, is written at verbose level
                    // before execution, so what was sent can be compared with what the procedure
                    // expects.
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \n{}", transactionData.TransactionName, transactionData);

                    // Execute the transaction
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Sets: ");

                        // Make sure there are items in the returned array (index starts at 0)
                        const int ReportListingResultSetIndex = 1;
                        // The report rows are expected in the second result table, index 1. Fewer
                        // than two tables is treated as a format error and raised as an
                        // IceLibException.
                        if (ReportListingResultSetIndex >= transactionData.ResultSet.Tables.Count)
                        {
                            // LastError gets the detailed text. For example, when the procedure
                            // returns a single table, Count is 1, and the message reports index 1
                            // against a highest available index of 0.
                            _TransactionClient.LastError = String.Format("The result set format contained an error. The current result set index ({0}) is out of range for the number of result sets ({1}) contained in transactionData.ResultSet.Tables[].", ReportListingResultSetIndex, (transactionData.ResultSet.Tables.Count - 1));
                            // The exception carries only the client's general data-format text.
                            // The detail is in LastError, which the next trace line prints.
                            var ex = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(ex, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                            // The throw comes before the cache is touched, so a malformed result
                            // leaves the previous cache contents and the loaded flag as they were.
                            throw ex;
                        }

                        // Get the report table
                        DataTable reportTable = transactionData.ResultSet.Tables[ReportListingResultSetIndex];

                        // Go through each column in the table and make the name lowercase, then build the objects
                        lock (_ReportCache)
                        {
                            // The cache is cleared and the flag lowered first. If
                            // BuildReportObject then throws part way through the rows, the flag
                            // stays false, and the next call with refreshCache false goes back to
                            // the server instead of serving the partial cache.
                            _ReportCache.Clear();
                            _ReportCacheLoaded = false;
                            // Column names are lowered before any row is read, so the field
                            // constants used in BuildReportObject are matched against lowercase
                            // names.
                            for (int nIndex = 0; nIndex < reportTable.Columns.Count; nIndex++)
                            {
                                // ToLowerInvariant lowers names the same way on any machine
                                // locale, so a column named "Id" becomes "id". The rename changes
                                // the DataTable held in transactionData itself.
                                reportTable.Columns[nIndex].ColumnName = reportTable.Columns[nIndex].ColumnName.ToLowerInvariant();
                            }
                            // Rows are converted in the order the server returned them. The order
                            // of the returned collection is set later by Sequence, not by this
                            // loop.
                            for (int nIndex = 0; nIndex < reportTable.Rows.Count; nIndex++)
                            {
                                // A row that cannot be converted throws out of the loop and out of
                                // this method. Rows already added stay in the cache while the
                                // loaded flag stays false.
                                var report = BuildReportObject(reportTable.Rows[nIndex]);
                                // If the server returns the same id twice, the later row replaces
                                // the earlier one, and the cache ends with one entry per id.
                                if (_ReportCache.ContainsKey(report.Id))
                                {
                                    _ReportCache[report.Id] = report;
                                }
                                else
                                {
                                    _ReportCache.Add(report.Id, report);
                                }
                            }
                            // The flag is set only after every row has been added, while the lock
                            // is still held.
                            _ReportCacheLoaded = true;
                        }
                        // The result is ordered by Sequence. An empty listing gives an empty
                        // collection, not null.
                        return _ReportCache.Values.Any()
                                ? new ReadOnlyCollection<ReportMaster>(_ReportCache.Values.OrderBy(r => r.Sequence).ToList())
                                : new ReadOnlyCollection<ReportMaster>(new List<ReportMaster>());
                    }

                    // Reached when Execute returns false. The trace line prints the warning
                    // message, and only then is it copied into LastError. The exception itself
                    // carries the client's general execution-error text.
                    var e = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(e, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw e;
                }
                finally
                {
                    // Only the transaction-scope settings are reset, in finally, so a failed call
                    // does not leave its provider or read-only flag on the shared client.
                    // Global-scope settings are left in place, and every method sets the ones it
                    // needs before executing.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Retrieves the report masters of the system.
        /// </summary>
        /// <returns>A read only collection of report masters.</returns>
        public ReadOnlyCollection<ReportMaster> GetReportMasters()
        {
            // The parameterless form passes false. It answers from the cache once the cache is
            // loaded, and it leaves the child managers' caches as they are, because
            // PrePopulateLists returns at once for false.
            return GetReportMasters(false);
        }

        /// <summary>
        /// Gets all instances of report masters.
        /// </summary>
        /// <param name="refreshCache">Whether to refresh the report masters.</param>
        /// <returns>The report masters.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReadOnlyCollection<ReportMaster> GetReportMasters(bool refreshCache)
        {
            // The session id is attached to the trace context for the whole call, so the trace
            // lines from the listing and from every child manager call below carry it.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The steps run in a fixed order: fetch the reports, reload the child managers
                    // only when refreshCache is true, then attach lists to each report. With
                    // refreshCache true, the report cache is rebuilt first, then custom data,
                    // flexible columns, parameters and sections are reloaded, and finally each
                    // returned report gets its five lists.
                    var returnValue = GetReportMastersImpl(refreshCache);
                    // This must run before PopulateLists, because PopulateLists reads the child
                    // managers' caches without asking them to reload.
                    PrePopulateLists(refreshCache);
                    foreach (var report in returnValue)
                    {
                        // PopulateLists makes five manager calls per report, so a listing of 20
                        // reports makes 100 calls, each answered from a manager's cache.
                        PopulateLists(report);
                    }
                    // An empty listing returns an empty collection here, and the loop above does
                    // nothing.
                    return returnValue;
                }
                catch (Exception e)
                {
                    // Exceptions from the listing, the reloads and the list population are all
                    // traced here and then rethrown unchanged.
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously gets all instances of report masters.
        /// </summary>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void GetReportMastersAsync(EventHandler<GetReportMastersCompletedEventArgs> completedCallback, object userState)
        {
            // Passes refreshCache false, so the task answers from the cache once it is loaded.
            GetReportMastersAsync(false, completedCallback, userState);
        }

        /// <summary>
        /// Asynchronously gets all instances of report masters.
        /// </summary>
        /// <param name="refreshCache">Refresh cache.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void GetReportMastersAsync(bool refreshCache, EventHandler<GetReportMastersCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is taken before the trace contexts are opened, so every trace line of
            // this call carries it. The work and completion methods reopen the same id from
            // asyncState.TaskId.
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The state carries the refresh flag, the callback and the user state. The
                    // fields for other operations keep their defaults.
                    var asyncState = new ReportAsyncState(refreshCache, taskId, completedCallback, userState);
                    // The tracker gets the work method, which stores the populated collection in
                    // ReportsCollectionReturn, and the completion method, which reads that field
                    // and raises the callback.
                    _ReportAsyncTaskTracker.PerformTask(asyncState, GetReportMastersAsyncPerformTask, GetReportMastersAsyncCompleted);
                }
                catch (Exception e)
                {
                    // Only failures while building the state or handing it to the tracker reach
                    // this catch and are thrown from this call. The work method traces and
                    // rethrows its own exceptions.
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for bulk retrieval of report masters async.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void GetReportMastersAsyncPerformTask(ReportAsyncState asyncState)
        {
            // The work method opens its own session and task trace contexts from the state, so its
            // trace lines carry the same task id as the call that queued it.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // These are the same three steps as in the synchronous GetReportMasters:
                    // fetch, optional reload of the child managers, then list population for each
                    // report.
                    var returnValue = GetReportMastersImpl(asyncState.RefreshReportCache);
                    PrePopulateLists(asyncState.RefreshReportCache);
                    foreach (var routeMaster in returnValue)
                    {
                        PopulateLists(routeMaster);
                    }
                    // The field is set only after all steps succeed. If any step throws, it stays
                    // null, and the completion method checks for that before it touches the child
                    // managers.
                    asyncState.ReportsCollectionReturn = returnValue;
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for bulk retrieval of report masters async.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void GetReportMastersAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The lists are populated again on completion, after the background step, so the
                // reports handed to the callback carry their child lists as the managers hold them
                // at that point.
                var returnValue = asyncState.ReportsCollectionReturn;
                // In the shallow variant, this completion step still fills the child lists, so the
                // asynchronous shallow call returns populated reports. A background step that
                // failed or was cancelled left no reports, and the callback gets its error.
                if (returnValue != null)
                {
                    // With RefreshReportCache true, the child managers are reloaded here a second
                    // time, after the work method already reloaded them, and each report's lists
                    // are set again from the reloaded caches.
                    PrePopulateLists(asyncState.RefreshReportCache);
                    foreach (var reportMaster in returnValue)
                    {
                        PopulateLists(reportMaster);
                    }
                }

                // The collection, which is null when the work method did not finish, is passed
                // with the Exception and Cancelled values from the base AsyncTaskState and with
                // the caller's user state.
                var eventArgs = new GetReportMastersCompletedEventArgs(returnValue, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // A null callback is allowed. The work still ran and its changes to the caches
                // remain, but no one is notified.
                if (asyncState.GetReportMastersCompletedCallback != null)
                {
                    // The callback is raised through EventHelper, with this manager as the sender.
                    EventHelper.SafeRaise(asyncState.GetReportMastersCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Gets the report masters shallow.
        /// </summary>
        /// <returns>The report master.</returns>
        public ReadOnlyCollection<ReportMaster> GetReportMastersShallow()
        {
            // Passes false, so the cached listing is used once it is loaded.
            return GetReportMastersShallow(false);
        }

        /// <summary>
        /// Gets all instances of report masters.
        /// </summary>
        /// <param name="refreshCache">Whether to refresh the report masters.</param>
        /// <returns>The report master.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReadOnlyCollection<ReportMaster> GetReportMastersShallow(bool refreshCache)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The shallow form stops after the listing. Neither PrePopulateLists nor
                    // PopulateLists is called, so no child list is set on the returned reports in
                    // this call.
                    return GetReportMastersImpl(refreshCache);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }


        /// <summary>
        /// Asynchronously gets all instances of report masters shallow.
        /// </summary>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void GetReportMastersShallowAsync(EventHandler<GetReportMastersCompletedEventArgs> completedCallback, object userState)
        {
            // Passes false, so the task answers from the cache once it is loaded.
            GetReportMastersShallowAsync(false, completedCallback, userState);
        }

        /// <summary>
        /// Asynchronously gets all instances of report masters shallow.
        /// </summary>
        /// <param name="refreshCache">Refresh cache flag.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void GetReportMastersShallowAsync(bool refreshCache, EventHandler<GetReportMastersCompletedEventArgs> completedCallback, object userState)
        {
            // The id from the tracker ties together the trace lines of this call, its work method
            // and its completion method.
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // This is the same constructor as the full listing uses. The two asynchronous
                    // listings differ only in the work and completion methods passed next.
                    var asyncState = new ReportAsyncState(refreshCache, taskId, completedCallback, userState);
                    // The work method given here only fetches. Child lists are set in the
                    // completion method.
                    _ReportAsyncTaskTracker.PerformTask(asyncState, GetReportMastersShallowAsyncPerformTask, GetReportMastersShallowAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for bulk retrieval of report masters async shallow.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void GetReportMastersShallowAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Unlike the full listing's work method, this one touches no child manager. It
                    // stores the bare collection for the completion method.
                    asyncState.ReportsCollectionReturn = GetReportMastersImpl(asyncState.RefreshReportCache);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for bulk retrieval of report masters shallow async.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void GetReportMastersShallowAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Holds null when the work method did not store a collection.
                var returnValue = asyncState.ReportsCollectionReturn;
                if (returnValue != null)
                {
                    // GetReportMastersShallow skips this step, so the synchronous and asynchronous
                    // shallow calls differ in whether the returned reports have their lists set.
                    PrePopulateLists(asyncState.RefreshReportCache);
                    foreach (var reportMaster in returnValue)
                    {
                        PopulateLists(reportMaster);
                    }
                }

                // This is the same event args type as the full listing, so one handler type serves
                // both.
                var eventArgs = new GetReportMastersCompletedEventArgs(returnValue, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportMastersCompletedCallback != null)
                {
                    // Raised with this manager as the sender, as in the other completions.
                    EventHelper.SafeRaise(asyncState.GetReportMastersCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }


        /// <summary>
        /// Adds a new report master. 
        /// </summary>
        /// <param name="addReportMasterParameters">Parameter for the adding a report master.</param>
        /// <returns>The added report master.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        private ReportMaster AddReportMasterImpl(AddReportMasterParameters addReportMasterParameters)
        {
            // The add sends one positional parameter per column and executes the add procedure. On
            // success it builds the returned ReportMaster from the caller's values plus the
            // sequence and date read back from the result, and adds it to the cache without
            // re-reading the server.
            using (TraceTopics.Reporting.scope())
            {
                // The report name is traced on entry, before any transaction parameter is built.
                TraceTopics.Reporting.verbose("Adding report {}", addReportMasterParameters.Name);
                try
                {

                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.ReportTable.AddReportSproc,
                        TransactionName = ReportingDatabaseConstants.ReportTable.AddReportSproc
                    };

                    // These transaction-scope settings are for this call. The finally block at the
                    // end of this method clears them.
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    // Row-set metadata is off in both scopes for the add. The listing switches it
                    // back on before its own read.
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Fill out data here
                    var idParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = addReportMasterParameters.Id.ToString() };
                    // Parameters are positional. The order of these Add calls must follow the add
                    // procedure's parameter list, and the row indexes read from the first result
                    // table after execution depend on the same order.
                    transactionData.Parameters.Add(idParameter);

                    // Guid and numeric values are sent as their ToString text. The DataType tells
                    // the client how to type each one.
                    var categoryIdParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = addReportMasterParameters.CategoryId.ToString() };
                    transactionData.Parameters.Add(categoryIdParameter);

                    var dsKeyParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = addReportMasterParameters.DSKey.ToString() };
                    transactionData.Parameters.Add(dsKeyParameter);

                    // Name and License are sent as plain String parameters with no switch to
                    // StringNull, unlike the optional text fields that follow.
                    var nameParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = addReportMasterParameters.Name };
                    transactionData.Parameters.Add(nameParameter);

                    var nameResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    // The null test alone picks the type: null is sent as StringNull with no
                    // Value, and any other string, including an empty one, is sent as given. For
                    // example, a NameResource of "" goes as an empty string, while null goes as
                    // NULL.
                    if (addReportMasterParameters.NameResource == null)
                    {
                        nameResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        nameResourceParameter.DataType = ParameterDataType.String;
                        nameResourceParameter.Value = addReportMasterParameters.NameResource;
                    }
                    transactionData.Parameters.Add(nameResourceParameter);

                    // The description, its resource key, the subtitle and its resource key follow
                    // the same null-only rule as NameResource.
                    var descriptionParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.Description == null)
                    {
                        descriptionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        descriptionParameter.DataType = ParameterDataType.String;
                        descriptionParameter.Value = addReportMasterParameters.Description;
                    }
                    transactionData.Parameters.Add(descriptionParameter);

                    var descriptionResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.DescriptionResource == null)
                    {
                        descriptionResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        descriptionResourceParameter.DataType = ParameterDataType.String;
                        descriptionResourceParameter.Value = addReportMasterParameters.DescriptionResource;
                    }
                    transactionData.Parameters.Add(descriptionResourceParameter);

                    var subtitleParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.SubTitle == null)
                    {
                        subtitleParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        subtitleParameter.DataType = ParameterDataType.String;
                        subtitleParameter.Value = addReportMasterParameters.SubTitle;
                    }
                    transactionData.Parameters.Add(subtitleParameter);

                    var subtitleResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.SubTitleResource == null)
                    {
                        subtitleResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        subtitleResourceParameter.DataType = ParameterDataType.String;
                        subtitleResourceParameter.Value = addReportMasterParameters.SubTitleResource;
                    }
                    transactionData.Parameters.Add(subtitleResourceParameter);

                    var friendlyKeyParameter = new TransactionParameter { Type = ParameterType.In };
                    // FriendlyKey and LinkedReportFriendlyKey are sent as NULL when empty as well
                    // as when null. The other text fields send an empty string as an empty VarChar
                    // and become NULL only when null.
                    if (String.IsNullOrEmpty(addReportMasterParameters.FriendlyKey))
                    {
                        friendlyKeyParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        friendlyKeyParameter.DataType = ParameterDataType.String;
                        friendlyKeyParameter.Value = addReportMasterParameters.FriendlyKey;
                    }
                    transactionData.Parameters.Add(friendlyKeyParameter);

                    var linkedReportFriendlyKeyParameter = new TransactionParameter { Type = ParameterType.In };
                    // LinkedReportFriendlyKey follows the same null-or-empty rule as FriendlyKey
                    // above.
                    if (String.IsNullOrEmpty(addReportMasterParameters.LinkedReportFriendlyKey))
                    {
                        linkedReportFriendlyKeyParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        linkedReportFriendlyKeyParameter.DataType = ParameterDataType.String;
                        linkedReportFriendlyKeyParameter.Value = addReportMasterParameters.LinkedReportFriendlyKey;
                    }
                    transactionData.Parameters.Add(linkedReportFriendlyKeyParameter);

                    // AssemblyName, ClassName, FileName, ReportXml and LogoFile all use the
                    // null-only rule, so an empty string is stored as an empty value, not as NULL.
                    var assemblyNameParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.AssemblyName == null)
                    {
                        assemblyNameParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        assemblyNameParameter.DataType = ParameterDataType.String;
                        assemblyNameParameter.Value = addReportMasterParameters.AssemblyName;
                    }
                    transactionData.Parameters.Add(assemblyNameParameter);

                    var classNameParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.ClassName == null)
                    {
                        classNameParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        classNameParameter.DataType = ParameterDataType.String;
                        classNameParameter.Value = addReportMasterParameters.ClassName;
                    }
                    transactionData.Parameters.Add(classNameParameter);

                    // In the procedure's parameter order FileName comes after ClassName, while the
                    // ReportMaster constructor below takes the file name as its last argument. The
                    // two orders are separate, and each must be kept.
                    var fileNameParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.FileName == null)
                    {
                        fileNameParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        fileNameParameter.DataType = ParameterDataType.String;
                        fileNameParameter.Value = addReportMasterParameters.FileName;
                    }
                    transactionData.Parameters.Add(fileNameParameter);

                    var reportXmlParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.ReportXml == null)
                    {
                        reportXmlParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        reportXmlParameter.DataType = ParameterDataType.String;
                        reportXmlParameter.Value = addReportMasterParameters.ReportXml;
                    }
                    transactionData.Parameters.Add(reportXmlParameter);

                    var logoFileParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.LogoFile == null)
                    {
                        logoFileParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        logoFileParameter.DataType = ParameterDataType.String;
                        logoFileParameter.Value = addReportMasterParameters.LogoFile;
                    }
                    transactionData.Parameters.Add(logoFileParameter);

                    // The public orientation value is converted to the internal enum and sent as
                    // that enum's integer. BuildReportObject converts the stored integer back with
                    // ConvertToOrientation.
                    var orientationParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = ((int)Utilities.ConvertToInternalOrientation(addReportMasterParameters.Orientation)).ToString() };
                    transactionData.Parameters.Add(orientationParameter);

                    // MaxRows is sent as given, with no range check in this method.
                    var maxRowsParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = addReportMasterParameters.MaxRows.ToString() };
                    transactionData.Parameters.Add(maxRowsParameter);

                    // bool.ToString gives "True" or "False", and the Boolean DataType tells the
                    // client how to read that text.
                    var lockedParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = addReportMasterParameters.IsLocked.ToString() };
                    transactionData.Parameters.Add(lockedParameter);

                    var isVisibleParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = addReportMasterParameters.IsVisible.ToString() };
                    transactionData.Parameters.Add(isVisibleParameter);

                    // The data source and the three stored procedure names use the null-only rule.
                    var icDatasourceParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.ICDataSource == null)
                    {
                        icDatasourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        icDatasourceParameter.DataType = ParameterDataType.String;
                        icDatasourceParameter.Value = addReportMasterParameters.ICDataSource;
                    }
                    transactionData.Parameters.Add(icDatasourceParameter);

                    var storedProcedureParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.StoredProcedure == null)
                    {
                        storedProcedureParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        storedProcedureParameter.DataType = ParameterDataType.String;
                        storedProcedureParameter.Value = addReportMasterParameters.StoredProcedure;
                    }
                    transactionData.Parameters.Add(storedProcedureParameter);

                    var storedProcedureCountParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.StoredProcedureCount == null)
                    {
                        storedProcedureCountParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        storedProcedureCountParameter.DataType = ParameterDataType.String;
                        storedProcedureCountParameter.Value = addReportMasterParameters.StoredProcedureCount;
                    }
                    transactionData.Parameters.Add(storedProcedureCountParameter);

                    var storedProcedureSampleParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.StoredProcedureSample == null)
                    {
                        storedProcedureSampleParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        storedProcedureSampleParameter.DataType = ParameterDataType.String;
                        storedProcedureSampleParameter.Value = addReportMasterParameters.StoredProcedureSample;
                    }
                    transactionData.Parameters.Add(storedProcedureSampleParameter);

                    // The report type goes through the same internal-enum conversion as the
                    // orientation and is read back with ConvertToReportType.
                    var reportTypeParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = ((int)Utilities.ConvertToInternalReportType(addReportMasterParameters.ReportType)).ToString() };
                    transactionData.Parameters.Add(reportTypeParameter);

                    var licenseParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = addReportMasterParameters.License };
                    transactionData.Parameters.Add(licenseParameter);

                    // Both help ids use the null-only rule.
                    var paramPageHelpIdParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.ParameterPageHelpId == null)
                    {
                        paramPageHelpIdParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        paramPageHelpIdParameter.DataType = ParameterDataType.String;
                        paramPageHelpIdParameter.Value = addReportMasterParameters.ParameterPageHelpId;
                    }
                    transactionData.Parameters.Add(paramPageHelpIdParameter);

                    var reportPageHelpIdParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.ReportPageHelpId == null)
                    {
                        reportPageHelpIdParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        reportPageHelpIdParameter.DataType = ParameterDataType.String;
                        reportPageHelpIdParameter.Value = addReportMasterParameters.ReportPageHelpId;
                    }
                    transactionData.Parameters.Add(reportPageHelpIdParameter);

                    // The three permission flags are sent as Boolean text, like IsLocked and
                    // IsVisible.
                    var allowParameterEditParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = addReportMasterParameters.AllowParameterEdit.ToString() };
                    transactionData.Parameters.Add(allowParameterEditParameter);

                    var allowCountParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = addReportMasterParameters.AllowCount.ToString() };
                    transactionData.Parameters.Add(allowCountParameter);

                    var requireAclParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = addReportMasterParameters.RequireAcl.ToString() };
                    transactionData.Parameters.Add(requireAclParameter);

                    // The order is an InputOutput parameter with no value, so the stored procedure
                    // decides the position of a new report.
                    var orderParameter = new TransactionParameter { Type = ParameterType.InOut, DataType = ParameterDataType.Integer };
                    transactionData.Parameters.Add(orderParameter);

                    // Notes use the null-only rule.
                    var notesParameter = new TransactionParameter { Type = ParameterType.In };
                    if (addReportMasterParameters.Notes == null)
                    {
                        notesParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        notesParameter.DataType = ParameterDataType.String;
                        notesParameter.Value = addReportMasterParameters.Notes;
                    }
                    transactionData.Parameters.Add(notesParameter);

                    // TimeoutPeriod is sent as integer text without checks.
                    var timeoutParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = addReportMasterParameters.TimeoutPeriod.ToString() };
                    transactionData.Parameters.Add(timeoutParameter);

                    // Reports added through this method are always stored as released, whatever
                    // the parameters say. The same true value is put into the returned object.
                    bool isReleasedBool = true;
                    var isReleasedParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = isReleasedBool.ToString() };
                    transactionData.Parameters.Add(isReleasedParameter);

                    // The modifying user is taken from the session, not from the parameters, both
                    // here and in the returned object.
                    var lastModifiedUserParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = _Session.UserId };
                    transactionData.Parameters.Add(lastModifiedUserParameter);

                    // The last modified date and the result code after it are output-only slots.
                    // Their order in Parameters must match the stored procedure's parameter order.
                    var lastModifiedDateParameter = new TransactionParameter { Type = ParameterType.InOut, DataType = ParameterDataType.DateTime };
                    transactionData.Parameters.Add(lastModifiedDateParameter);

                    var reportReSRParameter = new TransactionParameter { Type = ParameterType.InOut, DataType = ParameterDataType.Integer };
                    // This slot's value is not read in this method. Success is judged by
                    // ReturnCode alone.
                    transactionData.Parameters.Add(reportReSRParameter);

                    // The full parameter list is traced at verbose level before execution.
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);

                    // Execute the transaction
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        // The procedure's return code is traced before it is tested.
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);

                        // Any code other than Success falls out of this block to the
                        // execution-error exception below, as a failed Execute does. This differs
                        // from the update and delete paths, which raise a data-format error for
                        // that case.
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // This is the whole reason for the SPROC
                            DateTime lastModifiedDate = DateTime.Now;
                            // The sequence stays 0 when the first result table has no rows, and
                            // the returned object then carries 0.
                            var sequence = 0;

                            // Make sure there are items in the returned array (index starts at 0)
                            if (transactionData.ResultSet.Tables[0].Rows.Count > 0)
                            {
                                // After a successful add, the last modified date is read from row
                                // 36 (its output parameter), column 3 of the first result table, and
                                // the sequence from row 31, column 3. When the date cell is empty, the
                                // local time taken just before is kept.
                                if (transactionData.ResultSet.Tables[0].Rows[36][3].ToString().Length > 0)
                                {
                                    lastModifiedDate = Utilities.ExtractDateTime(transactionData, 0, 36, 3, String.Empty, _TransactionClient, TraceTopics.Reporting);
                                }
                                // Counting from 0, row 31 is the position at which orderParameter
                                // was added and row 36 that of lastModifiedDateParameter. Adding,
                                // removing or moving any parameter above them would shift both
                                // reads.
                                sequence = Utilities.DataRowValueToInteger(transactionData.ResultSet.Tables[0].Rows[31][3]);
                            }

                            // Argument positions follow BuildReportObject. Here the value read
                            // into sequence fills the sequence position, and the version number of
                            // a new record fills the version position.
                            var reportMaster = new ReportMaster(
                                addReportMasterParameters.Id,
                                addReportMasterParameters.CategoryId,
                                addReportMasterParameters.DSKey,
                                addReportMasterParameters.Name,
                                addReportMasterParameters.NameResource,
                                addReportMasterParameters.Description,
                                addReportMasterParameters.DescriptionResource,
                                addReportMasterParameters.SubTitle,
                                addReportMasterParameters.SubTitleResource,
                                addReportMasterParameters.FriendlyKey,
                                addReportMasterParameters.LinkedReportFriendlyKey,
                                addReportMasterParameters.AssemblyName,
                                addReportMasterParameters.ClassName,
                                addReportMasterParameters.ReportXml,
                                addReportMasterParameters.LogoFile,
                                addReportMasterParameters.Orientation,
                                addReportMasterParameters.MaxRows,
                                addReportMasterParameters.LastRunDateTimeUtc,
                                addReportMasterParameters.LastRunUserId,
                                addReportMasterParameters.RunCount,
                                addReportMasterParameters.IsLocked,
                                addReportMasterParameters.IsVisible,
                                addReportMasterParameters.ICDataSource,
                                addReportMasterParameters.StoredProcedure,
                                addReportMasterParameters.StoredProcedureCount,
                                addReportMasterParameters.StoredProcedureSample,
                                addReportMasterParameters.ReportType,
                                addReportMasterParameters.License,
                                addReportMasterParameters.ParameterPageHelpId,
                                addReportMasterParameters.ReportPageHelpId,
                                addReportMasterParameters.AllowParameterEdit,
                                addReportMasterParameters.AllowCount,
                                addReportMasterParameters.RequireAcl,
                                sequence,
                                addReportMasterParameters.Notes,
                                isReleasedBool,
                                (int)ReportingVersions.ImportedConfigVersionNumber,
                                _Session.UserId,
                                lastModifiedDate,
                                addReportMasterParameters.TimeoutPeriod,
                                addReportMasterParameters.FileName);

                            // Dictionary.Add throws if the id is already cached. A new report must
                            // therefore have an id that does not appear in the current cache.
                            _ReportCache.Add(reportMaster.Id, reportMaster);
                            // The returned object is the one just cached. Its child lists are not
                            // set in this method.
                            return reportMaster;
                        }
                    }

                    // Reached both when Execute fails and when the return code is not Success.
                    // Either way, the warning message from transactionData becomes LastError.
                    var transactionExecutionError = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(transactionExecutionError, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw transactionExecutionError;
                }
                catch (Exception e)
                {
                    // The exceptions thrown above in this try block also pass through this catch,
                    // so they are traced a second time before they leave the method.
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
                finally
                {
                    // Runs after success and after failure alike, clearing the provider and
                    // read-only values set at the top of the method.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Adds a new report master.
        /// </summary>
        /// <param name="addReportMasterParameters">Parameter for the adding a report master.</param>
        /// <returns>The report master.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReportMaster AddReportMaster(AddReportMasterParameters addReportMasterParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The check is done here and in AddReportMasterAsync, but not inside
                    // AddReportMasterImpl. CopyReportMasterImpl goes through this public method,
                    // so copies are checked as well.
                    Guard.ArgumentNotNull(addReportMasterParameters, "addReportMasterParameters");
                    // The Impl does the whole add. This wrapper only adds the session trace
                    // context, the check and the logging.
                    return AddReportMasterImpl(addReportMasterParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }


        /// <summary>
        /// Asynchronously adds a new report master.
        /// </summary>
        /// <param name="addReportMasterParameters">Parameter for the adding a report master.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void AddReportMasterAsync(AddReportMasterParameters addReportMasterParameters, EventHandler<AddReportMasterCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the argument check, so even a call with null
            // parameters uses up an id.
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The check runs before the state is handed to the tracker, so a null argument
                    // is thrown from this call.
                    Guard.ArgumentNotNull(addReportMasterParameters, "addReportMasterParameters");
                    // The ReportAsyncState overload is chosen by the parameter type. This one sets
                    // only the add callback and the add parameters.
                    var asyncState = new ReportAsyncState(addReportMasterParameters, taskId, completedCallback, userState);
                    // The work method stores the new report in ReportReturn, and the completion
                    // method reads it.
                    _ReportAsyncTaskTracker.PerformTask(asyncState, AddReportMasterAsyncPerformTask, AddReportMasterAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for adding a report.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void AddReportMasterAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // ReportReturn is set only when the add succeeds. On an exception it stays
                    // null for the completion method.
                    asyncState.ReportReturn = AddReportMasterImpl(asyncState.AddReportMasterParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for adding a report.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void AddReportMasterAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Unlike the listing completions, this one sets no child lists. The callback gets
                // the report as AddReportMasterImpl built it, or null together with the exception.
                var eventArgs = new AddReportMasterCompletedEventArgs(asyncState.ReportReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.AddReportMasterCompletedCallback != null)
                {
                    // Raised with this manager as the sender.
                    EventHelper.SafeRaise(asyncState.AddReportMasterCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }
        /// <summary>
        /// Creates a copy of the report identified by the specified report Id with the specified name and places it in the specified folder. 
        /// Note: IceLibGuid is designed to be a locally unique identifier. Therefore, the copied report will have a new, unique report Id. 
        /// Use the CopyReportMaster method to make a copy of a report.
        /// </summary>
        /// <param name="copyReportMasterParameters">Parameters for copying the report.</param>
        /// <returns>The copied report object</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        private ReportMaster CopyReportMasterImpl(CopyReportMasterParameters copyReportMasterParameters)
        {
            // The source report is loaded through GetReportMasterById so that its parameter,
            // column, section, custom data and table lists are filled before they are copied.
            var report = GetReportMasterById(new GetReportMasterByIdParameters(copyReportMasterParameters.ReportId));

            // GetReportMasterById returns null for an unknown id, and that is turned into an
            // ArgumentException before anything is written.
            if (report == null)
            {
                // Nothing has been written yet, so an invalid source id leaves the server and the
                // cache unchanged.
                throw new ArgumentException("Invalid Report Id.");
            }

            // The target category is fetched through the session's CategoryManager. A null result
            // counts as an invalid category, again before anything is written.
            var reportCategory = CategoryManager.GetInstance(Session).GetReportCategoryById(new GetReportCategoryByIdParameters(copyReportMasterParameters.NewCategoryId));
            if (reportCategory == null)
            {
                throw new ArgumentException("Invalid Category Id.");
            }

            // A null name falls back to the source report's name.
            string name = copyReportMasterParameters.Name ?? report.Name;
            // If the name is already used by a cached report, the localized "COPY" text is
            // appended in brackets until the name is unique. For example, with X as that text,
            // "Sales" becomes "Sales [X]", and then "Sales [X] [X]" if that is also taken.
            string copiedName = GetReportName(name);

            // An empty id is passed for the new report. Resource keys are blanked unless
            // ShouldCopyResources is set. The friendly key gets "[Copy]" appended so it differs
            // from the source.
            var newReportParameters = new AddReportMasterParameters(
                String.Empty,
                reportCategory.Id,
                copyReportMasterParameters.DSKey,
                copiedName,
                copyReportMasterParameters.ShouldCopyResources ? report.NameResource : String.Empty,
                report.Description,
                copyReportMasterParameters.ShouldCopyResources ? report.DescriptionResource : String.Empty,
                report.SubTitle,
                copyReportMasterParameters.ShouldCopyResources ? report.SubTitleResource : String.Empty,
                report.FriendlyKey + "[Copy]",
                report.LinkedReportFriendlyKey,
                report.AssemblyName,
                report.ClassName,
                report.ReportXml,
                report.LogoFile,
                report.Orientation,
                report.MaxRows,
                report.LastRunDateTimeUtc,
                report.LastRunUserId,
                report.RunCount,
                report.IsLocked,
                report.IsVisible,
                report.ICDataSource,
                report.StoredProcedure,
                report.StoredProcedureCount,
                report.StoredProcedureSample,
                report.ReportType,
                report.License,
                report.ParameterPageHelpId,
                report.ReportPageHelpId,
                report.AllowParameterEdit,
                report.AllowCount,
                report.RequireAcl,
                report.Notes,
                report.TimeoutPeriod,
                report.IsReleased,
                report.FileName);

            // The report row is created first because each child row below needs newReport.Id.
            var newReport = AddReportMaster(newReportParameters);

            // Child rows are added one by one through their own managers. If one of them throws,
            // the new report and any children already added remain.
            foreach (var originalReportParameter in report.ParameterList)
            {
                // Each source parameter is recreated under newReport.Id with an empty id string,
                // as the copied report itself was. Null resource keys become empty strings, and
                // every other value is taken from the source parameter unchanged.
                var newReportParameter = new AddReportParameterParameters(
                            String.Empty,
                            newReport.Id,
                            originalReportParameter.Name,
                            originalReportParameter.NameResource ?? String.Empty,
                            originalReportParameter.Description,
                            originalReportParameter.DescriptionResource ?? String.Empty,
                            originalReportParameter.FriendlyKey,
                            originalReportParameter.AssemblyName,
                            originalReportParameter.ClassName,
                            originalReportParameter.UserControlAssemblyName,
                            originalReportParameter.UserControlClassName,
                            originalReportParameter.Source,
                            originalReportParameter.DataType,
                            originalReportParameter.DefaultValue,
                            originalReportParameter.IsVisible,
                            originalReportParameter.IsRequired,
                            originalReportParameter.DisplayByDefault,
                            originalReportParameter.ColumnName,
                            originalReportParameter.ColumnName2,
                            originalReportParameter.ConvertDateToGmt,
                            originalReportParameter.ParameterType,
                            originalReportParameter.License,
                            originalReportParameter.CustomData1,
                            originalReportParameter.CustomData2,
                            originalReportParameter.CustomData3,
                            originalReportParameter.AllowSample,
                            originalReportParameter.AllowOr,
                            originalReportParameter.AllowAnd);


                // Parameter rows are written through the parameter manager, not through this
                // manager's transaction client.
                _ParameterManager.AddReportParameter(newReportParameter);
            }

            foreach (var originalReportFlexibleColumn in report.FlexibleColumnList)
            {
                // Only the name, description and column name are carried over from each source
                // column. The other three text arguments are empty strings, and
                // ShouldCopyResources is not consulted for columns.
                var newReportFlexibleColumn = new AddReportFlexibleColumnParameters(
                    String.Empty,
                    originalReportFlexibleColumn.Name,
                    String.Empty,
                    originalReportFlexibleColumn.Description,
                    String.Empty,
                    newReport.Id,
                    originalReportFlexibleColumn.ColumnName);
                // Each column is written through the flexible column manager, one call per column.
                _FlexibleColumnManager.AddReportFlexibleColumn(newReportFlexibleColumn);
            }

            foreach (var originalReportSection in report.SectionList)
            {
                // Sections keep their name and visibility flag.
                var newReportSection = new AddReportSectionParameters(
                    String.Empty,
                    originalReportSection.Name,
                    newReport.Id,
                    originalReportSection.IsVisible);
                // Each section is written through the section manager.
                _SectionManager.AddReportSection(newReportSection);
            }

            foreach (var originalReportCustomData in report.CustomDataList)
            {
                // Custom data keeps its name, description, data and encrypted flag as read from
                // the source report.
                var newReportCustomData = new AddReportCustomDataParameters(
                    String.Empty,
                    originalReportCustomData.Name,
                    originalReportCustomData.Description,
                    newReport.Id,
                    originalReportCustomData.Data,
                    originalReportCustomData.IsEncrypted);
                // Each custom data row is written through the custom data manager.
                _CustomDataManager.AddReportCustomData(newReportCustomData);
            }

            foreach (var originalReportTable in report.TableList)
            {
                // Tables keep their table name, data source and their own sequence within the
                // report.
                var newReportTable = new AddReportTableParameters(
                    String.Empty,
                    newReport.Id,
                    originalReportTable.TableName,
                    originalReportTable.ICDataSource,
                    originalReportTable.Sequence);
                // Each table is written through the table manager, the last of the five child
                // kinds to be copied.
                _TableManager.AddReportTable(newReportTable);
            }

            // The copy is re-read with a refresh so that the child rows just added are attached to
            // the returned object.
            return GetReportMasterById(new GetReportMasterByIdParameters(newReport.Id, true));
        }

        /// <summary>
        /// Function to get safe report name for copy operation
        /// </summary>
        /// <param name="name">Name of report string</param>
        /// <returns>Safe Report Name by concatenating copy to the passed name string</returns>
        /// <exception cref="IceLibException">Thrown if the name is greater than the allowed size.</exception>
        private string GetReportName(string name)
        {
            // tokenize the current name with the smart copy string
            var copiedName = new StringBuilder(name);
            // Names are compared case-sensitively against the cached reports only.
            while (_ReportCache.Values.Any(c => c.Name.Equals(copiedName.ToString())))
            {
                // The localized text is loaded on every pass of the loop. A name that clashes
                // three times in a row gets three bracketed copies of it.
                copiedName.AppendFormat(" [{0}]", Reporting.Localization.LoadString(Session, "COPY"));  // concatenate the "smart" copy
                // The length is checked after each append. A name that is already too long still
                // passes when it is unique.
                if (copiedName.Length > ReportingDatabaseConstants.ReportTable.NameMaxLength)
                {
                    // The message includes the limit, the current length and the over-long name
                    // itself.
                    var error = new IceLibException(string.Format("Copied report name greater than allowed.  Max size {0} : Name size {1} : Name value {2}", ReportingDatabaseConstants.ReportTable.NameMaxLength, copiedName.Length, copiedName));
                    TraceTopics.Reporting.exception(error);
                    throw error;
                }
            }

            // The loop ends either here, with a name no cached report uses, or with the exception
            // above. A name that is unique on entry comes back unchanged.
            return copiedName.ToString();
        }

        /// <summary>
        /// Creates a copy of the report identified by the specified report Id with the specified name and places it in the specified folder. 
        /// Note: IceLibGuid is designed to be a locally unique identifier. Therefore, the copied report will have a new, unique report Id. 
        /// Use the CopyReportMaster method to make a copy of a report.
        /// </summary>
        /// <param name="copyReportMasterParameters">Parameters for copying the report.</param>
        /// <returns>The copied report object</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReportMaster CopyReportMaster(CopyReportMasterParameters copyReportMasterParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The check runs before the Impl, so a null parameters object never reaches
                    // GetReportMasterById.
                    Guard.ArgumentNotNull(copyReportMasterParameters, "copyReportParameters");
                    // The copy calls several public methods in turn, and each of them traces its
                    // own steps within this call's trace scope.
                    return CopyReportMasterImpl(copyReportMasterParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates a copy of the report identified by the specified report Id with the specified name and places it in the specified folder. 
        /// Note: IceLibGuid is designed to be a locally unique identifier. Therefore, the copied report will have a new, unique report Id. 
        /// Use the CopyReportMasterAsync method to make a copy of a report.
        /// </summary>
        /// <param name="copyReportMasterParameters">Parameters for copying the report.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void CopyReportMasterAsync(CopyReportMasterParameters copyReportMasterParameters, EventHandler<CopyReportMasterCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the check and tags every trace line of the copy.
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The same check as the synchronous form, thrown from this call before
                    // anything is queued.
                    Guard.ArgumentNotNull(copyReportMasterParameters, "copyReportParameters");
                    // The CopyReportMasterParameters overload sets only the copy callback and
                    // parameters.
                    var asyncState = new ReportAsyncState(copyReportMasterParameters, taskId, completedCallback, userState);
                    // The work method runs the whole copy inside one task: source lookup, add,
                    // child rows and re-read.
                    _ReportAsyncTaskTracker.PerformTask(asyncState, CopyReportMasterAsyncPerformTask, CopyReportMasterAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for copying a report.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void CopyReportMasterAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // A failure part way through leaves whatever was already written in place, and
                    // ReportReturn stays null.
                    asyncState.ReportReturn = CopyReportMasterImpl(asyncState.CopyReportMasterParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for copying a report.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void CopyReportMasterAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The copied report, as CopyReportMasterImpl re-read it with its lists, is passed
                // on unchanged. No extra list population happens here.
                var eventArgs = new CopyReportMasterCompletedEventArgs(asyncState.ReportReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.CopyReportMasterCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.CopyReportMasterCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Deletes the specified report. 
        /// </summary>
        /// <param name="reportId">The GUId of the report .</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        private bool DeleteReportMasterImpl(Guid reportId)
        {
            // Delete runs the procedure, renumbers the later reports of the same category through
            // UpdateReportMasterImpl, then rebuilds the cache. All of it uses the same transaction
            // client, one call after another.
            using (TraceTopics.Reporting.scope())
            {
                try
                {
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.ReportTable.DeleteReportSproc,
                        TransactionName = ReportingDatabaseConstants.ReportTable.DeleteReportSproc
                    };
                    // Each nested call made after Execute sets and resets the transaction scope
                    // itself, so nothing after Execute depends on the settings made here.
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Fill out data here
                    var idParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = reportId.ToString() };
                    // The report id is the only input value.
                    transactionData.Parameters.Add(idParameter);

                    // This output slot is not read in this method.
                    var msgsParameter = new TransactionParameter { Type = ParameterType.InOut, DataType = ParameterDataType.Integer };
                    transactionData.Parameters.Add(msgsParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);

                    // Execute the transaction
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        // The return code is traced before it is tested.
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        // Only Success goes on to renumbering and the reload. Any other return
                        // code becomes a data-format exception whose LastError names the code.
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {

                            //Fix up the folder order
                            var report = _ReportCache.Values.FirstOrDefault(r => r.Id.Equals(reportId));
                            // The report is looked up in the cache as it stood before the delete.
                            // If it is not cached, no renumbering happens, but the reload below
                            // still runs.
                            if (report != null)
                            {
                                // The category and sequence are copied out first, because the
                                // updates below replace cache entries.
                                var deletedReportCategory = report.CategoryId;
                                var sequence = report.Sequence;

                                // The reports after the deleted one in the same category move up
                                // one place. For example, with sequences 1, 2, 3, 4 in a category,
                                // deleting 2 turns 3 into 2 and 4 into 3. The ids are copied into
                                // a list first because UpdateReportMasterImpl writes back into
                                // _ReportCache, and the dictionary must not change while it is
                                // being enumerated.
                                var reportsInSameCategAfterDeleted = _ReportCache.Values.Where(r => r.CategoryId == deletedReportCategory && r.Sequence > sequence).Select(laterReport => laterReport.Id).ToList();
                                // If any update throws, for example on an out-of-date result, the
                                // delete has already run, and the exception leaves this method
                                // before the reload below. A shifted value below 0 would be taken
                                // by UpdateReportMasterImpl as a request to place the report at
                                // the end of its category.
                                foreach (var r in reportsInSameCategAfterDeleted.Select(id => _ReportCache[id]))
                                {
                                    // Each shifted report is written with Sequence - 1 and Version
                                    // + 1. The stored procedure compares versions, so each shifted
                                    // report must carry a version one above what the cache holds.
                                    UpdateReportMasterImpl(new UpdateReportMasterParameters(
                                                               r.Id,
                                                               r.CategoryId,
                                                               r.DSKey,
                                                               r.Name,
                                                               r.NameResource,
                                                               r.Description,
                                                               r.DescriptionResource,
                                                               r.SubTitle,
                                                               r.SubTitleResource,
                                                               r.FriendlyKey,
                                                               r.LinkedReportFriendlyKey,
                                                               r.AssemblyName,
                                                               r.ClassName,
                                                               r.ReportXml,
                                                               r.LogoFile,
                                                               r.Orientation,
                                                               r.MaxRows,
                                                               r.LastModifiedDateTimeUtc,
                                                               r.LastRunUserId,
                                                               r.RunCount,
                                                               r.IsLocked,
                                                               r.IsVisible,
                                                               r.ICDataSource,
                                                               r.StoredProcedure,
                                                               r.StoredProcedureCount,
                                                               r.StoredProcedureSample,
                                                               r.ReportType,
                                                               r.License,
                                                               r.ParameterPageHelpId,
                                                               r.ReportPageHelpId,
                                                               r.AllowParameterEdit,
                                                               r.AllowCount,
                                                               r.RequireAcl,
                                                               r.Sequence - 1,
                                                               r.Notes,
                                                               r.IsReleased,
                                                               r.Version + 1,
                                                               r.TimeoutPeriod,
                                                               r.FileName));
                                }
                            }

                            // The cache is rebuilt from the server after a delete. This is the
                            // step that removes the deleted report from _ReportCache, because no
                            // other line in this method removes it.
                            GetReportMastersImpl(true);
                            // Every failure path in this method throws, so the only value it ever
                            // returns is true.
                            return true;
                        }

                        // A non-Success code is reported with its number in LastError.
                        _TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}", transactionData.ReturnCode);
                        var ex = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(ex, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                        throw ex;
                    }

                    // Reached when Execute returns false. The warning message becomes LastError
                    // after it is traced.
                    var e = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(e, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw e;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }

        }

        /// <summary>
        /// Deletes the specified report. 
        /// </summary>
        /// <param name="reportId">The GUId of the report .</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public bool DeleteReportMaster(Guid reportId)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // A Guid is a value type, so this guard cannot see null. Guid.Empty passes
                    // through to the stored procedure.
                    Guard.ArgumentNotNull(reportId, "reportId");
                    // This wrapper adds only the trace context and logging around the Impl.
                    return DeleteReportMasterImpl(reportId);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously deletes the specified report.
        /// </summary>
        /// <param name="reportId">The GUId of the report to delete.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void DeleteReportMasterAsync(Guid reportId, EventHandler<DeleteReportMasterCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created first and tags every trace line of this delete.
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The same Guard call as in the synchronous form.
                    Guard.ArgumentNotNull(reportId, "reportId");
                    // The Guid overload of ReportAsyncState sets DeleteReportId and the delete
                    // callback.
                    var asyncState = new ReportAsyncState(reportId, taskId, completedCallback, userState);
                    _ReportAsyncTaskTracker.PerformTask(asyncState, DeleteReportMasterAsyncPerformTask, DeleteReportMasterAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Async call back for deleting a report.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void DeleteReportMasterAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // ReportDeleteCompleted stays false when the delete throws, and the completion
                    // passes that false along with the exception.
                    asyncState.ReportDeleteCompleted = DeleteReportMasterImpl(asyncState.DeleteReportId);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for deleting a report.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void DeleteReportMasterAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The flag, exception, cancel state and user state are handed to the callback
                // unchanged.
                var eventArgs = new DeleteReportMasterCompletedEventArgs(asyncState.ReportDeleteCompleted, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                if (asyncState.DeleteReportMasterCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.DeleteReportMasterCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Gets an instance of ReportMaster who's FriendlyKey matches the given parameter.
        /// </summary>
        /// <param name="getReportMasterByFriendlyKeyParameters">Parameters for getting a report by its FriendlyKey.</param>
        /// <returns>The report master.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReportMaster GetReportMasterByFriendlyKey(GetReportMasterByFriendlyKeyParameters getReportMasterByFriendlyKeyParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The parameters object is checked before the listing, so a null argument
                    // causes no server call.
                    Guard.ArgumentNotNull(getReportMasterByFriendlyKeyParameters, "getReportMasterByFriendlyKeyParameters");
                    // First throws when no report has the friendly key. The method therefore
                    // either returns a report or raises an exception.
                    var returnValue = GetReportMastersImpl(getReportMasterByFriendlyKeyParameters.RefreshCache).First(s => s.FriendlyKey.Equals(getReportMasterByFriendlyKeyParameters.FriendlyKey));
                    // PrePopulateLists runs only after a match is found. When First throws, no
                    // child manager is reloaded, even with RefreshCache true. string.Equals
                    // compares ordinally, so "Sales" does not match "sales".
                    PrePopulateLists(getReportMasterByFriendlyKeyParameters.RefreshCache);
                    if (returnValue != null)
                    {
                        // The matched report gets its five lists from the child managers' caches.
                        PopulateLists(returnValue);
                    }
                    return returnValue;
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously gets an instance of ReportMaster who's FriendlyKey matches the given parameter.
        /// </summary>
        /// <param name="getReportMasterByFriendlyKeyParameters">Parameters for getting a report by its FriendlyKey.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void GetReportMasterByFriendlyKeyAsync(GetReportMasterByFriendlyKeyParameters getReportMasterByFriendlyKeyParameters, EventHandler<GetReportMasterByFriendlyKeyCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(getReportMasterByFriendlyKeyParameters, "getReportMasterByFriendlyKeyParameters");
                    // The friendly-key overload sets only the lookup parameters and its callback.
                    var asyncState = new ReportAsyncState(getReportMasterByFriendlyKeyParameters, taskId, completedCallback, userState);
                    // The work method finds the report, and the completion method sets its lists
                    // and raises the callback.
                    _ReportAsyncTaskTracker.PerformTask(asyncState, GetReportMasterByFriendlyKeyAsyncPerformTask, GetReportMasterByFriendlyKeyAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for retrieval of a report.
        /// </summary>
        /// <param name="asyncState">State of the report.</param>
        private void GetReportMasterByFriendlyKeyAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The work method only finds the report, with the same case-sensitive match as
                    // the synchronous form. Lists are set in the completion method.
                    asyncState.ReportReturn = GetReportMastersImpl(asyncState.GetReportMasterByFriendlyKeyParameters.RefreshCache).First(s => s.FriendlyKey.Equals(asyncState.GetReportMasterByFriendlyKeyParameters.FriendlyKey));
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for retrieval of a report.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void GetReportMasterByFriendlyKeyAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var reportMaster = asyncState.ReportReturn;
                // When the background lookup failed, ReportReturn stays null and the callback gets
                // its error without the refresh step.
                if (reportMaster != null)
                {
                    // With RefreshCache true, the child managers are reloaded here, after the work
                    // method already refreshed the report cache.
                    PrePopulateLists(asyncState.GetReportMasterByFriendlyKeyParameters.RefreshCache);
                    PopulateLists(reportMaster);
                }

                // The found report, or null, is passed with the base state's exception and cancel
                // values.
                var eventArgs = new GetReportMasterByFriendlyKeyCompletedEventArgs(reportMaster, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportMasterByFriendlyKeyCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.GetReportMasterByFriendlyKeyCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Gets an instance of ReportMaster with the given id.
        /// </summary>
        /// <param name="getReportMasterByIdParameters">Parameters for getting a report by its id.</param>       
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReportMaster GetReportMasterById(GetReportMasterByIdParameters getReportMasterByIdParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(getReportMasterByIdParameters, "getReportMasterByIdParameters");
                    // Where is lazy. The filter runs only when FirstOrDefault below enumerates it,
                    // and only up to the first matching report.
                    var reportMasterList = GetReportMastersImpl(getReportMasterByIdParameters.RefreshCache).Where(s => s.Id.Equals(getReportMasterByIdParameters.Id));

                    // FirstOrDefault gives null for an unknown id, and null is returned to the
                    // caller.
                    var reportMaster = reportMasterList.FirstOrDefault();
                    // PrePopulateLists runs even when no report matches, so a refresh request
                    // still reloads the child managers.
                    PrePopulateLists(getReportMasterByIdParameters.RefreshCache);
                    if (reportMaster != null)
                    {
                        PopulateLists(reportMaster);
                    }
                    // Null is returned for an unknown id. CopyReportMasterImpl and
                    // MoveReportMasterImpl test for it.
                    return reportMaster;
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously gets an instance of ReportMaster with the given id.
        /// </summary>
        /// <param name="getReportMasterByIdParameters">Parameters for getting a report by its id.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void GetReportMasterByIdAsync(GetReportMasterByIdParameters getReportMasterByIdParameters, EventHandler<GetReportMasterByIdCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before anything is queued.
                    Guard.ArgumentNotNull(getReportMasterByIdParameters, "getReportMasterByIdParameters");
                    // The id-lookup overload sets only these parameters and the matching callback.
                    var asyncState = new ReportAsyncState(getReportMasterByIdParameters, taskId, completedCallback, userState);
                    _ReportAsyncTaskTracker.PerformTask(asyncState, GetReportMasterByIdAsyncPerformTask, GetReportMasterByIdAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Async call back for retrieval of a report.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void GetReportMasterByIdAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The asynchronous path uses First, so an unknown id ends the task with an
                    // exception. The synchronous method returns null instead.
                    asyncState.ReportReturn = GetReportMastersImpl(asyncState.GetReportMasterByIdParameters.RefreshCache).Where(s => s.Id.Equals(asyncState.GetReportMasterByIdParameters.Id)).First();
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for retrieval of a report.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void GetReportMasterByIdAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var reportMaster = asyncState.ReportReturn;
                if (reportMaster != null)
                {
                    // With RefreshCache true, the child managers are reloaded here, after the work
                    // method already reloaded the report cache.
                    PrePopulateLists(asyncState.GetReportMasterByIdParameters.RefreshCache);
                    PopulateLists(reportMaster);
                }

                // An unknown id leaves reportMaster null, and the exception from First reaches the
                // callback through the base state.
                var eventArgs = new GetReportMasterByIdCompletedEventArgs(reportMaster, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportMasterByIdCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.GetReportMasterByIdCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Gets the report masters of a particular category.
        /// </summary>
        /// <param name="getReportMastersByCategoryIdParameters">Parameters for getting report masters by id.</param>
        /// <returns>A read only collection of report masters.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReadOnlyCollection<ReportMaster> GetReportMastersByCategoryId(GetReportMastersByCategoryIdParameters getReportMastersByCategoryIdParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(getReportMastersByCategoryIdParameters, "getReportMastersByCategoryIdParameters");
                    // The filter keeps the Sequence order produced by GetReportMastersImpl. An
                    // unknown category gives an empty list, not an exception. ToList fixes the
                    // result before the child lists are attached.
                    var reportMasterCollection = GetReportMastersImpl(getReportMastersByCategoryIdParameters.RefreshCache).Where(s => s.CategoryId.Equals(getReportMastersByCategoryIdParameters.Id)).ToList();
                    // Reloads the child managers only when the parameters ask for a refresh.
                    PrePopulateLists(getReportMastersByCategoryIdParameters.RefreshCache);
                    foreach (var routeMaster in reportMasterCollection)
                    {
                        PopulateLists(routeMaster);
                    }
                    // The list is wrapped, so callers cannot add to it or remove from it.
                    var returnValue = new ReadOnlyCollection<ReportMaster>(reportMasterCollection);
                    return returnValue;
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously gets the report masters of a particular category.
        /// </summary>
        /// <param name="getReportMastersByCategoryIdParameters">Parameters for getting report masters by id.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void GetReportMastersByCategoryIdAsync(GetReportMastersByCategoryIdParameters getReportMastersByCategoryIdParameters, EventHandler<GetReportMastersByCategoryIdCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before the state is queued.
                    Guard.ArgumentNotNull(getReportMastersByCategoryIdParameters, "getReportMastersByCategoryIdParameters");
                    var asyncState = new ReportAsyncState(getReportMastersByCategoryIdParameters, taskId, completedCallback, userState);
                    _ReportAsyncTaskTracker.PerformTask(asyncState, GetReportMastersByCategoryIdAsyncPerformTask, GetReportMastersByCategoryIdAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Async call back for retrieval of reports by category.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void GetReportMastersByCategoryIdAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The filtered list is wrapped here without list population, which the
                    // completion method does.
                    asyncState.ReportsCollectionReturn = new ReadOnlyCollection<ReportMaster>(GetReportMastersImpl(asyncState.GetReportMastersByCategoryIdParameters.RefreshCache).Where(s => s.CategoryId.Equals(asyncState.GetReportMastersByCategoryIdParameters.Id)).ToList());
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for retrieval of reports by category.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void GetReportMastersByCategoryIdAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var returnValue = asyncState.ReportsCollectionReturn;

                if (returnValue != null)
                {
                    // With RefreshCache true, the child managers are reloaded here, after the work
                    // method refreshed the report cache.
                    PrePopulateLists(asyncState.GetReportMastersByCategoryIdParameters.RefreshCache);
                    foreach (var reportMaster in returnValue)
                    {
                        PopulateLists(reportMaster);
                    }
                }
                // The filtered collection, or null, goes to the callback.
                var eventArgs = new GetReportMastersByCategoryIdCompletedEventArgs(returnValue, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportMastersByCategoryIdCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.GetReportMastersByCategoryIdCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Moves the report identified by the specified report Id into the specified folder. 
        /// </summary>
        /// <param name="moveReportMasterParameters">Parameters for moving a report.</param>
        /// <returns>The moved report object.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        private ReportMaster MoveReportMasterImpl(MoveReportMasterParameters moveReportMasterParameters)
        {
            // The report is read with its lists populated, and the update below takes its field
            // values from it.
            var report = GetReportMasterById(new GetReportMasterByIdParameters(moveReportMasterParameters.ReportId));

            if (report == null)
            {
                // Nothing has been written yet at this point.
                throw new ArgumentException("Invalid Report Id.");
            }
            // The target category is checked through the session's CategoryManager before any
            // update.
            var reportCategory = CategoryManager.GetInstance(Session).GetReportCategoryById(new GetReportCategoryByIdParameters(moveReportMasterParameters.CategoryId));
            if (reportCategory == null)
            {
                throw new ArgumentException("Invalid Category Id.");
            }

            // A move keeps the report's sequence number, changes only the category, and raises
            // Version by one so the stored procedure's version check passes.
            var updateReportMasterParameters = new UpdateReportMasterParameters(
                report.Id,
                reportCategory.Id,
                report.DSKey,
                report.Name,
                report.NameResource,
                report.Description,
                report.DescriptionResource,
                report.SubTitle,
                report.SubTitleResource,
                report.FriendlyKey,
                report.LinkedReportFriendlyKey,
                report.AssemblyName,
                report.ClassName,
                report.ReportXml,
                report.LogoFile,
                report.Orientation,
                report.MaxRows,
                report.LastRunDateTimeUtc,
                report.LastRunUserId,
                report.RunCount,
                report.IsLocked,
                report.IsVisible,
                report.ICDataSource,
                report.StoredProcedure,
                report.StoredProcedureCount,
                report.StoredProcedureSample,
                report.ReportType,
                report.License,
                report.ParameterPageHelpId,
                report.ReportPageHelpId,
                report.AllowParameterEdit,
                report.AllowCount,
                report.RequireAcl,
                report.Sequence,
                report.Notes,
                report.IsReleased,
                report.Version + 1,
                report.TimeoutPeriod,
                report.FileName);

            // The update goes through the public UpdateReportMaster, so it is checked and traced
            // like an outside call. The sequence is kept, so neither the old nor the new category
            // is renumbered, and the moved report may share a sequence value with a report already
            // in the new category.
            var reportResult = UpdateReportMaster(updateReportMasterParameters);
            // The moved report is re-read with a refresh, so the cache reflects the server after
            // the move.
            return GetReportMasterById(new GetReportMasterByIdParameters(reportResult.Id, true));

        }

        /// <summary>
        /// Moves the report identified by the specified report Id into the specified folder. 
        /// </summary>
        /// <param name="moveReportMasterParameters">Parameters for moving a report.</param>
        /// <returns>The moved report object.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReportMaster MoveReportMaster(MoveReportMasterParameters moveReportMasterParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before any lookup is made.
                    Guard.ArgumentNotNull(moveReportMasterParameters, "moveReportParameters");
                    return MoveReportMasterImpl(moveReportMasterParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously moves the report identified by the specified report Id into the specified folder. 
        /// </summary>
        /// <param name="moveReportMasterParameters">Parameters for moving a report.</param>
        /// <param name="completedCallback">Response for the asynchornous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void MoveReportMasterAsync(MoveReportMasterParameters moveReportMasterParameters, EventHandler<MoveReportMasterCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before the state is queued.
                    Guard.ArgumentNotNull(moveReportMasterParameters, "moveReportParameters");
                    var asyncState = new ReportAsyncState(moveReportMasterParameters, taskId, completedCallback, userState);
                    _ReportAsyncTaskTracker.PerformTask(asyncState, MoveReportMasterAsyncPerformTask, MoveReportMasterAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for moving a report.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void MoveReportMasterAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The whole move runs inside the work method: lookup, category check, update
                    // and re-read.
                    asyncState.ReportReturn = MoveReportMasterImpl(asyncState.MoveReportMasterParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for moving a report.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void MoveReportMasterAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The moved report, as re-read by MoveReportMasterImpl, goes to the callback
                // without further list population.
                var eventArgs = new MoveReportMasterCompletedEventArgs(asyncState.ReportReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.MoveReportMasterCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.MoveReportMasterCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Updates a report master report.
        /// </summary>
        /// <param name="updateReportMasterParameters">Parameters for updating a report.</param>
        /// <returns>The updated report.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        private ReportMaster UpdateReportMasterImpl(UpdateReportMasterParameters updateReportMasterParameters)
        {
            // The update sends one positional parameter per column, executes the update procedure
            // and reads a result value back. On success it replaces the cache entry with an object
            // built from the parameters. On a deleted or out-of-date result it throws and leaves
            // the cache entry untouched.
            using (TraceTopics.Reporting.scope())
            {
                try
                {
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.ReportTable.UpdateReportSproc,
                        TransactionName = ReportingDatabaseConstants.ReportTable.UpdateReportSproc
                    };

                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    // Row-set metadata is off in both scopes for the update.
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Fill out data here

                    var idParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = updateReportMasterParameters.Id.ToString() };
                    // Up to the sequence, the parameter order matches the add procedure's. After
                    // it, the update sends Version where the add sends the modifying user, so its
                    // output rows fall one place further down: the date at 37 and the result at
                    // 38, against 36 and 37 in the add.
                    transactionData.Parameters.Add(idParameter);

                    // CategoryId
                    var categoryIdParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = updateReportMasterParameters.CategoryId.ToString() };
                    transactionData.Parameters.Add(categoryIdParameter);

                    var dsKeyParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = updateReportMasterParameters.DSKey.ToString() };
                    transactionData.Parameters.Add(dsKeyParameter);

                    // Name is sent as a plain String, as in the add.
                    var nameParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = updateReportMasterParameters.Name };
                    transactionData.Parameters.Add(nameParameter);

                    var nameResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    // The optional text fields use the same null-only rule as in the add.
                    if (updateReportMasterParameters.NameResource == null)
                    {
                        nameResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        nameResourceParameter.DataType = ParameterDataType.String;
                        nameResourceParameter.Value = updateReportMasterParameters.NameResource;
                    }
                    transactionData.Parameters.Add(nameResourceParameter);

                    var descriptionParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.Description == null)
                    {
                        descriptionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        descriptionParameter.DataType = ParameterDataType.String;
                        descriptionParameter.Value = updateReportMasterParameters.Description;
                    }
                    transactionData.Parameters.Add(descriptionParameter);

                    var descriptionResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.DescriptionResource == null)
                    {
                        descriptionResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        descriptionResourceParameter.DataType = ParameterDataType.String;
                        descriptionResourceParameter.Value = updateReportMasterParameters.DescriptionResource;
                    }
                    transactionData.Parameters.Add(descriptionResourceParameter);

                    var subtitleParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.SubTitle == null)
                    {
                        subtitleParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        subtitleParameter.DataType = ParameterDataType.String;
                        subtitleParameter.Value = updateReportMasterParameters.SubTitle;
                    }
                    transactionData.Parameters.Add(subtitleParameter);

                    var subTitleResourceParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.SubTitleResource == null)
                    {
                        subTitleResourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        subTitleResourceParameter.DataType = ParameterDataType.String;
                        subTitleResourceParameter.Value = updateReportMasterParameters.SubTitleResource;
                    }
                    transactionData.Parameters.Add(subTitleResourceParameter);

                    var friendlyKeyParameter = new TransactionParameter { Type = ParameterType.In };
                    // FriendlyKey uses the null-or-empty rule here too, so clearing a friendly key
                    // to "" stores NULL.
                    if (String.IsNullOrEmpty(updateReportMasterParameters.FriendlyKey))
                    {
                        friendlyKeyParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        friendlyKeyParameter.DataType = ParameterDataType.String;
                        friendlyKeyParameter.Value = updateReportMasterParameters.FriendlyKey;
                    }
                    transactionData.Parameters.Add(friendlyKeyParameter);

                    var linkedReportFriendlyKeyParameter = new TransactionParameter { Type = ParameterType.In };
                    if (String.IsNullOrEmpty(updateReportMasterParameters.LinkedReportFriendlyKey))
                    {
                        linkedReportFriendlyKeyParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        linkedReportFriendlyKeyParameter.DataType = ParameterDataType.String;
                        linkedReportFriendlyKeyParameter.Value = updateReportMasterParameters.LinkedReportFriendlyKey;
                    }
                    transactionData.Parameters.Add(linkedReportFriendlyKeyParameter);

                    var assemblyNameParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.AssemblyName == null)
                    {
                        assemblyNameParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        assemblyNameParameter.DataType = ParameterDataType.String;
                        assemblyNameParameter.Value = updateReportMasterParameters.AssemblyName;
                    }
                    transactionData.Parameters.Add(assemblyNameParameter);

                    var classNameParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.ClassName == null)
                    {
                        classNameParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        classNameParameter.DataType = ParameterDataType.String;
                        classNameParameter.Value = updateReportMasterParameters.ClassName;
                    }
                    transactionData.Parameters.Add(classNameParameter);

                    var fileNameParameter = new TransactionParameter { Type = ParameterType.In };
                    // FileName comes after ClassName, in the same position as in the add.
                    if (updateReportMasterParameters.FileName == null)
                    {
                        fileNameParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        fileNameParameter.DataType = ParameterDataType.String;
                        fileNameParameter.Value = updateReportMasterParameters.FileName;
                    }
                    transactionData.Parameters.Add(fileNameParameter);

                    var reportXmlParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.ReportXml == null)
                    {
                        reportXmlParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        reportXmlParameter.DataType = ParameterDataType.String;
                        reportXmlParameter.Value = updateReportMasterParameters.ReportXml;
                    }
                    transactionData.Parameters.Add(reportXmlParameter);

                    var logoFileParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.LogoFile == null)
                    {
                        logoFileParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        logoFileParameter.DataType = ParameterDataType.String;
                        logoFileParameter.Value = updateReportMasterParameters.LogoFile;
                    }
                    transactionData.Parameters.Add(logoFileParameter);

                    // Orientation and, below, the report type are converted to internal enums and
                    // sent as their integers.
                    var orientationParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = ((int)Utilities.ConvertToInternalOrientation(updateReportMasterParameters.Orientation)).ToString() };
                    transactionData.Parameters.Add(orientationParameter);

                    var maxRowsParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = updateReportMasterParameters.MaxRows.ToString() };
                    transactionData.Parameters.Add(maxRowsParameter);

                    var lockedParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = updateReportMasterParameters.IsLocked.ToString() };
                    transactionData.Parameters.Add(lockedParameter);

                    var isVisibleParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = updateReportMasterParameters.IsVisible.ToString() };
                    transactionData.Parameters.Add(isVisibleParameter);

                    var icDatasourceParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.ICDataSource == null)
                    {
                        icDatasourceParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        icDatasourceParameter.DataType = ParameterDataType.String;
                        icDatasourceParameter.Value = updateReportMasterParameters.ICDataSource;
                    }
                    transactionData.Parameters.Add(icDatasourceParameter);

                    var storedProcedureParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.StoredProcedure == null)
                    {
                        storedProcedureParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        storedProcedureParameter.DataType = ParameterDataType.String;
                        storedProcedureParameter.Value = updateReportMasterParameters.StoredProcedure;
                    }
                    transactionData.Parameters.Add(storedProcedureParameter);

                    var storedProcedureCountParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.StoredProcedureCount == null)
                    {
                        storedProcedureCountParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        storedProcedureCountParameter.DataType = ParameterDataType.String;
                        storedProcedureCountParameter.Value = updateReportMasterParameters.StoredProcedureCount;
                    }
                    transactionData.Parameters.Add(storedProcedureCountParameter);

                    var storedProcedureSampleParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.StoredProcedureSample == null)
                    {
                        storedProcedureSampleParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        storedProcedureSampleParameter.DataType = ParameterDataType.String;
                        storedProcedureSampleParameter.Value = updateReportMasterParameters.StoredProcedureSample;
                    }
                    transactionData.Parameters.Add(storedProcedureSampleParameter);

                    var reportTypeParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = ((int)Utilities.ConvertToInternalReportType(updateReportMasterParameters.ReportType)).ToString() };
                    transactionData.Parameters.Add(reportTypeParameter);

                    // License is sent as a plain String with no null switch.
                    var licenseParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = updateReportMasterParameters.License };
                    transactionData.Parameters.Add(licenseParameter);

                    var paramPageHelpIdParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.ParameterPageHelpId == null)
                    {
                        paramPageHelpIdParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        paramPageHelpIdParameter.DataType = ParameterDataType.String;
                        paramPageHelpIdParameter.Value = updateReportMasterParameters.ParameterPageHelpId;
                    }
                    transactionData.Parameters.Add(paramPageHelpIdParameter);

                    var reportPageHelpIdParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.ReportPageHelpId == null)
                    {
                        reportPageHelpIdParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        reportPageHelpIdParameter.DataType = ParameterDataType.String;
                        reportPageHelpIdParameter.Value = updateReportMasterParameters.ReportPageHelpId;
                    }
                    transactionData.Parameters.Add(reportPageHelpIdParameter);

                    var allowParameterEditParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = updateReportMasterParameters.AllowParameterEdit.ToString() };
                    transactionData.Parameters.Add(allowParameterEditParameter);

                    var allowCountParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = updateReportMasterParameters.AllowCount.ToString() };
                    transactionData.Parameters.Add(allowCountParameter);

                    var requireAclParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = updateReportMasterParameters.RequireAcl.ToString() };
                    transactionData.Parameters.Add(requireAclParameter);

                    // Here the order slot is an input, while the add leaves it as an InOut with no
                    // value.
                    var orderParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer };
                    int order = updateReportMasterParameters.Sequence;
                    // A negative sequence asks for the report to go at the end of its category.
                    // The new value is the highest cached sequence in that category plus one, so a
                    // category whose last report is 4 gives 5, and one with no cached reports 1.
                    // The value is computed from _ReportCache only, not from the server.
                    if (order < 0)
                    {
                        order = _ReportCache.Values.Where(r => r.CategoryId.Equals(updateReportMasterParameters.CategoryId)).Select(r => r.Sequence).DefaultIfEmpty(0).Max() + 1;
                    }
                    // The computed order, not the caller's negative value, is sent and later
                    // stored in the cache.
                    orderParameter.Value = order.ToString();
                    transactionData.Parameters.Add(orderParameter);

                    var notesParameter = new TransactionParameter { Type = ParameterType.In };
                    if (updateReportMasterParameters.Notes == null)
                    {
                        notesParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        notesParameter.DataType = ParameterDataType.String;
                        notesParameter.Value = updateReportMasterParameters.Notes;
                    }
                    transactionData.Parameters.Add(notesParameter);

                    var timeoutParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = updateReportMasterParameters.TimeoutPeriod.ToString() };
                    transactionData.Parameters.Add(timeoutParameter);

                    // IsReleased is sent as the caller gives it, unlike the add, which always
                    // sends true.
                    var isReleasedParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Boolean, Value = updateReportMasterParameters.IsReleased.ToString() };
                    transactionData.Parameters.Add(isReleasedParameter);

                    // The caller's Version is sent unchanged. The callers in this class pass the
                    // cached Version plus one.
                    var reSerializationReportParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.Integer, Value = updateReportMasterParameters.Version.ToString() };
                    transactionData.Parameters.Add(reSerializationReportParameter);

                    // The modifying user comes from the session.
                    var lastModifiedUserParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = _Session.UserId };
                    transactionData.Parameters.Add(lastModifiedUserParameter);

                    var lastModifiedDateParameter = new TransactionParameter { Type = ParameterType.InOut, DataType = ParameterDataType.DateTime };
                    transactionData.Parameters.Add(lastModifiedDateParameter);

                    var reportReSRParameter = new TransactionParameter { Type = ParameterType.InOut, DataType = ParameterDataType.Integer };
                    transactionData.Parameters.Add(reportReSRParameter);

                    // The full parameter list is traced before execution.
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);

                    // If the value at row 38 does not parse as an integer, TryParse leaves
                    // reReporting at 0. The code then falls through to the "out of date" branch,
                    // not the "deleted" branch.
                    int reReporting = 0;
                    // A false result skips everything below, including the reading of row 38, and
                    // goes to the execution-error exception.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);

                        // Only Success lets the result value be read. Any other code becomes a
                        // data-format error.
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // The update result is read from row 38, column 3 of the first result
                            // table. The value 0 means the row was written. The value 1 means the
                            // report was deleted. Any other value means the caller's version is
                            // out of date.
                            if (transactionData.ResultSet.Tables[0].Rows[38].ItemArray[3] != null
                                && int.TryParse(transactionData.ResultSet.Tables[0].Rows[38].ItemArray[3].ToString(), out reReporting)
                                && reReporting == 0)
                            {
                                // This is the whole reason for the SPROC 
                                DateTime lastModifiedDate = DateTime.Now;
                                // The date comes from row 37, column 3, the position of
                                // lastModifiedDateParameter. When that cell is empty, the local
                                // time taken just before is used.
                                if (transactionData.ResultSet.Tables[0].Rows.Count > 0 && transactionData.ResultSet.Tables[0].Rows[37][3].ToString().Length > 0)
                                {
                                    lastModifiedDate = Utilities.ExtractDateTime(transactionData, 0, 37, 3, String.Empty, _TransactionClient, TraceTopics.Reporting);
                                }

                                // The cached object keeps the sequence written, the value computed
                                // into order above.
                                var reportMaster = new ReportMaster(
                                    updateReportMasterParameters.Id,
                                    updateReportMasterParameters.CategoryId,
                                    updateReportMasterParameters.DSKey,
                                    updateReportMasterParameters.Name,
                                    updateReportMasterParameters.NameResource,
                                    updateReportMasterParameters.Description,
                                    updateReportMasterParameters.DescriptionResource,
                                    updateReportMasterParameters.SubTitle,
                                    updateReportMasterParameters.SubTitleResource,
                                    updateReportMasterParameters.FriendlyKey,
                                    updateReportMasterParameters.LinkedReportFriendlyKey,
                                    updateReportMasterParameters.AssemblyName,
                                    updateReportMasterParameters.ClassName,
                                    updateReportMasterParameters.ReportXml,
                                    updateReportMasterParameters.LogoFile,
                                    updateReportMasterParameters.Orientation,
                                    updateReportMasterParameters.MaxRows,
                                    updateReportMasterParameters.LastRunDateTimeUtc,
                                    updateReportMasterParameters.LastRunUserId,
                                    updateReportMasterParameters.RunCount,
                                    updateReportMasterParameters.IsLocked,
                                    updateReportMasterParameters.IsVisible,
                                    updateReportMasterParameters.ICDataSource,
                                    updateReportMasterParameters.StoredProcedure,
                                    updateReportMasterParameters.StoredProcedureCount,
                                    updateReportMasterParameters.StoredProcedureSample,
                                    updateReportMasterParameters.ReportType,
                                    updateReportMasterParameters.License,
                                    updateReportMasterParameters.ParameterPageHelpId,
                                    updateReportMasterParameters.ReportPageHelpId,
                                    updateReportMasterParameters.AllowParameterEdit,
                                    updateReportMasterParameters.AllowCount,
                                    updateReportMasterParameters.RequireAcl,
                                    order,
                                    updateReportMasterParameters.Notes,
                                    updateReportMasterParameters.IsReleased,
                                    updateReportMasterParameters.Version,
                                    _Session.UserId,
                                    lastModifiedDate,
                                    updateReportMasterParameters.TimeoutPeriod,
                                    updateReportMasterParameters.FileName);

                                // On a successful update, the cache entry is replaced with the
                                // object built from the parameters. No re-read from the server is
                                // done.
                                _ReportCache[reportMaster.Id] = reportMaster;
                                // The caller gets the object just cached. Its child lists are not
                                // set here.
                                return reportMaster;
                            }
                            // Both error branches leave the cache entry unchanged, so it keeps the
                            // older version until the next reload.
                            if (reReporting == 1)
                            {
                                // re-serialization flag
                                _TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details: Item Deleted. Result Condition: {0}", reReporting);
                                var ex = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(ex, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                                throw ex;
                            }
                            else
                            {
                                // re-serialization flag
                                _TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details: Item out of date. Result Condition: {0}", reReporting);
                                var ex = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(ex, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                                throw ex;
                            }
                        }
                        // A non-Success return code is reported with its number in LastError.
                        _TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}", transactionData.ReturnCode);
                        var e1 = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(e1, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                        throw e1;
                    }

                    // Reached when Execute returns false. The warning message becomes LastError.
                    var e = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(e, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw e;
                }
                finally
                {
                    // Clears the transaction-scope settings on every exit. This matters to
                    // DeleteReportMasterImpl, which calls this method in a loop.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Updates a report master report.
        /// </summary>
        /// <param name="updateReportMasterParameters">Parameters for updating a report.</param>
        /// <returns>The updated report.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReportMaster UpdateReportMaster(UpdateReportMasterParameters updateReportMasterParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before the Impl, so MoveReportMasterImpl's call also passes through
                    // this check.
                    Guard.ArgumentNotNull(updateReportMasterParameters, "updateReportMasterParameters");
                    // This wrapper adds only the trace context and logging.
                    return UpdateReportMasterImpl(updateReportMasterParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates a report master report.
        /// </summary>
        /// <param name="updateReportMasterParameters">Parameters for updating a report.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void UpdateReportMasterAsync(UpdateReportMasterParameters updateReportMasterParameters, EventHandler<UpdateReportMasterCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before the state is queued.
                    Guard.ArgumentNotNull(updateReportMasterParameters, "updateReportMasterParameters");
                    // The update overload sets only the update parameters and its callback.
                    var asyncState = new ReportAsyncState(updateReportMasterParameters, taskId, completedCallback, userState);
                    _ReportAsyncTaskTracker.PerformTask(asyncState, UpdateReportMasterAsyncPerformTask, UpdateReportMasterAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for updating a report.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void UpdateReportMasterAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // ReportReturn stays null when the update throws, including on a deleted or
                    // out-of-date result.
                    asyncState.ReportReturn = UpdateReportMasterImpl(asyncState.UpdateReportMasterParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for updating a report.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void UpdateReportMasterAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The callback gets the object built from the parameters, without child lists, or
                // null together with the exception.
                var eventArgs = new UpdateReportMasterCompletedEventArgs(asyncState.ReportReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.UpdateReportMasterCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.UpdateReportMasterCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }
        /// <summary>
        /// Updates a report master report last run info.
        /// </summary>
        /// <param name="updateReportMasterParameters">Parameters for updating a report last run.</param>
        /// <returns>The updated report.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        private ReportMaster UpdateReportMasterLastRunImpl(UpdateReportMasterLastRunParameters updateReportMasterParameters)
        {
            // The last-run update sends only the report id, the session user and an output slot.
            // On success the report is re-read from the server with a full refresh, not built
            // locally.
            using (TraceTopics.Reporting.scope())
            {
                try
                {
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.ReportTable.UpdateRun,
                        TransactionName = ReportingDatabaseConstants.ReportTable.UpdateRun
                    };

                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Fill out data here

                    var idParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = updateReportMasterParameters.Id.ToString() };
                    // The id is the only value taken from the parameters.
                    transactionData.Parameters.Add(idParameter);

                    // The last-run user is the session user.
                    var lastRunUserParameter = new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = _Session.UserId };
                    transactionData.Parameters.Add(lastRunUserParameter);

                    // This is an output-only slot typed Int. Its value is not read back here.
                    var lastRunDateParameter = new TransactionParameter { Type = ParameterType.InOut, DataType = ParameterDataType.Integer };
                    // Row-set metadata is off for this call, as in the other writes.
                    transactionData.Parameters.Add(lastRunDateParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData);

                    // A false result goes to the execution-error exception below.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);

                        // The nested GetReportMasterById reloads the whole report cache and the
                        // four child managers' caches. Its own finally resets the transaction
                        // scope before this method's finally resets it again.
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // Get the report by ID
                            var reportMaster = GetReportMasterById(new GetReportMasterByIdParameters(updateReportMasterParameters.Id, true));

                            // The re-read report is stored under its id again, after the reload
                            // has already filled the cache.
                            _ReportCache[reportMaster.Id] = reportMaster;
                            return reportMaster;
                        }
                        // A non-Success code is reported with its number in LastError.
                        _TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}", transactionData.ReturnCode);
                        var e = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(e, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                        throw e;
                    }

                    // Reached when Execute returns false. The warning message becomes LastError.
                    var exception = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(exception, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw exception;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Updates a report master report last run info.
        /// </summary>
        /// <param name="updateReportMasterLastRunParameters">Parameters for updating a report last run.</param>
        /// <returns>The updated report.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        public ReportMaster UpdateReportMasterLastRun(UpdateReportMasterLastRunParameters updateReportMasterLastRunParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before any procedure call.
                    Guard.ArgumentNotNull(updateReportMasterLastRunParameters, "updateReportLastRunParameters");
                    // This wrapper adds only the trace context and logging.
                    return UpdateReportMasterLastRunImpl(updateReportMasterLastRunParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates a report master report last run info.
        /// </summary>
        /// <param name="updateReportMasterLastRunParameters">Parameters for updating a report last run.</param>
        /// <param name="completedCallback">Response for the asynchronous function.</param>
        /// <param name="userState">User defined state object.</param>
        public void UpdateReportMasterLastRunAsync(UpdateReportMasterLastRunParameters updateReportMasterLastRunParameters, EventHandler<UpdateReportMasterLastRunCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ReportAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before the state is queued.
                    Guard.ArgumentNotNull(updateReportMasterLastRunParameters, "updateReportLastRunParameters");
                    // The last-run overload sets only these parameters and the matching callback.
                    var asyncState = new ReportAsyncState(updateReportMasterLastRunParameters, taskId, completedCallback, userState);
                    _ReportAsyncTaskTracker.PerformTask(asyncState, UpdateReportMasterLastRunAsyncPerformTask, UpdateReportMasterLastRunAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async call back for updating a report's last run info.
        /// </summary>
        /// <param name="asyncState">State of the Report.</param>
        private void UpdateReportMasterLastRunAsyncPerformTask(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // The whole last-run update, including its refreshed re-read, runs inside the
                    // work method.
                    asyncState.ReportReturn = UpdateReportMasterLastRunImpl(asyncState.UpdateReportMasterLastRunParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async completion for updating a report's last run info.
        /// </summary>
        /// <param name="asyncState">Session state.</param>
        private void UpdateReportMasterLastRunAsyncCompleted(ReportAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The re-read report, with its lists set by GetReportMasterById, goes to the
                // callback.
                var eventArgs = new UpdateReportMasterLastRunCompletedEventArgs(asyncState.ReportReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.UpdateReportMasterLastRunCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.UpdateReportMasterLastRunCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Prepopulate all the lists used in the report resource.
        /// </summary>
        /// <param name="refreshCache">Value indicating whether the cache should be refreshed.</param>
        private void PrePopulateLists(bool refreshCache)
        {
            // Without a refresh, the child managers keep whatever they have cached. PopulateLists
            // then reads from those caches.
            if (!refreshCache)
            {
                return;
            }

            // Also Refresh the Cache For this Report
            _CustomDataManager.GetReportCustomData(true);
            // The lists returned by these reload calls are discarded. Only their effect on each
            // manager's cache matters here.
            _FlexibleColumnManager.GetReportFlexibleColumns(true);
            // Parameters are reloaded third, after custom data and flexible columns.
            _ParameterManager.GetReportParameters(true);
            // Tables are not refreshed here. Only custom data, flexible columns, parameters and
            // sections are reloaded.
            _SectionManager.GetReportSections(true);
        }


        /// <summary>
        /// Populate all the lists used in the report resource.
        /// </summary>
        /// <param name="report">Report needing populated lists.</param>
        private void PopulateLists(ReportMaster report)
        {
            // Passing false makes each manager answer from its own cache without a server call.
            report.SetCustomDataList(_CustomDataManager.GetReportCustomDataByReportId(new GetReportCustomDataByReportIdParameters(report.Id, false)));
            // Each set call replaces the list held by the report. Calling PopulateLists again for
            // the same report, as the async completions do, just sets the lists again.
            report.SetFlexibleColumnList(_FlexibleColumnManager.GetReportFlexibleColumnsByReportId(new GetReportFlexibleColumnsByReportIdParameters(report.Id, false)));
            report.SetParameterList(_ParameterManager.GetReportParametersByReportId(new GetReportParametersByReportIdParameters(report.Id, false)));
            report.SetSectionList(_SectionManager.GetReportSectionsByReportId(new GetReportSectionsByReportIdParameters(report.Id, false)));
            // Table lists come from the table manager's cache, which PrePopulateLists does not
            // reload.
            report.SetTableList(_TableManager.GetReportTablesByReportId(new GetReportTablesByReportIdParameters(report.Id, false)));
        }

        /// <summary>
        /// Function to build a report object from a data row from a datatable
        /// </summary>
        /// <param name="dataRow">The datarow to build the object from.</param>
        /// <returns>The ReportMaster object</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Logging then rethrow.")]
        private static ReportMaster BuildReportObject(DataRow dataRow)
        {
            try
            {
                // The row is checked before any cell is read.
                Guard.ArgumentNotNull(dataRow, "dataRow");
                // The argument order is the ReportMaster constructor's: FileName last, preceded by
                // Sequence, Notes, IsReleased, Version, the last-modified user and date, and
                // TimeoutPeriod. Each cell goes through a Utilities conversion. Orientation and
                // report type are read as integers and converted back to their public types, the
                // reverse of the ConvertToInternal calls on write.
                return new ReportMaster(
                    Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.ReportTable.IdField]),
                    Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.ReportTable.CategoryIdField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportTable.DsKeyField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.NameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.NameResourceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.DescriptionField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.DescriptionResourceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.SubtitleField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.SubtitleResourceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.FriendlyKeyField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.LinkedReportFriendlyKeyField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.AssemblyNameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.ClassNameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.ReportXmlField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.LogoFileField]),
                    Utilities.ConvertToOrientation(Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportTable.OrientationField])),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportTable.MaxRowsField]),
                    Utilities.DataRowValueToDateTime(dataRow[ReportingDatabaseConstants.ReportTable.LastRunDateTimeUtcField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.LastRunUserIdField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportTable.RunCountField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ReportTable.LockedField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ReportTable.VisibleField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.IcDatasourceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.StoredProcedureField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.StoredProcedureCountField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.StoredProcedureSampField]),
                    Utilities.ConvertToReportType(Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportTable.ReportTypeField])),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.LicenseField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.ParamPageHelpIdField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.ReportPageHelpIdField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ReportTable.AllowParameterEditField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ReportTable.AllowCountField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ReportTable.RequireAclField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportTable.SequenceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.NotesField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ReportTable.IsReleased]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportTable.VersionField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.LastModifiedUserField]),
                    Utilities.DataRowValueToDateTime(dataRow[ReportingDatabaseConstants.ReportTable.LastModifiedDateField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportTable.TimeoutPeriodField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportTable.FilenameField]));
            }
            catch (Exception e)
            {
                // A conversion failure is traced here and rethrown into the listing loop, which
                // then leaves the loaded flag false.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        #endregion


        /// <summary>
        /// One object carries the state of a single asynchronous call. Each constructor sets only
        /// the callback and input for its own operation, and every other field keeps its default
        /// value.
        /// </summary>
        private class ReportAsyncState : AsyncTaskState
        {
            #region Delegate Reference
            /// <summary>
            /// Each completion method reads only its own callback field and checks it for null
            /// before raising it.
            /// </summary>
            public readonly EventHandler<GetReportMastersCompletedEventArgs> GetReportMastersCompletedCallback;
            public readonly EventHandler<AddReportMasterCompletedEventArgs> AddReportMasterCompletedCallback;
            public readonly EventHandler<CopyReportMasterCompletedEventArgs> CopyReportMasterCompletedCallback;
            public readonly EventHandler<DeleteReportMasterCompletedEventArgs> DeleteReportMasterCompletedCallback;
            public readonly EventHandler<GetReportMasterByFriendlyKeyCompletedEventArgs> GetReportMasterByFriendlyKeyCompletedCallback;
            public readonly EventHandler<GetReportMasterByIdCompletedEventArgs> GetReportMasterByIdCompletedCallback;
            public readonly EventHandler<GetReportMastersByCategoryIdCompletedEventArgs> GetReportMastersByCategoryIdCompletedCallback;
            public readonly EventHandler<MoveReportMasterCompletedEventArgs> MoveReportMasterCompletedCallback;
            public readonly EventHandler<UpdateReportMasterCompletedEventArgs> UpdateReportMasterCompletedCallback;
            public readonly EventHandler<UpdateReportMasterLastRunCompletedEventArgs> UpdateReportMasterLastRunCompletedCallback;
            #endregion

            #region Data elements

            /// <summary>
            /// Holds Guid.Empty in every state that is not a delete.
            /// </summary>
            public readonly Guid DeleteReportId;
            public readonly GetReportMasterByFriendlyKeyParameters GetReportMasterByFriendlyKeyParameters;
            /// <summary>
            /// Read by both the full and the shallow listing methods, and by their completions.
            /// </summary>
            public readonly bool RefreshReportCache;
            public readonly AddReportMasterParameters AddReportMasterParameters;
            public readonly UpdateReportMasterParameters UpdateReportMasterParameters;
            public readonly UpdateReportMasterLastRunParameters UpdateReportMasterLastRunParameters;
            public readonly CopyReportMasterParameters CopyReportMasterParameters;
            public readonly MoveReportMasterParameters MoveReportMasterParameters;
            public readonly GetReportMasterByIdParameters GetReportMasterByIdParameters;
            public readonly GetReportMastersByCategoryIdParameters GetReportMastersByCategoryIdParameters;


            /// <summary>
            /// These fields are written by the background step and read by the completion step.
            /// </summary>
            public ReadOnlyCollection<ReportMaster> ReportsCollectionReturn;
            public ReportMaster ReportReturn;
            /// <summary>
            /// Stays false unless DeleteReportMasterImpl returns, and that method only ever returns
            /// true.
            /// </summary>
            public bool ReportDeleteCompleted;

            #endregion

            /// <summary>
            /// Shared by GetReportMastersAsync and GetReportMastersShallowAsync, which differ only
            /// in the methods they pass to PerformTask.
            /// </summary>
            internal ReportAsyncState(bool refreshCache, long taskId, EventHandler<GetReportMastersCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportMastersCompletedCallback = completedCallback;
                RefreshReportCache = refreshCache;
            }

            /// <summary>
            /// The move overload passes the task id and user state to the base and sets only the
            /// move fields.
            /// </summary>
            internal ReportAsyncState(MoveReportMasterParameters moveReportMasterParameters, long taskId, EventHandler<MoveReportMasterCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                MoveReportMasterCompletedCallback = completedCallback;
                MoveReportMasterParameters = moveReportMasterParameters;
            }

            /// <summary>
            /// The copy overload sets only the copy fields.
            /// </summary>
            internal ReportAsyncState(CopyReportMasterParameters copyReportMasterParameters, long taskId, EventHandler<CopyReportMasterCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                CopyReportMasterCompletedCallback = completedCallback;
                CopyReportMasterParameters = copyReportMasterParameters;
            }
            /// <summary>
            /// The category overload sets only the category lookup fields.
            /// </summary>
            internal ReportAsyncState(GetReportMastersByCategoryIdParameters getReportMastersByCategoryIdParameters, long taskId, EventHandler<GetReportMastersByCategoryIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportMastersByCategoryIdParameters = getReportMastersByCategoryIdParameters;
                GetReportMastersByCategoryIdCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The add overload sets only the add fields.
            /// </summary>
            internal ReportAsyncState(AddReportMasterParameters addReportMasterParameters, long taskId, EventHandler<AddReportMasterCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                AddReportMasterParameters = addReportMasterParameters;
                AddReportMasterCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The update overload sets only the update fields.
            /// </summary>
            internal ReportAsyncState(UpdateReportMasterParameters updateReportMasterParameters, long taskId, EventHandler<UpdateReportMasterCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                UpdateReportMasterParameters = updateReportMasterParameters;
                UpdateReportMasterCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The last-run overload sets only the last-run fields.
            /// </summary>
            internal ReportAsyncState(UpdateReportMasterLastRunParameters updateReportMasterLastRunParameters, long taskId, EventHandler<UpdateReportMasterLastRunCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                UpdateReportMasterLastRunParameters = updateReportMasterLastRunParameters;
                UpdateReportMasterLastRunCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The friendly-key overload sets only the friendly-key lookup fields.
            /// </summary>
            internal ReportAsyncState(GetReportMasterByFriendlyKeyParameters getReportMasterByFriendlyKeyParameters, long taskId, EventHandler<GetReportMasterByFriendlyKeyCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportMasterByFriendlyKeyParameters = getReportMasterByFriendlyKeyParameters;
                GetReportMasterByFriendlyKeyCompletedCallback = completedCallback;
            }


            /// <summary>
            /// The id overload sets only the id lookup fields.
            /// </summary>
            internal ReportAsyncState(GetReportMasterByIdParameters getReportMasterByIdParameters, long taskId, EventHandler<GetReportMasterByIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportMasterByIdParameters = getReportMasterByIdParameters;
                GetReportMasterByIdCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The delete overload is chosen by its Guid first argument and sets only the delete
            /// fields.
            /// </summary>
            internal ReportAsyncState(Guid reportId, long taskId, EventHandler<DeleteReportMasterCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                DeleteReportId = reportId;
                DeleteReportMasterCompletedCallback = completedCallback;
            }
        }
    }
}
