/*
 * Defines the four standard properties of an interaction client plugin configuration, with no
 * type-specific entries, and creates wrapper and copy objects from that data.
 * LazyInitializePropertyCollection builds the name-to-definition table, and the default
 * constructor passes it to the CacheData base. The copy constructor passes an existing instance
 * instead of a new table. GetWrapperObject and Clone construct a new object on every call rather
 * than reusing one.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    internal class InteractionClientPluginConfigurationCacheData : CacheData<InteractionClientPluginConfiguration, InteractionClientPluginConfiguration.Property>
    {
        /// <summary>
        /// Each call returns a new dictionary, so default-constructed instances never share a
        /// table. Because the collection initializer uses Add, a duplicate key throws
        /// ArgumentException the first time an instance is built.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<InteractionClientPluginConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // DateCreated and DateLastModified are marked ReadOnly; Notes and custom are None.
            // Name-based lookups for the custom-attributes entry must use the key "custom", not
            // its enum member name. The factories are stored here and not invoked, and each later
            // invocation returns a new holder.
            return new Dictionary<string, ConfigurationPropertyDefinition<InteractionClientPluginConfiguration.Property>>() 
            {
                { "DateCreated", 
                    new ConfigurationPropertyDefinition<InteractionClientPluginConfiguration.Property>(
                        InteractionClientPluginConfiguration.Property.StandardProperties_DateCreated,
                        "DateCreated", 
                        () => new GeneralConfigurationProperty<InteractionClientPluginConfiguration.Property, DateTime>(InteractionClientPluginConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", 
                    new ConfigurationPropertyDefinition<InteractionClientPluginConfiguration.Property>(
                        InteractionClientPluginConfiguration.Property.StandardProperties_DateLastModified,
                        "DateLastModified", 
                        () => new GeneralConfigurationProperty<InteractionClientPluginConfiguration.Property, DateTime>(InteractionClientPluginConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", 
                    new ConfigurationPropertyDefinition<InteractionClientPluginConfiguration.Property>(
                        InteractionClientPluginConfiguration.Property.StandardProperties_Notes,
                        "Notes", 
                        () => new GeneralConfigurationProperty<InteractionClientPluginConfiguration.Property, String>(InteractionClientPluginConfiguration.Property.StandardProperties_Notes, "Notes"), 
                        PropertyModifyRestrictionType.None) },
                { "custom", 
                    new ConfigurationPropertyDefinition<InteractionClientPluginConfiguration.Property>(
                        InteractionClientPluginConfiguration.Property.StandardProperties_CustomAttributes,
                        "custom", 
                        () => new GeneralConfigurationProperty<InteractionClientPluginConfiguration.Property, IDictionary<String, String>>(InteractionClientPluginConfiguration.Property.StandardProperties_CustomAttributes, "custom"), 
                        PropertyModifyRestrictionType.None) },
            };
        }

        //
        // Constructors
        //
        public InteractionClientPluginConfigurationCacheData()
            : base(LazyInitializePropertyCollection()) { }
        /// <summary>
        /// Forwards the source instance to the base copy constructor, so the copy is not built from
        /// a new property table.
        /// </summary>
        public InteractionClientPluginConfigurationCacheData(InteractionClientPluginConfigurationCacheData copy) : base(copy) { }

        /// <summary>
        /// A new InteractionClientPluginConfiguration is created around this instance on every
        /// call.
        /// </summary>
        public override InteractionClientPluginConfiguration GetWrapperObject()
        {
            return new InteractionClientPluginConfiguration(this);
        }

        /// <summary>
        /// The override returns object; the copy constructor makes the runtime type
        /// InteractionClientPluginConfigurationCacheData, so callers need a cast for typed access.
        /// </summary>
        public override object Clone()
        {
            return new InteractionClientPluginConfigurationCacheData(this);
        }
    }
}
