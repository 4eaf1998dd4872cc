namespace PELMEDEX.IceLib.Reporting.Metadata
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;

    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Data.TransactionBuilder;
    using PELMEDEX.IceLib.Internal;

    #endregion

    /// <summary>
    ///     _section Manager Class
    /// </summary>
    internal class SectionManager
    {
        /// <summary>
        ///     Caches the _section manager object passed in.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, SectionManager> _MetaDataSectionManagerCache =
            new ManagedWeakReferenceCache<Session, SectionManager>(TraceTopics.Reporting);
        /// <summary>
        ///     _section async task
        /// </summary>
        private readonly AsyncTaskTracker<SectionAsyncState> _SectionAsyncTaskTracker;

        /// <summary>
        ///     Internal local Session
        /// </summary>
        private readonly Session _Session;

        /// <summary>
        ///     Transaction Client  //connect to the server to get that data
        /// </summary>
        private readonly TransactionClient _TransactionClient;

        /// <summary>
        ///     _section cache
        /// </summary>
        private Dictionary<Guid, ReportSection> _SectionCache;

        /// <summary>
        ///     Guards access to the _section cache
        /// </summary>
        private readonly object _SectionCacheLock = new object();

        /// <summary>
        ///     Initializes a new instance of the <see cref="SectionManager" /> class.
        /// </summary>
        /// <param name="session">The session.</param>
        private SectionManager(Session session)
        {
            // Construction failures are traced and rethrown, so GetOrCreate caches nothing for
            // this session.
            try
            {
                Guard.ArgumentNotNull(session, "session");

                _Session = session;
                _SectionCache = new Dictionary<Guid, ReportSection>();

                // The tracker and the transaction client are owned by this manager and shared by
                // all of its operations on this session.
                _SectionAsyncTaskTracker = new AsyncTaskTracker<SectionAsyncState>(session);
                _TransactionClient = new TransactionClient(_Session);
                // The session user is set once on the global scope, which no finally block resets.
                // Every transaction this manager runs is tagged with it.
                _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        /// <summary>
        ///     Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public Session Session
        {
            get { return _Session; }
        }

        /// <summary>
        ///     Gets an instance of the _section manager for this session
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <returns>An instance of the section manager</returns>
        /// <remarks>
        ///     <p>
        ///         This method will use a cached SectionManager if the cache
        ///         already contains one for the session, otherwise a new SectionManager
        ///         will be created and cached for future use.
        ///     </p>
        /// </remarks>
        public static SectionManager GetInstance(Session session)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");

                // One manager per session, held weakly. Repeated calls with the same session share
                // a single section cache until the entry is collected.
                return _MetaDataSectionManagerCache.GetOrCreate(session, () => new SectionManager(session));
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        /// <summary>
        ///     Add a single instance of a _section
        /// </summary>
        /// <param name="reportReportSectionParameters">The parameters of the section to add.</param>
        /// <returns>Section added to the config database</returns>
        private ReportSection AddReportSectionImpl(AddReportSectionParameters reportReportSectionParameters)
        {
            using (TraceTopics.Reporting.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(reportReportSectionParameters, "reportSection");

                    TransactionData localTransactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.SectionTable.AddSectionsSproc,
                        TransactionName = ReportingDatabaseConstants.SectionTable.AddSectionsSproc
                    };

                    // name of catalog server used to run sproc
                    _TransactionClient.TransactionSettingsTransactionScope.Provider =
                        ReportingDatabaseConstants.BaseTable.TransProvider;

                    // indicate not a read-only operation
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;

                    // don't request column header info, it is very slow since opening
                    // the result set requires at least 2 more roundtrips to server to do this.
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    // This also changes the global scope, which the finally block does not reset.
                    // Later calls on this manager see false until a listing sets it back to true.
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation =
                        ReportingDatabaseConstants.DataSource;

                    // The parameters are positional. The order id, report id, name, visibility,
                    // user must match the stored procedure's argument list.
                    TransactionParameter transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportSectionParameters.Id.ToString()
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportSectionParameters.ReportId.ToString()
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportSectionParameters.Name
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportReportSectionParameters.IsVisible.ToString()
                    };
                    // IsVisible is sent as the text of a bool ("True" or "False") but typed as
                    // Int. The stored procedure's handling of that text decides the stored value.
                    localTransactionData.Parameters.Add(transactionParameter);

                    //now add the user ID
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = _Session.UserId
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    //return values
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Return,
                        DataType = ParameterDataType.Integer
                    };
                    // Two return-value slots are declared, one Long and one NChar. Their order
                    // must match the procedure's output parameters.
                    localTransactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Return,
                        DataType = ParameterDataType.String
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", localTransactionData.TransactionName, localTransactionData.ToString());

                    // Execute returning false, or returning true with a nonzero return code, both
                    // end in the transaction-execution error below. The warning message is copied
                    // into LastError.
                    if (_TransactionClient.Execute(ref localTransactionData))
                    {
                        DateTime lastModifiedDate = DateTime.Now;

                        TraceTopics.Reporting.note("Result Condition: {}", localTransactionData.ReturnCode);
                        if (localTransactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // The last-modified date is read from row 5, column 3 of the first
                            // result table. When that cell is empty, the client clock time taken
                            // just above is used instead.
                            if ((localTransactionData.ResultSet.Tables[0].Rows.Count > 0) &&
                                (localTransactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0))
                            {
                                lastModifiedDate = Utilities.ExtractDateTime(localTransactionData, 0, 5, 3,
                                    string.Empty, _TransactionClient, TraceTopics.Reporting);
                            }

                            // The new section is cached with version 1 and the current user. The
                            // timestamp is the server's when present, otherwise the local time.
                            var insertedReportSection = new ReportSection(reportReportSectionParameters.Id,
                                reportReportSectionParameters.Name, reportReportSectionParameters.ReportId,
                                reportReportSectionParameters.IsVisible, (int)ReportingVersions.ImportedConfigVersionNumber, _Session.UserId, lastModifiedDate);
                            // Dictionary.Add throws if this id is already cached, for example
                            // after a listing that included it. The row is already written on the
                            // server at that point, yet the caller still receives the exception.
                            lock (_SectionCacheLock)
                            {
                                _SectionCache.Add(insertedReportSection.Id, insertedReportSection);
                            }
                            return insertedReportSection;
                        }
                    }

                    var iceLibExecutionException =
                        new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(iceLibExecutionException, "Error executing transaction. Message: {}",
                        localTransactionData.WarningMessage);
                    _TransactionClient.LastError = localTransactionData.WarningMessage;
                    throw iceLibExecutionException;
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
                finally
                {
                    // The transaction-scope settings apply to a single call and are reset whether
                    // it succeeds or throws. Without this, the write settings here would leak into
                    // the next operation on the shared client.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        ///     Add a single instance of a _section
        /// </summary>
        /// <param name="addReportSectionParameters">An AddReportSectionParameters Object with all of the Section Parameters included</param>
        /// <returns>Section added to the config database</returns>
        public ReportSection AddReportSection(AddReportSectionParameters addReportSectionParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(addReportSectionParameters, "addReportSectionParameters");
                    return AddReportSectionImpl(addReportSectionParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Adds a single instance of a _section
        /// </summary>
        /// <param name="addReportSectionParameters">An AddReportSectionParameters Object with all of the Section Parameters included</param>
        /// <param name="completedCallback">Event that will fire after the function is completed</param>
        /// <param name="userState">An End User defined object that is available in the event of Cancel would you like this back.</param>
        public void AddReportSectionAsync(AddReportSectionParameters addReportSectionParameters,
            EventHandler<AddReportSectionCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the tracing scopes so that the scope and the async
            // state carry the same id.
            long taskId = _SectionAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(addReportSectionParameters, "addReportSectionParameters");

                    // Argument checks run on the caller's thread, so a null argument throws here
                    // instead of reaching the callback.
                    var asyncState = new SectionAsyncState(addReportSectionParameters, taskId, completedCallback, userState);
                    // PerformTask runs the work and then the completion method. Exceptions thrown
                    // by the work method end up in asyncState.Exception, which the completion
                    // passes to the callback.
                    _SectionAsyncTaskTracker.PerformTask(asyncState, AddReportSectionAsyncPerformTask,
                        AddReportSectionAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Complete the AddReportSectionAsync Method call
        /// </summary>
        /// <param name="asyncState">SectionAsyncState task object grabbed from the AsyncTaskTracker</param>
        private void AddReportSectionAsyncPerformTask(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Runs on the tracker's task. It shares _SectionCache with the blocking calls,
                    // and access to the dictionary is guarded by the cache lock.
                    asyncState.SectionReturn = AddReportSectionImpl(asyncState.AddReportSectionParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Callback method for AddReportSectionAsyncPerformTask.
        /// </summary>
        /// <param name="asyncState">State object to provide to the Callback.</param>
        private void AddReportSectionAsyncCompleted(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // On failure or cancel, SectionReturn stays null and the exception or cancel flag
                // carries the outcome.
                var eventArgs = new AddReportSectionCompletedEventArgs(asyncState.SectionReturn,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // No callback means the result is dropped; the work has still run.
                if (asyncState.AddReportSectionCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.AddReportSectionCompletedCallback, this, eventArgs,
                        TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        ///     Implements the functionality of the GetReportSections method call
        /// </summary>
        /// <param name="refreshCache">
        ///     Parameter to instruct the SectionManager whether to load the cache or actually request a
        ///     refresh of the cache with new data from the server
        /// </param>
        /// <returns>Read-only collection of reports</returns>
        private ReadOnlyCollection<ReportSection> GetReportSectionsImpl(bool refreshCache)
        {
            using (TraceTopics.Reporting.scope())
            {
                // Shared by all calls on this manager; see the lock below.
                object syncObject = _SectionCacheLock;

                try
                {
                    // An empty cache always goes to the server, even when refreshCache is false.
                    // So when a listing returns no sections, every later call without refresh
                    // queries the server again.
                    lock (syncObject)
                    {
                        if (refreshCache == false && _SectionCache.Any())
                        {
                            // The result is a copy of the values taken at this moment, so later cache
                            // changes do not appear in a collection already handed out.
                            return new ReadOnlyCollection<ReportSection>(_SectionCache.Values.ToList());
                        }
                    }

                    TransactionData localTransactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.SectionTable.GetSectionsSproc,
                        TransactionName = ReportingDatabaseConstants.SectionTable.GetSectionsSproc
                    };

                    // The transaction-scope settings are reset before they are set here, so
                    // nothing left over from an earlier write call carries into this read. They
                    // are reset again in the finally block.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();

                    // name of catalog server used to run sproc
                    _TransactionClient.TransactionSettingsTransactionScope.Provider =
                        ReportingDatabaseConstants.BaseTable.TransProvider;

                    // indicate a read-only operation
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;

                    // request column header info
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = true;
                    // Global-scope settings persist on the shared transaction client after this
                    // call; only the transaction scope is reset in finally. The row limit and the
                    // metadata flag set here stay in effect for later operations until they are
                    // set again.
                    _TransactionClient.TransactionSettingsGlobalScope.RowLimit = 100000;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation =
                        ReportingDatabaseConstants.DataSource;

                    // The timeout is set in transaction scope, so it applies only to this listing
                    // call.
                    _TransactionClient.TransactionSettingsTransactionScope.Timeout =
                        ReportingDatabaseConstants.BaseTable.ReportConfigTranProviderTimeoutSeconds;

                    TransactionParameter transactionParameter = new TransactionParameter();

                    transactionParameter.Type = ParameterType.In;
                    // The release-version parameter is always sent, so the procedure receives the
                    // same number of arguments either way. When no version is known it is sent
                    // with an Empty data type and no value.
                    if (string.IsNullOrEmpty(Utilities.ReleaseVersion))
                    {
                        transactionParameter.DataType = ParameterDataType.IntegerNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = Utilities.ReleaseVersion;
                    }
                    localTransactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \n{}",
                        localTransactionData.TransactionName, localTransactionData);
                    TraceTopics.Reporting.verbose("Executing Transaction {} as user Global: {} and local {}\n",
                        localTransactionData.TransactionName,
                        _TransactionClient.TransactionSettingsGlobalScope.UserId,
                        _TransactionClient.TransactionSettingsTransactionScope.UserId);

                    if (_TransactionClient.Execute(ref localTransactionData))
                    {
                        TraceTopics.Reporting.note("Result Sets: ");
                        // The listing is read from Tables[1], so a result with one table or none
                        // is treated as malformed and raised as a data-format error before any
                        // cache change. For example, with one table the message reports index 1
                        // against a last valid index of 0.
                        if (1 >= localTransactionData.ResultSet.Tables.Count)
                        {
                            _TransactionClient.LastError = string.Format(
                                "The result set format contained an error. The current result set index ({0}) is out of range for the number of result sets ({1}) contained in transactionData.ResultSet.Tables[].",
                                1, localTransactionData.ResultSet.Tables.Count - 1);
                            var iceLibException = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(iceLibException, "Error executing transaction. Message: {}",
                                _TransactionClient.LastError);
                            throw iceLibException;
                        }

                        // syncObject is the manager's cache lock, so this lock excludes other
                        // callers that use the cache.
                        lock (syncObject)
                        {
                            // The cache is cleared only after the result shape has been checked. A
                            // malformed result therefore leaves the previous cache in place. Once
                            // cleared, the cache holds exactly the rows just returned, so entries
                            // added locally but absent from the result are dropped.
                            _SectionCache.Clear();

                            for (int columnCounter = 0;
                                columnCounter < localTransactionData.ResultSet.Tables[1].Columns.Count;
                                columnCounter++)
                            {
                                // Column names are lowercased in place so that the field-name
                                // lookups in BuildReportSectionObject match whatever casing the
                                // server returns. This relies on those field constants being
                                // lowercase.
                                localTransactionData.ResultSet.Tables[1].Columns[columnCounter].ColumnName =
                                    localTransactionData.ResultSet.Tables[1].Columns[columnCounter].ColumnName
                                        .ToLowerInvariant();
                            }

                            for (int datasetCounter = 0;
                                datasetCounter < localTransactionData.ResultSet.Tables[1].Rows.Count;
                                datasetCounter++)
                            {
                                var newReportSection =
                                    BuildReportSectionObject(
                                        localTransactionData.ResultSet.Tables[1].Rows[datasetCounter]);

                                // Duplicate ids in the result are tolerated, and the later row
                                // wins. A plain Add would throw on the second occurrence and abort
                                // the refresh with the cache half filled.
                                if (_SectionCache.ContainsKey(newReportSection.Id))
                                {
                                    _SectionCache[newReportSection.Id] = newReportSection;
                                }
                                else
                                {
                                    _SectionCache.Add(newReportSection.Id, newReportSection);
                                }
                            }

                            // Returned from inside the success branch; a failed Execute falls through
                            // to the exception below.
                            return new ReadOnlyCollection<ReportSection>(_SectionCache.Values.ToList());
                        }
                    }

                    var iceLibExecutionException =
                        new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(iceLibExecutionException, "Error executing transaction. Message: {}",
                        localTransactionData.WarningMessage);
                    _TransactionClient.LastError = localTransactionData.WarningMessage;
                    throw iceLibExecutionException;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        ///     Wrapper function to get the Report Sections without refreshing the cache
        /// </summary>
        /// <returns>Read-only collection of reports</returns>
        public ReadOnlyCollection<ReportSection> GetReportSections()
        {
            return GetReportSections(false);
        }

        /// <summary>
        ///     Gets the read-only collection of whether reports is visible or not
        /// </summary>
        /// <param name="refreshCache">If set to <c>true</c> instruct the ReportSectionManager to refresh the local cache.</param>
        /// <returns>Read-only collection of reports</returns>
        public ReadOnlyCollection<ReportSection> GetReportSections(bool refreshCache)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    return GetReportSectionsImpl(refreshCache);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Gets the read-only collection of whether reports is visible or not
        /// </summary>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        public void GetReportSectionsAsync(EventHandler<GetReportSectionsCompletedEventArgs> completedCallback,
            object userState)
        {
            GetReportSectionsAsync(false, completedCallback, userState);
        }

        /// <summary>
        ///     Perform get GetReportSectionsAsync method call
        /// </summary>
        /// <param name="refreshCache">
        ///     Parameter to instruct the SectionManager whether to load the cache or actually request a
        ///     refresh of the cache with new data from the server
        /// </param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        public void GetReportSectionsAsync(bool refreshCache, EventHandler<GetReportSectionsCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _SectionAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // The refresh flag travels in the state, because the shared Impl decides
                    // between the cache and the server.
                    var asyncState = new SectionAsyncState(refreshCache, taskId, completedCallback, userState);
                    _SectionAsyncTaskTracker.PerformTask(asyncState, GetReportSectionsAsyncPerformTask,
                        GetReportSectionsAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Complete the GetReportSectionsAsync Method call
        /// </summary>
        /// <param name="asyncState">SectionAsyncState task object grabbed from the AsyncTaskTracker</param>
        private void GetReportSectionsAsyncPerformTask(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    asyncState.SectionsCollectionReturn = GetReportSectionsImpl(asyncState.RefreshSectionCache);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Callback method for GetReportSectionsAsyncPerformTask.
        /// </summary>
        /// <param name="asyncState">State object to provide to the Callback.</param>
        private void GetReportSectionsAsyncCompleted(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new GetReportSectionsCompletedEventArgs(asyncState.SectionsCollectionReturn,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportSectionsCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.GetReportSectionsCompletedCallback, this, eventArgs,
                        TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        ///     gets a single instance of a _section
        /// </summary>
        /// <param name="getReportSectionByIdParameters">Parameters necessary to get a report section</param>
        /// <returns>Section found in config database</returns>
        public ReportSection GetReportSectionById(GetReportSectionByIdParameters getReportSectionByIdParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportSectionByIdParameters, "getReportSectionByIdParameters");

                    // FirstOrDefault returns null when no cached or refreshed section has this id.
                    return
                        GetReportSectionsImpl(getReportSectionByIdParameters.RefreshCache)
                            .Where(s => s.Id.Equals(getReportSectionByIdParameters.Id))
                            .FirstOrDefault();
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     issues a command to the Data Layer to get a single section
        /// </summary>
        /// <param name="getReportSectionByIdParameters">Parameters necessary to get a report section</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        public void GetReportSectionByIdAsync(GetReportSectionByIdParameters getReportSectionByIdParameters,
            EventHandler<GetReportSectionByIdCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _SectionAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportSectionByIdParameters, "getReportSectionByIdParameters");

                    var asyncState = new SectionAsyncState(getReportSectionByIdParameters, taskId, completedCallback,
                        userState);
                    _SectionAsyncTaskTracker.PerformTask(asyncState, GetReportSectionByIdAsyncPerformTask,
                        GetReportSectionByIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Complete the GetReportSectionByIdAsyncPerformTask Method call
        /// </summary>
        /// <param name="asyncState">SectionAsyncState task object grabbed from the AsyncTaskTracker</param>
        private void GetReportSectionByIdAsyncPerformTask(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // First throws InvalidOperationException when no section matches. The async
                    // callback then receives that exception, where the blocking form returns null.
                    asyncState.SectionReturn =
                        GetReportSectionsImpl(asyncState.GetReportSectionByIdParameters.RefreshCache)
                            .Where(s => s.Id.Equals(asyncState.GetReportSectionByIdParameters.Id))
                            .First();
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Callback method for GetReportSectionByIdAsyncPerformTask.
        /// </summary>
        /// <param name="asyncState">State object to provide to the Callback.</param>
        private void GetReportSectionByIdAsyncCompleted(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new GetReportSectionByIdCompletedEventArgs(asyncState.SectionReturn,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportSectionByIdCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.GetReportSectionByIdCompletedCallback, this, eventArgs,
                        TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        ///     gets the sections of a report
        /// </summary>
        /// <param name="getReportSectionsByReportIdParameters">Parameters necessary to get a report section</param>
        /// <returns>Sections found in config database</returns>
        public ReadOnlyCollection<ReportSection> GetReportSectionsByReportId(GetReportSectionsByReportIdParameters getReportSectionsByReportIdParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportSectionsByReportIdParameters,
                        "getReportSectionsByReportIdParameters");

                    // The filter runs over the whole cached listing, so an unknown report id
                    // yields an empty collection, not an error.
                    return
                        new ReadOnlyCollection<ReportSection>(
                            GetReportSectionsImpl(getReportSectionsByReportIdParameters.RefreshCache)
                                .Where(s => s.ReportId.Equals(getReportSectionsByReportIdParameters.ReportId))
                                .ToList());
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     issues a command to the Data Layer to get the sections of a report
        /// </summary>
        /// <param name="getReportSectionsByReportIdParameters">Parameters necessary to get a report section</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        public void GetReportSectionsByReportIdAsync(GetReportSectionsByReportIdParameters getReportSectionsByReportIdParameters,
            EventHandler<GetReportSectionsByReportIdCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _SectionAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportSectionsByReportIdParameters,
                        "getReportSectionsByReportIdParameters");

                    var asyncState = new SectionAsyncState(getReportSectionsByReportIdParameters, taskId,
                        completedCallback, userState);
                    _SectionAsyncTaskTracker.PerformTask(asyncState, GetReportSectionsByReportIdAsyncPerformTask,
                        GetReportSectionsByReportIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Complete the GetReportSectionsByReportIdAsyncPerformTask Method call
        /// </summary>
        /// <param name="asyncState">SectionAsyncState task object grabbed from the AsyncTaskTracker</param>
        private void GetReportSectionsByReportIdAsyncPerformTask(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    asyncState.SectionsCollectionReturn =
                        new ReadOnlyCollection<ReportSection>(
                            GetReportSectionsImpl(asyncState.GetReportSectionsByReportIdParameters.RefreshCache)
                                .Where(
                                    s => s.ReportId.Equals(asyncState.GetReportSectionsByReportIdParameters.ReportId))
                                .ToList());
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Callback method for GetReportSectionsByReportIdAsyncPerformTask.
        /// </summary>
        /// <param name="asyncState">State object to provide to the Callback.</param>
        private void GetReportSectionsByReportIdAsyncCompleted(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new GetReportSectionsByReportIdCompletedEventArgs(
                    asyncState.SectionsCollectionReturn,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // This callback is raised without the null check the other completions use.
                // Whether a null handler is tolerated depends on EventHelper.SafeRaise.
                EventHelper.SafeRaise(asyncState.GetReportSectionsByReportIdCompletedCallback, this, eventArgs,
                    TraceTopics.Reporting);
            }
        }

        /// <summary>
        ///     Modifies a single instance of a _section
        /// </summary>
        /// <param name="reportReportSectionParameters">UpdateReportSectionParameters object</param>
        /// <returns>Section finished modifying from the config database</returns>
        private ReportSection UpdateReportSectionImpl(UpdateReportSectionParameters reportReportSectionParameters)
        {
            using (TraceTopics.Reporting.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(reportReportSectionParameters, "reportSection");

                    TransactionData localTransactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.SectionTable.UpdateSectionsSproc,
                        TransactionName = ReportingDatabaseConstants.SectionTable.UpdateSectionsSproc
                    };

                    // name of catalog server used to run sproc
                    _TransactionClient.TransactionSettingsTransactionScope.Provider =
                        ReportingDatabaseConstants.BaseTable.TransProvider;

                    // indicate not a read-only operation
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;

                    // don't request column header info, it is very slow since opening
                    // the result set requires at least 2 more roundtrips to server to do this.
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation =
                        ReportingDatabaseConstants.DataSource;

                    TransactionParameter transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportSectionParameters.Id.ToString()
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportSectionParameters.ReportId.ToString()
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportSectionParameters.Name
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportReportSectionParameters.IsVisible.ToString()
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    // The version goes as an NChar string after visibility and before the user id.
                    // This ordering differs from the add call and must match the update procedure.
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportSectionParameters.Version.ToString()
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    //now add the user ID
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = _Session.UserId
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    //return values
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Return,
                        DataType = ParameterDataType.Integer
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Return,
                        DataType = ParameterDataType.String
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", localTransactionData.TransactionName, localTransactionData.ToString());
                    int sectionResult = 0;
                    if (_TransactionClient.Execute(ref localTransactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", localTransactionData.ReturnCode);
                        if (localTransactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // A zero return code alone does not mean the update was applied. Row
                            // 7, column 3 of the first result table must also parse as 0. A null
                            // cell or non-numeric text leaves sectionResult at 0 but fails the
                            // condition, so it falls through to the out-of-date error below.
                            if (localTransactionData.ResultSet.Tables[0].Rows[7].ItemArray[3] != null &&
                                int.TryParse(localTransactionData.ResultSet.Tables[0].Rows[7].ItemArray[3].ToString(),
                                    out sectionResult) &&
                                sectionResult == 0)
                            {
                                DateTime lastModifiedDate = DateTime.Now;

                                // The update reads its last-modified date from row 6, not row 5 as
                                // the add does. Keep each procedure's row positions paired with
                                // its own result layout.
                                if ((localTransactionData.ResultSet.Tables[0].Rows.Count > 0) &&
                                    (localTransactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0))
                                {
                                    lastModifiedDate = Utilities.ExtractDateTime(localTransactionData, 0, 6, 3,
                                        string.Empty, _TransactionClient, TraceTopics.Reporting);
                                }

                                // The cached copy keeps the version the caller sent. It is not
                                // read back from the server.
                                var updatedReportSection = new ReportSection(reportReportSectionParameters.Id,
                                    reportReportSectionParameters.Name, reportReportSectionParameters.ReportId,
                                    reportReportSectionParameters.IsVisible, reportReportSectionParameters.Version,
                                    _Session.UserId, lastModifiedDate);

                                // The indexer overwrites or inserts, so an update of a section
                                // that is not yet cached still caches it.
                                lock (_SectionCacheLock)
                                {
                                    _SectionCache[updatedReportSection.Id] = updatedReportSection;
                                }
                                return updatedReportSection;
                            }
                            // A parsed value of 1 is reported as a deleted item. Any other nonzero
                            // value, or a value that would not parse, is reported as an
                            // out-of-date item.
                            if (sectionResult == 1)
                            {
                                _TransactionClient.LastError =
                                    string.Format("The result Condition indicated an error.  Error Details: Item Deleted. Result Condition: {0}",
                                        sectionResult);
                                var dataFormatException = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(dataFormatException,
                                    "Error executing transaction. Message: {}", _TransactionClient.LastError);
                                throw dataFormatException;
                            }
                            _TransactionClient.LastError =
                                string.Format("The result Condition indicated an error.  Error Details: Item out of date. Result Condition: {0}",
                                    sectionResult);
                            var dataFormatExceptionOutOfDate = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(dataFormatExceptionOutOfDate, "Error executing transaction. Message: {}",
                                _TransactionClient.LastError);
                            throw dataFormatExceptionOutOfDate;
                        }
                        _TransactionClient.LastError =
                            string.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                                localTransactionData.ReturnCode);
                        var dataGeneralException = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(dataGeneralException, "Error executing transaction. Message: {}",
                            _TransactionClient.LastError);
                        throw dataGeneralException;
                    }
                    var iceLibExecutionException = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(iceLibExecutionException, "Error executing transaction. Message: {}",
                        localTransactionData.WarningMessage);
                    _TransactionClient.LastError = localTransactionData.WarningMessage;
                    throw iceLibExecutionException;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        ///     Modifies a single instance of a _section
        /// </summary>
        /// <param name="updateReportSectionParameters">UpdateReportSectionParameters object</param>
        /// <returns>Section finished modifying from the config database</returns>
        public ReportSection UpdateReportSection(UpdateReportSectionParameters updateReportSectionParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(updateReportSectionParameters, "updateReportSectionParameters");
                    return UpdateReportSectionImpl(updateReportSectionParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     issues a command to the Data Layer to update a single section
        /// </summary>
        /// <param name="updateReportSectionParameters">UpdateReportSectionParameters object</param>
        /// <param name="completedCallback">Event that will fire after the function is completed</param>
        /// <param name="userState">An End User defined object that is available in the event of Cancel would you like this back.</param>
        public void UpdateReportSectionAsync(UpdateReportSectionParameters updateReportSectionParameters,
            EventHandler<UpdateReportSectionCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _SectionAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(updateReportSectionParameters, "updateReportSectionParameters");
                    var asyncState = new SectionAsyncState(updateReportSectionParameters, taskId, completedCallback, userState);
                    _SectionAsyncTaskTracker.PerformTask(asyncState, UpdateReportSectionAsyncPerformTask,
                        UpdateReportSectionAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Complete the UpdateReportSectionAsyncPerformTask Method call
        /// </summary>
        /// <param name="asyncState">SectionAsyncState task object grabbed from the AsyncTaskTracker</param>
        private void UpdateReportSectionAsyncPerformTask(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    asyncState.SectionReturn = UpdateReportSectionImpl(asyncState.UpdateReportSectionParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Callback method for UpdateReportSectionAsyncPerformTask.
        /// </summary>
        /// <param name="asyncState">State object to provide to the Callback.</param>
        private void UpdateReportSectionAsyncCompleted(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new UpdateReportSectionCompletedEventArgs(asyncState.SectionReturn,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.UpdateReportSectionCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.UpdateReportSectionCompletedCallback, this, eventArgs,
                        TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        ///     Delete a single instance of a _section
        /// </summary>
        /// <param name="reportSectionId">Section id with the primary keys to delete from the database.</param>
        /// <returns>True if delete was successfull otherwise false</returns>
        private bool DeleteReportSectionImpl(Guid reportSectionId)
        {
            using (TraceTopics.Reporting.scope())
            {
                try
                {
                    // Guid is a value type and is never null, so this guard cannot reject
                    // Guid.Empty. An empty id goes to the server as its all-zero string form.
                    Guard.ArgumentNotNull(reportSectionId, "reportSectionId");

                    TransactionData localTransactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.SectionTable.DeleteSectionsSproc,
                        TransactionName = ReportingDatabaseConstants.SectionTable.DeleteSectionsSproc
                    };

                    // name of catalog server used to run sproc
                    _TransactionClient.TransactionSettingsTransactionScope.Provider =
                        ReportingDatabaseConstants.BaseTable.TransProvider;

                    // indicate not a read-only operation
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;

                    // don't request column header info, it is very slow since opening
                    // the result set requires at least 2 more roundtrips to server to do this.
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation =
                        ReportingDatabaseConstants.DataSource;

                    TransactionParameter transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportSectionId.ToString()
                    };
                    // Delete sends only the id and a single NChar return slot.
                    localTransactionData.Parameters.Add(transactionParameter);

                    //return values
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Return,
                        DataType = ParameterDataType.String
                    };
                    localTransactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", localTransactionData.TransactionName, localTransactionData.ToString());

                    if (_TransactionClient.Execute(ref localTransactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", localTransactionData.ReturnCode);
                        if (localTransactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // Remove does nothing when the id is not cached, so a successful
                            // server delete always reports true here. Failures are thrown, not
                            // returned as false.
                            lock (_SectionCacheLock)
                            {
                                _SectionCache.Remove(reportSectionId);
                            }

                            return true;
                        }
                        _TransactionClient.LastError =
                            string.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                                localTransactionData.ReturnCode);
                        var dataGeneralException = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(dataGeneralException, "Error executing transaction. Message: {}",
                            _TransactionClient.LastError);
                        throw dataGeneralException;
                    }
                    var iceLibExecutionException = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(iceLibExecutionException, "Error executing transaction. Message: {}",
                        localTransactionData.WarningMessage);
                    _TransactionClient.LastError = localTransactionData.WarningMessage;
                    throw iceLibExecutionException;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        ///     Delete a single instance of a _section
        /// </summary>
        /// <param name="sectionId">Section id with the primary keys to delete from the database.</param>
        /// <returns>True if delete was successfull otherwise false</returns>
        public bool DeleteReportSection(Guid sectionId)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // As in the private method, this guard on a Guid never fails.
                    Guard.ArgumentNotNull(sectionId, "sectionId");
                    return DeleteReportSectionImpl(sectionId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Async Method to delete a single instance of a _section
        /// </summary>
        /// <param name="sectionId">Section id with the primary keys to delete from the database.</param>
        /// <param name="completedCallback">Event that will fire after the function is completed</param>
        /// <param name="userState">An End User defined object that is available in the event of Cancel would you like this back.</param>
        public void DeleteReportSectionAsync(Guid sectionId,
            EventHandler<DeleteReportSectionCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _SectionAsyncTaskTracker.CreateTaskId();

            // Same scopes as the other async entry points, opened in the reverse order.
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.SessionIdFromSession(_Session))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(sectionId, "sectionId");

                    var asyncState = new SectionAsyncState(sectionId, taskId, completedCallback, userState);
                    _SectionAsyncTaskTracker.PerformTask(asyncState, DeleteReportSectionAsyncPerformTask,
                        DeleteReportSectionAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Complete the DeleteReportSectionAsyncPerformTask Method call
        /// </summary>
        /// <param name="asyncState">SectionAsyncState task object grabbed from the AsyncTaskTracker</param>
        private void DeleteReportSectionAsyncPerformTask(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Only true can be stored here; failures arrive through the exception instead.
                    asyncState.SectionDeleteCompleted = DeleteReportSectionImpl(asyncState.DeleteSectionId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Callback method for DeleteReportSectionAsyncPerformTask.
        /// </summary>
        /// <param name="asyncState">State object to provide to the Callback.</param>
        private void DeleteReportSectionAsyncCompleted(SectionAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // SectionDeleteCompleted stays false when the delete threw or was cancelled.
                var eventArgs = new DeleteReportSectionCompletedEventArgs(
                    asyncState.SectionDeleteCompleted,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.DeleteReportSectionCompletedCallback != null)
                {
                    EventHelper.SafeRaise(asyncState.DeleteReportSectionCompletedCallback, this, eventArgs,
                        TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        ///     Builds the report object.
        /// </summary>
        /// <param name="dataRow">A data row to build a report section object off of</param>
        /// <returns>A reportSection object with all of the dataRow provided elements filled out correctly</returns>
        private static ReportSection BuildReportSectionObject(DataRow dataRow)
        {
            try
            {
                Guard.ArgumentNotNull(dataRow, "dataRow");

                // Visibility is read as an integer and then converted to bool. The field names
                // depend on the lowercasing done during the listing.
                return new ReportSection
                    (Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.SectionTable.IdField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.SectionTable.NameField]),
                    Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.SectionTable.ReportIdField]),
                    Utilities.DataRowValueToBoolean(
                        Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.SectionTable.VisibleField])),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.SectionTable.VersionField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.SectionTable.LastModifiedUserField])
                    , Utilities.DataRowValueToDateTime(dataRow[ReportingDatabaseConstants.SectionTable.LastModifiedDateField]));
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        #region Nested type: SectionAsyncState

        /// <summary>
        ///     Async Section State
        /// </summary>
        private class SectionAsyncState : AsyncTaskState
        {
            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly EventHandler<AddReportSectionCompletedEventArgs> AddReportSectionCompletedCallback;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly EventHandler<GetReportSectionsCompletedEventArgs> GetReportSectionsCompletedCallback;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly EventHandler<GetReportSectionByIdCompletedEventArgs> GetReportSectionByIdCompletedCallback;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly EventHandler<GetReportSectionsByReportIdCompletedEventArgs> GetReportSectionsByReportIdCompletedCallback;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly EventHandler<UpdateReportSectionCompletedEventArgs> UpdateReportSectionCompletedCallback;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly EventHandler<DeleteReportSectionCompletedEventArgs> DeleteReportSectionCompletedCallback;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly AddReportSectionParameters AddReportSectionParameters;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly bool RefreshSectionCache;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly Guid DeleteSectionId;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly UpdateReportSectionParameters UpdateReportSectionParameters;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly GetReportSectionByIdParameters GetReportSectionByIdParameters;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public readonly GetReportSectionsByReportIdParameters GetReportSectionsByReportIdParameters;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public ReadOnlyCollection<ReportSection> SectionsCollectionReturn;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public ReportSection SectionReturn;

            /// <summary>
            ///     Section Async State for the Section Manager
            /// </summary>
            public bool SectionDeleteCompleted;

            /// <summary>
            ///     Constructor for the class.
            /// </summary>
            /// <param name="refreshCache">
            ///     Parameter to instruct the SectionManager whether to load the cache or actually request a
            ///     refresh of the cache with new data from the server
            /// </param>
            /// <param name="taskId">The task unique identifier.</param>
            /// <param name="completedCallback">The completed callback method that should be invoked when the task is completed.</param>
            /// <param name="userState">The user state.</param>
            public SectionAsyncState(bool refreshCache, long taskId,
                EventHandler<GetReportSectionsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                // Used for the plain listing, whether or not the cache is refreshed.
                GetReportSectionsCompletedCallback = completedCallback;
                RefreshSectionCache = refreshCache;
            }

            /// <summary>
            ///     Constructor for the class.
            /// </summary>
            /// <param name="getReportSectionByIdParameters">Parameters necessary to get a report section.</param>
            /// <param name="taskId">The task unique identifier.</param>
            /// <param name="completedCallback">The completed callback method that should be invoked when the task is completed.</param>
            /// <param name="userState">The user state.</param>
            public SectionAsyncState(GetReportSectionByIdParameters getReportSectionByIdParameters, long taskId,
                EventHandler<GetReportSectionByIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportSectionByIdParameters = getReportSectionByIdParameters;
                GetReportSectionByIdCompletedCallback = completedCallback;
            }

            /// <summary>
            ///     Constructor for the class.
            /// </summary>
            /// <param name="getReportSectionsByReportIdParameters">Parameters necessary to get the sections of a report.</param>
            /// <param name="taskId">The task unique identifier.</param>
            /// <param name="completedCallback">The completed callback method that should be invoked when the task is completed.</param>
            /// <param name="userState">The user state.</param>
            public SectionAsyncState(GetReportSectionsByReportIdParameters getReportSectionsByReportIdParameters, long taskId,
                EventHandler<GetReportSectionsByReportIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportSectionsByReportIdParameters = getReportSectionsByReportIdParameters;
                GetReportSectionsByReportIdCompletedCallback = completedCallback;
            }

            /// <summary>
            ///     Constructor for the class.
            /// </summary>
            /// <param name="addReportSectionParameters">Object that holds everything that is needed for a adding a section</param>
            /// <param name="taskId">The task unique identifier.</param>
            /// <param name="completedCallback">The completed callback method that should be invoked when the task is completed.</param>
            /// <param name="userState">The user state.</param>
            public SectionAsyncState(AddReportSectionParameters addReportSectionParameters, long taskId,
                EventHandler<AddReportSectionCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                AddReportSectionParameters = addReportSectionParameters;
                AddReportSectionCompletedCallback = completedCallback;
            }

            /// <summary>
            ///     Constructor for the class.
            /// </summary>
            /// <param name="updateReportSectionParameters">Object that holds everything that is needed for updating a section</param>
            /// <param name="taskId">The task unique identifier.</param>
            /// <param name="completedCallback">The completed callback method that should be invoked when the task is completed.</param>
            /// <param name="userState">The user state.</param>
            public SectionAsyncState(UpdateReportSectionParameters updateReportSectionParameters, long taskId,
                EventHandler<UpdateReportSectionCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                UpdateReportSectionParameters = updateReportSectionParameters;
                UpdateReportSectionCompletedCallback = completedCallback;
            }

            /// <summary>
            ///     Constructor for the class.
            /// </summary>
            /// <param name="sectionId">The section identifier.</param>
            /// <param name="taskId">The task unique identifier.</param>
            /// <param name="completedCallback">The completed callback method that should be invoked when the task is completed.</param>
            /// <param name="userState">The user state.</param>
            public SectionAsyncState(Guid sectionId, long taskId,
                EventHandler<DeleteReportSectionCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                // Used only by the delete path.
                DeleteSectionId = sectionId;
                DeleteReportSectionCompletedCallback = completedCallback;
            }
        }

        #endregion
    }
}
