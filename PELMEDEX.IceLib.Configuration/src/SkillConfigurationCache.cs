/*
 * Keeps skill configuration objects in the configuration cache. SkillConfigurationCache takes the
 * XML of found, cache, watch, updated and removed messages and passes each one unchanged to the
 * shared generic routines of its base class, naming SkillConfigurationCacheData as the data type
 * they work with. SkillConfigurationCacheData holds one skill's property definitions, built fresh
 * for each instance from a fixed table keyed by name. It also turns itself into a
 * SkillConfiguration wrapper or into a copy of itself on request. Neither class reads the XML
 * itself; parsing and cache bookkeeping happen in the base classes.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Adds no fields. The base constructor receives the ConfigurationManager, and every override
    /// below is a one-line forward that differs only in which base routine it calls.
    /// </summary>
    internal class SkillConfigurationCache : ConfigurationWatchedObjectsCache<SkillConfiguration, SkillConfiguration.Property>
    {
        /// <summary>
        /// Passes the manager straight to the base class; this class does no setup of its own.
        /// </summary>
        public SkillConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #region [ Configuration Cache Implementation ]
        internal override IEnumerable<SkillConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SkillConfiguration, SkillConfiguration.Property> watcher, string xmlString)
        {
            // Returns whatever the generic overload yields for this XML. The type argument is what
            // ties the result to skill data, since the other caches here call the same overload
            // with their own data types.
            return HandleObjectsFoundMessageReturnResultsImpl<SkillConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SkillConfiguration, SkillConfiguration.Property> cacher, string xmlString)
        {
            // The parameter is named cacher but has the same watcher type as the other handlers,
            // and it is passed on as is.
            HandleObjectsToCacheImplStandard<SkillConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SkillConfiguration, SkillConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<SkillConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Update and removal messages carry no watcher, so only the XML reaches the base
            // routine.
            HandleObjectsUpdatedMessageImplStandard<SkillConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<SkillConfigurationCacheData>(xmlString);
        }
        #endregion
    }

    /// <summary>
    /// Holds the property definitions for one skill object; the base CacheData receives them
    /// through the constructor.
    /// </summary>
    internal class SkillConfigurationCacheData : CacheData<SkillConfiguration, SkillConfiguration.Property>
    {
        /// <summary>
        /// Builds a new dictionary on each call, so every data instance gets its own set of
        /// definitions. Each entry's key matches the name passed to its definition, and each
        /// factory lambda makes a fresh property only when it is invoked. ZenreFenLastSync,
        /// DateCreated and DateLastModified are read-only; all other properties can be modified.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SkillConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The key is the wire name, not the enum member, so a lookup by "DateCreated" finds
            // StandardProperties_DateCreated. Value types differ by entry: ConfigurationId for
            // acg_assignment, Collection<SkillSettings> for both assignment lists, bool for
            // SelrebexCloudSkillLanguage, DateTime for the two dates, string for ZenreFenLastSync
            // and Notes, and IDictionary<string, string> for custom. A repeated key in this
            // initializer would make every call throw ArgumentException.
            return new Dictionary<string, ConfigurationPropertyDefinition<SkillConfiguration.Property>>
            {
                { "acg_assignment", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.AccessControlGroupAssignment, "acg_assignment", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, ConfigurationId>(SkillConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"); }, PropertyModifyRestrictionType.None) }, 
                { "UserAssignments", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.UserAssignments, "UserAssignments", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, System.Collections.ObjectModel.Collection<SkillSettings>>(SkillConfiguration.Property.UserAssignments, "UserAssignments"); }, PropertyModifyRestrictionType.None) }, 
                { "WorkgroupAssignments", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.WorkgroupAssignments, "WorkgroupAssignments", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, System.Collections.ObjectModel.Collection<SkillSettings>>(SkillConfiguration.Property.WorkgroupAssignments, "WorkgroupAssignments"); }, PropertyModifyRestrictionType.None) }, 
                { "ZenreFenLastSync", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.ZenreFenLastSync, "ZenreFenLastSync", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, string>(SkillConfiguration.Property.ZenreFenLastSync, "ZenreFenLastSync"); }, PropertyModifyRestrictionType.ReadOnly) }, 
                { "SelrebexCloudSkillLanguage", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.SelrebexCloudSkillLanguage, "SelrebexCloudSkillLanguage", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, bool>(SkillConfiguration.Property.SelrebexCloudSkillLanguage, "SelrebexCloudSkillLanguage"); }, PropertyModifyRestrictionType.None) }, 
                { "DateCreated", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, System.DateTime>(SkillConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) }, 
                { "DateLastModified", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, System.DateTime>(SkillConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) }, 
                { "Notes", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, string>(SkillConfiguration.Property.StandardProperties_Notes, "Notes"); }, PropertyModifyRestrictionType.None) }, 
                { "custom", new ConfigurationPropertyDefinition<SkillConfiguration.Property>(SkillConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<SkillConfiguration.Property, IDictionary<string, string>>(SkillConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }, PropertyModifyRestrictionType.None) }
            };
        }

        /// <summary>
        /// Each new instance gets its own freshly built table, so instances do not share one
        /// dictionary object.
        /// </summary>
        public SkillConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Used by Clone; what is copied from the source is decided by the base constructor, not
        /// here.
        /// </summary>
        public SkillConfigurationCacheData(SkillConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override SkillConfiguration GetWrapperObject()
        {
            // Makes a new wrapper on every call and passes it this data instance itself, not a
            // copy.
            return new SkillConfiguration(this);
        }

        public override object Clone()
        {
            // The override returns object, so callers cast the result back to
            // SkillConfigurationCacheData.
            return new SkillConfigurationCacheData(this);
        }
    }
}
