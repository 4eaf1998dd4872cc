/*
 * Holds the per-object data that the cache keeps for AudioSourceConfiguration and defines which
 * named properties it understands. The default constructor gives the base CacheData a freshly
 * built table of four property definitions. The copy constructor hands over an existing instance,
 * and Clone goes through that copy constructor. GetWrapperObject exposes the data through a new
 * AudioSourceConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class AudioSourceConfigurationCacheData : CacheData<AudioSourceConfiguration, AudioSourceConfiguration.Property>
    {
        #region Lazy initialization of static property collection

        /// <summary>
        /// Despite the name, this builds a new dictionary on every call, so each
        /// default-constructed instance receives its own table. Each entry pairs a property enum
        /// member and its name with a factory that creates a typed GeneralConfigurationProperty.
        /// The value types are DateTime for the two date fields, string for Notes and
        /// IDictionary&lt;string, string&gt; for custom.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<AudioSourceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Each key repeats the name given to its definition, so a lookup of "Notes" finds the
            // Notes definition. A repeated key would make this collection initializer throw
            // ArgumentException. Only DateCreated and DateLastModified are given
            // PropertyModifyRestrictionType.ReadOnly.
            var configurationPropertyDefinitions = new Dictionary<string, ConfigurationPropertyDefinition<AudioSourceConfiguration.Property>>()
            {
                { "DateCreated", new ConfigurationPropertyDefinition<AudioSourceConfiguration.Property>(AudioSourceConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<AudioSourceConfiguration.Property, DateTime>(AudioSourceConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<AudioSourceConfiguration.Property>(AudioSourceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<AudioSourceConfiguration.Property, DateTime>(AudioSourceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<AudioSourceConfiguration.Property>(AudioSourceConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<AudioSourceConfiguration.Property, string>(AudioSourceConfiguration.Property.StandardProperties_Notes, "Notes"); }) },
                { "custom", new ConfigurationPropertyDefinition<AudioSourceConfiguration.Property>(AudioSourceConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<AudioSourceConfiguration.Property, IDictionary<string, string>>(AudioSourceConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }) }
            };

            return configurationPropertyDefinitions;
        }

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AudioSourceConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">The AudioSourceConfigurationCacheData from which to copy.</param>
        public AudioSourceConfigurationCacheData(AudioSourceConfigurationCacheData copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Returns the wrapper object that is based on this cache data wrapper object.
        /// </summary>
        /// <returns>The wrapper object that is based on this cache data wrapper object.</returns>
        public override AudioSourceConfiguration GetWrapperObject()
        {
            // A new wrapper is constructed on each call and is given this instance.
            return new AudioSourceConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public override object Clone()
        {
            // Cloning goes through the copy constructor, so the copying itself is done by the base
            // CacheData constructor.
            return new AudioSourceConfigurationCacheData(this);
        }
    }
}
