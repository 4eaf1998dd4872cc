/*
 * Gives one caller a handle for watching interaction alerts for the session user, handing all
 * registration and server traffic to a shared InteractionAlertingCache obtained from the
 * InteractionsManager. The handle keeps the cache it last fetched. Starting a watch first rechecks
 * the session's user id; if the id is non-empty and has changed, the handle swaps to that user's
 * cache and releases any watch it held on the old one. Start and stop each exist as a blocking
 * call and as an async call run through AsyncTaskTracker, and every variant ends in the private
 * Impl methods. Alerts reach callers through AlertReceived, which the cache raises on each
 * registered handle.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using PELMEDEX.ThinBridge;
using InstanceId = PELMEDEX.IceLib.Internal.InstanceId;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	public class InteractionAlerting
	{
		/// <summary>
		/// Guards only the user id check and cache swap in StartWatchingImpl; it is not held while
		/// the cache is called.
		/// </summary>
		readonly object _SyncRoot = new object();
		/// <summary>
		/// Written into the status lines of this handle so its calls can be matched in the trace.
		/// </summary>
		readonly InstanceId _InstanceId = new InstanceId();
		/// <summary>
		/// Replaced only by StartWatchingImpl; the properties, IsWatching and every stop call use
		/// whatever cache it holds at that moment.
		/// </summary>
		InteractionAlertingCache _Cache;
		readonly InteractionsManager _InteractionsManager;
		/// <summary>
		/// User id the current cache was fetched for. It may be null or empty if the session had no
		/// user at construction, and then the next start with a real user swaps caches.
		/// </summary>
		string _WatchedUserId;
		readonly AsyncTaskTracker<AsyncAlertingState> _AsyncTaskTracker;

        public InteractionAlerting(InteractionsManager interactionsManager)
        {
            Guard.ArgumentNotNull(interactionsManager, "interactionsManager");
            _InteractionsManager = interactionsManager;
            // Also hands out the task ids that tag the trace context of each async start and stop.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncAlertingState>(interactionsManager.Session);

			string userId = interactionsManager.Session.UserId;
			// An empty user id is only logged here; the handle still fetches a cache for that id
			// and is corrected by the next StartWatching once the session has a user.
			if(string.IsNullOrEmpty(userId))
			{
				TraceTopics.Interactions.note("InstanceId={}, was improperly initialized. Marked as needs re-initialized.", _InstanceId);
			}
			else
			{
				TraceTopics.Interactions.note("InstanceId={}, was properly initialized.", _InstanceId);
			}
			_WatchedUserId = userId;
			
			// Have to always go through the cache to protect against a user being changed.
			_Cache = interactionsManager.GetAlertingCache(userId);
        }

		public InteractionsManager InteractionsManager
		{
			get {return _Cache.InteractionsManager;}
		}

		/// <summary>
		/// Comes from the cache rather than _WatchedUserId, so it is the id the cache captured when
		/// it was created.
		/// </summary>
		public string UserId
		{
			get {return _Cache.UserId;}
		}

		/// <summary>
		/// Will return the string value of UserId's
		/// </summary>
		public override string ToString()
		{
			return _Cache.UserId;
		}

		/// <summary>
		/// True only if this handle is in the watcher list of the cache it currently holds.
		/// </summary>
		public bool IsWatching()
		{
			using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
			{
			    try
			    {
			        return _Cache.IsWatching(this);
			    }
			    catch(Exception exception)
			    {
			        TraceTopics.Interactions.exception(exception);
			        // Each entry point logs the exception and rethrows with a bare throw, which
			        // keeps the original stack trace.
			        throw;
			    }
			}
		}
		
		/// <summary>
		/// Example: a handle built while the session user id was empty is later started once the id
		/// is u1. Since u1 differs from the stored empty id, the cache for u1 replaces the old one.
		/// The old cache has no watch for this handle, so nothing is stopped, and the watch starts
		/// on the u1 cache. If the session id is empty now, the current cache is used as is.
		/// </summary>
		private ReadOnlyCollection<InteractionAlertingDetails> StartWatchingImpl()
		{
			// Protect against something being around from an old user
			string userId;
			InteractionAlertingCache oldCache = null;
			lock(_SyncRoot)
			{
				userId =_InteractionsManager.Session.UserId;
				if(!string.IsNullOrEmpty(userId))
				{
					if(!string.Equals(_WatchedUserId, userId))
					{
						TraceTopics.Interactions.note("InstanceId={} needs initialized. Initializing with {}.", _InstanceId, userId);
						_WatchedUserId = userId;
						// The old cache is replaced here; any watch this instance holds on it is
						// stopped below, outside the lock.
						oldCache = _Cache;
						_Cache = _InteractionsManager.GetAlertingCache(userId);
					}
				}
			}
			// Stopping only when the old cache still lists this handle avoids the
			// InvalidOperationException its StopWatchingImpl throws for an unknown watcher.
			if(oldCache != null && oldCache.IsWatching(this))
			{
				oldCache.StopWatchingImpl(this);
			}
			// Returns the initial alerts from the cache, which throws InvalidOperationException if
			// this handle is already registered there.
			return _Cache.StartWatchingImpl(this);
		}

        public ReadOnlyCollection<InteractionAlertingDetails> StartWatching()
        {
			using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
			{
                using(TraceTopics.Interactions.scope())
			    {
                    TraceTopics.Interactions.status("Invoked. InstanceId={}.", _InstanceId);
			        try
			        {
			            return StartWatchingImpl();
			        }
                    catch(Exception exception)
                    {
                        TraceTopics.Interactions.exception(exception);
                        throw;
                    }
                }
            }
        }

        public void StartWatchingAsync(EventHandler<AsyncStartWatchCompletedEventArgs> completedCallback, object userState)
        {
            // The id is created before the trace scopes so the same id tags this call and, through
            // asyncState.TaskId, both later callbacks.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
			{
                using(TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Interactions.status("Invoked. InstanceId={}.", _InstanceId);
                    try
                    {
                        // This overload stores the callback as _StartWatchCompletedCallback; the
                        // tracker is given the work delegate and the completion delegate for this
                        // state.
                        AsyncAlertingState asyncState = new AsyncAlertingState(taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                    }
                    catch(Exception exception)
                    {
                        TraceTopics.Interactions.exception(exception);
                        throw;
                    }
                }
            }
        }

        void StartWatchingAsyncPerformTask(AsyncAlertingState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
            {
                using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
					using(TraceTopics.Interactions.scope())
					{
                        TraceTopics.Interactions.status("Invoked. InstanceId={}.", _InstanceId);
                        try
                        {
                            // The result is stored on the state so StartWatchingAsyncCompleted can
                            // pass it on; an exception is rethrown to the tracker that invoked
                            // this method.
                            asyncState._AlertingDetails = StartWatchingImpl();
                        }
                        catch(Exception exception)
                        {
                            TraceTopics.Interactions.exception(exception);
                            throw;
                        }
                    }
                }
            }
        }
        
        void StartWatchingAsyncCompleted(AsyncAlertingState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
            {
                using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Exception and Cancelled come from the base AsyncTaskState; _AlertingDetails
                    // stays null if the start did not finish.
                    AsyncStartWatchCompletedEventArgs e = new AsyncStartWatchCompletedEventArgs(asyncState._AlertingDetails, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._StartWatchCompletedCallback, this, e, TraceTopics.Interactions);
                }
            }
        }

		/// <summary>
		/// Unlike StartWatchingImpl, this does not recheck the session user; it stops on the
		/// current cache, which throws InvalidOperationException if this handle is not registered
		/// there.
		/// </summary>
		private void StopWatchingImpl()
		{
			_Cache.StopWatchingImpl(this);
		}

		/// <summary>
		/// Stops watching for alerting
		/// </summary>
		public void StopWatching()
		{
			using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
			{
                using(TraceTopics.Interactions.scope())
			    {
                    TraceTopics.Interactions.status("Invoked. InstanceId={}.", _InstanceId);
                    try
                    {
                        StopWatchingImpl();
                    }
                    catch(Exception exception)
                    {
                        TraceTopics.Interactions.exception(exception);
                        throw;
                    }
                }
            }
        }

        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
            {
                using(TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Interactions.status("Invoked. InstanceId={}.", _InstanceId);
                    try
                    {
                        // This overload fills _CompletedCallback, the field
                        // StopWatchingAsyncCompleted raises.
                        AsyncAlertingState asyncState = new AsyncAlertingState(taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                    }
                    catch(Exception exception)
                    {
                        TraceTopics.Interactions.exception(exception);
                        throw;
                    }
                }
            }
        }

        void StopWatchingAsyncPerformTask(AsyncAlertingState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
            {
                using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
					using(TraceTopics.Interactions.scope())
					{
                        TraceTopics.Interactions.status("Invoked. InstanceId={}.", _InstanceId);
                        try
                        {
                            StopWatchingImpl();
                        }
                        catch(Exception exception)
                        {
                            TraceTopics.Interactions.exception(exception);
                            throw;
                        }
                    }
                }
            }
        }
        
        void StopWatchingAsyncCompleted(AsyncAlertingState asyncState)
        {
            using(TraceContext.SessionIdFromSession(_Cache.InteractionsManager.Session))
            {
                using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions);
                }
            }
        }
        
		#region Async State Helper
        /// <summary>
        /// Carries one async call's callback and result. Each constructor sets just one of the two
        /// callback fields, and the other stays null.
        /// </summary>
        private class AsyncAlertingState : AsyncTaskState
        {
            public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly EventHandler<AsyncStartWatchCompletedEventArgs> _StartWatchCompletedCallback;
			/// <summary>
			/// Written by the start worker and read by the start completion; stop calls leave it
			/// null.
			/// </summary>
			public ReadOnlyCollection<InteractionAlertingDetails> _AlertingDetails;

			public AsyncAlertingState(long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}

			public AsyncAlertingState(long taskId, EventHandler<AsyncStartWatchCompletedEventArgs> completedCallback, object userState) : base(taskId, userState)
			{
				_StartWatchCompletedCallback = completedCallback;
			}
		}
		#endregion
        #region  Events
		public event EventHandler<InteractionAlertingEventArgs> AlertReceived;
		/// <summary>
		/// Called by the cache's HandleAlerting for each registered handle while the cache holds
		/// its watcher lock, so handlers run under that lock.
		/// </summary>
		internal void OnAlertReceived(InteractionAlertingEventArgs e)
		{
			// Safe Raise
			EventHelper.SafeRaise(AlertReceived, this, e, TraceTopics.Interactions);
		}
        #endregion
	}
}
