/*
 * Holds the cached data for an accumulator configuration object and declares which properties it
 * carries. Only the four standard properties are defined: creation and modification dates, notes
 * and custom attributes, with no type-specific entries. Each standard construction gets its own
 * freshly built definition table, and the copy constructor defers to the base class. Clone goes
 * through that copy constructor, and GetWrapperObject wraps this instance itself.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for <see cref="AccumulatorConfiguration"/> objects.
    /// </summary>
    class AccumulatorConfigurationCacheData : CacheData<AccumulatorConfiguration, AccumulatorConfiguration.Property>
    {
        /// <summary>
        /// Part of lazily initializing the <see cref="CacheData{TConfigObject, TProp}.PropertyCollection"/>. This is done so
        /// that changing things here doesn't impact other objects.
        /// </summary>
        internal static Dictionary<String, ConfigurationPropertyDefinition<AccumulatorConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Entries are keyed by the name a property is looked up by. Each one pairs that name
            // with its enum value, a factory delegate producing a new holder of the stated value
            // type, and a restriction. For example, a lookup of "DateLastModified" finds a
            // DateTime holder marked ReadOnly, while "datelastmodified" misses under the default
            // case-sensitive comparer.
            var result = new Dictionary<String, ConfigurationPropertyDefinition<AccumulatorConfiguration.Property>> {
                    {"DateCreated" , new ConfigurationPropertyDefinition<AccumulatorConfiguration.Property> (
                            AccumulatorConfiguration.Property.StandardProperties_DateCreated,
                            "DateCreated",
                            delegate { return ( new GeneralConfigurationProperty<AccumulatorConfiguration.Property, DateTime> (
                            AccumulatorConfiguration.Property.StandardProperties_DateCreated,
                            "DateCreated") ); },
                            PropertyModifyRestrictionType.ReadOnly ) },
                    {"DateLastModified" , new ConfigurationPropertyDefinition<AccumulatorConfiguration.Property> (
                            AccumulatorConfiguration.Property.StandardProperties_DateLastModified,
                            "DateLastModified",
                            delegate { return ( new GeneralConfigurationProperty<AccumulatorConfiguration.Property, DateTime> (
                            AccumulatorConfiguration.Property.StandardProperties_DateLastModified,
                            "DateLastModified") ); },
                            PropertyModifyRestrictionType.ReadOnly ) },
                    {"Notes" , new ConfigurationPropertyDefinition<AccumulatorConfiguration.Property> (
                            AccumulatorConfiguration.Property.StandardProperties_Notes,
                            "Notes",
                            delegate { return ( new GeneralConfigurationProperty<AccumulatorConfiguration.Property, String> (
                            AccumulatorConfiguration.Property.StandardProperties_Notes,
                            "Notes") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"custom" , new ConfigurationPropertyDefinition<AccumulatorConfiguration.Property> (
                            AccumulatorConfiguration.Property.StandardProperties_CustomAttributes,
                            "custom",
                            delegate { return ( new GeneralConfigurationProperty<AccumulatorConfiguration.Property, IDictionary<string, string>> (
                            AccumulatorConfiguration.Property.StandardProperties_CustomAttributes,
                            "custom") ); },
                            PropertyModifyRestrictionType.None ) }
            };

            // A new dictionary is returned on every call, so changes to one returned table cannot
            // reach another instance's table.
            return result;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AccumulatorConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
            {
            }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public AccumulatorConfigurationCacheData(AccumulatorConfigurationCacheData copy)
            : base(copy)
            {
            }

        #region Implementation of ICacheData

        /// <summary>
        /// Returns a new wrapping object that contains this instance as its own data.
        /// </summary>
        public override AccumulatorConfiguration GetWrapperObject()
        {
            // The wrapper shares this instance instead of a copy, so two calls yield two wrappers
            // over the same data.
            return new AccumulatorConfiguration(this);
        }

        /// <summary>
        /// Creates a new copy of this instance.
        /// </summary>
        public override Object Clone()
        {
            // The result is typed Object, so callers must cast it back to
            // AccumulatorConfigurationCacheData; the base copy constructor decides what the clone
            // shares with the source.
            return new AccumulatorConfigurationCacheData(this);
        }

        #endregion
    }
}
