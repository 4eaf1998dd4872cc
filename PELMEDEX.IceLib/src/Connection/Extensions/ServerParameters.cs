using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using PELMEDEX.IceLib.Internal;
using System.ComponentModel;


namespace PELMEDEX.IceLib.Connection.Extensions
{
	/// <summary>
	/// Provides methods for setting, getting, and listening for changes in server parameters.
	/// </summary>
	/// <remarks>
	/// <para>Before attempting to use server parameters, the client should check the server version
	/// using the <see cref="Session.CanUseServerParameters"/> property.</para>
	/// 
	/// <para><see cref="ServerParameters"/> can be used in two different ways.</para>
	/// 
	/// <para>The first is to listen to changes with the <see cref="ServerParametersChanged"/>.
	/// event. Before events will occur, the client must register its interest by using
	/// <see cref="ChangeWatchedParameters(string[], string[], bool)"/> or a similar method.</para>
	/// 
	/// <para>The second is to use <see cref="GetServerParameters(string[])"/> to retrieve
	/// parameter values individually.</para>
	/// </remarks>
	public class ServerParameters
	{
		/// <summary>
		/// The cache comes from ServerParameterCache.GetInstance(session), so every
		/// ServerParameters object on the same session may share it; the cache keys watch lists by
		/// the owning ServerParameters instance, which is why most calls pass this.
		/// </summary>
		private readonly ServerParameterCache _ServerParameterCache;
		/// <summary>
		/// Written only inside the synchronized add and remove accessors; OnServerParametersChanged
		/// reads it once into a local so a concurrent unsubscribe cannot null it between the check
		/// and the call.
		/// </summary>
		private EventHandler<ServerParametersChangedEventArgs> eservertparameterschanged;
		/// <summary>
		/// Issues task ids and runs the perform step and then the completed step for each
		/// asynchronous operation on this session.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncServerParametersState> _AsyncTaskTracker;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerParameters"/> class.
		/// </summary>
		/// <param name="session">The parent <see cref="Session"/>.</param>
		public ServerParameters(Session session)
		{
			// Checked before either member is built, so a null session fails here and never
			// reaches the tracker or the cache lookup.
			Guard.ArgumentNotNull(session, "session");
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncServerParametersState>(session);
			_ServerParameterCache = ServerParameterCache.GetInstance(session);
		}

		/// <summary>
		/// Occurs when the value of a watched server parameter changes.
		/// </summary>
		/// <remarks>
		/// Before events will occur, the client must register its interest by using
		/// <see cref="ChangeWatchedParameters(string[], string[], bool)"/> or a similar method.
		/// </remarks>
		public event EventHandler<ServerParametersChangedEventArgs> ServerParametersChanged
		{
			// Synchronized locks on this instance for add and remove, because += and -= on a
			// delegate field are not atomic; without it two subscribers added at once could lose
			// one.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eservertparameterschanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eservertparameterschanged -= value; }
		}

		/// <summary>
		/// The sync and async paths both go through this method, so both reach the cache the same
		/// way.
		/// </summary>
		private ServerParameter[] GetServerParametersImpl(string[] serverParameterNames)
		{
			return _ServerParameterCache.GetServerParameters(serverParameterNames);
		}

		/// <summary>
		/// Returns the server parameters for the specified parameter names.
		/// </summary>
		/// <returns>The requested <see cref="ServerParameter"/>s.</returns>
		/// <param name="serverParameterNames">One or more server parameter names to find.</param>
		/// <exception><see cref="ArgumentException"/>Thrown when serverParameterNames is null or empty or has a null member.</exception>
		public ReadOnlyCollection<ServerParameter> GetServerParameters(string[] serverParameterNames)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ScopeTrace scope_trace = TraceTopics.Session.scope())
			{
				// Traces the names before the guard runs, so a rejected call still shows what was
				// passed.
				TraceTopics.Session.status("Invoked. [{}]", StreamHelpers.TraceArray("serverParameterNames=", serverParameterNames));
				try
				{
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(serverParameterNames, "serverParameterNames");
					// Array.AsReadOnly wraps the array without copying it; callers cannot change
					// it through the wrapper, but the wrapper shows whatever the cache's array
					// holds.
					ReadOnlyCollection<ServerParameter> serverParameterCollection = Array.AsReadOnly(GetServerParametersImpl(serverParameterNames));
					return serverParameterCollection;
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Begins an asynchronous request for the server parameters for the specified parameter names.
		/// </summary>
		/// <param name="serverParameterNames">One or more server parameter names to find.</param>
		/// <param name="completedCallback">The delegate to call when the asynchronous action completes.</param>
		/// <param name="userState">Optional. The object that will be passed back via the <see cref="AsyncCompletedEventArgs.UserState"/>
		/// property in <see cref="AsyncCompletedEventArgs"/>.</param>
		/// <exception><see cref="ArgumentException"/>Thrown when serverParameterNames is null or empty or has a null member.</exception>
		public void GetServerParametersAsync(string[] serverParameterNames, EventHandler<GetServerParametersCompletedEventArgs> completedCallback, object userState)
		{
			// The task id is made before the trace context opens, so the Invoked line and any
			// argument failure carry the same id as the later perform and completed steps.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Session.status("Invoked. [{}]", StreamHelpers.TraceArray("serverParameterNames=", serverParameterNames));
				try
				{
					// Arguments are checked on the caller's thread, so a bad list throws from this
					// call and no task is queued and no callback is raised.
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(serverParameterNames, "serverParameterNames");
					// Uses the constructor taking the typed get callback, so _CompletedCallback
					// stays null for this operation.
					AsyncServerParametersState asyncState = new AsyncServerParametersState(serverParameterNames, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, GetServerParametersAsyncPerformTask, GetServerParametersAsyncCompleted);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Runs as the perform step of the task; the exception is traced and rethrown so the
		/// tracker can put it in asyncState.Exception for the completed step.
		/// </summary>
		private void GetServerParametersAsyncPerformTask(AsyncServerParametersState asyncState)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (ScopeTrace scope_trace = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked.");
				try
				{
					// Stores the result on the state, because the completed step runs separately
					// and reads it from there.
					asyncState._ServerParametersReturn = GetServerParametersImpl(asyncState._StringsValue);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Builds the event args from what the perform step left; after a failure or cancel
		/// _ServerParametersReturn is still null and is passed on as it is.
		/// </summary>
		private void GetServerParametersAsyncCompleted(AsyncServerParametersState asyncState)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				GetServerParametersCompletedEventArgs eventArgs = new GetServerParametersCompletedEventArgs(
					asyncState._ServerParametersReturn,
					asyncState.Exception,
					asyncState.Cancelled,
					asyncState.UserState);
				// Raised through EventHelper.SafeRaise with the Session trace topic rather than
				// invoked directly.
				EventHelper.SafeRaise(asyncState._GetServerParametersCompletedCallback, this, eventArgs, TraceTopics.Session);
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if the client is watching any server parameters, otherwise <see langword="false"/>.
		/// </summary>
		/// <returns><see langword="true"/> if this instance of a server parameters object is watching any server parameters.</returns>
		public bool IsWatching()
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			{
				try
				{
					// A null name asks the cache whether this instance watches anything at all;
					// the overload taking a name rejects null and empty to keep that meaning
					// apart.
					bool returnValue = _ServerParameterCache.IsWatching(this, null);
					return returnValue;
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if the client is watching a specific server parameter, otherwise <see langword="false"/>.
		/// </summary>
		/// <param name="serverParamName">The name of a server parameter to check.</param>
		/// <returns><see langword="true"/> if this instance of a server parameters object is watching the
		/// parameter specified by serverParamName, otherwise <see langword="false"/>.</returns>
		/// <exception><see cref="ArgumentException"/>Thrown when serverParamName is null or empty.</exception>
		public bool IsWatching(string serverParamName)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			{
				try
				{
					Guard.ArgumentNotNullOrEmptyString(serverParamName, "serverParamName");
					bool returnValue = _ServerParameterCache.IsWatching(this, serverParamName);
					return returnValue;
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		private void StartWatchingImpl(string[] serverParameterNames)
		{
			_ServerParameterCache.StartWatching(this, serverParameterNames);
		}

		/// <summary>
		/// Starts watching a specific set of server parameters.
		/// </summary>
		/// <param name="serverParameterNames">The names of server parameters to begin watching.</param>
		/// <exception><see cref="ArgumentException"/>Thrown when serverParameterNames is null or empty or has a null member.</exception>
		public void StartWatching(string[] serverParameterNames)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ScopeTrace scope_trace = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked. [{}]", StreamHelpers.TraceArray("serverParameterNames=", serverParameterNames));
				try
				{
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(serverParameterNames, "serverParameterNames");
					StartWatchingImpl(serverParameterNames);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Begins an asynchronous watch operation for a specific set of server parameters.
		/// </summary>
		/// <param name="serverParameterNames">The names of server parameters to begin watching.</param>
		/// <param name="completedCallback">The delegate to call when the asynchronous action completes.</param>
		/// <param name="userState">Optional. The object that will be passed back via the <see cref="AsyncCompletedEventArgs.UserState"/>
		/// property in <see cref="AsyncCompletedEventArgs"/>.</param>
		/// <exception><see cref="ArgumentException"/>Thrown when serverParameterNames is null or empty or has a null member.</exception>
		public void StartWatchingAsync(string[] serverParameterNames, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// Made before the trace context for the same reason as in GetServerParametersAsync:
			// every trace line of the operation shares one id.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Session.status("Invoked. [{}]", StreamHelpers.TraceArray("serverParameterNames=", serverParameterNames));
				try
				{
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(serverParameterNames, "serverParameterNames");
					// The three-argument string constructor leaves _StringsValue2 null and
					// _BooleanValue false; the start-watch steps do not read them.
					AsyncServerParametersState state = new AsyncServerParametersState(serverParameterNames, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(state, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		private void StartWatchingAsyncPerformTask(AsyncServerParametersState asyncState)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (ScopeTrace scope_trace = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked.");
				try
				{
					// The names were checked in StartWatchingAsync before queuing, so no check
					// repeats here.
					StartWatchingImpl(asyncState._StringsValue);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		private void StartWatchingAsyncCompleted(AsyncServerParametersState asyncState)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(
					asyncState.Exception,
					asyncState.Cancelled,
					asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Session);
			}
		}

		private void ChangeWatchedParametersImpl(string[] serverParameterNamesToAdd, string[] serverParameterNamesToRemove, bool replaceExisting)
		{
			_ServerParameterCache.ChangeWatchedParameters(this, serverParameterNamesToAdd, serverParameterNamesToRemove, replaceExisting);
		}

		/// <summary>
		/// Changes the set of watched server parameters.
		/// </summary>
		/// <param name="serverParameterNamesToAdd">The names of server parameters to add to the watched parameter set. May be empty or <see langword="null"/>.</param>
		/// <param name="serverParameterNamesToRemove">The names of server parameters to remove from the watched parameter set. May be empty or <see langword="null"/>.</param>
		/// <param name="replaceExisting">If true, existing watched server params not in serverParameterNamesToAdd will be removed.</param>
		/// <exception><see cref="ArgumentException"/>Thrown when either list has a null member.</exception>
		public void ChangeWatchedParameters(string[] serverParameterNamesToAdd, string[] serverParameterNamesToRemove, bool replaceExisting)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ScopeTrace scope_trace = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked. [{}] [{}] replace={}",
					StreamHelpers.TraceArray("add=", serverParameterNamesToAdd),
					StreamHelpers.TraceArray("remove=", serverParameterNamesToRemove),
					replaceExisting);
				try
				{
					// Null lists are allowed and passed on to the cache as null; only a list that
					// exists is checked for null members.
					if (serverParameterNamesToAdd != null)
						Guard.ArgumentCollectionMembersNotNull(serverParameterNamesToAdd, "serverParameterNamesToAdd");
					if (serverParameterNamesToRemove != null)
						Guard.ArgumentCollectionMembersNotNull(serverParameterNamesToRemove, "serverParameterNamesToRemove");
					// An empty or null add list with replaceExisting true is not rejected here;
					// what that does to the watch set is up to the cache.
					ChangeWatchedParametersImpl(serverParameterNamesToAdd, serverParameterNamesToRemove, replaceExisting);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Begins an asynchronous operation to change the watched server parameters.
		/// </summary>
		/// <param name="serverParameterNamesToAdd">The names of server parameters to add to the watched parameter set. May be empty or <see langword="null"/>.</param>
		/// <param name="serverParameterNamesToRemove">The names of server parameters to remove from the watched parameter set. May be empty or <see langword="null"/>.</param>
		/// <param name="replaceExisting">If true, existing watched server params not in serverParameterNamesToAdd will be removed.</param>
		/// <param name="completedCallback">The delegate to call when the asynchronous action completes.</param>
		/// <param name="userState">Optional. The object that will be passed back via the <see cref="AsyncCompletedEventArgs.UserState"/>
		/// property in <see cref="AsyncCompletedEventArgs"/>.</param>
		/// <exception><see cref="ArgumentException"/>Thrown when either list has a null member.</exception>
		public void ChangeWatchedParametersAsync(string[] serverParameterNamesToAdd, string[] serverParameterNamesToRemove, bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Session.status("Invoked. [{}] [{}] replace={}",
					StreamHelpers.TraceArray("add=", serverParameterNamesToAdd),
					StreamHelpers.TraceArray("remove=", serverParameterNamesToRemove),
					replaceExisting);
				try
				{
					// Same rule as the sync overload: a list may be null, but a list given may
					// hold no null member.
					if (serverParameterNamesToAdd != null)
						Guard.ArgumentCollectionMembersNotNull(serverParameterNamesToAdd, "serverParameterNamesToAdd");
					if (serverParameterNamesToRemove != null)
						Guard.ArgumentCollectionMembersNotNull(serverParameterNamesToRemove, "serverParameterNamesToRemove");
					AsyncServerParametersState asyncState = new AsyncServerParametersState(
						serverParameterNamesToAdd,
						serverParameterNamesToRemove,
						replaceExisting,
						taskId,
						completedCallback,
						userState);
					_AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedParametersAsyncPerformTask, ChangeWatchedParametersAsyncCompleted);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		private void ChangeWatchedParametersAsyncPerformTask(AsyncServerParametersState asyncState)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (ScopeTrace scope_trace = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked.");
				try
				{
					// _StringsValue is the add list, _StringsValue2 the remove list and
					// _BooleanValue the replace flag, in the order the constructor took them.
					ChangeWatchedParametersImpl(asyncState._StringsValue, asyncState._StringsValue2, asyncState._BooleanValue);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		private void ChangeWatchedParametersAsyncCompleted(AsyncServerParametersState asyncState)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(
					asyncState.Exception,
					asyncState.Cancelled,
					asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Session);
			}
		}

		private void StopWatchingImpl()
		{
			// Only this instance is passed, so the cache drops this instance's watches; other
			// ServerParameters objects on the session are untouched.
			_ServerParameterCache.StopWatching(this);
		}

		/// <summary>
		/// Stops watching all watched server parameters.
		/// </summary>
		public void StopWatching()
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ScopeTrace scope_trace = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked.");
				try { StopWatchingImpl(); }
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Stops watching all watched server parameters.
		/// </summary>
		/// <param name="completedCallback">The delegate to call when the asynchronous action completes.</param>
		/// <param name="userState">Optional. The object that will be passed back via the <see cref="AsyncCompletedEventArgs.UserState"/>
		/// property in <see cref="AsyncCompletedEventArgs"/>.</param>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Session.status("Invoked.");
				try
				{
					// No names are stored; the state carries only the id, callback and user state.
					AsyncServerParametersState state = new AsyncServerParametersState(taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(state, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		private void StopWatchingAsyncPerformTask(AsyncServerParametersState asyncState)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (ScopeTrace scope_trace = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked.");
				try
				{
					StopWatchingImpl();
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		private void StopWatchingAsyncCompleted(AsyncServerParametersState asyncState)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			using (ContextAttributeTracer task_context = TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(
					asyncState.Exception,
					asyncState.Cancelled,
					asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Session);
			}
		}

		/// <summary>
		/// Returns the last known value for the given server parameter, if the current server parameter
		/// instance is watching that server parameter and a value has been received.
		/// </summary>
		/// <param name="parameterName">The server parameter to get the value for.</param>
		/// <returns>A <see cref="ServerParameter"/> with the last known value of the server parameter,
		/// or <see langword="null" /> if the parameter is not being watched, or if its value has not
		/// been retrieved yet.</returns>
		public ServerParameter GetCachedServerParameter(string parameterName)
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			{
				try
				{
					// Unlike the other cache calls, this one does not pass this and the name is
					// not checked here; whether a name watched only by another instance on the
					// session is returned depends on the cache.
					ServerParameter objReturn = _ServerParameterCache.GetCachedServerParameter(parameterName);
					return objReturn;
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Returns the last known value of every watched server parameter that has received
		/// an update. (Note: This will be an empty list if the server parameters go a long
		/// time without changing, because the server does not automatically send the values
		/// for watched server parameters until one of them changes. The client should prepare
		/// for this possibility and use the <see cref="GetServerParameters(string[])"/>
		/// method to get the latest values.)
		/// </summary>
		/// <returns>A collection containing the last known value of every watched server
		/// parameter that has received an update.</returns>
		public ReadOnlyCollection<ServerParameter> GetCachedServerParameters()
		{
			using (ContextAttributeTracer trace_context = TraceContext.SessionIdFromSession(_ServerParameterCache.Session))
			{
				try
				{
					// The cache's list is wrapped, not copied; AsReadOnly keeps callers from
					// changing it through the wrapper.
					ReadOnlyCollection<ServerParameter> objReturn = _ServerParameterCache.GetCachedServerParameters(this).AsReadOnly();
					return objReturn;
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
		}

		/// <summary>
		/// Called with changes for this instance; a handler's exception is traced and then rethrown
		/// to the caller.
		/// </summary>
		internal void OnServerParametersChanged(ServerParametersChangedEventArgs e)
		{
			// Copies the delegate once so the null check and the call use the same value even if a
			// handler is removed meanwhile.
			EventHandler<ServerParametersChangedEventArgs> myEventHandler = eservertparameterschanged;
			if (myEventHandler != null)
			{
				try
				{
					TraceTopics.Session.note("Calling the event handler");
					myEventHandler(this,e);
				}
				catch (Exception exception) { TraceTopics.Session.exception(exception); throw; }
			}
			else
			{
				TraceTopics.Session.note("Event handler not set by the client");
			}
		}


		/// <summary>
		/// One state type serves all four operations; which fields hold values depends on the
		/// constructor used, and the unused callback field stays null.
		/// </summary>
		private class AsyncServerParametersState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly EventHandler<GetServerParametersCompletedEventArgs> _GetServerParametersCompletedCallback;
			public readonly string[] _StringsValue;
			public readonly string[] _StringsValue2;
			public readonly bool _BooleanValue;

			/// <summary>
			/// Not readonly, because the perform step fills it after the state is built.
			/// </summary>
			public ServerParameter[] _ServerParametersReturn;

			public AsyncServerParametersState(long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}

			public AsyncServerParametersState(string[] stringsValue, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				_StringsValue = stringsValue;
				_CompletedCallback = completedCallback;
			}

			public AsyncServerParametersState(string[] stringsValue, string[] stringsValue2, bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				_StringsValue = stringsValue;
				_StringsValue2 = stringsValue2;
				_BooleanValue = booleanValue;
				_CompletedCallback = completedCallback;
			}

			public AsyncServerParametersState(string[] stringsValue, long taskId, EventHandler<GetServerParametersCompletedEventArgs> completedCallback, Object userState)
				: base(taskId, userState)
			{
				_StringsValue = stringsValue;
				_GetServerParametersCompletedCallback = completedCallback;
			}
		}
	}
}
