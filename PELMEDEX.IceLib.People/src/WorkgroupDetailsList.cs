/*
 * Static entry points that start watching, change the watched attributes of, and stop watching
 * workgroup details through WorkgroupCache, each in a blocking and an asynchronous form. Each
 * blocking method checks its arguments, opens a trace scope for the session, logs, calls the
 * matching Impl method, and logs then rethrows any exception. Each asynchronous method first takes
 * a task id, then checks its arguments the same way. It then packs them into a nested state object
 * and passes that to the shared tracker, together with a work delegate and a completion delegate.
 * The completion delegate turns the state's exception, cancellation flag and user state into
 * AsyncCompletedEventArgs for the caller's handler. Only the start path removes duplicate
 * workgroups and attribute names before reaching the cache.
 */
using System;
using System.Collections;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
	internal class WorkgroupDetailsList
	{
		/// <summary>
		/// One static tracker serves every call of all three operations and issues the task ids
		/// that tag trace output.
		/// </summary>
		private static readonly AsyncTaskTracker<AsyncWorkgroupDetailsListState> _AsyncTaskTracker = new AsyncTaskTracker<AsyncWorkgroupDetailsListState>();
		#region START WATCH METHODS

		//IMPL

		#region private static void StartWatchingImpl(PeopleManager peopleManager, WorkgroupDetails[] details, string[] attributeNames)
		private static void StartWatchingImpl(PeopleManager peopleManager, WorkgroupDetails[] details, string[] attributeNames)
		{
			// Deduplicates both arrays first. For example, workgroups named A, B, A reach the
			// cache as A, B.
			WorkgroupCache.StartWatching(peopleManager, RemoveDuplicateWorkgroups(details), RemoveDuplicateAttributes(attributeNames));
		}

		#endregion

		//SYNC
		#region public static void StartWatching(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNames)
		public static void StartWatching(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNames)
		{
			// peopleManager is checked before the using block because the trace scope reads its
			// Session.
			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			using (TraceContext.SessionIdFromSession(peopleManager.Session))
			{
				Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
				// A null array fails in Guard and an empty array fails here. Either way the caller
				// gets an exception and nothing is watched.
				if (workgroupDetails.Length == 0)
				{
					throw new ArgumentException("Empty", "workgroupDetails");
				}

				Guard.ArgumentNotNull(attributeNames, "attributeNames");
				if (attributeNames.Length == 0)
				{
					throw new ArgumentException("Empty", "attributeNames");
				}

				TraceTopics.People.status("SessionId={}, PeopleId={}", peopleManager.Session.SessionId, peopleManager.PeopleId);

				// The exception is logged and then rethrown with a bare throw, which keeps its
				// original stack trace.
				try
				{
					StartWatchingImpl(peopleManager, workgroupDetails, attributeNames);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}
		#endregion

		//ASYNC
		#region public static void StartWatchingAsync(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNames, AsyncCompletedEventHandler callback, object state)
		public static void StartWatchingAsync(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNames, AsyncCompletedEventHandler callback, object state)
		{
			// The id is taken before any validation, so a call with bad arguments still uses one
			// up. The id is also pushed into the trace context below.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			using (TraceContext.SessionIdFromSession(peopleManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
				if (workgroupDetails.Length == 0)
				{
					throw new ArgumentException("Empty", "workgroupDetails");
				}

				Guard.ArgumentNotNull(attributeNames, "attributeNames");
				if (attributeNames.Length == 0)
				{
					throw new ArgumentException("Empty", "attributeNames");
				}

				TraceTopics.People.status("SessionId={}, PeopleId={}", peopleManager.Session.SessionId, peopleManager.PeopleId);

				try
				{
					// Argument errors above are thrown straight to the caller and never reach the
					// callback. From here on, results are reported through the state object.
					var peopleManagerState = new AsyncWorkgroupDetailsListState(
						peopleManager,
						workgroupDetails,
						attributeNames,
						taskId,
						callback,
						state);

					// The tracker is given the state plus two delegates: one does the work and one
					// reports completion. Both read everything they need from the state.
					_AsyncTaskTracker.PerformTask(peopleManagerState,
												  StartWatchingAsyncPerformTask,
												  StartWatchingAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the start work for an async call. It sets the session and task-id trace context
		/// again from the state instead of relying on the caller's scopes.
		/// </summary>
		private static void StartWatchingAsyncPerformTask(AsyncWorkgroupDetailsListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(asyncState._PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("Invoked. peopleId={}", asyncState._PeopleManager.PeopleId);

				try
				{
					// Passes the arrays as the caller supplied them, and StartWatchingImpl
					// deduplicates them just as on the blocking path.
					StartWatchingImpl(asyncState._PeopleManager, asyncState._WorkgroupDetails, asyncState._AttributeNames);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}


		/// <summary>
		/// Reports completion by raising the caller's handler with a null sender. SafeRaise also
		/// receives the trace topic and the PeopleId as an extra trace argument.
		/// </summary>
		private static void StartWatchingAsyncCompleted(AsyncWorkgroupDetailsListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(asyncState._PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(
					asyncState.Exception,
					asyncState.Cancelled,
					asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, null, eventArgs, TraceTopics.People, new object[] { asyncState._PeopleManager.PeopleId });
			}
		}
		#endregion

		#endregion

		#region CHANGE WATCHED ATTRIBUTES METHODS

		//IMPL
		#region private static void ChangeWatchedAttributesImpl(PeopleManager peopleManager, WorkgroupDetails[] details, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
		private static void ChangeWatchedAttributesImpl(PeopleManager peopleManager, WorkgroupDetails[] details, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
		{
			// Unlike start, this passes the arrays unfiltered, so duplicates in the add or remove
			// lists reach the cache as given.
			WorkgroupCache.ChangeWatchedAttributes(peopleManager, details, attributeNamesToAdd, attributeNamesToRemove, replaceExisting);
		}
		#endregion

		//SYNC
		#region public static void ChangeWatchedAttributes(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
		public static void ChangeWatchedAttributes(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
		{
			// Only peopleManager and workgroupDetails are checked here. The add and remove arrays
			// and replaceExisting go to the cache without checks.
			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			using (TraceContext.SessionIdFromSession(peopleManager.Session))
			{
				Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
				if (workgroupDetails.Length == 0)
				{
					throw new ArgumentException("Empty", "workgroupDetails");
				}

				TraceTopics.People.status("SessionId={}, PeopleId={}", peopleManager.Session.SessionId, peopleManager.PeopleId);

				try
				{
					ChangeWatchedAttributesImpl(peopleManager, workgroupDetails, attributeNamesToAdd, attributeNamesToRemove, replaceExisting);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}
		#endregion

		//ASYNC
		#region public void ChangeWatchedAttributesAsync(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting, AsyncCompletedEventHandler callback, object state)
		public static void ChangeWatchedAttributesAsync(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting, AsyncCompletedEventHandler callback, object state)
		{
			// As in StartWatchingAsync, the id is taken before validation and used for tracing.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			using (TraceContext.SessionIdFromSession(peopleManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
				if (workgroupDetails.Length == 0)
				{
					throw new ArgumentException("Empty", "workgroupDetails");
				}

				TraceTopics.People.status("SessionId={}, PeopleId={}", peopleManager.Session.SessionId, peopleManager.PeopleId);

				try
				{
					// Uses the constructor that stores the add and remove lists and
					// replaceExisting. _AttributeNames stays null for this operation.
					var peopleManagerState = new AsyncWorkgroupDetailsListState(
						 peopleManager,
						 workgroupDetails,
						 attributeNamesToAdd,
						 attributeNamesToRemove,
						 replaceExisting,
						 taskId,
						 callback,
						 state);

					_AsyncTaskTracker.PerformTask(peopleManagerState,
												  ChangeWatchedAttributesAsyncPerformTask,
												  ChangeWatchedAttributesAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the change work for an async call under the task's trace context, logging and
		/// rethrowing any failure.
		/// </summary>
		private static void ChangeWatchedAttributesAsyncPerformTask(AsyncWorkgroupDetailsListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(asyncState._PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("Invoked. peopleId={}", asyncState._PeopleManager.PeopleId);

				try
				{
					ChangeWatchedAttributesImpl(asyncState._PeopleManager, asyncState._WorkgroupDetails, asyncState._AttributeNamesToAdd, asyncState._AttributeNamesToRemove, asyncState._ReplaceExisting);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Builds the completion arguments from the state, as the other completion handlers do, and
		/// raises the caller's handler.
		/// </summary>
		private static void ChangeWatchedAttributesAsyncCompleted(AsyncWorkgroupDetailsListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(asyncState._PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(
					asyncState.Exception,
					asyncState.Cancelled,
					asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, null, eventArgs, TraceTopics.People, new object[] { asyncState._PeopleManager.PeopleId });
			}
		}
		#endregion

		#endregion

		#region STOP WATCH METHODS

		//IMPL
		#region private static void StopWatchingImpl(PeopleManager peopleManager, WorkgroupDetails[] details)
		private static void StopWatchingImpl(PeopleManager peopleManager, WorkgroupDetails[] details)
		{
			// Stopping also passes the workgroups to the cache without removing duplicates.
			WorkgroupCache.StopWatching(peopleManager, details);
		}
		#endregion

		//SYNC
		#region public static void StopWatching(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails)
		public static void StopWatching(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails)
		{
			// Only the two arguments are checked; an empty array is rejected in the same way as
			// for start.
			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			using (TraceContext.SessionIdFromSession(peopleManager.Session))
			{
				Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
				if (workgroupDetails.Length == 0)
				{
					throw new ArgumentException("Empty", "workgroupDetails");
				}

				TraceTopics.People.status("SessionId={}, PeopleId={}", peopleManager.Session.SessionId, peopleManager.PeopleId);

				try
				{
					StopWatchingImpl(peopleManager, workgroupDetails);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}
		#endregion

		//ASYNC
		#region public static void StopWatchingAsync(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, AsyncCompletedEventHandler callback, object state)
		public static void StopWatchingAsync(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, AsyncCompletedEventHandler callback, object state)
		{
			// Takes a task id before checking arguments, like the other async methods.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			using (TraceContext.SessionIdFromSession(peopleManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
				if (workgroupDetails.Length == 0)
				{
					throw new ArgumentException("Empty", "workgroupDetails");
				}

				TraceTopics.People.status("SessionId={}, PeopleId={}", peopleManager.Session.SessionId, peopleManager.PeopleId);

				try
				{
					// Uses the constructor without attribute arrays, so every attribute field in
					// the state stays null or false.
					var peopleManagerState = new AsyncWorkgroupDetailsListState(
						peopleManager,
						workgroupDetails,
						taskId,
						callback,
						state);

					_AsyncTaskTracker.PerformTask(peopleManagerState,
						StopWatchingAsyncPerformTask,
						StopWatchingAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the stop work for an async call under the task's trace context, logging and
		/// rethrowing any failure.
		/// </summary>
		private static void StopWatchingAsyncPerformTask(AsyncWorkgroupDetailsListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(asyncState._PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("Invoked. peopleId={}", asyncState._PeopleManager.PeopleId);

				try
				{
					StopWatchingImpl(asyncState._PeopleManager, asyncState._WorkgroupDetails);
				}
				catch (Exception e)
				{
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}


		/// <summary>
		/// Raises the caller's completion handler with the recorded exception, cancelled flag and
		/// user state.
		/// </summary>
		private static void StopWatchingAsyncCompleted(AsyncWorkgroupDetailsListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(asyncState._PeopleManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(
					asyncState.Exception,
					asyncState.Cancelled,
					asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, null, eventArgs, TraceTopics.People, new object[] { asyncState._PeopleManager.PeopleId });
			}
		}
		#endregion

		#endregion

		#region STATIC HELPERS

		/// <summary>
		/// Keeps the first workgroup for each Name, in input order, and compares names through
		/// ArrayList.Contains, which uses Equals. Each lookup scans the whole list, so the cost
		/// grows with the square of the array length. Example: {A, B, A, C} yields {A, B, C}.
		/// </summary>
		private static WorkgroupDetails[] RemoveDuplicateWorkgroups(WorkgroupDetails[] workgroupDetails)
		{
			ArrayList names = new ArrayList();
			ArrayList workgroupDetailsCollection = new ArrayList();

			foreach (WorkgroupDetails workgroupName in workgroupDetails)
			{

				if (!names.Contains(workgroupName.Name))
				{
					names.Add(workgroupName.Name);
					workgroupDetailsCollection.Add(workgroupName);
				}
			}

			// ToArray with the element type builds a real WorkgroupDetails array, which is why the
			// cast succeeds.
			return (WorkgroupDetails[])workgroupDetailsCollection.ToArray(typeof(WorkgroupDetails));
		}

		/// <summary>
		/// Keeps the first copy of each attribute name, in order. Matching uses string Equals and
		/// is case-sensitive, so "Status" and "status" both survive. Example: {"a", "b", "a"}
		/// yields {"a", "b"}.
		/// </summary>
		private static string[] RemoveDuplicateAttributes(string[] attributeNames)
		{
			ArrayList names = new ArrayList();

			foreach (String name in attributeNames)
			{
				if (!names.Contains(name))
				{
					names.Add(name);
				}
			}

			return (string[])names.ToArray(typeof(string));
		}

		#endregion

		#region ASYNC CLASS
		/// <summary>
		/// Holds the arguments and callback for one async call. Each of the three constructors
		/// fills only the fields its operation needs, and the rest keep their default null or
		/// false. The readonly fields are set once in the constructor.
		/// </summary>
		private class AsyncWorkgroupDetailsListState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly string[] _AttributeNames;
			public readonly string[] _AttributeNamesToAdd;
			public readonly string[] _AttributeNamesToRemove;
			public readonly bool _ReplaceExisting;
			public readonly PeopleManager _PeopleManager;
			public readonly WorkgroupDetails[] _WorkgroupDetails;

			/// <summary>
			/// Used by stop, which needs only the manager and the workgroups.
			/// </summary>
			public AsyncWorkgroupDetailsListState(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				this._PeopleManager = peopleManager;
				this._WorkgroupDetails = workgroupDetails;
				this._CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used by start, which also needs the attribute names to watch.
			/// </summary>
			public AsyncWorkgroupDetailsListState(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNames, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				this._PeopleManager = peopleManager;
				this._WorkgroupDetails = workgroupDetails;
				this._AttributeNames = attributeNames;
				this._CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used by change, which needs the add and remove lists and the replace flag.
			/// </summary>
			public AsyncWorkgroupDetailsListState(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				this._PeopleManager = peopleManager;
				this._WorkgroupDetails = workgroupDetails;
				this._AttributeNamesToAdd = attributeNamesToAdd;
				this._AttributeNamesToRemove = attributeNamesToRemove;
				this._ReplaceExisting = replaceExisting;
				this._CompletedCallback = completedCallback;
			}
		}

		#endregion

	}
}
