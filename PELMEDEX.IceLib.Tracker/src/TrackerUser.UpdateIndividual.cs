/*
 * Updates a stored individual record by running the "UpdateIndividual" stored procedure through
 * TransactionClient and turning its returned status into success or an exception.
 * UpdateIndividualImpl turns each field of the Individual into a positional input parameter, adds
 * one integer output parameter, executes the transaction, and reads the status from a fixed row of
 * the first result table. UpdateIndividual calls it directly inside trace scopes.
 * UpdateIndividualAsync hands it to _AsyncTaskTracker, which runs UpdateIndividualAsyncPerformTask
 * and then UpdateIndividualAsyncCompleted to raise the caller's callback. The shared
 * TransactionClient.TransactionSettingsTransactionScope settings are changed before execution and
 * reset after a completed call and before each exception this code raises itself.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Interactions;

using TransactionParameter = PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter;
using TransactionData = PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData;
using TransactionClient = PELMEDEX.IceLib.Data.TransactionBuilder.TransactionClient;
using ParameterDataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType;
using ParameterType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType;
using TransactionSettingDefaults = PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults;

namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// Executes Tracker Stored Procedures.
	/// </summary>
	public partial class TrackerUser
	{
		//'''''''''''''''''''''''''''''''''''''''''''''
		//''' UpdateIndividual Method - Sync Method '''
		//'''''''''''''''''''''''''''''''''''''''''''''

		void UpdateIndividualImpl(Individual individual)
		{
			// One TransactionData carries the procedure name, the ordered parameter list and,
			// after execution, the result set and any warning message.
			TransactionData transactionData;
			transactionData = new TransactionData();

			// ProcedureName and TransactionName are separate values, and the tracing and error
			// texts below identify the call by TransactionName.
			transactionData.ProcedureName = "UpdateIndividual";
			transactionData.TransactionName = "spintx_update_Individual";

			// The provider and read-only flag live on a shared scope object, and each is
			// overwritten only while it still equals its default. A value the caller has already
			// set on the scope is therefore kept for this call, and the later Reset calls put the
			// scope back for the next transaction.
			if ((TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider))
			{
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}
			if ((TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly))
			{
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			}
			// Parameters are positional, so the order of the Add calls below must match the
			// procedure's parameter order; inserting, removing or reordering one shifts every
			// later value, including the output row read after execution.
			TransactionParameter parameter;
			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			// A null property adds a parameter with a data type but no Value. A non-null one also
			// carries its ToString text as the value.
			if ((individual.IndividualId == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.IndividualId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			// Integer fields mark a missing value with the IntegerNull data type instead of
			// Integer, and the same pattern is used for TitleId, SiteId and Version.
			if ((individual.IndividualTypeId == null))
			{
				parameter.DataType = ParameterDataType.IntegerNull;
			}
			else
			{
				parameter.DataType = ParameterDataType.Integer;
				parameter.Value = individual.IndividualTypeId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.TitleId == null))
			{
				parameter.DataType = ParameterDataType.IntegerNull;
			}
			else
			{
				parameter.DataType = ParameterDataType.Integer;
				parameter.Value = individual.TitleId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.LastName == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.LastName.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.FirstName == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.FirstName.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.MiddleName == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.MiddleName.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.Department == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.Department.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.Company == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.Company.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.JobTitle == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.JobTitle.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.AssistantName == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.AssistantName.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.IndividualImage == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.IndividualImage.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.IndividualUrl == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.IndividualUrl.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.WebLogin == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.WebLogin.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.WebPassword == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.WebPassword.ToString();
			}
			transactionData.Parameters.Add(parameter);


			// The null check compares against null, which lets ModifyDateTime be a nullable
			// DateTime whose cast in the else branch only runs when a value is present.
			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.ModifyDateTime == null))
			{
				parameter.DataType = ParameterDataType.DateTime;
			}
			else
			{
				parameter.DataType = ParameterDataType.DateTime;
				// The timestamp is written with the invariant culture in year-month-day order, a
				// 24-hour clock and milliseconds, so the text does not depend on the current
				// thread's culture settings.
				parameter.Value = ((DateTime)(individual.ModifyDateTime)).ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.OrganizationId == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.OrganizationId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			// For IsActive and IsPrivate the null branch uses the Boolean data type, while a
			// present value is sent as the String type holding the ToString text of the value.
			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.IsActive == null))
			{
				parameter.DataType = ParameterDataType.Boolean;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.IsActive.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.IsPrivate == null))
			{
				parameter.DataType = ParameterDataType.Boolean;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.IsPrivate.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.LocationId == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.LocationId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.SiteId == null))
			{
				parameter.DataType = ParameterDataType.IntegerNull;
			}
			else
			{
				parameter.DataType = ParameterDataType.Integer;
				parameter.Value = individual.SiteId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.ICUserId == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.ICUserId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.OwnerId == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.OwnerId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.ExternalId == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.ExternalId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.ExternalSource == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.ExternalSource.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.ApplicationIndividualId == null))
			{
				parameter.DataType = ParameterDataType.String;
			}
			else
			{
				parameter.DataType = ParameterDataType.String;
				parameter.Value = individual.ApplicationIndividualId.ToString();
			}
			transactionData.Parameters.Add(parameter);


			parameter = new TransactionParameter();
			parameter.Type = ParameterType.In;
			if ((individual.Version == null))
			{
				parameter.DataType = ParameterDataType.IntegerNull;
			}
			else
			{
				parameter.DataType = ParameterDataType.Integer;
				parameter.Value = individual.Version.ToString();
			}
			transactionData.Parameters.Add(parameter);


			// The output parameter is the 27th one added, index 26, after the 26 inputs. That
			// index matches the row the result check reads below, so adding or removing an input
			// parameter means changing that row index as well.
			parameter = new TransactionParameter();
			parameter.Type = ParameterType.Out;
			parameter.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(parameter);


			// Execute takes the data by ref and returns false when the transaction fails, in which
			// case WarningMessage holds the details used in the else branch.
			TraceTopics.Tracker.verbose("Executing Transaction {}", (transactionData.TransactionName));
			if ((TransactionClient.Execute(ref transactionData)))
			{
				TraceTopics.Tracker.note("Output parameters: ");
				// The row count must be at least 27 for row 26 to exist. A shorter table is
				// treated as a malformed result rather than indexed, which would otherwise throw
				// an out-of-range exception with no diagnostic text.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 26)
				{
					// Column 2 of the output row is compared with the numeric value of
					// IntegerNull. A match means the procedure returned no status, which is only
					// traced and not treated as an error.
					if ((Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[26][2].ToString()) == (long)ParameterDataType.IntegerNull))
					{
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[26][3] = NULL");
					}
					else if ((transactionData.ResultSet.Tables[0].Rows[26][3].ToString().Length > 0))
					{
						long headerSuccessCode;
						// Column 3 holds the status value; it is converted only after the check
						// above has shown its text is non-empty, because an empty string would not
						// convert.
						headerSuccessCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[26][3]);
						TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[26][3] = {}", headerSuccessCode);
						// The scope is reset before the status check because that check may throw,
						// and code after it would then not run.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, headerSuccessCode);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[26][3])");
					}
				}
				else
				{
					// The scope is reset and LastError set before throwing, so later transactions
					// start from defaults and callers can read the row-count detail while the
					// exception carries only the generic data-format text.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (26) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (26) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// On the normal path the reset runs here as well. The status check resets the
				// scope before it is made, so a throw from it leaves the scope clean.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
			}
			else
			{
				// The exception object is created before tracing and recording LastError, and it
				// is thrown only after both are done, so the warning text is stored before control
				// leaves this method.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				IceLibException transactionExecutionErrorException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw transactionExecutionErrorException;
			}
		}

		/// <summary>
		/// Update an existing Individual object.
		/// </summary>
		/// <param name="individual">An existing Individual object that contains the new information that will be saved to the database.</param>
		public void UpdateIndividual(Individual individual)
		{
			// The session-id trace context wraps the whole call, so every trace line, including
			// the logged exception, is tied to this session.
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						// The argument is checked before any transaction setting is touched, so a
						// null individual never alters the shared scope.
						Guard.ArgumentNotNull(individual, "individual");

						UpdateIndividualImpl(individual);
					}
					catch (Exception ex)
					{
						// The exception is traced and then rethrown with a bare throw, which keeps
						// its original stack trace for the caller.
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Update an existing Individual object.
		/// </summary>
		/// <param name="individual">An existing Individual object that contains the new information that will be saved to the database.</param>
		public void UpdateIndividualAsync(Individual individual, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// A task id is taken before anything else so the invocation trace and the background
			// work share the same IceLibTaskId context.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			AsyncTrackerUserState asyncTrackerUserState;

			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Tracker.status("Invoked.");
					try
					{
						Guard.ArgumentNotNull(individual, "individual");
						// The state object carries the individual, the task id, the callback and
						// the caller's userState from this call to the two task methods below.
						asyncTrackerUserState = new AsyncTrackerUserState(individual, taskId, completedCallback, userState);

						// PerformTask is given the work method and the completion method. Any
						// exception raised here, before the task is handed over, is logged and
						// rethrown to this method's caller, not passed to the callback.
						_AsyncTaskTracker.PerformTask(asyncTrackerUserState,
							UpdateIndividualAsyncPerformTask,
							UpdateIndividualAsyncCompleted);
					} catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Runs the same update as the synchronous path but re-creates the session and task-id
		/// trace contexts, so its traces carry the id created in UpdateIndividualAsync.
		/// </summary>
		void UpdateIndividualAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Tracker.scope())
					{
						TraceTopics.Tracker.status("Invoked.");
						try
						{
							// The individual comes from the state object, and the null check
							// already ran in UpdateIndividualAsync before the task was created.
							UpdateIndividualImpl(asyncState._Individual);
						}
						catch (Exception ex)
						{
							TraceTopics.Tracker.exception(ex);
							// Rethrowing lets the exception travel onward from this method after
							// it has been traced here, and asyncState.Exception is later passed on
							// to the completion event.
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the completion event from the state's Exception, Cancelled and UserState values
		/// and raises it to the callback given to UpdateIndividualAsync.
		/// </summary>
		void UpdateIndividualAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs completedEvent;
					// A non-null Exception in the event arguments is how a failed update reaches
					// the async caller, since nothing is thrown to them directly.
					completedEvent = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// EventHelper.SafeRaise is given the Tracker trace topic along with the
					// callback, sender and event arguments.
					EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEvent, TraceTopics.Tracker);
				}
			}
		}
	}
}
