/*
 * Defines the property schema for single sign-on identity provider configuration data and creates
 * wrappers and copies of it. The builder lists only the four standard properties, creation and
 * last-modified dates, notes and custom attributes, each with a factory for its typed holder and a
 * modify restriction; the default constructor passes a fresh dictionary to the CacheData base.
 * Clone goes through the copy constructor, and GetWrapperObject wraps this instance for callers.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Single Sign On Identity Provider Configuration Cache Data class.
	/// </summary>
	internal class SingleSignOnIdentityProviderConfigurationCacheData : CacheData<SingleSignOnIdentityProviderConfiguration, SingleSignOnIdentityProviderConfiguration.Property>
	{
        /// <summary>
        /// Returns a new dictionary per call. Each key equals the name given to its definition and
        /// property; note that custom is lowercase and maps to StandardProperties_CustomAttributes.
        /// A repeated key would make the collection initializer throw ArgumentException.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SingleSignOnIdentityProviderConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The two DateTime properties are ReadOnly while Notes and custom are None; the
            // factories run only when invoked later.
            return new Dictionary<string, ConfigurationPropertyDefinition<SingleSignOnIdentityProviderConfiguration.Property>>
            {
				{ "DateCreated", new ConfigurationPropertyDefinition<SingleSignOnIdentityProviderConfiguration.Property>(SingleSignOnIdentityProviderConfiguration.Property.StandardProperties_DateCreated,"DateCreated",      () => new GeneralConfigurationProperty<SingleSignOnIdentityProviderConfiguration.Property, System.DateTime>(SingleSignOnIdentityProviderConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<SingleSignOnIdentityProviderConfiguration.Property>(SingleSignOnIdentityProviderConfiguration.Property.StandardProperties_DateLastModified,"DateLastModified",      () => new GeneralConfigurationProperty<SingleSignOnIdentityProviderConfiguration.Property, System.DateTime>(SingleSignOnIdentityProviderConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<SingleSignOnIdentityProviderConfiguration.Property>(SingleSignOnIdentityProviderConfiguration.Property.StandardProperties_Notes,"Notes",      () => new GeneralConfigurationProperty<SingleSignOnIdentityProviderConfiguration.Property, string>(SingleSignOnIdentityProviderConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<SingleSignOnIdentityProviderConfiguration.Property>(SingleSignOnIdentityProviderConfiguration.Property.StandardProperties_CustomAttributes,"custom",      () => new GeneralConfigurationProperty<SingleSignOnIdentityProviderConfiguration.Property, IDictionary<string, string>>(SingleSignOnIdentityProviderConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
            };
        }

		public SingleSignOnIdentityProviderConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public SingleSignOnIdentityProviderConfigurationCacheData(SingleSignOnIdentityProviderConfigurationCacheData copy)
			: base(copy)
		{

		}

		/// <summary>
		/// Returns a configuration wrapped version of the internal cache data object.
		/// </summary>
		/// <returns>Configuration object.</returns>
		public override SingleSignOnIdentityProviderConfiguration GetWrapperObject()
		{
			// Wraps this instance itself, not a clone; each call makes a new wrapper.
			return new SingleSignOnIdentityProviderConfiguration(this);
		}

		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		/// <returns>Object copy.</returns>
		public override object Clone()
		{
			// Goes through the copy constructor; the result is typed object and must be cast back.
			return new SingleSignOnIdentityProviderConfigurationCacheData(this);
		}
	}
}
