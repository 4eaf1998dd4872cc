/*
 * Gives one client object a view of the session's call history. It gets an
 * InteractionsHistoryCache from the InteractionsManager and forwards every watch, query and lookup
 * to it, passing itself as the watcher key. Each public member sets the session trace context and
 * calls the cache; on failure it traces the exception with this instance's InstanceId and
 * rethrows. The async variants put the callback and user state into an
 * AsyncInteractionsHistoryState and hand it to an AsyncTaskTracker, which runs a perform delegate
 * and then a completion delegate that calls the callback. The cache pushes added or changed items
 * back through OnObjectsChanged, which raises InteractionHistoryDataChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents a collection of <see cref="HistoryItem"/> objects which a <see cref="Session"/> has.
    /// </summary>
    /// <threadsafety static="true" instance="true"/>
    public class InteractionsHistory
    {
        #region Private Members

        // Private members
        readonly InstanceId _InstanceId = new InstanceId();

        // Cache of HistoryItems
        readonly InteractionsHistoryCache _HistoryCache;

        // Events
        event EventHandler<KeyedObjectsChangedEventArgs<InteractionId, HistoryItemProperty>> _InteractionHistoryDataChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionsHistory"/> class.
        /// </summary>
        /// <param name="interactionsManager">The InteractionsManager.</param>
        public InteractionsHistory(InteractionsManager interactionsManager) : this(interactionsManager, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionsHistory"/> class.
        /// </summary>
        /// <param name="interactionsManager">The InteractionsManager.</param>
        /// <param name="applyClockSkewAndAdditionalUtcOffset">
        /// <see langword="true"/> to have the server clock skew and additional utc offset applied to the interactions time values for this session; otherwise <see langword="false"/>.
        /// </param>
        public InteractionsHistory(InteractionsManager interactionsManager, bool applyClockSkewAndAdditionalUtcOffset)
        {
            // This check must come before the next two lines, because both of them dereference
            // interactionsManager.
            Guard.ArgumentNotNull(interactionsManager, "interactionsManager");

            // The tracker is bound to the manager's session and creates the task ids used by
            // StartWatchingAsync and StopWatchingAsync.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncInteractionsHistoryState>(interactionsManager.Session);
            // The clock-skew choice is passed to the manager when getting the cache, and the cache
            // uses it when reading item times. The one-argument public constructor passes false.
            _HistoryCache = interactionsManager.GetInteractionsHistoryCache(applyClockSkewAndAdditionalUtcOffset);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the collection of interaction history items for this session.
        /// </summary>
        public ReadOnlyCollection<HistoryItem> HistoryDataCollection
        {
            get
            {
                using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
                {
                    try
                    {
                        // The cache's list of watched items for this watcher is wrapped in a
                        // ReadOnlyCollection, so callers get a view they cannot add to or remove
                        // from.
                        return new ReadOnlyCollection<HistoryItem>(_HistoryCache.GetAllWatchedObjects(this));
                    }
                    catch (Exception error)
                    {
                        // The failure is traced with this instance's id. The bare throw then
                        // rethrows the same exception with its original stack trace, so callers
                        // see the cache's error unchanged.
                        TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the <see cref="HistoryItem"/> for the given <see cref="InteractionId"/>.
        /// </summary>
        /// <param name="id">The <see cref="InteractionId"/> to retrieve the <see cref="HistoryItem"/> for.</param>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification="Set not provided")]
        public HistoryItem this[InteractionId id]
        {
            get
            {
                // Checked before id.ToString() is called on the next line.
                Guard.ArgumentNotNull(id, "id");
                // The lookup key is id.ToString(), which is the same form InteractionsHistoryCache
                // uses when it calls AddObjectToCache and UpdateObjectInCache. An id is therefore
                // found only if both sides turn it into a string the same way.
                return _HistoryCache.GetWatchedObject(this, id.ToString());
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when <see cref="HistoryDataCollection"/> is complete or changed.
        /// </summary>
        public event EventHandler<KeyedObjectsChangedEventArgs<InteractionId, HistoryItemProperty>> InteractionHistoryDataChanged
        {
            // MethodImplOptions.Synchronized makes add and remove lock on this instance. This way
            // two threads that subscribe or unsubscribe at the same time cannot overwrite each
            // other's combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _InteractionHistoryDataChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _InteractionHistoryDataChanged -= value;
            }
        }

        #endregion

        #region Internal Events

        /// <summary>
        /// InteractionsHistoryCache calls this for each watcher after it has updated its items, and
        /// after it has released its watcher lock. Added holds new ids, changed maps ids to the
        /// properties that differ, and removed holds ids that are gone; the cache can pass empty
        /// collections for any of them.
        /// </summary>
        internal void OnObjectsChanged(IDictionary<InteractionId, ReadOnlyCollection<HistoryItemProperty>> changed, ReadOnlyCollection<InteractionId> added, ReadOnlyCollection<InteractionId> removed)
        {
            KeyedObjectsChangedEventArgs<InteractionId, HistoryItemProperty> eventArgs = new KeyedObjectsChangedEventArgs<InteractionId, HistoryItemProperty>(changed, added, removed);

            // The field's current delegate is passed along with this instance as sender. Trace
            // output is tagged with the Interactions topic and the instance id.
            EventHelper.SafeRaise(_InteractionHistoryDataChanged, this, eventArgs, TraceTopics.Interactions, _InstanceId);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Check to see if we are watching.
        /// </summary>
        /// <returns><see langword="true"/> if watching is on.</returns>
        /// <exception cref="IceLibSystemException"/>
        /// <exception cref="IceLibException"/>
        public bool IsWatching()
        {
            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            {
                try
                {
                    // No object names are passed, which matches StartWatchingImpl; the question is
                    // about this watcher as a whole.
                    return _HistoryCache.IsWatching(this, null);
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Start watching <see cref="InteractionsHistory"/> events for the <see cref="InteractionId"/>
        /// contained in the <see cref="HistoryItem"/>.
        /// </summary>
        /// <exception cref="InvalidSessionException"/>
        /// <exception cref="IceLibSystemException"/>
        /// <exception cref="IceLibException"/>
        public void StartWatching()
        {
            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            {
                using (TraceTopics.Interactions.scope())
                {
                    try
                    {
                        // The synchronous path and the async task both go through
                        // StartWatchingImpl, so they end in the same cache call.
                        StartWatchingImpl();
                    }
                    catch (Exception error)
                    {
                        TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Start watching <see cref="InteractionsHistory"/> events for the <see cref="InteractionId"/>
        /// contained in the <see cref="HistoryItem"/> asynchronously.
        /// </summary>
        /// <exception cref="InvalidSessionException"/>
        /// <exception cref="IceLibSystemException"/>
        /// <exception cref="IceLibException"/>
        /// <param name="completedCallback">Delegate for the completion method.</param>
        /// <param name="userState">User-provided state.</param>
        public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace scopes open, so the trace context and the
            // state object carry the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            
            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    // The state keeps the task id, the caller's callback and userState. The
                    // completion handler later reads Exception and Cancelled from this same
                    // object.
                    AsyncInteractionsHistoryState asyncState = new AsyncInteractionsHistoryState(taskId, completedCallback, userState);
                    // The tracker is given both delegates. StartWatchingAsyncPerformTask does the
                    // work and StartWatchingAsyncCompleted reports the result, both on this state.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        void StartWatchingAsyncPerformTask(AsyncInteractionsHistoryState asyncState)
        {
            // This delegate sets up its own session and task-id trace context because the tracker
            // calls it separately, outside the caller's using block.
            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.note("InstanceId={}", _InstanceId);

                try
                {
                    StartWatchingImpl();
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                    // The exception is rethrown after tracing. The completion handler reports
                    // whatever Exception the state holds.
                    throw;
                }
            }
        }

        void StartWatchingAsyncCompleted(AsyncInteractionsHistoryState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The standard completion arguments are built from the state, so the callback gets
                // the error, the cancel flag and the caller's own userState.
                AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // The caller's delegate is called with this InteractionsHistory as sender and is
                // traced under this instance's id.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }


        void StartWatchingImpl()
        {
            // Passes this instance as watcher and no object names. The cache's StartWatchingImpl,
            // when it runs, fetches the whole call history and reports it to the watchers as added
            // items.
            _HistoryCache.StartWatching(this, null);
        }

        /// <summary>
        /// Stop watching <see cref="InteractionsHistory"/> events.
        /// </summary>
        /// <exception cref="InvalidSessionException"/>
        /// <exception cref="IceLibSystemException"/>
        /// <exception cref="IceLibException"/>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            {
                using (TraceTopics.Interactions.scope())
                {
                    try
                    {
                        StopWatchingImpl();
                    }
                    catch (Exception error)
                    {
                        TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stop watching <see cref="InteractionsHistory"/> events asynchronously.
        /// </summary>
        /// <exception cref="InvalidSessionException"/>
        /// <exception cref="IceLibSystemException"/>
        /// <exception cref="IceLibException"/>
        /// <param name="completedCallback">Delegate for the completion method.</param>
        /// <param name="userState">User-provided state.</param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Same pattern as StartWatchingAsync: one task id ties together the trace context, the
            // state and the completion callback.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    AsyncInteractionsHistoryState asyncState = new AsyncInteractionsHistoryState(taskId, completedCallback, userState);
                    // The tracker runs StopWatchingAsyncPerformTask and then
                    // StopWatchingAsyncCompleted on this state.
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        void StopWatchingAsyncPerformTask(AsyncInteractionsHistoryState asyncState)
        {
            // Sets its own trace context, as the start perform delegate does, because the tracker
            // calls it separately from the caller.
            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.note("InstanceId={}", _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        void StopWatchingAsyncCompleted(AsyncInteractionsHistoryState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_HistoryCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Reports the stop result in the same way as StartWatchingAsyncCompleted.
                AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        void StopWatchingImpl()
        {
            // The cache's StopWatchingImpl turns off server notifications only when its WatchCount
            // is zero, so other watchers that remain keep getting updates.
            _HistoryCache.StopWatching(this);
        }

        #endregion

        #region AsyncInteractionsHistoryState

        /// <summary>
        /// Adds the caller's completion delegate to the tracker's AsyncTaskState. Both completion
        /// handlers raise this delegate after the work has run.
        /// </summary>
        class AsyncInteractionsHistoryState : AsyncTaskState
        {
            readonly AsyncCompletedEventHandler _CompletedCallback;
            public AsyncCompletedEventHandler CompletedCallback
            {
                get
                {
                    return _CompletedCallback;
                }
            }

            public AsyncInteractionsHistoryState(long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }
        }

        #endregion

        #region AsyncTaskTracker

        /// <summary>
        /// This field is declared here but assigned in the constructor. After that it is read-only
        /// and serves every async call made on this instance.
        /// </summary>
        readonly AsyncTaskTracker<AsyncInteractionsHistoryState> _AsyncTaskTracker;

        #endregion
    }
}
