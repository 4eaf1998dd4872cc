/*
 * Holds the cached data for one contact list source configuration and declares the properties it
 * carries. The default constructor seeds the base with the table from
 * LazyInitializePropertyCollection. The copy constructor backs Clone, and GetWrapperObject puts
 * the instance behind a ContactListSourceConfiguration.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class ContactListSourceConfigurationCacheData : CacheData<ContactListSourceConfiguration, ContactListSourceConfiguration.Property>
	{
		/// <summary>
		/// Builds a new table on every call, and keys each entry by the same string that its
		/// definition gets as a name. The collection initializer goes through Dictionary.Add, so a
		/// repeated key would throw ArgumentException as soon as the table is built.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ContactListSourceConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<ContactListSourceConfiguration.Property>>()
			{
				{"DateCreated", new ConfigurationPropertyDefinition<ContactListSourceConfiguration.Property>(ContactListSourceConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () =>
					{
						// The lambda only creates the property object when it runs, not while the
						// table is being filled. Both date entries are ReadOnly, while Notes and
						// custom carry restriction None.
						return new GeneralConfigurationProperty<ContactListSourceConfiguration.Property, DateTime>(ContactListSourceConfiguration.Property.StandardProperties_DateCreated, "DateCreated");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"DateLastModified", new ConfigurationPropertyDefinition<ContactListSourceConfiguration.Property>(ContactListSourceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () =>
					{
						return new GeneralConfigurationProperty<ContactListSourceConfiguration.Property, DateTime>(ContactListSourceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"Notes", new ConfigurationPropertyDefinition<ContactListSourceConfiguration.Property>(ContactListSourceConfiguration.Property.StandardProperties_Notes, "Notes", () =>
					{
						return new GeneralConfigurationProperty<ContactListSourceConfiguration.Property, string>(ContactListSourceConfiguration.Property.StandardProperties_Notes, "Notes");
					}, PropertyModifyRestrictionType.None)},
{"custom", new ConfigurationPropertyDefinition<ContactListSourceConfiguration.Property>(ContactListSourceConfiguration.Property.StandardProperties_CustomAttributes, "custom", () =>
					{
						// The lowercase custom key maps to StandardProperties_CustomAttributes and
						// holds string-to-string pairs.
						return new GeneralConfigurationProperty<ContactListSourceConfiguration.Property, IDictionary<string, string>>(ContactListSourceConfiguration.Property.StandardProperties_CustomAttributes, "custom");
					}, PropertyModifyRestrictionType.None)},
			};
		}

		public ContactListSourceConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public ContactListSourceConfigurationCacheData(ContactListSourceConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override ContactListSourceConfiguration GetWrapperObject()
		{
			// Passes this instance itself to the wrapper; copying is left to Clone.
			return new ContactListSourceConfiguration(this);
		}

		public override object Clone()
		{
			return new ContactListSourceConfigurationCacheData(this);
		}
	}
}
