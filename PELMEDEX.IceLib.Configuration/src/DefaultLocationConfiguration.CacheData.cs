/*
 * Holds cached default location configuration data and lists its four properties: two read-only
 * dates, Notes and custom attributes. The default constructor fills the base from
 * LazyInitializePropertyCollection, the copy constructor serves Clone, and GetWrapperObject
 * returns the data wrapped in a DefaultLocationConfiguration.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class DefaultLocationConfigurationCacheData : CacheData<DefaultLocationConfiguration, DefaultLocationConfiguration.Property>
	{
		/// <summary>
		/// Each call builds a new dictionary whose keys equal the names given to the definitions.
		/// The collection initializer uses Dictionary.Add, so a duplicated key would raise
		/// ArgumentException at construction.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<DefaultLocationConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<DefaultLocationConfiguration.Property>>()
			{
				{"DateCreated", new ConfigurationPropertyDefinition<DefaultLocationConfiguration.Property>(DefaultLocationConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () =>
					{
						// The lambda defers creating the DateTime property until it is invoked; it
						// is not built when the table is made.
						return new GeneralConfigurationProperty<DefaultLocationConfiguration.Property, DateTime>(DefaultLocationConfiguration.Property.StandardProperties_DateCreated, "DateCreated");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"DateLastModified", new ConfigurationPropertyDefinition<DefaultLocationConfiguration.Property>(DefaultLocationConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () =>
					{
						return new GeneralConfigurationProperty<DefaultLocationConfiguration.Property, DateTime>(DefaultLocationConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"Notes", new ConfigurationPropertyDefinition<DefaultLocationConfiguration.Property>(DefaultLocationConfiguration.Property.StandardProperties_Notes, "Notes", () =>
					{
						return new GeneralConfigurationProperty<DefaultLocationConfiguration.Property, string>(DefaultLocationConfiguration.Property.StandardProperties_Notes, "Notes");
					}, PropertyModifyRestrictionType.None)},
{"custom", new ConfigurationPropertyDefinition<DefaultLocationConfiguration.Property>(DefaultLocationConfiguration.Property.StandardProperties_CustomAttributes, "custom", () =>
					{
						// Maps the lowercase custom key to StandardProperties_CustomAttributes,
						// with IDictionary<string, string> as the value type and restriction None.
						return new GeneralConfigurationProperty<DefaultLocationConfiguration.Property, IDictionary<string, string>>(DefaultLocationConfiguration.Property.StandardProperties_CustomAttributes, "custom");
					}, PropertyModifyRestrictionType.None)},
			};
		}

		/// <summary>
		/// Seeds each instance with a table built on the spot by LazyInitializePropertyCollection.
		/// </summary>
		public DefaultLocationConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public DefaultLocationConfigurationCacheData(DefaultLocationConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override DefaultLocationConfiguration GetWrapperObject()
		{
			// Hands over this instance, not a copy made with Clone.
			return new DefaultLocationConfiguration(this);
		}

		public override object Clone()
		{
			return new DefaultLocationConfigurationCacheData(this);
		}
	}
}
