/*
 * Inserts tracker locations and organization addresses by filling parameter lists for
 * stored-procedure transactions and running them through TransactionClient. There are synchronous
 * entry points and asynchronous perform/completed pairs. Each public method opens session trace
 * scopes, checks its argument, then hands off to an Impl method. The Impl method adds In
 * parameters in a fixed order, executes the transaction and resets the shared TransactionClient
 * scope. On the asynchronous path the input goes into an AsyncTrackerUserState and
 * _AsyncTaskTracker runs a perform step, which writes the result into that state, then a completed
 * step, which raises the caller's callback with it. Failures are traced and rethrown, and
 * transaction failures also store a message in TransactionClient.LastError.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser  
	{
		/// <summary>
		/// Perform step of the location interaction address async pair. It stores the long ID
		/// returned by AddLocationInteractionAddressImpl in the state's _LongReturn, where
		/// AddLocationInteractionAddressAsyncCompleted reads it when building its event args.
		/// </summary>
		private void AddLocationInteractionAddressAsyncPerformTask(TrackerUser.AsyncTrackerUserState asyncState)
		{
			// The session and task-ID contexts are rebuilt from the state, so trace lines written
			// in this step carry the task ID recorded when the task was queued.
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
			{
				// Marks the start of the perform step inside the Tracker scope, tagged with the
				// task ID set just above.
				PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

				try
				{
					// _LongReturn is assigned only when the Impl call returns; if it throws, the
					// assignment never runs and the field keeps its earlier value.
					asyncState._LongReturn = AddLocationInteractionAddressImpl(asyncState._LocationInteractionAddress);
				}
				catch (System.Exception exc)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
					// A bare throw keeps the original stack trace, so the failure reaches whatever
					// invoked this step; the catch only adds a trace entry.
					throw;
				}
			}
		}

		/// <summary>
		/// Completed step of the location interaction address pair. It runs under the same task ID
		/// as the perform step and reports the stored long result to the caller.
		/// </summary>
		private void AddLocationInteractionAddressAsyncCompleted(TrackerUser.AsyncTrackerUserState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The event args combine the stored _LongReturn with the state's Exception,
				// Cancelled and UserState, so one object tells the callback both the result and
				// how the task ended.
				var e = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The long-ID callback held on the state is raised with this TrackerUser as
				// sender, through EventHelper.SafeRaise under the Tracker trace topic.
				PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, e, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
			}
		}

		/// <summary>
		///  Handles implementation of <see cref="PELMEDEX.IceLib.Tracker.TrackerUser.AddLocation" />.
		/// </summary>
		/// <param name="location">The Location to add.</param>
		/// <returns>New location ID.</returns>
		/// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown when there was an error executing the transaction.</exception>
		/// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown when the transaction could not be completed successfully due at least one warning error.</exception>
		private string AddLocationImpl(Location location)
		{
			// The ID comes from CreateId before any transaction work. It is sent as the first In
			// parameter and returned unchanged on success; nothing is read back from the result
			// set for it.
			string newId = CreateId();

			//
			// BEGIN Transaction Service section
			//
			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData transactionData = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData();

			// The transaction name set next is the one written to the verbose trace before
			// execution and shown in its message.
			transactionData.ProcedureName = "InsertLocation";
			transactionData.TransactionName = "spintx_insert_location";

			// Ensure a provider is set.
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
			{
				// The provider is overridden only while the shared scope still holds the default
				// value, so a provider already placed on the scope by other code is kept.
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}

			// Every parameter follows one pattern: direction In; when the source value is null, a
			// null-capable data type and no Value; otherwise a typed String carrying the value's
			// ToString() text.
			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// No parameter gets a name, so the order in which they are added to the collection is
			// the only thing that places them; keep the sequence when adding or removing fields.
			if (newId == null)
			{
				paramId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramId.Value = newId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramId);

			// OrganizationId is handled like the ID above: StringNull with no Value when null,
			// otherwise String with its text.
			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramOrganizationId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramOrganizationId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (location.OrganizationId == null)
			{
				paramOrganizationId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramOrganizationId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramOrganizationId.Value = location.OrganizationId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramOrganizationId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramName = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramName.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// A null Name goes as StringNull. An empty Name is not null, so it takes the String
			// branch and is sent as an empty string.
			if (location.Name == null)
			{
				paramName.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramName.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramName.Value = location.Name.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramName);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramIsActive = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramIsActive.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// Flags follow their own rule: a null flag is typed Boolean with no Value, while a set
			// flag is typed String and carries its ToString() text, which for a bool is "True" or
			// "False".
			if (location.IsActive == null)
			{
				paramIsActive.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Boolean;
			}
			else
			{
				paramIsActive.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramIsActive.Value = location.IsActive.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramIsActive);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramIsPrivate = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramIsPrivate.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// IsPrivate uses the same flag rule as IsActive above.
			if (location.IsPrivate == null)
			{
				paramIsPrivate.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Boolean;
			}
			else
			{
				paramIsPrivate.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramIsPrivate.Value = location.IsPrivate.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramIsPrivate);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramOwnerId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramOwnerId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// OwnerId, ExternalId, ExternalSource, ApplicationLocationId and UnknownIndividualId
			// below all use the plain string pattern.
			if (location.OwnerId == null)
			{
				paramOwnerId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramOwnerId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramOwnerId.Value = location.OwnerId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramOwnerId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramExternalId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramExternalId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (location.ExternalId == null)
			{
				paramExternalId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramExternalId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramExternalId.Value = location.ExternalId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramExternalId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramExternalSource = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramExternalSource.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (location.ExternalSource == null)
			{
				paramExternalSource.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramExternalSource.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramExternalSource.Value = location.ExternalSource.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramExternalSource);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramSiteId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramSiteId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// Integer fields use Integer in both branches, so only whether Value is set separates
			// null from a real number. A set value travels as text; a SiteId of 42 becomes "42".
			if (location.SiteId == null)
			{
				paramSiteId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
			}
			else
			{
				paramSiteId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
				paramSiteId.Value = location.SiteId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramSiteId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramApplicationLocationId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramApplicationLocationId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (location.ApplicationLocationId == null)
			{
				paramApplicationLocationId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramApplicationLocationId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramApplicationLocationId.Value = location.ApplicationLocationId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramApplicationLocationId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramUnknownIndividualId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramUnknownIndividualId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (location.UnknownIndividualId == null)
			{
				paramUnknownIndividualId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramUnknownIndividualId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramUnknownIndividualId.Value = location.UnknownIndividualId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramUnknownIndividualId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramModifyDateTime = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramModifyDateTime.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// A null date stays typed DateTime and sends no Value.
			if (location.ModifyDateTime == null)
			{
				paramModifyDateTime.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.DateTime;
			}
			else
			{
				paramModifyDateTime.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.DateTime;
				// Dates use the invariant culture and a year-month-day pattern followed by 24-hour
				// time with milliseconds. The backslashes keep the dashes, colons and dot literal
				// whatever the current culture.
				paramModifyDateTime.Value = location.ModifyDateTime.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramModifyDateTime);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramVersion = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramVersion.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// Version uses the integer pattern, like SiteId.
			if (location.Version == null)
			{
				paramVersion.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
			}
			else
			{
				paramVersion.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
				paramVersion.Value = location.Version.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramVersion);

			// The whole parameter list is dumped at verbose level before execution, which shows
			// the exact order and values the procedure received.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

			// Execute the transaction with the data
			bool TransactionSuccess = TransactionClient.Execute(ref transactionData);

			// Reset transaction scope
			TransactionClient.TransactionSettingsTransactionScope.Reset();

			// Reset has already run at this point, so the failure branch needs none of its own.
			// The thrown exception carries only TransactionExecutionErrorString, while the
			// procedure's WarningMessage goes to the trace and to TransactionClient.LastError.
			if (!TransactionSuccess)
			{
				// The message is read from transactionData after Execute, which took it by ref and
				// may have written the warning into it.
				IceLibException transactionError = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw transactionError;
			}

			// On success this returns the locally created ID, which is null if CreateId returned
			// null; that case was sent to the procedure as StringNull.
			return newId;
		}

		/// <summary>
		///  Adds a new <see cref="Tracker.Location" /> item to Tracker.
		/// </summary>
		/// <param name="location">The new location to add to Tracker.</param>
		/// <returns>Location ID <see cref="string"/></returns>
		/// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown when there was an error executing the transaction.</exception>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		
		public string AddLocation(Location location)
		{
			// Session context and a Tracker scope wrap the whole call. Because the guard sits
			// inside the try, any exception it raises is traced by the catch and rethrown like a
			// transaction failure.
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
			{
				PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

				try
				{
					PELMEDEX.Guard.ArgumentNotNull(location, nameof(location));

					// The synchronous call runs AddLocationImpl on the calling thread and returns
					// its ID directly; no task ID is created on this path.
					return AddLocationImpl(location);
				}
				catch (System.Exception exc)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
					throw;
				}
			}
		}

		/// <summary>
		/// Queues AddLocationImpl on _AsyncTaskTracker and returns without waiting. The new string
		/// ID reaches completedCallback in NewIdCompletedEventArgs&lt;string&gt;, together with the
		/// state's exception, cancel flag and the userState passed here.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		public void AddLocationAsync(Location location, System.EventHandler<NewIdCompletedEventArgs<string>> completedCallback, object userState)
		{
			// The task ID is made before the trace contexts open. The same ID then tags this
			// call's trace lines and, through the state, those of the perform and completed steps.
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
			{
				PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

				try
				{
					// The argument is checked before anything is queued, so a null location fails
					// here, in the caller's own call, instead of being reported through
					// completedCallback.
					PELMEDEX.Guard.ArgumentNotNull(location, nameof(location));

					// The state carries the location, task ID, callback and userState, and it is
					// the single object both later steps share.
					var state = new TrackerUser.AsyncTrackerUserState(location, taskId, completedCallback, userState);
					// The perform step fills _StringReturn and the completed step reads it. Both
					// must therefore receive this same state object, which is why they are passed
					// together with it.
					_AsyncTaskTracker.PerformTask(state, AddLocationAsyncPerformTask, AddLocationAsyncCompleted);
				}
				catch (System.Exception exc)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
					throw;
				}
			}
		}

		/// <summary>
		/// Perform step of the location pair. It runs AddLocationImpl on the location saved in the
		/// state and stores the string ID for AddLocationAsyncCompleted.
		/// </summary>
		private void AddLocationAsyncPerformTask(TrackerUser.AsyncTrackerUserState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
			{
				PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

				try
				{
					// If AddLocationImpl throws, _StringReturn is not assigned, and the rethrow
					// below lets the failure propagate out of this step.
					asyncState._StringReturn = AddLocationImpl(asyncState._Location);
				}
				catch (System.Exception exc)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
					throw;
				}
			}
		}

		/// <summary>
		/// Completed step of the location pair, logged under the task ID stored in the state.
		/// </summary>
		private void AddLocationAsyncCompleted(TrackerUser.AsyncTrackerUserState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The stored string ID is packaged with the state's Exception, Cancelled and
				// UserState, in the same shape as the long-ID completion above.
				var e = new NewIdCompletedEventArgs<string>(asyncState._StringReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// Raised on the string-ID callback field of the state, not the long one used by
				// the interaction address pair.
				PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._NewStringIdCompletedCallback, this, e, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
			}
		}

		/// <summary>
		///  Handles implementation of <see cref="PELMEDEX.IceLib.Tracker.TrackerUser.AddOrganizationAddress" />.
		/// </summary>
		/// <param name="organizationAddress">The OrganizationAddress to add.</param>
		/// <returns>New Ci3 ID from database.</returns>
		/// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown when the transaction executed successfully but the database did not return the correct output parameter.</exception>
		/// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown when there was an error executing the transaction.</exception>
		/// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown when the transaction could not be completed successfully due at least one warning error.</exception>
		private long AddOrganizationAddressImpl(OrganizationAddress organizationAddress)
		{

			//
			// BEGIN Transaction Service section
			//
			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData transactionData = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionData();

			// Unlike AddLocationImpl, no ID is created locally. The procedure receives thirteen In
			// parameters and then one Out parameter, and the new ID is read back from the result
			// set.
			transactionData.ProcedureName = "InsertOrganizationAddress";
			transactionData.TransactionName = "spintx_insert_orgaddress";

			// Ensure a provider is set.
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == PELMEDEX.IceLib.Data.TransactionBuilder.TransactionSettingDefaults.Provider)
			{
				// The same conditional provider override as in AddLocationImpl, applied to the
				// shared scope that is reset after execution.
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}

			// The address parameters use the same null patterns as the location ones: Integer for
			// IDs, String or StringNull for text, Boolean or String for flags, and DateTime for
			// the insert date.
			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramAddressInstanceId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramAddressInstanceId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// AddressInstanceId and AddressTypeId are integers; a null sends Integer with no
			// Value.
			if (organizationAddress.AddressInstanceId == null)
			{
				paramAddressInstanceId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
			}
			else
			{
				paramAddressInstanceId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
				paramAddressInstanceId.Value = organizationAddress.AddressInstanceId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramAddressInstanceId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramAddressTypeId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramAddressTypeId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.AddressTypeId == null)
			{
				paramAddressTypeId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
			}
			else
			{
				paramAddressTypeId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
				paramAddressTypeId.Value = organizationAddress.AddressTypeId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramAddressTypeId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramOrganizationId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramOrganizationId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.OrganizationId == null)
			{
				paramOrganizationId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramOrganizationId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramOrganizationId.Value = organizationAddress.OrganizationId.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramOrganizationId);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramStreetAddress = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramStreetAddress.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// The address text fields from here through Country all use the String/StringNull
			// pattern.
			if (organizationAddress.StreetAddress == null)
			{
				paramStreetAddress.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramStreetAddress.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramStreetAddress.Value = organizationAddress.StreetAddress.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramStreetAddress);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramCity = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramCity.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.City == null)
			{
				paramCity.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramCity.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramCity.Value = organizationAddress.City.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramCity);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramState = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramState.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.State == null)
			{
				paramState.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramState.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramState.Value = organizationAddress.State.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramState);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramZip = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramZip.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.Zip == null)
			{
				paramZip.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramZip.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramZip.Value = organizationAddress.Zip.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramZip);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramCountry = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramCountry.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.Country == null)
			{
				paramCountry.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.StringNull;
			}
			else
			{
				paramCountry.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramCountry.Value = organizationAddress.Country.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramCountry);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramIsDefault = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramIsDefault.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			// The three default flags follow the flag rule: a null flag is typed Boolean with no
			// Value, and a set flag is sent as String text.
			if (organizationAddress.IsDefault == null)
			{
				paramIsDefault.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Boolean;
			}
			else
			{
				paramIsDefault.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramIsDefault.Value = organizationAddress.IsDefault.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramIsDefault);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramIsDefaultAddressForLocation = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramIsDefaultAddressForLocation.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.IsDefaultAddressForLocation == null)
			{
				paramIsDefaultAddressForLocation.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Boolean;
			}
			else
			{
				paramIsDefaultAddressForLocation.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramIsDefaultAddressForLocation.Value = organizationAddress.IsDefaultAddressForLocation.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramIsDefaultAddressForLocation);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramIsDefaultAddressForIndividual = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramIsDefaultAddressForIndividual.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.IsDefaultAddressForIndividual == null)
			{
				paramIsDefaultAddressForIndividual.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Boolean;
			}
			else
			{
				paramIsDefaultAddressForIndividual.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.String;
				paramIsDefaultAddressForIndividual.Value = organizationAddress.IsDefaultAddressForIndividual.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramIsDefaultAddressForIndividual);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramSystemInsertDate = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramSystemInsertDate.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.SystemInsertDate == null)
			{
				paramSystemInsertDate.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.DateTime;
			}
			else
			{
				paramSystemInsertDate.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.DateTime;
				// The insert date uses the same invariant millisecond pattern as ModifyDateTime in
				// AddLocationImpl.
				paramSystemInsertDate.Value = organizationAddress.SystemInsertDate.Value.ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss\\.fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramSystemInsertDate);

			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramVersion = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramVersion.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.In;

			if (organizationAddress.Version == null)
			{
				paramVersion.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
			}
			else
			{
				paramVersion.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;
				paramVersion.Value = organizationAddress.Version.ToString();
			}

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramVersion);

			// The Out parameter is added last, making it the fourteenth entry, at zero-based index
			// 13. That matches the hard-coded row 13 read below; adding a parameter before it
			// would move it away from that row.
			PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter paramNewId = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter();
			paramNewId.Type = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterType.Out;
			// The Out parameter gets no Value; only its direction and Integer type are set before
			// execution.
			paramNewId.DataType = PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.Integer;

			// Add new transaction parameter to the collection
			transactionData.Parameters.Add(paramNewId);

			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

			// newId is assigned only on the success path; both failure branches throw before it is
			// used.
			long newId;

			// Execute the transaction with the data
			if (TransactionClient.Execute(ref transactionData))
			{
				
				//
				// Parse Output Parameters
				//
				TraceTopics.Tracker.note("Output parameters: ");

				// Starts at 0, and 0 is what the method returns when the output comes back marked
				// null or with an empty value.
				newId = 0;
				// If new id of interaction found in output parameters, return
				if (transactionData.ResultSet.Tables[0].Rows.Count > 13)
				{
					// Column 2 of row 13 is converted to a number and compared with the
					// IntegerNull data type value; a match means the output is null, and newId
					// stays 0. Otherwise column 3 is tried.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)PELMEDEX.IceLib.Data.TransactionBuilder.ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
					}
					else if (transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0)
					{
						// Column 3 holds the returned value, converted with Convert.ToInt64; a
						// value of "1057" gives 1057. Reaching this line requires non-empty text
						// in that column.
						newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][3]);
						TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", newId);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[13][3])");
					}
				}
				// If we hit here, results datatable unparsable
				else
				{
					// Reset transaction scope
					TransactionClient.TransactionSettingsTransactionScope.Reset();

					// A row count of 13 or fewer means row 13 does not exist. The scope is reset
					// first, then LastError records the count, such as "Row count is 12.", while
					// the exception carries only DataFormatErrorString.
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Reset transaction scope
				TransactionClient.TransactionSettingsTransactionScope.Reset();

				// Reset runs before returning, so the success path leaves the shared scope in the
				// same state as both failure paths.
				return newId;
			}
			else
			{

				// Reset transaction scope
				TransactionClient.TransactionSettingsTransactionScope.Reset();

				// On an Execute failure the scope is reset first, then the exception carries
				// TransactionExecutionErrorString, and the procedure's WarningMessage goes to the
				// trace and to LastError.
				IceLibException transactionError = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw transactionError;
			}
		}

		/// <summary>
		///  Adds a new <see cref="Tracker.OrganizationAddress" /> item to Tracker.
		/// </summary>
		/// <param name="organizationAddress">The new organization address to add to Tracker.</param>
		/// <returns>Organization Address ID <see cref="long"/></returns>
		/// <exception cref="PELMEDEX.IceLib.IceLibException">Thrown when there was an error executing the transaction.</exception>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		public long AddOrganizationAddress(OrganizationAddress organizationAddress)
		{
			// Synchronous entry point only; this address insert has no async pair here. It follows
			// the same trace, guard and rethrow wrapper as AddLocation.
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
			{
				PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

				try
				{
					PELMEDEX.Guard.ArgumentNotNull(organizationAddress, nameof(organizationAddress));

					return AddOrganizationAddressImpl(organizationAddress);
				}
				catch (System.Exception exc)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
					throw;
				}
			}
		}
	}
}
