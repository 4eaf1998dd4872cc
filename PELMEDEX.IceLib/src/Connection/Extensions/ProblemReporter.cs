/*
 * Sends a problem report to the interaction center by uploading a local log file and then sending
 * an email request that names the uploaded file. The constructor checks the file size once, and
 * every submit checks it again before uploading, so a file that changed after construction is
 * still caught. Submit runs the work on the calling thread. SubmitAsync hands the same work to an
 * async task tracker, and a completion method then calls the caller's callback. Both paths share
 * SubmitImpl and wrap it in session trace contexts tagged with this instance's id.
 */
namespace PELMEDEX.IceLib.Connection.Extensions
{
    using System;
    using System.ComponentModel;
    using System.IO;

    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.IceLib.Internal.Messages;

    /// <summary>
    /// Provides a mechanism that allows PELMEDEX to recieve problem report files from interaction center. 
    /// </summary>
    public class ProblemReporter
    {
        private const int _MaxFileSizeMB = 200;
        /// <summary>
        /// 200 * 1024 * 1024 = 209,715,200 bytes; the product fits in int before it widens to long.
        /// </summary>
        private const long _MaxFileSize = _MaxFileSizeMB * 1024 * 1024;
        /// <summary>
        /// An upload failure carrying this error code is rethrown unchanged instead of being
        /// replaced by the generic upload error.
        /// </summary>
        private const int _InsufficientRightsErrorCode = -2147221491;

        /// <summary>
        /// Written into the trace lines so that all logging from one reporter can be matched up
        /// across sync and async calls.
        /// </summary>
        internal readonly InstanceId _InstanceId = new InstanceId();
        private readonly string _Subject;
        private readonly string _Description;
        private readonly string _FilePath;
        private readonly Session _Session;
        /// <summary>
        /// Built from the same session, so async submissions run under that session's tracker.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncProblemReporterState> _AsyncTaskTracker;

        #region ctor

        /// <summary>
        /// Initializes a new instance of the ProblemReporter class with Session,Subject and Description.
        /// </summary>
        /// <param name="session">End user session.</param>
        /// <param name="subject">Issue summary.</param>
        /// <param name="description">Detailed description.</param>
        /// <param name="filePath">Log file path.</param>
        public ProblemReporter(Session session, string subject, string description, string filePath)
        {
            Guard.ArgumentNotNull(session, "session");
            Guard.ArgumentNotNullOrEmptyString(subject, "summary");
            Guard.ArgumentNotNull(filePath, "filePath");

            _Session = session;
            _Subject = subject;
            _Description = description;
            _FilePath = filePath;
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncProblemReporterState>(session);

            // Fails at construction, before any submit, when the file is empty, too large or
            // cannot be read.
            EnforceFileSize(filePath);
        }

        #endregion

        /// <summary>
        /// Only two outcomes leave this method as an IceLibException: a size rule that was broken,
        /// or a file-access failure wrapped with the path. For example, a missing file makes
        /// FileInfo.Length throw FileNotFoundException, which the catch turns into the access
        /// error.
        /// </summary>
        private void EnforceFileSize(string filePath)
        {
            try
            {
                var fileInfo = new FileInfo(filePath);
                // A 0-byte file is rejected on its own, with a separate message from the one for a
                // file over the limit.
                if (fileInfo.Length == 0)
                    throw new IceLibException(Localization.LoadString(_Session.CultureInfo, "PROBLEM_REPORTER_FILE_SIZE_ZERO_ERROR"));

                if (fileInfo.Length > _MaxFileSize)
                    throw new IceLibException(string.Format(Localization.LoadString(_Session.CultureInfo, "PROBLEM_REPORTER_FILE_SIZE_ERROR"), _MaxFileSizeMB));
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);

                // Size errors raised above are passed on as they are, so they are not turned into
                // the file-access message.
                if (e is IceLibException)
                    throw e;

                throw new IceLibException(
                    string.Format(Localization.LoadString(_Session.CultureInfo, "PROBLEM_REPORTER_FILE_ACCESS_ERROR"), filePath), e);
            }
        }

        private string UploadProblemReport()
        {
            string fileUploadId = string.Empty;
            // Built before the upload starts and thrown only on failure; the underlying exception
            // is traced but is not attached to it.
            var exception = new IceLibException(Localization.LoadString(_Session.CultureInfo, "PROBLEM_REPORTER_FILE_UPLOAD_ERROR"));

            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                using (var fileTransfer = new FileTransfer(_Session))
                {
                    try
                    {
                        var uploadSettings = new FileTransferSettings { FileType = ServerFileType.ProblemReport, FilePath = _FilePath };
                        var results = fileTransfer.UploadFile(uploadSettings);

                        if (results != null)
                        {
                            // Prefers the remote file name and falls back to the server file name.
                            // If the upload returns null, the method returns an empty string, and
                            // that empty string is what the email request receives.
                            fileUploadId = !string.IsNullOrEmpty(results.RemoteFilename) ? results.RemoteFilename : results.ServerFilePath.ServerFileName;
                        }
                    }
                    catch (Exception e)
                    {
                        var ie = e as IceLibException;
                        if (ie != null)
                        {
                            if (ie.ErrorCode == _InsufficientRightsErrorCode)
                            {
                                TraceTopics.Session.exception(e, "Https upload failed due to insufficient rights. InstanceId={}", _InstanceId);
                                throw e;
                            }
                        }

                        // Any other failure, including an IceLibException with a different code,
                        // is logged and replaced by the localized upload error.
                        TraceTopics.Session.exception(e, "Https upload failed. InstanceId={}", _InstanceId);
                        throw exception;
                    }
                }

                return fileUploadId;
            }
        }

        private void SendEmail(string serverFilePath)
        {
            // FilePath is the server-side name from the upload, not the local path, so the email
            // refers to the uploaded copy.
            var request = new SendProblemReportEmailRequest { Summary = _Subject, Description = _Description, FilePath = serverFilePath };
            _Session.SendMessageAndThrowIfError<SendProblemReportEmailRequest, SendProblemReportEmailResponse>(request);
        }

        /// <summary>
        /// The order matters: validate, then upload, then email. The email needs the server file
        /// name that the upload returns, so it cannot be sent first.
        /// </summary>
        private void SubmitImpl()
        {
            EnforceFileSize(_FilePath);

            var serverFilePath = UploadProblemReport();
            SendEmail(serverFilePath);
        }

        /// <summary>
        /// Send an problem report email to IC.
        /// </summary>
        public void Submit()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Session.scope())
                {
                    TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        SubmitImpl();
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Asynchronously send a problem report email to IC.
        /// </summary>
        /// <param name="completedCallback">A callback to be invoked when the async operation is completed.</param>
        /// <param name="userState">An object that is passed to the completedCallback.</param>
        public void SubmitAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The id is created before the trace context is entered, so that every log line for
            // this call carries it.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        var asyncState = new AsyncProblemReporterState(taskId, completedCallback, userState);
                        // Passes in the work method and the completion method. Exceptions from
                        // building the state or starting the task are logged here and reach the
                        // caller of SubmitAsync.
                        _AsyncTaskTracker.PerformTask(asyncState, SubmitAsyncPerformTask, SubmitAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex, " InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same checks, upload and email as Submit, but under the async task's trace id.
        /// </summary>
        private void SubmitAsyncPerformTask(AsyncProblemReporterState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Session.scope())
                    {
                        TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);
                        
                        try
                        {
                            SubmitImpl();
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Session.exception(ex, " InstanceId={}", _InstanceId);
                            // Rethrown after tracing, so that the failure is not swallowed here.
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The callback gets the state's Exception, Cancelled flag and UserState in the event args.
        /// It receives this reporter as sender and this instance id for the trace output.
        /// </summary>
        private void SubmitAsyncCompleted(AsyncProblemReporterState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Create the EventArgs to pass to the async callback.
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, 
                        asyncState.Cancelled, asyncState.UserState);

                    // We don't need to marshal this because we are controlling the current thread.
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Session, _InstanceId);
                }
            }
        }

        /// <summary>
        /// Gets the subject of the problem. 
        /// </summary>
        public string Subject
        {
            get { return _Subject; }
        }

        /// <summary>
        /// Gets the description of the problem.
        /// </summary>
        public string Description
        {
            get { return _Description; }
        }

        /// <summary>
        /// Gets the path of the log file to be sent along.
        /// </summary>
        public string FilePath
        {
            get { return _FilePath; }
        }

        /// <summary>
        /// Extends the base task state, which is built from the task id and user state, with the
        /// caller's completion callback.
        /// </summary>
        private class AsyncProblemReporterState : AsyncTaskState
        {
            public AsyncCompletedEventHandler CompletedCallback { get; private set; }

            public AsyncProblemReporterState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                // May be null; the completion path passes it to EventHelper.SafeRaise without
                // checking it here.
                CompletedCallback = completedCallback;
            }
        }
    }
}
