/*
 * Implements the tracker admin update operations for organization types, titles and user security,
 * plus conversions for applies-to values and a success-code check. Each synchronous public method
 * sets up trace context, validates arguments and calls a private Impl that builds a
 * TransactionData with positional parameters and runs it through TransactionClient.Execute. Each
 * Async method creates a task id, validates, packs its arguments into AsyncTrackerAdminState and
 * hands _AsyncTaskTracker a perform delegate, which calls the same Impl, and a completed delegate,
 * which raises the caller's callback. TransactionClient.TransactionSettingsTransactionScope is
 * shared state: it is reset on every exit path after Execute so settings do not leak into the next
 * transaction.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Tracker;
using Trace = PELMEDEX.IceLib.Internal.TraceTopics;


namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerAdmin
	{
		/// <summary>
		/// Argument validation runs on the calling thread, so a null organizationType throws to the
		/// caller and no task is queued.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",  Justification="Really does create an OrganizationType.")]
		public void UpdateOrganizationTypeAsync(OrganizationType organizationType, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The id is created before the trace contexts so that every log line from this call,
			// the background perform step and the completion carries the same task id.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				Trace.Tracker.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(organizationType, "organizationType");

					var asyncState = new AsyncTrackerAdminState(organizationType, taskId, completedCallback, userState);

					// The tracker runs the perform delegate and then the completed delegate with
					// this same state object, which carries the callback and userState through to
					// completion.
					_AsyncTaskTracker.PerformTask(asyncState, UpdateOrganizationTypeAsyncPerformTask, UpdateOrganizationTypeAsyncCompleted);
				}
				catch (Exception ex)
				{
					Trace.Tracker.exception(ex);
					throw;
				}
			}
		}
		
		private void UpdateOrganizationTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (Trace.Tracker.scope())
			{
				Trace.Tracker.status("Invoked.");

				try
				{
				    // Exceptions are logged and rethrown; the completion step reports the failure
				    // through asyncState.Exception instead of a throw on the caller's thread.
				    this.UpdateOrganizationTypeImpl(asyncState._OrganizationType);
				}
				catch (Exception ex)
				{
					Trace.Tracker.exception(ex);
					throw;
				}
			}
		}

		private void UpdateOrganizationTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The completion args take the exception, cancel flag and user state from the
				// state object as they stand after the perform step.
				var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedArgs, Trace.Tracker);
			}
		}

		/// <summary>
		/// Sends five positional parameters in a fixed order (Id, Name, AdminEditable, Version,
		/// then one integer output), so the order of the Add calls must match the stored procedure.
		/// Each nullable input is sent as StringNull with no value when null; otherwise it is sent
		/// as text, e.g. Id 42 becomes Integer "42".
		/// </summary>
		private void UpdateTitleImpl(Title title)
		{
			var transactionData = new TransactionData();
			transactionData.ProcedureName = "UpdateTitle";
			transactionData.TransactionName = "spintx_update_Title";

			var tp = new TransactionParameter();
			tp.Type = ParameterType.In;
			
			// A null Id is sent as a typed null rather than being skipped, which keeps the
			// following parameters in their positions.
			if (title.Id == null)
			{
				tp.DataType = ParameterDataType.StringNull;
			}
			
			else
			{
				tp.DataType = ParameterDataType.Integer;
				tp.Value = title.Id.ToString();
			}
			
			transactionData.Parameters.Add(tp);

			var tp1 = new TransactionParameter();
			tp1.Type = ParameterType.In;

			if (title.Name == null)
			{
				tp1.DataType = ParameterDataType.StringNull;
			}
			

			
			else
			{
				tp1.DataType = ParameterDataType.String;
				tp1.Value = title.Name.ToString();
			}
			
			transactionData.Parameters.Add(tp1);

			var tp2 = new TransactionParameter();
			tp2.Type = ParameterType.In;
			
			if (title.AdminEditable == null)
			{
				tp2.DataType = ParameterDataType.StringNull;
			}
			
			else
			{
				tp2.DataType = ParameterDataType.Integer;
				tp2.Value = title.AdminEditable.ToString();
			}
			
			transactionData.Parameters.Add(tp2);

			var tp3 = new TransactionParameter();
			tp3.Type = ParameterType.In;
			
			if (title.Version == null)
			{
				tp3.DataType = ParameterDataType.StringNull;
			}
			
			else
			{
				tp3.DataType = ParameterDataType.Integer;
				tp3.Value = title.Version.ToString();
			}
			
			transactionData.Parameters.Add(tp3);

			// Output parameter; the result is read back from transactionData.ResultSet, not from
			// this object.
			var tp4 = new TransactionParameter();
			// The Out parameter gets a type but no value; the procedure fills it in.
			tp4.Type = ParameterType.Out;
			tp4.DataType = ParameterDataType.Integer;
			
			transactionData.Parameters.Add(tp4);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",  transactionData.TransactionName, transactionData);
			
			
			// The encrypted token is attached only when the session has a web requestor callback
			// with a non-empty access token; otherwise the transaction goes out without one.
			if (_Session.WebRequestorCallback != null && !string.IsNullOrEmpty(_Session.WebRequestorCallback.AccessToken))
			{
				var helper = new IceLibTransactionHelper(this._Session);
				transactionData.WebRequestorToken = helper.EncryptedICAuthToken;
			}

			// Execute takes the data by ref, so everything read afterwards (ResultSet,
			// WarningMessage) comes from the object it leaves behind.
			if( TransactionClient.Execute(ref transactionData) )
			{
				Trace.Tracker.note("Output parameters: ");
				
				// Row index 4 lines up with tp4, the fifth parameter added; column 2 is compared
				// against a data type code and column 3 holds the returned value. Fewer than five
				// rows is treated as a malformed result.
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					// An IntegerNull type in column 2 means the procedure returned no success
					// code, which is logged and accepted as success.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						Trace.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						long errorCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
						Trace.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", errorCode);
						// The scope is reset before the check because
						// CheckSuccessCodeAndThrowIfError throws for every code except Success,
						// and the reset at the end would then be skipped.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						CheckSuccessCodeAndThrowIfError(this._Session.CultureInfo, errorCode);
					}
					else
					{
						Trace.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
					
					Trace.Tracker.note(@"Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					// LastError keeps the detailed row-count message, while the exception carries
					// only the generic data-format string.
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				TransactionClient.TransactionSettingsTransactionScope.Reset();		
			
				return;
			}
			else
			{
				// A false return from Execute means the transaction itself failed; the server's
				// WarningMessage goes to the log and LastError, not into the exception text.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				var ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				Trace.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw ex;
			}
		}
		
		public void UpdateTitle(Title title)
		{

			using (TraceContext.SessionIdFromSession(_Session))
			using (Trace.Tracker.scope())
			{
				Trace.Tracker.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(title, "title");
					// Only the title reference is checked for null; null fields inside it are sent
					// as typed nulls by UpdateTitleImpl.
					this.UpdateTitleImpl(title);
				}
				catch (Exception ex)
				{
					Trace.Tracker.exception(ex);
					throw;
				}
			}
		}
		
		public void UpdateTitleAsync(Title title, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				Trace.Tracker.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(title, "title");

					// The title travels to the perform step in the state object and is read back
					// as asyncState._Title.
					var asyncState = new AsyncTrackerAdminState(title, taskId, completedCallback, userState);

					_AsyncTaskTracker.PerformTask(asyncState, UpdateTitleAsyncPerformTask, UpdateTitleAsyncCompleted);
				}
				catch (Exception ex)
				{
					Trace.Tracker.exception(ex);
					throw;
				}
			}
		}
		
		private void UpdateTitleAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (Trace.Tracker.scope())
			{
				Trace.Tracker.status("Invoked.");

				try
				{
				    this.UpdateTitleImpl(asyncState._Title);
				}
				catch (Exception ex)
				{
					Trace.Tracker.exception(ex);
					throw;
				}
			}
		}

		private void UpdateTitleAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedArgs, Trace.Tracker);
			}
		}
		
		/// <summary>
		/// Fills in scope settings (provider, read-write, row limit 0, RequestType.Requires) only
		/// where each is still at its default, so a value the caller set on the shared scope
		/// beforehand wins. It sends three inputs in order: user id, checksum, viewable users. No
		/// output is read; success rests on Execute's return value alone.
		/// </summary>
		private void UpdateUserSecurityImpl(string ICUserId, long securityChecksum, string viewableUsers)
		{
			var transactionData = new TransactionData();
			transactionData.ProcedureName = "UpdateUserSecurity";
			transactionData.TransactionName = "spintx_UpdateUserSecurity";
			
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
			}
			
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
			}
			
			if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
			{
				TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
			}
			
			if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			{
				TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
			}

			var tp = new TransactionParameter();
			tp.Type = ParameterType.In;
			
			// A null ICUserId leaves Value unset but still declares String, unlike the StringNull
			// used for titles; the public wrappers reject null before reaching here.
			if (ICUserId != null)
			{
				tp.Value = ICUserId.ToString();
			}
			
			tp.DataType = ParameterDataType.String;
			
			transactionData.Parameters.Add(tp);

			var tp1 = new TransactionParameter();
			tp1.Type = ParameterType.In;
			
			// The checksum is a non-nullable long, so it is always sent, e.g. 12345 becomes
			// "12345".
			tp1.Value = securityChecksum.ToString();
			
			tp1.DataType = ParameterDataType.Integer;
			
			transactionData.Parameters.Add(tp1);

			var tp2 = new TransactionParameter();
			tp2.Type = ParameterType.In;
			
			if (viewableUsers != null)
			{
				tp2.Value = viewableUsers.ToString();
			}
			
			tp2.DataType = ParameterDataType.String;
			
			transactionData.Parameters.Add(tp2);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",  transactionData.TransactionName, transactionData);
			
			
			if (_Session.WebRequestorCallback != null && !string.IsNullOrEmpty(_Session.WebRequestorCallback.AccessToken))
			{
				var helper = new IceLibTransactionHelper(this._Session);
				transactionData.WebRequestorToken = helper.EncryptedICAuthToken;
			}

			if( TransactionClient.Execute(ref transactionData) )
			{
				// Success path resets the shared scope so the defaults-only overrides above apply
				// again on the next call.
				TransactionClient.TransactionSettingsTransactionScope.Reset();		
			
				return;
			}
			else
			{
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				var ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				Trace.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw ex;
			}
		}
		
		public void UpdateUserSecurity(string ICUserId, long securityChecksum, string viewableUsers)
		{

			using (TraceContext.SessionIdFromSession(_Session))
			using (Trace.Tracker.scope())
			{
				Trace.Tracker.status("Invoked.");

				try
				{
					// Both strings are required, but securityChecksum can take any long value,
					// including zero and negative numbers.
					Guard.ArgumentNotNull(ICUserId, "ICUserId");
					Guard.ArgumentNotNull(viewableUsers, "viewableUsers");
					this.UpdateUserSecurityImpl(ICUserId, securityChecksum, viewableUsers);
				}
				catch (Exception ex)
				{
					Trace.Tracker.exception(ex);
					throw;
				}
			}
		}
		
		public void UpdateUserSecurityAsync(string ICUserId, long securityChecksum, string viewableUsers, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				Trace.Tracker.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(ICUserId, "ICUserId");
					Guard.ArgumentNotNull(viewableUsers, "viewableUsers");

					// The arguments are stored positionally as _StringValue, _LongValue and
					// _StringValue2; the perform step must read them back in this same order.
					var asyncState = new AsyncTrackerAdminState(ICUserId, securityChecksum, viewableUsers, taskId, completedCallback, userState);

					_AsyncTaskTracker.PerformTask(asyncState, UpdateUserSecurityAsyncPerformTask, UpdateUserSecurityAsyncCompleted);
				}
				catch (Exception ex)
				{
					Trace.Tracker.exception(ex);
					throw;
				}
			}
		}
		
		private void UpdateUserSecurityAsyncPerformTask(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (Trace.Tracker.scope())
			{
				Trace.Tracker.status("Invoked.");

				try
				{
				    this.UpdateUserSecurityImpl(asyncState._StringValue, asyncState._LongValue, asyncState._StringValue2);
				}
				catch (Exception ex)
				{
					Trace.Tracker.exception(ex);
					throw;
				}
			}
		}

		private void UpdateUserSecurityAsyncCompleted(AsyncTrackerAdminState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

				EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedArgs, Trace.Tracker);
			}
		}

		/// <summary>
		/// Encodes the flag set as a product of distinct primes: Interactions 3, Individuals 5,
		/// Locations 7, Organizations 11. For example, Interactions|Locations gives 1*3*7 = 21, and
		/// All gives 0.
		/// </summary>
		internal static long ConvertToInternalAppliesTo(AppliesToTypes? types)
		{
			using (Trace.Tracker.scope())
			{
				// With a null argument every lifted & comparison below is false, so llAppliesTo
				// stays 1 and the method falls through to the warning and returns 0.
				if (types == AppliesToTypes.All && types != null)
				{
					return 0;
				}
				else
				{
					long llAppliesTo = 1;

					if ((types & AppliesToTypes.Interactions) == AppliesToTypes.Interactions)
					{
						llAppliesTo = llAppliesTo * (long)3;
					}
					if ((types & AppliesToTypes.Individuals) == AppliesToTypes.Individuals)
					{
						llAppliesTo = llAppliesTo * (long)5;
					}
					if ((types & AppliesToTypes.Locations) == AppliesToTypes.Locations)
					{
						llAppliesTo = llAppliesTo * (long)7;
					}
					if ((types & AppliesToTypes.Organizations) == AppliesToTypes.Organizations)
					{
						llAppliesTo = llAppliesTo * (long)11;
					}

					// A product of 1 means no known flag was set, which maps to 0, the same code
					// All uses.
					if (llAppliesTo == 1)
					{
						Trace.Tracker.warning("An unsupported value was passed in.  Defaulting to AppliesToTypes.All");
						llAppliesTo = 0;
					}

					return llAppliesTo;
				}
			}
		}

		/// <summary>
		/// Reverses ConvertToInternalAppliesTo by testing divisibility by each prime. For example,
		/// 21 is divisible by 3 and 7, giving Interactions|Locations, and 35 gives
		/// Individuals|Locations. Zero returns All at once.
		/// </summary>
		internal static AppliesToTypes ConvertToAppliesTo(long appliesTo)
		{
			using (Trace.Tracker.scope())
			{
				if (appliesTo == 0)
				{
					return AppliesToTypes.All;
				}
				else
				{
					// All serves as the marker for nothing matched yet, so the first matching
					// prime replaces it instead of being OR-ed onto it.
					AppliesToTypes types = AppliesToTypes.All;
					bool bFoundIt = false;

					// C# % keeps the sign of the dividend, so a negative value such as -15 still
					// decodes as Interactions|Individuals.
					if ((appliesTo % (long)3) == 0)
					{
						bFoundIt = true;
						types = AppliesToTypes.Interactions;
					}
					if ((appliesTo % (long)5) == 0)
					{
						bFoundIt = true;
						if (types == AppliesToTypes.All)
						{
							types = AppliesToTypes.Individuals;
						}
						else
						{
							types = types | AppliesToTypes.Individuals;
						}
					}
					if ((appliesTo % (long)7) == 0)
					{
						bFoundIt = true;
						if (types == AppliesToTypes.All)
						{
							types = AppliesToTypes.Locations;
						}
						else
						{
							types = types | AppliesToTypes.Locations;
						}
					}
					if ((appliesTo % (long)11) == 0)
					{
						bFoundIt = true;
						if (types == AppliesToTypes.All)
						{
							types = AppliesToTypes.Organizations;
						}
						else
						{
							types = types | AppliesToTypes.Organizations;
						}
					}

					// A value with none of the four primes as a factor, such as 2 or 13, falls
					// back to All with a warning rather than throwing.
					if (bFoundIt == false)
					{
						Trace.Tracker.warning("An unsupported value was passed in.  Defaulting to AppliesToTypes.All");
						types = AppliesToTypes.All;
					}

					return types;
				}
			}
		}
		
		/// <summary>
		/// Returns normally only for ExtendedErrorCode.Success. Every other value, including codes
		/// outside the listed members, throws an IceLibException whose message is loaded for the
		/// given culture.
		/// </summary>
		internal static void CheckSuccessCodeAndThrowIfError(System.Globalization.CultureInfo cultureInfo, long successCode)
		{
			var eCode = (ExtendedErrorCode)successCode;
			switch (eCode)
			{
				case ExtendedErrorCode.Other:
					throw new IceLibException(Localization.LoadString(cultureInfo, "UNSPECIFIED_ERROR"));
				case ExtendedErrorCode.Success:
					break;
				case ExtendedErrorCode.RecordNotFound:
					throw new IceLibException(Localization.LoadString(cultureInfo, "RECORD_NOT_FOUND_ERROR"));
				case ExtendedErrorCode.RecordChanged:
					throw new IceLibException(Localization.LoadString(cultureInfo, "RECORD_CHANGED_ERROR"));
				case ExtendedErrorCode.RecordDeactivated:
					throw new IceLibException(Localization.LoadString(cultureInfo, "RECORD_DEACTIVATED_ERROR"));
				// Any code outside the named members lands here as an unknown error instead of
				// being mistaken for success.
				default:
					throw new IceLibException(Localization.LoadString(cultureInfo, "UNKNOWN_ERROR"));
			}
		}
		
	}
}
