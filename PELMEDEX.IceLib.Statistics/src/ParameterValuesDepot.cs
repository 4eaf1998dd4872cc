using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Statistics
{
	/// <summary>
	/// Instances of this class provide access to parameter values that are published for many interactions.
	/// </summary>
	public class ParameterValuesDepot
	{
		private readonly EventProxy _EventProxy;
		private readonly LabeledInstanceId _InstanceId = new LabeledInstanceId("ParameterValuesDepot");
		private readonly AsyncTaskTracker<AsyncParameterValuesDepotState> _AsyncTaskTracker;

		/// <summary>
		/// Creates a new instance of the ParameterValuesDepot class.
		/// </summary>
		public ParameterValuesDepot(StatisticsManager statisticsManager)
		{
			Guard.ArgumentNotNull(statisticsManager, "statisticsManager");
			
			// The watcher cache is keyed by this private proxy, not by the depot itself.
			// IsWatching, StartWatchingQuery, StopWatchingQuery and GetWatchedResults must all
			// pass this same instance, and it must never be replaced. Because the proxy holds the
			// IParameterValuesDepotWatcher role, that interface stays off the depot's public
			// surface.
			_EventProxy = new EventProxy(this);
			Manager = statisticsManager;
			// The watch state lives in the manager's shared cache rather than in this object. The
			// depot only holds its proxy as a key into that cache.
			WatcherCache = statisticsManager.ParameterValuesDepotWatcherCache;
			// The tracker is bound to the manager's session. Every async operation in this class
			// gets its task id from it and runs through it.
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncParameterValuesDepotState>(Manager.Session);

			// The instance id label appears in every trace line, which lets traces from several
			// depots in one session be told apart.
			TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
		}

		/// <summary>
		/// Gets and sets the watcher cache for this object.
		/// </summary>
		internal ParameterValuesDepotWatcherCache WatcherCache { get; private set; }

		/// <summary>
		/// Gets and sets the instance of StatisticsManager for this object.
		/// </summary>
		internal StatisticsManager Manager { get; private set; }

		/// <summary>
		/// Returns true if this object is being watched for results.
		/// </summary>
		/// <returns>true if this object is being watched.</returns>
		public bool IsWatching()
		{
			using (TraceTopics.Statistics.scope())
			{
				try
				{
					return WatcherCache.IsWatching(_EventProxy);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex);
					// The bare throw rethrows the exception and keeps its original stack trace
					// after it has been logged.
					throw;
				}
			}
		}

		/// <summary>
		/// Returns the current watched results. This will throw an $InvalidOperationException if the object is not watching.
		/// </summary>
		/// <returns>The current watched results.</returns>
		public ReadOnlyCollection<AssociatedParameterSetValue> GetWatchedResults()
		{
			using (TraceTopics.Statistics.scope())
			{
				try
				{
					// Reading results while not watching throws InvalidOperationException instead
					// of returning an empty collection.
					if (!WatcherCache.IsWatching(_EventProxy))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					return WatcherCache.GetWatchedResults(_EventProxy);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Raised when the parameter values depot watcher's query results are changed.
		/// </summary>
		public event EventHandler<AssociatedParameterSetQueryEventArgs> QueryResultsChanged;

		private void StartWatchingQueryImpl(AssociatedParameterSetQuery query)
		{
			// The proxy is registered together with the query, which makes the proxy the identity
			// that later stop and read calls look up.
			WatcherCache.StartWatchingQuery(_EventProxy, query);
		}

		/// <summary>
		/// Starts watching the parameter values depot watcher with the specified query.
		/// </summary>
		/// <param name="query">The query to use when retrieving parameter values.</param>
		public void StartWatchingQuery(AssociatedParameterSetQuery query)
		{
			// The session id context wraps the whole call, so every trace line written inside it,
			// including exception traces, is tagged with this manager's session.
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.note("Invoked. InstanceId={}", _InstanceId);
				try
				{
					Guard.ArgumentNotNull(query, "query");
					// Starting a second watch on the same depot throws. To change the query, call
					// StopWatchingQuery first, then start again.
					if (IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}

					StartWatchingQueryImpl(query);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Starts watching the parameter values depot watcher with the specified query.
		/// </summary>
		/// <param name="query">The query to use when retrieving parameter values.</param>
		/// <param name="completedCallback">The callback to invoke when the method has completed.</param>
		/// <param name="userState">The user specified object to associate with the method invocation.</param>
		public void StartWatchingQueryAsync(AssociatedParameterSetQuery query, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
		{
			// The task id is created before any trace context is opened. That way the caller's
			// trace lines and the later perform and completed steps all carry the same
			// IceLibTaskId.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					Guard.ArgumentNotNull(query, "query");
					// The argument and watching checks run on the caller's thread before the task
					// is queued. A null query, or a call made while already watching, throws
					// directly to the caller instead of reaching the completion callback.
					if (IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}

					var asyncState = new AsyncParameterValuesDepotState(query, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, StartWatchingQueryAsyncPerformTask, StartWatchingQueryAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StartWatchingQueryAsyncPerformTask(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// The watching state is not rechecked here. It was checked once, when the task
					// was queued.
					StartWatchingQueryImpl(asyncState.WatchedQuery);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StartWatchingQueryAsyncCompleted(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The callback receives the exception, cancellation flag and user state recorded
				// on the task state. When PerformTask throws, its exception is rethrown to the
				// tracker rather than swallowed.
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				asyncState.CompletedCallback.SafeRaise(this, eventArgs, TraceTopics.Statistics, _InstanceId);
			}
		}

		private void StopWatchingQueryImpl()
		{
			WatcherCache.StopWatchingQuery(_EventProxy);
		}

		/// <summary>
		/// Stops watching the parameter values depot watcher's with the last specified query.
		/// </summary>
		public void StopWatchingQuery()
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.note("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// Stopping when no watch is active throws InvalidOperationException rather
					// than being ignored.
					if (!IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					StopWatchingQueryImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Stops watching the parameter values depot watcher's with the last specified query.
		/// </summary>
		/// <param name="completedCallback">The callback to invoke when the method has completed.</param>
		/// <param name="userState">The user specified object to associate with the method invocation.</param>
		public void StopWatchingQueryAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// The watching state is checked on the caller's thread, so stopping while not
					// watching throws here instead of being reported through the callback.
					if (!IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					// Stopping needs no query, so this overload leaves Query and WatchedQuery
					// null.
					var asyncState = new AsyncParameterValuesDepotState(taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, StopWatchingQueryAsyncPerformTask, StopWatchingQueryAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StopWatchingQueryAsyncPerformTask(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					StopWatchingQueryImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StopWatchingQueryAsyncCompleted(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				asyncState.CompletedCallback.SafeRaise(this, eventArgs, TraceTopics.Statistics, _InstanceId);
			}
		}

		/// <summary>
		/// Raises the event for changed parameter values depot watcher query results.
		/// </summary>
		/// <param name="queryResultsChanged">Arguments for the changed results.</param>
		private void RaiseQueryResultsChanged(AssociatedParameterSetQueryEventArgs queryResultsChanged)
		{
			// Handlers run through SafeRaise with this depot as sender. The raise is routed
			// through the proxy, which calls this private method.
			QueryResultsChanged.SafeRaise(this, queryResultsChanged, TraceTopics.Statistics, _InstanceId);
		}

		private ParameterQueryResult ExecuteQueryImpl(ParameterQuery query)
		{
			// Queries go straight to the provider held by the cache and do not touch the watch
			// state. They can therefore run whether or not this depot is watching.
			return WatcherCache.Provider.ExecuteQuery(query);
		}

		/// <summary>
		/// Executes a parameter values depot query and returns the results.
		/// </summary>
		/// <param name="query">The query to execute.</param>
		/// <returns>The results of the query.</returns>
		public ParameterQueryResult ExecuteQuery(ParameterQuery query)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.note("Invoked. InstanceId={}", _InstanceId);
				try
				{
					Guard.ArgumentNotNull(query, "query");

					return ExecuteQueryImpl(query);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Executes a parameter values depot query asynchronously and returns the results.
		/// </summary>
		/// <param name="query">The query to execute.</param>
		/// <param name="completedCallback">The callback to invoke when the method has completed.</param>
		/// <param name="userState">The user specified object to associate with the method invocation.</param>
		public void ExecuteQueryAsync(ParameterQuery query, EventHandler<ParameterQueryCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					Guard.ArgumentNotNull(query, "query");
					var asyncState = new AsyncParameterValuesDepotState(query, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, ExecuteQueryAsyncPerformTask, ExecuteQueryAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ExecuteQueryAsyncPerformTask(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// The result is kept on the state object because the completed step runs
					// separately and builds its event args from this field.
					asyncState.QueryResult = ExecuteQueryImpl(asyncState.Query);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ExecuteQueryAsyncCompleted(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Both the query result and the error details go to the caller through the event
				// args. The caller should check Error before reading the result.
				var eventArgs = new ParameterQueryCompletedEventArgs(asyncState.QueryResult, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				asyncState.QueryCompletedCallback.SafeRaise(this, eventArgs, TraceTopics.Statistics, _InstanceId);
			}
		}

		private ValidatedAssociatedParameterSetValue ValidateAssociatedParameterSetImpl(AssociatedParameterSetQuery query)
		{
			// Validation also bypasses the watch state and uses the same provider as the one-off
			// queries.
			return WatcherCache.Provider.ValidateAssociatedParameterSet(query);
		}

		/// <summary>
		/// Validates the specified query for publishing. A validate query has its parameters scrubbed for invalid occurances removed.
		/// </summary>
		/// <param name="query">The query to validate.</param>
		/// <returns>The validated results.</returns>
		public ValidatedAssociatedParameterSetValue ValidateAssociatedParameterSet(AssociatedParameterSetQuery query)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.note("Invoked. InstanceId={}", _InstanceId);
				try
				{
					Guard.ArgumentNotNull(query, "query");

					return ValidateAssociatedParameterSetImpl(query);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Validate the specified query for publishing asynchronously. A validate query has its parameters scrubbed for invalid occurances removed.
		/// </summary>
		/// <param name="query">The query to validate.</param>
		/// <param name="completedCallback">The callback to invoke when the method has completed.</param>
		/// <param name="userState">The user specified object to associate with the method invocation.</param>
		public void ValidateAssociatedParameterSetAsync(AssociatedParameterSetQuery query, EventHandler<ValidateAssociatedParameterSetCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					Guard.ArgumentNotNull(query, "query");

					var asyncState = new AsyncParameterValuesDepotState(query, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, ValidateAssociatedParameterSetAsyncPerformTask, ValidateAssociatedParameterSetAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ValidateAssociatedParameterSetAsyncPerformTask(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// Validation stores its query in WatchedQuery because its constructor takes an
					// AssociatedParameterSetQuery. Query is left null on this path.
					asyncState.ValidatedResults = ValidateAssociatedParameterSetImpl(asyncState.WatchedQuery);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ValidateAssociatedParameterSetAsyncCompleted(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new ValidateAssociatedParameterSetCompletedEventArgs(asyncState.ValidatedResults, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				asyncState.ValidationCompletedCallback.SafeRaise(this, eventArgs, TraceTopics.Statistics, _InstanceId);
			}
		}

		private IEnumerable<DetailedParameterValue> GetDetailedParameterValuesImpl(IEnumerable<ParameterValue> parameterValues)
		{
			return WatcherCache.Provider.GetDetailedParameterValues(parameterValues);
		}

		/// <summary>
		/// Gets a collection of maximally detailed parameter values for the set of specified ParameterValues.
		/// </summary>
		/// <param name="parameterValues">The ParameterValues detailed parameters are to be retrieved for.</param>
		/// <returns>A collection of detailed parameter values for a specific ParameterValue.</returns>
		public IEnumerable<DetailedParameterValue> GetDetailedParameterValues(IEnumerable<ParameterValue> parameterValues)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.note("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// An empty collection is rejected along with null, so the provider is never
					// asked for details of zero values.
					Guard.ArgumentCollectionNotNullOrEmpty(parameterValues, "parameterValues");

					return GetDetailedParameterValuesImpl(parameterValues);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets a collection of maximally detailed parameter values for the set of specified ParameterValues asynchronously.
		/// </summary>
		/// <param name="parameterValues">The ParameterValues detailed parameters are to be retrieved for.</param>
		/// <param name="completedCallback">The callback to invoke when the method has completed.</param>
		/// <param name="userState">The user specified object to associate with the method invocation.</param>
		public void GetDetailedParameterValuesAsync(IEnumerable<ParameterValue> parameterValues, EventHandler<AsyncCompletedEventArgs<IEnumerable<DetailedParameterValue>>> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// The same non-empty rule applies as in the synchronous call. A violation
					// throws to the caller before any task is queued.
					Guard.ArgumentCollectionNotNullOrEmpty(parameterValues, "parameterValues");

					var asyncState = new AsyncParameterValuesDepotState(parameterValues, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, GetDetailedParameterValuesAsyncPerformTask, GetDetailedParameterValuesAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void GetDetailedParameterValuesAsyncPerformTask(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Statistics.scope())
			{
				TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// The returned enumerable is stored as-is, and the completed step hands that
					// same reference to the callback.
					asyncState.DetailedParameterValues = GetDetailedParameterValuesImpl(asyncState.ParameterValues);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void GetDetailedParameterValuesAsyncCompleted(AsyncParameterValuesDepotState asyncState)
		{
			using (TraceContext.SessionIdFromSession(WatcherCache.StatisticsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs<IEnumerable<DetailedParameterValue>>(asyncState.DetailedParameterValues, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				asyncState.GetDetailedParameterValuesCallback.SafeRaise(this, eventArgs, TraceTopics.Statistics, _InstanceId);
			}
		}

		/// <summary>
		/// One state type serves every async operation. Each constructor fills only the fields its
		/// operation uses, so the other callbacks and results stay null. The PerformTask and
		/// Completed pair for an operation must read the same fields that its constructor set.
		/// </summary>
		private class AsyncParameterValuesDepotState : AsyncTaskState
		{
			public AsyncParameterValuesDepotState(long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				CompletedCallback = completedCallback;
			}

			public AsyncParameterValuesDepotState(ParameterQuery query, long taskId, EventHandler<ParameterQueryCompletedEventArgs> queryCompletedCallback, object userState)
				: base(taskId, userState)
			{
				Query = query;
				QueryCompletedCallback = queryCompletedCallback;
			}

			/// <summary>
			/// This overload and the validation overload both take an AssociatedParameterSetQuery.
			/// The compiler picks between them by the callback's delegate type, so changing either
			/// callback parameter type can silently route a call to the other constructor.
			/// </summary>
			public AsyncParameterValuesDepotState(AssociatedParameterSetQuery query, long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				WatchedQuery = query;
				CompletedCallback = completedCallback;
			}

			public AsyncParameterValuesDepotState(IEnumerable<ParameterValue> parameterValues, long taskId, EventHandler<AsyncCompletedEventArgs<IEnumerable<DetailedParameterValue>>> completedCallback, object userState)
				: base(taskId, userState)
			{
				ParameterValues = parameterValues;
				GetDetailedParameterValuesCallback = completedCallback;
			}

			public AsyncParameterValuesDepotState(AssociatedParameterSetQuery query, long taskId, EventHandler<ValidateAssociatedParameterSetCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				WatchedQuery = query;
				ValidationCompletedCallback = completedCallback;
			}

			public readonly EventHandler<AsyncCompletedEventArgs> CompletedCallback;
			public readonly EventHandler<ParameterQueryCompletedEventArgs> QueryCompletedCallback;
			public readonly ParameterQuery Query;
			public readonly AssociatedParameterSetQuery WatchedQuery;
			public ParameterQueryResult QueryResult;
			public ValidatedAssociatedParameterSetValue ValidatedResults { get; set; }
			public EventHandler<ValidateAssociatedParameterSetCompletedEventArgs> ValidationCompletedCallback { get; private set; }
			public IEnumerable<DetailedParameterValue> DetailedParameterValues { get; set; }
			public IEnumerable<ParameterValue> ParameterValues { get; set; }
			public EventHandler<AsyncCompletedEventArgs<IEnumerable<DetailedParameterValue>>> GetDetailedParameterValuesCallback { get; set; }
		}

		private class EventProxy : IParameterValuesDepotWatcher
		{
			private readonly ParameterValuesDepot _Parent;

			public EventProxy(ParameterValuesDepot parent)
			{
				_Parent = parent;
			}

			/// <summary>
			/// The cache calls this when a watched query's results change. The call is forwarded to
			/// the owning depot, which raises its public event.
			/// </summary>
			public void RaiseQueryResultsChanged(AssociatedParameterSetQueryEventArgs queryResultsChanged)
			{
				_Parent.RaiseQueryResultsChanged(queryResultsChanged);
			}
		}

		/// <summary>
		/// Represents a method that handles parameter query completed events.
		/// </summary>
		/// <param name="sender">The sender that is raising the event.</param>
		/// <param name="e">Arguments for the query completed event.</param>
		public delegate void ParameterQueryCompletedEventHandler(object sender, ParameterQueryCompletedEventArgs e);
	}
}
