using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    // This is an intermediate class between IConfigurationWatchedObjectsCache and the final big one. It sets up static
    // data about how to retrieve objects and implements things related to the cache object level.
    internal abstract class ConfigurationWatchedObjectsCache<TObjectEntry, TPropertyEnum> :
        OrderedWatchedObjectsCache<TObjectEntry, CacheData<TObjectEntry, TPropertyEnum>, TPropertyEnum>,
        IConfigurationWatchedObjectsCache
        where TObjectEntry : ConfigurationObject
        where TPropertyEnum : struct
    {
        // Relevant Instance Data
        private readonly ConfigurationManager _ConfigurationManager;
        private readonly string _XPathStringForNodes;
        private readonly InternalAdminObjectType _AdminObjectType;
        private bool _MoreResultsAvailable;
        private readonly InstanceId _InstanceId = new InstanceId();

        #region Virtual Methods

        /// <summary>
        /// Subclasses usually implement these four by calling the matching
        /// ...Standard&lt;TCacheData&gt; method with their own cache data type.
        /// </summary>
        internal abstract void HandleObjectsToCacheImpl(
            IConfigurationWatcher<TObjectEntry, TPropertyEnum> cacher,
            string xmlString);

        internal abstract void HandleObjectsToWatchImpl(
            IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher,
            string xmlString);

        internal abstract void HandleObjectsUpdatedMessageImpl(string xmlString);

        internal abstract void HandleObjectsRemovedMessageImpl(string xmlString);
        #endregion

        protected ConfigurationWatchedObjectsCache(
            ConfigurationManager configurationManager,
            string xpathStringForNodes,
            InternalAdminObjectType adminObjectType)
        {
            _ConfigurationManager = configurationManager;

            _XPathStringForNodes = xpathStringForNodes;

            _AdminObjectType = adminObjectType;
        }

        protected ConfigurationWatchedObjectsCache(ConfigurationManager configurationManager)
        {
            _ConfigurationManager = configurationManager;

            // Simpler constructor for the case where there are configuration attributes with the wire details.
            ConfigurationObjectWireDetails wireDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails<TObjectEntry>();
            // Without registered wire details both the XPath and the admin object type keep their
            // default values, and any later parse will fail.
            if (wireDetails != null)
            {
                _AdminObjectType = wireDetails.AdminObjectType;
                _XPathStringForNodes = wireDetails.ObjectTypeXPathForWire;
            }
            else
            {
                TraceTopics.Configuration.warning("Could not find object details for '{}'.", typeof(TObjectEntry).FullName);
            }
        }

        internal InternalAdminObjectType AdminObjectType
        {
            get { return _AdminObjectType; }
        }

        public ConfigurationManager ConfigurationManager
        {
            get { return _ConfigurationManager; }
        }

        public override IConfigurationProvider ConfigurationProvider
        {
            get
            {
                return ConfigurationManager.SessionConfigurationProvider;
            }
        }

        public override ParameterizedConfigurationProviderBase ParameterizedConfigurationProvider
        {
            get
            {
                return ConfigurationManager.ParameterizedConfigurationProvider;
            }
        }

        public bool MoreResultsAvailable
        {
            get
            {
                return _MoreResultsAvailable;
            }
        }

        #region Public And Internal Methods

        // The cacher has just received the requested data as a response to an GetObjects message.
        // Use this as the current state and also put it in the dynamic cache if anything has changed.
        // This could be used by classes that derive from ConfigurationWatchedObjectsCache to implement custom
        // behavior if the base version of this method is not sufficient.
        internal virtual void HandleObjectsFoundMessageImpl(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string xmlString, string parentConfigurationId)
        {
            // By default, ignore the parentConfigurationId.
            HandleObjectsFoundMessageImpl(watcher, xmlString);
        }

        internal virtual void HandleObjectsFoundMessageImpl(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string xmlString)
        {
            HandleObjectsFoundMessageReturnResultsImpl(watcher, xmlString);
        }

        internal virtual IEnumerable<TObjectEntry> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string xmlString, string parentConfigurationId)
        {
            // By default, ignore the parentConfigurationId.
            return HandleObjectsFoundMessageReturnResultsImpl(watcher, xmlString);
        }

        /// <summary>
        /// The default handles nothing and returns an empty list; subclasses override it, usually
        /// by calling the generic form with their own cache data type.
        /// </summary>
        internal virtual IEnumerable<TObjectEntry> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string xmlString)
        {
            return new List<TObjectEntry>();
        }

        // The cacher has just received the requested data as a response to an GetObjects message.
        // Use this as the current state and also put it in the dynamic cache if anything has changed.
        internal void HandleObjectsFoundMessageImplStandard<TCacheData>(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string resultsXml)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            HandleObjectsFoundMessageImplStandard<TCacheData>(watcher, resultsXml, string.Empty);
        }

        // The cacher has just received the requested data as a response to an GetObjects message.
        // Use this as the current state and also put it in the dynamic cache if anything has changed.
        internal void HandleObjectsFoundMessageImplStandard<TCacheData>(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string resultsXml, string parentConfigurationId)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            // Just drop this result since it's not being returned.
            HandleObjectsFoundMessageReturnResultsImpl<TCacheData>(watcher, resultsXml, parentConfigurationId);
        }

        internal IEnumerable<TObjectEntry> HandleObjectsFoundMessageReturnResultsImpl<TCacheData>(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string resultsXml)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            return HandleObjectsFoundMessageReturnResultsImpl<TCacheData>(watcher, resultsXml, string.Empty);
        }

        internal IEnumerable<TObjectEntry> HandleObjectsFoundMessageReturnResultsImpl<TCacheData>(
            IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher,
            string resultsXml, string parentConfigurationId)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            TraceTopics.Configuration.status("Got Configuration Objects Found message for {}. InstanceId={}.", typeof(TObjectEntry).Name, _InstanceId);

            List<TCacheData> cacheDataObjects = XmlStringToCacheData<TCacheData>(resultsXml, false, watcher, parentConfigurationId);

            // User should modify/set properties if needed in FoundArgs
            var objectsFound = new List<TObjectEntry>(cacheDataObjects.Count);
            var addedIds = new List<string>(cacheDataObjects.Count);
            var changedIdsToProperties = new Dictionary<string, ReadOnlyCollection<TPropertyEnum>>();

            foreach (TCacheData cacheData in cacheDataObjects)
            {
                Collection<TPropertyEnum> propertiesChanged = null;
                UpdateDisposition disposition = UpdateObjectInCache(watcher, cacheData, ref propertiesChanged);
                switch (disposition)
                {
                    case UpdateDisposition.Added:
                        addedIds.Add(cacheData.Id.Id);
                        // Only newly added entries point their editable proxy at themselves;
                        // existing entries keep the proxy they already had.
                        cacheData.SetEditableProxyToSelf();
                        break;
                    case UpdateDisposition.Changed:
                        // Dictionary.Add throws if a reply lists the same id twice and both copies
                        // count as changed.
                        changedIdsToProperties.Add(cacheData.Id.Id, new ReadOnlyCollection<TPropertyEnum>(propertiesChanged));
                        break;
                }

                // Every parsed object is returned, including those with no change, so callers get
                // the full reply and not just the difference.
                objectsFound.Add(cacheData.GetWrapperObject());
            }

            TraceTopics.Configuration.verbose("Added {} {} objects to the cache and updated {} objects. InstanceId={}.", addedIds.Count, typeof(TObjectEntry).Name, changedIdsToProperties.Count, _InstanceId);

            return objectsFound;
        }

        // The cacher (i.e., an object with the to-cache behavior) has just received the requested data as a response to an GetObjects message.
        // Use this as the current state and also put it in the dynamic cache if anything has changed.
        internal void HandleObjectsToCacheImplStandard<TCacheData>(IConfigurationWatcher<TObjectEntry, TPropertyEnum> cacher, string resultsXml)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            TraceTopics.Configuration.status("Got Configuration Objects Found message for {}. InstanceId={}.", typeof(TObjectEntry).Name, _InstanceId);

            List<TCacheData> cacheDataObjects = XmlStringToCacheData<TCacheData>(resultsXml, false, cacher, string.Empty);
            
            // no events, but do add the improvements to the dynamic cache
            var addedIds = new List<string>(cacheDataObjects.Count);
            var changedIdsToProperties = new Dictionary<string, ReadOnlyCollection<TPropertyEnum>>();

            foreach (TCacheData cacheData in cacheDataObjects)
            {
                Collection<TPropertyEnum> propertiesChanged = null;
                UpdateDisposition disposition = UpdateObjectInCache(cacher, cacheData, ref propertiesChanged);
                switch (disposition)
                {
                    case UpdateDisposition.Added:
                        addedIds.Add(cacheData.Id.Id);                        
                        cacheData.SetEditableProxyToSelf();
                        break;
                    case UpdateDisposition.Changed:
                        changedIdsToProperties.Add(cacheData.Id.Id, new ReadOnlyCollection<TPropertyEnum>(propertiesChanged));
                        break;
                }
            }
            TraceTopics.Configuration.verbose("Added {} {} objects to the cache and updated {} objects. InstanceId={}.", addedIds.Count, typeof(TObjectEntry).Name, changedIdsToProperties.Count, _InstanceId);
        }

        // The watcher has just received the requested data as a response to an GetObjects message.
        // Use this as the current state and also put it in the dynamic cache if anything has changed.
        internal void HandleObjectsToWatchImplStandard<TCacheData>(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string resultsXml)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            TraceTopics.Configuration.status("Got Configuration Objects Found message for {}. InstanceId={}.", typeof(TObjectEntry).Name, _InstanceId);

            // The results don't tell us whether or not an item remains until an update/remove message later on if we're in the watcher mode
            List<TCacheData> cacheDataObjects = XmlStringToCacheData<TCacheData>(resultsXml, false, watcher, string.Empty);
            var addedIds = new List<string>(cacheDataObjects.Count);
            var changedIdsToProperties = new Dictionary<string, ReadOnlyCollection<TPropertyEnum>>();

            foreach (TCacheData cacheData in cacheDataObjects)
            {
                Collection<TPropertyEnum> propertiesChanged = null;
                UpdateDisposition disposition = UpdateObjectInCache(watcher, cacheData, ref propertiesChanged);
                switch (disposition)
                {
                    case UpdateDisposition.Added:
                        addedIds.Add(cacheData.Id.Id);
                        cacheData.SetEditableProxyToSelf();
                        break;
                    case UpdateDisposition.Changed:
                        changedIdsToProperties.Add(cacheData.Id.Id, new ReadOnlyCollection<TPropertyEnum>(propertiesChanged));
                        break;
                }
            }
            TraceTopics.Configuration.verbose("Added {} {} objects to the cache and updated {} objects. InstanceId={}.", addedIds.Count, typeof(TObjectEntry).Name, changedIdsToProperties.Count, _InstanceId);

            // Update the watch even if we didn't get any changes at this point since we want to get new objects
            UpdateWatch<TCacheData>(watcher, AdminObjectType, cacheDataObjects, addedIds);
        }

        // There was a configuration update to an interested object.
        // Use this as the current state and also put it in the dynamic cache if anything has changed.
        internal void HandleObjectsUpdatedMessageImplStandard<TCacheData>(string xmlString)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            TraceTopics.Configuration.status("Got Configuration Objects Updated message for {}. InstanceId={}.", typeof(TObjectEntry).Name, _InstanceId);

            List<TCacheData> cacheDataObjects = XmlStringToCacheData<TCacheData>(xmlString, false, null, string.Empty);
            var updatedDataObjects = new List<TObjectEntry>(cacheDataObjects.Count);
            var updatedChangeObjects = new Dictionary<TObjectEntry, IEnumerable<TPropertyEnum>>();

            foreach (TCacheData cacheData in cacheDataObjects)
            {
                Collection<TPropertyEnum> propertiesChanged = null;
                // A null watcher is passed because update pushes are not tied to any one request.
                UpdateDisposition disposition = UpdateObjectInCache(null, cacheData, ref propertiesChanged);
                switch (disposition)
                {
                    case UpdateDisposition.Added:
                        updatedDataObjects.Add(cacheData.GetWrapperObject());
                        cacheData.SetEditableProxyToSelf();
                        break;
                    case UpdateDisposition.Changed:
                        updatedChangeObjects.Add(cacheData.GetWrapperObject(), new ReadOnlyCollection<TPropertyEnum>(propertiesChanged));
                        break;
                }
            }

            // Notify watchers
            if (updatedDataObjects.Count > 0 || updatedChangeObjects.Count > 0)
            {
                // Nothing is removed here, so the callback passed to NotifyWatchers does no work.
                NotifyWatchers(updatedDataObjects, updatedChangeObjects, new List<TObjectEntry>(), () => { });
            }
            TraceTopics.Configuration.verbose("Added {} {} objects to the cache and updated {} objects. InstanceId={}.", updatedDataObjects.Count, typeof(TObjectEntry).Name, updatedChangeObjects.Count, _InstanceId);
        }

        // These parts of the system are removed now.
        internal void HandleObjectsRemovedMessageImplStandard<TCacheData>(string xmlString)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            TraceTopics.Configuration.status("Got Configuration Objects Removed message for {}. InstanceId={}.", typeof(TObjectEntry).Name, _InstanceId);

            List<TCacheData> cacheDataObjects = XmlStringToCacheData<TCacheData>(xmlString, false, null, string.Empty);
            // Wrapper objects are built from the freshly parsed removal data, not looked up from
            // entries already in the cache.
            List<TObjectEntry> removedDataObjects = cacheDataObjects.Select(cacheData => cacheData.GetWrapperObject()).ToList();

            // Removal from the cache is done inside the callback that NotifyWatchers receives, so
            // it happens at a point NotifyWatchers chooses rather than before the call.
            NotifyWatchers(new List<TObjectEntry>(), new Dictionary<TObjectEntry, IEnumerable<TPropertyEnum>>(), removedDataObjects, 
                () =>
                {
                    foreach (TCacheData cacheData in cacheDataObjects)
                    {
                        RemoveObjectFromCache(cacheData);
                    }
                });

            TraceTopics.Configuration.verbose("Removed {} {} objects from the cache. InstanceId={}.", cacheDataObjects.Count, typeof(TObjectEntry).Name, _InstanceId);
        }

        internal void HandleObjectsRemovedMessageImplWithSubObject<TCacheData>(string xmlString)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            TraceTopics.Configuration.status("Got Configuration Objects Removed message for {}. InstanceId={}.", typeof(TObjectEntry).Name, _InstanceId);

            List<TCacheData> cacheDataObjects = XmlStringToCacheData<TCacheData>(xmlString, false, null, string.Empty);
            List<TObjectEntry> removedDataObjects = cacheDataObjects.Select(cacheData => cacheData.GetWrapperObject()).ToList();

            NotifyWatchers(new List<TObjectEntry>(), new Dictionary<TObjectEntry, IEnumerable<TPropertyEnum>>(), removedDataObjects,
                () =>
                {
                    foreach (TCacheData cacheData in cacheDataObjects)
                    {
                        // When we remove sub-objects (e.g., watching a user's respond reasons and the user is removed)
                        // we should only remove the sub-objects and not the whole object itself since sub-object removal
                        // should be a rare event and there's still a watch on the user
                        if (!cacheData.RemoveSubObjectsFromCache())
                        {
                            RemoveObjectFromCache(cacheData);
                        }
                    }
                });

            TraceTopics.Configuration.verbose("Removed {} {} objects from the cache. InstanceId={}.", cacheDataObjects.Count, typeof(TObjectEntry).Name, _InstanceId);
        }

        /// <summary>
        /// This method causes a cache to have a particular cache data object put into it and also causes relevant
        /// events to be fired. This is used when an operation in the Configuration API causes things to update and
        /// the code that did the update is responsible for caching the result.
        /// </summary>
        /// <param name="watcher">The watcher on this cache.</param>
        /// <param name="cacheData">The cache data which is the change result.</param>
        public void UpdateObjectInCache(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, CacheData<TObjectEntry, TPropertyEnum> cacheData)
        {
            TraceTopics.Configuration.note("Updating configuration cache entry for {} '{}'.", typeof(TObjectEntry).Name, cacheData.Id);

            Collection<TPropertyEnum> propertiesChanged = null;
            UpdateDisposition disposition = UpdateObjectInCache(watcher, cacheData, ref propertiesChanged);

            switch (disposition)
            {
                case UpdateDisposition.Added:
                    TraceTopics.Configuration.note("Added '{}' to cache.", cacheData.Id);
                    cacheData.SetEditableProxyToSelf();
                    break;
                case UpdateDisposition.Changed:
                    // The property list is only built when note-level tracing is on, so the string
                    // work costs nothing otherwise.
                    if (TraceTopics.Configuration.should_trace(I3Trace.TraceLevel_Note))
                    {
                        StringBuilder stringBuilder = new StringBuilder("[");
                        foreach (TPropertyEnum propertyEnum in propertiesChanged)
                        {
                            stringBuilder.Append(" \'");
                            stringBuilder.Append(propertyEnum);
                            stringBuilder.Append("\'");
                        }
                        stringBuilder.Append(" ]");
                        TraceTopics.Configuration.note("Changed '{}' in cache. Properties changed were: {}.", cacheData.Id, stringBuilder.ToString());
                    }
                    break;
                case UpdateDisposition.Removed:
                    TraceTopics.Configuration.note("Removed '{}' from cache.", cacheData.Id);
                    break;
                case UpdateDisposition.NoChange:
                    TraceTopics.Configuration.note("No changes were required the cached info about '{}'.", cacheData.Id);
                    break;
            }
        }

        internal List<TCacheData> XmlStringToCacheData<TCacheData>(
            string resultsXml, bool setEditableProxy, IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string parentConfigurationId)
            where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
        {
            List<TCacheData> cacheDataObjects = new List<TCacheData>();

            // Null or empty input returns an empty list without touching _MoreResultsAvailable, so
            // the flag keeps the value from the previous reply.
            if (string.IsNullOrEmpty(resultsXml))
            {
                return cacheDataObjects;
            }

            using (StringReader strReader = new StringReader(resultsXml))
            using (XmlReader xmlReader = XmlReader.Create(strReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                XPathDocument doc = new XPathDocument(xmlReader);
                XPathNavigator navigator = doc.CreateNavigator();

                // Set on every parse, so after any found, updated or removed reply this reflects
                // only the most recent one; a reply without the attribute resets it to false.
                _MoreResultsAvailable = WereMoreResultsAvailable(navigator);

                // If the wire details were not found in the constructor, this XPath is null and
                // Select throws here; subclasses using that constructor need registered metadata.
                XPathNodeIterator xPathNodeItr = navigator.Select(_XPathStringForNodes);
                foreach (XPathNavigator innerNav in xPathNodeItr)
                {
                    // Cache is set before population so the cache data can reach this cache while
                    // it reads its XML node.
                    TCacheData cacheData = new TCacheData { Cache = this };
                    if (setEditableProxy)
                    {
                        cacheData.SetEditableProxyToSelf();
                    }
                    cacheData.PopulatePropertiesFromXmlNode(innerNav, watcher, parentConfigurationId);

                    cacheDataObjects.Add(cacheData);
                }
            }

            return cacheDataObjects;
        }

        private static bool WereMoreResultsAvailable(XPathNavigator navigator)
        {
            bool wereMoreResultsAvailable = false;

            //See if we got the admin XML root node.
            XPathNodeIterator xPathNodeItrAdmin = navigator.Select("/*");
            if (xPathNodeItrAdmin.Count != 1)
            {
                TraceTopics.Configuration.warning("Expected one root element, but got '{}' instead.", xPathNodeItrAdmin.Count);
            }

            // The last root element wins; a well-formed XML document has exactly one, so the loop
            // normally runs once and the warning above only fires on an empty result.
            foreach (XPathNavigator innerNav in xPathNodeItrAdmin)
            {
                string moreResults = innerNav.GetAttribute("more_results", string.Empty);
                // Any value other than "true", ignoring case, counts as false; a missing attribute
                // yields an empty string from GetAttribute, so it also counts as false rather than
                // throwing.
                wereMoreResultsAvailable = moreResults.Equals("true", StringComparison.OrdinalIgnoreCase);
            }

            return wereMoreResultsAvailable;
        }

        #endregion
        #region IConfigurationWatchedObjectsCache Members

        public void HandleObjectsFoundMessage(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string xmlString, string parentConfigurationId)
        {
            HandleObjectsFoundMessageImpl(watcher, xmlString, parentConfigurationId);
        }

        public IEnumerable<TObjectEntry> HandleObjectsFoundMessageReturnResults(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string xmlString, string parentConfigurationId)
        {
            return HandleObjectsFoundMessageReturnResultsImpl(watcher, xmlString, parentConfigurationId);
        }

        public void HandleObjectsToCache(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string xmlString)
        {
            HandleObjectsToCacheImpl(watcher, xmlString);
        }

        public void HandleObjectsToWatch(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, string xmlString)
        {
            HandleObjectsToWatchImpl(watcher, xmlString);
        }

        public void HandleObjectsUpdatedMessage(string xmlString)
        {
            HandleObjectsUpdatedMessageImpl(xmlString);
        }

        public void HandleObjectsRemovedMessage(string xmlString)
        {
            HandleObjectsRemovedMessageImpl(xmlString);
        }

        #endregion
    }
}
