/*
 * Defines the property schema, copying and wrapping for one OCS Active Directory configuration
 * cache entry. The default constructor gives the base class a new dictionary of four standard
 * property definitions. The copy constructor defers entirely to the base, and Clone uses it to
 * return a new instance of the same type. GetWrapperObject builds the public configuration object
 * over this instance each time it is called.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.OCS
{
	internal class OfficeCommunicationServerActiveDirectoryConfigurationCacheData : CacheData<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property>
	{
		/// <summary>
		/// Builds a new dictionary on each call. Each key matches the name given to its definition,
		/// but the custom-attributes member is keyed and named "custom" rather than by its enum
		/// member name. DateCreated and DateLastModified are DateTime values marked ReadOnly. Notes
		/// is a string and custom is a string-to-string dictionary, and both are unrestricted. Each
		/// lambda creates its GeneralConfigurationProperty only when invoked.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<OfficeCommunicationServerActiveDirectoryConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<OfficeCommunicationServerActiveDirectoryConfiguration.Property>>()
			{
				{ "DateCreated", new ConfigurationPropertyDefinition<OfficeCommunicationServerActiveDirectoryConfiguration.Property>(OfficeCommunicationServerActiveDirectoryConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<OfficeCommunicationServerActiveDirectoryConfiguration.Property, DateTime>(OfficeCommunicationServerActiveDirectoryConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<OfficeCommunicationServerActiveDirectoryConfiguration.Property>(OfficeCommunicationServerActiveDirectoryConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<OfficeCommunicationServerActiveDirectoryConfiguration.Property, DateTime>(OfficeCommunicationServerActiveDirectoryConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<OfficeCommunicationServerActiveDirectoryConfiguration.Property>(OfficeCommunicationServerActiveDirectoryConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<OfficeCommunicationServerActiveDirectoryConfiguration.Property, string>(OfficeCommunicationServerActiveDirectoryConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<OfficeCommunicationServerActiveDirectoryConfiguration.Property>(OfficeCommunicationServerActiveDirectoryConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<OfficeCommunicationServerActiveDirectoryConfiguration.Property, IDictionary<string, string>>(OfficeCommunicationServerActiveDirectoryConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
			};
		}

		public OfficeCommunicationServerActiveDirectoryConfigurationCacheData() : 
				base(OfficeCommunicationServerActiveDirectoryConfigurationCacheData.LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// The class declares no fields or properties of its own, so copying the base state copies
		/// everything this type holds.
		/// </summary>
		public OfficeCommunicationServerActiveDirectoryConfigurationCacheData(OfficeCommunicationServerActiveDirectoryConfigurationCacheData copy) : 
				base(copy)
		{
		}

		public override object Clone()
		{
			return new OfficeCommunicationServerActiveDirectoryConfigurationCacheData(this);
		}

		public override OfficeCommunicationServerActiveDirectoryConfiguration GetWrapperObject()
		{
			return new OfficeCommunicationServerActiveDirectoryConfiguration(this);
		}
	}
}
