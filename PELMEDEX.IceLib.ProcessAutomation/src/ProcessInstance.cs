namespace PELMEDEX.IceLib.ProcessAutomation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Xml.XPath;
    using PELMEDEX.IceLib.Interactions;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.ThinBridge;

	/// <summary>
	/// Represents a process instance.
	/// </summary>
	public class ProcessInstance
	{
		#region Private Variables
		
		/// <summary>
		/// this is the instance ID for this class. used for tracing
		/// </summary>
		internal InstanceId _InstanceId = new InstanceId();

		/// <summary>
		/// Temporary ProcessInstanceId that will be set after loading process
		/// </summary>
		private readonly string _TempId = string.Empty;

		#endregion
		#region Propety Variables
		
		/// <summary>
		/// location of cached data
		/// </summary>
		internal ProcessInstanceCache _ProcessInstanceCache;

		/// <summary>
		/// Holds information about tasks in progress
		/// </summary>
		private readonly AsyncTaskTracker<AsyncProcessInstanceState> _AsyncTaskTracker;

		#endregion
		#region Events

		/// <summary>
		/// Event raised when process instance is changed
		/// </summary>
		internal EventHandler<EventArgs> ProcessInstanceUpdated;

		/// <summary>
		/// Event raised when tasks added.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> TasksAdded;
		
		/// <summary>
		/// Event raised when tasks updated.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> TasksUpdated;

		/// <summary>
		/// Event raise when tasks deleted.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> TasksCompleted;
		
		/// <summary>
		/// Event raised when actions added.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> ActionsAdded;
		
		/// <summary>
		/// Event raised when actions updated.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> ActionsUpdated;

		/// <summary>
		/// Event raised when actions deleted.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> ActionsCompleted;

		/// <summary>
		/// Event raised when new details report is received.
		/// </summary>
		internal EventHandler<ReportDetailsArgs> NewDetailsReport;

		/// <summary>
		/// Event raised when data definition updated.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> DataDefinitionUpdated;

		/// <summary>
		/// Event raised when initial data received.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> InitialDataReceived;

		/// <summary>
		/// Event raised when data updated.
		/// </summary>
		internal EventHandler<ProcessInstanceEventArgs> DataUpdated;
		#endregion

		#region Internal Properties

		/// <summary>
		/// CachedDetailsReport.  Initial value that is reported automatically.
		/// </summary>
		internal string CachedDetailsReport
		{
			get { return _ProcessInstanceCache.CachedDetailsReport; }
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Process instance Id
		/// </summary>
		public string Id
		{
			get 
			{ 
				// An instance built from a bare id has no cache; Id then falls back to the id
				// given to that constructor so it can still be identified before the process is
				// loaded.
				if (_ProcessInstanceCache == null)
				{
					return _TempId;
				}
				return _ProcessInstanceCache.Id; 
			}
		}

		/// <summary>
		/// Process instance NumericId
		/// </summary>
		public long NumericId
		{
			get 
			{ 
				if (_ProcessInstanceCache == null)
				{
					// Without a cache there is no numeric id to report, so zero stands in; every
					// other property here reads the cache directly and needs one to be present.
					return 0;
				}
				return _ProcessInstanceCache.NumericId; 
			}
		}

		/// <summary>
		/// Process instance ProcessLaunchMode
		/// </summary>
		internal ProcessLaunchMode ProcessLaunchMode
		{
			get { return _ProcessInstanceCache.ProcessLaunchMode; }
		}

		/// <summary>
		/// Process instance DefinitionId
		/// </summary>
		public string DefinitionId
		{
			get { return _ProcessInstanceCache.DefinitionId; }
		}

		/// <summary>
		/// Process instance Version
		/// </summary>
		public string Version
		{
			get 
			{
				// test for null
				if (_ProcessInstanceCache.Version == null)
				{
					// A null cached version is reported as an empty string rather than null, so
					// callers formatting it need no null check.
					return String.Empty;
				}

				// restrict the number of fields that we report back in the string
				int fieldCount;
				if(_ProcessInstanceCache.Version.Revision > 0)
				{
					fieldCount = 4;
				}
				else if(_ProcessInstanceCache.Version.Build > 0)
				{
					fieldCount = 3;
				}
				else if(_ProcessInstanceCache.Version.Minor > 0)
				{
					fieldCount = 2;
				}
				else
				{
					fieldCount = 1;
				}

				// Version.ToString(count) throws when count exceeds the fields the Version was
				// built with; the checks above only pick 3 or 4 when Build or Revision is
				// positive, and those are -1 when undefined, so the count stays within range.
				return _ProcessInstanceCache.Version.ToString(fieldCount); 
			}
		}

		/// <summary>
		/// Process instance Name
		/// </summary>
		public string Name
		{
			get { return _ProcessInstanceCache.Name; }
		}

		/// <summary>
		/// Process instance Description
		/// </summary>
		public string Description
		{
			get { return _ProcessInstanceCache.Description; }
		}

		/// <summary>
		/// Process instance Status
		/// </summary>
		public ProcessStatus Status
		{
			get { return _ProcessInstanceCache.Status; }
		}

		/// <summary>
		/// Process instance StateName
		/// </summary>
		public string StateName
		{
			get { return _ProcessInstanceCache.StateName; }
			// Written to the shared cache, so every ProcessInstance on the same process sees the
			// new value.
			internal set { _ProcessInstanceCache.StateName = value; }
		}

		/// <summary>
		/// Launch name that was specified when process was launched
		/// </summary>
		public string LaunchName
		{
			get { return _ProcessInstanceCache.LaunchName; }
		}

		/// <summary>
		/// Holds distinct type of things that can launch a process. i.e. ServiceType or caller.
		/// This will give developers a better idea of how a process was launched: by a person, 
		/// a service, or perhaps directly from the web access.
		/// </summary>
		internal LaunchType LaunchType
		{
			get { return _ProcessInstanceCache.LaunchType; }
		}

		/// <summary>
		/// Display name of user who started process
		/// </summary>
		public string LaunchingUserDisplayName
		{
			get { return _ProcessInstanceCache.LaunchingUserDisplayName; }
		}

		/// <summary>
		/// StartTime of the process instance
		/// </summary>
		public DateTime StartTime
		{
			get { return _ProcessInstanceCache.StartTime; }
		}

		/// <summary>
		/// EndTime of the process instance
		/// </summary>
		public DateTime EndTime
		{
			get { return _ProcessInstanceCache.EndTime; }
		}

		/// <summary>
		/// Dynamic details of the process instance
		/// </summary>
		public string DynamicDetails
		{
			get { return _ProcessInstanceCache.DynamicDetails; }
			// Written to the shared cache, so the change is seen by all instances sharing it.
			internal set { _ProcessInstanceCache.DynamicDetails = value; }
		}

		/// <summary>
		/// Cancel reason if this process was cancelled.
		/// </summary>
		public string CancelReason
		{
			get { return _ProcessInstanceCache.CancelReason; }
		}

		/// <summary>
		/// Data of the process instance
		/// </summary>
		internal ProcessData InitialData
		{
			get { return _ProcessInstanceCache.InitialData; }
		}

		/// <summary>
		/// DataUpdates list
		/// </summary>
		internal System.Collections.ObjectModel.ReadOnlyCollection<ProcessData> DataUpdates
		{
			get
			{
				// A read-only view over the cache's list, not a copy, so it reflects later changes
				// made by the cache.
				return _ProcessInstanceCache.DataUpdates.AsReadOnly();
			}
		}

		/// <summary>
		/// ProcessDataDefinition of the process instance
		/// </summary>
		internal ProcessDataDefinition DataDefinition
		{
			get { return _ProcessInstanceCache.DataDefinition; }
		}

		/// <summary>
		/// The CurrentActionInProgress, can be null
		/// </summary>
		internal ProcessAction ActionInProgress
		{
			get { return _ProcessInstanceCache.ActionInProgress; }
		}

		/// <summary>
		/// List of ProcessAction objects
		/// </summary>
		internal System.Collections.ObjectModel.ReadOnlyCollection<ProcessAction> CachedActions
		{
			get
			{
				// A read-only wrapper over the live cached list; callers cannot change it but will
				// see the cache update it.
				return _ProcessInstanceCache.CachedActions.AsReadOnly();
			}
		}

		/// <summary>
		/// List of ProcessTask objects
		/// </summary>
		internal System.Collections.ObjectModel.ReadOnlyCollection<ProcessTask> CachedTasks
		{
			get
			{
				// Same as the actions view: read-only, not a snapshot.
				return _ProcessInstanceCache.CachedTasks.AsReadOnly();
			}
		}

		/// <summary>
		/// Received the notes related to this instance.  Call GetNotesAndAssociatedInteractions() to fetch the notes.
		/// </summary>
		internal System.Collections.ObjectModel.ReadOnlyCollection<ProcessNote> Notes
		{
			get
			{
				// Empty until notes have been fetched into the cache.
				return _ProcessInstanceCache.Notes.AsReadOnly();
			}
		}

		/// <summary>
		/// Received the associated interactions related to this instance.  Call GetNotesAndAssociatedInteractions() to fetch the associated interactions.
		/// </summary>
		internal System.Collections.ObjectModel.ReadOnlyCollection<AssociatedInteraction> AssociatedInteractions
		{
			get
			{
				// Empty until associated interactions have been fetched into the cache.
				return _ProcessInstanceCache.AssociatedInteractions.AsReadOnly();
			}
		}

		/// <summary>
		/// Error ID. Used when GetNotesAndAssociatedInteractions() errors.
		/// </summary>
		internal int ErrorId
		{
			get { return _ProcessInstanceCache.ErrorId; }
		}

		/// <summary>
		/// Error Message. Used when GetNotesAndAssociatedInteractions() errors.
		/// </summary>
		internal string ErrorMessage
		{
			get { return _ProcessInstanceCache.ErrorMessage; }
		}

		#endregion

		#region Constructors
		/// <summary>
		/// ProcessInstance constructor
		/// </summary>
		/// <param name="processManager"><see cref="ProcessManager"/> associated with this ProcessInstance.</param>
		/// <param name="processInstanceId">The <see cref="ProcessInstance"/> id to create cache for.</param>
		public ProcessInstance(ProcessManager processManager, String processInstanceId)
		{
			Guard.ArgumentNotNull(processManager, "processManager");
			Guard.ArgumentNotNull(processInstanceId, "processInstanceId");

			// make sure that the cache exist for this instance
			_ProcessInstanceCache = processManager.GetProcessInstanceCache(processInstanceId);

			// deferred tasks
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncProcessInstanceState>(_ProcessInstanceCache.ProcessManager.Session);
		}

		/// <summary>
		/// ProcessInstance constructor
		/// </summary>
		/// <param name="processInstanceId">Process instance id.</param>
		internal ProcessInstance(string processInstanceId)
		{
			// This constructor leaves the cache and the task tracker unset, so only Id and
			// NumericId are usable on such an instance; every watch, association, note and retry
			// call reads the cache first.
			Guard.ArgumentNotNull(processInstanceId, "processInstanceId");
			_TempId = processInstanceId;
		}

		/// <summary>
		/// ProcessInstance constructor
		/// </summary>
		/// <param name="cache"><see cref="ProcessInstanceCache"/> associated with this ProcessInstance.</param>
		internal ProcessInstance(ProcessInstanceCache cache)
		{
			// The cache is taken as given; it must not be null, since the next line and every
			// property read through it.
			_ProcessInstanceCache = cache;
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncProcessInstanceState>(_ProcessInstanceCache.ProcessManager.Session);
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Tasks Running on this object.
		/// </summary>
		internal AsyncTaskTracker<AsyncProcessInstanceState> AsyncTaskTracker
		{
			get { return _AsyncTaskTracker; }
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Is the object currently watching for changes to the process instance object
		/// </summary>
		/// <returns>true if the object is watching for changes</returns>
		internal bool IsWatching()
		{
			try
			{
				// Asked of the cache with this object, since watch state is kept per
				// ProcessInstance there.
				return _ProcessInstanceCache.IsWatching(this);
			}
			catch (Exception ex)
			{
				TraceTopics.ProcessAutomation.exception(ex);
				// Rethrown after logging so the caller still sees the original exception and
				// stack.
				throw;
			}
		}

		#region Synchronous

		#region StartWatching

		/// <summary>
		/// Starts the monitoring of the ProcessInstance.
		/// This method will allow real time updates to be sent for the associated ProcessInstance, as well as allow actions
		/// to be performed on the process.
		/// </summary>
		private void StartWatchingImpl(ProcessInstanceWatchSettings watchSettings)
		{
			// Request the watch
			_ProcessInstanceCache.StartWatchingImpl(this, watchSettings);
		}

		/// <summary>
		/// Starts the monitoring of the ProcessInstance.
		/// This method will allow real time updates to be sent for the associated ProcessInstance, as well as allow actions
		/// to be performed on the process.
		/// </summary>
		internal void StartWatching(ProcessInstanceWatchSettings watchSettings)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. watchSettings{}], InstanceId={}"
					, watchSettings, _InstanceId);

				try
				{
					// None would ask for no updates at all, so it is refused; to end updates
					// callers use StopWatching instead.
					if (watchSettings == ProcessInstanceWatchSettings.None) 
					{
						throw new ArgumentException("watchSettings");
					}

					// The cache keeps the watch on behalf of this object, so watching is tracked
					// per ProcessInstance even when the cache is shared.
					StartWatchingImpl(watchSettings);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}
		#endregion

		#region StartWatchingAsync

		/// <summary>
		/// Start watching for changes
		/// </summary>
		/// <remarks>Asynchronous version of the StartWatching method. 
		/// When the async method is complete, it fires an event that will include the results of the async operation</remarks>
		/// <param name="watchSettings">watch settings.</param>
		/// <param name="completedCallback">Completed event handler to be invoked when method has finished executing.</param>
		/// <param name="userState">userState</param>
		internal void StartWatchingAsync(ProcessInstanceWatchSettings watchSettings, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is made before the trace scopes open so the same id tags the invoking
			// call, the background work and the completion.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. watchSettings{}], InstanceId={}"
					, watchSettings, _InstanceId);

				try
				{
					// Checked on the calling thread; an invalid setting throws here and no task is
					// queued, so the completion callback is not raised for it.
					if (watchSettings == ProcessInstanceWatchSettings.None) 
					{
						throw new ArgumentException("watchSettings");
					}

					var asyncState = new AsyncProcessInstanceState(watchSettings, taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// StartWatchingAsync perform task
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void StartWatchingAsyncPerformTask(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("InstanceId={}"
					, _InstanceId);

				try
				{
					// actually start watching
					StartWatchingImpl(asyncState._WatchSettings);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					// Rethrown after logging so the tracker can record the failure for the
					// completion callback instead of it being swallowed here.
					throw;
				}
			}
		}

		/// <summary>
		/// StartWatchingAsync completed
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void StartWatchingAsyncCompleted(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// package up the event
				var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				// Raised through the helper so a throwing or missing callback is handled there and
				// does not escape from the completion path.
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		#endregion

		#region ChangeWatching

		/// <summary>
		/// Changes the monitoring of the ProcessInstance.
		/// </summary>
		private void ChangeWatchingImpl(ProcessInstanceWatchSettings watchSettings)
		{
			// The cache applies the change for this object's own watch; other ProcessInstance
			// objects on the same cache keep their settings.
			_ProcessInstanceCache.ChangeWatchingImpl(this, watchSettings);
		}

		/// <summary>
		/// Changes the monitoring of the ProcessInstance.
		/// </summary>
		/// <param name="watchSettings">watch settings</param>
		internal void ChangeWatching(ProcessInstanceWatchSettings watchSettings)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. watchSettings{}], InstanceId={}"
					, watchSettings, _InstanceId);

				try
				{
					// None is refused for the same reason as when starting; a change must still
					// ask for some updates.
					if (watchSettings == ProcessInstanceWatchSettings.None) 
					{
						throw new ArgumentException("watchSettings");
					}
					ChangeWatchingImpl(watchSettings);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}
		#endregion

		#region ChangeWatchingAsync

		/// <summary>
		/// Changes the monitoring of the ProcessInstance.
		/// </summary>
		/// <remarks>Asynchronous version of the ChangeWatching method. 
		/// Once completed it fires an event that will include the results of the async operation</remarks>
		/// <param name="watchSettings">watch settings.</param>
		/// <param name="completedCallback">Event which will include the result of the async operation</param>
		/// <param name="userState">userState</param>
		internal void ChangeWatchingAsync(ProcessInstanceWatchSettings watchSettings, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. watchSettings{}], InstanceId={}"
					, watchSettings, _InstanceId);

				try
				{
					if (watchSettings == ProcessInstanceWatchSettings.None) 
					{
						throw new ArgumentException("watchSettings");
					}

					var asyncState = new AsyncProcessInstanceState(watchSettings, taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, ChangeWatchingAsyncPerformTask, ChangeWatchingAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// ChangeWatchingAsync perform task
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void ChangeWatchingAsyncPerformTask(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("InstanceId={}"
					, _InstanceId);

				try
				{
					ChangeWatchingImpl(asyncState._WatchSettings);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// ChangeWatchingAsync completed
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void ChangeWatchingAsyncCompleted(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// package up the event
				var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		#endregion

		#region StopWatching

		/// <summary>
		/// This method MUST be called to when done facilitating any requests.
		/// This method will stop all realtime updates to the process owner, 
		/// allow the Process to become unmonitored, and make any actions for the
		/// process unsuable.
		/// </summary>
		private void StopWatchingImpl()
		{
			// Only this object's watch is dropped; the cache decides whether the process stays
			// watched for others sharing it.
			_ProcessInstanceCache.StopWatchingImpl(this);
		}

		/// <summary>
		/// This method MUST be called to when done facilitating any requests.
		/// This method will stop all realtime updates to the process owner, 
		/// allow the Process to become unmonitored, and make any actions for the
		/// process unsuable.
		/// </summary>
		internal void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. InstanceId={}"
					, _InstanceId);

				try
				{
					StopWatchingImpl();
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}
		#endregion

		#region StopWatchingAsync

		/// <summary>
		/// This method should be called to when done facilitating any requests.
		/// This method will stop all realtime updates to the process owner, 
		/// allow the Process to become unmonitored, and make any actions for the
		/// process unsuable.
		/// </summary>
		/// <param name="completedCallback">
		/// completed event handler to be invoked when method has finished executing
		/// </param>
		/// <param name="userState">
		/// userState
		/// </param>
		internal void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. InstanceId={}"
					, _InstanceId);

				try
				{
					// Stopping needs no extra data, so the constructor that holds only the task
					// id, callback and user state is used.
					var asyncState = new AsyncProcessInstanceState(taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// StopWatchingAsync perform task
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void StopWatchingAsyncPerformTask(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("InstanceId={}"
					, _InstanceId);

				try
				{
					StopWatchingImpl();
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// StopWatchingAsync completed
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void StopWatchingAsyncCompleted(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// package up the event
				var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		#endregion

		#endregion

		#endregion	// #region Public Methods
		#region Internal methods to support events
		/// <summary>
		/// Raise TasksAdded event
		/// </summary>
		/// <param name="added">List of ProcessTask objects</param>
		internal void RaiseTasksAdded(List<ProcessTask> added)
		{
			TraceTopics.ProcessAutomation.status("Raising Tasks Added event. Count={}", added.Count);

			// Empty lists are logged but not raised, so handlers never receive an event with
			// nothing in it.
			if (added.Count > 0)
			{
				EventHelper.SafeRaise(TasksAdded, this, new ProcessInstanceEventArgs(added)
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Raise TasksUpdated event
		/// </summary>
		/// <param name="changed">List of ProcessTask objects</param>
		internal void RaiseTasksChanged(List<ProcessTask> changed)
		{
			TraceTopics.ProcessAutomation.status("Raising Tasks Changed event. Count={}", changed.Count);

			// Same rule as for added tasks: no event for an empty change list.
			if (changed.Count > 0)
			{
				EventHelper.SafeRaise(TasksUpdated, this, new ProcessInstanceEventArgs(changed)
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Raise TasksCompleted event
		/// </summary>
		/// <param name="deleted">List of deleted tasks</param>
		internal void RaiseTasksDeleted(List<ProcessTask> deleted)
		{
			TraceTopics.ProcessAutomation.status("Raising Tasks Deleted event. Count={}", deleted.Count);
			
			// Deletions are raised as the TasksCompleted event; an empty list raises nothing.
			if (deleted.Count > 0)
			{
				EventHelper.SafeRaise(TasksCompleted, this, new ProcessInstanceEventArgs(deleted)
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Raise NewDetailsReport event
		/// </summary>
		/// <param name="detailsReport">Detail report xml</param>
		internal void RaiseNewDetailsReport(String detailsReport)
		{
			TraceTopics.ProcessAutomation.status("Raising New Details Report event. report={}", detailsReport);

			// A null or empty report raises no event, so handlers can read the report without
			// checking it.
			if (!String.IsNullOrEmpty(detailsReport))
			{
				EventHelper.SafeRaise(NewDetailsReport, this, new ReportDetailsArgs(detailsReport)
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Raise ActionsAdded event
		/// </summary>
		/// <param name="added">List of ProcessAction objects</param>
		internal void RaiseActionsAdded(List<ProcessAction> added)
		{
			TraceTopics.ProcessAutomation.status("Raising Actions Added event. Count={}", added.Count);

			// No event for an empty list of added actions.
			if (added.Count > 0)
			{
				EventHelper.SafeRaise(ActionsAdded, this, new ProcessInstanceEventArgs(added)
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Raise ActionsUpdated event
		/// </summary>
		/// <param name="changed">List of ProcessAction objects</param>
		internal void RaiseActionsChanged(List<ProcessAction> changed)
		{
			TraceTopics.ProcessAutomation.status("Raising Actions Changed event. Count={}", changed.Count);

			// No event for an empty list of changed actions.
			if (changed.Count > 0)
			{
				EventHelper.SafeRaise(ActionsUpdated, this, new ProcessInstanceEventArgs(changed)
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Raise ActionsCompleted event
		/// </summary>
		/// <param name="deleted">List of deleted actions</param>
		internal void RaiseActionsDeleted(List<ProcessAction> deleted)
		{
			TraceTopics.ProcessAutomation.status("Raising Actions Deleted event. Count={}", deleted.Count);

			// Deletions are raised as the ActionsCompleted event; an empty list raises nothing.
			if (deleted.Count > 0)
			{
				EventHelper.SafeRaise(ActionsCompleted, this, new ProcessInstanceEventArgs(deleted)
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Raise DataDefinitionUpdated event
		/// </summary>
		/// <param name="dataDefinition">Updated data definition</param>
		internal void RaiseDataDefinitionUpdated(ProcessDataDefinition dataDefinition)
		{
			// Raised without any check on the value, unlike the list events above.
			EventHelper.SafeRaise(DataDefinitionUpdated, this, new ProcessInstanceEventArgs(dataDefinition)
				, TraceTopics.ProcessAutomation, _InstanceId);
		}

		/// <summary>
		/// Raise InitialDataReceived event
		/// </summary>
		/// <param name="data">Data when process instance was watched</param>
		internal void RaiseInitialDataReceived(ProcessData data)
		{
			EventHelper.SafeRaise(InitialDataReceived, this, new ProcessInstanceEventArgs(data)
				, TraceTopics.ProcessAutomation, _InstanceId);
		}

		/// <summary>
		/// Raise DataUpdated event
		/// </summary>
		/// <param name="dataUpdates">Updated data</param>
		internal void RaiseDataUpdated(List<ProcessData> dataUpdates)
		{
			// Raised even for an empty or null list; only the task and action events filter empty
			// input.
			EventHelper.SafeRaise(DataUpdated, this, new ProcessInstanceEventArgs(dataUpdates)
				, TraceTopics.ProcessAutomation, _InstanceId);
		}

		/// <summary>
		/// Raise ProcessInstanceUpdated event
		/// </summary>
		internal void RaiseProcessInstanceUpdated()
		{
			// Carries no data; handlers read the changed values from this object's properties,
			// which go to the shared cache.
			EventHelper.SafeRaise(ProcessInstanceUpdated, this, new EventArgs()
				, TraceTopics.ProcessAutomation, _InstanceId);
		}

		/// <summary>
		/// Used by both AssociateInteractionRequest and DisassociateInteractionRequest
		/// </summary>
		/// <param name="msg">message</param>
		/// <param name="interactionId">Interaction ID to be associated with the process instance</param>
		/// <param name="callIdKey">CallIdKey to store for this association</param>
		/// <param name="associate">if true, then associate. Else disassociate</param>
		private void PrepareAssociateInteractionRequest(Message msg, InteractionId interactionId, string callIdKey, Boolean associate)
		{
			// prepare and send the request
			msg.Payload.Writer
				.Write(_ProcessInstanceCache.Id)
				.Write(_ProcessInstanceCache.DefinitionId)
				.Write(_ProcessInstanceCache.Name)
				.Write(_ProcessInstanceCache.Description)
				.Write(_ProcessInstanceCache.LaunchName)
				.Write(interactionId.WireId.ToString())
				.Write(associate)
				.Write(String.IsNullOrEmpty(callIdKey) ? String.Empty : callIdKey);
		}

		/// <summary>
		/// Used by both AssociateInteraction request.
		/// </summary>
		/// <param name="interactionId">Interaction ID to associate with the process instance</param>
		/// <param name="callIdKey">key to link specified call id to the process instance. Can be null</param>
		private void AssociateInteractionImpl(InteractionId interactionId, string callIdKey)
		{
			// The session is checked before the message is built, so a dead session fails here
			// before anything is written.
			_ProcessInstanceCache.ProcessManager.Session.CheckSession();
			// Associate and disassociate send the same message type; the boolean written in the
			// payload tells the server which one is meant.
			Message msg = _ProcessInstanceCache.ProcessManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AssociateInteractionWithWorkflow);
			PrepareAssociateInteractionRequest(msg, interactionId, callIdKey, true);
			_ProcessInstanceCache.ProcessManager.Session.SendMessageAndThrowIfError(msg);
		}
		#endregion

		#region Internal methods
		#region AssociateInteraction
		/// <summary>
		/// Associates an interaction with the process instance
		/// </summary>
		/// <param name="interactionId">Interaction ID to associate with the process instance</param>
		internal void AssociateInteraction(InteractionId interactionId)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. interactionId={}, InstanceId={}"
					, interactionId, _InstanceId);

				try
				{
					// A null id is rejected before any message is built; the request writes its
					// wire id and cannot be sent without it.
					if (interactionId == null)
					{
						throw new ArgumentException("interactionId");
					}

					// This overload has no call id key and sends an empty one, the same as passing
					// null or empty to the overload that takes a key.
					AssociateInteractionImpl(interactionId, String.Empty);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Associates an interaction with the process instance
		/// </summary>
		/// <remarks>Asynchronous version of the AssociateInteraction method. 
		/// Once completed it fires a event that will include the results of the async operation</remarks>
		/// <param name="interactionId">Interaction ID to associate with the process instance</param>
		/// <param name="completedCallback">Completed event handler to be invoked when method has finished executing</param>
		/// <param name="userState">userState</param>
		internal void AssociateInteractionAsync(InteractionId interactionId, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. interactionId={}, InstanceId={}"
					, interactionId, _InstanceId);

				try
				{
					if (interactionId == null)
					{
						// Validation runs on the calling thread, so a null id throws to the caller
						// and no task is queued or callback raised.
						throw new ArgumentException("interactionId");
					}

					// An empty key is stored so the shared background task can handle both
					// overloads without a null check.
					var asyncState = new AsyncProcessInstanceState(interactionId, string.Empty, taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, AssociateInteractionAsyncPerformTask, AssociateInteractionAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Associates an interaction with the process instance and with a given call Id key
		/// </summary>
		/// <param name="interactionId">Interaction ID to associate with the process instance</param>
		/// <param name="callIdKey">key to link specified call id to the process instance</param>
		internal void AssociateInteraction(InteractionId interactionId, string callIdKey)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. interactionId={}, InstanceId={}"
					, interactionId, _InstanceId);

				try
				{
					if (interactionId == null)
					{
						throw new ArgumentException("interactionId");
					}

					// Null and empty keys are folded to empty here as well as when the payload is
					// written, so both paths send the same value.
					AssociateInteractionImpl(interactionId, String.IsNullOrEmpty(callIdKey) ? String.Empty : callIdKey);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Associates an interaction with the process instance
		/// </summary>
		/// <remarks>Asynchronous version of the AssociateInteraction method. 
		/// Once completed it fires an event that will include the results of the async operation</remarks>
		/// <param name="interactionId">Interaction ID to associate with the process instance</param>
		/// <param name="callIdKey">key to link specified call id to the process instance</param>
		/// <param name="completedCallback">Completed event handler to be invoked when method has finished executing</param>
		/// <param name="userState">userState</param>
		internal void AssociateInteractionAsync(InteractionId interactionId, string callIdKey, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. interactionId={}, InstanceId={}"
					, interactionId, _InstanceId);

				try
				{
					if (interactionId == null)
					{
						throw new ArgumentException("interactionId");
					}

					// The key is normalized before it is stored in the async state, so the
					// background task sees the same value the synchronous call would send.
					var asyncState = new AsyncProcessInstanceState(interactionId, String.IsNullOrEmpty(callIdKey) ? String.Empty : callIdKey, taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, AssociateInteractionAsyncPerformTask, AssociateInteractionAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// AssociateInteractionAsync perform task
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void AssociateInteractionAsyncPerformTask(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("InstanceId={}"
					, _InstanceId);

				try
				{
					// actually send the associate message
					AssociateInteractionImpl(asyncState._InteractionId, asyncState._CallIdKey);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// AssociateInteractionAsync completed
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void AssociateInteractionAsyncCompleted(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// package up the event
				var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		#endregion

		#region DisassociateInteraction
		/// <summary>
		/// Used by DisassociateInteraction.
		/// </summary>
		/// <param name="associatedInteraction">interaction to disassociate from the given process instance</param>
		private void DisassociateInteractionImpl(AssociatedInteraction associatedInteraction)
		{
			_ProcessInstanceCache.ProcessManager.Session.CheckSession();
			Message msg = _ProcessInstanceCache.ProcessManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AssociateInteractionWithWorkflow);
			// The call id key comes from the association being removed, so the disassociate
			// request names the same key that was used when it was linked.
			PrepareAssociateInteractionRequest(msg, associatedInteraction.InteractionId, associatedInteraction._CallIdKey, false);
			_ProcessInstanceCache.ProcessManager.Session.SendMessageAndThrowIfError(msg);
		}

		/// <summary>
		/// Dissociates an interaction with the process instance
		/// </summary>
		/// <param name="associatedInteraction">interaction to disassociate from the given process instance</param>
		internal void DisassociateInteraction(AssociatedInteraction associatedInteraction)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. associatedInteraction={}, InstanceId={}"
					, associatedInteraction != null ? associatedInteraction.ToString() : "null", _InstanceId);

				try
				{
					// Both the wrapper and its interaction id are checked, since the request
					// writes the interaction's wire id and would fail deep in payload building
					// otherwise.
					if (associatedInteraction == null || associatedInteraction.InteractionId == null)
					{
						throw new ArgumentException("associatedInteraction");
					}

					DisassociateInteractionImpl(associatedInteraction);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}


		/// <summary>
		/// Dissociate an interaction with the process instance
		/// </summary>
		/// <remarks>Asynchronous version of the DisassociateInteraction method. 
		/// Once completed it fires a event that will include the results of the async operation</remarks>
		/// <param name="associatedInteraction">interaction to disassociate from the given process instance</param>
		/// <param name="completedCallback">Completed event handler to be invoked when method has finished executing</param>
		/// <param name="userState">userState</param>
		internal void DisassociateInteractionAsync(AssociatedInteraction associatedInteraction, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. associatedInteraction={}, InstanceId={}"
					, associatedInteraction != null ? associatedInteraction.ToString() : "null", _InstanceId);

				try
				{
					if (associatedInteraction == null || associatedInteraction.InteractionId == null)
					{
						throw new ArgumentException("associatedInteraction");
					}

					var asyncState = new AsyncProcessInstanceState(associatedInteraction, taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, DisassociateInteractionAsyncPerformTask, DisassociateInteractionAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// DisassociateInteractionAsync
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void DisassociateInteractionAsyncPerformTask(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("InstanceId={}"
					, _InstanceId);

				try
				{
					// actually send the disassociate message
					DisassociateInteractionImpl(asyncState._AssociatedInteraction);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// DisassociateInteractionAsync completed
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void DisassociateInteractionAsyncCompleted(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// package up the event
				var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}
		#endregion
		#region GetNotesAndAssociatedInteractions
		/// <summary>
		/// Used by GetNotesAndAssociatedInteractions
		/// </summary>
		private void GetNotesAndAssociatedInteractionsImpl()
		{
			// The cache sends the request and keeps the results; they are read afterwards through
			// Notes, AssociatedInteractions, ErrorId and ErrorMessage.
			_ProcessInstanceCache.GetNotesAndAssociatedInteractions();
		}

		/// <summary>
		/// Requests to receive the notes and associated interactions related to the process instance.
		/// </summary>
		internal void GetNotesAndAssociatedInteractions()
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. InstanceId={}"
					, _InstanceId);

				try
				{
					GetNotesAndAssociatedInteractionsImpl();
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Requests to receive the notes and associated interactions related to the process instance.
		/// </summary>
		/// <param name="completedCallback">Completed event handler to be invoked when method has finished executing</param>
		/// <param name="userState">user state</param>
		/// <remarks>Asynchronous version of the GetNotesAndAssociatedInteractions method. 
		/// Once completed it fires an event that will include the results of the async operation</remarks>
		internal void GetNotesAndAssociatedInteractionsAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. InstanceId={}"
					, _InstanceId);

				try
				{
					var asyncState = new AsyncProcessInstanceState(taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, GetNotesAndAssociatedInteractionsAsyncPerformTask, GetNotesAndAssociatedInteractionsAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// GetNotesAndAssociatedInteractionsAsync
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void GetNotesAndAssociatedInteractionsAsyncPerformTask(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("InstanceId={}"
					, _InstanceId);

				try
				{
					// actually send the request
					GetNotesAndAssociatedInteractionsImpl();
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// GetNotesAndAssociatedInteractionsAsync completed
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void GetNotesAndAssociatedInteractionsAsyncCompleted(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// package up the event
				var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		#endregion

		#region Associate Notes
		/// <summary>
		/// Used by AssociateNotes
		/// </summary>
		/// <param name="notes">notes for the process instance</param>
		private void AssociateNotesImpl(string notes)
		{
			_ProcessInstanceCache.ProcessManager.Session.CheckSession();
			Message msg = _ProcessInstanceCache.ProcessManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AssociateNotesWithWorkflow);

			// prepare and send the request
			msg.Payload.Writer
				.Write(_ProcessInstanceCache.Id)
				.Write(_ProcessInstanceCache.DefinitionId)
				.Write(_ProcessInstanceCache.Name)
				.Write(_ProcessInstanceCache.Description)
				.Write(_ProcessInstanceCache.LaunchName)
				.Write(notes);

			_ProcessInstanceCache.ProcessManager.Session.SendMessageAndThrowIfError(msg);
		}

		/// <summary>
		/// Associates notes with the process instance.
		/// </summary>
		/// <param name="notes">notes for the process instance</param>
		internal void AssociateNotes(string notes)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. Notes={}, InstanceId={}"
					, notes, _InstanceId);

				try
				{
					// Null and empty notes are both refused; an empty note would be sent to the
					// server as a real note otherwise.
					if (String.IsNullOrEmpty(notes))
					{
						throw new ArgumentException("notes");
					}

					AssociateNotesImpl(notes);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Associates notes with the process instance.
		/// </summary>
		/// <remarks>Asynchronous version of the AssociateNotes method. 
		/// Once completed it fires an event that will include the results of the async operation</remarks>
		/// <param name="notes">notes for the process instance</param>
		/// <param name="completedCallback">Completed event handler to be invoked when method has finished executing</param>
		/// <param name="userState">userState</param>
		internal void AssociateNotesAsync(string notes, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. notes={}, InstanceId={}"
					, notes, _InstanceId);

				try
				{
					// The async path refuses the same null or empty notes as the synchronous one,
					// and throws on the calling thread before a task is queued.
					Guard.ArgumentNotNullOrEmptyString(notes, "notes");
					var asyncState = new AsyncProcessInstanceState(notes, taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, AssociateNotesAsyncPerformTask, AssociateNotesAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// AssociateNotesAsync
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void AssociateNotesAsyncPerformTask(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("InstanceId={}"
					, _InstanceId);

				try
				{
					// actually send the message
					AssociateNotesImpl(asyncState._Notes);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// AssociateNotesAsync completed
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void AssociateNotesAsyncCompleted(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// package up the event
				var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}
		#endregion

		#region RetryFailedActions
		/// <summary>
		/// Used by RetryFailedActions.
		/// </summary>
		/// <param name="failedActions">failed actions</param>
		private void RetryFailedActionsImpl(ICollection<ProcessAction> failedActions)
		{
			// Unlike the other requests, this one does not check the session before building the
			// message.
			Message msg = _ProcessInstanceCache.ProcessManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RetryFailedWorkflows);

			// prepare and send the request
			msg.Payload.Writer.Write(failedActions.Count);
			foreach (var failedAction in failedActions)
			{
				// Each entry repeats the payload kind and this instance's id ahead of the action
				// id, so the server can resolve every action on its own.
				msg.Payload.Writer
					.Write((int)PayloadProcessType.ProcessInstance)
					.Write(Id)
					.Write(failedAction.Id);
			}

			_ProcessInstanceCache.ProcessManager.Session.SendMessageAndThrowIfError(msg);
		}


		/// <summary>
		/// Retry Failed Actions for the Process Instance
		/// </summary>
		/// <param name="failedActions">failed action for process instance</param>
		internal void RetryFailedActions(ICollection<ProcessAction> failedActions)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. failed actions count={}, InstanceId={}"
					, failedActions != null ? failedActions.Count : 0, _InstanceId);

				try
				{
					Guard.ArgumentNotNull(failedActions, "failedActions");
					// An empty collection is refused, so the request never carries a count of
					// zero.
					if (failedActions.Count == 0)
					{
						throw new ArgumentException("failedActions");
					}

					foreach (var failedAction in failedActions)
					{
						// Every element is checked before anything is sent, since one null would
						// make the message half written when the loop reaches it.
						if (failedAction == null)
						{
							throw new ArgumentException("failedActions");
						}
					}

					RetryFailedActionsImpl(failedActions);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Retry Failed Actions for the Process Instance
		/// </summary>
		/// <remarks>Asynchronous version of the RetryFailedActions method. 
		/// Once completed it fires a event that will include the results of the async operation</remarks>
		/// <param name="failedActions">failed action for process instance</param>
		/// <param name="completedCallback">Completed event handler to be invoked when method has finished executing</param>
		/// <param name="userState">userState</param>
		internal void RetryFailedActionsAsync(ICollection<ProcessAction> failedActions, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("Invoked. failed actions count={}, InstanceId={}"
					, failedActions != null ? failedActions.Count : 0, _InstanceId);

				try
				{
					Guard.ArgumentNotNull(failedActions, "failedActions");
					// The same checks as the synchronous call, made before queuing so bad input
					// throws to the caller rather than reaching the completion callback.
					if (failedActions.Count == 0)
					{
						throw new ArgumentException("failedActions");
					}

					foreach (var failedAction in failedActions)
					{
						if (failedAction == null)
						{
							throw new ArgumentException("failedActions");
						}
					}

					// The caller's collection is stored as is, not copied; changing it before the
					// background task runs changes what is sent and can break the count written
					// first.
					var asyncState = new AsyncProcessInstanceState(failedActions, taskId, completedCallback, userState);

					// perform the request
					_AsyncTaskTracker.PerformTask(asyncState, RetryFailedActionsAsyncPerformTask, RetryFailedActionsAsyncCompleted);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// RetryFailedActionsAsync
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void RetryFailedActionsAsyncPerformTask(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.ProcessAutomation.scope())
			{
				TraceTopics.ProcessAutomation.status("InstanceId={}"
					, _InstanceId);

				try
				{
					// actually send the message
					RetryFailedActionsImpl(asyncState._FailedActions);
				}
				catch (Exception exception)
				{
					TraceTopics.ProcessAutomation.exception(exception, "InstanceId={}"
						, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// RetryFailedActionsAsync completed
		/// </summary>
		/// <param name="asyncState">async state</param>
		private void RetryFailedActionsAsyncCompleted(AsyncProcessInstanceState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_ProcessInstanceCache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// package up the event
				var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs
					, TraceTopics.ProcessAutomation, _InstanceId);
			}
		}

		#endregion
		#endregion	// Internal methods

		#region	Internal Class used by AsynStyle method
		/// <summary>
		/// State holders for async requests
		/// </summary>
		internal class AsyncProcessInstanceState : AsyncTaskState
		{
			/// <summary>
			/// Completed event handler
			/// </summary>
			public AsyncCompletedEventHandler _CompletedCallback;

			/// <summary>
			/// Requests to start watching the service instance with the given settings
			/// </summary>
			public ProcessInstanceWatchSettings _WatchSettings;

			/// <summary>
			/// Interaction ID to associate with the process instance
			/// </summary>
			public InteractionId _InteractionId;

			/// <summary>
			/// Interaction to disassociate from the given process instance
			/// </summary>
			public AssociatedInteraction _AssociatedInteraction;

			/// <summary>
			/// Failed Actions to Retry
			/// </summary>
			public ICollection<ProcessAction> _FailedActions;

			/// <summary>
			/// holder for notes
			/// </summary>
			public string _Notes = string.Empty;

			/// <summary>
			/// holder to link specified call id to the process instance
			/// </summary>
			public string _CallIdKey = string.Empty;

			/// <summary>
			/// Constructor that creates an info holder that holds information about the operation that is in progress
			/// </summary>
			/// <param name="watchSettings">watch settings</param>
			/// <param name="taskId">operation id</param>
			/// <param name="completedCallback">event that will be raised when the async operation completes</param>
			/// <param name="userState">The optional aggregate object that is passed to RunWorkerAsync. </param>
			public AsyncProcessInstanceState(ProcessInstanceWatchSettings watchSettings, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				_WatchSettings = watchSettings;
				// Each constructor fills only the field its operation uses; the others keep their
				// defaults, and the strings stay empty rather than null.
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			///  Constructor that creates an info holder that holds information about the operation that is in progress
			/// </summary>
			/// <param name="notes">notes for this process instance</param>
			/// <param name="taskId">operation id</param>
			/// <param name="completedCallback">event that will be raised when the async operation completes</param>
			/// <param name="userState">The optional aggregate object that is passed to RunWorkerAsync. </param>
			public AsyncProcessInstanceState(string notes, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				_Notes = notes;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor that creates an info holder that holds information about the operation that is in progress
			/// </summary>
			/// <param name="failedActions">failed actions to retry</param>
			/// <param name="taskId">operation id</param>
			/// <param name="completedCallback">event that will be raised when the async operation completes</param>
			/// <param name="userState">The optional aggregate object that is passed to RunWorkerAsync. </param>
			public AsyncProcessInstanceState(ICollection<ProcessAction> failedActions, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				// The collection is kept by reference, so it must not be changed until the task
				// has sent it.
				_FailedActions = failedActions;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor that creates an info holder that holds information about the operation that is in progress.
			/// Doesn't require any additional data.
			/// </summary>
			/// <param name="taskId">operation id</param>
			/// <param name="completedCallback">event that will be raised when the async operation completes</param>
			/// <param name="userState">The optional aggregate object that is passed to RunWorkerAsync. </param>
			public AsyncProcessInstanceState(long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				// Used by operations that need nothing besides the callback and user state, such
				// as stop watching and fetching notes.
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor that creates an info holder that holds information about the operation that is in progress.
			/// Includes callidkey.
			/// </summary>
			/// <param name="interactionId">Interaction ID to associate with the process instance</param>
			/// <param name="callIdKey">key to link specified call id to the process instance. Can be null</param>
			/// <param name="taskId">operation id</param>
			/// <param name="completedCallback">event that will be raised when the async operation completes</param>
			/// <param name="userState">The optional aggregate object that is passed to RunWorkerAsync. </param>
			public AsyncProcessInstanceState(InteractionId interactionId, string callIdKey, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				_InteractionId = interactionId;
				// Stored as given; both callers pass an already normalized key, so it is never
				// null when they use it.
				_CallIdKey = callIdKey;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor that creates an info holder that holds information about the operation that is in progress.
			/// </summary>
			/// <param name="associatedInteraction">interaction to disassociate from the given process instance</param>
			/// <param name="taskId">operation id</param>
			/// <param name="completedCallback">event that will be raised when the async operation completes</param>
			/// <param name="userState">The optional aggregate object that is passed to RunWorkerAsync. </param>
			public AsyncProcessInstanceState(AssociatedInteraction associatedInteraction, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				_AssociatedInteraction = associatedInteraction;
				_CompletedCallback = completedCallback;
			}
		}
		#endregion

        #region Public Overridden Methods

        /// <summary>
        /// Returns string representation of this object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            // Every field here goes through the cache, including Version with its shortened form.
            return String.Format(
                "ProcessInstance Id={0}, NumId={1}, LaunchMode={2}, DefId={3}, version={4}, Name={5}, Description={6}, {7}, LaunchName={8}, LaunchType={9}, StartTime={10}, EndTime={11}, DynamicDetails={12}, CancelReason={13}",
                Id, NumericId, ProcessLaunchMode,
                DefinitionId, Version, Name, Description,
                Status, LaunchName, LaunchType, StartTime, EndTime, DynamicDetails, CancelReason);
        }
        #endregion

		#region Private ReportDetailsArgs class
		/// <summary>
		/// Contains Report Details event args.
		/// </summary>
		internal class ReportDetailsArgs : EventArgs
		{
			private readonly string _Report;

			/// <summary>
			/// Creates a ReportDetailsArgs with the specified report
			/// </summary>
			/// <param name="report">Report xml</param>
			public ReportDetailsArgs(string report)
			{
				// Kept as given; the raiser only builds these for a non-empty report.
				_Report = report;
			}

			/// <summary>
			/// Gets the details report message
			/// </summary>
			public string Message
			{
				get { return _Report; }
			}
		}

        #endregion
	}
}
