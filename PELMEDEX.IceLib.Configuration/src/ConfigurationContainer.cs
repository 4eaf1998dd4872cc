using System;
using System.Xml;
using System.Globalization;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The ConfigurationContainer class is a object which holds PELMEDEX.IceLib.Configuration.ConfigurationObject objects.
    /// </summary>
    /// <typeparam name="TConfigurationObject">The type of the of the ConfigurationObject held by this configuration container.</typeparam>
    /// <typeparam name="TPropertyEnum">The enum type of the ProperyIds.</typeparam>
    public abstract class ConfigurationContainer<TConfigurationObject, TPropertyEnum> where TConfigurationObject : ContainerConfigurationObject where TPropertyEnum : struct
    {
        #region Private Types
        
        /// <summary>
        /// Holds the input for one background operation: a property list for
        /// ChangeWatchedProperties, query settings for start and change-query calls, or only the
        /// callback for StopWatchingAsync. Fields that a constructor does not set stay null.
        /// </summary>
        private class AsyncConfigurationContainerState : AsyncTaskState
        {
            public readonly AsyncCompletedEventHandler CompletedCallback;
            public readonly List<TPropertyEnum> PropertiesInQuery;
            public readonly ContainerQuerySettings<TConfigurationObject, TPropertyEnum> QuerySettings;

            public AsyncConfigurationContainerState(List<TPropertyEnum> propertiesInQuery, long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                this.PropertiesInQuery = propertiesInQuery;
                this.CompletedCallback = completedCallback;
            }

            public AsyncConfigurationContainerState(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings, long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                this.QuerySettings = querySettings;
                this.CompletedCallback = completedCallback;
            }

            public AsyncConfigurationContainerState(long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                this.CompletedCallback = completedCallback;
            }
        }

        /// <summary>
        /// Forwards add, change and remove notifications from the shared cache to this container's
        /// events, with this container as sender. Its identity is also the key the cache uses for
        /// this container's caching and watching state.
        /// </summary>
        private class ConfigurationWatcher : IConfigurationWatcher<TConfigurationObject, TPropertyEnum>
        {
            private ConfigurationContainer<TConfigurationObject, TPropertyEnum> _Parent;

            public ConfigurationWatcher(ConfigurationContainer<TConfigurationObject, TPropertyEnum> parent)
            {
                _Parent = parent;
                ChildWatchers = new List<object>();
            }

            public void OnConfigurationObjectsAdded(ReadOnlyCollection<TConfigurationObject> objectsAdded)
            {
                // SafeRaise is given the event field read at raise time, so handlers attached
                // after the watch started are still called.
                EventHelper.SafeRaise(_Parent.ConfigurationObjectsAdded, _Parent, new ConfigurationWatchEventArgs<TConfigurationObject>(objectsAdded), TraceTopics.Configuration);
            }

            public void OnConfigurationObjectsChanged(IDictionary<TConfigurationObject, ReadOnlyCollection<TPropertyEnum>> objectsChanged)
            {
                EventHelper.SafeRaise(_Parent.ConfigurationObjectsChanged, _Parent, new ConfigurationObjectChangesEventArgs<TConfigurationObject, TPropertyEnum>(objectsChanged), TraceTopics.Configuration);
            }

            public void OnConfigurationObjectsRemoved(ReadOnlyCollection<TConfigurationObject> objectsRemoved)
            {
                EventHelper.SafeRaise(_Parent.ConfigurationObjectsRemoved, _Parent, new ConfigurationWatchEventArgs<TConfigurationObject>(objectsRemoved), TraceTopics.Configuration);
            }

            public List<object> ChildWatchers { get; set; }
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Virtual so that another provider can be supplied; StartCachingImpl and the other Impl
        /// methods prefer this provider and fall back to the parameterized one only when it is
        /// null.
        /// </summary>
        internal virtual IConfigurationProvider ConfigurationProvider
        {
            get { return ConfigurationManager.SessionConfigurationProvider; }
        }

        internal virtual ParameterizedConfigurationProviderBase ParameterizedConfigurationProvider
        {
            get { return ConfigurationManager.ParameterizedConfigurationProvider; }
        }

        #endregion

        #region Private Fields

        private readonly InstanceId _InstanceId = new InstanceId();
        private ContainerQuerySettings<TConfigurationObject, TPropertyEnum> _QuerySettings;
        private readonly ConfigurationWatchedObjectsCache<TConfigurationObject, TPropertyEnum> _ConfigurationCache;

        private readonly InternalAdminObjectType _AdminObjectType;

        private readonly String _XmlStringForSearchElementText;

        private readonly ConfigurationWatcher _ConfigurationWatcher;

        private readonly AsyncTaskTracker<AsyncConfigurationContainerState> _AsyncTaskTracker;
        #endregion

        /// <summary>
        /// This constructor takes the admin object type directly and never sets the search element
        /// text, so XmlStringForSearchElementText is null unless a subclass overrides it.
        /// </summary>
        internal ConfigurationContainer(ConfigurationManager configurationManager, InternalAdminObjectType adminObjectType)
        {
            PELMEDEX.Guard.ArgumentNotNull(configurationManager, "configurationManager");

            _AdminObjectType = adminObjectType;
            _ConfigurationWatcher = new ConfigurationWatcher(this);
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncConfigurationContainerState>(configurationManager.Session);
            // The cache comes from the configuration manager per admin object type, so containers
            // of the same type may share it; each container tells its own state apart by passing
            // its private watcher.
            _ConfigurationCache = configurationManager.GetConfigurationListCache<TConfigurationObject, TPropertyEnum>(AdminObjectType);
        }

        internal ConfigurationContainer(ConfigurationManager configurationManager)
        {
            PELMEDEX.Guard.ArgumentNotNull(configurationManager, "configurationManager");

            ConfigurationObjectWireDetails objectDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails<TConfigurationObject>();
            // When no wire details are registered for the type, only a warning is traced; the
            // admin object type keeps its default value and the search element text stays null, so
            // building a request fails later rather than here.
            if (objectDetails != null)
            {
                _AdminObjectType = objectDetails.AdminObjectType;
                _XmlStringForSearchElementText = objectDetails.ObjectTypeForWire;
            }
            else
            {
                TraceTopics.Configuration.warning("Could not find object details for '{}'.", typeof(TConfigurationObject).FullName);
            }

            _ConfigurationWatcher = new ConfigurationWatcher(this);
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncConfigurationContainerState>(configurationManager.Session);
            // This runs after the admin object type is set above, since the cache is looked up by
            // AdminObjectType.
            _ConfigurationCache = configurationManager.GetConfigurationListCache<TConfigurationObject, TPropertyEnum>(AdminObjectType);
        }

        #region Container Methods

        /// <summary>
        /// Creates a query settings object that is specific to this configuration container type.
        /// </summary>
        /// <returns>A new query settings object.</returns>
        public ContainerQuerySettings<TConfigurationObject, TPropertyEnum> CreateQuerySettings()
        {
            return new ContainerQuerySettings<TConfigurationObject,TPropertyEnum>();
        }

        /// <summary>
        /// Virtual so a subclass can supply the search element name, as it must when built through
        /// the constructor that takes an admin object type.
        /// </summary>
        internal virtual string XmlStringForSearchElementText
        {
            get { return _XmlStringForSearchElementText; }
        }
        #endregion

        #region Container library complete events

        /// <summary>
        /// Event that returns the configuration objects added to the container.
        /// </summary>
        public event EventHandler<ConfigurationWatchEventArgs<TConfigurationObject>> ConfigurationObjectsAdded;

        /// <summary>
        /// Event that returns the configuration objects changed in the container.
        /// </summary>
        public event EventHandler<ConfigurationObjectChangesEventArgs<TConfigurationObject, TPropertyEnum>> ConfigurationObjectsChanged;

        /// <summary>
        /// Event that returns the configuration objects removed from the container.
        /// </summary>
        public event EventHandler<ConfigurationWatchEventArgs<TConfigurationObject>> ConfigurationObjectsRemoved;

        #endregion

        /// <summary>
        /// The configuration manager that owns this configuration container instance.
        /// </summary>
        /// <exception cref="Exception">Thrown when the object is uninitalized and no server connection is available.</exception>
        public ConfigurationManager ConfigurationManager
        {
            get { return _ConfigurationCache.ConfigurationManager; }
        }

        internal InternalAdminObjectType AdminObjectType
        {
            get { return _AdminObjectType; }
        }

        /// <summary>
        /// Returns true if this instance of the configuration container is caching objects.
        /// </summary>
        public bool IsCaching
        {
            // Asks the shared cache about this container's own watcher, so another container on
            // the same cache does not make this one report caching.
            get { return _ConfigurationCache.IsCaching(_ConfigurationWatcher); }
        }

        /// <summary>
        /// Returns true if this instance of the configuration container is watching objects.
        /// </summary>
        public bool IsWatching
        {
            get { return _ConfigurationCache.IsWatching(_ConfigurationWatcher); }
        }

        #region Caching Methods

        #region private Caching Methods

        /// <summary>
        /// The request is sent before the cache registers the watcher, so a failed request leaves
        /// the container not caching. If both providers are null, the response stays empty and the
        /// empty string is still handed to the cache.
        /// </summary>
        private void StartCachingImpl(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
        {
            // Create request
            String searchDefinitions = SearchDefinitionsToXmlString(querySettings);

            String xmlResponse = String.Empty;
            if (ConfigurationProvider != null)
            {
                xmlResponse = ConfigurationProvider.GetObjects<TPropertyEnum>(AdminObjectType, searchDefinitions);
            }
            else if (ParameterizedConfigurationProvider != null)
            {
                // Result blocks the calling thread until the provider's task ends; a failure
                // inside that task surfaces here as the task's exception.
                xmlResponse = ParameterizedConfigurationProvider.GetObjects<TPropertyEnum>(new GetObjectsConfigurationParameters(ConfigurationManager, AdminObjectType, searchDefinitions)).Result;
            }

            // The watcher is registered before the response is handled, so the cache accepts the
            // found objects for this watcher.
            _ConfigurationCache.StartCaching(_ConfigurationWatcher);
            TraceTopics.Configuration.status("Started watch. InstanceId={}", _InstanceId);

            // Handle response
            _ConfigurationCache.HandleObjectsFoundMessage(_ConfigurationWatcher, xmlResponse, String.Empty);
        }

        #endregion

        /// <summary>
        /// Starts the caching of objects.
        /// </summary>
        /// <remarks>
        /// After StartCaching is called, the configuration container will contain the converted objects that
        /// were returned by the admin server for the specified query. The query settings object allows you to
        /// specify how the objects should be selected and what if any rights should be checked for each object
        /// returned to the client. By default the rights for an object are not checked, meaning that all objects
        /// checked against the query will be returned.
        /// </remarks>
        /// <param name="querySettings">The query that determines the object elements that are retrieved.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is already caching or the object is already watching.
        /// </exception>
        /// <exception cref="PELMEDEX.IceLib.NotConnectedException">
        /// Thrown if the object is in a disconnected state or becomes disconnected before the method call could complete.
        /// </exception>
        public void StartCaching(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("QuerySettings='{}', InstanceId={}.", querySettings != null ? querySettings.ToString() : "null", _InstanceId);

                try
                {
                    Guard.ArgumentNotNull(querySettings, "querySettings");
                    // The caching and watching checks are not atomic with the start itself, so two
                    // concurrent starts can both pass them.
                    if (IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
                    }
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    // The settings are cloned so that later changes made by the caller do not
                    // touch the query in use.
                    StartCachingImpl(querySettings.Clone());
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously starts the caching of objects.
        /// </summary>
        /// <remarks>
        /// After StartCaching is called, the configuration container will contain the converted objects that
        /// were returned by the admin server for the specified query. The query settings object allows you to
        /// specify how the objects should be selected and what if any rights should be checked for each object
        /// returned to the client. By default the rights for an object are not checked, meaning that all objects
        /// checked against the query will be returned.
        /// </remarks>
        /// <param name="querySettings">The query that determines the object elements that are retrieved.</param>
        /// <param name="completedCallback">The callback that is raised when the operation has completed.</param>
        /// <param name="userState">An object that is used to uniquely identify this asynchronous operation.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is already caching or the object is already watching.
        /// </exception>
        /// <exception cref="NotConnectedException">Thrown if the object is disconnected at the time that this method is called.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the object has been disposed of at the time that this method is called.</exception>
        public void StartCachingAsync(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before validation, so a call that throws here still uses up
            // an id; it is made first so the trace context can carry it.
            long configurationTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(configurationTaskId))
            {
                TraceTopics.Configuration.status("QuerySettings='{}', InstanceId={}.", querySettings != null ? querySettings.ToString() : "null", _InstanceId);

                try
                {
                    Guard.ArgumentNotNull(querySettings, "querySettings");
                    if (IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
                    }
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    // Clone happens on the caller's thread, before the task is queued, so changes
                    // the caller makes after this call returns do not reach the background work.
                    AsyncConfigurationContainerState asyncState = new AsyncConfigurationContainerState(querySettings.Clone(), configurationTaskId, completedCallback, userState);
                    // Argument and state errors are thrown to the caller at once; errors inside
                    // the background work instead reach the completed callback through the state's
                    // Exception.
                    _AsyncTaskTracker.PerformTask(asyncState, StartCachingAsyncPerformTask, StartCachingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously starts the caching of objects based on the supplied configuration property identifers to be cached.
        /// </summary>
        /// <remarks>
        /// After StartCaching is called, the configuration container will contain the converted objects that
        /// were returned by the admin server for the specified query. The CreareQuerySettings method can be used to create
        /// a ContainerQuerySettings object that specifies the configuration property identifiers that will be retrieved from
        /// the admin server. The query settings object allows you to specify how the objects should be selected and what if
        /// any rights should be checked for each object returned to the client. Please note that specifying the list of
        /// configuration properties reduces the property identifiers returned from the server, but does not reduce the object
        /// count returned in the query. The query may not return a configuration object at all because of the security
        /// restrictions on the configuration container.
        /// </remarks>
        /// <param name="propertiesInQuery">The list of configuration properties to retrieve and cache for each object.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is already caching or the object is already watching.
        /// </exception>
        /// <exception cref="PELMEDEX.IceLib.NotConnectedException">
        /// Thrown if the object is in a disconnected state or becomes disconnected before the method call could complete.
        /// </exception>
        public void StartCaching(IEnumerable<TPropertyEnum> propertiesInQuery)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    TraceTopics.Configuration.status("PropertiesInQuery='{}', InstanceId={}.", StreamHelpers.TraceCollection(String.Empty, propertiesInQuery, ","), _InstanceId);

                    Guard.ArgumentNotNull(propertiesInQuery, "propertiesInQuery");
                    if (IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
                    }
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    // A fresh settings object is built, so only the property list is set and every
                    // other query option stays at its default.
                    StartCachingImpl(CreateQuerySettings().SetPropertiesToRetrieve(propertiesInQuery));
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously starts the caching of objects based on the supplied configuration property identifers to be cached.
        /// </summary>
        /// <remarks>
        /// After StartCaching is called, the configuration container will contain the converted objects that
        /// were returned by the admin server for the specified query. The CreareQuerySettings method can be used to create
        /// a ContainerQuerySettings object that specifies the configuration property identifiers that will be retrieved from
        /// the admin server. The query settings object allows you to specify how the objects should be selected and what if
        /// any rights should be checked for each object returned to the client. Please note that specifying the list of
        /// configuration properties reduces the property identifiers returned from the server, but does not reduce the object
        /// count returned in the query. The query may not return a configuration object at all because of the security
        /// restrictions on the configuration container.
        /// </remarks>
        /// <param name="propertiesInQuery">The list of configuration properties to retrieve and cache for each object.</param>
        /// <param name="completedCallback">The callback that is raised when the operation has completed.</param>
        /// <param name="userState">An object that is used to uniquely identify this asynchronous operation.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is already caching or the object is already watching.
        /// </exception>
        /// <exception cref="NotConnectedException">Thrown if the object is disconnected at the time that this method is called.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the object has been disposed of at the time that this method is called.</exception>
        public void StartCachingAsync(IEnumerable<TPropertyEnum> propertiesInQuery, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long configurationTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(configurationTaskId))
            {
                // The raw sequence is passed to the trace here, unlike the blocking overload,
                // which formats it with TraceCollection.
                TraceTopics.Configuration.status("PropertiesInQuery='{}', InstanceId={}.", propertiesInQuery, _InstanceId);

                try
                {
                    Guard.ArgumentNotNull(propertiesInQuery, "propertiesInQuery");
                    if (IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
                    }
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    AsyncConfigurationContainerState asyncState = new AsyncConfigurationContainerState(CreateQuerySettings().SetPropertiesToRetrieve(propertiesInQuery), configurationTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StartCachingAsyncPerformTask, StartCachingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the tracker's worker. The exception is rethrown after tracing so that the
        /// tracker can record it for the completed callback.
        /// </summary>
        private void StartCachingAsyncPerformTask(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                try
                {
                    StartCachingImpl(asyncState.QuerySettings);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Turns the finished state into AsyncCompletedEventArgs, carrying the exception, the
        /// cancel flag and the caller's user state, and raises the caller's callback through
        /// SafeRaise.
        /// </summary>
        private void StartCachingAsyncCompleted(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Configuration, _InstanceId);
            }
        }

        #region private Caching Methods

        private void StopCachingImpl()
        {
            _ConfigurationCache.StopCaching(_ConfigurationWatcher);
        }

        #endregion

        /// <summary>
        /// Stops the caching of objects.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is not caching.
        /// </exception>
        /// <exception cref="PELMEDEX.IceLib.NotConnectedException">
        /// Thrown if the object is in a disconnected state or becomes disconnected before the method call could complete.
        /// </exception>
        public void StopCaching()
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);
                    // Stopping when not caching is an error rather than a no-op.
                    if (!IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotCached());
                    }

                    StopCachingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        #endregion

        #region Watching Methods

        #region private Watching Methods

        private void StartWatchingImpl(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
        {
            // Create request
            String searchDefinitions = SearchDefinitionsToXmlString(querySettings);

            String xmlResponse = String.Empty;
            if (ConfigurationProvider != null)
            {
                xmlResponse = ConfigurationProvider.GetObjects<TPropertyEnum>(AdminObjectType, searchDefinitions);
            }
            else if (ParameterizedConfigurationProvider != null)
            {
                xmlResponse = ParameterizedConfigurationProvider.GetObjects<TPropertyEnum>(new GetObjectsConfigurationParameters(ConfigurationManager, AdminObjectType, searchDefinitions)).Result;
            }

            // StartWatching gets the property list so that the cache knows which properties to
            // track for this watcher.
            _ConfigurationCache.StartWatching(_ConfigurationWatcher, querySettings.PropertiesInQuery);
            // The settings are kept so that ChangeWatchedProperties can later reuse the same
            // selection and rights with a new property list.
            _QuerySettings = querySettings;
            TraceTopics.Configuration.status("Configuration cache retrieved and watched. InstanceId={}", _InstanceId);

            // Handle response
            _ConfigurationCache.HandleObjectsToWatch(_ConfigurationWatcher, xmlResponse);
        }

        #endregion

        /// <summary>
        /// Starts the watching of objects.
        /// </summary>
        /// <remarks>
        /// After StartWatching is called, the configuration container will contain the converted objects that
        /// were returned by the admin server for the specified query. The query settings object allows you to
        /// specify how the objects should be selected and what if any rights should be checked for each object
        /// returned to the client. By default the rights for an object are not checked, meaning that all objects
        /// checked against the query will be returned. The query settings Also determines the set of properties
        /// that will be synchronized and are watched for changes on the server.
        /// </remarks>
        /// <param name="querySettings">The query that determines the object elements that are retrieved.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is already caching or the object is already watching.
        /// </exception>
        /// <exception cref="PELMEDEX.IceLib.NotConnectedException">
        /// Thrown if the object is in a disconnected state or becomes disconnected before the method call could complete.
        /// </exception>
        public void StartWatching(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    TraceTopics.Configuration.status("QuerySettings='{}', InstanceId={}.", querySettings != null ? querySettings.ToString() : "null", _InstanceId);

                    Guard.ArgumentNotNull(querySettings, "querySettings");
                    // Watching checks are done in the reverse order of the caching methods, so
                    // when both states apply the reported error differs between the two families.
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    if (IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
                    }

                    StartWatchingImpl(querySettings.Clone());
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously starts the watching of objects.
        /// </summary>
        /// <remarks>
        /// After StartWatching is called, the configuration container will contain the converted objects that
        /// were returned by the admin server for the specified query. The query settings object allows you to
        /// specify how the objects should be selected and what if any rights should be checked for each object
        /// returned to the client. By default the rights for an object are not checked, meaning that all objects
        /// checked against the query will be returned. The query settings Also determines the set of properties
        /// that will be synchronized and are watched for changes on the server.
        /// </remarks>
        /// <param name="querySettings">The query that determines the object elements that are retrieved.</param>
        /// <param name="completedCallback">The callback that is raised when the operation has completed.</param>
        /// <param name="userState">An object that is used to uniquely identify this asynchronous operation.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is already caching or the object is already watching.
        /// </exception>
        /// <exception cref="NotConnectedException">Thrown if the object is disconnected at the time that this method is called.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the object has been disposed of at the time that this method is called.</exception>
        public void StartWatchingAsync(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long configurationTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(configurationTaskId))
            {
                TraceTopics.Configuration.status("QuerySettings='{}', InstanceId={}.", querySettings != null ? querySettings.ToString() : "null", _InstanceId);

                try
                {
                    Guard.ArgumentNotNull(querySettings, "querySettings");
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    if (IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
                    }

                    AsyncConfigurationContainerState asyncState = new AsyncConfigurationContainerState(querySettings.Clone(), configurationTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts the watching of objects based on the supplied configuration property identifers to be watched.
        /// </summary>
        /// <remarks>
        /// After StartWatching is called, the configuration container will contain the converted objects that
        /// were returned by the admin server for the specified query. The CreareQuerySettings method can be used to create
        /// a ContainerQuerySettings object that specifies the configuration property identifiers that will be retrieved from
        /// the admin server. The query settings object allows you to specify how the objects should be selected and what if
        /// any rights should be checked for each object returned to the client. Please note that specifying the list of
        /// configuration properties reduces the property identifiers returned from the server, but does not reduce the object
        /// count returned in the query. The query may not return a configuration object at all because of the security
        /// restrictions on the configuration container. The indicated properties to query are the set of properties that will be
        /// be synchronized and watched for changes on the server.
        /// </remarks>
        /// <param name="propertiesInQuery">The list of configuration properties to retrieve and cache for each object.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is already caching or the object is already watching.
        /// </exception>
        /// <exception cref="PELMEDEX.IceLib.NotConnectedException">
        /// Thrown if the object is in a disconnected state or becomes disconnected before the method call could complete.
        /// </exception>
        public void StartWatching(IEnumerable<TPropertyEnum> propertiesInQuery)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    TraceTopics.Configuration.status("PropertiesInQuery='{}', InstanceId={}.", StreamHelpers.TraceCollection(String.Empty, propertiesInQuery, ","), _InstanceId);

                    Guard.ArgumentNotNull(propertiesInQuery, "propertiesInQuery");
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    if (IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
                    }

                    StartWatchingImpl(CreateQuerySettings().SetPropertiesToRetrieve(propertiesInQuery));
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously starts the watching of objects based on the supplied configuration property identifers to be watched.
        /// </summary>
        /// <remarks>
        /// After StartWatching is called, the configuration container will contain the converted objects that
        /// were returned by the admin server for the specified query. The CreareQuerySettings method can be used to create
        /// a ContainerQuerySettings object that specifies the configuration property identifiers that will be retrieved from
        /// the admin server. The query settings object allows you to specify how the objects should be selected and what if
        /// any rights should be checked for each object returned to the client. Please note that specifying the list of
        /// configuration properties reduces the property identifiers returned from the server, but does not reduce the object
        /// count returned in the query. The query may not return a configuration object at all because of the security
        /// restrictions on the configuration container. The indicated properties to query are the set of properties that will be
        /// be synchronized and watched for changes on the server.
        /// </remarks>
        /// <param name="propertiesInQuery">The list of configuration properties to retrieve and cache for each object.</param>
        /// <param name="completedCallback">The callback that is raised when the operation has completed.</param>
        /// <param name="userState">An object that is used to uniquely identify this asynchronous operation.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is already caching or the object is already watching.
        /// </exception>
        /// <exception cref="NotConnectedException">Thrown if the object is disconnected at the time that this method is called.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the object has been disposed of at the time that this method is called.</exception>
        public void StartWatchingAsync(IEnumerable<TPropertyEnum> propertiesInQuery, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long configurationTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(configurationTaskId))
            {
                TraceTopics.Configuration.status("PropertiesInQuery='{}', InstanceId={}.", propertiesInQuery, _InstanceId);

                try
                {
                    Guard.ArgumentNotNull(propertiesInQuery, "propertiesInQuery");
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    if (IsCaching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
                    }

                    AsyncConfigurationContainerState asyncState = new AsyncConfigurationContainerState(CreateQuerySettings().SetPropertiesToRetrieve(propertiesInQuery), configurationTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StartWatchingAsyncPerformTask(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                try
                {
                    StartWatchingImpl(asyncState.QuerySettings);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StartWatchingAsyncCompleted(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Configuration, _InstanceId);
            }
        }


        #region private Watching Methods

        private void ChangeWatchedPropertiesImpl(List<TPropertyEnum> propertiesInQuery)
        {
            // Use the existing query settings
            ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings = _QuerySettings.Clone().SetPropertiesToRetrieve(propertiesInQuery);

            String searchDefinitions = SearchDefinitionsToXmlString(querySettings);

            String xmlResponse = String.Empty;
            if (ConfigurationProvider != null)
            {
                xmlResponse = ConfigurationProvider.GetObjects<TPropertyEnum>(AdminObjectType, searchDefinitions);
            }
            else if (ParameterizedConfigurationProvider != null)
            {
                xmlResponse = ParameterizedConfigurationProvider.GetObjects<TPropertyEnum>(new GetObjectsConfigurationParameters(ConfigurationManager, AdminObjectType, searchDefinitions)).Result;
            }

            // The new property list is passed to the cache only after the server replied; if the
            // request throws, both the cache and the saved settings keep their old values.
            _ConfigurationCache.ChangeWatch(_ConfigurationWatcher, propertiesInQuery);
            _QuerySettings = querySettings;
            TraceTopics.Configuration.status("Configuration cache retrieved. InstanceId={}", _InstanceId);

            // Handle response
            _ConfigurationCache.HandleObjectsToWatch(_ConfigurationWatcher, xmlResponse);
        }

        #endregion

        /// <summary>
        /// Changes the set of watched object properties.
        /// </summary>
        /// <remarks>
        /// Based on the current set of cache/watched objects, the property identifers that are watched are changed to only
        /// include the passed in set of property identifiers. This operation is subject to the rights of the current user.
        /// The object(s) that are retrieved is based on what was provided for the query settings into the StartWatching method.
        /// </remarks>
        /// <param name="propertiesInQuery">The list of configuration properties to retrieve and cache for each object.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is not watching.
        /// </exception>
        /// <exception cref="PELMEDEX.IceLib.NotConnectedException">
        /// Thrown if the object is in a disconnected state or becomes disconnected before the method call could complete.
        /// </exception>
        public void ChangeWatchedProperties(IEnumerable<TPropertyEnum> propertiesInQuery)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    TraceTopics.Configuration.status("PropertiesInQuery='{}', InstanceId={}.", propertiesInQuery, _InstanceId);

                    Guard.ArgumentNotNull(propertiesInQuery, "propertiesInQuery");
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // The sequence is copied into a list here so that it is read once, at call
                    // time.
                    ChangeWatchedPropertiesImpl(new List<TPropertyEnum>(propertiesInQuery));
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously changes the set of watched object properties.
        /// </summary>
        /// <remarks>
        /// Based on the current set of cache/watched objects, the property identifers that are watched are changed to only
        /// include the passed in set of property identifiers. This operation is subject to the rights of the current user.
        /// The object(s) that are retrieved is based on what was provided for the query settings into the StartWatching method.
        /// </remarks>
        /// <param name="propertiesInQuery">The list of configuration properties to retrieve and cache for each object.</param>
        /// <param name="completedCallback">The callback that is raised when the operation has completed.</param>
        /// <param name="userState">An object that is used to uniquely identify this asynchronous operation.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is not watching.
        /// </exception>
        /// <exception cref="NotConnectedException">Thrown if the object is disconnected at the time that this method is called.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the object has been disposed of at the time that this method is called.</exception>
        public void ChangeWatchedPropertiesAsync(IEnumerable<TPropertyEnum> propertiesInQuery, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long configurationTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(configurationTaskId))
            {
                TraceTopics.Configuration.status("PropertiesInQuery='{}', InstanceId={}.", propertiesInQuery, _InstanceId);

                try
                {
                    Guard.ArgumentNotNull(propertiesInQuery, "propertiesInQuery");
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // The properties are copied into a list now, so a lazy or changing sequence is
                    // read on the caller's thread and not on the worker.
                    AsyncConfigurationContainerState asyncState = new AsyncConfigurationContainerState(new List<TPropertyEnum>(propertiesInQuery), configurationTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedPropertiesAsyncPerformTask, ChangeWatchedPropertiesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously changes the set of watched object properties.
        /// </summary>
        /// <remarks>
        /// Based on the current set of cache/watched objects, the property identifers that are watched are changed to only
        /// include the passed in set of property identifiers. This operation is subject to the rights of the current user.
        /// The object(s) that are retrieved is based on what was provided for the query settings into the StartWatching method.
        /// </remarks>
        /// <param name="propertiesInQuery">The list of configuration properties to retrieve and cache for each object.</param>
        /// <param name="completedCallback">The callback that is raised when the operation has completed.</param>
        /// <param name="userState">An object that is used to uniquely identify this asynchronous operation.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is not watching.
        /// </exception>
        /// <exception cref="NotConnectedException">Thrown if the object is disconnected at the time that this method is called.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the object has been disposed of at the time that this method is called.</exception>
        [Obsolete("ChangeWatchQuerySettingsAsync is obsolete, ChangeWatchedQuerySettingsAsync should be used instead.")]
        public void ChangeWatchQuerySettingsAsync(IEnumerable<TPropertyEnum> propertiesInQuery, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Same as ChangeWatchedPropertiesAsync, sharing its worker and completion methods.
            long configurationTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(configurationTaskId))
            {
                TraceTopics.Configuration.status("PropertiesInQuery='{}', InstanceId={}.", propertiesInQuery, _InstanceId);

                try
                {
                    Guard.ArgumentNotNull(propertiesInQuery, "propertiesInQuery");
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    AsyncConfigurationContainerState asyncState = new AsyncConfigurationContainerState(new List<TPropertyEnum>(propertiesInQuery), configurationTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedPropertiesAsyncPerformTask, ChangeWatchedPropertiesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ChangeWatchedPropertiesAsyncPerformTask(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                try
                {
                    ChangeWatchedPropertiesImpl(asyncState.PropertiesInQuery);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ChangeWatchedPropertiesAsyncCompleted(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Configuration, _InstanceId);
            }
        }

        #region private Watching Methods

        /// <summary>
        /// Replaces the whole query while the watch stays on the same watcher; the saved settings
        /// are replaced only after the request succeeds.
        /// </summary>
        private void ChangeWatchedQuerySettingsImpl(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
        {
            // Create request
            String searchDefinitions = SearchDefinitionsToXmlString(querySettings);

            String xmlResponse = String.Empty;
            if (ConfigurationProvider != null)
            {
                xmlResponse = ConfigurationProvider.GetObjects<TPropertyEnum>(AdminObjectType, searchDefinitions);
            }
            else if (ParameterizedConfigurationProvider != null)
            {
                xmlResponse = ParameterizedConfigurationProvider.GetObjects<TPropertyEnum>(new GetObjectsConfigurationParameters(ConfigurationManager, AdminObjectType, searchDefinitions)).Result;
            }

            // ChangeWatch receives the new settings' property list, so the tracked properties
            // follow the new query.
            _ConfigurationCache.ChangeWatch(_ConfigurationWatcher, querySettings.PropertiesInQuery);
            _QuerySettings = querySettings;
            TraceTopics.Configuration.status("Configuration cache retrieved. InstanceId={}", _InstanceId);

            // Handle response
            _ConfigurationCache.HandleObjectsToWatch(_ConfigurationWatcher, xmlResponse);
        }

        #endregion

        /// <summary>
        /// Changes the set of watched objects.
        /// </summary>
        /// <remarks>
        /// Based on the current set of cache/watched objects, the cache is cleared and the object(s) retrieved is based on
        /// the query settings passed into this method. The query settings object allows you to
        /// specify how the objects should be selected and what if any rights should be checked for each object
        /// returned to the client. By default the rights for an object are not checked, meaning that all objects
        /// checked against the query will be returned. The query settings also determines the set of properties
        /// that will be synchronized and are watched for changes on the server.
        /// </remarks>
        /// <param name="querySettings">The query that determines the object elements that are retrieved.</param>
        /// <exception cref="PELMEDEX.IceLib.NotCachedException">
        /// Thrown if the no watch or cache has not been started.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is not watching.
        /// </exception>
        /// <exception cref="PELMEDEX.IceLib.NotConnectedException">
        /// Thrown if the object is in a disconnected state or becomes disconnected before the method call could complete.
        /// </exception>
        public void ChangeWatchedQuerySettings(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    TraceTopics.Configuration.status("QuerySettings='{}', InstanceId={}.", querySettings != null ? querySettings.ToString() : "null", _InstanceId);

                    Guard.ArgumentNotNull(querySettings, "querySettings");
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    ChangeWatchedQuerySettingsImpl(querySettings.Clone());
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously changes the set of watched objects.
        /// </summary>
        /// <remarks>
        /// Based on the current set of cache/watched objects, the cache is cleared and the object(s) retrieved is based on
        /// the query settings passed into this method. The query settings object allows you to
        /// specify how the objects should be selected and what if any rights should be checked for each object
        /// returned to the client. By default the rights for an object are not checked, meaning that all objects
        /// checked against the query will be returned. The query settings also determines the set of properties
        /// that will be synchronized and are watched for changes on the server.
        /// </remarks>
        /// <param name="querySettings">The query that determines the object elements that are retrieved.</param>
        /// <param name="completedCallback">The callback that is raised when the operation has completed.</param>
        /// <param name="userState">An object that is used to uniquely identify this asynchronous operation.</param>
        /// <exception cref="PELMEDEX.IceLib.NotCachedException">
        /// Thrown if the no watch or cache has not been started.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the QuerySettings or request is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is not watching.
        /// </exception>
        /// <exception cref="NotConnectedException">Thrown if the object is disconnected at the time that this method is called.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the object has been disposed of at the time that this method is called.</exception>
        public void ChangeWatchedQuerySettingsAsync(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long configurationTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(configurationTaskId))
            {
                TraceTopics.Configuration.status("QuerySettings='{}', InstanceId={}.", querySettings != null ? querySettings.ToString() : "null", _InstanceId);

                try
                {
                    Guard.ArgumentNotNull(querySettings, "querySettings");
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    AsyncConfigurationContainerState asyncState = new AsyncConfigurationContainerState(querySettings.Clone(), configurationTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedQuerySettingsAsyncPerformTask, ChangeWatchedQuerySettingsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ChangeWatchedQuerySettingsAsyncPerformTask(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                try
                {
                    ChangeWatchedQuerySettingsImpl(asyncState.QuerySettings);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ChangeWatchedQuerySettingsAsyncCompleted(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Configuration, _InstanceId);
            }
        }

        /// <summary>
        /// Stops the watching of objects.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is not watching.
        /// </exception>
        /// <exception cref="PELMEDEX.IceLib.NotConnectedException">
        /// Thrown if the object is in a disconnected state or becomes disconnected before the method call could complete.
        /// </exception>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously stops the watching of objects.
        /// </summary>
        /// <param name="completedCallback">The callback that is raised when the operation has completed.</param>
        /// <param name="userState">An object that is used to uniquely identify this asynchronous operation.</param>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the object is not watching.
        /// </exception>
        /// <exception cref="NotConnectedException">Thrown if the object is disconnected at the time that this method is called.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the object has been disposed of at the time that this method is called.</exception>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long configurationTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(configurationTaskId))
            {
                TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);

                try
                {
                    // Unlike StopCaching, this operation also has a background form; it only
                    // checks for watching, so calling it while caching throws.
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    AsyncConfigurationContainerState asyncState = new AsyncConfigurationContainerState(configurationTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncPerformTask(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncConfigurationContainerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Configuration, _InstanceId);
            }
        }

        /// <summary>
        /// Clears the saved settings, so a change call after stopping must fail the IsWatching
        /// check before it reaches the null field.
        /// </summary>
        private void StopWatchingImpl()
        {
            _ConfigurationCache.StopWatching(_ConfigurationWatcher);
            _QuerySettings = null;
            TraceTopics.Configuration.status("Watch Stopped. InstanceId={}", _InstanceId); 
        }

        #endregion

        #region Xml Helpers

        /// <summary>
        /// Builds the search request as a string: search, then the object-type element named by
        /// XmlStringForSearchElementText, which holds select and rights. Failures are traced and
        /// rethrown unchanged.
        /// </summary>
        internal String SearchDefinitionsToXmlString(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
        {
            try
            {
                // The writer uses the invariant culture so that any formatted value in the request
                // never depends on the thread's current culture.
                using (StringWriter stream = new StringWriter(CultureInfo.InvariantCulture))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    // No XML declaration is emitted, so the result is a bare fragment that starts
                    // at the search element even though WriteStartDocument is called.
                    settings.OmitXmlDeclaration = true;

                    using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    {
                        writer.WriteStartDocument();
                        writer.WriteStartElement("search");
                        writer.WriteAttributeString("version", "1");
                        // The language attribute comes from the session culture's Name, so the
                        // server's reply follows the session's culture; an invariant culture
                        // yields an empty Name and so an empty attribute.
                        writer.WriteAttributeString("language", _ConfigurationCache.ConfigurationManager.Session.CultureInfo.Name);
                        // XmlStringForSearchElementText is null when the constructor found no wire
                        // details, and the writer will then fail here.
                        writer.WriteStartElement(XmlStringForSearchElementText);

                        writer.WriteStartElement("select");
                        Boolean customElementAdded = false;
                        // The order of the select children follows PropertiesInQuery, and
                        // duplicate ids other than custom are written once per occurrence. An
                        // empty list gives an empty select element.
                        foreach (TPropertyEnum propertyEnum in querySettings.PropertiesInQuery)
                        {
                            String propertyIdString = ConfigurationMetadataRegistry.GetPropertyId<TPropertyEnum>(propertyEnum);
                            // Handle custom case.
                            if (String.Compare(propertyIdString, "custom", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                customElementAdded = true;
                                continue;
                            }

                            writer.WriteElementString(propertyIdString, String.Empty);
                        }
                        if (customElementAdded)
                        {
                            writer.WriteStartElement("custom");
                            writer.WriteAttributeString("get_all", "true");
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        writer.WriteStartElement("rights");
                        // Each rights filter becomes an empty element whose name is the filter's
                        // Xml value; with no filters an empty rights element is still written.
                        foreach (RightsQueryFilter<TConfigurationObject> rightsFilter in querySettings.RightsFilters)
                        {
                            writer.WriteElementString(rightsFilter.Xml, String.Empty);
                        }
                        writer.WriteEndElement();

                        // These three end calls close the object-type element, the search element
                        // and the document, in that order; they must mirror the starts above.
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }

                    return stream.ToString();
                }
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e, "Exception while generating search XML.");
                throw;
            }
        }

        #endregion

        #region Get Configuration User

        /// <summary>
        /// This method returns the Configuration object with the corresponding object type.
        /// It returns object information in a readonly form.
        /// It throws exceptions if neither caching or watching have been started.
        /// </summary>
        public TConfigurationObject GetConfigurationItem()
        {
            TraceTopics.Configuration.status("Getting Configuration Item. InstanceId={}", _InstanceId);

            if (IsCaching)
            {
                TraceTopics.Configuration.verbose("Returning list from cache...");
                Collection<TConfigurationObject> cacheList = _ConfigurationCache.GetAllCachedObjects(_ConfigurationWatcher);

                TraceTopics.Configuration.verbose("Got {} cached objects.", cacheList.Count);

                // We only want the first (and should be only) TConfigurationObject.
                if (cacheList.Count < 1)
                {
                    return null;
                }
                
                return cacheList[0];
            }
            
            if (IsWatching)
            {
                TraceTopics.Configuration.verbose("Returning list from watch...");
                Collection<TConfigurationObject> watchedList = _ConfigurationCache.GetAllWatchedObjects(_ConfigurationWatcher);

                TraceTopics.Configuration.verbose("Got {} watched objects.", watchedList.Count);

                // We only want the first (and should be only) TConfigurationObject.
                if (watchedList.Count < 1)
                {
                    return null;
                }

                return watchedList[0];
            }

            // Thrown when neither caching nor watching has been started.
            throw new NotCachedException();
        }

        #endregion
    }
}
