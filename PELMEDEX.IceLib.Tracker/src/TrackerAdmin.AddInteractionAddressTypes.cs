/*
 * Inserts interaction address subtypes and types through named stored-procedure transactions and
 * returns the id that the procedure reports. Each record kind has a private Impl method that fills
 * in the shared transaction scope settings, builds positional parameters, executes through
 * TransactionClient and reads the output row. A public synchronous wrapper and an asynchronous
 * pair both call that Impl. The async path creates a task id and hands a state object to the task
 * tracker together with two delegates: a perform delegate that stores the result in the state, and
 * a completion delegate that raises the caller's callback from it.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerAdmin
	{
/// <summary>
/// Builds six positional parameters: five inputs in the order id, name, insertion order,
/// admin-editable flag and version, then one integer output. It returns that output as the new id.
/// It returns 0 when the output comes back NULL or empty. It throws IceLibException when execution
/// fails or the result set has too few rows, and in both cases writes TransactionClient.LastError
/// first.
/// </summary>
private long AddInteractionAddressSubtypeImpl(InteractionAddressSubtype interactionAddressSubtype)
        {
            // Arrange.
            Data.TransactionBuilder.TransactionData transactionData = new Data.TransactionBuilder.TransactionData();
            // Parameters are positional: the order in which they are added to Parameters is the
            // order the procedure receives them, and the result row read after execution depends
            // on that count.
            Data.TransactionBuilder.TransactionParameter parameter1;
            Data.TransactionBuilder.TransactionParameter parameter2;
            Data.TransactionBuilder.TransactionParameter parameter3;
            Data.TransactionBuilder.TransactionParameter parameter4;
            Data.TransactionBuilder.TransactionParameter parameter5;
            Data.TransactionBuilder.TransactionParameter parameter6;

            transactionData.ProcedureName = "AddConnectionSubType";
            transactionData.TransactionName = "spintx_insert_ConnSubType";

            // Each scope setting is overwritten only if it still holds the library default, so
            // values a caller set on the scope beforehand are kept. The explicit return and throw
            // paths below call Reset afterwards.
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == Data.TransactionBuilder.TransactionSettingDefaults.Provider)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == Data.TransactionBuilder.TransactionSettingDefaults.RowLimit)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }

            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == Data.TransactionBuilder.TransactionSettingDefaults.RequestType)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.RequestType = Data.TransactionBuilder.TransactionRequestType.Requires;
            }
            
            // Parameters
            parameter1 = new Data.TransactionBuilder.TransactionParameter();
            parameter1.Type = Data.TransactionBuilder.ParameterType.In;

            // A null Id is sent as IntegerNull with no Value. Otherwise its text form is sent: Id
            // 42 gives DataType Integer and Value "42". The nullable inputs that follow use the
            // same pattern.
            if (interactionAddressSubtype.Id == null)
			{
				parameter1.DataType = Data.TransactionBuilder.ParameterDataType.IntegerNull;
			}
            else
			{
				parameter1.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
				parameter1.Value = interactionAddressSubtype.Id.ToString();
			}
            transactionData.Parameters.Add(parameter1);
            
            parameter2 = new Data.TransactionBuilder.TransactionParameter();
			parameter2.Type = Data.TransactionBuilder.ParameterType.In;

			// A null name is still added, as StringNull, so it reaches the procedure as a typed
			// null and every later parameter keeps its position.
			if (interactionAddressSubtype.Name == null)
			{
				parameter2.DataType = Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				parameter2.DataType = Data.TransactionBuilder.ParameterDataType.String;
				parameter2.Value = interactionAddressSubtype.Name.ToString();
			}
			transactionData.Parameters.Add(parameter2);
			
			parameter3 = new Data.TransactionBuilder.TransactionParameter();
			parameter3.Type = Data.TransactionBuilder.ParameterType.In;

			if (interactionAddressSubtype.InsertionOrder == null)
			{
				parameter3.DataType = Data.TransactionBuilder.ParameterDataType.IntegerNull;
			}
			else
			{
				parameter3.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
				parameter3.Value = interactionAddressSubtype.InsertionOrder.ToString();
			}
			transactionData.Parameters.Add(parameter3);
			
			parameter4 = new Data.TransactionBuilder.TransactionParameter();
			parameter4.Type = Data.TransactionBuilder.ParameterType.In;

			// AdminEditable goes over as an integer-typed parameter carrying its ToString text.
			if (interactionAddressSubtype.AdminEditable == null)
			{
				parameter4.DataType = Data.TransactionBuilder.ParameterDataType.IntegerNull;
			}
			else
			{
				parameter4.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
				parameter4.Value = interactionAddressSubtype.AdminEditable.ToString();
			}
			transactionData.Parameters.Add(parameter4);

			parameter5 = new Data.TransactionBuilder.TransactionParameter();
			parameter5.Type = Data.TransactionBuilder.ParameterType.In;

			if (interactionAddressSubtype.Version == null)
			{
				parameter5.DataType = Data.TransactionBuilder.ParameterDataType.IntegerNull;
			}
			else
			{
				parameter5.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
				parameter5.Value = interactionAddressSubtype.Version.ToString();
			}
			transactionData.Parameters.Add(parameter5);
			
			// The sixth parameter is the output slot for the new id. It carries no Value and is
			// read back from result row 5, the sixth row counting from zero.
			parameter6 = new Data.TransactionBuilder.TransactionParameter();
			parameter6.Type = Data.TransactionBuilder.ParameterType.Out;
			parameter6.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
			transactionData.Parameters.Add(parameter6);

			// Execute.
			Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
			
			// Execute takes transactionData by ref, so the ResultSet and WarningMessage read below
			// come from whatever instance it leaves in that variable.
			if (this.TransactionClient.Execute(ref transactionData))
			{
				long newId = 0;

				Internal.TraceTopics.Tracker.note("Output parameters: ");

				// The code reads Tables[0] as one row per parameter position, so the output lives
				// in row 5. A count above 5 means at least six rows; a count of 5 or less goes to
				// the format-error branch.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
				{
					// Column 2 is compared with the numeric code of IntegerNull. A match means the
					// procedure returned NULL, and newId stays 0.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)Data.TransactionBuilder.ParameterDataType.IntegerNull)
					{
						Internal.TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
					{
						newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
						Internal.TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", newId);
					}
					else
					{
						Internal.TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[5][3])");
					}
				}
				else
				{
					// Reset runs before the throw so the scope values filled in above do not stay
					// on TransactionClient for the next call. LastError gets the row-count detail,
					// while the exception carries only the generic DataFormatErrorString.
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					Internal.TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// The success path also resets the shared scope before handing back newId.
				this.TransactionClient.TransactionSettingsTransactionScope.Reset();
				return newId;
			}

			// This point is reached only when Execute reports false. The procedure's
			// WarningMessage is traced and stored in LastError, while the thrown exception carries
			// TransactionExecutionErrorString.
			this.TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			this.TransactionClient.LastError = transactionData.WarningMessage;
			throw iceLibException;
        }

        
		/// <summary>
		/// Sets the trace session and scope, then runs the null check via Guard inside the try so
		/// that a rejected argument is traced as well. Exceptions are rethrown with throw; to keep
		/// the original stack. result is only reached on the normal path, so the return runs only
		/// after the Impl succeeded.
		/// </summary>
		public long AddInteractionAddressSubtype(InteractionAddressSubtype interactionAddressSubtype)
		{
            long result;

            using (Internal.TraceContext.SessionIdFromSession(_Session))
			using (Internal.TraceTopics.Tracker.scope())
			{
				Internal.TraceTopics.Tracker.status("Invoked.");
				try
				{
					PELMEDEX.Guard.ArgumentNotNull(interactionAddressSubtype, "interactionAddressSubtype");
                    result = AddInteractionAddressSubtypeImpl(interactionAddressSubtype);
				}
				catch (Exception e)
				{
					Internal.TraceTopics.Tracker.exception(e);
					throw;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns straight after queuing the insert on the task tracker. The new id arrives
		/// through completedCallback as NewIdCompletedEventArgs&lt;long&gt;. A null argument throws
		/// here, synchronously, instead of reaching the callback.
		/// </summary>
		public void AddInteractionAddressSubtypeAsync(InteractionAddressSubtype interactionAddressSubtype, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
		{
			// The task id is created before the trace contexts, so this call's IceLibTaskId
			// context and the later perform and completion steps all use the same id.
			var taskId = this._AsyncTaskTracker.CreateTaskId();
			AsyncTrackerAdminState asyncState;

			using (Internal.TraceContext.SessionIdFromSession(this._Session))
			using (Internal.TraceContext.IceLibTaskId.create(taskId))
			{
				Internal.TraceTopics.Tracker.status("Invoked.");
				try
				{
					PELMEDEX.Guard.ArgumentNotNull(interactionAddressSubtype, "interactionAddressSubtype");
					asyncState = new AsyncTrackerAdminState(interactionAddressSubtype, taskId, completedCallback, userState);
					// PerformTask gets the worker and completion delegates. The worker writes its
					// result into asyncState and the completion reads it from there, so that
					// object is the only link between the two steps.
					this._AsyncTaskTracker.PerformTask(asyncState, this.AddInteractionAddressSubtypeAsyncPerformTask, this.AddInteractionAddressSubtypeAsyncCompleted);
				}
				catch (Exception e)
				{
					Internal.TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Worker step: runs the Impl under the same session and task-id trace context and stores
		/// the id in _LongReturn. Exceptions are traced and rethrown to the task tracker.
		/// </summary>
		private void AddInteractionAddressSubtypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (Internal.TraceContext.SessionIdFromSession(this._Session))
			using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (Internal.TraceTopics.Tracker.scope())
			{
				Internal.TraceTopics.Tracker.status("Invoked.");
				try
				{
					asyncState._LongReturn = this.AddInteractionAddressSubtypeImpl(asyncState._InteractionAddressSubtype);
				}
				catch (Exception e)
				{
					Internal.TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}

		private void AddInteractionAddressSubtypeAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			NewIdCompletedEventArgs<long> eventArgs;

			using (Internal.TraceContext.SessionIdFromSession(this._Session))
			using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The event args carry _LongReturn together with the state's Exception, Cancelled
				// and UserState values, so a callback should check Exception and Cancelled before
				// trusting the id.
				eventArgs = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback is raised through EventHelper.SafeRaise, with this instance as
				// sender and the Tracker trace topic passed along.
				Internal.EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, eventArgs, Internal.TraceTopics.Tracker);
			}
		}
        
/// <summary>
/// Same flow as the subtype insert, but with four inputs (no insertion order), so the output sits
/// at result row 4. As in the subtype path, the scope's provider, read-only, row limit and request
/// type are set here only while they still equal the library defaults.
/// </summary>
private long AddInteractionAddressTypeImpl(InteractionAddressType interactionAddressType)
        {
            // Arrange.
            Data.TransactionBuilder.TransactionData transactionData = new Data.TransactionBuilder.TransactionData();
            // Five positional parameters here: id, name, admin-editable flag, version, then the
            // output. Because insertion order is left out, the output row index below is 4 rather
            // than 5.
            Data.TransactionBuilder.TransactionParameter parameter1;
            Data.TransactionBuilder.TransactionParameter parameter2;
            Data.TransactionBuilder.TransactionParameter parameter3;
            Data.TransactionBuilder.TransactionParameter parameter4;
            Data.TransactionBuilder.TransactionParameter parameter5;

            transactionData.ProcedureName = "AddConnectionType";
            transactionData.TransactionName = "spintx_insert_ConnectionType";

            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == Data.TransactionBuilder.TransactionSettingDefaults.Provider)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }

            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == Data.TransactionBuilder.TransactionSettingDefaults.RowLimit)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }

            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == Data.TransactionBuilder.TransactionSettingDefaults.RequestType)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.RequestType = Data.TransactionBuilder.TransactionRequestType.Requires;
            }

            // Parameters
            parameter1 = new Data.TransactionBuilder.TransactionParameter();
            parameter1.Type = Data.TransactionBuilder.ParameterType.In;

            // Null inputs become the matching Null data type with no Value, exactly as in the
            // subtype path.
            if (interactionAddressType.Id == null)
			{
				parameter1.DataType = Data.TransactionBuilder.ParameterDataType.IntegerNull;
			}
            else
			{
				parameter1.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
				parameter1.Value = interactionAddressType.Id.ToString();
			}
            transactionData.Parameters.Add(parameter1);
            
            parameter2 = new Data.TransactionBuilder.TransactionParameter();
			parameter2.Type = Data.TransactionBuilder.ParameterType.In;

			if (interactionAddressType.Name == null)
			{
				parameter2.DataType = Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				parameter2.DataType = Data.TransactionBuilder.ParameterDataType.String;
				parameter2.Value = interactionAddressType.Name.ToString();
			}
			transactionData.Parameters.Add(parameter2);
			
			parameter3 = new Data.TransactionBuilder.TransactionParameter();
			parameter3.Type = Data.TransactionBuilder.ParameterType.In;

			if (interactionAddressType.AdminEditable == null)
			{
				parameter3.DataType = Data.TransactionBuilder.ParameterDataType.IntegerNull;
			}
			else
			{
				parameter3.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
				parameter3.Value = interactionAddressType.AdminEditable.ToString();
			}
			transactionData.Parameters.Add(parameter3);
			
			parameter4 = new Data.TransactionBuilder.TransactionParameter();
			parameter4.Type = Data.TransactionBuilder.ParameterType.In;

			if (interactionAddressType.Version == null)
			{
				parameter4.DataType = Data.TransactionBuilder.ParameterDataType.IntegerNull;
			}
			else
			{
				parameter4.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
				parameter4.Value = interactionAddressType.Version.ToString();
			}
			transactionData.Parameters.Add(parameter4);
			
			// The fifth parameter is the output slot. Counting result rows from zero, it is read
			// back from row 4.
			parameter5 = new Data.TransactionBuilder.TransactionParameter();
			parameter5.Type = Data.TransactionBuilder.ParameterType.Out;
			parameter5.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
			transactionData.Parameters.Add(parameter5);

			// Execute.
			Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
			
			// Because transactionData is passed by ref, ResultSet and WarningMessage below are
			// read from whatever Execute leaves in the variable.
			if (this.TransactionClient.Execute(ref transactionData))
			{
				long newId = 0;

				Internal.TraceTopics.Tracker.note("Output parameters: ");

				// A count above 4 means at least five rows, one per parameter. A count of 4 lands
				// in the error branch, where LastError becomes "Row index (4) out of range ... Row
				// count is 4."
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					// Column 2 holds the code compared with IntegerNull and column 3 the value.
					// NULL or an empty value both leave newId at 0.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)Data.TransactionBuilder.ParameterDataType.IntegerNull)
					{
						Internal.TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						Internal.TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", newId);
					}
					else
					{
						Internal.TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					// The scope is reset before the throw so the values filled in above do not
					// leak into the next transaction on this client.
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					Internal.TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				this.TransactionClient.TransactionSettingsTransactionScope.Reset();
				return newId;
			}

			// Execution failure: the scope is reset, WarningMessage goes to LastError and the
			// trace, and the exception carries the generic execution error string.
			this.TransactionClient.TransactionSettingsTransactionScope.Reset();
			IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
			Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
			this.TransactionClient.LastError = transactionData.WarningMessage;
			throw iceLibException;
        }
        
		/// <summary>
		/// Same wrapper shape as the subtype version. The Guard check sits inside the try so a null
		/// argument is traced, and every exception is rethrown unchanged.
		/// </summary>
		public long AddInteractionAddressType(InteractionAddressType interactionAddressType)
		{
            long result;

            using (Internal.TraceContext.SessionIdFromSession(_Session))
			using (Internal.TraceTopics.Tracker.scope())
			{
				Internal.TraceTopics.Tracker.status("Invoked.");
				try
				{
					PELMEDEX.Guard.ArgumentNotNull(interactionAddressType, "interactionAddressType");
                    result = AddInteractionAddressTypeImpl(interactionAddressType);
				}
				catch (Exception e)
				{
					Internal.TraceTopics.Tracker.exception(e);
					throw;
				}
			}

			return result;
		}

		/// <summary>
		/// Queues the type insert and returns at once. A null argument throws here, and the id
		/// otherwise reaches completedCallback through the completion step.
		/// </summary>
		public void AddInteractionAddressTypeAsync(InteractionAddressType interactionAddressType, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
		{
			var taskId = this._AsyncTaskTracker.CreateTaskId();
			AsyncTrackerAdminState asyncState;

			using (Internal.TraceContext.SessionIdFromSession(this._Session))
			using (Internal.TraceContext.IceLibTaskId.create(taskId))
			{
				Internal.TraceTopics.Tracker.status("Invoked.");
				try
				{
					PELMEDEX.Guard.ArgumentNotNull(interactionAddressType, "interactionAddressType");
					asyncState = new AsyncTrackerAdminState(interactionAddressType, taskId, completedCallback, userState);
					this._AsyncTaskTracker.PerformTask(asyncState, this.AddInteractionAddressTypeAsyncPerformTask, this.AddInteractionAddressTypeAsyncCompleted);
				}
				catch (Exception e)
				{
					Internal.TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Worker step for the type insert: stores the Impl result in _LongReturn under the task's
		/// trace context, and traces and rethrows any exception.
		/// </summary>
		private void AddInteractionAddressTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (Internal.TraceContext.SessionIdFromSession(this._Session))
			using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (Internal.TraceTopics.Tracker.scope())
			{
				Internal.TraceTopics.Tracker.status("Invoked.");
				try
				{
					asyncState._LongReturn = this.AddInteractionAddressTypeImpl(asyncState._InteractionAddressType);
				}
				catch (Exception e)
				{
					Internal.TraceTopics.Tracker.exception(e);
					throw;
				}
			}
		}

		private void AddInteractionAddressTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			NewIdCompletedEventArgs<long> eventArgs;

			using (Internal.TraceContext.SessionIdFromSession(this._Session))
			using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The event args are built from the state's _LongReturn, Exception, Cancelled and
				// UserState, the same way as in the subtype completion.
				eventArgs = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				Internal.EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, eventArgs, Internal.TraceTopics.Tracker);
			}
		}
    }
}
