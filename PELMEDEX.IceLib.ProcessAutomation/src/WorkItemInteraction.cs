using System;
using System.ComponentModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using Trace = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Provides methods and properties to manipulate and view the properties of a work item object.
	/// </summary>
	/// <event cref="E:PELMEDEX.IceLib.ProcessAutomation.WorkItemInteraction.AttributesChanged">
	/// Occurs when the attributes of this work item object change.
	/// </event>
	/// <event cref="E:PELMEDEX.IceLib.ProcessAutomation.WorkItemInteraction.ConnectionStateChanged">
	/// Occurs when the connection state of this work item object has changed since the last actual receipt of new interaction attributes.
	/// </event>
	/// <seealso cref="T:PELMEDEX.IceLib.ProcessAutomation.ProcessInteraction" />
	/// <seealso cref="T:PELMEDEX.IceLib.ProcessAutomation.WorkItemId" />
	/// <seealso cref="T:PELMEDEX.IceLib.ProcessAutomation.ProcessManager" />
	public class WorkItemInteraction : Interaction
	{
		#region fields

		///////////////////////////////////////////////////////////////////////////////
		//
		// FIELDS
		//
		///////////////////////////////////////////////////////////////////////////////

		private readonly WorkItemInteractionCache _Cache;
		/// <summary>
		/// Start and stop watching share this tracker. Page commands use their own tracker because
		/// their state type carries the page instance and command.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncWorkItemInteractionState> _AsyncTaskTracker;
		private readonly AsyncTaskTracker<AsyncSendCommandState> _AsyncSendCommandTaskTracker;

		#endregion


		#region events

		///////////////////////////////////////////////////////////////////////////////
		//
		// EVENTS
		//
		///////////////////////////////////////////////////////////////////////////////

		internal event EventHandler<ShowPageEventArgs> PageDisplayed;

		/// <summary>
		/// Internal, so only code in this library subscribes. It is raised through OnCloseAllPages.
		/// </summary>
		internal event EventHandler<EventArgs> AllPagesClosed;

		#endregion


		#region constructors

		///////////////////////////////////////////////////////////////////////////////
		//
		// CONSTRUCTORS
		//
		///////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Initializes an instance of the <see cref="WorkItemInteraction"/> class.
		/// </summary>
		/// <param name="processManager">The process manager that manages the session.</param>
		/// <param name="interactionId">The interaction identifier.</param>
		public WorkItemInteraction(ProcessManager processManager, InteractionId interactionId)
			: base(InteractionsManager.GetInstance(processManager.Session), interactionId)
		{
			// The cache is looked up by the interaction's wire id, so every WorkItemInteraction
			// for the same item shares one cache entry. The true argument is passed in all four
			// constructors, so the lookup behaves the same whichever constructor is used.
			_Cache = processManager.GetWorkItemInteractionCache(interactionId.WireId, true);
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncWorkItemInteractionState>(processManager.Session);
			_AsyncSendCommandTaskTracker = new AsyncTaskTracker<AsyncSendCommandState>(processManager.Session);
		}

		/// <summary>
		/// Same as the public constructor, but hands an existing interaction cache to the base
		/// class. The work-item cache is still fetched separately from the process manager.
		/// </summary>
		internal WorkItemInteraction(ProcessManager processManager, InteractionId interactionId, InteractionCache cache)
			: base(InteractionsManager.GetInstance(processManager.Session), interactionId, cache)
		{
			_Cache = processManager.GetWorkItemInteractionCache(interactionId.WireId, true);
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncWorkItemInteractionState>(processManager.Session);
			_AsyncSendCommandTaskTracker = new AsyncTaskTracker<AsyncSendCommandState>(processManager.Session);
		}

		/// <summary>
		/// Initializes an instance of the <see cref="WorkItemInteraction"/> class.
		/// </summary>
		/// <param name="interactionsManager">The interactions manager that manages the session.</param>
		/// <param name="interactionId">The interaction identifier.</param>
		public WorkItemInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
			: base(interactionsManager, interactionId)
		{
			// Only an interactions manager is given here, so the process manager is resolved from
			// its session. Both trackers are then bound to that same session.
			var processManager = ProcessManager.GetInstance(interactionsManager.Session);
			_Cache = processManager.GetWorkItemInteractionCache(interactionId.WireId, true);
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncWorkItemInteractionState>(processManager.Session);
			_AsyncSendCommandTaskTracker = new AsyncTaskTracker<AsyncSendCommandState>(processManager.Session);
		}

		internal WorkItemInteraction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
			: base(interactionsManager, interactionId, cache)
		{
			// Resolves the process manager from the session as the public overload does, and
			// passes the supplied interaction cache to the base class.
			var processManager = ProcessManager.GetInstance(interactionsManager.Session);
			_Cache = processManager.GetWorkItemInteractionCache(interactionId.WireId, true);
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncWorkItemInteractionState>(processManager.Session);
			_AsyncSendCommandTaskTracker = new AsyncTaskTracker<AsyncSendCommandState>(processManager.Session);
		}

		#endregion constructors


		#region properties

		/// <summary>
		/// Gets the process definition identifier.
		/// </summary>
		/// <value>The process definition identifier.</value>
		public string ProcessDefinitionId
		{
			get
			{
				// Every attribute getter opens the session and interaction trace scopes before
				// reading. Any exception is then logged with both ids and the instance id before
				// it is rethrown unchanged.
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						// This key is built from the attribute-name constant, while most other
						// getters use a predefined AttributeKey member.
						return GetWatchedStringAttributeImpl(AttributeKey.GetKey(WorkItemInteractionAttributeName.ProcessDefinitionId));
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the process instance identifier.
		/// </summary>
		/// <value>The process instance identifier.</value>
		public string ProcessInstanceId
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.ProcessInstanceId);
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the work item process ID
		/// </summary>
		/// <value>The process ID.</value>
		public string ProcessNumericId
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.IPA_ProcessNumericId);
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the work item category.
		/// </summary>
		/// <value>The work item category.</value>
		public string WorkItemCategory
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.WorkItemCategory);
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the work item description.
		/// </summary>
		/// <value>The work item description.</value>
		public string WorkItemDescription
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.WorkItemDescription);
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the work item due date as a date time structure.
		/// </summary>
		/// <value>The work item due date.</value>
		public DateTime WorkItemDueDate
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						// The value is converted by the base helper from the watched attribute.
						// Callers should expect the same exception path as the other getters if
						// the interaction is gone or not watched.
						return GetWatchedDateTimeAttributeImpl(AttributeKey.DueDate);
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the work item initialization time as a date time structure.
		/// </summary>
		/// <value>The work item initialization time.</value>
		public DateTime WorkItemInitiationTime
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						return GetWatchedDateTimeAttributeImpl(AttributeKey.WorkItemInitiationTime);
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a flag indicating whether the work item is transferable.
		/// </summary>
		/// <value>True if the work item can be transfered; false otherwise.</value>
		public bool WorkItemIsTransferable
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						// Read as a boolean through the base helper, with the key built from its
						// attribute-name constant.
						return GetWatchedBooleanAttributeImpl(AttributeKey.GetKey(WorkItemInteractionAttributeName.WorkItemIsTransferable));
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}
		#endregion properties

		/// <summary>
		/// Returns the error text the server reports for this work item, read from the same watched
		/// attribute store as the other properties.
		/// </summary>
		public string WorkItemError
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(this.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.WorkItemError);
					}
					catch (Exception exception)
					{
						Trace.ProcessAutomation.exception(exception, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}
		#region WorkItemIsWatching

		///////////////////////////////////////////////////////////////////////////////
		//
		// WorkItemIsWatching
		//
		///////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Gets a value indicating whether the work item object is actively watching for updates.
		/// </summary>
		/// <returns>true if watching; otherwise, false.</returns>
		internal bool WorkItemIsWatching()
		{
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			{
				try
				{
					// Passes a null key rather than a specific attribute, so the question is asked
					// of this object's watch on the cache as a whole.
					return _Cache.IsWatching(this, (AttributeKey)null);
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception);
					throw;
				}
			}
		}

		#endregion WorkItemIsWatching


		#region WorkItemStartWatching

		///////////////////////////////////////////////////////////////////////////////
		//
		// WorkItemStartWatching
		//
		///////////////////////////////////////////////////////////////////////////////

		private void WorkItemStartWatchingImpl()
		{
			var managedWatchCount = _Cache.ManagedWatchCount;
			var keys = new[] { AttributeKey.GetKey("DummyAttributeName") };
			// Registers this object as a watcher in the shared work-item cache. The watch belongs
			// to this instance, so WorkItemStopWatching on the same object is what releases it.
			_Cache.StartWatching(this, keys);
		}

		/// <summary>
		/// Begins actively watching the work item for changes.
		/// </summary>
		/// <exception cref="PermissionException">Thrown when the client does not have the correct permissions.</exception>
		/// <exception cref="ChannelException">Thrown when a communication error has occurred.</exception>
		/// <exception cref="InteractionDestroyedException">Thrown when the interaction is destroyed.</exception>
		/// <exception cref="ICServerException">Thrown when the Interaction Center server returns an unspecified error.</exception>
		/// <exception cref="InvalidOperationException">Thrown when the operation cannot be performed.</exception>
		/// <exception cref="ProcessException">Thrown when a general exception has occurred.</exception>
		internal void WorkItemStartWatching()
		{
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			using (Trace.ProcessAutomation.scope())
			{
				Trace.ProcessAutomation.status("Invoked.");
				try
				{
					WorkItemStartWatchingImpl();
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Begins to actively watch this work item for changes.
		/// </summary>
		/// <param name="completedCallback">The method to be called when the asynchronous operation completes. This cannot be null.</param>
		/// <param name="userState">An optional user-defined object that is passed to the method invoked when the asynchronous operation completes.</param>
		/// <exception cref="PermissionException">Thrown when the client does not have the correct permissions.</exception>
		/// <exception cref="ChannelException">Thrown when a communication error has occurred.</exception>
		/// <exception cref="InteractionDestroyedException">Thrown when the interaction is destroyed.</exception>
		/// <exception cref="ICServerException">Thrown when the Interaction Center server returns an unspecified error.</exception>
		/// <exception cref="InvalidOperationException">Thrown when the operation cannot be performed.</exception>
		/// <exception cref="ProcessException">Thrown when a general exception has occurred.</exception>
		/// <seealso cref="E:PELMEDEX.IceLib.ProcessAutomation.WorkItemInteraction.AttributesChanged" />
		internal void WorkItemStartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before the trace scopes open, so the id can be attached to
			// every trace line for this request, including the invocation line.
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			{
				Trace.ProcessAutomation.status("Invoked.");
				try
				{
					var state = new AsyncWorkItemInteractionState(taskId, completedCallback, userState);
					// PerformTask runs the perform delegate and then the completed delegate with
					// the same state. Any exception from the perform step is expected to arrive in
					// asyncState.Exception rather than at this caller.
					_AsyncTaskTracker.PerformTask(state, WorkItemStartWatchingAsyncPerformTask, WorkItemStartWatchingAsyncCompleted);
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the start on the tracker's behalf. The exception is rethrown after logging so the
		/// tracker can record it in the state passed to the completion handler.
		/// </summary>
		private void WorkItemStartWatchingAsyncPerformTask(AsyncWorkItemInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			using (Trace.ProcessAutomation.scope())
			{
				Trace.ProcessAutomation.status("Invoked.");
				try
				{
					WorkItemStartWatchingImpl();
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception);
					throw;
				}
			}
		}

		private void WorkItemStartWatchingAsyncCompleted(AsyncWorkItemInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			{
				// Builds the standard completion args from the tracker-filled state. The user
				// state goes back to the caller exactly as it was supplied.
				var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// SafeRaise invokes the caller's callback with tracing and the instance id, so a
				// failing handler is reported through the trace topic.
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, Trace.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Shared state for the watch operations. Each constructor fills only the callback and at
		/// most one of the value fields, and the rest keep their default values.
		/// </summary>
		private class AsyncWorkItemInteractionState : AsyncTaskState
		{
			#region fields

			///////////////////////////////////////////////////////////////////////////////
			//
			// FIELDS
			//
			///////////////////////////////////////////////////////////////////////////////

			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly InteractionId[] _InteractionIdsValue;
			public readonly string[] _UserIdsValue;
			public readonly bool _BooleanValue;
			public readonly string _StringValue;
			public readonly Uri _UriValue;

			#endregion


			#region constructors

			///////////////////////////////////////////////////////////////////////////////
			//
			// CONSTRUCTORS
			//
			///////////////////////////////////////////////////////////////////////////////

			public AsyncWorkItemInteractionState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				// Only the callback is stored here. Task id and user state are held by the
				// AsyncTaskState base.
				_CompletedCallback = completedCallback;
			}

			public AsyncWorkItemInteractionState(InteractionId[] interactionIdsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_InteractionIdsValue = interactionIdsValue;
				_CompletedCallback = completedCallback;
			}

			public AsyncWorkItemInteractionState(string[] userIdsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_UserIdsValue = userIdsValue;
				_CompletedCallback = completedCallback;
			}

			public AsyncWorkItemInteractionState(bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_BooleanValue = booleanValue;
				_CompletedCallback = completedCallback;
			}

			public AsyncWorkItemInteractionState(string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_CompletedCallback = completedCallback;
			}

			public AsyncWorkItemInteractionState(Uri uriValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_UriValue = uriValue;
				_CompletedCallback = completedCallback;
			}

			#endregion constructors
		}

		#endregion WorkItemStartWatching

		#region WorkItemStopWatching

		///////////////////////////////////////////////////////////////////////////////
		//
		// WorkItemStopWatching
		//
		///////////////////////////////////////////////////////////////////////////////

		private void WorkItemStopWatchingImpl()
		{
			// Releases only the watch registered for this object. Other objects sharing the same
			// cache entry are passed their own reference, so their watches are tracked separately.
			_Cache.StopWatching(this);
		}

		/// <summary>
		/// Indicates that the work item has stopped watching for changes.
		/// </summary>
		/// <exception cref="PermissionException">Thrown when the client does not have the correct permissions.</exception>
		/// <exception cref="ChannelException">Thrown when a communication error has occurred.</exception>
		/// <exception cref="InteractionDestroyedException">Thrown when the interaction is destroyed.</exception>
		/// <exception cref="ICServerException">Thrown when the Interaction Center server returns an unspecified error.</exception>
		/// <exception cref="InvalidOperationException">Thrown when the operation cannot be performed.</exception>
		/// <exception cref="ProcessException">Thrown when a general exception has occurred.</exception>
		internal void WorkItemStopWatching()
		{
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			using (Trace.ProcessAutomation.scope())
			{
				Trace.ProcessAutomation.status("Invoked.");
				try
				{
					WorkItemStopWatchingImpl();
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Indicates that the work item has stopped watching for changes.
		/// </summary>
		/// <param name="completedCallback">The method to be called when the asynchronous operation completes. This cannot be null.</param>
		/// <param name="userState">An optional user-defined object that is passed to the method invoked when the asynchronous operation completes.</param>
		/// <exception cref="PermissionException">Thrown when the client does not have the correct permissions.</exception>
		/// <exception cref="ChannelException">Thrown when a communication error has occurred.</exception>
		/// <exception cref="InteractionDestroyedException">Thrown when the interaction is destroyed.</exception>
		/// <exception cref="ICServerException">Thrown when the Interaction Center server returns an unspecified error.</exception>
		/// <exception cref="InvalidOperationException">Thrown when the operation cannot be performed.</exception>
		/// <exception cref="ProcessException">Thrown when a general exception has occurred.</exception>
		internal void WorkItemStopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			{
				Trace.ProcessAutomation.status("Invoked.");
				try
				{
					var state = new AsyncWorkItemInteractionState(taskId, completedCallback, userState);
					// Uses the same tracker and state type as the start operation, with the stop
					// delegates.
					_AsyncTaskTracker.PerformTask(state, WorkItemStopWatchingAsyncPerformTask, WorkItemStopWatchingAsyncCompleted);
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Like the start perform step, this rethrows so the failure reaches the completion
		/// callback through the state.
		/// </summary>
		private void WorkItemStopWatchingAsyncPerformTask(AsyncWorkItemInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			using (Trace.ProcessAutomation.scope())
			{
				Trace.ProcessAutomation.status("Invoked.");
				try
				{
					WorkItemStopWatchingImpl();
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception);
					throw;
				}
			}
		}

		private void WorkItemStopWatchingAsyncCompleted(AsyncWorkItemInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			{
				var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, Trace.ProcessAutomation, _InstanceId);
			}
		}

		#endregion WorkItemStopWatching

		#region SendCommand

		/// <summary>
		/// The command is bound to this interaction when it is created. Build commands here so they
		/// refer to the same work item they are later sent through.
		/// </summary>
		internal PageCommand CreatePageCommand(PageCommandType type, string commandId, string commandName, string commandData, string dataValuesVersion)
		{
			return new PageCommand(this, type, commandId, commandName, commandData, dataValuesVersion);
		}
		private void SendCommandImpl(PageInstance pageInstance, PageCommand command)
		{
			// The cache does the actual sending. This wrapper exists so the synchronous and
			// asynchronous paths share one call.
			_Cache.SendCommandImpl(pageInstance, command);
		}

		/// <summary>
		/// Sends a page command.
		/// </summary>
		/// <param name="pageInstance">The page instance.</param>
		/// <param name="pageCommand">The page command.</param>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="pageInstance" /> parameter is NULL.</exception>
		/// <exception cref="PermissionException">Thrown when the client does not have the correct permissions.</exception>
		/// <exception cref="ChannelException">Thrown when a communication error has occurred.</exception>
		/// <exception cref="InteractionDestroyedException">Thrown when the interaction is destroyed.</exception>
		/// <exception cref="ICServerException">Thrown when the Interaction Center server returns an unspecified error.</exception>
		/// <exception cref="InvalidOperationException">Thrown when the operation cannot be performed.</exception>
		/// <exception cref="ProcessException">Thrown when a general exception has occurred.</exception>
		internal void SendCommand(PageInstance pageInstance, PageCommand pageCommand)
		{
			// The session is taken from the cache's process manager here, rather than from
			// InteractionsManager as in the watch methods.
			using (TraceContext.SessionIdFromSession(_Cache.ProcessManager.Session))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			using (Trace.ProcessAutomation.scope())
			{
				// The command itself is kept out of the status line. It appears only in the
				// verbose line that follows.
				Trace.ProcessAutomation.status("InstanceId={}, pageInstance={}, pageCommand=Set Logging to verbose to see this", InstanceId, pageInstance);
				Trace.ProcessAutomation.verbose("pageCommand={}", pageCommand);
				try
				{
					// Both arguments are checked inside the try, so a null argument is traced like
					// any other failure before the exception propagates.
					Guard.ArgumentNotNull(pageInstance, "pageInstance");
					Guard.ArgumentNotNull(pageCommand, "pageCommand");

					SendCommandImpl(pageInstance, pageCommand);
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception, "InstanceId={}", InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Sends a page command asynchronously.
		/// </summary>
		/// <param name="pageInstance">The page instance.</param>
		/// <param name="pageCommand">The page command.</param>
		/// <param name="completedCallback">The method to be called when the asynchronous operation completes.</param>
		/// <param name="userState">An optional user-defined object that is passed to the method invoked when the asynchronous operation completes.</param>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="pageInstance" /> parameter is NULL.</exception>
		/// <exception cref="PermissionException">Thrown when the client does not have the correct permissions.</exception>
		/// <exception cref="ChannelException">Thrown when a communication error has occurred.</exception>
		/// <exception cref="InteractionDestroyedException">Thrown when the interaction is destroyed.</exception>
		/// <exception cref="ICServerException">Thrown when the Interaction Center server returns an unspecified error.</exception>
		/// <exception cref="InvalidOperationException">Thrown when the operation cannot be performed.</exception>
		/// <exception cref="ProcessException">Thrown when a general exception has occurred.</exception>
		internal void SendCommandAsync(PageInstance pageInstance, PageCommand pageCommand, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id comes from the watch tracker, but the task is performed on the
			// send-command tracker.
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Cache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				Trace.ProcessAutomation.status("InstanceId={}, pageInstance={}, pageCommand=Set Logging to verbose to see this", InstanceId, pageInstance);
				Trace.ProcessAutomation.verbose("pageCommand={}", pageCommand);
				try
				{
					// The arguments are validated on the calling thread, so a null argument throws
					// here instead of being reported through the callback.
					Guard.ArgumentNotNull(pageInstance, "pageInstance");
					Guard.ArgumentNotNull(pageCommand, "pageCommand");

					var state = new AsyncSendCommandState(pageInstance, pageCommand, taskId, completedCallback, userState);
					// The page instance and command travel in the state, so the perform step sends
					// exactly the objects that were validated.
					_AsyncSendCommandTaskTracker.PerformTask(state, SendCommandAsyncPerformTask, SendCommandAsyncCompleted);
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception, "InstanceId={}", InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// This scope adds the interaction id, which the calling method did not open, so trace
		/// lines from the send carry it.
		/// </summary>
		private void SendCommandAsyncPerformTask(AsyncSendCommandState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Cache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(this.InteractionId.WireId))
			using (Trace.ProcessAutomation.scope())
			{
				Trace.ProcessAutomation.note("InstanceId={}", InstanceId);
				try
				{
					SendCommandImpl(asyncState._PageInstance, asyncState._Command);
				}
				catch (Exception exception)
				{
					Trace.ProcessAutomation.exception(exception, "InstanceId={}", InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Raises the caller's callback with the error, cancellation flag and user state that the
		/// tracker recorded.
		/// </summary>
		private void SendCommandAsyncCompleted(AsyncSendCommandState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Cache.ProcessManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, Trace.ProcessAutomation, _InstanceId);
			}
		}

		/// <summary>
		/// Holds everything the background send needs, captured once when the request is queued.
		/// </summary>
		private class AsyncSendCommandState : AsyncTaskState
		{
			#region fields

			///////////////////////////////////////////////////////////////////////////////
			//
			// FIELDS
			//
			///////////////////////////////////////////////////////////////////////////////

			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly PageCommand _Command;
			public readonly PageInstance _PageInstance;

			#endregion


			#region constructors

			///////////////////////////////////////////////////////////////////////////////
			//
			// CONSTRUCTORS
			//
			///////////////////////////////////////////////////////////////////////////////

			public AsyncSendCommandState(PageInstance pageInstance, PageCommand command, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_PageInstance = pageInstance;
				_Command = command;
				_CompletedCallback = completedCallback;
			}

			#endregion constructors
		}

		#endregion SendCommand

		#region event helpers

		/// <summary>
		/// Raises PageDisplayed through SafeRaise, which handles the case of no subscribers and
		/// traces failures under this instance id.
		/// </summary>
		internal void OnShowPage(ShowPageEventArgs e)
		{
			EventHelper.SafeRaise(PageDisplayed, this, e, Trace.ProcessAutomation, _InstanceId);
		}

		/// <summary>
		/// Tells subscribers that all pages of this work item were closed. It is raised the same
		/// way as PageDisplayed.
		/// </summary>
		internal void OnCloseAllPages(EventArgs e)
		{
			EventHelper.SafeRaise(AllPagesClosed, this, e, Trace.ProcessAutomation, _InstanceId);
		}

		#endregion event helpers

	}
}
