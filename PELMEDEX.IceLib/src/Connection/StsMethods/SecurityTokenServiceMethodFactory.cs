/*
 * Builds security-token-service method objects from a method id, and supplies helpers for tracked
 * background tasks, typed completion results, localized error strings, date, flag and wildcard
 * conversions, and elapsed-time text. SecurityTokenServiceMethodFactory picks a method class from
 * a string id. Each method gets a SecurityTokenServiceMethodContext carrying the provider context,
 * the credentials and an optional presenter for prompts. AsyncTaskTracker keeps a locked map of
 * active task ids. PerformTask registers a task and runs its work on a thread pool thread;
 * completion or cancellation removes the entry and posts the completed callback through the
 * AsyncOperation captured at registration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.StsMethods
{
    /// <summary>
    /// Holds what a security token service method needs for one sign-in attempt: the provider
    /// context, the supplied user name and password, and a presenter that asks the user for more
    /// input. The presenter may be null, in which case both prompt methods only log a warning.
    /// </summary>
    internal sealed class SecurityTokenServiceMethodContext
    {
        private readonly AuthProviderContext _ProviderContext;
        private readonly string _UserName;
        private readonly SecureString _Password;
        /// <summary>
        /// Each context gets its own InstanceId, written into every trace line so the log entries
        /// of one attempt can be matched up.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();

        internal SecurityTokenServiceMethodContext(AuthProviderContext providerContext, string userName, SecureString password, SecurityTokenServicePresenter presenter)
        {
            Guard.ArgumentNotNull(providerContext, "providerContext");
            _ProviderContext = providerContext;
            Presenter = presenter;
            _UserName = userName;
            _Password = password;
        }

        private SecurityTokenServicePresenter Presenter { get; set; }

        public AuthProviderContext ProviderContext
        {
            get { return _ProviderContext; }
        }

        public string UserName
        {
            get { return _UserName; }
        }

        public SecureString Password
        {
            get { return _Password; }
        }

        /// <summary>
        /// Hands the single sign-on request to the presenter for a browser-based prompt. Nothing is
        /// returned, and any exception from the presenter is logged and swallowed, so a failing
        /// handler never reaches the method that asked for the prompt.
        /// </summary>
        internal void TryPromptForBrowserCredentials(SingleSignOnRequestData singleSignOnRequestData)
        {
            TraceTopics.Session.status("Requested prompt for browser credentials for provider '{}'. InstanceId={}", new object[] { _ProviderContext.Id, _InstanceId });
            try
            {
                if (Presenter != null)
                {
                    Presenter.HandleTryPromptForBrowserCredentials(singleSignOnRequestData);
                    return;
                }
                TraceTopics.Session.warning("Presenter not set. InstanceId={}", new object[] { _InstanceId });
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Ignoring exception in event handler. InstanceId={}", new object[] { _InstanceId });
            }
        }

        /// <summary>
        /// Asks the presenter for a new user name and password and returns its answer. When there
        /// is no presenter, or the presenter throws, the exception is logged and execution falls
        /// through to the default outputs below.
        /// </summary>
        internal bool TryPromptForCredentials(out string userName, out SecureString password)
        {
            TraceTopics.Session.status("Requested prompt for credentials for provider '{}'. InstanceId={}", new object[] { _ProviderContext.Id, _InstanceId });
            try
            {
                if (Presenter != null)
                {
                    return Presenter.HandleTryPromptForCredentials(out userName, out password);
                }
                TraceTopics.Session.warning("Presenter not set. InstanceId={}", new object[] { _InstanceId });
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Ignoring exception in event handler. InstanceId={}", new object[] { _InstanceId });
            }
            // Both out values must be assigned on every path, so the no-presenter and exception
            // paths report no credentials and false.
            userName = null;
            password = null;
            return false;
        }
    }

    /// <summary>
    /// Maps a method id string to a factory for the matching SecurityTokenServiceMethod subclass.
    /// </summary>
    internal static class SecurityTokenServiceMethodFactory
    {
        private const string _StsAuthenticationMethodTypeSaml2EcpSoap = "SAML2ECPSOAP";
        private const string _StsAuthenticationMethodTypeSaml2HttpPost = "SAML2WebBrowserPostHTTPS";
        private const string _StsAuthenticationMethodTypeSaml2HttpRedirect = "SAML2WebBrowserRedirectHTTPS";

        /// <summary>
        /// Filled once in the static constructor and never changed afterwards, so lookups need no
        /// locking. Keys use the default ordinal, case-sensitive comparer, so an id must match the
        /// constant text exactly.
        /// </summary>
        private static readonly Dictionary<string, MethodFactory> _MethodFactories;

        static SecurityTokenServiceMethodFactory()
        {
            _MethodFactories = new Dictionary<string, MethodFactory>();
            _MethodFactories[_StsAuthenticationMethodTypeSaml2EcpSoap] = Saml2EcpSoapMethodFactory;
            _MethodFactories[_StsAuthenticationMethodTypeSaml2HttpPost] = Saml2HttpPostMethodFactory;
            _MethodFactories[_StsAuthenticationMethodTypeSaml2HttpRedirect] = Saml2HttpRedirectMethodFactory;
        }

        /// <summary>
        /// Returns the dictionary's live key collection (the three ids registered above), not a
        /// copy.
        /// </summary>
        public static IEnumerable<string> GetAllSupportedMethods()
        {
            return _MethodFactories.Keys;
        }

        public static bool IsMethodSupported(string methodId)
        {
            return _MethodFactories.ContainsKey(methodId);
        }

        /// <summary>
        /// Returns false only for an unknown id on the non-browser path. With browser
        /// authentication fields, an unsupported id throws instead of returning false. A null id on
        /// the non-browser path reaches Dictionary.TryGetValue, which throws ArgumentNullException.
        /// </summary>
        public static bool TryGenerateMethod(string methodId, SecurityTokenServiceMethodContext context, out SecurityTokenServiceMethod method)
        {
            // Browser authentication bypasses the table. Both the POST and the Redirect ids
            // produce the same browser method class, and any other id, including the ECP SOAP id,
            // is rejected with a localized error.
            if (context.ProviderContext.AuthenticationFields == AuthenticationFields.Browser)
            {
                if (methodId != _StsAuthenticationMethodTypeSaml2HttpPost && methodId != _StsAuthenticationMethodTypeSaml2HttpRedirect)
                {
                    throw new InvalidOperationException(string.Format(Localization.LoadStringWithThreadCulture("UNSUPPORTED_SSO_BROWSER_METHOD_ERROR"), methodId));
                }
                method = Saml2BrowserMethodFactory(context);
                return true;
            }

            MethodFactory factory;
            // Normal path: look the id up in the table and build a new method object on every
            // call. Nothing is cached, so two calls give two separate instances.
            if (_MethodFactories.TryGetValue(methodId, out factory))
            {
                method = factory(context);
                return true;
            }
            method = null;
            return false;
        }

        private static SecurityTokenServiceMethod Saml2EcpSoapMethodFactory(SecurityTokenServiceMethodContext context)
        {
            return new Saml2EcpSoapSecurityTokenServiceMethod(context);
        }

        private static SecurityTokenServiceMethod Saml2HttpPostMethodFactory(SecurityTokenServiceMethodContext context)
        {
            return new Saml2HttpPostSecurityTokenServiceMethod(context);
        }

        private static SecurityTokenServiceMethod Saml2HttpRedirectMethodFactory(SecurityTokenServiceMethodContext context)
        {
            return new Saml2HttpRedirectSecurityTokenServiceMethod(context);
        }

        private static SecurityTokenServiceMethod Saml2BrowserMethodFactory(SecurityTokenServiceMethodContext context)
        {
            return new Saml2BrowserSecurityTokenServiceMethod(context);
        }

        /// <summary>
        /// Signature shared by every entry in _MethodFactories.
        /// </summary>
        private delegate SecurityTokenServiceMethod MethodFactory(SecurityTokenServiceMethodContext context);
    }
}

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// Adds a typed Result to the standard AsyncCompletedEventArgs, keeping the base class's error
    /// and cancellation handling.
    /// </summary>
    public class AsyncCompletedEventArgs<TResult> : AsyncCompletedEventArgs
    {
        private TResult _Result;

        public AsyncCompletedEventArgs(TResult result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A result is only required when the operation succeeded. For an error or a
            // cancellation, a null result is allowed because the getter below never returns it.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(result, "result");
            }
            _Result = result;
        }

        public TResult Result
        {
            get
            {
                // The base method throws when Error is set (wrapping it in a
                // TargetInvocationException) or when Cancelled is true, so Result can only be read
                // after a successful operation.
                RaiseExceptionIfNecessary();
                return _Result;
            }
        }
    }
}

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Runs caller-supplied work on thread pool threads and reports progress and completion through
    /// an AsyncOperation. That operation posts to the SynchronizationContext of the thread that
    /// called PerformTask. Callbacks given to PerformTask take precedence over those given to the
    /// constructor.
    /// </summary>
    internal class AsyncTaskTracker<TAsyncTaskState> where TAsyncTaskState : AsyncTaskState
    {
        private readonly Session _Session;
        private readonly InternalAsyncTaskDelegate _InternalPerformTaskCallback;
        private readonly SendOrPostCallback _InternalCompletedCallback;
        private readonly SendOrPostCallback _InternalProgressChangedCallback;
        private readonly AsyncTaskDelegate _AsyncPerformTaskCallback;
        private readonly AsyncTaskDelegate _AsyncCompletedCallback;
        private readonly AsyncTaskDelegate _AsyncProgressChangedCallback;
        /// <summary>
        /// Registry of tasks still running, keyed by task id. Every read and write happens under a
        /// lock on this dictionary. An entry is removed exactly once, by either CancelTask or the
        /// worker, and whichever removes it posts the completion.
        /// </summary>
        private readonly Dictionary<long, AsyncTask> _TaskIdToLifetime = new Dictionary<long, AsyncTask>();

        [Obsolete("Please use the overload that takes a Session.", false)]
        public AsyncTaskTracker()
            : this(null, null, null, null)
        {
        }

        public AsyncTaskTracker(Session session)
            : this(session, null, null, null)
        {
        }

        [Obsolete("Please use the overload that takes a Session.", false)]
        public AsyncTaskTracker(AsyncTaskDelegate performTaskCallback, AsyncTaskDelegate completedCallback)
            : this(null, performTaskCallback, completedCallback, null)
        {
        }

        public AsyncTaskTracker(Session session, AsyncTaskDelegate performTaskCallback, AsyncTaskDelegate completedCallback)
            : this(session, performTaskCallback, completedCallback, null)
        {
        }

        [Obsolete("Please use the overload that takes a Session.", false)]
        public AsyncTaskTracker(AsyncTaskDelegate performTaskCallback, AsyncTaskDelegate completedCallback, AsyncTaskDelegate progressChangedCallback)
            : this(null, performTaskCallback, completedCallback, progressChangedCallback)
        {
        }

        public AsyncTaskTracker(Session session, AsyncTaskDelegate performTaskCallback, AsyncTaskDelegate completedCallback, AsyncTaskDelegate progressChangedCallback)
        {
            _Session = session;
            _AsyncPerformTaskCallback = performTaskCallback;
            _AsyncCompletedCallback = completedCallback;
            _AsyncProgressChangedCallback = progressChangedCallback;
            // The private callback methods are stored in fields once, so each post reuses the same
            // delegate instead of creating a new one.
            _InternalPerformTaskCallback = InternalPerformTaskCallback;
            _InternalCompletedCallback = InternalCompletedCallback;
            _InternalProgressChangedCallback = InternalProgressChangedCallback;
        }

        public long CreateTaskId()
        {
            return UniqueId.Next;
        }

        public void PerformTask(TAsyncTaskState asyncTaskState)
        {
            PerformTask(asyncTaskState, null, null, null);
        }

        public void PerformTask(TAsyncTaskState asyncTaskState, AsyncTaskDelegate performTaskCallback, AsyncTaskDelegate completedCallback)
        {
            PerformTask(asyncTaskState, performTaskCallback, completedCallback, null);
        }

        /// <summary>
        /// At least a perform callback and a completed callback must exist, either here or from the
        /// constructor. The progress callback is optional until UpdateProgress is called.
        /// </summary>
        public void PerformTask(TAsyncTaskState asyncTaskState, AsyncTaskDelegate performTaskCallback, AsyncTaskDelegate completedCallback, AsyncTaskDelegate progressChangedCallback)
        {
            if (performTaskCallback == null && _AsyncPerformTaskCallback == null)
            {
                TraceTopics.Session.warning("Must specify a performTask callback either on the constructor or in the PerformTask call.", new object[0]);
                throw new ArgumentNullException("performTaskCallback");
            }
            if (completedCallback == null && _AsyncCompletedCallback == null)
            {
                TraceTopics.Session.warning("Must specify a completed callback either on the constructor or in the PerformTask call.", new object[0]);
                throw new ArgumentNullException("completedCallback");
            }

            AsyncTask asyncTask;
            lock (_TaskIdToLifetime)
            {
                // Task ids must be unique among active tasks. Once a task has finished or been
                // cancelled, its id is free to be used again.
                if (_TaskIdToLifetime.ContainsKey(asyncTaskState.TaskId))
                {
                    throw new ArgumentException(Localization.LoadStringWithThreadCulture("TASKID_NOT_UNIQUE_ERROR"), "taskId");
                }
                // Building the AsyncTask creates its AsyncOperation, which captures the current
                // thread's SynchronizationContext, so completion and progress are posted back to
                // the thread that called PerformTask.
                asyncTask = new AsyncTask(asyncTaskState, performTaskCallback, completedCallback, progressChangedCallback);
                _TaskIdToLifetime[asyncTask.TaskId] = asyncTask;
            }
            // Delegate BeginInvoke runs InternalPerformTaskCallback on a thread pool thread and
            // returns at once. Errors from the work are not thrown here; they are stored on the
            // task state.
            _InternalPerformTaskCallback.BeginInvoke(asyncTask, null, null);
        }

        /// <summary>
        /// Marks the state cancelled, unregisters it and posts completion right away. The work
        /// itself is not stopped. When it ends, the worker finds the id already gone and skips its
        /// own post, so the completed callback runs only once. An unknown or finished id is
        /// ignored.
        /// </summary>
        public void CancelTask(long taskId)
        {
            lock (_TaskIdToLifetime)
            {
                AsyncTask asyncTask;
                if (_TaskIdToLifetime.TryGetValue(taskId, out asyncTask))
                {
                    asyncTask.AsyncTaskState.Cancelled = true;
                    _TaskIdToLifetime.Remove(taskId);
                    asyncTask.AsyncOperation.PostOperationCompleted(_InternalCompletedCallback, asyncTask);
                }
            }
        }

        /// <summary>
        /// Posts a progress notification only while the task is still registered. After completion
        /// or cancellation, the call does nothing. It throws only when neither this task nor the
        /// constructor supplied a progress callback.
        /// </summary>
        public void UpdateProgress(TAsyncTaskState asyncTaskState)
        {
            lock (_TaskIdToLifetime)
            {
                AsyncTask asyncTask;
                if (_TaskIdToLifetime.TryGetValue(asyncTaskState.TaskId, out asyncTask))
                {
                    if (asyncTask.AsyncProgressChangedCallback == null && _AsyncProgressChangedCallback == null)
                    {
                        throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROGRESS_CHANGED_CALLBACK_MISSING_ERROR"));
                    }
                    // Post, unlike PostOperationCompleted, leaves the operation open, so progress
                    // can be reported many times before completion.
                    asyncTask.AsyncOperation.Post(_InternalProgressChangedCallback, asyncTask);
                }
            }
        }

        /// <summary>
        /// True while at least one task is registered, meaning it is neither finished nor
        /// cancelled.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                lock (_TaskIdToLifetime)
                {
                    return _TaskIdToLifetime.Count > 0;
                }
            }
        }

        public bool IsTaskActive(long taskId)
        {
            lock (_TaskIdToLifetime)
            {
                return _TaskIdToLifetime.ContainsKey(taskId);
            }
        }

        /// <summary>
        /// Worker body on the thread pool thread. Any exception from the work is stored in
        /// AsyncTaskState.Exception rather than thrown, so the completed callback sees it.
        /// </summary>
        private void InternalPerformTaskCallback(AsyncTask asyncTask)
        {
            try
            {
                SetThreadUICulture();
                if (asyncTask.AsyncPerformTaskCallback != null)
                {
                    asyncTask.AsyncPerformTaskCallback(asyncTask.AsyncTaskState);
                }
                else if (_AsyncPerformTaskCallback != null)
                {
                    _AsyncPerformTaskCallback(asyncTask.AsyncTaskState);
                }
                else
                {
                    asyncTask.AsyncTaskState.Exception = new InvalidOperationException("Unable to perform task because no performTask callback was specified.");
                }
            }
            catch (Exception ex)
            {
                asyncTask.AsyncTaskState.Exception = ex;
            }

            // Removal happens under the lock so this path and CancelTask cannot both post
            // completion. If cancellation got there first, removed stays false and nothing is
            // posted.
            bool removed = false;
            lock (_TaskIdToLifetime)
            {
                if (_TaskIdToLifetime.ContainsKey(asyncTask.TaskId))
                {
                    _TaskIdToLifetime.Remove(asyncTask.TaskId);
                    removed = true;
                }
            }

            if (removed && asyncTask != null)
            {
                asyncTask.AsyncOperation.PostOperationCompleted(_InternalCompletedCallback, asyncTask);
            }
        }

        /// <summary>
        /// Runs on the captured SynchronizationContext once the operation completes. The per-task
        /// completed callback wins over the constructor's callback.
        /// </summary>
        private void InternalCompletedCallback(object asyncTaskObject)
        {
            AsyncTask asyncTask = asyncTaskObject as AsyncTask;
            SetThreadUICulture();
            if (asyncTask.AsyncCompletedCallback != null)
            {
                asyncTask.AsyncCompletedCallback(asyncTask.AsyncTaskState);
                return;
            }
            if (_AsyncCompletedCallback != null)
            {
                _AsyncCompletedCallback(asyncTask.AsyncTaskState);
                return;
            }
            asyncTask.AsyncTaskState.Exception = new InvalidOperationException("Unable to perform task because no completed callback was specified.");
        }

        /// <summary>
        /// Same selection order as the completed callback, used for each UpdateProgress post.
        /// </summary>
        private void InternalProgressChangedCallback(object asyncTaskObject)
        {
            AsyncTask asyncTask = asyncTaskObject as AsyncTask;
            SetThreadUICulture();
            if (asyncTask.AsyncProgressChangedCallback != null)
            {
                asyncTask.AsyncProgressChangedCallback(asyncTask.AsyncTaskState);
                return;
            }
            if (_AsyncProgressChangedCallback != null)
            {
                _AsyncProgressChangedCallback(asyncTask.AsyncTaskState);
                return;
            }
            asyncTask.AsyncTaskState.Exception = new InvalidOperationException("Unable to perform task because no progressChanged callback was specified.");
        }

        /// <summary>
        /// Applies the session's UI culture only on thread pool threads, since those threads carry
        /// no culture of the caller. Callbacks posted to another context, such as a UI thread, keep
        /// that thread's culture. A failure to set the culture is logged, and the task runs with
        /// the thread's existing culture.
        /// </summary>
        private void SetThreadUICulture()
        {
            Thread thread = Thread.CurrentThread;
            if (thread != null && thread.IsThreadPoolThread && _Session != null && _Session.AttemptToSetThreadCulture && _Session.CultureInfo != null)
            {
                CultureInfo cultureInfo = _Session.CultureInfo;
                try
                {
                    thread.CurrentUICulture = cultureInfo;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "Failed to set thread culture to '{}'.", new object[] { cultureInfo.Name });
                }
            }
        }

        /// <summary>
        /// Per-task record that pairs the caller's state with the optional per-call callbacks and
        /// the AsyncOperation used to post back to the caller's context.
        /// </summary>
        private class AsyncTask
        {
            private readonly AsyncOperation _AsyncOperation;
            private readonly AsyncTaskDelegate _AsyncPerformTaskCallback;
            private readonly AsyncTaskDelegate _AsyncCompletedCallback;
            private readonly AsyncTaskDelegate _AsyncProgressChangedCallback;

            public AsyncTask(TAsyncTaskState asyncTaskState)
                : this(asyncTaskState, null, null, null)
            {
            }

            public AsyncTask(TAsyncTaskState asyncTaskState, AsyncTaskDelegate asyncPerformTaskCallback, AsyncTaskDelegate asyncCompletedCallback)
                : this(asyncTaskState, asyncPerformTaskCallback, asyncCompletedCallback, null)
            {
            }

            public AsyncTask(TAsyncTaskState asyncTaskState, AsyncTaskDelegate asyncPerformTaskCallback, AsyncTaskDelegate asyncCompletedCallback, AsyncTaskDelegate asyncProgressChangedCallback)
            {
                Guard.ArgumentNotNull(asyncTaskState, "asyncTaskState");
                AsyncTaskState = asyncTaskState;
                _AsyncPerformTaskCallback = asyncPerformTaskCallback;
                _AsyncCompletedCallback = asyncCompletedCallback;
                _AsyncProgressChangedCallback = asyncProgressChangedCallback;
                // The task id is passed as the operation's user state, and the operation binds to
                // SynchronizationContext.Current at this moment, or to a default thread pool
                // context when there is none.
                _AsyncOperation = AsyncOperationManager.CreateOperation(asyncTaskState.TaskId);
            }

            public TAsyncTaskState AsyncTaskState { get; private set; }

            public long TaskId
            {
                get { return AsyncTaskState.TaskId; }
            }

            public AsyncOperation AsyncOperation
            {
                get { return _AsyncOperation; }
            }

            public AsyncTaskDelegate AsyncPerformTaskCallback
            {
                get { return _AsyncPerformTaskCallback; }
            }

            public AsyncTaskDelegate AsyncCompletedCallback
            {
                get { return _AsyncCompletedCallback; }
            }

            public AsyncTaskDelegate AsyncProgressChangedCallback
            {
                get { return _AsyncProgressChangedCallback; }
            }
        }

        public delegate void AsyncTaskDelegate(TAsyncTaskState asyncTaskState);

        private delegate void InternalAsyncTaskDelegate(AsyncTask asyncTask);
    }

    /// <summary>
    /// Looks up localized error messages by fixed resource key, using the current thread's culture
    /// on each call.
    /// </summary>
    internal static class CommonResourceStrings
    {
        public static string ObjectAlreadyCached()
        {
            return Localization.LoadStringWithThreadCulture("COMMONERROR_OBJECT_ALREADY_CACHED");
        }

        public static string ObjectNotCached()
        {
            return Localization.LoadStringWithThreadCulture("COMMONERROR_OBJECT_NOT_CACHED");
        }

        public static string ObjectAlreadyWatched()
        {
            return Localization.LoadStringWithThreadCulture("COMMONERROR_OBJECT_ALREADY_WATCHED");
        }

        public static string ObjectNotWatched()
        {
            return Localization.LoadStringWithThreadCulture("COMMONERROR_OBJECT_NOT_WATCHED");
        }

        public static string ObjectCannotBeWatched()
        {
            return Localization.LoadStringWithThreadCulture("COMMONERROR_OBJECT_CANNOT_BE_WATCHED");
        }

        public static string InvalidArrayArgumentElement()
        {
            return Localization.LoadStringWithThreadCulture("COMMONERROR_INVALID_ARRAY_ARGUMENT_ELEMENT");
        }

        public static string ArrayArgumentMustNotBeEmpty()
        {
            return Localization.LoadStringWithThreadCulture("COMMONERROR_ARRAY_ARGUMENT_MUST_NOT_BE_EMPTY");
        }

        public static string InvalidEnumArgument()
        {
            return Localization.LoadStringWithThreadCulture("ARGUMENT_INVALID_ENUM_ERROR");
        }
    }

    /// <summary>
    /// Converts server text values to .NET types and turns user lookup patterns with * and ?
    /// wildcards into regular expressions.
    /// </summary>
    internal class Conversions
    {
        private const string _BooleanYesValue = "Yes";

        /// <summary>
        /// Value the server sends as its null date. ConvertToDateTime returns it without conversion
        /// to local time.
        /// </summary>
        internal static readonly DateTime ServerNullDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        internal static DateTime ConvertToDateTime(string text)
        {
            return ConvertToDateTime(text, ServerNullDateTime);
        }

        /// <summary>
        /// Parses a server date written as year-month-day hour:minute:second with an optional
        /// fraction, treating the text as UTC. On success the result is converted to local time,
        /// unless it equals dateTimeMinValueOverride. Empty, null or unparseable text gives
        /// DateTime.MinValue, not the override.
        /// </summary>
        internal static DateTime ConvertToDateTime(string text, DateTime dateTimeMinValueOverride)
        {
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // The fraction length decides the format. For example, text whose seconds end
                    // in ".25" yields two digits, so the format ends in "ss.ff".
                    DateTime parsed = DateTime.SpecifyKind(DateTime.ParseExact(text, GetFormatString(text), CultureInfo.InvariantCulture), DateTimeKind.Utc);
                    // DateTime equality compares ticks only, so the UTC-kind result matches the
                    // override even though the override's kind is unspecified. A match is returned
                    // still marked as UTC.
                    return parsed == dateTimeMinValueOverride ? parsed : parsed.ToLocalTime();
                }
                TraceTopics.Session.status("Empty date time string. Using DateTime default.", new object[0]);
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Bad DateTime string: {}. Using DateTime default.", new object[] { text });
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Writes the value as UTC with exactly one fractional-second digit. An unspecified-kind
        /// value is treated as local time by ToUniversalTime.
        /// </summary>
        internal static string ConvertDateTimeToString(DateTime timeStamp)
        {
            try
            {
                return timeStamp.ToUniversalTime().ToString("yyyy'-'MM'-'dd' 'HH':'mm':'ss.f", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Bad DateTime value: {}.", new object[] { timeStamp });
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the ParseExact pattern by adding one 'f' for each digit after the decimal point.
        /// Text without a point uses whole seconds.
        /// </summary>
        private static string GetFormatString(string text)
        {
            int digits = CountDigits(text);
            string format = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            if (digits > 0)
            {
                format = format + "." + new string('f', digits);
            }
            return format;
        }

        /// <summary>
        /// Counts the characters after the first '.'. If there is more than one point, only the
        /// text between the first and second is counted.
        /// </summary>
        private static int CountDigits(string text)
        {
            string[] parts = text.Split(new char[] { '.' });
            if (parts.Length >= 2)
            {
                return parts[1].Length;
            }
            return 0;
        }

        /// <summary>
        /// Accepts "true" or "false" in any case, plus "Yes" in any case as true. Any other text,
        /// including null, gives false.
        /// </summary>
        internal static bool ConvertToBoolean(string value)
        {
            bool result;
            if (!bool.TryParse(value, out result) && string.Compare(value, _BooleanYesValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Turns a wildcard lookup into an anchored regex: '*' becomes ".*", '?' becomes ".?" (zero
        /// or one character), and a backslash before either keeps it literal. For example, "ab*c"
        /// escapes to "ab\*c", splits into "ab\" and "c", and yields "^ab.*c$".
        /// </summary>
        internal static string GetPerl5CompatibleLookupString(string input)
        {
            string escaped = Regex.Escape(input);
            // Regex.Escape puts a backslash before every '*', so each part except the last ends in
            // that escape backslash. An empty part ends the loop, and anything after it is
            // dropped.
            string[] parts = escaped.Split(new char[] { '*' });
            StringBuilder builder = new StringBuilder();
            builder.Append('^');
            foreach (string part in parts)
            {
                if (string.IsNullOrEmpty(part))
                {
                    break;
                }
                // Three trailing backslashes mean the input had a literal backslash before the
                // star, that is, an escaped wildcard. Removing them and appending "\*" matches a
                // literal star.
                if (part.EndsWith("\\\\\\"))
                {
                    builder.Append(part, 0, part.Length - 3);
                    builder.Append("\\*");
                }
                else if (part.EndsWith("\\"))
                {
                    builder.Append(part, 0, part.Length - 1);
                    builder.Append(".*");
                }
                else
                {
                    builder.Append(part);
                }
            }

            // Second pass over the first pass's output, applying the same three cases to '?'. The
            // first pass adds no '?' characters, so only the user's own question marks are split
            // here.
            parts = builder.ToString().Split(new char[] { '?' });
            builder = new StringBuilder();
            foreach (string part in parts)
            {
                if (string.IsNullOrEmpty(part))
                {
                    break;
                }
                if (part.EndsWith("\\\\\\"))
                {
                    builder.Append(part, 0, part.Length - 3);
                    builder.Append("\\?");
                }
                else if (part.EndsWith("\\"))
                {
                    builder.Append(part, 0, part.Length - 1);
                    builder.Append(".?");
                }
                else
                {
                    builder.Append(part);
                }
            }
            builder.Append('$');
            return builder.ToString();
        }

        /// <summary>
        /// The pattern is matched without regard to case and with culture-invariant comparison.
        /// </summary>
        internal static Regex ConvertLookupStringToRegex(string input)
        {
            string pattern = GetPerl5CompatibleLookupString(input);
            return new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }

    /// <summary>
    /// Measures wall-clock time from construction and formats it for log text.
    /// </summary>
    internal class EggTimer
    {
        private DateTime _StartTime = DateTime.Now;

        internal string ElapsedTime
        {
            get
            {
                // Uses local DateTime.Now for both readings, so a clock change while timing shifts
                // the result.
                long ticks = DateTime.Now.Ticks - _StartTime.Ticks;
                TimeSpan elapsed = new TimeSpan(ticks);
                string text = "";
                // Hours appear only when non-zero, and whole days are never shown. For example,
                // 75.5 seconds gives "01:15.500".
                if (elapsed.Hours > 0)
                {
                    text += string.Format("{0:D2}:", elapsed.Hours);
                }
                text += string.Format("{0:D2}:", elapsed.Minutes);
                text += string.Format("{0:D2}.", elapsed.Seconds);
                text += string.Format("{0:D3}", elapsed.Milliseconds);
                return text;
            }
        }
    }
}
