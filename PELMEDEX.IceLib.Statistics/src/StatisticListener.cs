using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Statistics
{
	/// <summary>
	/// A statistics listener watches multiple statistics. Each listener is 
	/// discrete. It doesn't share watchers with anyone else. To get new
	/// values, call StartWatching with a list of keys to watch. To stop
	/// watching, call StopWatching. Only one pair of StartWatching and
	/// StopWatching can safely exist at a time. Calls out of sequence can
	/// cause InvalidOperationExceptions to be thrown. One can get values
	/// from the listener as soon as StartWatching is called. If a statistic
	/// being watched is not found, a NotCachedException is thrown. To get the 
	/// most up-to-date values from the listener, use the indexer.
	/// When the watched statistics are updated, a StatisticValueUpdated
	/// event is raised.
	/// </summary>
	/// <remarks>
	/// The StatisticListener may also be referred to as
	/// StatisticValues. They are the same object.
	/// </remarks>
	public class StatisticListener
	{
		/// <summary>
		/// Raised when a value is changed.
		/// </summary>
		public event EventHandler<StatisticValueUpdatedEventArgs> StatisticValueUpdated;

		/// <summary>
		/// Gets the StatisticValue associated with the given key.
		/// </summary>
		public StatisticValue this[StatisticKey key]
		{
			get
			{
				// Reads from the shared cache by proxy and key; a null result means the key is not
				// cached for this watcher and is reported as NotCachedException rather than
				// returning null.
				var statistic = WatcherCache.GetWatchedValue(_WatcherProxy, key);
				if (statistic != null) return statistic;

				throw new NotCachedException(key.ToString());
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StatisticListener"/> class.
		/// </summary>
		/// <param name="statisticsManager">The statistics manager.</param>
		public StatisticListener(StatisticsManager statisticsManager)
		{
		    Guard.ArgumentNotNull(statisticsManager, "statisticsManager");

			// The cache tracks watchers by this proxy, not by the listener itself, so every cache
			// call below must pass _WatcherProxy; a new proxy would look like a separate,
			// unwatched watcher.
			_WatcherProxy = new StatisticListenerWatcherProxy(this);
			_Manager = statisticsManager;

			_WatcherCache = statisticsManager.StatisticListenerWatcherCache;
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncStatisticListenerState>(_Manager.Session);

			TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
		}

		/// <summary>
		/// Debug display information.
		/// </summary>
		public override string ToString()
		{
			return $"StatisticListener: Id={_InstanceId}, IsWatching={IsWatching()}";
		}

		/// <summary>
		/// Gets the statistic watcher cache.
		/// </summary>
		/// <value>The watcher cache.</value>
		internal StatisticListenerWatcherCache WatcherCache
		{
			get { return _WatcherCache; }
		}

		/// <summary>
		/// Gets the statistics manager.
		/// </summary>
		/// <value>The manager.</value>
		internal StatisticsManager Manager
		{
			get { return _Manager; }
		}

		#region Get watched keys methods

		/// <summary>
		/// Gets a list of the watched statistic keys.
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<StatisticKey> GetWatchedKeys()
		{
			return WatcherCache.GetWatchedKeys(_WatcherProxy);
		}

		#endregion

		#region IsWatching methods

		/// <summary>
		/// Determines if the statistics are being watched.
		/// </summary>
		public bool IsWatching()
		{
			return WatcherCache.IsWatching(_WatcherProxy);
		}

		/// <summary>
		/// Determines if a statistics key is being watched.
		/// If any associated keys are being watched, true is returned.
		/// </summary>
		public bool IsWatching(StatisticKey key)
		{
			return _WatcherCache.IsWatching(_WatcherProxy, key);
		}
		#endregion
		
		#region StartWatching methods

		private void StartWatchingImpl(StatisticKey[] keysToAdd)
		{
			// Start is a change with no keys to remove and replaceExisting false, so the cache
			// adds these keys to whatever set the proxy already holds.
			_WatcherCache.ChangeWatchedKeys(_WatcherProxy, keysToAdd, null, false);
		}

		/// <summary>
		/// Starts watching statistics.
		/// </summary>
		public void StartWatching(StatisticKey[] keysToWatch)
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceTopics.Statistics.scope("StatisticValues.StartWatching"))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					Guard.ArgumentNotNull(keysToWatch, "keysToWatch");

					// An empty array is rejected separately from null so that a watch with no keys
					// is never reserved.
					if (keysToWatch.Length == 0)
					{
						throw new ArgumentException(LocalResourceStrings.EmptyValueError(_Manager.Session), "keysToWatch");
					}
					// The reservation is taken before any keys are sent, so a second StartWatching
					// on the same listener fails here with InvalidOperationException even while
					// the first is still in progress.
					if (!_WatcherCache.ReserveForWatching(_WatcherProxy))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}
					StartWatchingImpl(keysToWatch);
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception);
					throw;
				}
			}
		}


		/// <summary>
		/// Start watching statistics.
		/// </summary>
		public void StartWatchingAsync(StatisticKey[] keysToWatch, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is made before validation so that traces of a call that fails its
			// argument checks still carry an id.
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					Guard.ArgumentNotNull(keysToWatch, "keysToWatch");

					if (keysToWatch.Length == 0)
					{
						throw new ArgumentException(LocalResourceStrings.EmptyValueError(_Manager.Session), "keysToWatch");
					}
					// The reservation is made on the caller's thread, before the background task
					// is queued, so a second start call fails at once instead of inside the task.
					// If ChangeWatchedKeys in the task later fails, nothing shown here releases
					// the reservation.
					if (!_WatcherCache.ReserveForWatching(_WatcherProxy))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}
					var asyncState = new AsyncStatisticListenerState(keysToWatch, taskId, completedCallback, userState);

					// Argument and state errors above are thrown to the caller synchronously; only
					// failures inside the perform step reach completedCallback through
					// asyncState.Exception.
					_AsyncTaskTracker.PerformTask(
						asyncState,
						StartWatchingAsyncPerformTask,
						StartWatchingAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StartWatchingAsyncPerformTask(AsyncStatisticListenerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// Runs on the task tracker's thread. Exceptions are rethrown so the tracker
					// can record them on the state for the completion callback.
					StartWatchingImpl(asyncState._KeysToAdd);
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StartWatchingAsyncCompleted(AsyncStatisticListenerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Exception, Cancelled and UserState come from the shared base state, filled in by
				// the tracker after the perform step.
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// SafeRaise keeps a throwing user callback from escaping into the tracker. A null
				// completedCallback is passed through as given.
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Statistics, _InstanceId);
			}
		}

		#region Private Class AsyncStatisticListenerState
		/// <summary>
		/// One state type serves all three async operations; each constructor fills only the fields
		/// its operation reads, and the rest stay null or false.
		/// </summary>
		private class AsyncStatisticListenerState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly StatisticKey[] _KeysToAdd;
			public readonly StatisticKey[] _KeysToRemove;
			public readonly bool _ReplaceExisting;

			/// <summary>
			/// Used by StopWatchingAsync, which needs no keys.
			/// </summary>
			public AsyncStatisticListenerState(long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}

			public AsyncStatisticListenerState(StatisticKey[] statisticsKeysToAdd, long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
			{
				_KeysToAdd = statisticsKeysToAdd;
				_CompletedCallback = completedCallback;
			}

			public AsyncStatisticListenerState(StatisticKey[] statisticsKeysToAdd, StatisticKey[] statisticsKeysToRemove, bool replaceExisting, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_KeysToAdd = statisticsKeysToAdd;
				_KeysToRemove = statisticsKeysToRemove;
				_ReplaceExisting = replaceExisting;
				_CompletedCallback = completedCallback;
			}
		}
		#endregion
		#endregion

		#region ChangeWatchedKeys methods

		private void ChangeWatchedKeysImpl(StatisticKey[] keysToAdd, StatisticKey[] keysToRemove, bool replaceExisting)
		{
			_WatcherCache.ChangeWatchedKeys(_WatcherProxy, keysToAdd, keysToRemove, replaceExisting);
		}

		/// <summary>
		/// Changes the current watched keys, changing the list of watched keys 
		/// without stopping the watcher. Useful for adding keys. Can also be used 
		/// to simultaneously add and remove keys.
		/// </summary>
		public void ChangeWatchedKeys(StatisticKey[] keysToAdd, StatisticKey[] keysToRemove, bool replaceExisting)
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.note("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// Unlike StartWatching, changing keys requires an existing watch and does not
					// reserve. Null key arrays are allowed and mean nothing to add or remove, but
					// a null member inside a given array is rejected.
					if (!_WatcherCache.IsWatching(_WatcherProxy))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					if (keysToAdd != null)
					{
						Guard.ArgumentCollectionMembersNotNull(keysToAdd, "keysToAdd");
					}
					if (keysToRemove != null)
					{
						Guard.ArgumentCollectionMembersNotNull(keysToRemove, "keysToRemove");
					}
					ChangeWatchedKeysImpl(keysToAdd, keysToRemove, replaceExisting);
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Asynchronously changes the current watched keys, changing the list of watched keys 
		/// without stopping the watcher. Useful for adding keys. Can also be used 
		/// to simultaneously add and remove keys.
		/// </summary>
		public void ChangeWatchedKeysAsync(StatisticKey[] keysToAdd, StatisticKey[] keysToRemove, bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// This check runs at queue time only; a StopWatching that completes before the
					// background task runs is not checked again here.
					if (!_WatcherCache.IsWatching(_WatcherProxy))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}
					if (keysToAdd != null)
					{
						Guard.ArgumentCollectionMembersNotNull(keysToAdd, "keysToAdd");
					}
					if (keysToRemove != null)
					{
						Guard.ArgumentCollectionMembersNotNull(keysToRemove, "keysToRemove");
					}
					var asyncState = new AsyncStatisticListenerState(keysToAdd, keysToRemove, replaceExisting, taskId, completedCallback, userState);

					_AsyncTaskTracker.PerformTask(
						asyncState,
						ChangeWatchedKeysAsyncPerformTask,
						ChangeWatchedKeysAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ChangeWatchedKeysAsyncPerformTask(AsyncStatisticListenerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					ChangeWatchedKeysImpl(asyncState._KeysToAdd, asyncState._KeysToRemove, asyncState._ReplaceExisting);
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ChangeWatchedKeysAsyncCompleted(AsyncStatisticListenerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Statistics, _InstanceId);
			}
		}
		#endregion

		#region StopWatching methods
		private void StopWatchingImpl()
		{
			_WatcherCache.StopWatching(_WatcherProxy);
		}

		/// <summary>
		/// Stops watching statistics.
		/// </summary>
		public void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceTopics.Statistics.scope("StatisticsValues.StopWatching"))
			{
				TraceTopics.Statistics.status("StatisticsValues: Stop Watch Invoked. InstanceId={}", _InstanceId);
				try
				{
					// Stopping an unwatched listener throws rather than being a no-op, so
					// StopWatching must be paired with a successful start.
					if (!IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}
					StopWatchingImpl();
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Stop watching statistics.
		/// </summary>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// The state is checked on the caller's thread; the actual stop runs later, so
					// IsWatching may still be true until the completion callback fires.
					if (!IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}
					var asyncState = new AsyncStatisticListenerState(taskId, completedCallback, userState);

					_AsyncTaskTracker.PerformTask(
						asyncState,
						StopWatchingAsyncPerformTask,
						StopWatchingAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StopWatchingAsyncPerformTask(AsyncStatisticListenerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					StopWatchingImpl();
				}
				catch (Exception exception)
				{
					TraceTopics.Statistics.exception(exception, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StopWatchingAsyncCompleted(AsyncStatisticListenerState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Statistics, _InstanceId);
			}
		}
		#endregion

		#region Private Class StatisticListenerWatcherProxy

		private class StatisticListenerWatcherProxy : IStatisticListenerWatcher
		{
			public StatisticListenerWatcherProxy(StatisticListener parent)
			{
				_Parent = parent;
			}

			public void StatisticUpdated(StatisticKey[] keysUpdated, StatisticValue[] valuesUpdated)
			{
				var eventArgs = new StatisticValueUpdatedEventArgs(keysUpdated, valuesUpdated);
				// The event is raised with the owning listener as sender, not the proxy, so handlers
				// can compare sender to their StatisticListener. SafeRaiseAsync hands
				// the raise off rather than running handlers on the cache's notifying thread.
				EventHelper.SafeRaiseAsync(_Parent.StatisticValueUpdated, _Parent, eventArgs, TraceTopics.Statistics);
			}

			private readonly StatisticListener _Parent;
		}
		#endregion

		#region Member Variables

		private readonly StatisticListenerWatcherProxy _WatcherProxy;
		private readonly StatisticListenerWatcherCache _WatcherCache;
		private readonly StatisticsManager _Manager;

		private readonly AsyncTaskTracker<AsyncStatisticListenerState> _AsyncTaskTracker;

		/// <summary>
		/// Labels every trace line from this instance so calls on different listeners can be told
		/// apart in the trace output.
		/// </summary>
		private readonly LabeledInstanceId _InstanceId = new LabeledInstanceId("StatisticListener");
		#endregion
	}
}
