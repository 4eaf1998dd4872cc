/*
 * Holds the cached data for an action configuration object and defines the properties it can
 * carry. Beyond the four standard entries, it declares an ActionType property held as a String and
 * freely modifiable. The standard constructor hands the base class a table built fresh per call,
 * and the copy constructor passes the source to the base class. Clone uses that copy constructor,
 * and GetWrapperObject places a new ActionConfiguration around this same instance.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for all ActionConfiguration objects.
    /// </summary>
    class ActionConfigurationCacheData : CacheData<ActionConfiguration, ActionConfiguration.Property>
    {
        /// <summary>
        /// Part of lazily initializing the <see cref="CacheData{TConfigObject, TProp}.PropertyCollection"/>. This is done so
        /// that changing things here doesn't impact other objects.
        /// </summary>
        internal static Dictionary<String, ConfigurationPropertyDefinition<ActionConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The key and name argument match in every entry, and the enum value identifies the
            // property. ActionType is the one type-specific property: like Notes it stores a
            // String, but it uses its own enum value rather than a StandardProperties_ one. The
            // factory delegates run only when invoked, so building this table creates no property
            // holders yet. A second entry with an existing key would throw ArgumentException from
            // the initializer.
            var result = new Dictionary<String, ConfigurationPropertyDefinition<ActionConfiguration.Property>> {
                    {"ActionType" , new ConfigurationPropertyDefinition<ActionConfiguration.Property> (
                            ActionConfiguration.Property.ActionType,
                            "ActionType",
                            delegate { return ( new GeneralConfigurationProperty<ActionConfiguration.Property, String> (
                            ActionConfiguration.Property.ActionType,
                            "ActionType") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"DateCreated" , new ConfigurationPropertyDefinition<ActionConfiguration.Property> (
                            ActionConfiguration.Property.StandardProperties_DateCreated,
                            "DateCreated",
                            delegate { return ( new GeneralConfigurationProperty<ActionConfiguration.Property, DateTime> (
                            ActionConfiguration.Property.StandardProperties_DateCreated,
                            "DateCreated") ); },
                            PropertyModifyRestrictionType.ReadOnly ) },
                    {"DateLastModified" , new ConfigurationPropertyDefinition<ActionConfiguration.Property> (
                            ActionConfiguration.Property.StandardProperties_DateLastModified,
                            "DateLastModified",
                            delegate { return ( new GeneralConfigurationProperty<ActionConfiguration.Property, DateTime> (
                            ActionConfiguration.Property.StandardProperties_DateLastModified,
                            "DateLastModified") ); },
                            PropertyModifyRestrictionType.ReadOnly ) },
                    {"Notes" , new ConfigurationPropertyDefinition<ActionConfiguration.Property> (
                            ActionConfiguration.Property.StandardProperties_Notes,
                            "Notes",
                            delegate { return ( new GeneralConfigurationProperty<ActionConfiguration.Property, String> (
                            ActionConfiguration.Property.StandardProperties_Notes,
                            "Notes") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"custom" , new ConfigurationPropertyDefinition<ActionConfiguration.Property> (
                            ActionConfiguration.Property.StandardProperties_CustomAttributes,
                            "custom",
                            delegate { return ( new GeneralConfigurationProperty<ActionConfiguration.Property, IDictionary<string, string>> (
                            ActionConfiguration.Property.StandardProperties_CustomAttributes,
                            "custom") ); },
                            PropertyModifyRestrictionType.None ) }
            };

            // Returning a distinct dictionary per call means each instance built by the standard
            // constructor owns its own table.
            return result;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public ActionConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
            {
            }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public ActionConfigurationCacheData(ActionConfigurationCacheData copy)
            : base(copy)
            {
            }

        #region Implementation of ICacheData

        /// <summary>
        /// Returns a new wrapping object that contains this instance as its own data.
        /// </summary>
        public override ActionConfiguration GetWrapperObject()
        {
            // No copy is made here: the wrapper refers to this cache data, so call Clone first if
            // the wrapper should not share state.
            return new ActionConfiguration(this);
        }

        /// <summary>
        /// Creates a new copy of this instance.
        /// </summary>
        public override Object Clone()
        {
            // The copy constructor is reached with the concrete type, so the clone is an
            // ActionConfigurationCacheData even though the declared return type is Object.
            return new ActionConfigurationCacheData(this);
        }

        #endregion
    }
}
