using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    //*************************************************************************

    /// <summary>
    /// Provides a read-only list of requests for assistance for either the
    /// logged-in agent, or all agents.
    /// </summary>
    /// 
    public abstract class AssistanceList
    {
        //---------------------------------------------------------------------

        /// <summary>
        /// Raised when a new assistance request has been added to the list.
        /// </summary>
        /// 
        public event EventHandler<AssistanceListItemAddedEventArgs> ItemAdded;


        /// <summary>
        /// Raised when an item is removed from the <see cref="AssistanceList"/>.
        /// This event is raised when assistance requests are
        /// satisfied, ignored, or removed due to other conditions such as
        /// agent logout.
        /// </summary>
        /// 
        public event EventHandler<AssistanceListEventArgs> ItemRemoved;


        /// <summary>
        /// Raised when an assistance item in the <see cref="AssistanceList"/>
        /// changes its state.
        /// </summary>
        /// 
        public event EventHandler<AssistanceItemStateChangedEventArgs> ItemStateChanged;

        //---------------------------------------------------------------------

        /// <summary>
        /// Gets the <see cref="InteractionsManager"/> for this object.
        /// </summary>
        /// 
        internal InteractionsManager InteractionsManager
        {
            get { return _InteractionsManager; }
        }


        /// <summary>
        /// The cache comes from the InteractionsManager, so item data and watch state live there
        /// rather than in this list; this object forwards calls to it and raises events for it.
        /// </summary>
        internal AssistanceListCache AssistanceListCache
        {
            get { return _AssistanceListCache; }
        }

        private readonly AssistanceListCache _AssistanceListCache;

        //---------------------------------------------------------------------

        /// <summary>
        /// Gets the <see cref="AssistanceItem"/> with the given assistance
        /// item identifier from this <see cref="AssistanceList"/>.
        /// If the assistance item does not appear in the
        /// <see cref="AssistanceList"/>, the indexer returns null;
        /// therefore, you can use this indexer to test whether an
        /// <see cref="AssistanceItem"/> with a given identifier exists in
        /// the <see cref="AssistanceList"/>.
        /// </summary>
        /// 
        public AssistanceItem this[string assistanceItemId]
        {
            get
            {
                // The lookup compares identifiers with String.Compare, which is case-sensitive and
                // culture-aware; a null identifier matches only an item whose identifier is also
                // null, and the first match wins if identifiers repeat.
                return AssistanceListCache.AssistanceItems.FirstOrDefault(assistanceItem => String.Compare(assistanceItemId, assistanceItem.AssistanceItemId) == 0);
            }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Retrieves the list of pending <see cref="AssistanceItem"/>
        /// objects.
        /// </summary>
        /// <returns>
        /// A read-only collection of <see cref="AssistanceItem"/> objects.
        /// </returns>
        /// 
        //---------------------------------------------------------------------
        public ReadOnlyCollection<AssistanceItem> GetAssistanceRequests()
        {
            // The collection is returned as the cache holds it; callers see the cache's current
            // view rather than a snapshot taken by this list.
            return AssistanceListCache.AssistanceItems;
        }

        //*********************************************************************

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistanceList"/>
        /// class.
        /// </summary>
        /// 
        /// <param name="interactionsManager">
        /// The <see cref="InteractionsManager"/> used to manage this object.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="interactionsManager"/> is null.
        /// </exception>
        /// 
        //---------------------------------------------------------------------
        protected AssistanceList(InteractionsManager interactionsManager)
        {
            // The manager must be checked first because the task tracker and the cache are both
            // obtained from it in the steps that follow.
            PELMEDEX.Guard.ArgumentNotNull(interactionsManager, "interactionsManager");

            _InteractionsManager = interactionsManager;

            // The tracker is bound to the manager's session, so every async task started from this
            // list runs against that session.
            _AsyncTaskTracker = new AsyncTaskTracker<
                        AsyncAssistanceListState>(
                        interactionsManager.Session);

            _AssistanceListCache = interactionsManager.GetAssistanceListCache();
        }


        /// <summary>
        /// Carries the arguments of one async call to its worker and completion methods. The
        /// three-argument constructor is for the watch calls, which take no item or message, so
        /// those two fields stay null.
        /// </summary>
        private class AsyncAssistanceListState : AsyncTaskState
        {
            public readonly string _AssistanceItemId;
            public readonly string _Message;
            public readonly EventHandler<AsyncCompletedEventArgs>
                _CompletedCallback;

            public AsyncAssistanceListState(
                        long taskId,
                        EventHandler<AsyncCompletedEventArgs> completedCallback,
                        object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            public AsyncAssistanceListState(
                        string assistanceItemId,
                        string message,
                        EventHandler<AsyncCompletedEventArgs> completedCallback,
                        long taskId,
                        object userState)
                : base(taskId, userState)
            {
                _AssistanceItemId = assistanceItemId;
                _Message = message;
                _CompletedCallback = completedCallback;
            }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Attempts to accept an assistance request.
        /// </summary>
        /// 
        /// <param name="assistanceItemId">
        /// The assistance item identifier.
        /// </param>
        /// 
        /// <param name="message">
        /// A message to go along with the acceptance.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assistanceItemId"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="assistanceItemId"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="message"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="AssistanceItemDoesNotExistException">
        /// The assistance item does not exist. This could be because the item
        /// does not exist, or has already been handled or ignored.
        /// </exception>
        /// 
        /// <exception cref="NotSupportedException">
        /// Session is not properly configured to perform the operation.
        /// </exception>
        /// 
        /// <exception cref="ActionErrorException">
        /// If an error occurred during the method call.
        /// </exception>
        /// 
        //---------------------------------------------------------------------
        void AcceptImpl(
                    string assistanceItemId,
                    string message)
        {
            // This method does no argument checks of its own; the public Accept and the async
            // worker rely on the guards run before it is reached.
            PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}'," +
                " InstanceId={}", assistanceItemId, message, _InstanceId);
            // Acceptance is carried out by the shared cache, so the item is handled for every list
            // that shares that cache, not only this one.
            AssistanceListCache.AcceptImpl(assistanceItemId, message);
        }

        //*********************************************************************

        /// <summary>
        /// Attempts to accept an assistance request.
        /// </summary>
        /// 
        /// <param name="assistanceItemId">
        /// The assistance item identifier.
        /// </param>
        /// 
        /// <param name="message">
        /// A message to go along with the acceptance.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assistanceItemId"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="assistanceItemId"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="message"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="AssistanceItemDoesNotExistException">
        /// The assistance item does not exist. This could be because the item
        /// does not exist, or has already been handled or ignored.
        /// </exception>
        /// 
        /// <exception cref="NotSupportedException">
        /// Session is not properly configured to perform the operation.
        /// </exception>
        /// 
        /// <exception cref="ActionErrorException">
        /// If an error occurred during the method call.
        /// </exception>
        /// 
        //---------------------------------------------------------------------
        public void Accept(
                    string assistanceItemId,
                    string message)
        {
            using (TraceContext.SessionIdFromSession(
                        InteractionsManager.Session))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}'," +
                    " InstanceId={}", assistanceItemId, message, _InstanceId);
                try
                {
                    // Both guards run before any call to the cache, so a null or empty argument
                    // fails without contacting the server.
                    PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");
                    PELMEDEX.Guard.ArgumentNotNullOrEmptyString(message, "message");

                    AcceptImpl(
                                assistanceItemId,
                                message);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    // The exception is logged here and rethrown unchanged, so callers still see
                    // the original type and stack.
                    throw;
                }
            }
        }

        //*********************************************************************

        /// <summary>
        /// Attempts to accept an assistance request, with completion callback.
        /// </summary>
        /// 
        /// <param name="assistanceItemId">
        /// The assistance item identifier.
        /// </param>
        /// 
        /// <param name="message">
        /// A message to go along with the acceptance.
        /// </param>
        /// 
        /// <param name="completedCallback">
        /// A method to be invoked when the completed event is raised.
        /// </param>
        /// 
        /// <param name="userState">
        /// Data to be passed back to the caller when the
        /// <paramref name="completedCallback"/> is invoked.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assistanceItemId"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="assistanceItemId"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="message"/> is an empty string.
        /// </exception>
        /// 
        public void AcceptAsync(
                    string assistanceItemId,
                    string message,
                    EventHandler<AsyncCompletedEventArgs> completedCallback,
                    object userState)
        {
            // The task identifier is created before the trace scopes so the whole call, including
            // argument checks, is logged under it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncAssistanceListState asyncState;
            using (TraceContext.SessionIdFromSession(
                        InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}'," +
                    " InstanceId={}", assistanceItemId, message, _InstanceId);
                try
                {
                    // Arguments are checked on the calling thread, so a bad argument throws to the
                    // caller and never reaches the completion callback.
                    PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");
                    PELMEDEX.Guard.ArgumentNotNullOrEmptyString(message, "message");

                    asyncState =
                                new AsyncAssistanceListState(
                                        assistanceItemId,
                                        message,
                                        completedCallback,
                                        taskId,
                                        userState);
                    // The tracker runs the worker and then the completion method with the same
                    // state; a failure in the worker is expected to reach the callback through the
                    // state's Exception.
                    _AsyncTaskTracker.PerformTask(
                                asyncState,
                                AcceptAsyncPerformTask,
                                AcceptAsyncCompleted);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        private void AcceptAsyncPerformTask(
                    AssistanceList.AsyncAssistanceListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // The stored item and message were already validated by AcceptAsync, so they
                    // are passed on without checking again.
                    AcceptImpl(
                                asyncState._AssistanceItemId,
                                asyncState._Message);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }


        private void AcceptAsyncCompleted(
                    AssistanceList.AsyncAssistanceListState asyncState)
        {
            EventHandler<AsyncCompletedEventArgs> handler =
                        asyncState._CompletedCallback;

            // A null callback is allowed; the operation still runs and its result is simply not
            // reported.
            if (handler != null)
            {
                try
                {
                    AsyncCompletedEventArgs eventArgs =
                                new AsyncCompletedEventArgs(
                                        asyncState.Exception,
                                        asyncState.Cancelled,
                                        asyncState.UserState);

                    PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(
                                handler,
                                this,
                                eventArgs,
                                PELMEDEX.IceLib.Internal.TraceTopics.Interactions,
                                _InstanceId);
                }
                catch
                {
                }
            }
        }

        //*********************************************************************

        /// <summary>
        /// Ignores selected assistance items.
        /// </summary>
        /// 
        /// <param name="assistanceItemId">
        /// The assistance item identifier.
        /// </param>
        /// 
        /// <param name="message">
        /// A message to go along with the ignore.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assistanceItemId"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="assistanceItemId"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="message"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="AssistanceItemDoesNotExistException">
        /// The assistance item does not exist. This could be because the item
        /// does not exist, or has already been handled or ignored.
        /// </exception>
        /// 
        /// <exception cref="NotSupportedException">
        /// Session is not properly configured to perform the operation.
        /// </exception>
        /// 
        /// <exception cref="ActionErrorException">
        /// If an error occurred during the method call.
        /// </exception>
        /// 
        //---------------------------------------------------------------------
        void IgnoreImpl(
                    string assistanceItemId,
                    string message)
        {
            PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}'," +
                " InstanceId={}", assistanceItemId, message, _InstanceId);
            AssistanceListCache.IgnoreImpl(assistanceItemId, message);
        }


        //*********************************************************************

        /// <summary>
        /// Ignores selected assistance items.
        /// </summary>
        /// 
        /// <param name="assistanceItemId">
        /// The assistance item identifier.
        /// </param>
        /// 
        /// <param name="message">
        /// A message to go along with the ignore.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assistanceItemId"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="assistanceItemId"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="message"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="AssistanceItemDoesNotExistException">
        /// The assistance item does not exist. This could be because the item
        /// does not exist, or has already been handled or ignored.
        /// </exception>
        /// 
        /// <exception cref="NotSupportedException">
        /// Session is not properly configured to perform the operation.
        /// </exception>
        /// 
        /// <exception cref="ActionErrorException">
        /// If an error occurred during the method call.
        /// </exception>
        /// 
        //---------------------------------------------------------------------
        public void Ignore(
                    string assistanceItemId,
                    string message)
        {
            using (TraceContext.SessionIdFromSession(
                        InteractionsManager.Session))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}'," +
                    " InstanceId={}", assistanceItemId, message, _InstanceId);
                try
                {
                    PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");
                    PELMEDEX.Guard.ArgumentNotNullOrEmptyString(message, "message");

                    IgnoreImpl(
                                assistanceItemId,
                                message);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        //*********************************************************************

        /// <summary>
        /// Ignores selected assistance items with completion callback.
        /// </summary>
        /// 
        /// <param name="assistanceItemId">
        /// The assistance item identifier.
        /// </param>
        /// 
        /// <param name="message">
        /// A message to go along with the ignore.
        /// </param>
        /// 
        /// <param name="completedCallback">
        /// A method to be invoked when the completed event is raised.
        /// </param>
        /// 
        /// <param name="userState">
        /// Data to be passed back to the caller when the
        /// <paramref name="completedCallback"/> is invoked.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assistanceItemId"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="assistanceItemId"/> is an empty string.
        /// </exception>
        /// 
        /// <exception cref="ArgumentException">
        /// <paramref name="message"/> is an empty string.
        /// </exception>
        /// 
        public void IgnoreAsync(
                    string assistanceItemId,
                    string message,
                    EventHandler<AsyncCompletedEventArgs> completedCallback,
                    object userState)
        {
            using (TraceContext.SessionIdFromSession(
                        InteractionsManager.Session))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}'," +
                    " InstanceId={}", assistanceItemId, message, _InstanceId);
                try
                {
                    PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");
                    PELMEDEX.Guard.ArgumentNotNullOrEmptyString(message, "message");

                    // Unlike AcceptAsync, the task identifier here is created only after the
                    // guards pass, so a rejected call uses no identifier and is not logged under
                    // one.
                    long taskId = _AsyncTaskTracker.CreateTaskId();

                    AsyncAssistanceListState asyncState =
                                new AsyncAssistanceListState(
                                        assistanceItemId,
                                        message,
                                        completedCallback,
                                        taskId,
                                        userState);
                    _AsyncTaskTracker.PerformTask(
                                asyncState,
                                IgnoreAsyncPerformTask,
                                IgnoreAsyncCompleted);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }


        private void IgnoreAsyncPerformTask(
                    AssistanceList.AsyncAssistanceListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(
                        InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked.");
                    IgnoreImpl(
                                asyncState._AssistanceItemId,
                                asyncState._Message);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }


        private void IgnoreAsyncCompleted(
                    AssistanceList.AsyncAssistanceListState asyncState)
        {
            EventHandler<AsyncCompletedEventArgs> handler =
                        asyncState._CompletedCallback;

            if (handler != null)
            {
                try
                {
                    AsyncCompletedEventArgs eventArgs =
                                new AsyncCompletedEventArgs(
                                        asyncState.Exception,
                                        asyncState.Cancelled,
                                        asyncState.UserState);

                    PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(
                                handler,
                                this,
                                eventArgs,
                                PELMEDEX.IceLib.Internal.TraceTopics.Interactions,
                                _InstanceId);
                }
                catch
                {
                }
            }
        }

        //*********************************************************************

        /// <summary>
        /// Determines whether an object is watching for changes to this
        /// <see cref="AssistanceList"/> object.
        /// </summary>
        /// 
        /// <returns>
        /// True if the object is watching for changes to this
        /// <see cref="AssistanceList"/>.
        /// </returns>
        /// 
        public bool IsWatching()
        {
            // Watch state is kept by the cache per list object, so each AssistanceList instance is
            // tracked on its own.
            return AssistanceListCache.IsWatchingImpl(this);
        }


        //---------------------------------------------------------------------
        void StartWatchingImpl()
        {
            PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);
            // Registration passes this object so the cache knows which list should receive
            // ItemAdded, ItemRemoved and ItemStateChanged.
            AssistanceListCache.StartWatchingImpl(this);
        }


        //*********************************************************************

        /// <summary>
        /// Start watching for changes to this <see cref="AssistanceList"/>
        /// object.
        /// </summary>
        /// 
        /// <exception cref="NotSupportedException">
        /// Session is not properly configured to perform the operation.
        /// </exception>
        ///
        /// <exception cref="ActionErrorException">
        /// If an error occurred during the method call.
        /// </exception>
        /// 
        public void StartWatching()
        {
            using (TraceContext.SessionIdFromSession(
                        _InteractionsManager.Session))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked.", _InstanceId);
                try
                {
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        //*********************************************************************

        /// <summary>
        /// Start watching for changes to this <see cref="AssistanceList"/>.
        /// </summary>
        ///
        /// <param name="completedCallback">
        /// A method to be invoked when the completed event is raised.
        /// </param>
        /// 
        /// <param name="userState">
        /// Data to be passed back to the caller when the
        /// <paramref name="completedCallback"/> is invoked.
        /// </param>
        /// 
        public void StartWatchingAsync(
                    EventHandler<AsyncCompletedEventArgs> completedCallback,
                    object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncAssistanceListState asyncState;
            using (TraceContext.SessionIdFromSession(
                        _InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    // Watching needs no item or message, so the short state constructor is used
                    // and those fields stay null.
                    asyncState =
                                new AsyncAssistanceListState(
                                        taskId,
                                        completedCallback,
                                        userState);
                    _AsyncTaskTracker.PerformTask(
                                asyncState,
                                StartWatchingAsyncPerformTask,
                                StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }


        private void StartWatchingAsyncPerformTask(
                    AssistanceList.AsyncAssistanceListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(
                        _InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked.");
                try
                {
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }


        private void StartWatchingAsyncCompleted(
                    AssistanceList.AsyncAssistanceListState asyncState)
        {
            EventHandler<AsyncCompletedEventArgs> handler =
                        asyncState._CompletedCallback;

            if (handler != null)
            {
                try
                {
                    AsyncCompletedEventArgs eventArgs =
                                new AsyncCompletedEventArgs(
                                        asyncState.Exception,
                                        asyncState.Cancelled,
                                        asyncState.UserState);

                    PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(
                                handler,
                                this,
                                eventArgs,
                                PELMEDEX.IceLib.Internal.TraceTopics.Interactions,
                                _InstanceId);
                }
                catch
                {
                }
            }
        }

        //---------------------------------------------------------------------
        private void StopWatchingImpl()
        {
            PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);
            // Unregisters this object with the cache; after that it no longer receives change
            // events from the cache.
            AssistanceListCache.StopWatchingImpl(this);
        }


        //*********************************************************************

        /// <summary>
        /// Stop watching for changes to this <see cref="AssistanceList"/>.
        /// </summary>
        ///
        /// <exception cref="NotSupportedException">
        /// Session is not properly configured to perform the operation.
        /// </exception> 
        ///
        /// <exception cref="ActionErrorException">
        /// If an error occurred during the method call.
        /// </exception>
        /// 
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(
                        _InteractionsManager.Session))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked.", _InstanceId);
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        //*********************************************************************

        /// <summary>
        /// Stop watching for changes to the <see cref="AssistanceList"/> with completion callback.
        /// </summary>
        ///
        /// <param name="completedCallback">
        /// A method to be invoked when the completed event is raised.
        /// </param>
        /// 
        /// <param name="userState">
        /// Data to be passed back to the caller when the
        /// <paramref name="completedCallback"/> is invoked.
        /// </param>
        /// 
        public void StopWatchingAsync(
                    EventHandler<AsyncCompletedEventArgs> completedCallback,
                    object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncAssistanceListState asyncState;
            using (TraceContext.SessionIdFromSession(
                        _InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    asyncState =
                                new AsyncAssistanceListState(
                                        taskId,
                                        completedCallback,
                                        userState);
                    _AsyncTaskTracker.PerformTask(
                                asyncState,
                                StopWatchingAsyncPerformTask,
                                StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }


        private void StopWatchingAsyncPerformTask(
                    AssistanceList.AsyncAssistanceListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(
                        _InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("Invoked.");
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }


        private void StopWatchingAsyncCompleted(
                    AssistanceList.AsyncAssistanceListState asyncState)
        {
            EventHandler<AsyncCompletedEventArgs> handler =
                        asyncState._CompletedCallback;

            if (handler != null)
            {
                try
                {
                    AsyncCompletedEventArgs eventArgs =
                                new AsyncCompletedEventArgs(
                                        asyncState.Exception,
                                        asyncState.Cancelled,
                                        asyncState.UserState);

                    PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(
                                handler,
                                this,
                                eventArgs,
                                PELMEDEX.IceLib.Internal.TraceTopics.Interactions,
                                _InstanceId);
                }
                catch
                {
                }
            }
        }

        //*********************************************************************

        internal void OnAssistanceItemAdded(
                    AssistanceListItemAddedEventArgs e)
        {
            // Raising is skipped when no handler is attached; SafeRaise also logs handler failures
            // under this instance.
            if (ItemAdded != null)
            {
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(
                            ItemAdded,
                            this,
                            e,
                            PELMEDEX.IceLib.Internal.TraceTopics.Interactions,
                            _InstanceId);
            }
        }


        internal void OnAssistanceItemRemoved(AssistanceListEventArgs e)
        {
            if (ItemRemoved != null)
            {
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(
                            ItemRemoved,
                            this,
                            e,
                            PELMEDEX.IceLib.Internal.TraceTopics.Interactions,
                            _InstanceId);
            }
        }


        internal void OnAssistanceItemStateChanged(
                    AssistanceItemStateChangedEventArgs e)
        {
            if (ItemStateChanged != null)
            {
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(
                            ItemStateChanged,
                            this,
                            e,
                            PELMEDEX.IceLib.Internal.TraceTopics.Interactions,
                            _InstanceId);
            }
        }

        //---------------------------------------------------------------------

        private AsyncTaskTracker<AsyncAssistanceListState>
                    _AsyncTaskTracker;
        private readonly InteractionsManager _InteractionsManager;
        /// <summary>
        /// Every instance gets its own identifier so log lines from different lists can be told
        /// apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
    }

    //*************************************************************************
}
