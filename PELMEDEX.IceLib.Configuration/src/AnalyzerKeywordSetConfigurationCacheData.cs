/*
 * Keeps the cached property data for a keyword-set configuration whose Keywords property holds a
 * nested collection of keyword configurations. A static table maps each XML property name to its
 * enum value, its property factory and its modify restriction. Reading from XML sends Keywords
 * through the child objects' list cache and keeps only the children whose parent id matches.
 * Writing update XML emits a body for each current child and for each removed one. Id updates,
 * cache refreshes, commits and display-name checks run the base logic for the set and then repeat
 * the step for each child.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Reporting;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The only field, the Keywords sub-object map, is fetched once per instance from the metadata
    /// registry; the XML reading code needs it to find the child cache for keyword objects.
    /// </summary>
    internal class AnalyzerKeywordSetConfigurationCacheData : CacheData<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property>
    {
        /// <summary>
        /// Keywords sub-object map for nested keyword configuration object.
        /// </summary>
        private readonly ConfigurationSubObjectMap _KeywordsConfigurationSubObjectMap =
            ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(AnalyzerKeywordSetConfiguration.Property.Keywords);

        #region LazyInitializePropertyCollection

        /// <summary>
        /// Builds a new dictionary on each call, keyed by the XML property name, and each key
        /// matches the name passed to its definition and property. Every entry holds a factory
        /// delegate rather than a ready property object. Only DateCreated and DateLastModified are
        /// ReadOnly; the other five are unrestricted.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>>
            LazyInitializePropertyCollection()
        {
            // A repeated key in this initializer would make the Dictionary Add call throw when the
            // table is built, so each XML name must appear once.
            return new Dictionary<string, ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>>
                   {
					{"acg_assignment", new ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>(
					AnalyzerKeywordSetConfiguration.Property.AccessControlGroupAssignment,
										"acg_assignment",
										() => new GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, ConfigurationId>(AnalyzerKeywordSetConfiguration.Property.AccessControlGroupAssignment, "acg_assignment")
                                        , PropertyModifyRestrictionType.None)},
					{"KeywordSetCategory", new ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>(
					AnalyzerKeywordSetConfiguration.Property.Category,
										"KeywordSetCategory",
										() => new GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, String>(AnalyzerKeywordSetConfiguration.Property.Category, "KeywordSetCategory")
                                        , PropertyModifyRestrictionType.None)},
					{"Keywords", new ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>(
					AnalyzerKeywordSetConfiguration.Property.Keywords,
										"Keywords",
										() => new ObjectCollectionConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>(AnalyzerKeywordSetConfiguration.Property.Keywords, "Keywords")
                                        , PropertyModifyRestrictionType.None)},
                    { "DateCreated", new ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>(
                        AnalyzerKeywordSetConfiguration.Property.StandardProperties_DateCreated,
                        "DateCreated",
                        () => new GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, DateTime>(AnalyzerKeywordSetConfiguration.Property.StandardProperties_DateCreated, "DateCreated")
                        , PropertyModifyRestrictionType.ReadOnly)},
                    { "DateLastModified", new ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>(
                        AnalyzerKeywordSetConfiguration.Property.StandardProperties_DateLastModified,
                        "DateLastModified",
                        () => new GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, DateTime>(AnalyzerKeywordSetConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified")
                        , PropertyModifyRestrictionType.ReadOnly)},
                    { "Notes", new ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>(
                        AnalyzerKeywordSetConfiguration.Property.StandardProperties_Notes,
                        "Notes",
                        () => new GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, String>(AnalyzerKeywordSetConfiguration.Property.StandardProperties_Notes, "Notes")
                        , PropertyModifyRestrictionType.None)},
                    { "custom", new ConfigurationPropertyDefinition<AnalyzerKeywordSetConfiguration.Property>(
                        AnalyzerKeywordSetConfiguration.Property.StandardProperties_CustomAttributes,
                        "custom",
                        () => new GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, IDictionary<String, String>>(AnalyzerKeywordSetConfiguration.Property.StandardProperties_CustomAttributes, "custom")
                        , PropertyModifyRestrictionType.None)}
                   };
        }
        #endregion LazyInitializePropertyCollection

        /// <summary>
        /// Class constructor.
        /// </summary>
        public AnalyzerKeywordSetConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {

        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">The cache data to copy.</param>
        public AnalyzerKeywordSetConfigurationCacheData(AnalyzerKeywordSetConfigurationCacheData copy)
            : base(copy)
        { }

        /// <inheritdoc />
        public override AnalyzerKeywordSetConfiguration GetWrapperObject()
        {
            // Returns a new wrapper around this same cache data on each call, so the wrapper and
            // the cache data share state.
            return new AnalyzerKeywordSetConfiguration(this);
        }

        #region Construct properties from XML

        /// <inheritdoc />
        internal override void ConstructPropertyFromXmlNode(XPathNavigator propertiesEntryNode,
            ConfigurationProperty<AnalyzerKeywordSetConfiguration.Property> property,
            IConfigurationWatcher<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> watcher, string parentConfigurationId)
        {
            // The child watcher is the first entry of ChildWatchers. It stays null when there is
            // no watcher, the list is empty, or that entry is not a keyword watcher.
            IConfigurationWatcher<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> childWatcher = null;
            if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 0)
            {
                childWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>;
            }

            // Only Keywords needs custom handling because its value is a collection of child
            // objects. Every other property is parsed by the base class.
            if (property.PropertyEnum == AnalyzerKeywordSetConfiguration.Property.Keywords)
            {
                // If the property is not a collection-typed general property, the as-cast yields
                // null and Keywords is left untouched with nothing logged.
                var generalConfigurationProperty = property as GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>>;
                if (generalConfigurationProperty != null)
                {
                    if (_KeywordsConfigurationSubObjectMap != null)
                    {
                        // The child cache is chosen by the sub-object admin type from the map, so
                        // all keyword children of every set share this one list cache.
                        ConfigurationWatchedObjectsCache<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>
                            cache = ConfigurationManager.GetConfigurationListCache<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>(_KeywordsConfigurationSubObjectMap.SubObjectAdminObjectType);
                        if (cache != null)
                        {
                            // Passes the whole outer XML of the properties entry to the child
                            // cache together with this set's id. The cache handles the child
                            // objects in it and returns the ones it found.
                            var results =
                                cache.HandleObjectsFoundMessageReturnResults(childWatcher, propertiesEntryNode.OuterXml,
                                    parentConfigurationId);
                            // Picks the source of children. With a child watcher, the watched
                            // objects win over the cached ones, and the source stays null if the
                            // watcher is neither watching nor caching. With no watcher, the
                            // results just returned are copied into a new Collection.
                            Collection<AnalyzerKeywordConfiguration> sourceCollection = null;
                            if (childWatcher != null)
                            {
                                if (cache.IsWatching(childWatcher))
                                {
                                    sourceCollection = cache.GetAllWatchedObjects(childWatcher);
                                }
                                else if (cache.IsCaching(childWatcher))
                                {
                                    sourceCollection = cache.GetAllCachedObjects(childWatcher);
                                }
                            }
                            else if (results != null)
                            {
                                sourceCollection =
                                    new Collection<AnalyzerKeywordConfiguration>(results.ToList());
                            }

                            // The property is marked defined even when no source collection was
                            // found, so Keywords then reads as defined and empty instead of
                            // undefined.
                            generalConfigurationProperty.SetValueDefined();
                            if (sourceCollection != null)
                            {
                                var propertyValueCollection =
                                    generalConfigurationProperty.Value as PropertyValueCollection<AnalyzerKeywordConfiguration>;
                                if (propertyValueCollection != null)
                                {
                                    foreach (var analyzerKeywordConfiguration in
                                        sourceCollection)
                                    {
                                        // A watched or cached list can hold keywords from every
                                        // set, so only children whose parent id equals this set's
                                        // id are added. For example, with children whose parents
                                        // are A, B and A, reading set A adds the first and third.
                                        // String.Compare returns 0 when both ids are null, so such
                                        // children also match.
                                        if (String.Compare(analyzerKeywordConfiguration.AnalyzerKeywordConfigurationCacheData.ParentConfigurationId, parentConfigurationId) == 0)
                                        {
                                            propertyValueCollection.AddUntracked(analyzerKeywordConfiguration);
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached when the property value is not a
                                    // PropertyValueCollection; the collected children are then
                                    // dropped.
                                    TraceTopics.Configuration.error("Unable to convert Keywords to a collection.");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without the sub-object map the child cache can't be found, so Keywords
                        // stays undefined and only this warning is logged.
                        TraceTopics.Configuration.warning("Could not determine SubObject information for Keywords property.");
                    }
                }
            }
            else
            {
                base.ConstructPropertyFromXmlNode(propertiesEntryNode, property, watcher, parentConfigurationId);
            }
        }

        #endregion

        #region Construct update XML
        /// <inheritdoc />
        internal override void ConstructUpdateAttributeXml(XmlWriter xmlWriter,
            ConfigurationProperty<AnalyzerKeywordSetConfiguration.Property> property)
        {
            // Keywords is written as nested child update bodies instead of a plain attribute. Here
            // the cast is direct, so a property of another type throws InvalidCastException
            // instead of being skipped.
            if (property.PropertyEnum == AnalyzerKeywordSetConfiguration.Property.Keywords)
            {
                var subProperty = (GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>>) property;
                foreach (var childObject in subProperty.Value)
                {
                    // ForceUpdate is set around each child body so the child writes its XML within
                    // the set's update; it is cleared afterwards so later updates of that child
                    // behave as usual.
                    childObject.AnalyzerKeywordConfigurationCacheData.ForceUpdate = true;
                    childObject.AnalyzerKeywordConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
                    childObject.AnalyzerKeywordConfigurationCacheData.ForceUpdate = false;
                }
                // Children taken out of the collection are still written, each with an is_deleted
                // attribute of "true", so the removal shows up in the same update XML as the live
                // children.
                foreach (var childObject in ((PropertyValueCollection<AnalyzerKeywordConfiguration>) subProperty.Value).RemovedItems)
                {
                    childObject.AnalyzerKeywordConfigurationCacheData.ForceUpdate = true;
                    childObject.AnalyzerKeywordConfigurationCacheData.Attributes.Add("is_deleted", "true");
                    childObject.AnalyzerKeywordConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter, true);
                    childObject.AnalyzerKeywordConfigurationCacheData.ForceUpdate = false;
                }
            }
            else
            {
                base.ConstructUpdateAttributeXml(xmlWriter, property);
            }
        }
        #endregion

        #region Child Configuration Object Management

        /// <summary>
        /// The base class updates this set's own id first. The same iterator is then handed to
        /// every keyword child in order, so each child can update its own configuration id.
        /// </summary>
        internal override void UpdateChildConfigurationId(XPathNodeIterator iterator)
        {
            base.UpdateChildConfigurationId(iterator);
            GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>> collectionProperty =
                GetPropertyValue<GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>>>(AnalyzerKeywordSetConfiguration.Property.Keywords);

            foreach (var analyzerKeywordConfiguration in collectionProperty.Value)
            {
                analyzerKeywordConfiguration.AnalyzerKeywordConfigurationCacheData.UpdateConfigurationId(iterator);
            }
        }

        /// <inheritdoc />
        public override void UpdateChildObjectsInCache(IConfigurationWatcher<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> watcher,
            IOrderedWatchedObjectHelper<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> newEntry)
        {
            // The child watcher is picked in the same way as when reading XML and may be null. It
            // is passed on to each child's cache update.
            IConfigurationWatcher<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> childWatcher = null;
            var cacheDataObject = newEntry as CacheData<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property>;
            if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 0)
            {
                childWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>;
            }

            // If the new entry is not CacheData for this type, nothing is updated.
            if (cacheDataObject != null)
            {
                GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>> collectionProperty =
                    cacheDataObject.GetPropertyValue<GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>>>(AnalyzerKeywordSetConfiguration.Property.Keywords);
                GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>> existingCollectionProperty =
                    GetPropertyValue<GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>>>(AnalyzerKeywordSetConfiguration.Property.Keywords);
                // Children are pushed into the cache only when the new entry's Keywords differ
                // from this object's. In that case each child of the new entry is refreshed, not
                // the existing children.
                if (collectionProperty.HasChanged(existingCollectionProperty))
                {
                    foreach (var analyzerKeywordConfiguration in collectionProperty.Value)
                    {
                        analyzerKeywordConfiguration.AnalyzerKeywordConfigurationCacheData.UpdateObjectInCache(childWatcher);
                    }
                }
            }
        }
        #endregion

        /// <inheritdoc />
        internal override void CommitImpl()
        {
            // The base commit runs first. Each keyword child is then marked as an existing object
            // and its cache data as not forked for edit, so the children match the committed set.
            // A null Keywords property makes this return right after the base commit.
            base.CommitImpl();
            var collectionProperty =
                    GetPropertyValue<GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>>>(AnalyzerKeywordSetConfiguration.Property.Keywords);
            if (collectionProperty == null)
                return;
            foreach (AnalyzerKeywordConfiguration keywordConfiguration in collectionProperty.Value)
            {
                keywordConfiguration.AnalyzerKeywordConfigurationCacheData.MarkAsExistingConfigurationObject();
                keywordConfiguration.SetCacheDataNotForkedForEdit();
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Cloning goes through the copy constructor, which hands the copying to the base
            // class.
            return new AnalyzerKeywordSetConfigurationCacheData(this);
        }

        /// <inheritdoc />
        internal override bool DisplayNameChanged()
        {
            // Reports true if the set's own display name changed, or else if any keyword child's
            // did. The scan stops at the first child that reports a change, so with three keywords
            // where the second changed, the third is never checked.
            bool displayNameChanged = base.DisplayNameChanged();
            if (!displayNameChanged)
            {
                // Each child's CacheData is cast directly to the keyword cache data type, so a
                // child with a different cache data type throws here.
                var keywordConfigurations = GetPropertyValue<GeneralConfigurationProperty<AnalyzerKeywordSetConfiguration.Property, Collection<AnalyzerKeywordConfiguration>>>(AnalyzerKeywordSetConfiguration.Property.Keywords).Value;
                foreach (
                    var keyword in
                        keywordConfigurations.Select(
                            analyzerKeywordConfiguration =>
                                (AnalyzerKeywordConfigurationCacheData)analyzerKeywordConfiguration.CacheData))
                {
                    displayNameChanged = keyword.DisplayNameChanged();
                    if (displayNameChanged)
                        break;
                }
            }
            return displayNameChanged;
        }
    }
}
