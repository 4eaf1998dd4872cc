/*
 * Describes the properties of one OCS status message configuration cache entry and how the entry
 * is copied and wrapped. The default constructor passes the base class a fresh set of four
 * standard definitions, and the copy constructor relies on the base alone. Clone goes through that
 * copy constructor, and GetWrapperObject returns a new public configuration object built over this
 * instance.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.OCS
{
	internal class OfficeCommunicationServerStatusMessageConfigurationCacheData : CacheData<OfficeCommunicationServerStatusMessageConfiguration, OfficeCommunicationServerStatusMessageConfiguration.Property>
	{
		/// <summary>
		/// A new dictionary is built per call. The keys are DateCreated, DateLastModified, Notes
		/// and "custom", and the last is mapped to StandardProperties_CustomAttributes. The two
		/// dates are DateTime and ReadOnly, Notes is an unrestricted string, and custom holds an
		/// unrestricted IDictionary of string to string. Each definition keeps a lambda, so its
		/// GeneralConfigurationProperty is only created when that lambda runs.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<OfficeCommunicationServerStatusMessageConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<OfficeCommunicationServerStatusMessageConfiguration.Property>>()
			{
				{ "DateCreated", new ConfigurationPropertyDefinition<OfficeCommunicationServerStatusMessageConfiguration.Property>(OfficeCommunicationServerStatusMessageConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<OfficeCommunicationServerStatusMessageConfiguration.Property, DateTime>(OfficeCommunicationServerStatusMessageConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<OfficeCommunicationServerStatusMessageConfiguration.Property>(OfficeCommunicationServerStatusMessageConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<OfficeCommunicationServerStatusMessageConfiguration.Property, DateTime>(OfficeCommunicationServerStatusMessageConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<OfficeCommunicationServerStatusMessageConfiguration.Property>(OfficeCommunicationServerStatusMessageConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<OfficeCommunicationServerStatusMessageConfiguration.Property, string>(OfficeCommunicationServerStatusMessageConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<OfficeCommunicationServerStatusMessageConfiguration.Property>(OfficeCommunicationServerStatusMessageConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<OfficeCommunicationServerStatusMessageConfiguration.Property, IDictionary<string, string>>(OfficeCommunicationServerStatusMessageConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
			};
		}

		public OfficeCommunicationServerStatusMessageConfigurationCacheData() : 
				base(OfficeCommunicationServerStatusMessageConfigurationCacheData.LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Nothing is copied here beyond base(copy), because this type adds no state of its own.
		/// </summary>
		public OfficeCommunicationServerStatusMessageConfigurationCacheData(OfficeCommunicationServerStatusMessageConfigurationCacheData copy) : 
				base(copy)
		{
		}

		public override object Clone()
		{
			return new OfficeCommunicationServerStatusMessageConfigurationCacheData(this);
		}

		/// <summary>
		/// Each call creates a separate wrapper, so two calls return two distinct objects over the
		/// same cache data.
		/// </summary>
		public override OfficeCommunicationServerStatusMessageConfiguration GetWrapperObject()
		{
			return new OfficeCommunicationServerStatusMessageConfiguration(this);
		}
	}
}
