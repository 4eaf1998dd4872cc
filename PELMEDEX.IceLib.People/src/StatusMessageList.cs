namespace PELMEDEX.IceLib.People
{
	#region -- Using

	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	using PELMEDEX.IceLib.Interactions;
	using PELMEDEX.IceLib.Internal;

	#endregion

	/// <summary>
	/// Provides the list of status messages that are available.
	/// </summary>
	public class StatusMessageList
	{
		#region -- Class Data

		/// <summary>
		/// Identifies this instance in trace output so log lines from several lists on one session
		/// can be told apart.
		/// </summary>
		readonly InstanceId _InstanceId = new InstanceId();
		readonly StatusMessageListCache _StatusMessageListCache;
		readonly AsyncTaskTracker<AsyncStatusMessageListState> _AsyncTaskTracker;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusMessageList"/> class.
		/// </summary>
		public StatusMessageList(PeopleManager peopleManager)
		{
			// Checked before peopleManager.Session and StatusMessageListCache are read below.
			Guard.ArgumentNotNull(peopleManager, "peopleManager");

			// The tracker is bound to the manager's session; all async start and stop requests
			// from this instance go through it.
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncStatusMessageListState>(peopleManager.Session);
			_StatusMessageListCache = peopleManager.StatusMessageListCache;
		}

		#region -- Properties --

		/// <summary>
		/// Gets the people manager.
		/// </summary>
		internal PeopleManager PeopleManager
		{
			// Taken from the cache rather than stored, so this instance and its cache always
			// report the same manager.
			get { return _StatusMessageListCache.PeopleManager; }
		}

		/// <summary>
		/// Gets the status message details for the specified name.
		/// </summary>
		public StatusMessageDetails this[string name]
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
				{
					try
					{
						// This instance is passed so the cache can answer for this watcher;
						// lookups go to the shared cache rather than a copy held here.
						return _StatusMessageListCache.GetWatchedObject(this, name);
					}
					catch (Exception e)
					{
						// Every public entry point logs with _InstanceId and rethrows unchanged,
						// so callers see the original exception and the log ties it to this
						// instance.
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion

		#region -- IsValidStatus --

		/// <summary>
		/// Determines whether the specified name is a valid status.
		/// </summary>
		/// <returns><c>true</c> if the specified name is a valid status; otherwise, <c>false</c>.</returns>
		public bool IsValidStatus(string name)
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			{
				try
				{
					// Validity means the name is among the objects the cache holds for this
					// watcher.
					return _StatusMessageListCache.IsObjectWatched(this, name);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		#endregion

		#region -- GetList --

		/// <summary>
		/// Gets the list of status messages.
		/// </summary>
		/// <remarks>
		/// For more information, see: <seealso ref="StatusMessageDetails"/>.
		/// </remarks>
		/// <returns>A read only list of status messages with their meta-data.</returns>
		public ReadOnlyCollection<StatusMessageDetails> GetList()
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			{
				try
				{
					// Wraps the cache's result in a ReadOnlyCollection so callers cannot add or
					// remove entries through the returned list.
					return new ReadOnlyCollection<StatusMessageDetails>(_StatusMessageListCache.GetAllWatchedObjects(this));
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		#endregion

		#region StatusMessageListChanged

		/// <summary>
		/// Occurs when the watched <see cref="StatusMessageList"/> changes.
		/// </summary>
		/// <remarks>
		/// This event will only occur when <see cref="IsWatching"/> is true.
		/// </remarks>
		public event EventHandler<WatchedObjectsEventArgs<StatusMessageProperty>> WatchedObjectsChanged;

		/// <summary>
		/// Called when watched objects changed.
		/// </summary>
		internal void OnObjectsChanged(IDictionary<string, ReadOnlyCollection<StatusMessageProperty>> changed, ReadOnlyCollection<string> added, ReadOnlyCollection<string> removed)
		{
			// changed, added and removed are passed to the event args as given by the cache.
			WatchedObjectsEventArgs<StatusMessageProperty> eventArgs = new WatchedObjectsEventArgs<StatusMessageProperty>(changed, added, removed);
			// SafeRaise receives the event delegate read at this moment; a handler added or
			// removed during the raise does not change this delivery.
			EventHelper.SafeRaise(WatchedObjectsChanged, this, eventArgs, TraceTopics.People, _InstanceId, PeopleManager.PeopleId);
		}

		#endregion

		#region -- Watcher Methods --

		#region IsWatching

		/// <summary>
		/// Determines whether the current session is watching.
		/// </summary>
		/// <returns>
		/// <c>True</c> if watching, otherwise false.
		/// </returns>
		public bool IsWatching()
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			{
				try
				{
					// Passes null as the second argument, the same value StartWatchingImpl gives
					// StartWatching, so this asks about the whole-list watch that instance
					// started.
					return _StatusMessageListCache.IsWatching(this, null);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		#endregion

		#region StartWatching

		/// <summary>
		/// Shared by the synchronous and async start paths so both register with the cache in the
		/// same way; null is passed as the second argument, matching IsWatching.
		/// </summary>
		void StartWatchingImpl()
		{
			_StatusMessageListCache.StartWatching(this,null);
		}

		/// <summary>
		/// Initiates watching of the status message list for the current session.
		/// </summary>
		/// <remarks>
		/// This method is used to initiate watching of the list of status messages that 
		/// are available for the session.  The <see cref="WatchedObjectsChanged"/> event will be raised once
		/// the list of status messages has been updated after a call to <b>StartWatching</b>.
		/// </remarks>
		public void StartWatching()
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", _StatusMessageListCache.PeopleManager.PeopleId, _InstanceId);
				try
				{
					StartWatchingImpl();
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Starts the watching async.
		/// </summary>
		/// <param name="completedCallback">The completed callback</param>
		/// <param name="userState">User defined state object.</param>
		public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is taken before any trace context opens so the same id tags this call,
			// the background task and the completion callback.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", _StatusMessageListCache.PeopleManager.PeopleId, _InstanceId);
				try
				{
					// userState is carried through unchanged and comes back as UserState on the
					// completion event args, letting one handler tell several concurrent requests
					// apart.
					AsyncStatusMessageListState asyncState = new AsyncStatusMessageListState(taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(
						asyncState,
						StartWatchingAsyncPerformTask,
						StartWatchingAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}
		
		/// <summary>
		/// Runs through _AsyncTaskTracker, not on the caller's stack, so the session and task id
		/// trace contexts are set up again here; the rethrow hands the failure back to the tracker
		/// for StartWatchingAsyncCompleted.
		/// </summary>
		void StartWatchingAsyncPerformTask(AsyncStatusMessageListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", _StatusMessageListCache.PeopleManager.PeopleId, _InstanceId);
				try
				{
					StartWatchingImpl();
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		void StartWatchingAsyncCompleted(AsyncStatusMessageListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Built from whatever the tracker recorded in asyncState, so an exception thrown
				// by StartWatchingAsyncPerformTask reaches the caller here as the Error of the
				// event args rather than being thrown to them.
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// SafeRaise is given the callback as passed in; with a null completedCallback
				// there is nothing to invoke.
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.People, _InstanceId, _StatusMessageListCache.PeopleManager.PeopleId);
			}
		}

		#endregion

		#region StopWatching

		/// <summary>
		/// Shared by both stop paths so they unregister this instance from the cache in one way.
		/// </summary>
		void StopWatchingImpl()
		{
			_StatusMessageListCache.StopWatching(this);
		}

		/// <summary>
		/// Stops watching the status message list.
		/// </summary>
		/// <remarks>
		/// This method is used to stop watching the list of status messages available for 
		/// the session.  The <see cref="WatchedObjectsChanged"/> event will stop receiving
		/// updates about the <see cref="StatusMessageList">status message list</see>.
		/// </remarks>
		public void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", _StatusMessageListCache.PeopleManager.PeopleId, _InstanceId);
				try
				{
					StopWatchingImpl();
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Stops the watching async.
		/// </summary>
		/// <param name="completedCallback">The completed callback</param>
		/// <param name="userState">User defined state object.</param>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			// Taken first so the async call, its background work and its completion share one
			// traced task id.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", _StatusMessageListCache.PeopleManager.PeopleId, _InstanceId);
				try
				{
					AsyncStatusMessageListState asyncState = new AsyncStatusMessageListState(taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(
						asyncState,
						StopWatchingAsyncPerformTask,
						StopWatchingAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}
		
		/// <summary>
		/// Mirrors StartWatchingAsyncPerformTask: trace contexts are rebuilt for the tracker's
		/// call, and a rethrown exception surfaces in StopWatchingAsyncCompleted.
		/// </summary>
		void StopWatchingAsyncPerformTask(AsyncStatusMessageListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", _StatusMessageListCache.PeopleManager.PeopleId, _InstanceId);
				try
				{
					StopWatchingImpl();
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		void StopWatchingAsyncCompleted(AsyncStatusMessageListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_StatusMessageListCache.PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Exception and cancellation come from the tracker's record of the background
				// task, not from this call.
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.People, _InstanceId, _StatusMessageListCache.PeopleManager.PeopleId);
			}
		}

		#endregion

		#endregion

		#region AsyncStatusMessageListState

		/// <summary>
		/// Per-call state for the async watch methods: pairs the caller's completion handler with
		/// the task id and user state kept by AsyncTaskState.
		/// </summary>
		class AsyncStatusMessageListState : AsyncTaskState
		{
			readonly AsyncCompletedEventHandler _CompletedCallback;

			public AsyncCompletedEventHandler CompletedCallback
			{
				get { return _CompletedCallback; }
			}

			public AsyncStatusMessageListState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}

		}
		#endregion
	}
}
