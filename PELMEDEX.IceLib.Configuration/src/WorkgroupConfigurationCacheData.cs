/*
 * Specializes cached workgroup configuration data so that its MonitoredMailboxes property is
 * handled as a collection of child configuration objects held in their own list cache. When
 * properties are parsed from XML, the child objects are passed to that child cache, and the ones
 * whose parent ID matches are added untracked to this object's collection. When update XML is
 * written, each child writes its own body, and each removed child is written again with an
 * is_deleted attribute. Commit, ID updates and cache refreshes are forwarded to the children, and
 * cache removal scrubs removed children from every watched workgroup's collection.
 */
namespace PELMEDEX.IceLib.Configuration
{
    #region Using Directives

    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;
    using PELMEDEX.Diagnostics;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.IceLib.Interactions;
    using TraceTopics = PELMEDEX.IceLib.Internal.TraceTopics;

    #endregion

    internal partial class WorkgroupConfigurationCacheData : CacheData<WorkgroupConfiguration, WorkgroupConfiguration.Property>
    {
        #region Private Members

        /// <summary>
        /// Provides a quick mapping store for properties that represent sub objects and how to reference them.
        /// </summary>
        private readonly ConfigurationSubObjectMap _MonitoredMailboxConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<WorkgroupConfiguration.Property>(Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes);

        #endregion

        #region Constructors

        /// <summary>
        /// Passes the collection from LazyInitializePropertyCollection to the base constructor and
        /// does no other setup.
        /// </summary>
        public WorkgroupConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true only when both list caches exist, this object's MonitoredMailboxes property
        /// is non-null and non-empty, and its value is a PropertyValueCollection. In every other
        /// case nothing is removed and false is returned.
        /// </summary>
        internal override bool RemoveSubObjectsFromCache()
        {
            bool returnValue = false;
            // The parent cache is looked up by this object's AdminObjectType, and the child cache
            // by the admin object type taken from the sub-object map.
            var parentCache = ConfigurationManager.GetConfigurationListCache<WorkgroupConfiguration, WorkgroupConfiguration.Property>(AdminObjectType);
            var cache = ConfigurationManager.GetConfigurationListCache<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>(_MonitoredMailboxConfigurationSubObjectMap.SubObjectAdminObjectType);
    
            if (parentCache != null && cache != null)
            {
                var monitoredMailboxesProperty = GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>>>(Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes);
                if (monitoredMailboxesProperty != null && monitoredMailboxesProperty.Value.Count > 0)                
                {
                    var localCollection = monitoredMailboxesProperty.Value as PropertyValueCollection<WorkgroupMonitoredMailboxConfiguration>;
                    if (localCollection != null)
                    {
                        // The watched parents are fetched once and reused for every child in the
                        // loop below.
                        var parentConfigs = parentCache.GetAllWatchedObjects();

                        foreach (var trackedChildPropertyValue in localCollection)
                        {
                            // Each child is taken out of the child cache first, and then every
                            // watched parent is searched for entries with the same
                            // ConfigurationId.
                            cache.RemoveObjectFromCache(trackedChildPropertyValue.ConfigurationId);

                            #region Get Parents that reference this child
                            foreach (var parentConfig in parentConfigs)
                            {
                                // Parents whose CacheData is not of this type are skipped.
                                var cacheData = parentConfig.CacheData as WorkgroupConfigurationCacheData;
                                if (cacheData != null)
                                {
                                    var monitoredMailboxGenericConfigurationProperty = cacheData.GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>>>(Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes);
                                    if (monitoredMailboxGenericConfigurationProperty != null && monitoredMailboxGenericConfigurationProperty.Value.Count != 0)
                                    {
                                        var parentCollection = monitoredMailboxGenericConfigurationProperty.Value as PropertyValueCollection<WorkgroupMonitoredMailboxConfiguration>;
                                        if (parentCollection != null && parentCollection.Count != 0)
                                        {
                                            // Matches are copied with ToList before any removal,
                                            // so the collection is not changed while Where is
                                            // still enumerating it. For example, if a parent holds
                                            // three mailboxes and two carry the child's
                                            // ConfigurationId, both are collected first and then
                                            // removed one at a time by their current index.
                                            var itemsToRemove = parentCollection.Where(parentPropertyItem => parentPropertyItem.ConfigurationId == trackedChildPropertyValue.ConfigurationId).ToList();
                                            foreach (WorkgroupMonitoredMailboxConfiguration removedItem in itemsToRemove)
                                            {
                                                parentCollection.RemoveUntracked(parentCollection.IndexOf(removedItem));
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        // Set to true even when no parent held a reference to any of the removed
                        // children.
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }
         
        /// <summary>
        /// Only the MonitoredMailboxes property is built here, from the child cache's results.
        /// Every other property is handed to the base implementation unchanged.
        /// </summary>
        internal override void ConstructPropertyFromXmlNode(XPathNavigator propertiesEntryNode, ConfigurationProperty<WorkgroupConfiguration.Property> property, IConfigurationWatcher<WorkgroupConfiguration, WorkgroupConfiguration.Property> watcher, string parentConfigurationId)
        {   
            IConfigurationWatcher<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property> subObjectWatcher = null;
            if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 0)
            {
                // Only the first child watcher is considered. If it is not a mailbox watcher, the
                // `as` cast leaves subObjectWatcher null.
                subObjectWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>;
            }

            if (property.PropertyEnum == Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes)
            {
                var childObjectConfigurationProperty = property as GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>>;
                if (childObjectConfigurationProperty != null) 
                {
                    if (_MonitoredMailboxConfigurationSubObjectMap != null)
                    {
                        var cache = ConfigurationManager.GetConfigurationListCache<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>(_MonitoredMailboxConfigurationSubObjectMap.SubObjectAdminObjectType);
                        if (cache != null)
                        {
                            // The entire entry node's OuterXml and the parent ID go to the child
                            // cache. The returned objects are used only when the watcher is
                            // neither watching nor caching in that cache.
                            var foundLocalChildObjects = cache.HandleObjectsFoundMessageReturnResults(subObjectWatcher, propertiesEntryNode.OuterXml, parentConfigurationId);

                            // handle global collection
                            Collection<WorkgroupMonitoredMailboxConfiguration> collectionToTrack = null;
                            // The source is chosen in order: watched objects if the cache is
                            // watching this watcher, otherwise cached objects, otherwise a new
                            // list built from the found objects. With no sub-object watcher, none
                            // of these is used and collectionToTrack stays null.
                            if (subObjectWatcher != null)
                            {
                                if (cache.IsWatching(subObjectWatcher))
                                {
                                    collectionToTrack = cache.GetAllWatchedObjects(subObjectWatcher);
                                }
                                else if (cache.IsCaching(subObjectWatcher))
                                {
                                    collectionToTrack = cache.GetAllCachedObjects(subObjectWatcher);
                                }
                                else if (foundLocalChildObjects != null)
                                {
                                    // Must create a list.
                                    collectionToTrack = new Collection<WorkgroupMonitoredMailboxConfiguration>(foundLocalChildObjects.ToList());
                                }
                            }

                            // Set the property is defined so that we go off the collection in the callback.
                            childObjectConfigurationProperty.SetValueDefined();

                            // When no collection was chosen, the property is still left marked as
                            // defined by the preceding call, but nothing is added to it.
                            if (collectionToTrack != null)
                            {
                                var localPropertyCollectionValue = childObjectConfigurationProperty.Value as PropertyValueCollection<WorkgroupMonitoredMailboxConfiguration>;
                                if (localPropertyCollectionValue != null)
                                {
                                    // Finally, buildup the collection before data is turned on.
                                    foreach (var foundObject in collectionToTrack)
                                    {
                                        // Watched or cached collections can contain mailboxes that
                                        // belong to other workgroups, so only those whose
                                        // ParentConfigurationId equals this parent's ID are added.
                                        // string.Compare with no options compares
                                        // culture-sensitively and treats two nulls as equal.
                                        if (string.Compare(foundObject.WorkgroupMonitoredMailboxConfigurationCacheData.ParentConfigurationId, parentConfigurationId) == 0)
                                        {
                                            localPropertyCollectionValue.AddUntracked(foundObject);
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached only when the property value is not a
                                    // PropertyValueCollection; the rest of the method is
                                    // abandoned.
                                    TraceTopics.Configuration.error("Unable to convert MonitoredMailboxes to a collection.");
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when the sub-object map could not be obtained, so the child
                        // cache cannot be located.
                        TraceTopics.Configuration.warning("Could not determine SubObject information for MonitoredMailboxes property.");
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
        /// For MonitoredMailboxes, the update XML is made of the children's own update bodies
        /// rather than a single attribute. Both casts are direct, so a property value of another
        /// type throws instead of falling back to the base.
        /// </summary>
        internal override void ConstructUpdateAttributeXml(XmlWriter xmlWriter, ConfigurationProperty<WorkgroupConfiguration.Property> property)
        {
            if (property.PropertyEnum == Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes)
            {
                var monitoredMailboxesProperty = (GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>>)property;
                // ForceUpdate is set around each child's write and cleared afterwards, so the flag
                // is only in effect while that child's body is being written.
                foreach (var value in monitoredMailboxesProperty.Value)
                {
                    value.WorkgroupMonitoredMailboxConfigurationCacheData.ForceUpdate = true;
                    value.WorkgroupMonitoredMailboxConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
                    value.WorkgroupMonitoredMailboxConfigurationCacheData.ForceUpdate = false;
                }

                // Children removed from the collection are written after the current ones. Each is
                // given an is_deleted attribute of "true" and written through the overload that
                // takes true as its second argument.
                foreach (var value in ((PropertyValueCollection<WorkgroupMonitoredMailboxConfiguration>)monitoredMailboxesProperty.Value).RemovedItems)
                {
                    value.WorkgroupMonitoredMailboxConfigurationCacheData.ForceUpdate = true;
                    value.WorkgroupMonitoredMailboxConfigurationCacheData.Attributes.Add("is_deleted", "true");
                    value.WorkgroupMonitoredMailboxConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter, true);
                    value.WorkgroupMonitoredMailboxConfigurationCacheData.ForceUpdate = false;
                }
            }
            else
            {
                base.ConstructUpdateAttributeXml(xmlWriter, property);
            }
        }

        /// <summary>
        /// Runs the base update first and then passes the same iterator to every mailbox, so each
        /// child can update its own ConfigurationId.
        /// </summary>
        internal override void UpdateChildConfigurationId(XPathNodeIterator iterator)
        {
            base.UpdateChildConfigurationId(iterator);

            var monitoredMailboxesProperty = GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>>>(Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes);
            foreach (var monitoredMailbox in monitoredMailboxesProperty.Value)
            {
                monitoredMailbox.WorkgroupMonitoredMailboxConfigurationCacheData.UpdateConfigurationId(iterator);
            }
        }

        /// <summary>
        /// Refreshes the child cache only when the incoming entry is also CacheData and its
        /// MonitoredMailboxes value differs from this object's, as judged by HasChanged.
        /// </summary>
        public override void UpdateChildObjectsInCache(IConfigurationWatcher<WorkgroupConfiguration, WorkgroupConfiguration.Property> watcher, IOrderedWatchedObjectHelper<WorkgroupConfiguration, WorkgroupConfiguration.Property> newEntry)
        {
            IConfigurationWatcher<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property> subObjectWatcher = null;
            CacheData<WorkgroupConfiguration, WorkgroupConfiguration.Property> newEntryCacheData = newEntry as CacheData<WorkgroupConfiguration, WorkgroupConfiguration.Property>;
            if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 0)
            {
                // The first child watcher is chosen in the same way as in
                // ConstructPropertyFromXmlNode, and it may stay null.
                subObjectWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>;
            }

            if (newEntryCacheData != null)
            {
                // currentProp comes from the incoming entry and nextProp from this object. The
                // loop below walks the incoming entry's mailboxes.
                var currentProp = newEntryCacheData.GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>>>(Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes);
                var nextProp = GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>>>(Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes);
                if (currentProp.HasChanged(nextProp))
                {
                    // Need to cache this one off.
                    foreach (var foundObject in currentProp.Value)
                    {
                        // The sub-object watcher is passed to each child even when it is null.
                        foundObject.WorkgroupMonitoredMailboxConfigurationCacheData.UpdateObjectInCache(subObjectWatcher);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Completes the workgroup's own commit before it touches any children.
        /// </summary>
        internal override void CommitImpl()
        {
            base.CommitImpl(); // Do original commit operation.

            var monitoredMailboxesProperty = GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>>>(Configuration.WorkgroupConfiguration.Property.MonitoredMailboxes);
            // With no MonitoredMailboxes property there are no children to mark.
            if (monitoredMailboxesProperty == null)
                return;

            // Mark the children as existing since we just created them. This prevents adding to listCache twice for the same object.
            foreach (var monitoredMailbox in monitoredMailboxesProperty.Value)
            {
                monitoredMailbox.WorkgroupMonitoredMailboxConfigurationCacheData.MarkAsExistingConfigurationObject();
                // After being marked as existing, each child also has SetCacheDataNotForkedForEdit
                // called on it.
                monitoredMailbox.SetCacheDataNotForkedForEdit();
            }            
        }
    }
}
