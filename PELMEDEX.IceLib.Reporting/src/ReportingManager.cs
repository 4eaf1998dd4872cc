/*
 * Gives each Session one ReportingManager that fetches the reporting proxy URI and downloads
 * Crystal Report templates, either on the caller's thread or through an AsyncTaskTracker. Each
 * async call creates a task id, packs its inputs into an AsyncReportingManagerState, and hands the
 * tracker a work method and a completion method. The work method stores its result on that state,
 * and the completion method builds the event args from it and raises the caller's callback. A
 * template download looks up the report's file name, expands a ${ReportFilePath} token from a
 * server parameter cached on the instance, and then pulls the file through FileTransfer.
 */
namespace PELMEDEX.IceLib.Reporting
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using Crystal;
    using PELMEDEX.IceLib.Connection;

    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.IceLib.Internal.Messages;
    using PELMEDEX.IceLib.Reporting.Internal;
    using Metadata;

    /// <summary>
    /// Manages reporting functionality for a user.
    /// </summary>
    public class ReportingManager
    {
        #region Public static methods

        /// <summary>
        /// Gets the <see cref="ReportingManager"/> instance associated
        /// with the specified <paramref name="session"/> object.
        /// </summary>
        /// <param name="session">A <see cref="Session"/> object.</param>
        public static ReportingManager GetInstance(Session session)
        {
            // The static cache is keyed by session, so repeated calls for a session it still holds
            // return the same manager, together with its cached report file path.
            return _ReportingManagerCache.GetOrCreate(session, () => new ReportingManager(session));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the session associated with this <see cref="ReportingManager"/> instance.
        /// </summary>
        public Session Session
        {
            get { return _Session; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Downloads the Crystal Report template associated with the specified report.
        /// </summary>
        /// <param name="reportId">The id of the report.</param>
        /// <returns>The path of the downloaded template.</returns>
        internal string DownloadCrystalReportTemplate(Guid reportId)
        {
            Guard.ArgumentNotNull(reportId, "reportId");

            // Returns an empty string when no template path can be found or resolved, and lets
            // download errors propagate.
            return this.DownloadCrystalReportTemplateImpl(reportId);
        }

        /// <summary>
        /// Returns once the work is queued; the path, error and cancel flag reach completedCallback
        /// as DownloadCrystalReportTemplateCompletedEventArgs. Exceptions thrown while queuing are
        /// traced and rethrown to the caller.
        /// </summary>
        internal void DownloadCrystalReportTemplateAsync(Guid reportId, EventHandler<DownloadCrystalReportTemplateCompletedEventArgs> completedCallback, Object userState)
        {
            // The task id is created before the trace context so this call's trace lines and the
            // worker's, which reopen the context from asyncState.TaskId, share one id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    TraceTopics.Reporting.status("UserId={}, ReportId={}.", _Session.UserId, reportId);
                    // This constructor sets only the download callback; the URI callback on the
                    // state stays null.
                    AsyncReportingManagerState asyncState = new AsyncReportingManagerState(reportId, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, DownloadCrystalReportTemplateAsyncPerformTask, DownloadCrystalReportTemplateAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e, "UserId={}, ReportId={}.", _Session.UserId, reportId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs as the tracker's work step; the path is left on the state because the completion
        /// step reads it from there.
        /// </summary>
        private void DownloadCrystalReportTemplateAsyncPerformTask(AsyncReportingManagerState asyncState)
        {
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("UserId={}, ReportId={}.", _Session.UserId, asyncState.ReportId);
                try
                {
                    asyncState.DownloadedCrystalReportTemplatePath = this.DownloadCrystalReportTemplateImpl(asyncState.ReportId);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e, "UserId={}, ReportId={}.", _Session.UserId, asyncState.ReportId);
                    // The exception is traced and rethrown rather than swallowed, leaving the
                    // tracker to deal with it before the completion step reads the state's
                    // Exception and Cancelled values.
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs after the work step; when no callback was given nothing is raised. The report id is
        /// passed to EventHelper as extra trace context.
        /// </summary>
        private void DownloadCrystalReportTemplateAsyncCompleted(AsyncReportingManagerState asyncState)
        {
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                EventHandler<DownloadCrystalReportTemplateCompletedEventArgs> callback = asyncState.DownloadCrystalTemplateCompletedCallback;
                if (callback != null)
                {
                    DownloadCrystalReportTemplateCompletedEventArgs e = new DownloadCrystalReportTemplateCompletedEventArgs(asyncState.DownloadedCrystalReportTemplatePath, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(callback, this, e, TraceTopics.Reporting, new object[] { asyncState.ReportId });
                }
            }
        }

        /// <summary>
        /// Gets the base URI of the service.
        /// </summary>
        /// <returns>The base URI of the service.</returns>
        internal string GetReportingProxyUri()
        {
            return this.GetReportingProxyUriImpl();
        }

        /// <summary>
        /// Same queue, work and completion pattern as the template download, carrying the base URI
        /// instead of a path.
        /// </summary>
        internal void GetReportingProxyUriAsync(EventHandler<GetReportingProxyUriCompletedEventArgs> completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    TraceTopics.Reporting.status("UserId={}", _Session.UserId);
                    AsyncReportingManagerState asyncState = new AsyncReportingManagerState(taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, GetReportingProxyUriAsyncPerformTask, GetReportingProxyUriAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e, "UserId={}", _Session.UserId);
                    throw;
                }
            }
        }

        private void GetReportingProxyUriAsyncPerformTask(AsyncReportingManagerState asyncState)
        {
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("UserId={}", _Session.UserId);
                try
                {
                    asyncState.ReportingProxyUri = this.GetReportingProxyUriImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e, "UserId={}", _Session.UserId);
                    throw;
                }
            }
        }

        private void GetReportingProxyUriAsyncCompleted(AsyncReportingManagerState asyncState)
        {
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                EventHandler<GetReportingProxyUriCompletedEventArgs> callback = asyncState.GetReportingProxyUriCompletedCallback;
                if (callback != null)
                {
                    // On a run with no error and no cancel, these args require a non-null URI and
                    // throw from their constructor if the server returned null.
                    GetReportingProxyUriCompletedEventArgs e = new GetReportingProxyUriCompletedEventArgs(asyncState.ReportingProxyUri, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(callback, this, e, TraceTopics.Reporting, new object[] { asyncState.ReportId });
                }
            }
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Asks the session's feature settings whether the server supports Reporting at feature
        /// version 1.
        /// </summary>
        public bool SupportsAllSites
        {
            get
            {
                return _Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.Reporting, 1);
            }
        }

        #endregion        

        #region Private fields

        /// <summary>
        /// Static, so one cache is shared by every session in the process.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, ReportingManager> _ReportingManagerCache = new ManagedWeakReferenceCache<Session, ReportingManager>(TraceTopics.Reporting);

        private readonly Session _Session;
        /// <summary>
        /// Filled lazily by GetReportFilePathServerParameter; it stays null after a failed fetch,
        /// so the next download tries the server again.
        /// </summary>
        private String _ReportFilePath;
        private readonly AsyncTaskTracker<AsyncReportingManagerState> _AsyncTaskTracker;
        #endregion

        #region Private methods

        /// <summary>
        /// Private constructor.
        /// </summary>
        private ReportingManager(Session session)
        {
            _Session = session;
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncReportingManagerState>(_Session);
        }

        /// <summary>
        /// Downloads the report template.
        /// </summary>
        /// <param name="reportId">The id of the report.</param>
        /// <returns>The name of the downloaded template.</returns>
        private string DownloadCrystalReportTemplateImpl(Guid reportId)
        {
            string templateFileName = string.Empty;
            // Empty both when no report master exists for the id and when the lookup threw, since
            // GetCrystalReportTemplatePath swallows errors.
            string rawReportPath = GetCrystalReportTemplatePath(reportId);
            if (string.IsNullOrEmpty(rawReportPath))
            {
                TraceTopics.Reporting.status("Could not retrieve template path for report with ID {}", reportId.ToString());
                return string.Empty;
            }

            // The culture is only written to the trace here; the download below does not use it.
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentUICulture;
            TraceTopics.Reporting.verbose("ApplicationUICulture is {}", cultureInfo.Name);

            string reportTemplatePath = FormatReportTemplatePath(rawReportPath);
            var fileTransfer = new FileTransfer(_Session);
            try
            {
                // The server URL, file name, ETag and MD5 returned here fill the transfer settings
                // below.
                FileTransfer.ServerFilePath filePath = fileTransfer.GetDownloadFilePath(reportTemplatePath, Connection.ServerFileType.Reports, true);
                var settings = new FileTransferSettings
                {
                    FilePath = filePath.ServerUrl,
                    ServerFilePath = filePath.ServerFileName,
                    ETag = filePath.ETag,
                    Md5Hash = filePath.Md5Hash,
                    FileType = Connection.ServerFileType.Reports,
                    CacheFileType = FileCacheHelper.CacheFileType.Image,
                    Key = Path.GetFileName(filePath.ServerFileName),
                    UseFallbackMethod = false,
                    AllowStaleData = false,
                    IgnoreETagCheck = false
                };

                // The inner handler only traces and rethrows; the outer finally disposes the
                // FileTransfer whether the download succeeds or fails.
                try
                {
                    TraceTopics.Reporting.verbose("Report template location on server:'{}'", filePath.ServerFileName);
                    FileTransfer.DownloadResults results = fileTransfer.DownloadSharedFile(settings);
                    templateFileName = results.FileName;
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }
            finally
            {
                fileTransfer.Dispose();
            }
            // The local file name reported by the download, not the server path.
            return templateFileName;
        }

        /// <summary>
        /// Asks ReportManager for the report master and returns its FileName. Any exception is
        /// traced under the Session topic and dropped, so a failure looks the same as a missing
        /// report: an empty string.
        /// </summary>
        private string GetCrystalReportTemplatePath(Guid reportId)
        {
            string rawReportPath = String.Empty;

            try
            {
                var parms = new GetReportMasterByIdParameters(reportId);
                var reportMaster = ReportManager.GetInstance(_Session).GetReportMasterById(parms);
                if (reportMaster != null)
                {
                    rawReportPath = reportMaster.FileName;
                }
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
            }
            
            return rawReportPath;
        }

        /// <summary>
        /// Expands every ${ReportFilePath} token with the server parameter, e.g.
        /// "${ReportFilePath}\Sales.rpt" with parameter "\\ic1\Reports" gives
        /// "\\ic1\Reports\Sales.rpt". Paths without the token are returned unchanged, and an
        /// unavailable parameter yields an empty string.
        /// </summary>
        private string FormatReportTemplatePath(string reportPath)
        {
            if (string.IsNullOrEmpty(reportPath))
            {
                TraceTopics.Reporting.error("Report path was null or empty");
                return string.Empty;
            }

            string filePath = string.Empty;
            if (reportPath.Contains("${ReportFilePath}"))
            {
                string replaceValue = GetReportFilePathServerParameter();
                if (string.IsNullOrEmpty(replaceValue))
                {
                    return string.Empty;
                }

                filePath = reportPath.Replace("${ReportFilePath}", replaceValue);
            }
            else
            {
                filePath = reportPath;
            }

            return filePath;
        }

        /// <summary>
        /// Fetches the ReportFilePath server parameter once per manager and keeps it in
        /// _ReportFilePath; only the first returned entry is used. On failure it logs an error and
        /// returns the field as it stands, which is null if it was never filled.
        /// </summary>
        private string GetReportFilePathServerParameter()
        {
            if (string.IsNullOrEmpty(_ReportFilePath))
            {
                var serverParameters = new Connection.Extensions.ServerParameters(_Session);
                var serverParameterList = serverParameters.GetServerParameters(new[] { "ReportFilePath" });

                if (serverParameterList == null || serverParameterList.Count == 0)
                {
                    TraceTopics.Reporting.error("Failed to retrieve server parameter, ReportFilePath");
                }
                else
                {
                    // Replaces ${SERVERNAME} with the session's server, e.g.
                    // "\\${SERVERNAME}\Reports" with ICServer "ic1" becomes "\\ic1\Reports".
                    _ReportFilePath = serverParameterList[0].Value.Replace("${SERVERNAME}", _Session.ICServer);
                }
            }

            return _ReportFilePath;
        }

        /// <summary>
        /// Gets the base URI of the service.
        /// </summary>
        /// <returns>The base URI of the service.</returns>
        private string GetReportingProxyUriImpl()
        {
            GetReportingProxyUriRequest request = new GetReportingProxyUriRequest();
            // The session throws if the server answers with an error, so only a successful
            // response reaches the return, and its BaseUri is passed through unchanged.
            GetReportingProxyUriResponse response = _Session.SendMessageAndThrowIfError<GetReportingProxyUriRequest, GetReportingProxyUriResponse>(request);
            return response.BaseUri;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// One state type serves both operations. Each constructor fills only its own callback,
        /// ReportId is set only for downloads, and the result fields are written by the work step
        /// and read by the completion step.
        /// </summary>
        private class AsyncReportingManagerState : AsyncTaskState
        {
            public AsyncReportingManagerState(Guid reportId, long taskId, EventHandler<DownloadCrystalReportTemplateCompletedEventArgs> completedCallback, Object userState)
                : base(taskId, userState)
            {
                ReportId = reportId;
                DownloadCrystalTemplateCompletedCallback = completedCallback;
            }

            public AsyncReportingManagerState(long taskId, EventHandler<GetReportingProxyUriCompletedEventArgs> completedCallback, Object userState)
                : base(taskId, userState)
            {
                GetReportingProxyUriCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The callback method for when the <see cref="ReportingManager.DownloadCrystalReportTemplateAsync"/> method is completed.
            /// </summary>
            public EventHandler<DownloadCrystalReportTemplateCompletedEventArgs> DownloadCrystalTemplateCompletedCallback;

            /// <summary>
            /// The callback method for when the <see cref="ReportingManager.GetReportingProxyUriAsync"/> method is completed.
            /// </summary>
            public EventHandler<GetReportingProxyUriCompletedEventArgs> GetReportingProxyUriCompletedCallback;

            /// <summary>
            /// The ID of the report.
            /// </summary>
            public Guid ReportId;

            /// <summary>
            /// The path to the report after it is downloaded.
            /// </summary>
            public String DownloadedCrystalReportTemplatePath;

            /// <summary>
            /// The base URI of the service;
            /// </summary>
             public String ReportingProxyUri;
        }

        #endregion
    }
}
