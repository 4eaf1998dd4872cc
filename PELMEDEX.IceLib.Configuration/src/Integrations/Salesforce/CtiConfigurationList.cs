/*
 * Extends the editable list of CTI configuration objects so that one query can also pull in each
 * object's attribute-map children. The constructor creates one attribute-map watcher and adds it
 * to the child watchers of this list's own watcher. The caching and watching overrides register
 * and unregister that same watcher with the attribute-map list cache, which is found through the
 * CtiAttributeMaps sub-object map. Child work happens only when the settings are hierarchical,
 * request CtiAttributeMaps and carry an AttributeMappings child query. Search XML gets the
 * attribute-map definitions written after the base body, and helper methods create attribute maps
 * and attribute-map query settings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Integrations.Salesforce
{
    /// <summary>
    /// Manages a list of <see cref="CtiConfiguration"/> objects.
    /// </summary>
    /// <remarks>If you do not want to open <b>all</b> <see cref="CtiConfiguration"/> objects, you are encouraged to use the <c>Search</c> methods to obtain a list of objects that you are interested in.</remarks>
    [Obsolete("The PELMEDEX.IceLib.Configuration.Integrations.Salesforce namespace is no longer available.")]
    public class CtiConfigurationList : EditableConfigurationList<CtiConfiguration, CtiConfiguration.Property>
    {

        /// <summary>
        /// Every start and stop call passes this one instance. The stop methods check IsCaching and
        /// IsWatching against it, so a different instance passed to stop would leave the earlier
        /// registration in the cache.
        /// </summary>
        private readonly IConfigurationWatcher<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> _AttributeMapListWatcher;
        /// <summary>
        /// Used only by CreateCtiAttributeMap. The search and query-settings helpers build their
        /// own attribute-map lists instead.
        /// </summary>
        private readonly CtiAttributeMapConfigurationList _CtiAttributeMapConfigurationList;
        /// <summary>
        /// Looked up once in the constructor. When it is null, every child start and stop method
        /// only logs a warning and touches no cache.
        /// </summary>
        private readonly ConfigurationSubObjectMap _CtiAttributeMapsConfigurationSubObjectMap;

        /// <summary>
        /// Constructs a new instance of the <see cref="CtiConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A reference to a <see cref="ConfigurationManager"/>.</param>
        public CtiConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
        {
            this._AttributeMapListWatcher = new ConfigurationList<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>.ConfigurationWatcher(null);
            // Adding the watcher to the parent watcher's ChildWatchers ties it to this list's own
            // watcher.
            this._ConfigurationWatcher.ChildWatchers.Add(this._AttributeMapListWatcher);
            this._CtiAttributeMapConfigurationList = new CtiAttributeMapConfigurationList(configurationManager);
            // The map supplies SubObjectAdminObjectType, which the child methods use as the key to
            // fetch the attribute-map list cache from the ConfigurationManager.
            this._CtiAttributeMapsConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(CtiConfiguration.Property.CtiAttributeMaps);
        }

        /// <summary>
        /// Creates a new <see cref="CtiAttributeMapConfiguration"/>. This newly created <see cref="CtiAttributeMapConfiguration"/> object is not part of the collection until the <see cref="CtiAttributeMapConfiguration.Save()"/> method is called on it.
        /// </summary>
        /// <returns>Returns a new empty <see cref="CtiAttributeMapConfiguration"/>.</returns>
        public CtiAttributeMapConfiguration CreateCtiAttributeMap()
        {
            // The new object comes from the attribute-map list held in the field, not from this
            // CTI list.
            return this._CtiAttributeMapConfigurationList.CreateObject();
        }

        internal override void ConstructSearchDefinitionsXmlWriterBody(QuerySettings<CtiConfiguration, CtiConfiguration.Property> settings, XmlWriter xmlWriter)
        {
            // The base body is written first, and the child definitions are then appended to the
            // same writer, so they follow the parent's query in the XML.
            base.ConstructSearchDefinitionsXmlWriterBody(settings, xmlWriter);

            // Added child queries - process them here
            var hierarchicalQuerySettings = settings as HierarchicalQuerySettings<CtiConfiguration, CtiConfiguration.Property, CtiQueryChildrenSettings>;
            if (hierarchicalQuerySettings != null)
            {
                // All three checks must pass: CtiAttributeMaps is requested, ChildQueries is set
                // and AttributeMappings is set. If any fails, only the base output is written.
                if (hierarchicalQuerySettings.PropertiesInQuery.Contains(CtiConfiguration.Property.CtiAttributeMaps) && hierarchicalQuerySettings.ChildQueries != null)
                {
                    if (hierarchicalQuerySettings.ChildQueries.AttributeMappings != null)
                    {
                        var ctiAttributeMapList = new CtiAttributeMapConfigurationList(this.ConfigurationManager);
                        // No target mapping is supplied for the child search.
                        IDictionary<string, string> setTargets = null;
                        ctiAttributeMapList.SearchDefinitionsIntoXmlWriter(hierarchicalQuerySettings.ChildQueries.AttributeMappings, setTargets, xmlWriter);
                    }
                }
            }
        }

        internal override void StartCachingChildren(QuerySettings<CtiConfiguration, CtiConfiguration.Property> settings)
        {
            // When plain QuerySettings are passed, the cast yields null and no child caching
            // starts.
            var hierarchicalQuerySettings = settings as HierarchicalQuerySettings<CtiConfiguration, CtiConfiguration.Property, CtiQueryChildrenSettings>;
            if (hierarchicalQuerySettings != null)
            {
                if (hierarchicalQuerySettings.PropertiesInQuery.Contains(CtiConfiguration.Property.CtiAttributeMaps) && hierarchicalQuerySettings.ChildQueries != null)
                {
                    if (hierarchicalQuerySettings.ChildQueries.AttributeMappings != null)
                    {
                        if (this._CtiAttributeMapsConfigurationSubObjectMap != null)
                        {
                            // This fetches the shared cache for attribute maps, not one owned by
                            // this list, so the watcher field is what tells this list's
                            // registration apart.
                            var ctiAttributeMapConfigurationListCache = this.ConfigurationManager.GetConfigurationListCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>(this._CtiAttributeMapsConfigurationSubObjectMap.SubObjectAdminObjectType);
                            ctiAttributeMapConfigurationListCache.StartCaching(this._AttributeMapListWatcher);
                        }
                        else
                        {
                            TraceTopics.Configuration.warning("Could not determine SubObject information for CtiAttributeMaps property.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes no settings and does not repeat the start-side checks. It stops only when this
        /// watcher is registered, so it is harmless after a start that did nothing.
        /// </summary>
        internal override void StopCachingChildren()
        {
            if (this._CtiAttributeMapsConfigurationSubObjectMap != null)
            {
                var ctiAttributeMapConfigurationListCache = this.ConfigurationManager.GetConfigurationListCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>(this._CtiAttributeMapsConfigurationSubObjectMap.SubObjectAdminObjectType);
                if (ctiAttributeMapConfigurationListCache.IsCaching(this._AttributeMapListWatcher))
                {
                    ctiAttributeMapConfigurationListCache.StopCaching(this._AttributeMapListWatcher);
                }
            }
            else
            {
                TraceTopics.Configuration.warning("Could not determine SubObject information for CtiAttributeMaps property.");
            }
        }

        internal override void StartWatchingChildren(QuerySettings<CtiConfiguration, CtiConfiguration.Property> settings)
        {
            // Same gate as StartCachingChildren: non-hierarchical settings, a missing
            // CtiAttributeMaps property or a missing child query make this a no-op.
            var hierarchicalQuerySettings = settings as HierarchicalQuerySettings<CtiConfiguration, CtiConfiguration.Property, CtiQueryChildrenSettings>;
            if (hierarchicalQuerySettings != null)
            {
                if (hierarchicalQuerySettings.PropertiesInQuery.Contains(CtiConfiguration.Property.CtiAttributeMaps) && hierarchicalQuerySettings.ChildQueries != null)
                {
                    if (hierarchicalQuerySettings.ChildQueries.AttributeMappings != null)
                    {
                        if (this._CtiAttributeMapsConfigurationSubObjectMap != null)
                        {
                            var ctiAttributeMapConfigurationListCache = this.ConfigurationManager.GetConfigurationListCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>(this._CtiAttributeMapsConfigurationSubObjectMap.SubObjectAdminObjectType);
                            // Passes the child query's own PropertiesInQuery, so the attribute-map
                            // watch covers the properties chosen for children, not those of the
                            // parent query.
                            ctiAttributeMapConfigurationListCache.StartWatching(this._AttributeMapListWatcher, hierarchicalQuerySettings.ChildQueries.AttributeMappings.PropertiesInQuery);
                        }
                        else
                        {
                            TraceTopics.Configuration.warning("Could not determine SubObject information for CtiAttributeMaps property.");
                        }
                    }
                }
            }
        }

        internal override void StopWatchingChildren()
        {
            if (this._CtiAttributeMapsConfigurationSubObjectMap != null)
            {
                var ctiAttributeMapConfigurationListCache = this.ConfigurationManager.GetConfigurationListCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>(this._CtiAttributeMapsConfigurationSubObjectMap.SubObjectAdminObjectType);
                // The IsWatching check keeps StopWatching from being called for a watcher that was
                // never started, for example when the start-side checks failed.
                if (ctiAttributeMapConfigurationListCache.IsWatching(this._AttributeMapListWatcher))
                {
                    ctiAttributeMapConfigurationListCache.StopWatching(this._AttributeMapListWatcher);
                }
            }
            else
            {
                TraceTopics.Configuration.warning("Could not determine SubObject information for CtiAttributeMaps property.");
            }
        }

        /// <summary>
        /// Creates a new <b>HierarchicalQuerySettings</b> object to search for <see cref="CtiConfiguration"/> objects.
        /// </summary>
        /// <returns>Returns a new <b>HierarchicalQuerySettings</b> object.</returns>
        public HierarchicalQuerySettings<CtiConfiguration, CtiConfiguration.Property, CtiQueryChildrenSettings> CreateQuerySettings()
        {
            // Callers need this hierarchical type to set ChildQueries. The child overrides ignore
            // plain settings.
            return new HierarchicalQuerySettings<CtiConfiguration, CtiConfiguration.Property, CtiQueryChildrenSettings>();
        }

        /// <summary>
        /// Creates a new <see cref="QuerySettings&lt;T&gt;"/> object to search for <see cref="CtiAttributeMapConfiguration"/> objects.
        /// </summary>
        /// <returns>Returns a new <see cref="QuerySettings&lt;T&gt;"/> object.</returns>
        public QuerySettings<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> CreateAttributeMapQuerySettings()
        {
            // A new attribute-map list is built only to produce its query settings and is not
            // kept.
            return new CtiAttributeMapConfigurationList(this.ConfigurationManager).CreateQuerySettings();
        }

        internal override CtiConfiguration CreateObjectImpl()
        {
            // New CTI objects are backed by CtiConfigurationCacheData.
            return this.Create<CtiConfigurationCacheData>();
        }

    }
}
