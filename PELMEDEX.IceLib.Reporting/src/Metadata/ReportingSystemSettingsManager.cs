/*
 * Reads and updates the reporting system settings through stored procedures and keeps the last
 * result in an in-memory cache. GetInstance reuses a manager per Session from a static cache, and
 * each manager owns one TransactionClient whose transaction-scope settings are set, used and reset
 * while a Monitor lock on that client is held. Reads return the cached settings unless a refresh
 * is asked for or nothing is cached yet; otherwise they run the get procedure and build the
 * settings from the first row of the second result set. Updates send the caller's values, check
 * the return code and the result condition, then re-read from the database so the cache matches
 * what was stored. The Async variants run the same Impl methods through an AsyncTaskTracker,
 * passing inputs and results in a ReportingSystemSettingsAsyncState and then raising the caller's
 * completion callback.
 */
using System;
using System.Data;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class ReportingSystemSettingsManager
    {
        /// <summary>
        /// Static cache keyed by Session, so GetInstance called twice with the same session yields
        /// the stored manager rather than building a second TransactionClient.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, ReportingSystemSettingsManager> _MetaDataReportSystemSettingsManagerCache = new ManagedWeakReferenceCache<Session, ReportingSystemSettingsManager>(TraceTopics.Reporting);

        /// <summary>
        /// Schedules the Async methods: each run pairs a perform delegate, which does the work,
        /// with a completed delegate, which raises the caller's callback.
        /// </summary>
        private readonly AsyncTaskTracker<ReportingSystemSettingsAsyncState> _ReportingSystemSettingsAsyncTaskTracker;
        private readonly Session _Session;
        /// <summary>
        /// Shared by reads and updates. Its scope settings are changed on every call, so every use
        /// happens between Monitor.Enter and Monitor.Exit on this same object.
        /// </summary>
        private readonly TransactionClient _TransactionClient;

        /// <summary>
        /// Last settings built by a read or an update. It stays null until a read finds a row, and
        /// the fast path in GetReportingSystemSettingsImpl reads it without taking the lock.
        /// </summary>
        private ReportingSystemSettings _ReportingSystemSettingsCache;

        /// <summary>
        /// One state type serves both operations. The get constructor fills RefreshCache and the
        /// get callback, the update constructor fills the parameters and the update callback, and
        /// the fields of the other operation keep their defaults.
        /// </summary>
        private class ReportingSystemSettingsAsyncState : AsyncTaskState
        {
            public readonly EventHandler<GetReportSystemSettingsCompletedEventArgs> GetReportSystemSettingsCompletedCallback;
            public readonly EventHandler<UpdateReportingSystemSettingsCompletedEventArgs> UpdateReportSystemSettingsCompletedCallback;
            public readonly bool RefreshCache;
            /// <summary>
            /// Written by the perform method on the worker side and read by the completed method
            /// when building the event args. It is left null if the Impl call throws.
            /// </summary>
            public ReportingSystemSettings ReportingSystemSettingsReturn;
            public readonly UpdateReportingSystemSettingsParameters UpdateReportingSystemSettingsParameters;

            public ReportingSystemSettingsAsyncState(bool refreshCache, long taskId, EventHandler<GetReportSystemSettingsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportSystemSettingsCompletedCallback = completedCallback;
                RefreshCache = refreshCache;
            }

            public ReportingSystemSettingsAsyncState(UpdateReportingSystemSettingsParameters updateReportingSystemSettingsParameters, long taskId, EventHandler<UpdateReportingSystemSettingsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                UpdateReportingSystemSettingsParameters = updateReportingSystemSettingsParameters;
                UpdateReportSystemSettingsCompletedCallback = completedCallback;
            }
        }

        /// <summary>
        /// Private, so instances come only from GetInstance through the session cache. Any failure,
        /// including a null session, is traced and rethrown.
        /// </summary>
        private ReportingSystemSettingsManager(Session session)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");

                _Session = session;

                _ReportingSystemSettingsAsyncTaskTracker = new AsyncTaskTracker<ReportingSystemSettingsAsyncState>(session);
                _TransactionClient = new TransactionClient(_Session);

                // UserId is set once on the global scope. The Reset calls in the Impl methods
                // clear only the transaction scope, so this value holds for the life of the
                // manager.
                _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Session associated with metadata manager.
        /// </summary>
        public Session Session
        {
            get { return _Session; }
        }

        /// <summary>
        /// Guards against null before the cache lookup, because the session is the cache key and is
        /// also captured by the factory lambda that builds a new manager.
        /// </summary>
        public static ReportingSystemSettingsManager GetInstance(Session session)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");

                return _MetaDataReportSystemSettingsManagerCache.GetOrCreate(session, () => new ReportingSystemSettingsManager(session));
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Retrieve the Report Reporting System Settings.
        /// </summary>
        /// <returns><see cref="ReportingSystemSettings"/> Object.</returns>
        private ReportingSystemSettings GetReportingSystemSettingsImpl(bool refreshCache)
        {
            object dataCacheSync = new object();

            using (TraceTopics.Reporting.scope())
            {
                // Fast path: with refreshCache false and a cached value present, the call returns
                // without a lock or a database round trip. A refresh, or an empty cache, falls
                // through to the procedure call.
                if (refreshCache == false)
                {
                    if (_ReportingSystemSettingsCache != null)
                    {
                        return _ReportingSystemSettingsCache;
                    }
                }

                // Locks the shared client so that a concurrent read or update cannot change its
                // scope settings mid-transaction. Monitor is reentrant, which lets the update path
                // call back into this method while it still holds the lock.
                System.Threading.Monitor.Enter(_TransactionClient);
                try
                {
                    TransactionData transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.ReportSystemSettingTable.GetSystemSettingSproc,
                        TransactionName = ReportingDatabaseConstants.ReportSystemSettingTable.GetSystemSettingSproc
                    };

                    // Read configuration: read-only, with row-set metadata on both scopes, the
                    // reporting data source and the config timeout. Only the transaction-scope
                    // values are cleared again in the finally block.
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = true;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    _TransactionClient.TransactionSettingsTransactionScope.Timeout = ReportingDatabaseConstants.BaseTable.ReportConfigTranProviderTimeoutSeconds;

                    // Single input parameter carrying the release version.
                    TransactionParameter version = new TransactionParameter
                    {
                        Type = ParameterType.In,
                    };

                    // With ReleaseVersion null or empty the parameter is sent typed as String with
                    // no Value assigned. Otherwise it carries the version text.
                    if (String.IsNullOrEmpty(Utilities.ReleaseVersion))
                    {
                        version.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        version.DataType = ParameterDataType.String;
                        version.Value = Utilities.ReleaseVersion;
                    }

                    transactionData.Parameters.Add(version);


                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \n{}", transactionData.TransactionName, transactionData);

                    // Execute returning false skips to the execution error below. True means the
                    // procedure ran, and the result sets still have to be checked.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Sets: ");

                        // check to make sure that there are at least 2 result sets.  If only one is returned, an exception will be throw.
                        if (1 >= transactionData.ResultSet.Tables.Count)
                        {
                            // The detail goes into LastError, while the thrown exception carries
                            // DataFormatErrorString. Example: with one table returned, the message
                            // reads index 1 out of range for 0 result sets, because it prints
                            // Tables.Count - 1.
                            _TransactionClient.LastError = String.Format("The result set format contained an error. The current result set index ({0}) is out of range for the number of result sets ({1}) contained in transactionData.ResultSet.Tables[].", 1, transactionData.ResultSet.Tables.Count - 1);
                            IceLibException dfe = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(dfe, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                            throw dfe;
                        }

                        // dataCacheSync is a new local object on every call, so this lock never
                        // excludes another caller; the Monitor on _TransactionClient taken above
                        // is what keeps reads and updates from rebuilding the cache at once.
                        lock (dataCacheSync)
                        {
                            // Lowers every column name of the settings table before the row is
                            // read, so the field-name lookups in
                            // BuildReportReportingSystemSettingsObject run against lowercase
                            // names.
                            for (int count = 0; count < transactionData.ResultSet.Tables[1].Columns.Count; count++)
                            {
                                transactionData.ResultSet.Tables[1].Columns[count].ColumnName = transactionData.ResultSet.Tables[1].Columns[count].ColumnName.ToLowerInvariant();
                            }

                            // Only the first row is used. When the table has no rows the cache is
                            // left as it was, so the method returns the earlier cached value or
                            // null.
                            if (transactionData.ResultSet.Tables[1].Rows.Count > 0)
                            {
                                _ReportingSystemSettingsCache = BuildReportReportingSystemSettingsObject(transactionData.ResultSet.Tables[1].Rows[0]);
                            }

                        }

                        return _ReportingSystemSettingsCache;
                    }

                    // Reached when Execute fails. The warning message is traced first and then
                    // kept in LastError for callers that inspect the client.
                    IceLibException e = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(e, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw e;
                }
                finally
                {
                    // Clears the transaction-scope settings before releasing the lock, so the next
                    // holder starts from reset values. Running it in finally means this also
                    // happens after the throws above.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                    System.Threading.Monitor.Exit(_TransactionClient);
                }
            }
        }

        /// <summary>
        /// Retrieve the Report System Settings.
        /// </summary>
        /// <returns><see cref="ReportingSystemSettings"/> Object.</returns>
        public ReportingSystemSettings GetReportingSystemSettings()
        {
            // Defaults to no refresh, so a cached value is returned when one exists.
            return GetReportingSystemSettings(false);
        }


        /// <summary>
        /// Retrieve the Report System Settings.
        /// </summary>
        /// <param name="refreshCache">Refresh cache.</param>
        /// <returns><see cref="ReportingSystemSettings"/> Object.</returns>
        public ReportingSystemSettings GetReportingSystemSettings(bool refreshCache)
        {
            // Puts the session id into the trace context for everything logged during the call,
            // including the Impl method's own scope.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    return GetReportingSystemSettingsImpl(refreshCache);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Retrieve the Report System Settings.
        /// </summary>
        public void GetReportingSystemSettingsAsync(EventHandler<GetReportSystemSettingsCompletedEventArgs> completedCallback, object userState)
        {
            GetReportingSystemSettingsAsync(false, completedCallback, userState);
        }

        /// <summary>
        /// Retrieve the Report System Settings.
        /// </summary>
        /// <param name="refreshCache">Refresh cache.</param>
        public void GetReportingSystemSettingsAsync(bool refreshCache, EventHandler<GetReportSystemSettingsCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is made before the trace contexts so they can carry it. The same id is
            // stored in the async state and restored on the worker and completion side.
            long taskId = _ReportingSystemSettingsAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    var asyncState = new ReportingSystemSettingsAsyncState(refreshCache, taskId, completedCallback, userState);
                    // The tracker receives the state, the delegate that does the read and the
                    // delegate that reports it. Exceptions thrown while scheduling are traced and
                    // rethrown to the caller here.
                    _ReportingSystemSettingsAsyncTaskTracker.PerformTask
                       (
                          asyncState,
                          GetReportingSystemSettingsAsyncPerformTask,
                          GetReportingSystemSettingsAsyncCompleted
                       );
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the tracker's side and repeats the session and task trace contexts, because the
        /// caller's using scopes have already ended. The result is left in the state for the
        /// completed method.
        /// </summary>
        private void GetReportingSystemSettingsAsyncPerformTask(ReportingSystemSettingsAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    asyncState.ReportingSystemSettingsReturn = GetReportingSystemSettingsImpl(asyncState.RefreshCache);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the event args from the state's result together with the Exception and Cancelled
        /// values held in the base AsyncTaskState, then raises the callback if one was supplied.
        /// </summary>
        private void GetReportingSystemSettingsAsyncCompleted(ReportingSystemSettingsAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new GetReportSystemSettingsCompletedEventArgs
                   (
                      asyncState.ReportingSystemSettingsReturn,
                      asyncState.Exception,
                      asyncState.Cancelled,
                      asyncState.UserState
                   );

                // A null callback is allowed, and the call then finishes without notifying anyone.
                if (asyncState.GetReportSystemSettingsCompletedCallback != null)
                {
                    asyncState.GetReportSystemSettingsCompletedCallback.SafeRaise(this, args, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Sends the caller's values to the update procedure. On success it rebuilds the cache and
        /// returns a fresh database read, and otherwise it throws with LastError describing the
        /// outcome.
        /// </summary>
        private ReportingSystemSettings UpdateReportReportingSystemSettingsImpl(UpdateReportingSystemSettingsParameters reportSystemSetting)
        {
            using (TraceTopics.Reporting.scope())
            {
                // Same lock as the read path. Because the success branch calls
                // GetReportingSystemSettingsImpl while still inside this block, that nested call
                // re-enters the monitor on the same thread.
                System.Threading.Monitor.Enter(_TransactionClient);
                try
                {
                    TransactionData transactionData = new TransactionData();

                    transactionData.ProcedureName = ReportingDatabaseConstants.ReportSystemSettingTable.UpdateSystemSettingSproc;
                    transactionData.TransactionName = ReportingDatabaseConstants.ReportSystemSettingTable.UpdateSystemSettingSproc;

                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;

                    // Write configuration: not read-only, and row-set metadata off on both scopes.
                    // No timeout is set here, unlike the read path.
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Parameter order matters: id, logo, first day, timeout, version, user, then
                    // the two outputs. The zero-based positions of the outputs, 6 and 7, are the
                    // row indexes read back below.
                    TransactionParameter reportSettingGuidParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportSystemSetting.Id.ToString()
                    };
                    transactionData.Parameters.Add(reportSettingGuidParameter);

                    TransactionParameter logoParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                    };

                    // A null logo is sent as a String parameter with no Value, and any other value
                    // is passed as given.
                    if (reportSystemSetting.SystemLogoFile == null)
                    {
                        logoParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        logoParameter.DataType = ParameterDataType.String;
                        logoParameter.Value = reportSystemSetting.SystemLogoFile;
                    }

                    transactionData.Parameters.Add(logoParameter);

                    // Sends the DayOfWeek enum as its integer text, for example Monday becomes
                    // "1". BuildReportReportingSystemSettingsObject casts the stored integer back
                    // the same way.
                    TransactionParameter firstDayOfWekParameter = new TransactionParameter()
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = ((int)reportSystemSetting.FirstDayOfWeek).ToString()
                    };
                    transactionData.Parameters.Add(firstDayOfWekParameter);

                    TransactionParameter timeoutPeriodTimeoutParameter = new TransactionParameter()
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportSystemSetting.TimeoutPeriod.ToString()
                    };
                    transactionData.Parameters.Add(timeoutPeriodTimeoutParameter);

                    // The caller's version is sent as given. The out-of-date error further down is
                    // the outcome reported when the result condition is neither 0 nor 1.
                    TransactionParameter versionParameter = new TransactionParameter()
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportSystemSetting.Version.ToString()
                    };
                    transactionData.Parameters.Add(versionParameter);

                    // The session user is recorded as the modifier, the same value the rebuilt
                    // cache uses for its last-modified user.
                    TransactionParameter userNameGuid = new TransactionParameter()
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = _Session.UserId
                    };
                    transactionData.Parameters.Add(userNameGuid);

                    TransactionParameter dateModifiedParameter = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.DateTime
                    };

                    transactionData.Parameters.Add(dateModifiedParameter);

                    TransactionParameter resultConditionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.Integer
                    };

                    transactionData.Parameters.Add(resultConditionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

                    // Starts at 0, so if the cell is null the else branch below reports "out of
                    // date" with condition 0.
                    int resultCondition = 0;

                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);

                        // A ReturnCode other than Success bypasses the result-condition checks and
                        // reaches the generic error after this block.
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // Reads the result condition from row 7, column 3 of table 0, matching
                            // the position of the resultCondition output. int.TryParse sets the
                            // value to 0 when it fails, so an unparsable cell also ends in the
                            // else branch with condition 0.
                            if (transactionData.ResultSet.Tables[0].Rows[7].ItemArray[3] != null && int.TryParse(transactionData.ResultSet.Tables[0].Rows[7].ItemArray[3].ToString(), out resultCondition) && resultCondition == 0)
                            {
                                // Local current time is the fallback when the procedure returns no
                                // modification date.
                                DateTime dateModified = System.DateTime.Now;

                                // Clears the update's transaction-scope settings before the nested
                                // read, which sets its own read configuration on the same client.
                                _TransactionClient.TransactionSettingsTransactionScope.Reset();

                                // Row 6 matches the position of the dateModified output parameter.
                                // An empty cell keeps the DateTime.Now fallback.
                                if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
                                {
                                    dateModified = Utilities.ExtractDateTime(transactionData, 0, 6, 3, string.Empty, _TransactionClient, TraceTopics.Reporting);
                                }

                                // After a successful update the cache is rebuilt from the caller's
                                // values and then refreshed from the database, so it carries the
                                // version as stored by the procedure.
                                _ReportingSystemSettingsCache = new ReportingSystemSettings(reportSystemSetting.Id, reportSystemSetting.FirstDayOfWeek, reportSystemSetting.SystemLogoFile, _Session.UserId, dateModified, reportSystemSetting.Version, reportSystemSetting.TimeoutPeriod);
                                // The nested read resets and exits the monitor once in its own
                                // finally block. The outer finally then resets again and releases
                                // this method's hold.
                                return GetReportingSystemSettingsImpl(true);
                            }

                            // Condition 1 is reported as the item having been deleted, and every
                            // other non-zero value as the item being out of date. Both paths throw
                            // with DataFormatErrorString and keep the detail in LastError.
                            if (resultCondition == 1)
                            {
                                // data item deleted by another entity.
                                _TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details: Item Deleted. Result Condition: {0}", resultCondition);
                                IceLibException sqe = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(sqe, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                                throw sqe;
                            }
                            else
                            {
                                _TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details: Item out of date. Result Condition: {0}", resultCondition);
                                IceLibException ide = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(ide, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                                throw ide;
                            }
                        }

                        // The procedure ran but returned a non-success code, and that code is
                        // written into LastError.
                        _TransactionClient.LastError = String.Format("The result Condition indicated an error.  Error Details:  Result Condition: {0}", transactionData.ReturnCode);
                        IceLibException dfe = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(dfe, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                        throw dfe;
                    }

                    // Execute returned false, so the warning message becomes LastError, in the
                    // same way as on the read path.
                    IceLibException e = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(e, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw e;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                    System.Threading.Monitor.Exit(_TransactionClient);
                }
            }
        }

        public ReportingSystemSettings UpdateReportingSystemSettings(UpdateReportingSystemSettingsParameters updateReportingSystemSettings)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Null is rejected inside the try, so it is traced by the catch below before
                    // the exception reaches the caller.
                    Guard.ArgumentNotNull(updateReportingSystemSettings, "updateReportingSystemSettings");

                    return UpdateReportReportingSystemSettingsImpl(updateReportingSystemSettings);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        public void UpdateReportingSystemSettingsAsync(UpdateReportingSystemSettingsParameters updateReportingSystemSettings, EventHandler<UpdateReportingSystemSettingsCompletedEventArgs> completedCallback, object userState)
        {
            // The id is taken before the null check, so a rejected call still uses up a task id.
            long taskId = _ReportingSystemSettingsAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    // Checked before scheduling, so a null argument throws on the caller's thread
                    // instead of being delivered later through the callback.
                    Guard.ArgumentNotNull(updateReportingSystemSettings, "updateReportingSystemSettings");

                    var asyncState = new ReportingSystemSettingsAsyncState(updateReportingSystemSettings, taskId, completedCallback, userState);
                    _ReportingSystemSettingsAsyncTaskTracker.PerformTask
                       (
                          asyncState,
                          UpdateReportingSystemSettingsAsyncPerformTask,
                          UpdateReportingSystemSettingsAsyncCompleted
                       );
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the synchronous update on the tracker's side and stores the refreshed settings in
        /// the state. A failure is traced and rethrown, which leaves ReportingSystemSettingsReturn
        /// null.
        /// </summary>
        private void UpdateReportingSystemSettingsAsyncPerformTask(ReportingSystemSettingsAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");

                try
                {
                    asyncState.ReportingSystemSettingsReturn = UpdateReportReportingSystemSettingsImpl(asyncState.UpdateReportingSystemSettingsParameters);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Mirrors the get completion but uses the update event args and callback, which are set
        /// only by the update constructor of the state.
        /// </summary>
        private void UpdateReportingSystemSettingsAsyncCompleted(ReportingSystemSettingsAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new UpdateReportingSystemSettingsCompletedEventArgs
                   (
                      asyncState.ReportingSystemSettingsReturn,
                      asyncState.Exception,
                      asyncState.Cancelled,
                      asyncState.UserState
                   );

                if (asyncState.UpdateReportSystemSettingsCompletedCallback != null)
                {
                    // SafeRaise is passed the Reporting trace topic together with the sender and
                    // args, and the callback is skipped when none was supplied.
                    asyncState.UpdateReportSystemSettingsCompletedCallback.SafeRaise(this, args, TraceTopics.Reporting);
                }
            }
        }

        /// <summary>
        /// Maps one settings row to a ReportingSystemSettings, with arguments in the same order as
        /// the constructor call in the update path: id, first day, logo, last-modified user, date,
        /// version, timeout. The first-day integer is cast straight to DayOfWeek, so 0 gives
        /// Sunday.
        /// </summary>
        private static ReportingSystemSettings BuildReportReportingSystemSettingsObject(DataRow dataRow)
        {
            try
            {
                Guard.ArgumentNotNull(dataRow, "dataRow");

                return new ReportingSystemSettings(
                    Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.ReportSystemSettingTable.IdField]),
                    (DayOfWeek)Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportSystemSettingTable.FirstDayOfWeekField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportSystemSettingTable.LogoField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ReportSystemSettingTable.LastModifiedUserField]),
                    Utilities.DataRowValueToDateTime(dataRow[ReportingDatabaseConstants.ReportSystemSettingTable.LastModifiedDateField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportSystemSettingTable.VersionField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ReportSystemSettingTable.TimeoutPeriodField]));
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }
    }
}
