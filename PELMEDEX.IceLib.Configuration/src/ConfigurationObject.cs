/*
 * Base classes for configuration objects whose state lives in a swappable ICacheData instance that
 * subclasses store behind the CacheData property. An editable object forks that state by cloning
 * it in PrepareForEdit; Commit calls Commit on the clone and CancelEdit drops it, and both then
 * switch CacheData to whatever GetOriginalCacheData returns. Delete sends a request through
 * whichever provider the cache data carries and turns failure results into exceptions. Validators
 * come from a metadata registry or, on a miss, from an XML request built here and parsed from the
 * provider's reply. Each public call wraps an internal Impl method in session tracing and logs
 * then rethrows failures, and each async variant runs the same Impl through an AsyncTaskTracker
 * and reports to a callback.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Properties for a specific Configuration Object in Interaction Administrator.
	/// </summary>
	public abstract class ConfigurationObject
	{
		/// <summary>
		/// Reassigned by PrepareForEditImpl, CancelEditImpl and CommitImpl, so methods copy it into
		/// a local first and lock that local; otherwise the lock and the later reads could touch
		/// different instances once the property is swapped inside the lock.
		/// </summary>
		internal abstract ICacheData CacheData
		{
			set;
			get;
		}

		/// <summary>
		/// Per-instance id written into every trace line so the messages of one object can be
		/// matched up; it plays no part in configuration logic.
		/// </summary>
		internal readonly InstanceId _InstanceId = new InstanceId();

		/// <summary>
		/// The id argument is used only for the trace message and is not stored; the real id is
		/// read from CacheData.
		/// </summary>
		internal ConfigurationObject(ConfigurationId configurationIdForTracing)
		{
			TraceTopics.Configuration.verbose("Constructing {} object. ConfigurationId='{}' InstanceId={}", GetType().Name, configurationIdForTracing, _InstanceId);
		}

		/// <summary>
		/// If true, this object is a new object that has not been saved yet.
		/// </summary>
		public bool IsNewObject
		{
			get
			{
				bool isNewObject = false;

				// Read once so the null check, the lock and the read all use the same instance;
				// with no cache data the object reports false.
				ICacheData cacheData = CacheData;
				if (cacheData != null)
				{
					lock (cacheData)
					{
						isNewObject = cacheData.IsNewObject;
					}
				}

				return isNewObject;
			}
		}

		/// <summary>
		/// Returns the string representation of the object in the form of [typename: 'id'].
		/// </summary>
		/// <returns>The string representation of the object.</returns>
		public override string ToString()
		{
			// Unlike IsNewObject there is no null check here, so this assumes CacheData has been
			// set.
			return "[" + GetType().Name + ": '" + CacheData.Id + "']";
		}
	}

	/// <summary>
	/// Properties for a specific Configuration Object in Interaction Administrator.
	/// </summary>
	public abstract class ListConfigurationObject : ConfigurationObject
	{
		/// <summary>
		/// Create a new instance of the ListConfigurationObject.
		/// </summary>
		internal ListConfigurationObject(ConfigurationId configurationIdForTracing) : base(configurationIdForTracing)
		{
		}

		/// <summary>
		/// The unique 'id' of this object.
		/// </summary>
		public ConfigurationId ConfigurationId
		{
			get
			{
				// Reads the current cache data, so after PrepareForEdit this is the clone's id and
				// reflects any SetConfigurationId call made since, while OriginalConfigurationId
				// below keeps the pre-edit value.
				return CacheData.Id;
			}
		}

		/// <summary>
		/// The unique 'id' of this object before any changes were made.
		/// </summary>
		public ConfigurationId OriginalConfigurationId
		{
			get
			{
				return CacheData.OriginalId;
			}
		}
	}

	/// <summary>
	/// Properties for a specific Configuration Object in Interaction Administrator.
	/// </summary>
	/// <typeparam name="TPropertyEnum"></typeparam>
	public abstract class EditableListConfigurationObject<TPropertyEnum> : ListConfigurationObject where TPropertyEnum : struct
	{
		/// <summary>
		/// True from the moment PrepareForEditImpl installs a clone until Commit or CancelEdit
		/// switches back; it stops a second PrepareForEdit from cloning the clone.
		/// </summary>
		bool _CacheDataForkedForEdit;
		/// <summary>
		/// Both fields come from the wire-details lookup in the constructor and keep their default
		/// values (null for the string) when that lookup fails.
		/// </summary>
		readonly InternalAdminObjectType _AdminObjectType;
		readonly string _XmlTypeValue;

		/// <summary>
		/// Holds one async call's data: the constructor used decides which callback is set, and
		/// _Validators is filled by the validators work delegate and read by its completion
		/// delegate.
		/// </summary>
		class AsyncConfigurationState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly EventHandler<GetValidatorsCompletedEventArgs<TPropertyEnum>> _GetValidatorsCallback;
			public System.Collections.Generic.IDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<PELMEDEX.IceLib.Configuration.Validators.Validator>> _Validators;

			public AsyncConfigurationState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}

			public AsyncConfigurationState(long taskId, EventHandler<GetValidatorsCompletedEventArgs<TPropertyEnum>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_GetValidatorsCallback = completedCallback;
			}
		}

		/// <summary>
		/// Bound to the session; it hands out task ids and runs each work delegate with its
		/// matching completion delegate.
		/// </summary>
		readonly AsyncTaskTracker<AsyncConfigurationState> _AsyncTaskTracker;

		/// <summary>
		/// Create a new editable list configuration object.
		/// </summary>
		/// <param name="configurationManager"></param>
		/// <param name="configurationIdForTracing"></param>
		internal EditableListConfigurationObject(ConfigurationManager configurationManager, ConfigurationId configurationIdForTracing)
			: base(configurationIdForTracing)
		{
			// GetType gives the most derived type, so the registry is looked up by the concrete
			// subclass, not by this base class.
			Type objectType = this.GetType();
			ConfigurationObjectWireDetails configurationObjectWireDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails(objectType);

			if (configurationObjectWireDetails != null)
			{
				_AdminObjectType = configurationObjectWireDetails.AdminObjectType;
				_XmlTypeValue = configurationObjectWireDetails.ObjectTypeForWire;
			}
			else
			{
				// Construction still succeeds; AdminObjectType and XmlStringForGetValidators then
				// return defaults unless a subclass overrides them.
				TraceTopics.Configuration.warning("Could not find object details for '{}'.", objectType.FullName);
			}

			// Dereferences configurationManager, so it must not be null.
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncConfigurationState>(configurationManager.Session);
		}

		/// <summary>
		/// Sets the Id of the object (name, number, etc.). This is only applicable for newly created objects.
		/// </summary>
		/// <param name="id">The Id to set.</param>
		public virtual void SetConfigurationId(string id)
		{
			ICacheData cacheData = CacheData;
			lock (cacheData)
			{
				// Only objects not yet saved may change their id; for existing objects the call
				// throws before anything is changed.
				if (!cacheData.IsNewObject)
				{
					throw new InvalidOperationException(Localization.LoadString(CacheData.ConfigurationManager.Session, "CONFIGURATION_ID_MODIFIED_FOR_NON_CREATE"));
				}

				cacheData.SetConfigurationId(id);
			}
		}

		/// <summary>
		/// Sets the Display Name of the object (name, number, etc.)
		/// </summary>
		/// <param name="displayName">The new Display Name</param>
		public void SetDisplayName(string displayName)
		{
			ICacheData cacheData = CacheData;
			lock (cacheData)
			{
				cacheData.SetDisplayName(displayName);
			}
		}

		/// <summary>
		/// Calling this again while already forked does nothing, so edits made on the clone are
		/// never lost by a repeated call.
		/// </summary>
		internal virtual void PrepareForEditImpl()
		{
			ICacheData cacheData = CacheData;
			lock (cacheData)
			{
				if (!IsCacheDataForkedForEdit())
				{
					// Fetches validators before the clone is made, while the lock on the original
					// is held; the result is discarded here, and if this throws no clone is
					// installed and the flag stays false.
					GetValidators();

					// Make a copy of it and set it.
					ICacheData cacheDataClone = (ICacheData)cacheData.Clone();
					// From here on, property setters and reads go to the clone; CancelEditImpl and
					// CommitImpl later return to the data GetOriginalCacheData yields.
					CacheData = cacheDataClone;
					_CacheDataForkedForEdit = true;
				}
			}
		}

		/// <summary>
		/// Prepare the configuration object for editing.
		/// </summary>
		public void PrepareForEdit()
		{
			// Like the other public operations, this needs CacheData and its manager to be set to
			// build the session trace context; failures are logged with the instance id and
			// rethrown unchanged.
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					PrepareForEditImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		internal virtual void CancelEditImpl()
		{
			ICacheData cacheData = CacheData;
			lock (cacheData)
			{
				// The lock stays on the old instance while CacheData is replaced; if
				// GetOriginalCacheData returns null, CacheData becomes null and the transaction
				// reset is skipped.
				CacheData = cacheData.GetOriginalCacheData();
				_CacheDataForkedForEdit = false;
				if (CacheData != null)
				{
					// The transaction id is reset to 0 on the data being returned to, the same
					// value set after a successful delete.
					CacheData.SetTransactionId(0);
				}
			}
		}

		/// <summary>
		/// Cancels the edit operation on the configuration object.
		/// </summary>
		public void CancelEdit()
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					CancelEditImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Clears the fork flag without swapping CacheData, for callers elsewhere in the assembly
		/// that manage the cache data themselves.
		/// </summary>
		internal void SetCacheDataNotForkedForEdit()
		{
			_CacheDataForkedForEdit = false;
		}

		internal bool IsCacheDataForkedForEdit()
		{
			return _CacheDataForkedForEdit;
		}

		/// <summary>
		/// If true then this object has been modified.
		/// </summary>
		public virtual bool Changed
		{
			get
			{
				return CacheData.Changed;
			}
		}

		/// <summary>
		/// Order matters: the id check runs before anything is sent, and the switch back to the
		/// original data and flag reset run only after Commit returns; if Commit throws, the object
		/// stays forked on the clone so the edit can be retried or cancelled.
		/// </summary>
		internal virtual void CommitImpl()
		{
			ICacheData cacheData = CacheData;
			lock (cacheData)
			{
				// Example: a new object whose Id is "" or null throws here; an existing object
				// with an empty Id passes this check.
				if (cacheData.IsNewObject && string.IsNullOrEmpty(cacheData.Id.Id))
				{
					// The user must supply a valid Id when creating new objects (must not be null or empty).
					throw new InvalidOperationException(Localization.LoadString(cacheData.ConfigurationManager.Session, "CONFIGURATION_ID_EMPTY_FOR_CREATE"));
				}

				cacheData.Commit();
				CacheData = cacheData.GetOriginalCacheData();
				_CacheDataForkedForEdit = false;
			}
		}

		/// <summary>
		/// Commits the current state of the object to the server.
		/// </summary>
		/// <exception cref="IceLibException">When an error occurs.</exception>
		/// <exception cref="ConfigurationObjectIdInUseException">When an object with the same unique id value already exists.</exception>
		/// <exception cref="ConfigurationObjectFieldInUseException">When an object with the same non-unique field already exists.</exception>
		/// <exception cref="ConfigurationObjectValidationException">When a property on the object has an invalid value.</exception>
		public virtual void Commit()
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					CommitImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Commits the current state of the object to the server.
		/// </summary>
		/// <param name="completedCallback"></param>
		/// <param name="userState"></param>
		/// <exception cref="IceLibException">When an error occurs.</exception>
		/// <exception cref="ConfigurationObjectIdInUseException">When an object with the same unique id value already exists.</exception>
		/// <exception cref="ConfigurationObjectFieldInUseException">When an object with the same non-unique field already exists.</exception>
		/// <exception cref="ConfigurationObjectValidationException">When a property on the object has an invalid value.</exception>
		public virtual void CommitAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			// The task id is created before the trace scope so that the scope can carry it.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					AsyncConfigurationState state = new AsyncConfigurationState(taskId, completedCallback, userState);
					// The tracker runs CommitAsyncPerformTask as the work and CommitAsyncCompleted
					// afterwards; the completion builds its event args from the state's Exception,
					// Cancelled and UserState.
					_AsyncTaskTracker.PerformTask(state, CommitAsyncPerformTask, CommitAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Same work as Commit, but traced under the async task id so the log lines can be tied to
		/// the CommitAsync call.
		/// </summary>
		private void CommitAsyncPerformTask(AsyncConfigurationState asyncState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					CommitImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		void CommitAsyncCompleted(AsyncConfigurationState asyncState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Reports Exception, Cancelled and UserState from the state to the caller's
				// AsyncCompletedEventHandler with this object as sender.
				AsyncCompletedEventArgs asyncCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(
					asyncState._CompletedCallback,
					this,
					asyncCompletedEventArgs,
					TraceTopics.Configuration,
					_InstanceId);
			}
		}

		internal virtual void DeleteImpl()
		{
			// The plain provider is checked first; the parameterized provider is used only when it
			// is null, and when both are null the method returns without doing anything.
			if (CacheData.ConfigurationProvider != null)
			{
				// If the provider also implements ITransactionConfigurationProvider, the delete is
				// sent with the cache data's transaction id.
				ITransactionConfigurationProvider transactionConfigurationProvider = CacheData.ConfigurationProvider as ITransactionConfigurationProvider;
				Message result;
				if (transactionConfigurationProvider == null)
				{
					result = CacheData.ConfigurationProvider.DeleteObjects(
													CacheData.AdminObjectType,
													ConfigurationId);
				}
				else
				{
					result = transactionConfigurationProvider.DeleteObjects(
													CacheData.AdminObjectType,
													ConfigurationId,
													transactionId: CacheData.TransactionId);
				}

				// The reply is read in order: a leading boolean, and only when it is false are the
				// remaining payload bytes read as reference details, which then become a
				// ConfigurationReferenceException.
				bool deleted = result.Payload.Reader.ReadBoolean();
				if (deleted == true)
				{
					CacheData.SetTransactionId(0);
				}
				else
				{
					ConfigurationReferenceDetails configurationReferenceDetails = new ConfigurationReferenceDetails(ConfigurationId, result.Payload.Reader);
					throw new ConfigurationReferenceException(CacheData.ConfigurationManager.Session.CultureInfo, configurationReferenceDetails);
				}
			}
			else if (CacheData.ParameterizedConfigurationProvider != null)
			{
				// This path returns a result code instead of a boolean, mapped case by case below.
				DeleteObjectsConfigurationResults results = CacheData.ParameterizedConfigurationProvider.DeleteObjects<TPropertyEnum>(
					new DeleteObjectsConfigurationParameters(
						CacheData.ConfigurationManager,
						CacheData.AdminObjectType,
						ConfigurationId,
						CacheData.TransactionId));

				// When the result has no reference details the method only logs a warning and
				// returns normally, so the caller sees no error.
				if (results.ConfigurationReferenceDetails != null)
				{
					switch (results.ConfigurationReferenceDetails.ResultCode)
					{
						case DeleteOperationResultCode.Success:
							CacheData.SetTransactionId(0);
							break;
						case DeleteOperationResultCode.ExplicitReferences:
							throw new ConfigurationReferenceException(CacheData.ConfigurationManager.Session.CultureInfo, results.ConfigurationReferenceDetails);
						case DeleteOperationResultCode.NoRights:
							throw new InsufficientRightsException(CacheData.ConfigurationManager.Session.CultureInfo);
						case DeleteOperationResultCode.ObjectDoesNotExist:
							throw new ConfigurationDeleteException(Localization.LoadString(CacheData.ConfigurationManager.Session, "CONFIGURATION_OBJECT_DOES_NOT_EXIST_DELETE_ERROR"));
						case DeleteOperationResultCode.Permanent:
							throw new ConfigurationDeleteException(Localization.LoadString(CacheData.ConfigurationManager.Session, "CONFIGURATION_OBJECT_IS_PERMANENT_DELETE_ERROR"));
						// Any result code not listed above becomes a generic IceLibException.
						default:
							throw new IceLibException(Localization.LoadString(CacheData.ConfigurationManager.Session, "CONFIGURATION_OBJECT_UNKNOWN_DELETE_ERROR"));
					}
				}
				else
				{
					TraceTopics.Configuration.warning("There was an unknown error processing the delete response.");
				}
			}
		}

		/// <summary>
		/// Delete the object from the system.
		/// </summary>
		/// <exception cref="IceLibException">When an error occurs.</exception>
		/// <exception cref="ConfigurationReferenceException">When the delete operation fails because of explicit dependencies referring to the object being deleted.</exception>
		public void Delete()
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					DeleteImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Delete the object from the system.
		/// </summary>
		/// <param name="completedCallback">Called when the result is returned.</param>
		/// <param name="userState">An object used to identify this call back to the caller.</param>
		/// <exception cref="IceLibException">When an error occurs.</exception>
		/// <exception cref="ConfigurationReferenceException">When the delete operation fails because of explicit dependencies referring to the object being deleted.</exception>
		public void DeleteAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					AsyncConfigurationState state = new AsyncConfigurationState(taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(state, DeleteAsyncPerformTask, DeleteAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Same work as Delete, but traced under the async task id; DeleteAsyncCompleted then
		/// reports the outcome through the same kind of callback as CommitAsync.
		/// </summary>
		private void DeleteAsyncPerformTask(AsyncConfigurationState asyncState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					DeleteImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void DeleteAsyncCompleted(AsyncConfigurationState asyncState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventArgs asyncCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(
					asyncState._CompletedCallback,
					this,
					asyncCompletedEventArgs,
					TraceTopics.Configuration,
					_InstanceId);
			}
		}

		/// <summary>
		/// The registry is consulted first; only on a miss is a request built, sent through
		/// whichever provider exists and parsed. If no provider exists or the reply has no matching
		/// node, this returns whatever TryGetAllValidators left in the out variable.
		/// </summary>
		System.Collections.Generic.IDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<PELMEDEX.IceLib.Configuration.Validators.Validator>> GetValidatorsImpl()
		{
			ReadOnlyDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<PELMEDEX.IceLib.Configuration.Validators.Validator>> validators;
			if (Validators.ValidatorMetadataRegistry.TryGetAllValidators<TPropertyEnum>(out validators) == false)
			{
				string validatorsXmlString = GetValidatorsXmlString(XmlStringForGetValidators);

				string resultsXml = String.Empty;
				if (CacheData.ConfigurationProvider != null)
				{
					resultsXml = CacheData.ConfigurationProvider.GetValidators<TPropertyEnum>(CacheData.AdminObjectType, validatorsXmlString);
				}
				else if (CacheData.ParameterizedConfigurationProvider != null)
				{
					resultsXml = CacheData.ParameterizedConfigurationProvider.GetValidators<TPropertyEnum>(
						new GetValidatorsConfigurationParameters(CacheData.ConfigurationManager, CacheData.AdminObjectType, validatorsXmlString)).Result;
				}

				System.Xml.XPath.XPathNavigator validatorsXmlNode = XmlStringToCacheDataXPathNavigator(resultsXml);
				if (validatorsXmlNode != null)
				{
					validators = PELMEDEX.IceLib.Configuration.Validators.ValidatorMetadataRegistry.GetAllValidatorsFromWire<TPropertyEnum>(validatorsXmlNode);
					// Gives subclasses the same reply node so they can read nested validators; the
					// base implementation does nothing.
					GetChildValidators(validatorsXmlNode);
				}
				else
				{
					TraceTopics.Configuration.note("Found no validators for {}", AdminObjectType);
				}
			}
			return validators;
		}

		internal virtual void GetChildValidators(System.Xml.XPath.XPathNavigator validatorConfig)
		{

		}

		/// <summary>
		/// Gets validation information about the object.
		/// </summary>
		/// <returns>Validation information about the object.</returns>
		/// <exception cref="IceLibException">When an error occurs.</exception>
		public System.Collections.Generic.IDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<PELMEDEX.IceLib.Configuration.Validators.Validator>> GetValidators()
		{
			System.Collections.Generic.IDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<PELMEDEX.IceLib.Configuration.Validators.Validator>> validators;
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					// The validators are assigned only when GetValidatorsImpl returns; on an
					// exception the error is logged with the object type and rethrown.
					validators = GetValidatorsImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "Error getting validators for {}. InstanceId={}", AdminObjectType, _InstanceId);
					throw;
				}
			}

			return validators;
		}

		/// <summary>
		/// Gets the validation information asynchronously.
		/// </summary>
		/// <param name="completedCallback"></param>
		/// <param name="userState"></param>
		public void GetValidatorsAsync(EventHandler<GetValidatorsCompletedEventArgs<TPropertyEnum>> completedCallback, object userState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					AsyncConfigurationState state = new AsyncConfigurationState(taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(state, GetValidatorsAsyncPerformTask, GetValidatorsAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void GetValidatorsAsyncPerformTask(AsyncConfigurationState asyncState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

				try
				{
					// Stored on the state for GetValidatorsAsyncCompleted to read; if
					// GetValidatorsImpl throws, _Validators stays unset.
					asyncState._Validators = GetValidatorsImpl();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void GetValidatorsAsyncCompleted(AsyncConfigurationState asyncState)
		{
			ConfigurationManager configurationManager = CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				GetValidatorsCompletedEventArgs<TPropertyEnum> getValidatorsCompletedEventArgs = new GetValidatorsCompletedEventArgs<TPropertyEnum>(asyncState._Validators, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(
					asyncState._GetValidatorsCallback,
					this,
					getValidatorsCompletedEventArgs,
					TraceTopics.Configuration,
					_InstanceId);
			}
		}

		/// <summary>
		/// Builds the request without an XML declaration; for an element name T it yields
		/// &lt;get_validators version="1"&gt;&lt;T&gt;...&lt;/T&gt;&lt;/get_validators&gt;, where
		/// the inner content comes from WriteChildValidatorRequestXml. A null or empty name makes
		/// WriteStartElement throw, which is logged and rethrown.
		/// </summary>
		private string GetValidatorsXmlString(string xmlStringForGetValidatorsElementText)
		{
			try
			{
				using (StringWriter validatorsStringWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
				{
					System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings
					{
						OmitXmlDeclaration = true,
					};

					using (XmlWriter xmlWriter = XmlWriter.Create(validatorsStringWriter, xmlWriterSettings))
					{
						if (xmlWriter != null)
						{
							xmlWriter.WriteStartDocument();
							xmlWriter.WriteStartElement("get_validators");
							xmlWriter.WriteAttributeString("version", "1");
							xmlWriter.WriteStartElement(xmlStringForGetValidatorsElementText);
							WriteChildValidatorRequestXml(xmlWriter);
							xmlWriter.WriteEndElement();
							xmlWriter.WriteEndElement();
							xmlWriter.WriteEndDocument();
						}
					}

					return validatorsStringWriter.ToString();
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Configuration.exception(ex, "Exception while generating search XML.");
				throw;
			}
		}

		/// <summary>
		/// Hook called while the type element is still open, so anything written here ends up
		/// nested inside it; the base writes nothing.
		/// </summary>
		internal virtual void WriteChildValidatorRequestXml(System.Xml.XmlWriter xmlWriter)
		{ }

		/// <summary>
		/// Returns null for a null or empty reply; otherwise "//" selects the first element named
		/// by XmlStringForGetValidators at any depth, or null when none exists.
		/// </summary>
		private System.Xml.XPath.XPathNavigator XmlStringToCacheDataXPathNavigator(string resultsXml)
		{
			System.Xml.XPath.XPathNavigator validatorsXmlNode = null;
			if (!string.IsNullOrEmpty(resultsXml))
			{
				using (StringReader stringReader = new StringReader(resultsXml))
				{
					System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(stringReader);
					System.Xml.XPath.XPathNavigator nav = doc.CreateNavigator();
					validatorsXmlNode = nav.SelectSingleNode("//" + XmlStringForGetValidators);
				}
			}

			return validatorsXmlNode;
		}

		/// <summary>
		/// Virtual so a subclass can replace the value taken from the wire-details registry.
		/// </summary>
		internal virtual InternalAdminObjectType AdminObjectType
		{
			get
			{
				return _AdminObjectType;
			}
		}

		/// <summary>
		/// Also used as the element name in the request and as the node name searched for in the
		/// reply, so both must match what the provider expects and returns.
		/// </summary>
		internal virtual string XmlStringForGetValidators
		{
			get
			{
				return _XmlTypeValue;
			}
		}

		/// <summary>
		/// The base version always reports valid with no issue; subclasses may override it to add
		/// checks done only on the client.
		/// </summary>
		internal virtual bool IsValid(out PELMEDEX.IceLib.Configuration.Validators.Validator validationIssue)
		{
			// Do any client side only validation
			validationIssue = null;
			return true;
		}
	}
}
