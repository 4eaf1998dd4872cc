/*
 * Wraps a cache obtained from the PeopleManager to read a workgroup's activation lists, replace
 * its user activations, and register this object to be notified of changes. Most operations come
 * as a synchronous method and an Async twin. The synchronous method validates its input and calls
 * an Impl method that forwards to the cache. The Async twin validates its input on the caller's
 * thread, packs it into a state object, and hands that to the task tracker with a perform method
 * and a completion method. The perform method runs the same Impl, and the completion method turns
 * the state into event args for the caller's callback.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// This class gets and sets the user activations of a workgroup and watches a workgroup
	/// for changes in its activation list.
	/// </summary>
	public class WorkgroupActivationList
	{
		/// <summary>
		/// Obtained from the PeopleManager in the constructor; every read, write and watch
		/// registration made by this class is forwarded to it.
		/// </summary>
		private readonly WorkgroupActivationListCache _Cache;
		private readonly PeopleManager _PeopleManager;

		/// <summary>
		/// Built per instance from the session. It issues the task ids that tag trace output and
		/// later travel inside each state object to the perform and completion methods.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncWorkgroupActivationListState> _AsyncTaskTracker;

		
		public WorkgroupActivationList(PeopleManager peopleManager)
		{
			// Checked before the next lines dereference peopleManager.Session, so a null manager
			// fails as an argument error and not as a null reference.
			Guard.ArgumentNotNull(peopleManager, "peopleManager");

			_PeopleManager = peopleManager;
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncWorkgroupActivationListState>(_PeopleManager.Session);
			_Cache = _PeopleManager.WorkgroupActivationListCache;
		}

		/// <summary>
		/// Gets the name of the workgroup being watched.
		/// </summary>
		public string WorkgroupName
		{
			// Empty until StartWatchingImpl stores a name and empty again after StopWatchingImpl.
			// The name is stored before the cache call, so it stays set even if registration
			// throws.
			get { return _WorkgroupName; }
		}

		#region GetUserActivationList

		/// <summary>
		/// Gets the user activation list for the specified workgroup.
		/// </summary>
		/// <param name="workgroupName">The workgroup name.</param>
		public ReadOnlyCollection<WorkgroupActivation> GetUserActivationList(string workgroupName)
		{
			// Both scopes are disposed when the block exits, on the exception path as well, so
			// trace context does not leak past this call.
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceTopics.Session.scope())
			{
				TraceTopics.People.status("Invoked.  workgroupName={}", workgroupName);

				try
				{
					// Validation sits inside the try, so a rejected argument is traced with this
					// instance's id before it reaches the caller.
					Guard.ArgumentNotNullOrEmptyString(workgroupName, "workgroupName");

					return GetUserActivationListImpl(workgroupName);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					// A bare throw keeps the original stack trace for the caller.
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the user activation list for the specified workgroup asynchronously.
		/// </summary>
		/// <param name="workgroupName">The workgroup name.</param>
		/// <param name="completedCallback">Optional completed callback.</param>
		/// <param name="userState">Optional user state.</param>
		public void GetUserActivationListAsync(string workgroupName, EventHandler<GetUserActivationListCompletedEventArgs> completedCallback, object userState)
		{
			// The id is created before any scope opens so this call's trace lines carry it. The
			// same id then rides in the state object, which ties the perform and completion trace
			// output back to this request.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceTopics.Session.scope())
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.People.status("Invoked.  workgroupName={}", workgroupName);

				try
				{
					// Argument errors surface as exceptions from this method and are not delivered
					// through completedCallback.
					Guard.ArgumentNotNullOrEmptyString(workgroupName, "workgroupName");

					// This constructor sets GetUserActivationListCompletedCallback and leaves
					// CompletedCallback null, because this operation reports its result through
					// its own event args type.
					AsyncWorkgroupActivationListState asyncState = new AsyncWorkgroupActivationListState(workgroupName, taskId, completedCallback, userState);
					// The perform method stores its result on asyncState; the completion method
					// reads that result together with the state's Exception and Cancelled values.
					_AsyncTaskTracker.PerformTask(asyncState, GetUserActivationListAsyncPerformTask, GetUserActivationListAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void GetUserActivationListAsyncPerformTask(AsyncWorkgroupActivationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("InstanceId={}", _InstanceId);

				try
				{
					// StringValue carries the workgroup name. The result is held in the same
					// IEnumerable field that the set operation uses for its input.
					asyncState.WorkgroupActivations = GetUserActivationListImpl(asyncState.StringValue);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					// The exception is rethrown to the tracker and not stored here; the completion
					// method reports whatever the state's Exception holds.
					throw;
				}
			}
		}

		private void GetUserActivationListAsyncCompleted(AsyncWorkgroupActivationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// If the lookup threw, WorkgroupActivations was never assigned, so the args carry
				// a null result next to the exception.
				var getUserActivationListCompletedEventArgs = new GetUserActivationListCompletedEventArgs(asyncState.WorkgroupActivations, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The caller's optional callback is raised through EventHelper, together with the
				// trace topic and instance id, and is not invoked directly.
				EventHelper.SafeRaise(asyncState.GetUserActivationListCompletedCallback, this, getUserActivationListCompletedEventArgs, TraceTopics.People, _InstanceId);
			}
		}

		/// <summary>
		/// Shared by the synchronous and asynchronous paths, so both reach the cache through one
		/// call.
		/// </summary>
		private ReadOnlyCollection<WorkgroupActivation> GetUserActivationListImpl(string workgroupName)
		{
			return _Cache.GetUserActivationList(workgroupName);
		}

		#endregion

		#region GetActivationList
		/// <summary>
		/// Gets the list of workgroup members and their activations, if available.
		/// </summary>
		/// <returns>a list of workgroup activations</returns>
		public ReadOnlyCollection<WorkgroupActivation> GetActivationList(string workgroupName)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceTopics.Session.scope())
			{
				TraceTopics.People.status("Invoked.  workgroupName={}", workgroupName);

				try
				{
					Guard.ArgumentNotNullOrEmptyString(workgroupName, "workgroupName");

					// Unlike GetUserActivationList, this lookup has no Async twin, and it calls a
					// different cache method.
					return GetActivationListImpl(workgroupName);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the list of workgroup members and their activations, if available.
		/// </summary>
		private ReadOnlyCollection<WorkgroupActivation> GetActivationListImpl(string workgroupName)
		{
			return _Cache.GetActivationList(workgroupName);
		}
		#endregion

		#region SetUserActivations

		/// <summary>
		/// Authoritatively sets the workgroup queue user activations.
		/// </summary>
		public void SetUserActivations(IEnumerable<WorkgroupActivation> users, string workgroupName)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceTopics.Session.scope())
			{
				TraceTopics.People.status("Invoked.  workgroupName={}, users=[{}]", workgroupName, StreamHelpers.TraceCollection("User ID", users.Select(user => user.UserId), null));

				try
				{
					// The users check runs before the workgroup name check, so when both arguments
					// are bad, the error about users is the one reported.
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(users, "users");
					Guard.ArgumentNotNullOrEmptyString(workgroupName, "workgroupName");

					SetUserActivationsImpl(users, workgroupName);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Authoritatively sets the workgroup queue user activations asynchronously.
		/// </summary>
		public void SetUserActivationsAsync(IEnumerable<WorkgroupActivation> users, string workgroupName, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceTopics.Session.scope())
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.People.status("Invoked.  workgroupName={}, users=[{}]", workgroupName, StreamHelpers.TraceCollection("User ID", users.Select(user => user.UserId), null));

				try
				{
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(users, "users");
					Guard.ArgumentNotNullOrEmptyString(workgroupName, "workgroupName");

					// This constructor chains to the name-only constructor and then stores the
					// users in WorkgroupActivations.
					AsyncWorkgroupActivationListState asyncState = new AsyncWorkgroupActivationListState(users, workgroupName, taskId, completedCallback, userState);
					// Completion reports plain AsyncCompletedEventArgs, since setting activations
					// returns no result.
					_AsyncTaskTracker.PerformTask(asyncState, SetUserActivationsAsyncPerformTask, SetUserActivationsAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void SetUserActivationsImpl(IEnumerable<WorkgroupActivation> users, string workgroupName)
		{
			_Cache.SetUserActivations(users, workgroupName);
		}

		private void SetUserActivationsAsyncPerformTask(AsyncWorkgroupActivationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("InstanceId={}", _InstanceId);

				try
				{
					// Reads back the users and the workgroup name that SetUserActivationsAsync
					// stored in the state.
					SetUserActivationsImpl(asyncState.WorkgroupActivations, asyncState.StringValue);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void SetUserActivationsAsyncCompleted(AsyncWorkgroupActivationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Only the error, the cancel flag and the user state go back to the caller; there
				// is no payload.
				var asyncCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, asyncCompletedEventArgs, TraceTopics.People, _InstanceId);
			}
		}

		#endregion

		#region StartWatching

		/// <summary>
		/// Indicates whether this object is currently watching.
		/// </summary>
		public bool IsWatching()
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			{
				try
				{
					// The cache receives this instance, the same reference that StartWatching and
					// StopWatching pass, so the answer is per instance and not per workgroup name.
					return _Cache.IsWatching(this);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Starts watching.
		/// </summary>
		private void StartWatchingImpl(string workgroupName)
		{
			// The name is stored before registration, so any OnListChanged raised while the cache
			// registers this instance already reports the new workgroup.
			_WorkgroupName = workgroupName;
			_Cache.StartWatching(this, _WorkgroupName);
		}

		/// <summary>
		/// Starts watching.
		/// </summary>
		public void StartWatching(string workgroupName)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.status("workgroupName={}, InstanceId={}", workgroupName, _InstanceId);

				try
				{
					Guard.ArgumentNotNullOrEmptyString(workgroupName, "workgroupName");

					StartWatchingImpl(workgroupName);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Starts watching asychronously.
		/// </summary>
		public void StartWatchingAsync(string workgroupName, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.People.status("workgroupName={}, InstanceId={}", workgroupName, _InstanceId);

				try
				{
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(workgroupName, "workgroupName");

					// Because completedCallback is an AsyncCompletedEventHandler, this call binds
					// to the constructor that sets CompletedCallback and StringValue.
					AsyncWorkgroupActivationListState asyncState = new AsyncWorkgroupActivationListState(workgroupName, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StartWatchingAsyncPerformTask(AsyncWorkgroupActivationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("InstanceId={}", _InstanceId);

				try
				{
					// Runs the same Impl as the synchronous path, using the name kept in
					// StringValue.
					StartWatchingImpl(asyncState.StringValue);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StartWatchingAsyncCompleted(AsyncWorkgroupActivationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var asyncCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, asyncCompletedEventArgs, TraceTopics.People, _InstanceId);
			}
		}

		#endregion

		#region StopWatching

		/// <summary>
		/// Stops watching.
		/// </summary>
		private void StopWatchingImpl()
		{
			// The name is cleared before unregistering, so a notification delivered during or
			// after the stop reports an empty workgroup name.
			_WorkgroupName = string.Empty;
			_Cache.StopWatching(this);
		}

		/// <summary>
		/// Stops watching.
		/// </summary>
		public void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.status("InstanceId={}", _InstanceId);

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
		/// Stops watching asynchronously.
		/// </summary>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.People.status("InstanceId={}", _InstanceId);

				try
				{
					// This constructor takes only the callback, so StringValue and
					// WorkgroupActivations stay null; stopping needs neither.
					AsyncWorkgroupActivationListState asyncState = new AsyncWorkgroupActivationListState(taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StopWatchingAsyncPerformTask(AsyncWorkgroupActivationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("InstanceId={}", _InstanceId);

				try
				{
					// Uses the same Impl as the synchronous StopWatching, so both paths clear the
					// name and unregister in the same order.
					StopWatchingImpl();
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StopWatchingAsyncCompleted(AsyncWorkgroupActivationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var asyncCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, asyncCompletedEventArgs, TraceTopics.People, _InstanceId);
			}
		}

		#endregion

		#region WatchedObjectsChanged

		/// <summary>
		/// Event handler for list changes.
		/// </summary>
		public event EventHandler<WorkgroupActivationChangedEventArgs> WatchedObjectsChanged;

		/// <summary>
		/// This is called by the icelib cache when watched objects become available or a list or object changes.
		/// </summary>
		/// <param name="activations">list of the changed workgroup activations (optional)</param>
		internal void OnListChanged(List<WorkgroupActivation> activations)
		{
			// The activations list may be null. It is passed on as given, together with the
			// current _WorkgroupName, which is empty after StopWatching.
			var args = new WorkgroupActivationChangedEventArgs(activations, _WorkgroupName);
			EventHelper.SafeRaise(WatchedObjectsChanged, this, args, TraceTopics.People, _InstanceId);
		}

		#endregion

		/// <summary>
		/// Initialized once per object, before the constructor body runs. It tags every trace line
		/// and event raise, which lets log output be matched to one instance.
		/// </summary>
		private readonly InstanceId _InstanceId = new InstanceId();
		/// <summary>
		/// Starts as an empty string rather than null, matching the value StopWatchingImpl
		/// restores.
		/// </summary>
		private string _WorkgroupName = string.Empty;

		// Stores information about an asynchronous operation.
		private class AsyncWorkgroupActivationListState : AsyncTaskState
		{
			/// <summary>
			/// Set by every constructor except the one for GetUserActivationList, which sets
			/// GetUserActivationListCompletedCallback instead. Each completion method reads only
			/// the callback that its own operation's constructor set.
			/// </summary>
			public readonly AsyncCompletedEventHandler CompletedCallback;
			public readonly EventHandler<GetUserActivationListCompletedEventArgs> GetUserActivationListCompletedCallback;
			/// <summary>
			/// Holds the workgroup name for get, set and start; it stays null for stop.
			/// </summary>
			public readonly string StringValue;

			/// <summary>
			/// Not readonly because the get perform method writes its result here after
			/// construction; for set, it holds the input users.
			/// </summary>
			public IEnumerable<WorkgroupActivation> WorkgroupActivations;

			/// <summary>
			/// Used by StopWatchingAsync, which needs only a task id, a callback and the user
			/// state.
			/// </summary>
			public AsyncWorkgroupActivationListState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used by StartWatchingAsync and chained to by the set constructor below.
			/// </summary>
			public AsyncWorkgroupActivationListState(string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				StringValue = stringValue;
				CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Chains to the name constructor, then adds the users that SetUserActivationsAsync
			/// must apply.
			/// </summary>
			public AsyncWorkgroupActivationListState(IEnumerable<WorkgroupActivation> workgroupActivations, string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: this(stringValue, taskId, completedCallback, userState)
			{
				WorkgroupActivations = workgroupActivations;
			}

			/// <summary>
			/// Differs from the constructor at the second overload only by the callback type. That
			/// type selects which callback field is filled, and with it which event args the
			/// completion method can raise.
			/// </summary>
			public AsyncWorkgroupActivationListState(string stringValue, long taskId, EventHandler<GetUserActivationListCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				StringValue = stringValue;
				GetUserActivationListCompletedCallback = completedCallback;
			}
		}
	}
}
