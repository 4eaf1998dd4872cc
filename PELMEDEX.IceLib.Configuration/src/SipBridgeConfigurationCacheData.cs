/*
 * Defines the property schema for SIP bridge configuration data and creates wrappers and copies of
 * it. The builder holds just the four standard properties, each with a factory for its typed
 * holder and a modify restriction, and every default construction passes a fresh dictionary to the
 * CacheData base. Clone runs through the copy constructor, and GetWrapperObject wraps this
 * instance in a SipBridgeConfiguration.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Sip Bridge Configuration Cache Data class.
	/// </summary>
	internal class SipBridgeConfigurationCacheData : CacheData<SipBridgeConfiguration, SipBridgeConfiguration.Property>
	{
        /// <summary>
        /// Each call returns a new dictionary keyed by the same names given to the definitions;
        /// DateCreated and DateLastModified are ReadOnly, Notes and custom are None, and a
        /// duplicate key would throw ArgumentException from the initializer.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SipBridgeConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<SipBridgeConfiguration.Property>>
            {
				{ "DateCreated", new ConfigurationPropertyDefinition<SipBridgeConfiguration.Property>(SipBridgeConfiguration.Property.StandardProperties_DateCreated,"DateCreated",      () => new GeneralConfigurationProperty<SipBridgeConfiguration.Property, System.DateTime>(SipBridgeConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<SipBridgeConfiguration.Property>(SipBridgeConfiguration.Property.StandardProperties_DateLastModified,"DateLastModified",      () => new GeneralConfigurationProperty<SipBridgeConfiguration.Property, System.DateTime>(SipBridgeConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<SipBridgeConfiguration.Property>(SipBridgeConfiguration.Property.StandardProperties_Notes,"Notes",      () => new GeneralConfigurationProperty<SipBridgeConfiguration.Property, string>(SipBridgeConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<SipBridgeConfiguration.Property>(SipBridgeConfiguration.Property.StandardProperties_CustomAttributes,"custom",      () => new GeneralConfigurationProperty<SipBridgeConfiguration.Property, IDictionary<string, string>>(SipBridgeConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
            };
        }

		public SipBridgeConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public SipBridgeConfigurationCacheData(SipBridgeConfigurationCacheData copy)
			: base(copy)
		{

		}

		/// <summary>
		/// Returns a configuration wrapped version of the internal cache data object.
		/// </summary>
		/// <returns>Configuration object.</returns>
		public override SipBridgeConfiguration GetWrapperObject()
		{
			// Passes this instance, not a clone; a new wrapper is made on every call.
			return new SipBridgeConfiguration(this);
		}

		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		/// <returns>Object copy.</returns>
		public override object Clone()
		{
			// Copies through the copy constructor and returns object, so callers cast back.
			return new SipBridgeConfigurationCacheData(this);
		}
	}
}
