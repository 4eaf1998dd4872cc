/*
 * Deletes address types, tracker attribute types, interaction address subtypes and interaction
 * address types by sending one stored-procedure transaction per call through TransactionClient,
 * and adds a title asynchronously. Each delete has a shared Impl method, a blocking public
 * wrapper, and an Async variant that packs its arguments into an AsyncTrackerAdminState. The Async
 * variant hands that state to _AsyncTaskTracker with a worker delegate, which calls the Impl, and
 * a completion delegate, which turns the state into event args for the caller's callback. The
 * Impls share TransactionClient.TransactionSettingsTransactionScope and reset it after every
 * execute, whether it succeeds or fails. Every call runs inside trace scopes that tag log lines
 * with the session and, for async work, a task id, and exceptions are logged and then rethrown.
 */
namespace PELMEDEX.IceLib.Tracker
{
	#region Using Directives

	using System;
	using System.ComponentModel;

	using PELMEDEX.IceLib.Connection;
	using PELMEDEX.IceLib.Data.TransactionBuilder;
	using PELMEDEX.IceLib.Interactions;
	using PELMEDEX.IceLib.Internal;

	#endregion

	public partial class TrackerAdmin
	{
		#region Public Methods

		#region Title Methods
		/// <summary>
		/// Returns as soon as the work is scheduled; the new id reaches the caller only through
		/// completedCallback as a NewIdCompletedEventArgs&lt;long&gt;.
		/// </summary>
		public void AddTitleAsync(
			Title title, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
		{
			// The task id is created before the trace scopes are opened, so the caller-side log
			// lines and the worker's log lines, which reopen a scope from asyncState.TaskId, carry
			// the same id.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// A null title throws here on the caller's thread, before anything is
					// scheduled, so no callback is raised for that case.
					Guard.ArgumentNotNull(title, "title");

					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(title, taskId, completedCallback, userState);
					// The worker and the completion delegate exchange data only through
					// asyncState: the worker writes _LongReturn, and the completion reads it along
					// with Exception and Cancelled.
					_AsyncTaskTracker.PerformTask(
						asyncState,
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(AddTitleAsyncPerformTask),
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(AddTitleAsyncCompleted) );
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					// A failure while scheduling reaches the caller as an exception rather than
					// through the callback.
					throw;
				}
			}
		}

		/// <summary>
		/// Opens its own session and task-id trace scopes rather than relying on the caller's
		/// scopes, which AddTitleAsync has already disposed.
		/// </summary>
		private void AddTitleAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// The new id is stored on the state for AddTitleAsyncCompleted; an exception
					// is logged and rethrown to the task tracker instead of being swallowed.
					asyncState._LongReturn = AddTitleImpl(asyncState._Title);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		private void AddTitleAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The id travels together with the error and cancelled flags, so a handler should
				// check Error and Cancelled before trusting NewId.
				NewIdCompletedEventArgs<long> eventArgs = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback is raised through EventHelper.SafeRaise with the Tracker trace
				// topic rather than being invoked directly.
				EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}

		/// <summary>
		/// Sends one In parameter of Integer type that carries the id as a decimal string; for
		/// example, id 42 is sent as "42".
		/// </summary>
		void DeleteAddressTypeImpl(long id)
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "DeleteAddressType";
			transactionData.TransactionName = "spintx_delete_AddressType";

			// Each scope setting is overridden only while it still equals its
			// TransactionSettingDefaults value, so a setting a caller changed earlier is kept.
			// Untouched scopes get this provider, ReadOnly false, RowLimit 0 and RequestType
			// Requires.
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
				TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
			if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
				TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;

			TransactionParameter tranParam = new TransactionParameter();
			tranParam.Type = ParameterType.In;
			tranParam.Value = id.ToString();
			tranParam.DataType = ParameterDataType.Integer;

			transactionData.Parameters.Add(tranParam);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
				transactionData.TransactionName, transactionData.ToString());

			// Execute takes the data by ref, and WarningMessage is read from it afterwards. The
			// scope is reset on both branches so these overrides do not carry into the next
			// transaction that uses the shared scope.
			if (TransactionClient.Execute(ref transactionData))
				TransactionClient.TransactionSettingsTransactionScope.Reset();
			else
			{
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				// The thrown message comes from TransactionExecutionErrorString. The transaction's
				// WarningMessage goes only to the log and to TransactionClient.LastError.
				IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw exception;
			}
		}

		/// <summary>
		/// Blocks until the transaction finishes; a failed execute surfaces as the IceLibException
		/// thrown by the Impl, after it has been logged here.
		/// </summary>
		public void DeleteAddressType(long id)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					DeleteAddressTypeImpl(id);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Delete operations return no value, so completion is reported with a plain
		/// AsyncCompletedEventArgs that carries only the error, cancelled flag and userState.
		/// </summary>
		public void DeleteAddressTypeAsync(
			long id, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// The id is stored as the state's _LongValue, which the worker reads back.
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(id, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(
						asyncState,
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(DeleteAddressTypeAsyncPerformTask),
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(DeleteAddressTypeAsyncCompleted));
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		private void DeleteAddressTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// An IceLibException from a failed execute is logged and rethrown to the task
					// tracker instead of reaching the caller directly.
					DeleteAddressTypeImpl(asyncState._LongValue);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		private void DeleteAddressTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// This builds the same args shape whether the delete succeeded, failed or was
				// cancelled; the three cases differ only in Exception and Cancelled.
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}
		#endregion

		#region Attribute Type Methods
		/// <summary>
		/// Unlike DeleteAddressTypeImpl, this method applies no scope settings before executing, so
		/// it runs with whatever the shared scope holds at that moment; it still resets the scope
		/// afterwards.
		/// </summary>
		void DeleteTrackerAttributeTypeImpl(long id)
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "DeleteAttributeType";
			transactionData.TransactionName = "spintx_delete_AttributeType";

			TransactionParameter tranParam = new TransactionParameter();
			tranParam.Type = ParameterType.In;
			tranParam.Value = id.ToString();
			tranParam.DataType = ParameterDataType.Integer;

			transactionData.Parameters.Add(tranParam);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
				transactionData.TransactionName, transactionData.ToString());

			// The scope is reset on success and on failure, which clears any settings a caller
			// placed on the shared scope before this call.
			if (TransactionClient.Execute(ref transactionData))
				TransactionClient.TransactionSettingsTransactionScope.Reset();
			else
			{
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw exception;
			}
		}

		/// <summary>
		/// Blocking form of the attribute type delete; the Impl's IceLibException is logged and
		/// rethrown here.
		/// </summary>
		public void DeleteTrackerAttributeType(long id)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					DeleteTrackerAttributeTypeImpl(id);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Follows the same scheduling steps as DeleteAddressTypeAsync; only the worker and
		/// completion delegates differ.
		/// </summary>
		public void DeleteTrackerAttributeTypeAsync(
			long id, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(id, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(
						asyncState,
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(DeleteTrackerAttributeTypeAsyncPerformTask),
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(DeleteTrackerAttributeTypeAsyncCompleted));
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Re-creates the trace scopes from asyncState.TaskId so the worker's log lines match the
		/// scheduling call.
		/// </summary>
		private void DeleteTrackerAttributeTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// The id comes from the _LongValue set in DeleteTrackerAttributeTypeAsync.
					DeleteTrackerAttributeTypeImpl(asyncState._LongValue);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Raises the caller's AsyncCompletedEventHandler with the outcome taken from asyncState.
		/// </summary>
		private void DeleteTrackerAttributeTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}
		#endregion

		#region Interaction Address Subtypes
		/// <summary>
		/// Fills default-valued scope settings in the same way as DeleteAddressTypeImpl before
		/// sending its single Integer id parameter.
		/// </summary>
		void DeleteInteractionAddressSubtypeImpl(long id)
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "DeleteConnectionSubType";
			transactionData.TransactionName = "spintx_delete_ConnSubType";

			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
				TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
			if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
				TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;

			
			TransactionParameter tranParam = new TransactionParameter();
			tranParam.Type = ParameterType.In;
			tranParam.Value = id.ToString();
			tranParam.DataType = ParameterDataType.Integer;

			transactionData.Parameters.Add(tranParam);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
				transactionData.TransactionName, transactionData.ToString());

			// As in the other Impls, the reset happens before any exception is thrown, so a failed
			// delete does not leave the overrides on the scope.
			if (TransactionClient.Execute(ref transactionData))
				TransactionClient.TransactionSettingsTransactionScope.Reset();
			else
			{
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw exception;
			}
		}

		/// <summary>
		/// Blocking form of the subtype delete; any exception is logged and rethrown unchanged.
		/// </summary>
		public void DeleteInteractionAddressSubtype(long id)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					DeleteInteractionAddressSubtypeImpl(id);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Errors raised before scheduling are thrown to the caller, while errors from the
		/// transaction itself reach completedCallback.
		/// </summary>
		public void DeleteInteractionAddressSubtypeAsync(
			long id, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(id, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(
						asyncState,
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(DeleteInteractionAddressSubtypeAsyncPerformTask),
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(DeleteInteractionAddressSubtypeAsyncCompleted));
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// The worker runs the same Impl as the blocking method, using the id stored in
		/// asyncState._LongValue.
		/// </summary>
		private void DeleteInteractionAddressSubtypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					DeleteInteractionAddressSubtypeImpl(asyncState._LongValue);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Errors from the worker appear here only as asyncState.Exception, passed to the callback
		/// inside the event args.
		/// </summary>
		private void DeleteInteractionAddressSubtypeAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Tracker);
			}
		}
		#endregion

		#region Interaction Address Methods
		/// <summary>
		/// Like DeleteTrackerAttributeTypeImpl, this method leaves the scope settings as they are
		/// before executing. interactionAddressId is sent as the only In Integer parameter.
		/// </summary>
		void DeleteInteractionAddressTypeImpl(long interactionAddressId)
		{
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "DeleteConnectionType";
			transactionData.TransactionName = "spintx_delete_ConnectionType";

			TransactionParameter tranParam = new TransactionParameter();
			tranParam.Type = ParameterType.In;
			tranParam.Value = interactionAddressId.ToString();
			tranParam.DataType = ParameterDataType.Integer;

			transactionData.Parameters.Add(tranParam);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
				transactionData.TransactionName, transactionData.ToString());

			if (TransactionClient.Execute(ref transactionData))
				TransactionClient.TransactionSettingsTransactionScope.Reset();
			else
			{
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw exception;
			}
		}

		/// <summary>
		/// Blocking form of the interaction address type delete; it throws the Impl's
		/// IceLibException after logging it.
		/// </summary>
		public void DeleteInteractionAddressType(long interactionAddressId)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					DeleteInteractionAddressTypeImpl(interactionAddressId);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Follows the same scheduling steps as the other delete Async methods, passing
		/// interactionAddressId through the state.
		/// </summary>
		public void DeleteInteractionAddressTypeAsync(
			long interactionAddressId, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// interactionAddressId is stored in the state and is read back as _LongValue
					// by the worker.
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(interactionAddressId, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(
						asyncState,
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(DeleteInteractionAddressTypeAsyncPerformTask),
						new AsyncTaskTracker<AsyncTrackerAdminState>.AsyncTaskDelegate(DeleteInteractionAddressTypeAsyncCompleted));
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Worker delegate for DeleteInteractionAddressTypeAsync; it reopens the session and
		/// task-id trace scopes before deleting.
		/// </summary>
		private void DeleteInteractionAddressTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// An exception from the Impl is logged and rethrown to the task tracker rather
					// than being handled here.
					DeleteInteractionAddressTypeImpl(asyncState._LongValue);
				}
				catch (Exception exception)
				{
					TraceTopics.Tracker.exception(exception);
					throw;
				}
			}
		}
		#endregion

		#endregion
	}
}
