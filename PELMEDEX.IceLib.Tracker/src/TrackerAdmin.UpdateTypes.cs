/*
 * Updates three kinds of type record (interaction address, individual and organization) by sending
 * each one to the server as a transaction through TransactionClient. Each type has a private Impl
 * method that builds four input parameters from Id, Name, AdminEditable and Version, adds one
 * integer output parameter, executes, and reads the output from the fifth row of the first result
 * table. A non-empty code is passed to CheckSuccessCodeAndThrowIfError. Public methods wrap the
 * Impl in session tracing, a null guard and log-and-rethrow. The first two types also have Async
 * variants: AsyncTrackerAdminState carries the argument to _AsyncTaskTracker, and a completion
 * method raises the caller's callback.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// Provides Tracker administrative methods.
	/// </summary>
	public partial class TrackerAdmin
	{

		#region Private update InteractionAddressType methods

		/// <summary>
		/// Builds and runs the ConnectionType update transaction for one InteractionAddressType. It
		/// returns normally when the output code is null, empty or accepted by
		/// CheckSuccessCodeAndThrowIfError. It throws IceLibException when execution fails or the
		/// result set has fewer than five rows. Before throwing, it stores the detail in
		/// TransactionClient.LastError.
		/// </summary>
		private void UpdateInteractionAddressTypeImpl(InteractionAddressType interactionAddressType)
		{
			// Parameters are positional, so the order in which they are added (Id, Name,
			// AdminEditable, Version, output) must match what the server procedure expects.
			TransactionData transactionData = new TransactionData();

			transactionData.ProcedureName = "UpdateConnectionType";
			transactionData.TransactionName = "spintx_update_ConnectionType";

			TransactionParameter param1 = new TransactionParameter();
			param1.Type = ParameterType.In;
			// A null property becomes a typed null marker (IntegerNull or StringNull) with no
			// Value set. For example, Id 7 is sent as Integer with Value "7", while a null Id is
			// sent as IntegerNull.
			if (interactionAddressType.Id != null)
			{
				param1.DataType = ParameterDataType.Integer;
				param1.Value = interactionAddressType.Id.ToString();
			}
			else
				param1.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param1);

			TransactionParameter param2 = new TransactionParameter();
			param2.Type = ParameterType.In;
			// Name takes the same path as Id but uses the String and StringNull data types.
			if (interactionAddressType.Name != null)
			{
				param2.DataType = ParameterDataType.String;
				param2.Value = interactionAddressType.Name.ToString();
			}
			else
				param2.DataType = ParameterDataType.StringNull;
			transactionData.Parameters.Add(param2);

			TransactionParameter param3 = new TransactionParameter();
			param3.Type = ParameterType.In;
			// AdminEditable is sent as an Integer using its ToString text, so the server receives
			// whatever text that value's ToString produces.
			if (interactionAddressType.AdminEditable != null)
			{
				param3.DataType = ParameterDataType.Integer;
				param3.Value = interactionAddressType.AdminEditable.ToString();
			}
			else
				param3.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param3);

			TransactionParameter param4 = new TransactionParameter();
			param4.Type = ParameterType.In;
			// Version goes out as the fourth input and uses the same null handling as Id.
			if (interactionAddressType.Version != null)
			{
				param4.DataType = ParameterDataType.Integer;
				param4.Value = interactionAddressType.Version.ToString();
			}
			else
				param4.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param4);

			// The single output parameter has no Value. The server fills it in, and it comes back
			// as row 4 of the result table.
			TransactionParameter param5 = new TransactionParameter();
			param5.Type = ParameterType.Out;
			param5.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(param5);

			// The full parameter dump is logged at verbose level before execution, so a failed
			// call can be matched to exactly what was sent.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
				transactionData.TransactionName, transactionData.ToString());

			// Execute takes transactionData by ref, so ResultSet and WarningMessage below are read
			// from whatever object Execute leaves in the variable.
			if (TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Output parameters: ");
				// Rows.Count must exceed 4 because row index 4, the fifth row, lines up with the
				// fifth (output) parameter. For example, a table of 3 rows takes the else branch
				// and throws.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					// Column 2 of row 4 holds a data-type code. When it equals IntegerNull, the
					// server returned a null output and the method returns without checking a
					// code. Convert.ToInt64 throws FormatException if that column's text is not
					// numeric.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						// Column 3 holds the output value. Reaching this line requires non-empty
						// text, and Convert.ToInt64 still throws FormatException if that text is
						// not a number.
						long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", successCode);
						// The settings scope is reset before the check, so the reset has already
						// happened if CheckSuccessCodeAndThrowIfError throws. When the check
						// returns, the reset runs again at the end of the method.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
					}
					else
					{
						// An empty output value is only logged, and the update is treated as
						// having completed without a code to check.
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					// The scope is reset before throwing because the normal reset at the end of
					// this branch is never reached.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					// The exception carries only the generic DataFormatErrorString. The row-count
					// detail is kept in LastError; for a 3-row table it reads "...Row count is
					// 3.".
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Every non-throwing path through the result handling ends here, so the scope is
				// left reset after a successful update.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				return;
			}
			// Reached only when Execute returns false. The scope is still reset, so a failed call
			// does not leave its transaction settings in place for the next one.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			// The server's WarningMessage goes into LastError and the trace, while the thrown
			// exception holds only TransactionExecutionErrorString.
			TransactionClient.LastError = transactionData.WarningMessage;
			throw ex;
		}

		/// <summary>
		/// Updates the InteractionAddressType.
		/// </summary>
		/// <exception cref="IceLibException">
		/// Unable to execute transaction.
		/// </exception>
		public void UpdateInteractionAddressType(InteractionAddressType interactionAddressType)
		{
			// The session trace context and the Tracker scope are disposed when the block ends,
			// including when the exception is rethrown.
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// The null check runs inside the try, so a null argument is also logged by the
					// catch before it propagates.
					Guard.ArgumentNotNull(interactionAddressType, "interactionAddressType");
					UpdateInteractionAddressTypeImpl(interactionAddressType);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					// A bare throw rethrows the same exception with its original stack trace,
					// after it has been traced.
					throw;
				}
			}
		}

		/// <summary>
		/// Asynchronously updates the InteractionAddressType.
		/// </summary>
		/// <param name="interactionAddressType">The InteractionAddressType to update.</param>
		/// <param name="completedCallback">Delegate to be called upon operation completion.</param>
		/// <param name="userState">User state that is returned with completion args.</param>
		/// <exception cref="ArgumentNullException">interactionAddressType is null.</exception>
		public void UpdateInteractionAddressTypeAsync(InteractionAddressType interactionAddressType, AsyncCompletedEventHandler completedCallback, Object userState)
		{
			// The task id is created before any trace context exists, so the Invoked message and
			// any guard failure are already tagged with it.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			// These contexts end when this method returns. The perform and completed methods
			// therefore rebuild them from asyncState.TaskId rather than relying on the caller's.
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(interactionAddressType, "interactionAddressType");
					// The argument, task id, callback and user state are packed into one state
					// object. The perform method reads _InteractionAddressType from it, and the
					// completed method reads _CompletedCallback and UserState.
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(interactionAddressType, taskId, completedCallback, userState);
					// PerformTask receives the work delegate and the completion delegate. Only
					// argument validation and PerformTask failures reach the catch below; errors
					// raised during the work surface through asyncState.Exception.
					_AsyncTaskTracker.PerformTask(asyncState,
						UpdateInteractionAddressTypeAsyncPerformTask,
						UpdateInteractionAddressTypeAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the same Impl as the synchronous call. Exceptions are traced and rethrown to
		/// _AsyncTaskTracker rather than swallowed.
		/// </summary>
		private void UpdateInteractionAddressTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				
				try
				{
					UpdateInteractionAddressTypeImpl(asyncState._InteractionAddressType);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Reports the outcome to the caller. The completion args carry the Exception, the
		/// Cancelled flag and the caller's UserState from the state object.
		/// </summary>
		private void UpdateInteractionAddressTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback is raised through EventHelper.SafeRaise with the Tracker trace
				// topic, and this TrackerAdmin is passed as the sender.
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
			}
		}
		#endregion

		#region Private update IndividualType methods

		/// <summary>
		/// Has the same steps and failure handling as the InteractionAddressType Impl, but targets
		/// the IndividualType update transaction.
		/// </summary>
		private void UpdateIndividualTypeImpl(IndividualType individualType)
		{
			// The transaction is identified by the procedure and transaction names set below. Only
			// these names differ from the other two Impl methods.
			TransactionData transactionData = new TransactionData();

			transactionData.ProcedureName = "UpdateIndividualType";
			transactionData.TransactionName = "spintx_update_IndividualType";

			TransactionParameter param1 = new TransactionParameter();
			param1.Type = ParameterType.In;
			if (individualType.Id != null)
			{
				param1.DataType = ParameterDataType.Integer;
				param1.Value = individualType.Id.ToString();
			}
			else
				param1.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param1);

			TransactionParameter param2 = new TransactionParameter();
			param2.Type = ParameterType.In;
			if (individualType.Name != null)
			{
				param2.DataType = ParameterDataType.String;
				param2.Value = individualType.Name.ToString();
			}
			else
				param2.DataType = ParameterDataType.StringNull;
			transactionData.Parameters.Add(param2);

			TransactionParameter param3 = new TransactionParameter();
			param3.Type = ParameterType.In;
			if (individualType.AdminEditable != null)
			{
				param3.DataType = ParameterDataType.Integer;
				param3.Value = individualType.AdminEditable.ToString();
			}
			else
				param3.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param3);

			TransactionParameter param4 = new TransactionParameter();
			param4.Type = ParameterType.In;
			if (individualType.Version != null)
			{
				param4.DataType = ParameterDataType.Integer;
				param4.Value = individualType.Version.ToString();
			}
			else
				param4.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param4);

			// The output parameter again comes fifth, which is why row index 4 is read after
			// execution.
			TransactionParameter param5 = new TransactionParameter();
			param5.Type = ParameterType.Out;
			param5.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(param5);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
				transactionData.TransactionName, transactionData.ToString());

			// Returns false when the transaction could not be executed, and that path throws an
			// IceLibException after resetting the scope.
			if (TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Output parameters: ");
				// The same five-row minimum applies here, because the code for the fifth (output)
				// parameter is read from row 4.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", successCode);
						// The reset happens before the check in case the check throws, and it is
						// repeated at the end of the branch if the check returns.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					// The scope is reset before the format exception is thrown, because the reset
					// at the end of the branch is skipped.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				return;
			}
			// This execution-failure path records WarningMessage in LastError just as the other
			// two Impl methods do.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			TransactionClient.LastError = transactionData.WarningMessage;
			throw ex;
		}

		/// <summary>
		/// Updates the IndividualType.
		/// </summary>
		/// <exception cref="IceLibException">
		/// Unable to execute transaction.
		/// </exception>
		public void UpdateIndividualType(IndividualType individualType)
		{
			// Synchronous entry point. A null individualType is rejected by Guard inside the try
			// and is logged before it is rethrown.
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(individualType, "individualType");
					UpdateIndividualTypeImpl(individualType);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Asynchronously updates the IndividualType.
		/// </summary>
		/// <param name="individualType">The IndividualType to update.</param>
		/// <param name="completedCallback">Delegate to be called upon operation completion.</param>
		/// <param name="userState">User state that is returned with completion args.</param>
		/// <exception cref="ArgumentNullException">individualType is null.</exception>
		public void UpdateIndividualTypeAsync(IndividualType individualType, AsyncCompletedEventHandler completedCallback, Object userState)
		{
			// The task id from _AsyncTaskTracker links the trace lines of the request, the
			// background work and the completion.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(individualType, "individualType");
					// The IndividualType goes into the state object, and the perform method later
					// reads it back as _IndividualType.
					AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(individualType, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState,
						UpdateIndividualTypeAsyncPerformTask,
						UpdateIndividualTypeAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Re-establishes the session and task-id trace contexts for the background work, then runs
		/// the shared Impl.
		/// </summary>
		private void UpdateIndividualTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				
				try
				{
					// Any exception from the Impl is traced and rethrown, so it can reach the
					// completion args through asyncState.Exception.
					UpdateIndividualTypeImpl(asyncState._IndividualType);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Builds the completion args from the state object and raises the caller's callback with
		/// this TrackerAdmin as the sender.
		/// </summary>
		private void UpdateIndividualTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
			}
		}
		#endregion

		#region Private update OrganizationType methods

		/// <summary>
		/// Has the same parameter layout, row-4 output read and reset rules as the other two Impl
		/// methods.
		/// </summary>
		private void UpdateOrganizationTypeImpl(OrganizationType organizationType)
		{
			TransactionData transactionData = new TransactionData();

			// Only the procedure and transaction names differ from the IndividualType Impl.
			transactionData.ProcedureName = "UpdateOrganizationType";
			transactionData.TransactionName = "spintx_update_OrganizationType";

			TransactionParameter param1 = new TransactionParameter();
			param1.Type = ParameterType.In;
			if (organizationType.Id != null)
			{
				param1.DataType = ParameterDataType.Integer;
				param1.Value = organizationType.Id.ToString();
			}
			else
				param1.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param1);

			TransactionParameter param2 = new TransactionParameter();
			param2.Type = ParameterType.In;
			if (organizationType.Name != null)
			{
				param2.DataType = ParameterDataType.String;
				param2.Value = organizationType.Name.ToString();
			}
			else
				param2.DataType = ParameterDataType.StringNull;
			transactionData.Parameters.Add(param2);

			TransactionParameter param3 = new TransactionParameter();
			param3.Type = ParameterType.In;
			if (organizationType.AdminEditable != null)
			{
				param3.DataType = ParameterDataType.Integer;
				param3.Value = organizationType.AdminEditable.ToString();
			}
			else
				param3.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param3);

			TransactionParameter param4 = new TransactionParameter();
			param4.Type = ParameterType.In;
			if (organizationType.Version != null)
			{
				param4.DataType = ParameterDataType.Integer;
				param4.Value = organizationType.Version.ToString();
			}
			else
				param4.DataType = ParameterDataType.IntegerNull;
			transactionData.Parameters.Add(param4);

			// The integer output parameter is added last, which puts its returned value in row 4.
			TransactionParameter param5 = new TransactionParameter();
			param5.Type = ParameterType.Out;
			param5.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(param5);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
				transactionData.TransactionName, transactionData.ToString());

			// When this call fails, the method skips all result handling and goes to the reset and
			// throw after the block.
			if (TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Output parameters: ");
				// The guard must pass before rows are indexed, because row index 4 is read
				// directly.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						long successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", successCode);
						// The scope is reset before CheckSuccessCodeAndThrowIfError, and then
						// again at the end of the branch when no exception is thrown.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					// A result table with fewer than five rows is treated as a data-format error.
					// The exception carries DataFormatErrorString, and the row count goes into
					// LastError.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				return;
			}
			// Reached only when Execute reports failure. The scope is reset and WarningMessage is
			// saved before the exception is thrown.
			TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			TransactionClient.LastError = transactionData.WarningMessage;
			throw ex;
		}

		/// <summary>
		/// Updates the OrganizationType.
		/// </summary>
		/// <exception cref="IceLibException">
		/// Unable to execute transaction.
		/// </exception>
		public void UpdateOrganizationType(OrganizationType organizationType)
		{
			// Synchronous OrganizationType update. It is wrapped in session and Tracker trace
			// scopes that close even when the exception is rethrown.
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");

				try
				{
					// A null organizationType fails the guard inside the try, so it is traced by
					// the catch before being rethrown.
					Guard.ArgumentNotNull(organizationType, "organizationType");
					UpdateOrganizationTypeImpl(organizationType);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}
		#endregion
	}
}
