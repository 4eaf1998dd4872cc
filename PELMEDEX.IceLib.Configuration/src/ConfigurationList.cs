using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;


namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// This class serves as the base class for all ConfigurationLists displaying dynamic Server Setup lists.
	/// Operations such as caching and instantiating ListConfigurationObjects are handled through this class.
	/// </summary>
	/// <typeparam name="TConfigurationObject">The configuration object type (child of ListConfigurationObject) to return.</typeparam>
	/// <typeparam name="TPropertyEnum">The property enumerator associated with the configuration object.</typeparam>
	/// <example>
	///   <para>
	///   The following example demonstrates usage of the ConfigurationList to cache and obtain a list of all
	///   Date Format Languages and their date format parameters.
	///   </para>
	///   <code>
	///	DateFormatLanguageList dateFormatLanguageList = configurationManager.GetConfigurationList&lt;DateFormatLanguageList&gt;();
	///	Console.WriteLine("listing all date format languages");
	///	dateFormatLanguageList.StartCaching();
	///	ReadOnlyCollection&lt;DateFormatLanguage&gt; dateFormatLanguages = dateFormatLanguageList.GetConfigurationList();
	///	DateFormatListItemWriter writer = new DateFormatListItemWriter();
	///	foreach (var dateFormatLanguage in dateFormatLanguages)
	///	{
	///		writer.WriteItem(dateFormatLanguage);
	///	}
	///	</code>
	/// </example>
	public abstract class ConfigurationList<TConfigurationObject, TPropertyEnum>
		where TConfigurationObject : ListConfigurationObject
		where TPropertyEnum : struct
	{
		internal readonly ConfigurationWatchedObjectsCache<TConfigurationObject, TPropertyEnum>
			_ConfigurationCache;

		private readonly InternalAdminObjectType _AdminObjectType;
		private readonly string _XmlStringForSearchElementText;
		private readonly List<TPropertyEnum> _AdditionalMandatoryProperties
			= new List<TPropertyEnum>(0);
		internal readonly ConfigurationWatcher _ConfigurationWatcher;
		internal readonly InstanceId _InstanceId
			= new InstanceId();
		internal readonly AsyncTaskTracker<AsyncConfigurationListState> _AsyncTaskTracker;

		/// <summary>
		/// Overridable, so a subclass can route requests through another provider. Either provider
		/// may be null.
		/// </summary>
		internal virtual IConfigurationProvider ConfigurationProvider
		{
			get { return ConfigurationManager.SessionConfigurationProvider; }
		}

		internal virtual ParameterizedConfigurationProviderBase ParameterizedConfigurationProvider
		{
			get { return ConfigurationManager.ParameterizedConfigurationProvider; }
		}

		/// <summary>
		/// Gets a value indicating whether a call to <see cref="StartCaching(QuerySettings&lt;TConfigurationObject, TPropertyEnum&gt;)"/> is in effect.
		/// </summary>
		public bool IsCaching
		{
			get { return _ConfigurationCache.IsCaching(_ConfigurationWatcher); }
		}

		/// <summary>
		/// Gets a value indicating whether the configuration objects of this list are being watched.
		/// </summary>
		public bool IsWatching
		{
			get { return _ConfigurationCache.IsWatching(_ConfigurationWatcher); }
		}

		internal ConfigurationList(ConfigurationManager configurationManager, InternalAdminObjectType adminObjectType)
		{
			Guard.ArgumentNotNull(configurationManager, "configurationManager");
			// One watcher per list identifies this list to the shared cache. Every IsCaching,
			// IsWatching and object lookup is keyed by this instance.
			_ConfigurationWatcher = new ConfigurationWatcher(this);
			_AdminObjectType = adminObjectType;
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncConfigurationListState>(configurationManager.Session);
			// The cache comes from the manager by admin object type. The caching and watching
			// state kept for this list is keyed by this list's watcher.
			_ConfigurationCache = configurationManager.GetConfigurationListCache<TConfigurationObject, TPropertyEnum>(AdminObjectType);
		}

		/// <summary>
		/// Creates an instance of the list and prepares the list to call the configuration provider.
		/// This will also determine the correct admin object name and XML usage for the list based
		/// on the type of the configuration object type associated with this list.
		/// </summary>
		internal ConfigurationList(ConfigurationManager configurationManager)
		{
			Guard.ArgumentNotNull(configurationManager, "configurationManager");
			_ConfigurationWatcher = new ConfigurationWatcher(this);
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncConfigurationListState>(configurationManager.Session);

			ConfigurationObjectWireDetails configurationObjectDetails =
				ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails<TConfigurationObject>();
			// Without registered wire details, the admin object type keeps its default value and
			// the search element name stays null. Only a warning is traced.
			if (configurationObjectDetails != null)
			{
				_AdminObjectType = configurationObjectDetails.AdminObjectType;
				_XmlStringForSearchElementText = configurationObjectDetails.ObjectTypeForWire;
			}
			else
			{
				TraceTopics.Configuration.warning("Could not find object details for '{}'.", typeof(TConfigurationObject).FullName);
			}
			// The cache is looked up after the admin object type is set, because the lookup uses
			// it.
			_ConfigurationCache = configurationManager.GetConfigurationListCache<TConfigurationObject, TPropertyEnum>(AdminObjectType);
		}

		internal virtual string XmlStringForSearchElementText
		{
			get { return _XmlStringForSearchElementText; }
		}

		/// <summary>
		/// Gets the session used to fetch and add item configuration changed notification subscriptions for configuration items in this collection.
		/// </summary>
		public ConfigurationManager ConfigurationManager
		{
			get { return _ConfigurationCache.ConfigurationManager; }
		}

		/// <summary>
		/// Contains internal administration object type for the associated configuration object.
		/// </summary>
		internal InternalAdminObjectType AdminObjectType
		{
			get { return _AdminObjectType; }
		}

		private void StartCachingImpl(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			// The filter is checked against the manager and admin object type before any XML is
			// built or any request is sent, so an incompatible filter fails without a round trip.
			querySettings.CheckFilterDefinitionCompatibility(_ConfigurationCache.ConfigurationManager, AdminObjectType);
			StartCachingChildren(querySettings);
			string searchXml = SearchDefinitionsToXmlString(querySettings);

			string configurationObjects = string.Empty;
			// The session provider wins when both providers exist. If neither exists, the empty
			// string is passed on and the cache still starts, with no server objects.
			if (ConfigurationProvider != null)
			{
				configurationObjects = ConfigurationProvider.GetObjects<TPropertyEnum>(AdminObjectType, searchXml);
			}
			else if (ParameterizedConfigurationProvider != null)
			{
				// The parameters carry the manager, admin object type and search XML for the
				// parameterized provider.
				var sendRequestTask = ParameterizedConfigurationProvider.GetObjects<TPropertyEnum>(new GetObjectsConfigurationParameters(ConfigurationManager, AdminObjectType, searchXml));
				// Result blocks the calling thread until the server answers. On the async path
				// this is the tracker's worker thread, not the caller's thread.
				configurationObjects = sendRequestTask.Result;
			}
			// The watcher is registered only after the objects have been fetched. If the fetch or
			// filter check throws, IsCaching stays false and StartCaching can be called again.
			_ConfigurationCache.StartCaching(_ConfigurationWatcher);
			TraceTopics.Configuration.status("Configuration cache retrieved. InstanceId={}", _InstanceId);
			// The fetched XML is handed to the cache only after registration, so the objects are
			// recorded under this list's watcher.
			_ConfigurationCache.HandleObjectsToCache(_ConfigurationWatcher, configurationObjects);
		}

		internal virtual void StartCachingChildren(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			// base impl does nothing
		}

		/// <summary>
		/// Caches an updated list of configuration objects on the client. Be careful about caching large lists of objects on the client.
		/// Note that the caching will be flushed when StopCaching is called, or when the session is disconnected for whatever reason.
		/// </summary>
		/// <exception cref="InvalidOperationException"> if caching or watching is already in effect on this collection object.
		/// You have to call StopCaching to undo a call to this method before calling this method again.</exception>
		public void StartCaching(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			using(TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			using(var scopeTrace = TraceTopics.Configuration.scope())
			{
				try
				{
					TraceTopics.Configuration.status("QuerySettings={}, InstanceId={}.", querySettings, _InstanceId);
					Guard.ArgumentNotNull(querySettings, "querySettings");
					if (IsCaching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
					}
					else if (IsWatching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}

					// The settings are cloned so that changes the caller makes to its own object
					// after this call cannot alter the query that is sent or the filter the cache
					// keeps.
					StartCachingImpl(querySettings.Clone());
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}
		/// <summary>
		/// See <see cref="StartCaching(QuerySettings&lt;TConfigurationObject, TPropertyEnum&gt;)"/>. 
		/// For this variant, the default query settings of this list are used.
		/// </summary>
		/// <exception cref="InvalidOperationException"> if caching or watching is already in effect on this collection object.
		/// You have to call StopCaching to undo a call to this method before calling this method again.</exception>
		public void StartCaching()
		{
			using(TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			using (var scopeTrace = TraceTopics.Configuration.scope())
			{
				try
				{
					TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);
					if (IsCaching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
					}
					else if (IsWatching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}

					StartCachingImpl(CreateQuerySettings());
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Asynchronously caches an updated list of configuration objects on the client. Be careful about caching large lists of objects on the client.
		/// Note that the caching will be flushed when StopCaching is called, or when the session is disconnected for whatever reason.
		/// </summary>
		/// <param name="querySettings">The query settings selecting the objects to cache.</param>
		/// <param name="completedCallback">Callback to be called when the asynchronous operation is completed.</param>
		/// <param name="userState">Optional user data associated with this operation that can be passed into the callback.</param>
		/// <exception cref="InvalidOperationException"> if caching or watching is already in effect on this collection object.
		/// You have to call StopCaching to undo a call to this method before calling this method again.</exception>
		public void StartCachingAsync(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before the checks so the trace context can carry it. Argument
			// and state errors are thrown straight to the caller; the callback is never invoked
			// for them.
			var id = _AsyncTaskTracker.CreateTaskId();
			using(TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			using(TraceContext.IceLibTaskId.create(id))
			{
				TraceTopics.Configuration.status("QuerySettings={}, InstanceId={}.", querySettings, _InstanceId);
				try
				{
					Guard.ArgumentNotNull(querySettings, "querySettings");
					if (IsCaching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
					}
					else if (IsWatching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}

					// The settings are cloned here, on the caller's thread, before the background
					// task starts. Later edits by the caller cannot race with the request.
					var asyncState = new AsyncConfigurationListState(querySettings.Clone(), id, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, StartCachingAsyncPerformTask, StartCachingAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// See <see cref="StartCachingAsync(QuerySettings&lt;TConfigurationObject, TPropertyEnum&gt;, AsyncCompletedEventHandler, object)"/>. 
		/// For this variant, the default query settings of this list are used.
		/// </summary>
		/// <param name="completedCallback">Callback to be called when the asynchronous operation is completed.</param>
		/// <param name="userState">Optional user data associated with this operation that can be passed into the callback.</param>
		/// <exception cref="InvalidOperationException"> if caching or watching is already in effect on this collection object.
		/// You have to call StopCaching to undo a call to this method before calling this method again.</exception>
		public void StartCachingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			var id = _AsyncTaskTracker.CreateTaskId();
			using(TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			using(TraceContext.IceLibTaskId.create(id))
			{
				TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);
				try
				{
					if (IsCaching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
					}
					else if (IsWatching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}

					var asyncState = new AsyncConfigurationListState(CreateQuerySettings(), id, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, StartCachingAsyncPerformTask, StartCachingAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// This runs on the tracker's task. Exceptions are traced and rethrown, and the completion
		/// method reads any failure from the state.
		/// </summary>
		private void StartCachingAsyncPerformTask(AsyncConfigurationListState asyncState)
		{
			using(TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (var scopeTrace = TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
				try
				{
					StartCachingImpl(asyncState.QuerySettings);
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// This runs after the background work ends, whether it succeeded or failed. When no
		/// callback was given, only a trace line is written.
		/// </summary>
		private void StartCachingAsyncCompleted(AsyncConfigurationListState asyncState)
		{
			using(TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				TraceTopics.Configuration.note("InstanceId={}", _InstanceId);
				var completedCallback = asyncState.CompletedCallback;
				if (completedCallback != null)
				{
					try
					{
						// A failure in the background work reaches the caller through the event
						// args, not as a thrown exception on the caller's thread.
						var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

						TraceTopics.Configuration.verbose("Calling event handler");
						// An exception from the caller's handler is traced and rethrown from here.
						completedCallback(this, eventArgs);
					}
					catch (Exception ex)
					{
						TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
				else
				{
					TraceTopics.Configuration.verbose("Event handler not set by the client");
				}
			}
		}

		/// <summary>
		/// Deletes the cached copy of objects in this collection. It is important to call this method
		/// when a session is terminated to properly allow for cleanup.
		/// </summary>
		public void StopCaching()
		{
			using(TraceContext.SessionIdFromSession(ConfigurationManager.Session))
			using (var scopeTrace = TraceTopics.Configuration.scope())
			{
				try
				{
					TraceTopics.Configuration.status("InstanceId={}.", _InstanceId);
					// StopCaching only checks IsCaching. A list that is only watched still throws
					// here.
					if (!IsCaching)
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotCached());
					}
					// The cache entry is stopped before subclasses stop their children. If the
					// cache call throws, the children stay cached.
					_ConfigurationCache.StopCaching(_ConfigurationWatcher);
					StopCachingChildren();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		internal virtual void StopCachingChildren()
		{
			// base impl does nothing
		}

		/// <summary>
		/// Common attributes to include on all select nodes.
		/// </summary>
		/// <returns>The attributes to add to the select node.</returns>
		internal virtual Dictionary<string, string> GetCustomSelectAttributes()
		{
			// base impl does nothing
			return new Dictionary<string, string>();
		}

		/// <summary>
		/// Constructs XML to send to the configuration server when perfoming searches.
		/// </summary>
		internal virtual void ConstructSearchDefinitionsXmlWriterBody(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings, XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("where");
			TPropertyEnum sortProperty = querySettings.SortDefinition.SortProperty;
			ListSortDirection defaultSortDirection = querySettings.SortDefinition.SortDirection;
			string sortOrder = (defaultSortDirection == ListSortDirection.Ascending) ? "ascending" : "descending";
			// The filter may itself write the sort property's element, with the sortable
			// attribute, when it also filters on that property. Otherwise an empty element
			// carrying only the sort order is written, so the sort is always sent.
			bool wroteSortElement = querySettings.FilterDefinition.ConvertValueToWire(xmlWriter, sortProperty, sortOrder);
			if (!wroteSortElement)
			{
				xmlWriter.WriteStartElement(ConfigurationMetadataRegistry.GetPropertyId<TPropertyEnum>(sortProperty));
				xmlWriter.WriteAttributeString("sortable", sortOrder);
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();

			// Tell the server how much data you want it to send to you.
			// By specifying language and giving empty select elements, we'll get back all data available
			xmlWriter.WriteStartElement("select");
			xmlWriter.WriteAttributeString("language", querySettings.Language);
			// The subclass dictionary is copied before enumeration, so the loop never iterates the
			// override's own instance.
			var commonAttributes = new Dictionary<string, string>(GetCustomSelectAttributes());
			foreach (var customAtt in commonAttributes)
			{
				xmlWriter.WriteAttributeString(customAtt.Key, customAtt.Value);
			}

			// Zero or a negative value means no limit and no attribute. For example,
			// ResultCountLimit 50 writes result_limit="50".
			if (querySettings.ResultCountLimit > 0)
			{
				xmlWriter.WriteAttributeString("result_limit", querySettings.ResultCountLimit.ToString());
			}
			// A start record of 0 or less omits the attribute, so the server starts from its first
			// result.
			if (querySettings.StartAtRecordNumber > 0)
			{
				xmlWriter.WriteAttributeString("result_number_to_start_at", querySettings.StartAtRecordNumber.ToString());
			}

			// Add mandatory properties...
			List<TPropertyEnum> propertiesToRequestList = new List<TPropertyEnum>(querySettings.XmlWirePropertiesToQuery);
			// Mandatory properties are appended only when absent, so a property the caller already
			// asked for is never sent twice.
			foreach (TPropertyEnum mandatoryProp in AdditionalMandatoryProperties)
			{
				if (!propertiesToRequestList.Contains(mandatoryProp))
				{
					propertiesToRequestList.Add(mandatoryProp);
				}
			}

			// When "custom" is requested, all custom attributes are asked for through a "get_all" attribute.
			bool shouldGetAllAttributes = false;
			foreach (TPropertyEnum p in propertiesToRequestList)
			{
				string propertyId = ConfigurationMetadataRegistry.GetPropertyId(p);
				// "custom" is matched without regard to case. However many times it appears, it
				// yields one custom element with get_all="true", written after all other select
				// elements.
				if (String.Compare(propertyId, "custom", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					shouldGetAllAttributes = true;
				}
				else
				{
					// An empty element asks the server to return that property's value.
					xmlWriter.WriteElementString(propertyId, string.Empty);
				}
			}

			if (shouldGetAllAttributes)
			{
				xmlWriter.WriteStartElement("custom");
				xmlWriter.WriteAttributeString("get_all", "true");
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("rights");
			foreach (var rightsFilter in querySettings.RightsFilters)
			{
				xmlWriter.WriteElementString(rightsFilter.Xml, string.Empty);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Constructs a search XML string to return a set of configuration objects matching a querySettings.
		/// </summary>
		internal void SearchDefinitionsIntoXmlWriter(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings, XmlWriter xmlWriter)
		{
			SearchDefinitionsIntoXmlWriter(querySettings, null, xmlWriter);
		}
		/// <summary>
		/// Constructs a search XML string to return a set of configuration objects matching a querySettings, and adds the given attributes to the XML node.
		/// </summary>
		internal void SearchDefinitionsIntoXmlWriter(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings, IDictionary<string, string> attributes, XmlWriter xmlWriter)
		{
			// This element name is the wire name of the object type. The defaults reply is later
			// searched for an element with the same name.
			xmlWriter.WriteStartElement(XmlStringForSearchElementText);
			if(attributes != null)
			{
				foreach(var kvp in attributes)
				{
					xmlWriter.WriteAttributeString(kvp.Key, kvp.Value);
				}
			}
			ConstructSearchDefinitionsXmlWriterBody(querySettings, xmlWriter);
			xmlWriter.WriteEndElement();
		}
		internal string SearchDefinitionsToXmlString(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
		{
			try
			{
				using (StringWriter xmlBufferStringWriter = new StringWriter(CultureInfo.InvariantCulture))
				{
					// With the declaration omitted, WriteStartDocument writes nothing, so the
					// string begins directly with the search element.
					var xmlSettings = new XmlWriterSettings { OmitXmlDeclaration = true };
					using (XmlWriter xmlWriter = XmlWriter.Create(xmlBufferStringWriter, xmlSettings))
					{
						xmlWriter.WriteStartDocument();
						xmlWriter.WriteStartElement("search");
						xmlWriter.WriteAttributeString("version", "1");
						// The request language follows the session culture name. For example, a
						// session in en-US sends language="en-US".
						xmlWriter.WriteAttributeString("language", _ConfigurationCache.ConfigurationManager.Session.CultureInfo.Name);
						SearchDefinitionsIntoXmlWriter(querySettings, xmlWriter);
						xmlWriter.WriteEndElement();
						xmlWriter.WriteEndDocument();
					}
					return xmlBufferStringWriter.ToString();
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Configuration.exception(ex, "Exception while generating search XML.");
				throw;
			}
		}

		/// <summary>
		/// Additional default property enum values to include at a more general level. Subclasses frequently override
		/// this variable to add a specific property to all queries destined for the server. It's advantageous to use
		/// this functionality rather than manually adding extra properties, because if a server requires additional
		/// properties to be included in a query, they get automatically included for all XML query filters in subclasses.
		/// </summary>
		internal virtual ReadOnlyCollection<TPropertyEnum> AdditionalMandatoryProperties
		{
			// The base list adds no properties. Overrides supply properties that every search must
			// request.
			get { return _AdditionalMandatoryProperties.AsReadOnly(); }
		}

		/// <summary>
		/// This method creates a new instance of the associated configuration object, populated with the server defaults.
		/// The cache data type to instantiate is given as a type parameter.
		/// </summary>
		internal TConfigurationObject Create<TCacheData>()
			where TCacheData : CacheData<TConfigurationObject, TPropertyEnum>, new()
		{
			var cacheData = new TCacheData();

			cacheData.Cache = _ConfigurationCache;
			cacheData.SetEditableProxyToSelf();
			GetDefaultsForNewInstance(cacheData);
			cacheData.MarkAsNewConfigurationObject(this);
			return cacheData.GetWrapperObject();

		}

		/// <summary>
		/// Populates specified cache data with default values for the new object.
		/// </summary>
		/// <param name="cacheData">The cache data to populate.</param>
		private void GetDefaultsForNewInstance<TCacheData>(TCacheData cacheData) where TCacheData : CacheData<TConfigurationObject, TPropertyEnum>
		{
			try
			{
				// Defaults are kept per configuration object type in the registry. Only a Create
				// call that finds nothing stored goes to the server.
				string defaultsString = ConfigurationMetadataRegistry.TryGetObjectDefaults<TConfigurationObject>();
				if (string.IsNullOrEmpty(defaultsString))
				{
					var defaultXmlString = GetDefaultsXmlString();
					if (cacheData.ConfigurationProvider != null)
					{
						defaultsString = cacheData.ConfigurationProvider.GetObjectDefaults<TPropertyEnum>(AdminObjectType, defaultXmlString);
					}
					else if (cacheData.ParameterizedConfigurationProvider != null)
					{
						var sendRequestTask = cacheData.ParameterizedConfigurationProvider.GetObjectDefaults<TPropertyEnum>(new GetObjectDefaultsConfigurationParameters(cacheData.ConfigurationManager, AdminObjectType, defaultXmlString));
						defaultsString = sendRequestTask.Result;
					}
				}
				else
				{
					TraceTopics.Configuration.note("Using cached defaults for {}", AdminObjectType);
				}

				// A null or empty string gives a null navigator, and the new object keeps no
				// server defaults.
				XPathNavigator defaultsXml = XmlStringToCacheDataXPathNavigator(defaultsString);
				if (defaultsXml != null)
				{
					// Defaults are stored only when the reply contains the object element. An
					// empty or non-matching reply is asked for again on the next Create.
					ConfigurationMetadataRegistry.SetObjectDefaults<TConfigurationObject>(defaultsString);
					cacheData.PopulatePropertiesFromXmlNode(defaultsXml, null, string.Empty);
				}
				else
				{
					TraceTopics.Configuration.note("Found no defaults for {}", AdminObjectType);
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Configuration.exception(ex, "Error getting defaults for {}", AdminObjectType );
				throw;
			}
		}

		private string GetDefaultsXmlString()
		{
			try
			{
				using (StringWriter xmlBufferStringWriter = new StringWriter(CultureInfo.InvariantCulture))
				{
					var xmlSettings = new XmlWriterSettings { OmitXmlDeclaration = true };
					using (var xmlWriter = XmlWriter.Create(xmlBufferStringWriter, xmlSettings))
					{
						xmlWriter.WriteStartDocument();
						xmlWriter.WriteStartElement("get_defaults");
						xmlWriter.WriteAttributeString("version", "1");
						xmlWriter.WriteAttributeString("language", _ConfigurationCache.ConfigurationManager.Session.CultureInfo.Name);
						BuildDefaultsXml(xmlWriter);
						xmlWriter.WriteEndElement();
						xmlWriter.WriteEndDocument();
					}
					return xmlBufferStringWriter.ToString();
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Configuration.exception(ex, "Exception while generating defaults XML.");
				throw;
			}
		}

		internal void BuildDefaultsXml(XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement(XmlStringForSearchElementText);
			// Some Configuration server versions don't return defaults
			// for many properties if we just ask for defaults without attributes and
			// selectors. So, for those, the select attribute is specified
			// for all cache-able properties...
			if (!_ConfigurationCache.ConfigurationManager.SupportsDefaultsXmlWithoutAttributes(AdminObjectType))
			{
				xmlWriter.WriteStartElement("select");
				// Enum.GetValues returns an array typed as the enum, so the cast holds for any
				// enum TPropertyEnum.
				List<TPropertyEnum> allPropertyEnums = new List<TPropertyEnum>((TPropertyEnum[])Enum.GetValues(typeof(TPropertyEnum)));
				TPropertyEnum configurationObjectIdEnum, sequenceNumberEnum;
				ConfigurationMetadataRegistry.GetIdForProperty(out configurationObjectIdEnum, out sequenceNumberEnum);
				// The id and sequence number properties are left out of the defaults request.
				// Remove drops only the first matching value.
				allPropertyEnums.Remove(configurationObjectIdEnum);
				allPropertyEnums.Remove(sequenceNumberEnum);

				foreach (TPropertyEnum propEnum in allPropertyEnums)
				{
					xmlWriter.WriteElementString(ConfigurationMetadataRegistry.GetPropertyId(propEnum), string.Empty);
				}
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}

		private XPathNavigator XmlStringToCacheDataXPathNavigator(string resultsXml)
		{
			XPathNavigator cacheDataElement = null;
			if (!string.IsNullOrEmpty(resultsXml))
			{
				using (var stringReader = new StringReader(resultsXml))
				using (var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
				{
					var xmlDoc = new XPathDocument(xmlReader);
					var xmlNav = xmlDoc.CreateNavigator();
					// "//" returns the first element with the wire name at any depth in the reply,
					// or null when none exists.
					cacheDataElement = xmlNav.SelectSingleNode("//" + XmlStringForSearchElementText);
				}
			}
			return cacheDataElement;
		}

		/// <summary>
		/// Gets the list of configuration items accordingly to the present cache level. If <see cref="StartCaching(QuerySettings&lt;TConfigurationObject, TPropertyEnum&gt;)"/>
		/// is in effect, the cached objects are returned without requiring a trip to the server; otherwise the watched objects are returned.
		/// <example>
		/// Code examples can be found in the header of the <see cref="ConfigurationList&lt;TConfigurationObject, TPropertyEnum&gt;"/> class definition.
		/// </example>
		/// </summary>
		/// <returns>A read-only list of the cached or watched configuration objects.</returns>
		/// <exception cref="NotCachedException">if the list is neither cached nor watched.</exception>
		public ReadOnlyCollection<TConfigurationObject> GetConfigurationList()
		{
			TraceTopics.Configuration.status("Getting Configuration List. InstanceId={}", _InstanceId);
			// Caching takes precedence over watching when both are in effect.
			if (IsCaching)
			{
				TraceTopics.Configuration.verbose("Returning list from cache...");
				var retval = _ConfigurationCache.GetAllCachedObjects(_ConfigurationWatcher);
				TraceTopics.Configuration.verbose("Got {} cached objects.", retval.Count);
				return new ReadOnlyCollection<TConfigurationObject>(retval);
			}
			else if (IsWatching)
			{
				TraceTopics.Configuration.verbose("Returning list from watch...");
				var retval = _ConfigurationCache.GetAllWatchedObjects(_ConfigurationWatcher);
				TraceTopics.Configuration.verbose("Got {} watched objects.", retval.Count);
				return new ReadOnlyCollection<TConfigurationObject>(retval);
			}
			// Reached only when the list is neither cached nor watched.
			throw new NotCachedException();
		}

		public bool MoreResultsAvailable
		{
			// Read from the shared cache for this list's admin object type, not computed per
			// query.
			get { return _ConfigurationCache.MoreResultsAvailable; }
		}

		internal virtual void OnConfigurationObjectsAdded(ReadOnlyCollection<TConfigurationObject> objectsAdded)
		{
			// base impl does nothing
		}

		internal virtual void OnConfigurationObjectsChanged(IDictionary<TConfigurationObject, ReadOnlyCollection<TPropertyEnum>> objectsChanged)
		{
			// base impl does nothing
		}

		internal virtual void OnConfigurationObjectsRemoved(ReadOnlyCollection<TConfigurationObject> objectsRemoved)
		{
			// base impl does nothing
		}

		/// <summary>
		/// Creates a new querySettings object for use with <see cref="StartCaching(QuerySettings&lt;TConfigurationObject, TPropertyEnum&gt;)"/>
		/// or <see cref="StartCachingAsync(QuerySettings&lt;TConfigurationObject, TPropertyEnum&gt;, AsyncCompletedEventHandler, object)"/>. 
		/// </summary>
		/// <returns>QuerySettings instance associated with this ConfigurationList</returns>
		public QuerySettings<TConfigurationObject, TPropertyEnum> CreateQuerySettings()
		{
			return new QuerySettings<TConfigurationObject, TPropertyEnum>();
		}

		/// <summary>
		/// Carries the cloned settings, task id, callback and user state from the starting call to
		/// the background task and the completion method.
		/// </summary>
		internal class AsyncConfigurationListState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler CompletedCallback;
			public readonly QuerySettings<TConfigurationObject, TPropertyEnum> QuerySettings;

			public AsyncConfigurationListState(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				QuerySettings = querySettings;
				CompletedCallback = completedCallback;
			}
		}

		/// <summary>
		/// This class solely exists to serve as a handle for the cache data's updateservermanager. The server manager
		/// is implemented as a list of weak references to what it wants to notify. We don't want to have it associate
		/// callbacks with our BaseCachedData instances, because we don't want to force clients to keep track of all
		/// the cached data created. Moreover, data could come and go, but there's always going to be one instance of
		/// the watcher.
		/// </summary>
		internal class ConfigurationWatcher
			: IConfigurationWatcher<TConfigurationObject, TPropertyEnum>
		{
			// Note the ConfigurationList (explicit outer instance) always goes away before the ConfigurationWatcher.
			// Hence it is "safe" to keep a strong reference here, although normally it should be weak.
			private readonly ConfigurationList<TConfigurationObject, TPropertyEnum> _Parent;

			public ConfigurationWatcher(ConfigurationList<TConfigurationObject, TPropertyEnum> parent)
			{
				_Parent = parent;
				// Starts with no child watchers. Subclasses that cache related lists can register
				// theirs here.
				ChildWatchers = new List<object>();
			}

			/// <summary>
			/// Cache notifications are forwarded to the owning list's virtual hooks. In the base
			/// class these hooks do nothing.
			/// </summary>
			public void OnConfigurationObjectsAdded(ReadOnlyCollection<TConfigurationObject> objectsAdded)
			{
				if (_Parent != null)
				{
					_Parent.OnConfigurationObjectsAdded(objectsAdded);
				}
			}

			public void OnConfigurationObjectsChanged(IDictionary<TConfigurationObject, ReadOnlyCollection<TPropertyEnum>> objectsChanged)
			{
				if (_Parent != null)
				{
					_Parent.OnConfigurationObjectsChanged(objectsChanged);
				}
			}

			public void OnConfigurationObjectsRemoved(ReadOnlyCollection<TConfigurationObject> objectsRemoved)
			{
				if (_Parent != null)
				{
					_Parent.OnConfigurationObjectsRemoved(objectsRemoved);
				}
			}

			public List<object> ChildWatchers { get; set; }
		}
	}
}
