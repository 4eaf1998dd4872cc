/*
 * Exposes nine mailbox configuration queries and commands through the shared ConfigurationManager,
 * each as a blocking call and as an Async variant that reports through a completion callback.
 * Every blocking call wraps a private Impl method, which builds a new matching Function object
 * around the manager and returns its ExecuteFunction result. Each Async variant takes a task id
 * from the session's tracker and packs the parameters, callback and user state into an
 * AsyncMailboxUtilitiesState. It then hands the tracker a perform delegate, which stores the
 * result on that state, and a completed delegate, which turns the result, Exception, Cancelled and
 * UserState into event args and raises the callback. Every path sets the session trace context,
 * logs the instance id, and logs then rethrows any exception.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

// ReSharper disable RedundantNameQualifier

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// Utilities and helper functions for mailbox configuration.
	/// </summary>
    public class MailboxUtilities
    {
        //
        // PRIVATE MEMBERS
        //
        private readonly ConfigurationManager _ConfigurationManager;
        /// <summary>
        /// A new InstanceId is created for each MailboxUtilities object. It is written into every
        /// status and exception trace line, so entries from two instances working on the same
        /// session can be told apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();

        #region Async

        #region AsyncMailboxUtilitiesState
        /// <summary>
        /// Carries one async call from start to finish: the Async method builds it, the PerformTask
        /// method writes the result onto it, and the Completed method reads it back. Each
        /// constructor sets exactly one callback field and at most one parameters field, and every
        /// other field keeps its default. Result properties are shared between operations that
        /// return the same type, which is harmless because a state object serves only one task.
        /// </summary>
        private class AsyncMailboxUtilitiesState : AsyncTaskState
        {
            /// <summary>
            /// One callback field per operation, nine in all. They are readonly, so the callback
            /// chosen at construction cannot be swapped while the task is in flight.
            /// </summary>
            private readonly EventHandler<GetEnabledMailboxTypesCompletedEventArgs> _GetEnabledMailboxTypesCompletedCallback;
            private readonly EventHandler<GetImapServersCompletedEventArgs> _GetImapServersCompletedCallback;
            private readonly EventHandler<GetSearchableDirectoriesCompletedEventArgs> _GetSearchableDirectoriesCompletedCallback;
            private readonly EventHandler<OpenMailboxCompletedEventArgs> _OpenMailboxCompletedCallback;
            private readonly EventHandler<SearchDirectoriesCompletedEventArgs> _SearchDirectoriesCompletedCallback;
            private readonly EventHandler<SendEmailCompletedEventArgs> _SendEmailCompletedCallback;
            private readonly EventHandler<TestMonikerCompletedEventArgs> _TestMonikerCompletedCallback;
            private readonly EventHandler<GetMailboxFoldersCompletedEventArgs> _GetMailboxFoldersCompletedCallback;
            private readonly EventHandler<GetInteractionMessageStoreMailboxesCompletedEventArgs> _GetInteractionMessageStoreMailboxesCompletedCallback;
            /// <summary>
            /// Set only by the matching constructor, so it is null on every other state. The
            /// PerformTask method reads the parameters back from here rather than from the caller's
            /// original argument.
            /// </summary>
            public readonly OpenMailboxParameters OpenMailboxParameters;
            public readonly SearchDirectoriesParameters SearchDirectoriesParameters;
            public readonly SendEmailParameters SendEmailParameters;
            public readonly TestMonikerParameters TestMonikerParameters;
            public readonly GetMailboxFoldersParameters GetMailboxFoldersParameters;

            /// <summary>
            /// Result slot for GetEnabledMailboxTypes only. It is written by the perform step and
            /// read by the completed step.
            /// </summary>
            public ICollection<EnabledMailboxType> EnabledMailboxTypes { get; set; }
            /// <summary>
            /// Result slot for GetImapServers only. It stays null if the perform step throws before
            /// assigning it.
            /// </summary>
            public ICollection<ImapServerDefinition> ImapServersValue { get; set; }
            /// <summary>
            /// Shared result slot: both GetSearchableDirectories and GetMailboxFolders write their
            /// string collections here, and each completed step reads it back.
            /// </summary>
            public ICollection<string> DirectoriesValue { get; set; }
            /// <summary>
            /// Shared result slot for SearchDirectories and for
            /// GetInteractionMessageStoreMailboxes, since both produce MailboxDirectoryDefinition
            /// collections.
            /// </summary>
            public ICollection<MailboxDirectoryDefinition> MailboxDirectoriesValue { get; set; }
            /// <summary>
            /// Shared by OpenMailbox, SendEmail and TestMoniker. If the call throws before
            /// assigning it, the value stays at the default false, so a false result in the args
            /// cannot on its own distinguish failure; check the args' exception.
            /// </summary>
            public bool BooleanValue { get; set; }

            /// <summary>
            /// Getter-only view of the callback field. It is read only by
            /// GetEnabledMailboxTypesAsyncCompleted and is null on states built by any other
            /// constructor.
            /// </summary>
            public EventHandler<GetEnabledMailboxTypesCompletedEventArgs> GetEnabledMailboxTypesCompletedCallback
            {
                get { return _GetEnabledMailboxTypesCompletedCallback; }
            }

            /// <summary>
            /// Read by GetImapServersAsyncCompleted; null unless the ImapServers constructor built
            /// this state.
            /// </summary>
            public EventHandler<GetImapServersCompletedEventArgs> GetImapServersCompletedCallback
            {
                get { return _GetImapServersCompletedCallback; }
            }

            /// <summary>
            /// Read by GetInteractionMessageStoreMailboxesAsyncCompleted; null on states built for
            /// other operations.
            /// </summary>
            public EventHandler<GetInteractionMessageStoreMailboxesCompletedEventArgs> GetInteractionMessageStoreMailboxesCompletedCallback
            {
                get { return _GetInteractionMessageStoreMailboxesCompletedCallback; }
            }

            /// <summary>
            /// Read by GetSearchableDirectoriesAsyncCompleted; null on states built for other
            /// operations.
            /// </summary>
            public EventHandler<GetSearchableDirectoriesCompletedEventArgs> GetSearchableDirectoriesCompletedCallback
            {
                get { return _GetSearchableDirectoriesCompletedCallback; }
            }

            /// <summary>
            /// Read by GetMailboxFoldersAsyncCompleted; set only by the constructor that also takes
            /// GetMailboxFoldersParameters.
            /// </summary>
            public EventHandler<GetMailboxFoldersCompletedEventArgs> GetMailboxFoldersCompletedCallback
            {
                get { return _GetMailboxFoldersCompletedCallback; }
            }

            /// <summary>
            /// Read by OpenMailboxAsyncCompleted; set only alongside OpenMailboxParameters.
            /// </summary>
            public EventHandler<OpenMailboxCompletedEventArgs> OpenMailboxCompletedCallback
            {
                get { return _OpenMailboxCompletedCallback; }
            }

            /// <summary>
            /// Read by SearchDirectoriesAsyncCompleted; set only alongside
            /// SearchDirectoriesParameters.
            /// </summary>
            public EventHandler<SearchDirectoriesCompletedEventArgs> SearchDirectoriesCompletedCallback
            {
                get { return _SearchDirectoriesCompletedCallback; }
            }

            /// <summary>
            /// Read by SendEmailAsyncCompleted; set only alongside SendEmailParameters.
            /// </summary>
            public EventHandler<SendEmailCompletedEventArgs> SendEmailCompletedCallback
            {
                get { return _SendEmailCompletedCallback; }
            }

            /// <summary>
            /// Read by TestMonikerAsyncCompleted; set only alongside TestMonikerParameters.
            /// </summary>
            public EventHandler<TestMonikerCompletedEventArgs> TestMonikerCompletedCallback
            {
                get { return _TestMonikerCompletedCallback; }
            }

            /// <summary>
            /// This overload and the next three take only a task id, a callback and user state. C#
            /// overload resolution tells them apart solely by the callback's delegate type, so
            /// callers must pass a typed EventHandler value; an untyped null literal would match
            /// all four and fail to compile. Task id and user state are handed to the
            /// AsyncTaskState base.
            /// </summary>
            public AsyncMailboxUtilitiesState(long taskId, EventHandler<GetEnabledMailboxTypesCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _GetEnabledMailboxTypesCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Chosen when the callback is an EventHandler of GetImapServersCompletedEventArgs; no
            /// parameters object is needed for this operation.
            /// </summary>
            public AsyncMailboxUtilitiesState(long taskId, EventHandler<GetImapServersCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _GetImapServersCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Chosen when the callback is an EventHandler of
            /// GetInteractionMessageStoreMailboxesCompletedEventArgs.
            /// </summary>
            public AsyncMailboxUtilitiesState(long taskId, EventHandler<GetInteractionMessageStoreMailboxesCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _GetInteractionMessageStoreMailboxesCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Chosen when the callback is an EventHandler of
            /// GetSearchableDirectoriesCompletedEventArgs.
            /// </summary>
            public AsyncMailboxUtilitiesState(long taskId, EventHandler<GetSearchableDirectoriesCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _GetSearchableDirectoriesCompletedCallback = completedCallback;
            }

            /// <summary>
            /// From here on each overload takes a parameters object first, and its type alone
            /// selects the overload. The parameters are stored so the perform step can read them
            /// later, after the Async method has returned.
            /// </summary>
            public AsyncMailboxUtilitiesState(GetMailboxFoldersParameters getMailboxFoldersParameters, long taskId, EventHandler<GetMailboxFoldersCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetMailboxFoldersParameters = getMailboxFoldersParameters;
                _GetMailboxFoldersCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Pairs OpenMailboxParameters with the OpenMailbox callback; OpenMailboxAsync has
            /// already guarded the parameters against null before this runs.
            /// </summary>
            public AsyncMailboxUtilitiesState(OpenMailboxParameters openMailboxParameters, long taskId, EventHandler<OpenMailboxCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                OpenMailboxParameters = openMailboxParameters;
                _OpenMailboxCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Pairs TestMonikerParameters with the TestMoniker callback.
            /// </summary>
            public AsyncMailboxUtilitiesState(TestMonikerParameters testMonikerParameters, long taskId, EventHandler<TestMonikerCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                TestMonikerParameters = testMonikerParameters;
                _TestMonikerCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Pairs SendEmailParameters with the SendEmail callback.
            /// </summary>
            public AsyncMailboxUtilitiesState(SendEmailParameters sendEmailParameters, long taskId, EventHandler<SendEmailCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                SendEmailParameters = sendEmailParameters;
                _SendEmailCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Pairs SearchDirectoriesParameters with the SearchDirectories callback.
            /// </summary>
            public AsyncMailboxUtilitiesState(SearchDirectoriesParameters searchDirectoriesParameters, long taskId, EventHandler<SearchDirectoriesCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                SearchDirectoriesParameters = searchDirectoriesParameters;
                _SearchDirectoriesCompletedCallback = completedCallback;
            }
        }
        #endregion

        /// <summary>
        /// There is one tracker per MailboxUtilities object, created in the constructor. Every
        /// Async method gets its task id from it and passes it the perform and completed pair.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncMailboxUtilitiesState> _AsyncTaskTracker;
        #endregion

        #region Constructors

		/// <summary>
		/// Constructor for the MailboxUtilities object.
		/// </summary>
		/// <param name="configurationManager">The <see cref="ConfigurationManager"/>.</param>
		public MailboxUtilities(ConfigurationManager configurationManager)
        {
            // Runs before anything reads configurationManager.Session in the tracker creation
            // below, so a null manager is rejected here first.
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            _ConfigurationManager = configurationManager;

            #region Async
            // Binds the tracker to the manager's Session at construction time, so every async task
            // this object starts is dispatched through that same session.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncMailboxUtilitiesState>(_ConfigurationManager.Session);
            #endregion

        }
        #endregion

        // GetEnabledMailboxTypes
        #region GetEnabledMailboxTypes
        /// <summary>
        /// Gets a list of the enabled mailbox types. The list contains known and retrievable mailbox types.
        /// Emails types are known but not retrievable.
        /// </summary>
        /// <returns>Collection of EnabledMailboxType objects.</returns>
        private ICollection<EnabledMailboxType> GetEnabledMailboxTypesImpl()
        {
            // Every Impl method follows this pattern: a new Function object per call, with no
            // result kept by this class, so each call, sync or async, goes through ExecuteFunction
            // afresh.
            var function = new GetEnabledMailboxTypesFunction(_ConfigurationManager);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Gets a list of the enabled mailbox types. The list contains known and retrievable mailbox types.
        /// Emails types are known but not retrievable.
        /// </summary>
        /// <returns>Collection of EnabledMailboxType objects.</returns>
        public ICollection<EnabledMailboxType> GetEnabledMailboxTypes()
        {
			// Both using scopes are disposed on every exit, including the rethrow below, so the
			// session trace context and Configuration scope do not outlive the call.
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                // Logs which MailboxUtilities instance is handling the call before any work
                // starts, so a later exception line can be matched to it.
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
					return GetEnabledMailboxTypesImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    // A bare throw rethrows the original exception with its stack trace intact.
                    // The caller sees exactly what the function raised, only after it has been
                    // logged.
                    throw;
                }
            }
        }

        // GetEnabledMailboxTypesAsync
        /// <summary>
        /// Performs <see cref="GetEnabledMailboxTypes()"/> asynchronously.
        /// </summary>
        /// <param name="completedCallback">The callback method called when <see cref="GetEnabledMailboxTypes()"/> is complete.
        /// The args will include an ICollection of <see cref="EnabledMailboxType"/> objects.</param>
        /// <param name="userState">Optional user state object passed to completedCallback. Can be null.</param>
        public void GetEnabledMailboxTypesAsync(EventHandler<GetEnabledMailboxTypesCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is taken before the trace contexts open, because IceLibTaskId needs it.
            // It is used up even if building the state or starting the task below throws.
            var taskId = _AsyncTaskTracker.CreateTaskId();

			// This start method opens the session and task-id contexts but no Configuration scope;
			// the scope is opened later in the perform step.
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
				try
				{
					// Resolves to the callback-only constructor overload because completedCallback
					// is typed for GetEnabledMailboxTypes.
					var asyncState = new AsyncMailboxUtilitiesState(taskId, completedCallback, userState);
					// Neither delegate is called directly here. The state and the
					// perform/completed pair are handed to the tracker, and this method returns
					// after that call.
					_AsyncTaskTracker.PerformTask(asyncState, GetEnabledMailboxTypesAsyncPerformTask,
						GetEnabledMailboxTypesAsyncCompleted);
				}
				catch (Exception ex)
				{
					// Only failures while starting the task reach this handler. Errors from the
					// lookup itself arise inside GetEnabledMailboxTypesAsyncPerformTask instead.
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
        }

        // GetEnabledMailboxTypesAsyncPerformTask
        private void GetEnabledMailboxTypesAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			// The trace contexts are re-established here because the Async method's using scopes
			// are already disposed once it has returned. The task id now comes from the state.
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // The result is stored on the state instead of being returned, because the
                    // completed step receives only the state object.
                    asyncState.EnabledMailboxTypes = GetEnabledMailboxTypesImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    // Rethrows to whatever invoked the perform delegate. No code in this class
                    // assigns asyncState.Exception, so the value the completed step forwards comes
                    // from outside this class.
                    throw;
                }
            }
        }

        // GetEnabledMailboxTypesAsyncCompleted
        private void GetEnabledMailboxTypesAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			// The completed step opens only the session and task-id contexts, not a Configuration
			// scope, and has no try/catch of its own.
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The args combine the result slot with the base state's Exception, Cancelled and
				// UserState. After a failed perform step the result slot still holds null.
				var args = new GetEnabledMailboxTypesCompletedEventArgs(
	                 asyncState.EnabledMailboxTypes,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				// Raises the callback with this object as sender. The Configuration trace topic
				// and the instance id go along with it, matching the tracing used throughout the
				// class.
				EventHelper.SafeRaise(
					 asyncState.GetEnabledMailboxTypesCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

        // GetImapServers
        #region GetImapServers
        /// <summary>
        /// Gets zero or more IMAP servers.
        /// </summary>
        /// <returns>Collection of ImapServerDefinition objects.</returns>
        private ICollection<ImapServerDefinition> GetImapServersImpl()
        {
            // A new GetImapServersFunction is built on each call, so results are never reused
            // between calls.
            var function = new GetImapServersFunction(_ConfigurationManager);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Gets zero or more IMAP servers.
        /// </summary>
        /// <returns>Collection of ImapServerDefinition objects.</returns>
        public ICollection<ImapServerDefinition> GetImapServers()
        {
			// Same wrapper as GetEnabledMailboxTypes: trace contexts, an instance-id status line,
			// and log-then-rethrow around the Impl call.
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
					return GetImapServersImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetImapServersAsync
        /// <summary>
        /// Performs <see cref="GetImapServers()"/> asynchronously.
        /// </summary>
        /// <param name="completedCallback">The callback method called when <see cref="GetImapServers()"/> is complete.
        /// The event args will include an ICollection of <see cref="ImapServerDefinition"/> objects.</param>
        /// <param name="userState">Optional user state object passed to completedCallback. Can be null.</param>
        public void GetImapServersAsync(EventHandler<GetImapServersCompletedEventArgs> completedCallback, object userState)
        {
            // The id is drawn from the shared tracker, so ids are unique across all operations
            // this instance starts, not just IMAP lookups.
            var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Selected by the GetImapServersCompletedEventArgs callback type; only the
                    // ImapServers callback field is set.
                    var asyncState = new AsyncMailboxUtilitiesState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, GetImapServersAsyncPerformTask,
                       GetImapServersAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetImapServersAsyncPerformTask
        private void GetImapServersAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			// Runs the IMAP lookup under the task's own id so its trace lines line up with those
			// written when the task started.
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Fills ImapServersValue, the slot GetImapServersAsyncCompleted reads.
                    asyncState.ImapServersValue = GetImapServersImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetImapServersAsyncCompleted
        private void GetImapServersAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The collection is passed exactly as the function returned it; this class neither
				// copies nor filters it.
				var args = new GetImapServersCompletedEventArgs(
	                 asyncState.ImapServersValue,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				EventHelper.SafeRaise(
					 asyncState.GetImapServersCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

        // GetSearchableDirectories
        #region GetSearchableDirectories
        /// <summary>
        /// Get zero or more searchable directories.
        /// </summary>
        /// <returns>Collection of directory strings.</returns>
        private ICollection<string> GetSearchableDirectoriesImpl()
        {
            // The returned strings come straight from GetSearchableDirectoriesFunction; this class
            // does no sorting or de-duplication.
            var function = new GetSearchableDirectoriesFunction(_ConfigurationManager);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Get zero or more searchable directories.
        /// </summary>
        /// <returns>Collection of directory strings.</returns>
        public ICollection<string> GetSearchableDirectories()
        {
			// A failure in the function is logged with the instance id and then rethrown unchanged
			// to the caller.
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
					return GetSearchableDirectoriesImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetSearchableDirectoriesAsync
        /// <summary>
        /// Performs <see cref="GetSearchableDirectories()"/> asynchronously.
        /// </summary>
        /// <param name="completedCallback">The callback method called when <see cref="GetSearchableDirectories()"/> is complete.</param>
        /// <param name="userState">Optional user state object passed to 
        /// the completedCallback. Can be null.</param>
        public void GetSearchableDirectoriesAsync(EventHandler<GetSearchableDirectoriesCompletedEventArgs> completedCallback, object userState)
        {
            // As in the other Async methods, the id is reserved before any validation or state
            // creation takes place.
            var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // No parameters object is needed, so the callback-only overload keyed on
                    // GetSearchableDirectoriesCompletedEventArgs is used.
                    var asyncState = new AsyncMailboxUtilitiesState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, GetSearchableDirectoriesAsyncPerformTask,
                       GetSearchableDirectoriesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetSearchableDirectoriesAsyncPerformTask
        private void GetSearchableDirectoriesAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Writes DirectoriesValue, the slot also used by GetMailboxFolders; both
                    // cannot collide because each task has its own state object.
                    asyncState.DirectoriesValue = GetSearchableDirectoriesImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetSearchableDirectoriesAsyncCompleted
        private void GetSearchableDirectoriesAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Reads DirectoriesValue back; after a failure the args receive null here together
				// with the exception from the base state.
				var args = new GetSearchableDirectoriesCompletedEventArgs(
	                 asyncState.DirectoriesValue,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				EventHelper.SafeRaise(
					 asyncState.GetSearchableDirectoriesCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

        // OpenMailbox
        #region OpenMailbox
        /// <summary>
        /// Tells an HMS system to open a mailbox by name.
        /// </summary>
        /// <param name="openMailboxParameters">The <see cref="OpenMailboxParameters"/>.</param>
        /// <returns>A boolean result.</returns>
        private bool OpenMailboxImpl(OpenMailboxParameters openMailboxParameters)
        {
            // Unlike the parameterless Impl methods, this one passes the caller's parameters
            // straight through; the null check happens in the public wrappers, not here.
            var function = new OpenMailboxFunction(_ConfigurationManager, openMailboxParameters);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Tells an HMS system to open a mailbox by name.
        /// </summary>
        /// <param name="openMailboxParameters">The <see cref="OpenMailboxParameters"/>.</param>
        /// <returns>A boolean result.</returns>
        public bool OpenMailbox(OpenMailboxParameters openMailboxParameters)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // The null check sits inside the try, so a null argument is logged with the
                    // instance id before it propagates.
                    Guard.ArgumentNotNull(openMailboxParameters, "openMailboxParameters");

					// The boolean comes straight from OpenMailboxFunction.ExecuteFunction; this
					// wrapper does not interpret it.
					return OpenMailboxImpl(openMailboxParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // OpenMailboxAsync
        /// <summary>
        /// Performs <see cref="OpenMailbox"/> asynchronously.
        /// </summary>
        /// <param name="openMailboxParameters">The <see cref="OpenMailboxParameters"/>.</param>
        /// <param name="completedCallback">The callback method called when <see cref="OpenMailbox"/> is complete.
        /// The event args will include a boolean result.</param>
        /// <param name="userState">Optional user state object passed to completedCallback. Can be null.</param>
        public void OpenMailboxAsync(OpenMailboxParameters openMailboxParameters, EventHandler<OpenMailboxCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // The null check runs before the state is built and before the tracker gets
                    // the task, so null parameters fail synchronously and no callback is raised;
                    // the task id above has already been taken.
                    Guard.ArgumentNotNull(openMailboxParameters, "openMailboxParameters");

                    // The parameters-first overload stores openMailboxParameters for the perform
                    // step alongside the callback.
                    var asyncState = new AsyncMailboxUtilitiesState(openMailboxParameters, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, OpenMailboxAsyncPerformTask,
                       OpenMailboxAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // OpenMailboxAsyncPerformTask
        private void OpenMailboxAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Calls the public OpenMailbox rather than OpenMailboxImpl. As a result, the
                    // null check, a nested trace scope and the exception logging run again inside
                    // the task, and a failure is logged both there and in the catch below.
                    asyncState.BooleanValue = OpenMailbox(asyncState.OpenMailboxParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // OpenMailboxAsyncCompleted
        private void OpenMailboxAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// BooleanValue is shared with SendEmail and TestMoniker; here it holds the
				// OpenMailbox result, or false if the call threw.
				var args = new OpenMailboxCompletedEventArgs(
	                 asyncState.BooleanValue,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				EventHelper.SafeRaise(
					 asyncState.OpenMailboxCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

        // SearchDirectories
        #region SearchDirectories
        /// <summary>
        /// Tells an HMS system to search for directories matching the parameters given.
        /// </summary>
        /// <param name="searchDirectoriesParameters">The <see cref="SearchDirectoriesParameters"/>.</param>
        /// <returns>Collection of <see cref="MailboxDirectoryDefinition"/> objects.</returns>
        private ICollection<MailboxDirectoryDefinition> SearchDirectoriesImpl(SearchDirectoriesParameters searchDirectoriesParameters)
        {
            // SearchDirectoriesParameters is passed to the function unchanged; any criteria
            // validation beyond null is left to SearchDirectoriesFunction.
            var function = new SearchDirectoriesFunction(_ConfigurationManager, searchDirectoriesParameters);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Tells an HMS system to search for directories matching the parameters given.
        /// </summary>
        /// <param name="searchDirectoriesParameters">The <see cref="SearchDirectoriesParameters"/>.</param>
        /// <returns>Collection of <see cref="MailboxDirectoryDefinition"/> objects.</returns>
        public ICollection<MailboxDirectoryDefinition> SearchDirectories(SearchDirectoriesParameters searchDirectoriesParameters)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // The null check comes before SearchDirectoriesImpl, so the function is never
                    // constructed with null parameters on this path.
                    Guard.ArgumentNotNull(searchDirectoriesParameters, "searchDirectoriesParameters");

					return SearchDirectoriesImpl(searchDirectoriesParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // SearchDirectoriesAsync
        /// <summary>
        /// Performs <see cref="SearchDirectories(SearchDirectoriesParameters)"/> asynchronously.
        /// </summary>
        /// <param name="searchDirectoriesParameters">The <see cref="SearchDirectoriesParameters"/>.</param>
        /// <param name="completedCallback">The callback method called when <see cref="SearchDirectories(SearchDirectoriesParameters)"/> is complete.
        /// The event args will include an ICollection of <see cref="MailboxDirectoryDefinition"/> objects.</param>
        /// <param name="userState">Optional user state object passed to completedCallback. Can be null.</param>
        public void SearchDirectoriesAsync(SearchDirectoriesParameters searchDirectoriesParameters, EventHandler<SearchDirectoriesCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Validates synchronously; a null argument is thrown to the caller of
                    // SearchDirectoriesAsync and never reaches the callback.
                    Guard.ArgumentNotNull(searchDirectoriesParameters, "searchDirectoriesParameters");

                    // Stores the parameters on the state so the perform step can read them after
                    // this method has returned.
                    var asyncState = new AsyncMailboxUtilitiesState(searchDirectoriesParameters, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SearchDirectoriesAsyncPerformTask,
                       SearchDirectoriesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // SearchDirectoriesAsyncPerformTask
        private void SearchDirectoriesAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Calls SearchDirectoriesImpl directly, unlike OpenMailbox, SendEmail and
                    // TestMoniker, whose perform steps go through their public wrappers. The
                    // parameters were already checked for null when the task started.
                    asyncState.MailboxDirectoriesValue = SearchDirectoriesImpl(asyncState.SearchDirectoriesParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // SearchDirectoriesAsyncCompleted
        private void SearchDirectoriesAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// MailboxDirectoriesValue is also the slot used by
				// GetInteractionMessageStoreMailboxes; here it holds the search results.
				var args = new SearchDirectoriesCompletedEventArgs(
	                 asyncState.MailboxDirectoriesValue,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				EventHelper.SafeRaise(
					 asyncState.SearchDirectoriesCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

        // SendEmail
        #region SendEmail
        /// <summary>
        /// Tells an HMS system to send an email.
        /// </summary>
        /// <param name="sendEmailParameters">The <see cref="SendEmailParameters"/>.</param>
        /// <returns>A boolean result.</returns>
        private bool SendEmailImpl(SendEmailParameters sendEmailParameters)
        {
            // The boolean result is whatever SendEmailFunction.ExecuteFunction reports; this class
            // attaches no further meaning to it.
            var function = new SendEmailFunction(_ConfigurationManager, sendEmailParameters);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Tells an HMS system to send an email.
        /// </summary>
        /// <param name="sendEmailParameters">The <see cref="SendEmailParameters"/>.</param>
        /// <returns>A boolean result.</returns>
        public bool SendEmail(SendEmailParameters sendEmailParameters)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // A null argument is rejected before any SendEmailFunction is created.
                    Guard.ArgumentNotNull(sendEmailParameters, "sendEmailParameters");

					return SendEmailImpl(sendEmailParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // SendEmailAsync
        /// <summary>
        /// Performs <see cref="SendEmail"/> asynchronously.
        /// </summary>
        /// <param name="sendEmailParameters">The <see cref="SendEmailParameters"/>.</param>
        /// <param name="completedCallback">The callback method called when <see cref="SendEmail"/> is complete.
        /// The event args will include a boolean result.</param>
        /// <param name="userState">Optional user state object passed to completedCallback. Can be null.</param>
        public void SendEmailAsync(SendEmailParameters sendEmailParameters, EventHandler<SendEmailCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // A null argument throws here, in the caller's thread of control, before any
                    // state or task exists.
                    Guard.ArgumentNotNull(sendEmailParameters, "sendEmailParameters");

                    var asyncState = new AsyncMailboxUtilitiesState(sendEmailParameters, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SendEmailAsyncPerformTask,
                       SendEmailAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // SendEmailAsyncPerformTask
        private void SendEmailAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Goes through the public SendEmail, so the null check and tracing run a
                    // second time inside the task, and an exception is logged twice before it
                    // leaves this method.
                    asyncState.BooleanValue = SendEmail(asyncState.SendEmailParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // SendEmailAsyncCompleted
        private void SendEmailAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Passes BooleanValue, which is false both when the send reports false and when it
				// threw; the Exception value distinguishes the two.
				var args = new SendEmailCompletedEventArgs(
	                 asyncState.BooleanValue,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				EventHelper.SafeRaise(
					 asyncState.SendEmailCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

        // TestMoniker
        #region TestMoniker
        /// <summary>
        /// Tells an HMS system to test a mailbox by moniker.
        /// </summary>
        /// <param name="testMonikerParameters">The <see cref="TestMonikerParameters"/>.</param>
        /// <returns>A boolean result.</returns>
        private bool TestMonikerImpl(TestMonikerParameters testMonikerParameters)
        {
            // A new TestMonikerFunction is built per call, with the caller's parameters passed
            // through as they are.
            var function = new TestMonikerFunction(_ConfigurationManager, testMonikerParameters);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Tells an HMS system to test a mailbox by moniker.
        /// </summary>
        /// <param name="testMonikerParameters">The <see cref="TestMonikerParameters"/>.</param>
        /// <returns>A boolean result.</returns>
        public bool TestMoniker(TestMonikerParameters testMonikerParameters)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Null parameters are logged and rethrown here, before the function is
                    // constructed.
                    Guard.ArgumentNotNull(testMonikerParameters, "testMonikerParameters");

					return TestMonikerImpl(testMonikerParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // TestMonikerAsync
        /// <summary>
        /// Performs <see cref="TestMoniker"/> asynchronously.
        /// </summary>
        /// <param name="testMonikerParameters">The <see cref="TestMonikerParameters"/>.</param>
        /// <param name="completedCallback">The callback method called when <see cref="TestMoniker"/> is complete.
        /// The event args will include a boolean result.</param>
        /// <param name="userState">Optional user state object passed to completedCallback. Can be null.</param>
        public void TestMonikerAsync(TestMonikerParameters testMonikerParameters, EventHandler<TestMonikerCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // This check makes a null argument fail at the call to TestMonikerAsync rather
                    // than inside the task.
                    Guard.ArgumentNotNull(testMonikerParameters, "testMonikerParameters");

                    var asyncState = new AsyncMailboxUtilitiesState(testMonikerParameters, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, TestMonikerAsyncPerformTask,
                       TestMonikerAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // TestMonikerAsyncPerformTask
        private void TestMonikerAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Routes through the public TestMoniker rather than TestMonikerImpl, so the
                    // work runs inside a second, nested Configuration scope.
                    asyncState.BooleanValue = TestMoniker(asyncState.TestMonikerParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // TestMonikerAsyncCompleted
        private void TestMonikerAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The args carry the moniker test's boolean, with false standing in when the call
				// threw.
				var args = new TestMonikerCompletedEventArgs(
	                 asyncState.BooleanValue,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				EventHelper.SafeRaise(
					 asyncState.TestMonikerCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

        // GetMailboxFolders
        #region GetMailboxFolders
        /// <summary>
        /// Returns a collection of directory names that can be opened for the current user.
        /// </summary>
        /// <param name="getMailboxFoldersParameters">Parameters for getting list of mailbox folders.</param>
        /// <returns>Collection of mailbox directory names that can be opened.</returns>
        private ICollection<string> GetMailboxFoldersImpl(GetMailboxFoldersParameters getMailboxFoldersParameters)
        {
            // Passes getMailboxFoldersParameters unchanged to GetMailboxFoldersFunction and
            // returns its string collection.
            var function = new GetMailboxFoldersFunction(_ConfigurationManager, getMailboxFoldersParameters);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Returns a collection of directory names that can be opened for the current user.
        /// </summary>
        /// <param name="getMailboxFoldersParameters">Parameters for getting list of mailbox folders.</param>
        /// <returns>Collection of mailbox directory names that can be opened.</returns>
        public ICollection<string> GetMailboxFolders(GetMailboxFoldersParameters getMailboxFoldersParameters)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // The null check runs inside the try, so the rejection is traced with this
                    // instance's id.
                    Guard.ArgumentNotNull(getMailboxFoldersParameters, "getMailboxFoldersParameters");

					return GetMailboxFoldersImpl(getMailboxFoldersParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetMailboxFoldersAsync
        /// <summary>
        /// Performs <see cref="GetMailboxFolders"/> asynchronously.
        /// </summary>
        /// <param name="getMailboxFoldersParameters">Parameters for getting list of mailbox folders.</param>
        /// <param name="completedCallback">The callback method called when <see cref="GetMailboxFolders"/> is complete.
        /// The event args will include an ICollection of string.</param>
        /// <param name="userState">Optional user state object passed to completedCallback. Can be null.</param>
        public void GetMailboxFoldersAsync(GetMailboxFoldersParameters getMailboxFoldersParameters, EventHandler<GetMailboxFoldersCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Validation happens before the state exists; with null parameters the
                    // completed callback is never raised for this call.
                    Guard.ArgumentNotNull(getMailboxFoldersParameters, "getMailboxFoldersParameters");

                    // Uses the parameters-first overload keyed on GetMailboxFoldersParameters,
                    // which also stores the folders callback.
                    var asyncState = new AsyncMailboxUtilitiesState(getMailboxFoldersParameters, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, GetMailboxFoldersAsyncPerformTask,
                       GetMailboxFoldersAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetMailboxFoldersAsyncPerformTask
        private void GetMailboxFoldersAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Calls the Impl directly and writes DirectoriesValue, the same slot
                    // GetSearchableDirectories uses, because both return string collections.
                    asyncState.DirectoriesValue = GetMailboxFoldersImpl(asyncState.GetMailboxFoldersParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetMailboxFoldersAsyncCompleted
        private void GetMailboxFoldersAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Reads DirectoriesValue, filled by the perform step above for this task's own
				// state object.
				var args = new GetMailboxFoldersCompletedEventArgs(
	                 asyncState.DirectoriesValue,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				EventHelper.SafeRaise(
					 asyncState.GetMailboxFoldersCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

        // GetInteractionMessageStoreMailboxes
        #region GetInteractionMessageStoreMailboxes
        /// <summary>
        /// Returns a collection of mailbox directory definitions that can be opened for the current user.
        /// </summary>
        /// <returns>Collection of <see cref="MailboxDirectoryDefinition"/> objects that can be opened.</returns>
        private ICollection<MailboxDirectoryDefinition> GetInteractionMessageStoreMailboxesImpl()
        {
            // Needs no parameters; the function works from the ConfigurationManager alone.
            var function = new GetInteractionMessageStoreMailboxesFunction(_ConfigurationManager);
            return function.ExecuteFunction();
        }

        /// <summary>
        /// Returns a collection of mailbox directory definitions that can be opened for the current user.
        /// </summary>
        /// <returns>Collection of <see cref="MailboxDirectoryDefinition"/> objects that can be opened.</returns>
        public ICollection<MailboxDirectoryDefinition> GetInteractionMessageStoreMailboxes()
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
					// Returns the MailboxDirectoryDefinition collection directly, after the same
					// logging wrapper the other synchronous calls use.
					return GetInteractionMessageStoreMailboxesImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetInteractionMessageStoreMailboxesAsync
        /// <summary>
        /// Performs <see cref="GetInteractionMessageStoreMailboxes"/> asynchronously.
        /// </summary>
        /// <param name="completedCallback">The callback method called when <see cref="GetInteractionMessageStoreMailboxes"/> is complete.
        /// The event args will include an ICollection of <see cref="MailboxDirectoryDefinition"/> objects.</param>
        /// <param name="userState">Optional user state object passed to completedCallback. Can be null.</param>
        public void GetInteractionMessageStoreMailboxesAsync(EventHandler<GetInteractionMessageStoreMailboxesCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Resolved by the GetInteractionMessageStoreMailboxesCompletedEventArgs
                    // callback type; no parameters object is stored.
                    var asyncState = new AsyncMailboxUtilitiesState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, GetInteractionMessageStoreMailboxesAsyncPerformTask,
                       GetInteractionMessageStoreMailboxesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetInteractionMessageStoreMailboxesAsyncPerformTask
        private void GetInteractionMessageStoreMailboxesAsyncPerformTask(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
                try
                {
                    // Writes MailboxDirectoriesValue, the slot shared with SearchDirectories,
                    // through the Impl method rather than the public wrapper.
                    asyncState.MailboxDirectoriesValue = GetInteractionMessageStoreMailboxesImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // GetInteractionMessageStoreMailboxesAsyncCompleted
        private void GetInteractionMessageStoreMailboxesAsyncCompleted(AsyncMailboxUtilitiesState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The args take MailboxDirectoriesValue, which is null if the perform step threw
				// before assigning it.
				var args = new GetInteractionMessageStoreMailboxesCompletedEventArgs(
	                 asyncState.MailboxDirectoriesValue,
	                 asyncState.Exception,
	                 asyncState.Cancelled,
	                 asyncState.UserState);

				// This is the last of the nine completed steps; all of them raise their callback
				// through EventHelper.SafeRaise with this object as sender.
				EventHelper.SafeRaise(
					 asyncState.GetInteractionMessageStoreMailboxesCompletedCallback,
					 this,
					 args,
					 TraceTopics.Configuration,
					 _InstanceId);
			}
        }
        #endregion

    }
}
