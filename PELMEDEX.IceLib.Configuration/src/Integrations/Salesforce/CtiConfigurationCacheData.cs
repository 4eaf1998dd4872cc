/*
 * Caches the property values of one CTI configuration object, most of them plain booleans, strings
 * and dates plus one collection of attribute-map sub-objects. The property table built by
 * LazyInitializePropertyCollection goes to the base CacheData, and each override here sends the
 * CtiAttributeMaps property down its own path while handing every other property back to the base
 * class. Loading from XML fills that collection from the attribute-map watched-objects cache,
 * update XML writes each map and then each removed map with a deleted flag, and commit marks the
 * maps as existing. Cache removal strips this object's maps from the attribute-map cache and from
 * every watched parent, and the sub-object map field read at construction is shared by the removal
 * and loading paths.
 */
namespace PELMEDEX.IceLib.Configuration.Integrations.Salesforce
{
    using System;
    using System.Xml.XPath;
    using System.Xml;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using PELMEDEX.IceLib.Configuration;
    using System.Linq;
    using PELMEDEX.IceLib.Internal;


    /// <summary>
    /// Specialises CacheData for CtiConfiguration keyed by CtiConfiguration.Property; the only
    /// per-instance state added here is the sub-object map for CtiAttributeMaps, looked up from
    /// ConfigurationMetadataRegistry when the instance is created and used to find the admin object
    /// type of the attribute-map cache.
    /// </summary>
    [System.Obsolete("The PELMEDEX.IceLib.Configuration.Integrations.Salesforce namespace is no longer available.")]
    internal class CtiConfigurationCacheData : CacheData<CtiConfiguration, CtiConfiguration.Property>
    {
        // SubObject Maps
        private readonly ConfigurationSubObjectMap _CtiAttributeMapsConfigurationSubObjectMap =
            ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<CtiConfiguration.Property>(CtiConfiguration.Property.CtiAttributeMaps);


        /// <summary>
        /// LazyInitializePropertyCollection builds a new dictionary on every call, so each instance
        /// made through this constructor receives its own definitions dictionary rather than one
        /// shared between instances.
        /// </summary>
        public CtiConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Removes every attribute map held by this object from the attribute-map cache, and then
        /// from the CtiAttributeMaps collection of each watched CtiConfiguration that holds a map
        /// with the same ConfigurationId. Returns true only when both caches exist, the property
        /// has at least one item and its value is a PropertyValueCollection; in every other case it
        /// returns false and nothing is removed.
        /// </summary>
        internal override bool RemoveSubObjectsFromCache()
        {
            bool cleared = false;
            // Both caches are looked up by admin object type, the parent by this object's type and
            // the child by the type recorded in the sub-object map; either lookup may yield null.
            ConfigurationWatchedObjectsCache<CtiConfiguration, CtiConfiguration.Property> watchedObjectCacheCtiConfiguration =
                ConfigurationManager.GetConfigurationListCache<CtiConfiguration, CtiConfiguration.Property>(AdminObjectType);

            ConfigurationWatchedObjectsCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> CtiAttributeMapsWatchedObjectsCache =
                ConfigurationManager.GetConfigurationListCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>(_CtiAttributeMapsConfigurationSubObjectMap.SubObjectAdminObjectType);

            // If either cache is missing the method does nothing and reports false, so a caller
            // cannot tell a missing cache from an empty collection.
            if (watchedObjectCacheCtiConfiguration != null &&
                CtiAttributeMapsWatchedObjectsCache != null)
            {
                GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>> trackedSubObjects
                    = GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>>(CtiConfiguration.Property.CtiAttributeMaps);
                // An empty collection has nothing to remove, and cleared stays false in that case.
                if (trackedSubObjects != null &&
                    trackedSubObjects.Value.Count > 0)
                {
                    // A value that is not a PropertyValueCollection is skipped, because the
                    // untracked removal used below exists only on that type.
                    PropertyValueCollection<CtiAttributeMapConfiguration> trackedSubObjectsPropertyValueCollection = trackedSubObjects.Value as PropertyValueCollection<CtiAttributeMapConfiguration>;
                    if (trackedSubObjectsPropertyValueCollection != null)
                    {
                        // The watched parents are fetched once, before the loop, and the same
                        // snapshot is searched for every child map.
                        Collection<CtiConfiguration> watchedParentConfCollection = watchedObjectCacheCtiConfiguration.GetAllWatchedObjects();
                        foreach (CtiAttributeMapConfiguration trackedChildPropertyValue in trackedSubObjectsPropertyValueCollection)
                        {
                            // The child is dropped from the attribute-map cache by its
                            // ConfigurationId before any parent collection is touched.
                            CtiAttributeMapsWatchedObjectsCache.RemoveObjectFromCache(trackedChildPropertyValue.ConfigurationId);

                            // Remove it from the parent properties collections
                            foreach (CtiConfiguration watchedParentPropertyConf in watchedParentConfCollection)
                            {
                                // Parents whose cache data is not a CtiConfigurationCacheData
                                // cannot hold this property and are passed over.
                                CtiConfigurationCacheData parentCacheData = watchedParentPropertyConf.CacheData as CtiConfigurationCacheData;
                                if (parentCacheData != null)
                                {
                                    GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>> parentAttributeMapsGCP =
                                        parentCacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>>(CtiConfiguration.Property.CtiAttributeMaps);

                                    // Parents with no attribute maps are skipped; the same check
                                    // is repeated on the PropertyValueCollection itself below.
                                    if (parentAttributeMapsGCP != null &&
                                        parentAttributeMapsGCP.Value.Count > 0)
                                    {
                                        PropertyValueCollection<CtiAttributeMapConfiguration> parentAttributeMapsPVC = parentAttributeMapsGCP.Value as PropertyValueCollection<CtiAttributeMapConfiguration>;
                                        if (parentAttributeMapsPVC != null &&
                                            parentAttributeMapsPVC.Count > 0)
                                        {
                                            // Now search for the ones that are tracked
                                            List<CtiAttributeMapConfiguration> removedAttributeMapsList = parentAttributeMapsPVC.Where((parentPropertyItem =>
                                                                                                                               parentPropertyItem.ConfigurationId == trackedChildPropertyValue.ConfigurationId)).ToList();
                                            // The matches are copied into a list first, so that
                                            // removing items does not change the collection that
                                            // the Where query is still enumerating. Each match is
                                            // then located with IndexOf and removed through
                                            // RemoveUntracked, the untracked counterpart of the
                                            // AddUntracked calls used when the collection is
                                            // filled.
                                            foreach (CtiAttributeMapConfiguration removedAttributeMapItem in removedAttributeMapsList)
                                            {
                                                // IndexOf returns the first equal item, so when a
                                                // parent holds two equal entries each pass of the
                                                // loop removes one of them.
                                                int indexOfTrackedItem = parentAttributeMapsPVC.IndexOf(removedAttributeMapItem);
                                                parentAttributeMapsPVC.RemoveUntracked(indexOfTrackedItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // cleared becomes true once every child has been processed, even if no
                        // watched parent held any of the maps.
                        cleared = true;
                    }
                }
            }

            return cleared;
        }

        /// <summary>
        /// For CtiAttributeMaps the node is not parsed here. Its outer XML goes to the
        /// attribute-map cache, which resolves the maps, and the resulting objects whose parent id
        /// matches are copied into this property's collection without tracking. Every other
        /// property is handled by the base implementation.
        /// </summary>
        internal override void ConstructPropertyFromXmlNode(XPathNavigator propertiesEntryNode, ConfigurationProperty<CtiConfiguration.Property> property, IConfigurationWatcher<CtiConfiguration, CtiConfiguration.Property> watcher,
            string parentConfigurationId)
        {
            // Find our child watcher. Do this here, before the if property logic, because the setting logic will call the base.ConstructPropertyFromXmlNode, HOWEVER it will BYPASS the
            // the static message processing we need to do here!
            IConfigurationWatcher<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> ctiAttributeMapConfigurationWatcher = null;
            // Only the first child watcher is consulted; if it is missing or of another type, the
            // variable stays null and the no-watcher branch below is used.
            if (watcher != null &&
                watcher.ChildWatchers != null &&
                watcher.ChildWatchers.Count > 0)
            {
                ctiAttributeMapConfigurationWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>;
            }

            // Only the collection property takes the special path; all other properties fall
            // through to the base class at the end.
            if(property.PropertyEnum == CtiConfiguration.Property.CtiAttributeMaps)
            {
                GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>> ctiAttributeMapsGcp
                    = property as GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>;
                // If the property is not a GeneralConfigurationProperty over the attribute-map
                // collection, the method ends without loading anything and without logging.
                if (ctiAttributeMapsGcp != null)
                {
                    // See if there is a collection for these objects. If there is not, it's possible an unwatch occurred before all the subobjects were
                    // retrieved. It's not worth it to hold onto the subobjects just in case a watch comes in later.
                    if (_CtiAttributeMapsConfigurationSubObjectMap != null)
                    {
                        // If no attribute-map cache exists, the property is not marked defined and
                        // nothing is added.
                        ConfigurationWatchedObjectsCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> ctiAttributeMapWatchedObjectCache = ConfigurationManager.GetConfigurationListCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>( _CtiAttributeMapsConfigurationSubObjectMap.SubObjectAdminObjectType);
                        if (ctiAttributeMapWatchedObjectCache != null)
                        {
                            // The results are not checked here. If the object from the message is found in the
                            // watching collection, nothing more is needed. If the object is found in the caching cache, it is added,
                            // which is handled below.
                            IEnumerable<CtiAttributeMapConfiguration> foundResults =
                                ctiAttributeMapWatchedObjectCache.HandleObjectsFoundMessageReturnResults(ctiAttributeMapConfigurationWatcher, propertiesEntryNode.OuterXml, parentConfigurationId);

                            // How the source collection is chosen: with a watcher that the cache
                            // is watching, its watched objects are used; with a watcher it is only
                            // caching, its cached objects are used; with a watcher it does
                            // neither, the collection stays null; with no watcher, the results
                            // just returned from the message are used.
                            Collection<CtiAttributeMapConfiguration> subObjectCollection = null;
                            if (ctiAttributeMapConfigurationWatcher != null)
                            {
                                // IsWatching is checked before IsCaching, so a watcher that is
                                // both gets the watched set.
                                if (ctiAttributeMapWatchedObjectCache.IsWatching(ctiAttributeMapConfigurationWatcher))
                                {
                                    subObjectCollection = ctiAttributeMapWatchedObjectCache.GetAllWatchedObjects(ctiAttributeMapConfigurationWatcher);
                                }
                                else if (ctiAttributeMapWatchedObjectCache.IsCaching(ctiAttributeMapConfigurationWatcher))
                                {
                                    subObjectCollection = ctiAttributeMapWatchedObjectCache.GetAllCachedObjects(ctiAttributeMapConfigurationWatcher);
                                }
                            }
                            else
                            {
                                // Find the results without a watcher, whatever we've found
                                if (foundResults != null)
                                {
                                    // ToList materialises the results once, so the Collection
                                    // holds a fixed snapshot rather than a query that is run again
                                    // on each enumeration.
                                    subObjectCollection = new Collection<CtiAttributeMapConfiguration>(foundResults.ToList());
                                }
                            }

                            // Don't fire HasValue, just use this to determine that we have data for the collection
                            ctiAttributeMapsGcp.SetValueDefined();

                            // If we have a collection behind the scenes that has our items, we need to add them to our collection
                            if (subObjectCollection != null)
                            {
                                // By this point SetValueDefined has already run, so even when
                                // subObjectCollection is null the property counts as having data
                                // and is simply left empty.
                                PropertyValueCollection<CtiAttributeMapConfiguration> trackedPropertyValueCollection = ctiAttributeMapsGcp.Value as PropertyValueCollection<CtiAttributeMapConfiguration>;
                                if (trackedPropertyValueCollection != null)
                                {
                                    // The source may hold maps of several parents, so only those
                                    // whose ParentConfigurationId equals the id being loaded are
                                    // added. For example, if the cache holds maps of parents A and
                                    // B and A is being loaded, only A's maps are added. Under
                                    // string.Compare two null ids also count as equal.
                                    foreach (CtiAttributeMapConfiguration subObjectConfigObject in subObjectCollection)
                                    {
                                        // If it's not tracked, it should be after we resolve this...
                                        if (string.Compare(subObjectConfigObject.CtiAttributeMapConfigurationCacheData.ParentConfigurationId, parentConfigurationId) == 0)
                                        {
                                            // Items are added through AddUntracked, the same call
                                            // UpdateChildObjectsInCache uses when it appends new
                                            // maps.
                                            trackedPropertyValueCollection.AddUntracked(subObjectConfigObject);
                                        }
                                    }
                                }
                                else
                                {
                                    // The value is already marked defined at this point, so after
                                    // this error the property stays defined but empty.
                                    TraceTopics.Configuration.error("Unable to convert attribute maps to a collection.");
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without the sub-object map the attribute-map cache cannot be found, so
                        // the property is left unloaded and not marked defined.
                        TraceTopics.Configuration.warning("Could not determine SubObject information for CtiAttributeMaps property.");
                        return;
                    }
                }
            }
            else
            {
                base.ConstructPropertyFromXmlNode(propertiesEntryNode, property, watcher, parentConfigurationId);
            }
        }

        /// <summary>
        /// For CtiAttributeMaps this writes the update body of every current map and then, for each
        /// removed map, a forced update flagged as deleted; other properties are written by the
        /// base class. The casts are direct casts, so a value of another type throws
        /// InvalidCastException rather than being skipped.
        /// </summary>
        internal override void ConstructUpdateAttributeXml(XmlWriter xmlWriter, ConfigurationProperty<CtiConfiguration.Property> property)
        {
            if (property.PropertyEnum == CtiConfiguration.Property.CtiAttributeMaps)
            {
                GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>> ctiAttributeMapsGcp
                    = (GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>)property;

                // Changes on attribute maps
                foreach (CtiAttributeMapConfiguration ctiAttributeMap in ctiAttributeMapsGcp.Value)
                {
                    // Each current map writes its own update body; what that body contains is
                    // decided by the map's cache data.
                    ctiAttributeMap.CtiAttributeMapConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
                }

                // Deletions on attribute maps
                foreach (CtiAttributeMapConfiguration ctiAttributeMap in ((PropertyValueCollection<CtiAttributeMapConfiguration>)ctiAttributeMapsGcp.Value).RemovedItems)
                {
                    // Set flags to true so changes are forced to be applied
                    ctiAttributeMap.CtiAttributeMapConfigurationCacheData.ForceUpdate = true;
                    // Removed maps are written after the current ones, each carrying an is_deleted
                    // attribute of "true" so the written entry marks that map as deleted.
                    ctiAttributeMap.CtiAttributeMapConfigurationCacheData.Attributes.Add("is_deleted", "true");
                    ctiAttributeMap.CtiAttributeMapConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter, true);
                    // ForceUpdate is set only around this single write, so later writes of the
                    // same map are not forced.
                    ctiAttributeMap.CtiAttributeMapConfigurationCacheData.ForceUpdate = false;
                }
            }
            else
            {
                base.ConstructUpdateAttributeXml(xmlWriter, property);
            }
        }

        /// <summary>
        /// Runs the base id update first and then passes the same iterator to each attribute map so
        /// the child ids are updated too. The property must exist here, since its Value is
        /// enumerated without a null check.
        /// </summary>
        internal override void UpdateChildConfigurationId(XPathNodeIterator iterator)
        {
            base.UpdateChildConfigurationId(iterator);

            // Attribute maps.
            GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>> ctiAttributeMapsGcp
                = GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>>(CtiConfiguration.Property.CtiAttributeMaps);

            foreach (CtiAttributeMapConfiguration ctiAttributeMap in ctiAttributeMapsGcp.Value)
            {
                ctiAttributeMap.CtiAttributeMapConfigurationCacheData.UpdateConfigurationId(iterator);
            }
        }

        /// <summary>
        /// Merges the attribute maps of a newly received entry into this cached entry when they
        /// differ. A new map whose Id matches a cached one has UpdateObjectInCache called on the
        /// new map's cache data with the child watcher; a new map with no match is appended
        /// untracked. Cached maps missing from the new entry are kept. For example, cached [m1, m2]
        /// against new [m2, m3] updates m2, appends m3 and leaves m1.
        /// </summary>
        public override void UpdateChildObjectsInCache(IConfigurationWatcher<CtiConfiguration, CtiConfiguration.Property> watcher, IOrderedWatchedObjectHelper<CtiConfiguration, CtiConfiguration.Property> newEntry)
        {
            IConfigurationWatcher<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> ctiAttributeMapChildWatcher = null;
            // If newEntry is not a CacheData of this type, the merge is skipped entirely.
            CacheData<CtiConfiguration, CtiConfiguration.Property> newEntryCacheData = newEntry as CacheData<CtiConfiguration, CtiConfiguration.Property>;
            if (watcher != null &&
                watcher.ChildWatchers != null &&
                watcher.ChildWatchers.Count > 0)
            {
                // As in ConstructPropertyFromXmlNode, only the first child watcher is used, and a
                // child of another type leaves the watcher null.
                ctiAttributeMapChildWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>;
            }

            if (newEntryCacheData != null)
            {
                GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>> ctiAttributeMapsNew
                    = newEntryCacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>>(CtiConfiguration.Property.CtiAttributeMaps);

                GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>> ctiAttributeMapsCache
                    = GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>>(CtiConfiguration.Property.CtiAttributeMaps);

                // If they HAVE NEW values and are NOT the same as our existing cache, try and deal with this.
                if (ctiAttributeMapsNew.HasChanged(ctiAttributeMapsCache))
                {
                    // The loop runs only when HasChanged reports that the new value differs from
                    // the cached one.
                    foreach (CtiAttributeMapConfiguration ctiAttributeMapNewItem in ctiAttributeMapsNew.Value)
                    {
                        // Ids are compared ordinally on their string form, and each new item scans
                        // the whole cached list, so the work grows with the product of the two
                        // counts.
                        CtiAttributeMapConfiguration ctiAttributeMapConfig = ctiAttributeMapsCache.Value.FirstOrDefault(c => string.CompareOrdinal(c.ConfigurationId.Id, ctiAttributeMapNewItem.ConfigurationId.Id) == 0);
                        if (ctiAttributeMapConfig != null)
                        {
                            ctiAttributeMapNewItem.CtiAttributeMapConfigurationCacheData.UpdateObjectInCache(ctiAttributeMapChildWatcher);
                        }
                        else
                        {
                            // A new map is appended only when the cached value is a
                            // PropertyValueCollection; otherwise that map is dropped without any
                            // log.
                            PropertyValueCollection<CtiAttributeMapConfiguration> trackedPropertyValueCollection = ctiAttributeMapsCache.Value as PropertyValueCollection<CtiAttributeMapConfiguration>;
                            if (trackedPropertyValueCollection != null)
                            {
                                trackedPropertyValueCollection.AddUntracked(ctiAttributeMapNewItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base commit first and then marks every attribute map as an existing
        /// configuration object whose cache data is not forked for edit. A missing property ends
        /// the method right after the base commit.
        /// </summary>
        internal override void CommitImpl()
        {
            base.CommitImpl();

            // Because of how the edit is forked, all the subobject items need to be marked
            // as existing configuration items so the commits go down the right path.
            GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>> ctiAttributeMapsGcp
                   = GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>>(CtiConfiguration.Property.CtiAttributeMaps);

            if (ctiAttributeMapsGcp == null)
            {
                return;
            }

            foreach (CtiAttributeMapConfiguration subObjectConfig in ctiAttributeMapsGcp.Value)
            {
                // Without this step a map added during this edit would still look like a new
                // object on a later commit.
                subObjectConfig.CtiAttributeMapConfigurationCacheData.MarkAsExistingConfigurationObject();
                subObjectConfig.SetCacheDataNotForkedForEdit();
            }
        }

        /// <summary>
        /// Returns true if this object's own display name changed, or otherwise if any attribute
        /// map's display name changed, stopping at the first map that reports a change. With no
        /// maps and an unchanged own name the result is false.
        /// </summary>
        internal override bool DisplayNameChanged()
        {
            bool displayNameChanged = base.DisplayNameChanged();

            if (!displayNameChanged)
            {
                // ToList casts every map's CacheData before the loop begins, so a map whose cache
                // data is of another type throws InvalidCastException even when an earlier map has
                // a changed name.
                List<CtiAttributeMapConfigurationCacheData> subObjectsCacheData = GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, Collection<CtiAttributeMapConfiguration>>>(CtiConfiguration.Property.CtiAttributeMaps)
                    .Value.Select(ctiAttributeMapConfiguration => (CtiAttributeMapConfigurationCacheData)ctiAttributeMapConfiguration.CacheData).ToList();

                foreach (CtiAttributeMapConfigurationCacheData subObjectCacheData in subObjectsCacheData)
                {
                    // The flag can be overwritten here because the loop is entered only while it
                    // is false and is left as soon as it turns true.
                    displayNameChanged = subObjectCacheData.DisplayNameChanged();
                    if (displayNameChanged)
                    {
                        break;
                    }
                }
            }

            return displayNameChanged;
        }

        /// <summary>
        /// Builds the property table keyed by each property's XML name, and each key matches the
        /// name given to its definition. Every definition holds a factory lambda, so each call to
        /// it creates a fresh property object instead of sharing one instance.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<CtiConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Sixteen entries: eleven bool or string settings, the attribute-map collection
            // created as an ObjectCollectionConfigurationProperty, and four standard properties.
            // DateCreated and DateLastModified are the only ones restricted to ReadOnly, and
            // "custom" holds a string-to-string dictionary. A repeated key would make the
            // initializer throw ArgumentException.
            return new Dictionary<string, ConfigurationPropertyDefinition<CtiConfiguration.Property>>
                       {

                           {
                               "CreateCallLogOnInteractionsNotConnected",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.CreateCallLogOnInteractionsNotConnected, "CreateCallLogOnInteractionsNotConnected",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, bool>(CtiConfiguration.Property.CreateCallLogOnInteractionsNotConnected, "CreateCallLogOnInteractionsNotConnected"))
                           },
                           {
                               "OpenAndEditCallLogOnDisconnect",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.OpenAndEditCallLogOnDisconnect, "OpenAndEditCallLogOnDisconnect",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, bool>(CtiConfiguration.Property.OpenAndEditCallLogOnDisconnect, "OpenAndEditCallLogOnDisconnect"))
                           },
                           {
                               "UseAdvancedDial",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.UseAdvancedDial, "UseAdvancedDial",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, bool>(CtiConfiguration.Property.UseAdvancedDial, "UseAdvancedDial"))
                           },
                           {
                               "SendScreenPopOnAlerting",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.SendScreenPopOnAlerting, "SendScreenPopOnAlerting",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, bool>(CtiConfiguration.Property.SendScreenPopOnAlerting, "SendScreenPopOnAlerting"))
                           },
                           {
                               "PopAccountCodeDialogOnDisconnect",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.PopAccountCodeDialogOnDisconnect, "PopAccountCodeDialogOnDisconnect",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, bool>(CtiConfiguration.Property.PopAccountCodeDialogOnDisconnect, "PopAccountCodeDialogOnDisconnect"))
                           },
                           {
                               "ShowAdvancedTransferButton",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.ShowAdvancedTransferButton, "ShowAdvancedTransferButton",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, bool>(CtiConfiguration.Property.ShowAdvancedTransferButton, "ShowAdvancedTransferButton"))
                           },
                           {
                               "ShowSpeedDial",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.ShowSpeedDial, "ShowSpeedDial",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, bool>(CtiConfiguration.Property.ShowSpeedDial, "ShowSpeedDial"))
                           },
                           {
                               "SpeedDialDirectory",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.SpeedDialDirectory, "SpeedDialDirectory",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, String>(CtiConfiguration.Property.SpeedDialDirectory, "SpeedDialDirectory"))
                           },
                           {
                               "SpeedDialNumber",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.SpeedDialNumber, "SpeedDialNumber",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, String>(CtiConfiguration.Property.SpeedDialNumber, "SpeedDialNumber"))
                           },
                           {
                               "CreateCallLogForInternalCalls",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.CreateCallLogForInternalCalls, "CreateCallLogForInternalCalls",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, bool>(CtiConfiguration.Property.CreateCallLogForInternalCalls, "CreateCallLogForInternalCalls"))
                           },
                           {
                               "SaveWrapTimeField",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.SaveWrapTimeField, "SaveWrapTimeField",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, String>(CtiConfiguration.Property.SaveWrapTimeField, "SaveWrapTimeField"))
                           },
                           {
                               "CtiAttributeMaps",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.CtiAttributeMaps, "CtiAttributeMaps",
                               () => new ObjectCollectionConfigurationProperty<CtiConfiguration.Property, CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>(CtiConfiguration.Property.CtiAttributeMaps, "CtiAttributeMaps"))
                           },
                           // Standard property definitions..
                           {
                               "DateCreated",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.StandardProperties_DateCreated, "DateCreated",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, DateTime>(CtiConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly)
                           },
                           {
                               "DateLastModified",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, DateTime>(CtiConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)
                           },
                           {
                               "Notes",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.StandardProperties_Notes, "Notes",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, String>(CtiConfiguration.Property.StandardProperties_Notes, "Notes"))
                           },
                           {
                               "custom",
                               new ConfigurationPropertyDefinition<CtiConfiguration.Property>(
                               CtiConfiguration.Property.StandardProperties_CustomAttributes, "custom",
                               () => new GeneralConfigurationProperty<CtiConfiguration.Property, IDictionary<String, String>>(CtiConfiguration.Property.StandardProperties_CustomAttributes, "custom"))
                           }
                       };
        }

        #region ICloneable Members
        /// <summary>
        /// Clone constructor.
        /// </summary>
        public CtiConfigurationCacheData(CtiConfigurationCacheData copy)
            : base(copy)
        {
        }
        #endregion

        #region CacheData overrides

        /// <summary>
        /// Object method.  Overridden.  Returns the wrapper object.
        /// </summary>
        /// <see cref="PELMEDEX.IceLib.Configuration.CacheData.GetWrapperObject"/>.
        public override CtiConfiguration GetWrapperObject()
        {
            // Each call builds a new CtiConfiguration and passes this instance to its constructor.
            return new CtiConfiguration(this);
        }

        #endregion

        #region ICloneable Overrides

        /// <summary>
        /// Clone method.
        /// </summary>
        public override Object Clone()
        {
            // Cloning goes through the copy constructor, which leaves all copying to the base
            // CacheData constructor.
            return new CtiConfigurationCacheData(this);
        }
        #endregion
    }
}
