using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// <para>
	/// The base class for configuration lists that support querying and query change operations.
	/// </para>
	/// </summary>
	/// <typeparam name="TConfigurationObject">The type of objects contained by this configuration list.</typeparam>
	/// <typeparam name="TPropertyEnum">An enumeration that exposes all of the properties available on the <b>TConfigurationObject</b> type.</typeparam>
	/// <remarks>
	/// <para>
	/// The <b>DynamicConfigurationList</b> class defines a considerably larger set of operations
	/// than <b>StaticConfigurationList</b> does. These additional operations broadly fall into
	/// two categories: querying using the <b>StartWatching</b> methods and querying using either
	/// <b>ChangeWatch</b> or <b>RefreshWatch</b> methods. For details on these methods, please
	/// see the remarks sections of the individual methods.
	/// </para>
	/// </remarks>
	public abstract class DynamicConfigurationList<TConfigurationObject, TPropertyEnum> : ConfigurationList<TConfigurationObject, TPropertyEnum>
		where TConfigurationObject : ListConfigurationObject
		where TPropertyEnum : struct
	{
		/// <summary>
		/// Holds this list's own copy of the active query. It is assigned only after the object
		/// request has returned, and set to null when watching stops, so RefreshWatch always
		/// re-runs the last accepted query.
		/// </summary>
		private QuerySettings<TConfigurationObject, TPropertyEnum> _QuerySettings;

		/// <summary>
		/// <para>
		/// Fires when objects are added to this list.
		/// </para>
		/// </summary>
		/// <remarks>
		/// <para>
		/// This event is only fired when <see cref="StartWatching()"/> has been called on this list
		/// or when the list is watching due to the <see cref="PELMEDEX.IceLib.Configuration.StartWatchingMode"/>
		/// being specified. If neither of these watching modes has occured, or you call <see cref="StopWatching()"/>
		/// on this list then this event does not fire.
		/// </para>
		/// </remarks>
		public event EventHandler<ConfigurationWatchEventArgs<TConfigurationObject>> ConfigurationObjectsAdded;

		/// <summary>
		/// <para>
		/// Fires when objects are changed in the list.
		/// </para>
		/// </summary>
		/// <remarks>
		/// <para>
		/// This event is only fired when <see cref="StartWatching()"/> has been called on this list
		/// or when the list is watching due to the <see cref="PELMEDEX.IceLib.Configuration.StartWatchingMode"/>
		/// being specified. If neither of these watching modes has occured, or you call <see cref="StopWatching()"/>
		/// on this list then this event does not fire.
		/// </para>
		/// </remarks>
		public event EventHandler<ConfigurationObjectChangesEventArgs<TConfigurationObject, TPropertyEnum>> ConfigurationObjectsChanged;

		/// <summary>
		/// <para>
		/// Fires when objects are removed from this list.
		/// </para>
		/// </summary>
		/// <remarks>
		/// <para>
		/// This event is only fired when <see cref="StartWatching()"/> has been called on this list
		/// or when the list is watching due to the <see cref="PELMEDEX.IceLib.Configuration.StartWatchingMode"/>
		/// being specified. If neither of these watching modes has occured, or you call <see cref="StopWatching()"/>
		/// on this list then this event does not fire.
		/// </para>
		/// </remarks>
		public event EventHandler<ConfigurationWatchEventArgs<TConfigurationObject>> ConfigurationObjectsRemoved;

		#region Constructors

		/// <summary>
		/// <para>
		/// Constructs a new <b>DynamicConfigurationList</b> using the specified <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager"/>
		/// and <see cref="PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType"/>.
		/// </para>
		/// </summary>
		/// <param name="configurationManager">The <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager"/> used for handling configuration change requests.</param>
		/// <param name="adminObjectType">An <see cref="PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType"/> identifying the kind of object you want to query for.</param>
		internal DynamicConfigurationList(ConfigurationManager configurationManager, InternalAdminObjectType adminObjectType)
			: base(configurationManager, adminObjectType)
		{
		}

		/// <summary>
		/// <para>
		/// Constructs a new dynamic configuration list associated with the provided <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager"/>;
		/// the list will use the default <see cref="PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType"/>
		/// for this object otherwise.
		/// </para>
		/// </summary>
		/// <param name="configurationManager">The <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager"/> used for handling configuration change requests.</param>
		internal DynamicConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region StartWatching

		/// <summary>
		/// Shared by the synchronous and asynchronous start paths. The order matters: compatibility
		/// check, subclass hook, object request, cache watch registration, saving the settings,
		/// then applying the results. If the request throws, the cache watch is never registered
		/// and _QuerySettings keeps its previous value.
		/// </summary>
		private void StartWatchingImpl(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			// Runs before any subclass work or server request, so an incompatible filter fails
			// without side effects.
			querySettings.CheckFilterDefinitionCompatibility(_ConfigurationCache.ConfigurationManager,
				AdminObjectType);

			// Subclasses start their dependent watches here, before the main query is sent. On
			// failure later in this method they are not undone.
			StartWatchingChildren(querySettings);

			// Ensure everything is correct then send the message off to get all objects.
			var searchXml = SearchDefinitionsToXmlString(querySettings);
			// If neither provider is set, no request is made and this value stays empty, but it is
			// still handed to HandleObjectsToWatch below.
			var xmlResult = string.Empty;

			if (ConfigurationProvider != null)
			{
				xmlResult = ConfigurationProvider.GetObjects<TPropertyEnum>(AdminObjectType, searchXml);
			}
			else if (ParameterizedConfigurationProvider != null)
			{
				// The provider's result is read synchronously here, so this call waits for the
				// server reply on the current thread, which is the worker thread when reached from
				// the async path.
				xmlResult = ParameterizedConfigurationProvider.GetObjects<TPropertyEnum>(new GetObjectsConfigurationParameters(ConfigurationManager, AdminObjectType, searchXml)).Result;
			}

			// Start Watching for notifications.
			_ConfigurationCache.StartWatching(_ConfigurationWatcher, querySettings.PropertiesInQuery, QueryMatches);

			// And save the new query settings.
			_QuerySettings = querySettings;

			// Logged after the settings are saved and before the results are applied, so a failure
			// while applying them is traced after this line.
			TraceTopics.Configuration.status("Configuration cache retrieved. InstanceId={}", _InstanceId);

			// Raises the Added/Changed/Removed notifications from the fetched objects. It comes
			// last so handlers run with _QuerySettings already pointing at the new query.
			_ConfigurationCache.HandleObjectsToWatch(_ConfigurationWatcher, xmlResult);
		}

		/// <summary>
		/// Whether an object that another session added meets each condition of the query's filter,
		/// as the server's search compares them: prefix, contains or exact, ignoring case, against
		/// the object's id, display name or property values.
		/// </summary>
		private bool QueryMatches(TConfigurationObject configurationObject)
		{
			var filter = _QuerySettings == null ? null : _QuerySettings.FilterDefinition;
			if (filter == null)
			{
				return true;
			}
			var where = new XElement("where");
			using (var writer = where.CreateWriter())
			{
				filter.ConvertValueToWire(writer, default(TPropertyEnum), string.Empty);
			}
			var cacheData = (CacheData<TConfigurationObject, TPropertyEnum>)configurationObject.CacheData;
			return where.Elements().All(condition =>
			{
				var wanted = (string)condition.Attribute("multi_value") == "true" ? condition.Elements("value").Select(v => v.Value).ToList() : new List<string> { condition.Value };
				return cacheData.WireValues(condition.Name.LocalName).Any(value => wanted.Any(w => Reporting.ProviderUtilities.IsMatch(w, (string)condition.Attribute("filter_type"), value)));
			});
		}

		/// <summary>
		/// Hook for derived lists that own child lists. It receives the cloned settings that are
		/// about to become active.
		/// </summary>
		internal virtual void StartWatchingChildren(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			// Do nothing for the base class.
		}

		/// <summary>
		/// <para>
		/// Starts watching the list according to the supplied <b>querySettings</b>.
		/// </para>
		/// </summary>
		/// <param name="querySettings">A <see cref="PELMEDEX.IceLib.Configuration.QuerySettings{TConfigurationObject, TPropertyEnum}"/> instance specifying the behavior of this query.</param>
		/// <exception cref="System.ArgumentNullException"><b>querySettings</b> cannot be <i>null</i>.</exception>
		/// <exception cref="System.InvalidOperationException">An existing query is already active; therefore, you must call <see cref="ChangeWatchQuerySettings"/> to change the current query.</exception>
		/// <exception cref="System.InvalidOperationException">When this list has been initialized with <see cref="ConfigurationList{TConfigurationObject, TPropertyEnum}.Initialize"/> or was the result of querying with the <see cref="StartWatchingMode.CacheAndResume"/> modes enabled.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while requesting changes to this object.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.CanceledException">The request timed out before it was fulfilled.</exception>
		/// <remarks>
		/// <para>
		/// This method queries for all objects from the list that satisfy the criteria of the supplied <b>querySettings</b> then
		/// watches the list for additions, removals and changes related to the objects contained by this list.
		/// </para>
		/// </remarks>
		public void StartWatching(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			// Every public entry point sets the session trace context first, so all log lines
			// below carry the session id.
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (TraceTopics.Configuration.scope())
				{
					TraceTopics.Configuration.status("Invoked. QuerySettings={}, InstanceId={}.", querySettings, _InstanceId);

					// The null check comes before the state checks, so a null argument reports
					// ArgumentNullException even when the list is already watching.
					Guard.ArgumentNotNull(querySettings, "querySettings");

					// A second start is rejected. To alter an active query, use
					// ChangeWatchQuerySettings or RefreshWatch instead.
					if (IsWatching)
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());

					// Lists filled by caching cannot also be watched through this class.
					if (IsCaching)
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());

					try
					{
						// The caller's settings are cloned before use, so edits the caller makes
						// to its own instance after this call cannot alter the active query or the
						// settings later reused by RefreshWatch.
						StartWatchingImpl(querySettings.Clone());
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						// The exception is rethrown unchanged after logging, so callers see the
						// original type and stack.
						throw;
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// Starts watching this list according to the default <see cref="PELMEDEX.IceLib.Configuration.QuerySettings{TConfigurationObject, TPropertyEnum}"/>.
		/// </para>
		/// </summary>
		/// <exception cref="System.InvalidOperationException">An existing query is already active; therefore, you must call <see cref="ChangeWatchQuerySettings"/> or <see cref="RefreshWatch"/> to change the current query.</exception>
		/// <exception cref="System.InvalidOperationException">When this list has been initialized with <see cref="ConfigurationList{TConfigurationObject, TPropertyEnum}.Initialize"/> or was the result of querying with the <see cref="StartWatchingMode.CacheAndResume"/> modes enabled.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while starting the watch operation on this list.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.CanceledException">The request timed out before it was fulfilled.</exception>
		/// <remarks>
		/// <para>
		/// This method queries for all objects from the list using the default search settings for the particular configuration
		/// list type then watches the list for additions, removals and changes related to the objects contained by this list.
		/// </para>
		/// </remarks>
		public void StartWatching()
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (TraceTopics.Configuration.scope())
				{
					TraceTopics.Configuration.status("Invoked. InstanceId={}.", _InstanceId);

					if (IsWatching)
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());

					if (IsCaching)
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());

					try
					{
						// Default settings are built fresh each call, so there is nothing to
						// clone.
						StartWatchingImpl(CreateQuerySettings());
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// Starts watching the list according to the supplied <b>querySettings</b>.
		/// </para>
		/// </summary>
		/// <param name="querySettings">A <see cref="PELMEDEX.IceLib.Configuration.QuerySettings{TConfigurationObject, TPropertyEnum}"/> instance specifying the behavior of this query.</param>
		/// <param name="completedCallback">The callback to execute once this asynchronous operation completes.</param>
		/// <param name="userState">A state variable to make available to the callback.</param>
		/// <exception cref="System.ArgumentNullException"><b>querySettings</b> cannot be <i>null</i>.</exception>
		/// <exception cref="System.InvalidOperationException">An existing query is already active; therefore, you must call <see cref="ChangeWatchQuerySettings"/> to change the current query.</exception>
		/// <exception cref="System.InvalidOperationException">When this list has been initialized with <see cref="ConfigurationList{TConfigurationObject, TPropertyEnum}.Initialize"/> or was the result of querying with the <see cref="StartWatchingMode.CacheAndResume"/> modes enabled.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while syncing the latest changes back from the server.</exception>
		/// <remarks>
		/// <para>
		/// This method queries for all objects from the list that satisfy the criteria of the supplied <b>querySettings</b> then
		/// watches the list for additions, removals and changes related to the objects contained by this list.
		/// </para>
		/// </remarks>
		public void StartWatchingAsync(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before validation, so even a synchronous argument or state
			// failure is traced under this task id.
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Configuration.status("QuerySettings={}, InstanceId={}.", querySettings, _InstanceId);

					try
					{
						// Validation happens on the calling thread. Invalid calls throw directly
						// to the caller and never invoke completedCallback.
						Guard.ArgumentNotNull(querySettings, "querySettings");

						if (IsWatching)
							throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());

						if (IsCaching)
							throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());

						// The clone is taken now, on the calling thread, so the worker uses the
						// settings as they were at the call, not as they are when the task runs.
						var asyncState = new AsyncConfigurationListState(querySettings.Clone(), taskId,
							completedCallback, userState);

						// The tracker runs the perform delegate and then the completed delegate.
						// The completed delegate reports whatever the tracker stored in
						// asyncState.Exception.
						_AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// Starts watching this list using the default search settings.
		/// </para>
		/// </summary>
		/// <param name="completedCallback">The callback to execute once this asynchronous operation completes.</param>
		/// <param name="userState">A state variable to make available to the callback.</param>
		/// <exception cref="System.InvalidOperationException">An existing query is already active; therefore, you must call <see cref="ChangeWatchQuerySettings"/> or <see cref="RefreshWatch"/> to change the current query.</exception>
		/// <exception cref="System.InvalidOperationException">When this list has been initialized with <see cref="ConfigurationList{TConfigurationObject, TPropertyEnum}.Initialize"/> or was the result of querying with the <see cref="StartWatchingMode.CacheAndResume"/> modes enabled.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while syncing the latest changes back from the server.</exception>
		/// <remarks>
		/// <para>
		/// This method queries for all objects from the list using the default search settings for the particular configuration
		/// list type then watches the list for additions, removals and changes related to the objects contained by this list.
		/// </para>
		/// </remarks>
		public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);

					try
					{
						if (IsWatching)
							throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());

						if (IsCaching)
							throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());

						// There is no caller instance to protect here, so the default settings go
						// straight into the state.
						var asyncState = new AsyncConfigurationListState(CreateQuerySettings(), taskId,
							completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Worker-side body shared by both StartWatchingAsync overloads. The state checks were
		/// already made on the calling thread.
		/// </summary>
		private void StartWatchingAsyncPerformTask(AsyncConfigurationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Configuration.scope())
					{
						TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

						try
						{
							StartWatchingImpl(asyncState.QuerySettings);
						}
						catch (Exception ex)
						{
							TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
							// Rethrown so the tracker can capture the exception for the completion
							// callback.
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns the tracked outcome into standard AsyncCompletedEventArgs. The userState from the
		/// original call is passed back unchanged.
		/// </summary>
		private void StartWatchingAsyncCompleted(AsyncConfigurationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// The callback is raised through SafeRaise with this list as sender.
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Configuration, _InstanceId);
				}
			}
		}
		#endregion
		#region ChangeWatch

		/// <summary>
		/// Shared by ChangeWatchQuerySettings, RefreshWatch and their async forms. Unlike the start
		/// path, it runs no compatibility check and no subclass hook.
		/// </summary>
		private void ChangeWatchImpl(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			// Send the message off to get all objects.
			var searchXml = SearchDefinitionsToXmlString(querySettings);
			// As in the start path, this stays empty when neither provider is set.
			var xmlResult = string.Empty;

			if (ConfigurationProvider != null)
			{
				xmlResult = ConfigurationProvider.GetObjects<TPropertyEnum>(AdminObjectType, searchXml);
			}
			else if (ParameterizedConfigurationProvider != null)
			{
				xmlResult = ParameterizedConfigurationProvider.GetObjects<TPropertyEnum>(new GetObjectsConfigurationParameters(ConfigurationManager, AdminObjectType, searchXml)).Result;
			}

			// The cache switches to the new property set only after the new objects were fetched.
			// A failed request leaves the previous watch and settings in place.
			_ConfigurationCache.ChangeWatch(_ConfigurationWatcher, querySettings.PropertiesInQuery);

			// And save the new query settings.
			_QuerySettings = querySettings;

			TraceTopics.Configuration.status("Configuration cache retrieved. InstanceId={}", _InstanceId);

			// The cache compares the fresh result with what it holds and raises the resulting add,
			// change and remove events.
			_ConfigurationCache.HandleObjectsToWatch(_ConfigurationWatcher, xmlResult);
		}

		/// <summary>
		/// <para>
		/// Applys <b>querySettings</b> to the existent query while leaving it intact.
		/// </para>
		/// </summary>
		/// <param name="querySettings">The <see cref="PELMEDEX.IceLib.Configuration.QuerySettings{TConfigurationObject, TPropertyEnum}"/> to change the query to.</param>
		/// <exception cref="System.ArgumentNullException"><b>querySettings</b> cannot be <i>null</i>.</exception>
		/// <exception cref="System.InvalidOperationException">No existing query was detected; therefore, you must called <see cref="StartWatching"/> to initiate the action.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while requesting the change watch took place.</exception>
		/// <remarks>
		/// <para>
		/// This method performs a new query on the watched list with the supplied <b>querySettings</b> and applies the results.
		/// </para>
		/// </remarks>
		public void ChangeWatchQuerySettings(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (TraceTopics.Configuration.scope())
				{
					TraceTopics.Configuration.status("QuerySettings={}, InstanceId={}.", querySettings, _InstanceId);

					Guard.ArgumentNotNull(querySettings, "querySettings");

					// Changing a query requires an active watch. Use StartWatching first.
					if (!IsWatching)
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

					try
					{
						ChangeWatchImpl(querySettings.Clone());
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// Initiates a package of changes on the list without waiting for the return.
		/// </para>
		/// </summary>
		/// <param name="querySettings">The <see cref="PELMEDEX.IceLib.Configuration.QuerySettings{TConfigurationObject, TPropertyEnum}"/> to change the query to..</param>
		/// <param name="completedCallback">The callback to execute once this asynchronous operation completes.</param>
		/// <param name="userState">A state variable to make available to the callback.</param>
		/// <exception cref="System.ArgumentNullException"><b>querySettings</b> cannot be <i>null</i>.</exception>
		/// <exception cref="System.InvalidOperationException">No existing query was detected; therefore, you must call <see cref="StartWatching"/> to initiate the action.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while requesting the change watch.</exception>
		/// <remarks>
		/// <para>
		/// This method performs a new query on the watched list with the supplied <b>querySettings</b> and applies the results.
		/// </para>
		/// </remarks>
		public void ChangeWatchQuerySettingsAsync(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings,
			AsyncCompletedEventHandler completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Configuration.status("QuerySettings={}, InstanceId={}.", querySettings, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(querySettings, "querySettings");

						if (!IsWatching)
							throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

						// Cloned on the calling thread for the same reason as in
						// StartWatchingAsync.
						var asyncState = new AsyncConfigurationListState(querySettings.Clone(), taskId,
							completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, ChangeWatchAsyncPerformTask, ChangeWatchAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Used both by ChangeWatchQuerySettingsAsync and RefreshWatchAsync. The state carries
		/// either a fresh clone or the stored settings.
		/// </summary>
		private void ChangeWatchAsyncPerformTask(AsyncConfigurationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Configuration.scope())
					{
						TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

						try
						{
							ChangeWatchImpl(asyncState.QuerySettings);
						}
						catch (Exception ex)
						{
							TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		private void ChangeWatchAsyncCompleted(AsyncConfigurationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Configuration, _InstanceId);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Performs a ChangeWatch without changing the current settings.
		/// </para>
		/// </summary>
		/// <exception cref="System.InvalidOperationException">No existing query was detected; therefore, you must call <see cref="StartWatching"/> to initiate the action.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while requesting the change watch operation be performed.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.CanceledException">The request timed out before it was fulfilled.</exception>
		public void RefreshWatch()
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (TraceTopics.Configuration.scope())
				{
					TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);

					if (!IsWatching)
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

					try
					{
						// The stored settings are passed as-is. They are this list's private
						// clone, so re-running them needs no copy.
						ChangeWatchImpl(_QuerySettings);
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// Performs a change watch without changing the current settings.
		/// </para>
		/// </summary>
		/// <param name="completedCallback">The callback to execute once this asynchronous operation completes.</param>
		/// <param name="userState">A state variable to make available to the callback.</param>
		/// <exception cref="System.InvalidOperationException">No existing query was detected; therefore, you must called <see cref="StartWatching"/> to initiate the action.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while requesting the change watch operation.</exception>
		public void RefreshWatchAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);

					try
					{
						if (!IsWatching)
							throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

						// The currently stored settings instance is captured now. StopWatching
						// after this call sets the field to null but does not affect the captured
						// reference.
						var asyncState = new AsyncConfigurationListState(_QuerySettings, taskId,
							completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, ChangeWatchAsyncPerformTask, ChangeWatchAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion

		#region StopWatching

		/// <summary>
		/// The cache watch is removed and the settings cleared before the stop message is sent. If
		/// sending fails, the list already counts as no longer watching.
		/// </summary>
		private void StopWatchingImpl()
		{
			// Stop watching in the cache and clear the query settings, signifying that we are
			// no longer watching for an update.
			_ConfigurationCache.StopWatching(_ConfigurationWatcher);
			_QuerySettings = null;

			TraceTopics.Configuration.status("Watch Stopped. InstanceId={}", _InstanceId);

			// The stop message is sent per admin object type, after this watcher has been
			// detached.
			_ConfigurationCache.SendStopWatchingMessage(AdminObjectType);

			// Children are stopped last, mirroring the start path where they start first.
			StopWatchingChildren();
		}

		/// <summary>
		/// Counterpart to StartWatchingChildren for derived lists.
		/// </summary>
		internal virtual void StopWatchingChildren()
		{
			// Do Nothing in the base class
		}

		/// <summary>
		/// <para>
		/// Stops watching this list.
		/// </para>
		/// </summary>
		/// <exception cref="System.InvalidOperationException">No existing query was detected; therefore, you must called <see cref="StartWatching"/> to initiate the action.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while requesting the watch stop operation.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.CanceledException">The request timed out before it was fulfilled.</exception>
		public void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (TraceTopics.Configuration.scope())
				{
					TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);

					if (!IsWatching)
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

					try
					{
						StopWatchingImpl();
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// Stops watching this list asynchronously without waiting for the return.
		/// </para>
		/// </summary>
		/// <param name="completedCallback">The callback to execute once this asynchronous operation completes.</param>
		/// <param name="userState">A state variable to make available to the callback.</param>
		/// <exception cref="System.InvalidOperationException">No existing query was detected; therefore, you must called <see cref="StartWatching"/> to initiate the action.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.WebException">An error occurred while requesting the watch stop operation.</exception>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);

					try
					{
						if (!IsWatching)
							throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

						// Stopping needs no query settings, so the state carries null.
						var asyncState = new AsyncConfigurationListState(null, taskId,
							completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		private void StopWatchingAsyncPerformTask(AsyncConfigurationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Configuration.scope())
					{
						TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

						try
						{
							StopWatchingImpl();
						}
						catch (Exception ex)
						{
							TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		private void StopWatchingAsyncCompleted(AsyncConfigurationListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			{
				using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Configuration, _InstanceId);
				}
			}
		}

		#endregion

		/// <summary>
		/// <para>
		/// Called when the ConfigurationObjectsAdded event should be fired.
		/// </para>
		/// </summary>
		/// <param name="objectsAdded">A <see cref="System.Collections.ObjectModel.ReadOnlyCollection{T}"/> containing all of the objects that were added to this list.</param>
		internal override void OnConfigurationObjectsAdded(ReadOnlyCollection<TConfigurationObject> objectsAdded)
		{
			// Base handling runs before the public event, and subscriber exceptions are contained
			// by SafeRaise.
			base.OnConfigurationObjectsAdded(objectsAdded);
			EventHelper.SafeRaise(ConfigurationObjectsAdded, this, new ConfigurationWatchEventArgs<TConfigurationObject>(objectsAdded), TraceTopics.Configuration);
		}

		/// <summary>
		/// <para>
		/// Called when the ConfigurationObjectsChanged event should be fired.
		/// </para>
		/// </summary>
		/// <param name="objectsChanged">A <see cref="System.Collections.ObjectModel.ReadOnlyCollection{T}"/> containing all of the objects that were changed from this list.</param>
		internal override void OnConfigurationObjectsChanged(IDictionary<TConfigurationObject, ReadOnlyCollection<TPropertyEnum>> objectsChanged)
		{
			// The base class is notified before ConfigurationObjectsChanged is raised, matching
			// the added and removed paths.
			base.OnConfigurationObjectsChanged(objectsChanged);
			EventHelper.SafeRaise(ConfigurationObjectsChanged, this, new ConfigurationObjectChangesEventArgs<TConfigurationObject, TPropertyEnum>(objectsChanged), TraceTopics.Configuration);
		}

		/// <summary>
		/// <para>
		/// Called when the ConfigurationObjectsRemoved event should be fired.
		/// </para>
		/// </summary>
		/// <param name="objectsRemoved">A <see cref="System.Collections.ObjectModel.ReadOnlyCollection{T}"/> containing all of the objects that were removed from this list.</param>
		internal override void OnConfigurationObjectsRemoved(ReadOnlyCollection<TConfigurationObject> objectsRemoved)
		{
			// Same order as for additions: base first, then the public event.
			base.OnConfigurationObjectsRemoved(objectsRemoved);
			EventHelper.SafeRaise(ConfigurationObjectsRemoved, this, new ConfigurationWatchEventArgs<TConfigurationObject>(objectsRemoved), TraceTopics.Configuration);
		}
	}
}
