using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Per-instance view over the shared CustomButtonListCache owned by a PeopleManager. Every
	/// operation passes this instance to the cache, so watches and lookups are tracked per list,
	/// not per manager. Each call runs inside a trace context for the session, so log lines can be
	/// tied back to it.
	/// </summary>
	public class CustomButtonList
	{		
		private readonly InstanceId _InstanceId = new InstanceId();

		/// <summary>
		/// Holds what a background operation needs once it leaves the caller's thread. The watch
		/// operations use the short constructor and leave ButtonId and InteractionId null; only the
		/// activate operation fills them.
		/// </summary>
		private class AsyncCustomButtonListState : AsyncTaskState
		{
			public AsyncCompletedEventHandler CompletedCallback { get; private set; }
			public string ButtonId { get; private set; }
			public InteractionId InteractionId { get; private set; }

			public AsyncCustomButtonListState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				CompletedCallback = completedCallback;
			}

			public AsyncCustomButtonListState(string buttonId, InteractionId interactionId, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				CompletedCallback = completedCallback;
				ButtonId = buttonId;
				InteractionId = interactionId;
			}
		}

		readonly AsyncTaskTracker<AsyncCustomButtonListState> _AsyncTaskTracker;
		readonly CustomButtonListCache _CustomButtonListCache;

		/// <summary>
		/// Leaves the tracker and cache unset; only the public constructor prepares an instance for
		/// use.
		/// </summary>
		private CustomButtonList()
		{

		}

		public CustomButtonList(PeopleManager peopleManager)
		{
			// Rejects a null manager before its Session and cache are read.
			Guard.ArgumentNotNull(peopleManager, "peopleManager");

			// The tracker is bound to the manager's session, so task ids and background work
			// belong to that session.
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncCustomButtonListState>(peopleManager.Session);
			// The cache is shared through the manager. Watching state and the list content live
			// there, not in this object.
			_CustomButtonListCache = peopleManager.CustomButtonListCache;
		}

		internal PeopleManager PeopleManager
		{
			get
			{
				// Read through the cache, so this list and its cache always report the same
				// manager.
				return _CustomButtonListCache.PeopleManager;
			}
		}

		/// <summary>
		/// Uses the name of a button to return a button that implements this button list.
		/// </summary>
		/// <returns>CustomButton</returns>
		/// <remarks>
		/// The CustomButtonList has to be watching before using this method or an exception 
		/// will be thrown.
		/// 
		/// <para><b>Thread Safety:</b> This method is thread safe.</para>
		/// </remarks>
		public CustomButton this[string name]
		{
			get
			{
                using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
                {
				    try
				    {
					    // The cache resolves the name against this list's watch, so it depends on
					    // StartWatching having been called on this same instance.
					    return _CustomButtonListCache.GetWatchedObject(this, name);
				    }
				    catch(Exception ex)
				    {
					    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
					    // A bare throw keeps the original stack trace after logging.
					    throw;
				    }
                }
			}
		}

		/// <summary>
		/// Returns a list of all the buttons.
		/// </summary>
		/// <remarks>
		/// Any buttons that return names as an instance generate a new name and is reported 
		/// through the WatchedObjectsChanged event.
		/// 
		/// <para><b>Thread Safety:</b> This method is thread safe.</para>
		/// </remarks>
		public ReadOnlyCollection<CustomButton> GetList()
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            {
			    try
			    {
				    // Wraps the cache's result in a read-only view, so callers cannot add or
				    // remove buttons through it.
				    return new ReadOnlyCollection<CustomButton>(_CustomButtonListCache.GetAllWatchedObjects(this));
			    }
			    catch (Exception ex)
			    {
				    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
				    throw;
			    }
            }
		}
		
		/// <summary>
		/// The WatchedObjectsChanged event.
		/// </summary>
		public event EventHandler<WatchedObjectsEventArgs<CustomButtonProperty>> WatchedObjectsChanged;

		/// <summary>
		/// The jump for WatchedObjectsChanged events.
		/// </summary>
		/// <param name="changed">
		/// The original object name to collection of objects that contain the changes by attribute names. 
		/// Any buttons that are defined as an instance are replaced by their new name.
		/// </param>
		/// <param name="added">The new button names that are instances.</param>
		/// <param name="removed">Any button names that are instances that have been removed.</param>
		internal void OnObjectsChanged(IDictionary<string, ReadOnlyCollection<CustomButtonProperty>> changed, ReadOnlyCollection<string> added, ReadOnlyCollection<string> removed)
		{
			// Called from the cache side when a watch reports changes. The three collections are
			// passed through to subscribers as given.
			WatchedObjectsEventArgs<CustomButtonProperty> e = new WatchedObjectsEventArgs<CustomButtonProperty>(changed, added, removed);
			EventHelper.SafeRaise(WatchedObjectsChanged, this, e, TraceTopics.People, _InstanceId, this.PeopleManager.PeopleId);
		}

		/// <summary>
		/// Returns true if this list is currently watching.
		/// </summary>
		/// <returns>True if this list is currently watching.</returns>
		/// <remarks>
		/// <para><b>Thread Safety:</b> This method is thread safe.</para>
		/// </remarks>
		public bool IsWatching()
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            {
			    try
			    {
				    // Null is passed as the second argument, the same value StartWatchingImpl uses
				    // when it starts the watch.
				    return _CustomButtonListCache.IsWatching(this, null);
			    }
			    catch(Exception ex)
			    {
				    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
				    throw;
			    }
            }
		}

		private void StartWatchingImpl()
		{
			// StartWatching, StartWatchingAsync and the perform step all go through here, so the
			// sync and async paths start the watch the same way.
			_CustomButtonListCache.StartWatching(this, null);
		}

        /// <summary>
        /// Starts the watch on the list. No objects are returned.
        /// </summary>
        /// <remarks>
        /// Starts the watch on the objects in this list. 
        /// </remarks>
        public void StartWatching()
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    StartWatchingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}

        /// <summary>
        /// Asynchronously Starts the watch on the list. No objects are returned.
        /// </summary>
        /// <param name="completedCallback">The callback to call on completion.</param>
        /// <param name="userState">The user state.</param>
        /// <remarks>
        /// Callback is invoked on .Net sync context (UI Thread).
        /// <p><b>Thread Safety:</b> This method is thread safe.</p>
        /// </remarks>
        /// <exception cref="ArgumentNullException">callback is null</exception>
        /// <exception cref="ArgumentException">Unknown error</exception>
        /// <exception cref="TimeoutException">Request timed out</exception>
        public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace scopes so that everything logged for this
            // call, including queuing, carries the same id as the background work.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);
                try
                {
                    // The state carries the callback and user state to the completed step, which
                    // may run on another thread.
                    AsyncCustomButtonListState state = new AsyncCustomButtonListState(taskId, completedCallback, userState);
                    // The perform step runs first, then the completed step. Only exceptions raised
                    // while queuing the task, before the perform step runs, surface from this
                    // call.
                    _AsyncTaskTracker.PerformTask(state, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

		private void StartWatchingAsyncPerformTask(AsyncCustomButtonListState asyncState)
		{
            // The trace scopes are opened again because this runs on the tracker's thread, not the
            // caller's.
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
				TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    StartWatchingImpl();
                }
                catch (Exception ex)
                {
                    // This is traced and then rethrown rather than swallowed, so the exception
                    // reaches the tracker and can appear in the completed args.
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}

        private void StartWatchingAsyncCompleted(AsyncCustomButtonListState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The callback learns of failure or cancellation only through these args. An
                // exception rethrown by the perform step reaches the caller here, not from
                // StartWatchingAsync itself.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, TraceTopics.People, _InstanceId);
            }
		}

		private void StopWatchingImpl()
		{
			// StopWatching, StopWatchingAsync and the perform step all go through here, so the
			// sync and async paths stop the watch the same way.
			_CustomButtonListCache.StopWatching(this);
		}

        /// <summary>
        /// Stops the watch on the list
        /// </summary>
        /// <remarks>
        /// Stops the watch on the objects in this list. 
        /// <para><b>Thread Safety:</b> This method is thread safe.</para>
        /// </remarks>
        public void StopWatching()
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch(Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}

        /// <summary>
        /// Asynchronous call. Asynchronously stops the watch on the list
        /// </summary>
        /// <param name="completedCallback">The callback to call on completion.</param>
        /// <param name="userState">The user state.</param>
        /// <remarks>
        /// Callback is invoked on .Net sync context (UI Thread).
        /// <p><b>Thread Safety:</b> This method is thread safe.</p>
        /// </remarks>
        /// <exception cref="ArgumentNullException">callback is null</exception>
        /// <exception cref="ArgumentException">Unknown error</exception>
        /// <exception cref="TimeoutException">Request timed out</exception>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    // Only the callback and user state are needed here, so the short constructor
                    // is used.
                    AsyncCustomButtonListState state = new AsyncCustomButtonListState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

		private void StopWatchingAsyncPerformTask(AsyncCustomButtonListState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
				TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}

        private void StopWatchingAsyncCompleted(AsyncCustomButtonListState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
				AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The completed step runs inside this task's trace scope, so the callback is
                // logged under the same id as the request.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, TraceTopics.People, _InstanceId, this.PeopleManager.PeopleId);
            }
		}
		
		private void ActivateButtonActionImpl(string actionId, InteractionId interactionId)
		{
			// The sync and async activate paths meet here. A null interactionId is passed through
			// unchanged.
			_CustomButtonListCache.ActivateButtonAction(actionId, interactionId);
		}
		
		/// <summary>
		/// Pushes the CustomButton from the server to the server.
		/// </summary>
		/// <param name="buttonId">The button to activate.</param>
		/// <remarks>
		/// <para><b>Thread Safety:</b> This method is thread safe.</para>
		/// </remarks>
		public void ActivateButtonAction(string buttonId)
		{
			// Null means the action is not tied to any interaction.
			ActivateButtonAction(buttonId, null);
		}
		
		/// <summary>
		/// Pushes the CustomButton from the server to the server.
		/// </summary>
		/// <param name="buttonId">The botton to activate.</param>
        /// <param name="interactionId">If the custom button only is applicable when certain interactions are present, this is the interaction it should be applied to.</param>
		/// <remarks>
		/// <para><b>Thread Safety:</b> This method is thread safe.</para>
		/// </remarks>
		public void ActivateButtonAction(string buttonId, InteractionId interactionId)
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.InteractionId.create((uint)(interactionId != null ? interactionId.WireId : 0)))
            using (TraceTopics.People.scope())
            {
                // This check sits outside the try below, so an empty or null buttonId throws
                // without going through the exception trace. It still runs inside the session and
                // interaction scopes opened above.
                Guard.ArgumentNotNullOrEmptyString(buttonId, "buttonId");

                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}, buttonId={}, interactionId={}",
                    this.PeopleManager.PeopleId, _InstanceId, buttonId, interactionId);

                try
                {
                    ActivateButtonActionImpl(buttonId, interactionId);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}
		
		/// <summary>
		/// Asynchronous call. Pushes the CustomButton from the server to the server.
		/// </summary>
        /// <param name="buttonId">The botton to activate.</param>
		/// <param name="completedCallback">The callback to call on completion.</param>
		/// <param name="userState">The user state.</param>
		/// <remarks>
		/// Callback is invoked on .Net sync context (UI Thread).
		/// <p><b>Thread Safety:</b> This method is thread safe.</p>
		/// </remarks>
		/// <exception cref="ArgumentNullException">callback is null</exception>
		/// <exception cref="ArgumentException">Unknown error</exception>
		/// <exception cref="TimeoutException">Request timed out</exception>
		public void ActivateButtonActionAsync(string buttonId, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// Null means the action is not tied to any interaction; the four-argument overload
			// does the validation.
			ActivateButtonActionAsync(buttonId, null, completedCallback, userState);
		}
			
		/// <summary>
		/// Asynchronous call. Activate the CustomButton from the server to the server.
		/// </summary>
        /// <param name="buttonId">The botton to activate.</param>
        /// <param name="interactionId">If the custom button only is applicable when certain interactions are present, this is the interaction it should be applied to.</param>
		/// <param name="completedCallback">The callback to call on completion.</param>
		/// <param name="userState">The user state.</param>
		/// <remarks>
		/// Callback is invoked on .Net sync context (UI Thread).
		/// <p><b>Thread Safety:</b> This method is thread safe.</p>
		/// </remarks>
		/// <exception cref="ArgumentNullException">callback is null</exception>
		/// <exception cref="ArgumentException">Unknown error</exception>
		/// <exception cref="TimeoutException">Request timed out</exception>
		public void ActivateButtonActionAsync(string buttonId, InteractionId interactionId, AsyncCompletedEventHandler completedCallback, object userState)
		{
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}, buttonId={}, interactionId={}", 
                    PeopleManager.PeopleId, _InstanceId, buttonId, interactionId);

                try
                {
                    // Unlike the synchronous overload, the check here is inside the try, so a bad
                    // buttonId is traced and rethrown to the caller at once, before any task is
                    // queued. The task id has already been taken by then.
                    Guard.ArgumentNotNullOrEmptyString(buttonId, "buttonId");
                    // The button and interaction are copied into the state because the perform
                    // step runs later and only receives the state, not these parameters.
                    AsyncCustomButtonListState state = new AsyncCustomButtonListState(buttonId, interactionId, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, ActivateButtonActionAsyncPerformTask, ActivateButtonActionAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}
		
		private void ActivateButtonActionAsyncPerformTask(AsyncCustomButtonListState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
				TraceTopics.People.status("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);
				
				try
                {
                    // Reads the values captured at call time from the state, so later changes by
                    // the caller do not affect this task.
                    ActivateButtonActionImpl(asyncState.ButtonId, asyncState.InteractionId);

                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}
        		
		private void ActivateButtonActionAsyncCompleted(AsyncCustomButtonListState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_CustomButtonListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
				AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, TraceTopics.People, _InstanceId, this.PeopleManager.PeopleId);
            }
		}
		
	}
}
