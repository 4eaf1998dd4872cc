/*
 * Defines the property schema for site configuration data and makes wrappers and copies of it.
 * Four standard properties are listed, each with a factory and a modify restriction; the default
 * constructor hands a fresh dictionary to the CacheData base, Clone uses the copy constructor, and
 * GetWrapperObject wraps this instance in a SiteConfiguration.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Site Configuration Cache Data class.
	/// </summary>
	internal class SiteConfigurationCacheData : CacheData<SiteConfiguration, SiteConfiguration.Property>
	{
        /// <summary>
        /// A new dictionary per call, so no two instances receive the same one. Keys match each
        /// definition's name, and a repeated key would throw ArgumentException during
        /// initialization. Only the two date properties are ReadOnly.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SiteConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<SiteConfiguration.Property>>
            {
				{ "DateCreated", new ConfigurationPropertyDefinition<SiteConfiguration.Property>(SiteConfiguration.Property.StandardProperties_DateCreated,"DateCreated",      () => new GeneralConfigurationProperty<SiteConfiguration.Property, System.DateTime>(SiteConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<SiteConfiguration.Property>(SiteConfiguration.Property.StandardProperties_DateLastModified,"DateLastModified",      () => new GeneralConfigurationProperty<SiteConfiguration.Property, System.DateTime>(SiteConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<SiteConfiguration.Property>(SiteConfiguration.Property.StandardProperties_Notes,"Notes",      () => new GeneralConfigurationProperty<SiteConfiguration.Property, string>(SiteConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<SiteConfiguration.Property>(SiteConfiguration.Property.StandardProperties_CustomAttributes,"custom",      () => new GeneralConfigurationProperty<SiteConfiguration.Property, IDictionary<string, string>>(SiteConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
            };
        }

		public SiteConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public SiteConfigurationCacheData(SiteConfigurationCacheData copy)
			: base(copy)
		{

		}

		/// <summary>
		/// Returns a configuration wrapped version of the internal cache data object.
		/// </summary>
		/// <returns>Configuration object.</returns>
		public override SiteConfiguration GetWrapperObject()
		{
			// Wraps this instance itself rather than a clone; each call makes a new wrapper.
			return new SiteConfiguration(this);
		}

		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		/// <returns>Object copy.</returns>
		public override object Clone()
		{
			// Result is typed object and needs a cast back to SiteConfigurationCacheData.
			return new SiteConfigurationCacheData(this);
		}
	}
}
