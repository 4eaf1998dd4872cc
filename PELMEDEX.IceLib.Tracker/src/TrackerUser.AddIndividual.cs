/*
 * Inserts one individual record through a stored-procedure transaction and returns the key it
 * generated, either synchronously or via a background task. AddIndividualImpl does the work: it
 * creates a new id, builds 26 input parameters from the id and the individual's fields, switches
 * the client's shared transaction scope to a specific provider if it still holds the default,
 * executes, resets the scope, and returns the id. AddIndividual wraps it with trace context, a
 * null guard and exception logging. AddIndividualAsync passes an AsyncTrackerUserState to the
 * async task tracker. There, AddIndividualAsyncPerformTask runs the same implementation and stores
 * the id on that state, and AddIndividualAsyncCompleted later hands the id to the caller's
 * callback.
 */
using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{	public partial class TrackerUser
	{
		/// <summary>
		/// Builds the parameter list by hand, one block per field. No parameter is given a name, so
		/// its position in the list is all that ties it to an argument of the procedure. Inserting,
		/// removing or reordering a block shifts every later value. The id returned is the one
		/// generated here, not anything read back from the transaction.
		/// </summary>
		private string AddIndividualImpl(Individual individual)
		{
			// The generated key is sent as the first parameter and also becomes the return value,
			// so the caller's id and the stored key are the same string.
			string newUniqueKeyString = CreateId();
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "AddIndividual";
			// TransactionName is also the name written to the verbose trace before execution.
			transactionData.TransactionName = "spintx_insert_individual";
			// The scope lives on the shared TransactionClient, so this override stays in place
			// until Reset is called after Execute.
			if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}
			// Every parameter follows the same rule: direction In, and a null field maps to the
			// matching *Null data type with no Value set. Any other field maps to the plain type
			// with its value converted to text. For example, a null LastName gives StringNull,
			// while "Smith" gives String with Value "Smith".
			TransactionParameter transactionParameter = new TransactionParameter();
			transactionParameter.Type = ParameterType.In;
			if (newUniqueKeyString == null)
			{
				transactionParameter.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter.DataType = ParameterDataType.String;
				transactionParameter.Value = newUniqueKeyString.ToString();
			}
			transactionData.Parameters.Add(transactionParameter);
			TransactionParameter transactionParameter2 = new TransactionParameter();
			transactionParameter2.Type = ParameterType.In;
			// A nullable Int64 with a value converts to its plain digits, so a type id of 42 is
			// sent as Integer "42".
			Int64? individualTypeId = individual.IndividualTypeId;
			if (!individualTypeId.HasValue)
			{
				transactionParameter2.DataType = ParameterDataType.IntegerNull;
			}
			else
			{
				transactionParameter2.DataType = ParameterDataType.Integer;
				transactionParameter2.Value = individual.IndividualTypeId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter2);
			TransactionParameter transactionParameter3 = new TransactionParameter();
			transactionParameter3.Type = ParameterType.In;
			// Same nullable-integer rule as above; an absent title is sent as IntegerNull with no
			// value.
			Int64? titleId = individual.TitleId;
			if (!titleId.HasValue)
			{
				transactionParameter3.DataType = ParameterDataType.IntegerNull;
			}
			else
			{
				transactionParameter3.DataType = ParameterDataType.Integer;
				transactionParameter3.Value = individual.TitleId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter3);
			TransactionParameter transactionParameter4 = new TransactionParameter();
			transactionParameter4.Type = ParameterType.In;
			if (individual.LastName == null)
			{
				transactionParameter4.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter4.DataType = ParameterDataType.String;
				transactionParameter4.Value = individual.LastName.ToString();
			}
			transactionData.Parameters.Add(transactionParameter4);
			TransactionParameter transactionParameter5 = new TransactionParameter();
			transactionParameter5.Type = ParameterType.In;
			if (individual.FirstName == null)
			{
				transactionParameter5.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter5.DataType = ParameterDataType.String;
				transactionParameter5.Value = individual.FirstName.ToString();
			}
			transactionData.Parameters.Add(transactionParameter5);
			TransactionParameter transactionParameter6 = new TransactionParameter();
			transactionParameter6.Type = ParameterType.In;
			if (individual.MiddleName == null)
			{
				transactionParameter6.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter6.DataType = ParameterDataType.String;
				transactionParameter6.Value = individual.MiddleName.ToString();
			}
			transactionData.Parameters.Add(transactionParameter6);
			TransactionParameter transactionParameter7 = new TransactionParameter();
			transactionParameter7.Type = ParameterType.In;
			if (individual.Department == null)
			{
				transactionParameter7.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter7.DataType = ParameterDataType.String;
				transactionParameter7.Value = individual.Department.ToString();
			}
			transactionData.Parameters.Add(transactionParameter7);
			TransactionParameter transactionParameter8 = new TransactionParameter();
			transactionParameter8.Type = ParameterType.In;
			if (individual.Company == null)
			{
				transactionParameter8.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter8.DataType = ParameterDataType.String;
				transactionParameter8.Value = individual.Company.ToString();
			}
			transactionData.Parameters.Add(transactionParameter8);
			TransactionParameter transactionParameter9 = new TransactionParameter();
			transactionParameter9.Type = ParameterType.In;
			if (individual.JobTitle == null)
			{
				transactionParameter9.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter9.DataType = ParameterDataType.String;
				transactionParameter9.Value = individual.JobTitle.ToString();
			}
			transactionData.Parameters.Add(transactionParameter9);
			TransactionParameter transactionParameter10 = new TransactionParameter();
			transactionParameter10.Type = ParameterType.In;
			if (individual.AssistantName == null)
			{
				transactionParameter10.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter10.DataType = ParameterDataType.String;
				transactionParameter10.Value = individual.AssistantName.ToString();
			}
			transactionData.Parameters.Add(transactionParameter10);
			TransactionParameter transactionParameter11 = new TransactionParameter();
			transactionParameter11.Type = ParameterType.In;
			// The image field goes through the same string rule as the name fields, sent as
			// whatever its ToString produces.
			if (individual.IndividualImage == null)
			{
				transactionParameter11.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter11.DataType = ParameterDataType.String;
				transactionParameter11.Value = individual.IndividualImage.ToString();
			}
			transactionData.Parameters.Add(transactionParameter11);
			TransactionParameter transactionParameter12 = new TransactionParameter();
			transactionParameter12.Type = ParameterType.In;
			if (individual.IndividualUrl == null)
			{
				transactionParameter12.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter12.DataType = ParameterDataType.String;
				transactionParameter12.Value = individual.IndividualUrl.ToString();
			}
			transactionData.Parameters.Add(transactionParameter12);
			TransactionParameter transactionParameter13 = new TransactionParameter();
			transactionParameter13.Type = ParameterType.In;
			if (individual.WebLogin == null)
			{
				transactionParameter13.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter13.DataType = ParameterDataType.String;
				transactionParameter13.Value = individual.WebLogin.ToString();
			}
			transactionData.Parameters.Add(transactionParameter13);
			TransactionParameter transactionParameter14 = new TransactionParameter();
			transactionParameter14.Type = ParameterType.In;
			if (individual.WebPassword == null)
			{
				transactionParameter14.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter14.DataType = ParameterDataType.String;
				transactionParameter14.Value = individual.WebPassword.ToString();
			}
			transactionData.Parameters.Add(transactionParameter14);
			TransactionParameter transactionParameter15 = new TransactionParameter();
			transactionParameter15.Type = ParameterType.In;
			// The only date parameter, formatted as text rather than passed as a DateTime.
			DateTime? modifyDateTime = individual.ModifyDateTime;
			if (!modifyDateTime.HasValue)
			{
				transactionParameter15.DataType = ParameterDataType.DateTimeNull;
			}
			else
			{
				transactionParameter15.DataType = ParameterDataType.DateTime;
				// The backslash-escaped separators and the invariant format info keep the dashes,
				// colons and dot literal under any culture. The value is four-digit year, month,
				// day, a 24-hour time and three millisecond digits. No time-zone conversion is
				// applied, so the value is sent as stored.
				transactionParameter15.Value = individual.ModifyDateTime.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
			}
			transactionData.Parameters.Add(transactionParameter15);
			TransactionParameter transactionParameter16 = new TransactionParameter();
			transactionParameter16.Type = ParameterType.In;
			if (individual.OrganizationId == null)
			{
				transactionParameter16.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter16.DataType = ParameterDataType.String;
				transactionParameter16.Value = individual.OrganizationId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter16);
			TransactionParameter transactionParameter17 = new TransactionParameter();
			transactionParameter17.Type = ParameterType.In;
			// Nullable booleans convert through Boolean.ToString, so the Value is "True" or
			// "False" with a capital first letter.
			bool? isActive = individual.IsActive;
			if (!isActive.HasValue)
			{
				transactionParameter17.DataType = ParameterDataType.BooleanNull;
			}
			else
			{
				transactionParameter17.DataType = ParameterDataType.Boolean;
				transactionParameter17.Value = individual.IsActive.ToString();
			}
			transactionData.Parameters.Add(transactionParameter17);
			TransactionParameter transactionParameter18 = new TransactionParameter();
			transactionParameter18.Type = ParameterType.In;
			bool? isPrivate = individual.IsPrivate;
			if (!isPrivate.HasValue)
			{
				transactionParameter18.DataType = ParameterDataType.BooleanNull;
			}
			else
			{
				transactionParameter18.DataType = ParameterDataType.Boolean;
				transactionParameter18.Value = individual.IsPrivate.ToString();
			}
			transactionData.Parameters.Add(transactionParameter18);
			TransactionParameter transactionParameter19 = new TransactionParameter();
			transactionParameter19.Type = ParameterType.In;
			if (individual.LocationId == null)
			{
				transactionParameter19.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter19.DataType = ParameterDataType.String;
				transactionParameter19.Value = individual.LocationId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter19);
			TransactionParameter transactionParameter20 = new TransactionParameter();
			transactionParameter20.Type = ParameterType.In;
			// Same nullable-integer rule; an absent site id becomes IntegerNull.
			Int64? siteId = individual.SiteId;
			if (!siteId.HasValue)
			{
				transactionParameter20.DataType = ParameterDataType.IntegerNull;
			}
			else
			{
				transactionParameter20.DataType = ParameterDataType.Integer;
				transactionParameter20.Value = individual.SiteId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter20);
			TransactionParameter transactionParameter21 = new TransactionParameter();
			transactionParameter21.Type = ParameterType.In;
			if (individual.ICUserId == null)
			{
				transactionParameter21.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter21.DataType = ParameterDataType.String;
				transactionParameter21.Value = individual.ICUserId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter21);
			TransactionParameter transactionParameter22 = new TransactionParameter();
			transactionParameter22.Type = ParameterType.In;
			if (individual.OwnerId == null)
			{
				transactionParameter22.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter22.DataType = ParameterDataType.String;
				transactionParameter22.Value = individual.OwnerId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter22);
			TransactionParameter transactionParameter23 = new TransactionParameter();
			transactionParameter23.Type = ParameterType.In;
			if (individual.ExternalId == null)
			{
				transactionParameter23.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter23.DataType = ParameterDataType.String;
				transactionParameter23.Value = individual.ExternalId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter23);
			TransactionParameter transactionParameter24 = new TransactionParameter();
			transactionParameter24.Type = ParameterType.In;
			if (individual.ExternalSource == null)
			{
				transactionParameter24.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter24.DataType = ParameterDataType.String;
				transactionParameter24.Value = individual.ExternalSource.ToString();
			}
			transactionData.Parameters.Add(transactionParameter24);
			TransactionParameter transactionParameter25 = new TransactionParameter();
			transactionParameter25.Type = ParameterType.In;
			if (individual.ApplicationIndividualId == null)
			{
				transactionParameter25.DataType = ParameterDataType.StringNull;
			}
			else
			{
				transactionParameter25.DataType = ParameterDataType.String;
				transactionParameter25.Value = individual.ApplicationIndividualId.ToString();
			}
			transactionData.Parameters.Add(transactionParameter25);
			TransactionParameter transactionParameter26 = new TransactionParameter();
			transactionParameter26.Type = ParameterType.In;
			// Version is the last of the 26 parameters; it is also a nullable integer and becomes
			// IntegerNull when absent.
			Int64? version = individual.Version;
			if (!version.HasValue)
			{
				transactionParameter26.DataType = ParameterDataType.IntegerNull;
			}
			else
			{
				transactionParameter26.DataType = ParameterDataType.Integer;
				transactionParameter26.Value = individual.Version.ToString();
			}
			transactionData.Parameters.Add(transactionParameter26);
			// The trace placeholders are filled in order with the transaction name and the full
			// text form of the data, so every parameter value appears in the verbose log.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[]
			{
				transactionData.TransactionName,
				transactionData.ToString()
			});
			// Execute takes the data by ref, and a false return marks failure. The WarningMessage
			// read below comes from the data after the call.
			if (!this.TransactionClient.Execute(ref transactionData))
			{
				// The scope is reset on this failure path as well as after success, so Reset runs
				// whichever way Execute returns.
				this.TransactionClient.TransactionSettingsTransactionScope.Reset();
				// The exception message comes from the client's execution error string, while the
				// log line and LastError both get the transaction's WarningMessage. These are two
				// different sources.
				IceLibException ex = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[]
				{
					transactionData.WarningMessage
				});
				this.TransactionClient.LastError = transactionData.WarningMessage;
				throw ex;
			}
			// Reset on success as well, matching the failure path, before the id is returned.
			this.TransactionClient.TransactionSettingsTransactionScope.Reset();
			return newUniqueKeyString;
		}

		/// <summary>
		/// Public synchronous entry point. A null individual is rejected by the guard before any id
		/// is created or transaction built. Any exception, including the IceLibException from a
		/// failed transaction, is logged and rethrown with throw; so the original stack trace is
		/// kept. Because the catch always rethrows, result is always assigned when execution
		/// reaches the return.
		/// </summary>
		public string AddIndividual(Individual individual)
		{
			string result;
			using (TraceContext.SessionIdFromSession(this._Session))
			{
				using (TraceTopics.Tracker.scope())
				{
					TraceTopics.Tracker.status("Invoked.", new object[0]);
					try
					{
						Guard.ArgumentNotNull(individual, "individual");
						result = this.AddIndividualImpl(individual);
					}
					catch (Exception exception)
					{
						TraceTopics.Tracker.exception(exception);
						throw;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The task id is created first, so the trace context on the calling thread and the
		/// background work share one id. The guard and the task hand-off run on the caller's
		/// thread, and exceptions from them are logged and thrown straight to the caller.
		/// Exceptions from the transaction itself occur inside the task and reach the caller only
		/// through the completion arguments.
		/// </summary>
		public void AddIndividualAsync(Individual individual, EventHandler<NewIdCompletedEventArgs<string>> completedCallback, object userState)
		{
			long taskId = this._AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(this._Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Tracker.status("Invoked.", new object[0]);
					try
					{
						Guard.ArgumentNotNull(individual, "individual");
						// The state object carries the individual, task id, callback and user
						// state to both delegates, and is where the performing step leaves the new
						// id.
						AsyncTrackerUserState asyncState = new AsyncTrackerUserState(individual, taskId, completedCallback, userState);
						// The tracker receives two delegates: the first does the insert, the
						// second reports the outcome to the callback.
						this._AsyncTaskTracker.PerformTask(asyncState, new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(this.AddIndividualAsyncPerformTask), new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(this.AddIndividualAsyncCompleted));
					}
					catch (Exception exception)
					{
						TraceTopics.Tracker.exception(exception);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Runs on the tracker's side with its own session, task id and trace scope. It stores the
		/// id on the shared state for the completion step. If the insert throws, the exception is
		/// logged and rethrown and no id is stored.
		/// </summary>
		private void AddIndividualAsyncPerformTask(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Tracker.scope())
					{
						TraceTopics.Tracker.status("Invoked.", new object[0]);
						try
						{
							asyncState._StringReturn = this.AddIndividualImpl(asyncState._Individual);
						}
						catch (Exception exception)
						{
							TraceTopics.Tracker.exception(exception);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the completion arguments from the state: the stored id, the state's Exception and
		/// Cancelled flags, and the caller's user state. It then raises the caller's callback with
		/// this TrackerUser as sender.
		/// </summary>
		private void AddIndividualAsyncCompleted(AsyncTrackerUserState asyncState)
		{
			using (TraceContext.SessionIdFromSession(this._Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					NewIdCompletedEventArgs<string> args = new NewIdCompletedEventArgs<string>(asyncState._StringReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// The callback is raised through EventHelper.SafeRaise rather than invoked
					// directly, and the tracker trace topic is passed along with it.
					EventHelper.SafeRaise<NewIdCompletedEventArgs<string>>(asyncState._NewStringIdCompletedCallback, this, args, TraceTopics.Tracker, new object[0]);
				}
			}
		}
	}
}
