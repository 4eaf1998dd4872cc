/*
 * Describes the cached state of a custom button configuration. Its default constructor gives the
 * base the property table from LazyInitializePropertyCollection, Clone copies through the copy
 * constructor, and GetWrapperObject wraps the data as a CustomButtonConfiguration.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class CustomButtonConfigurationCacheData : CacheData<CustomButtonConfiguration, CustomButtonConfiguration.Property>
	{
		/// <summary>
		/// Returns a new dictionary each time, so the table is never shared between calls. Each key
		/// matches the name passed to its definition. Adding the same key twice would make
		/// Dictionary.Add throw while the initializer runs.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<CustomButtonConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<CustomButtonConfiguration.Property>>()
			{
				{"DateCreated", new ConfigurationPropertyDefinition<CustomButtonConfiguration.Property>(CustomButtonConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () =>
					{
						// DateCreated and DateLastModified are marked ReadOnly, while Notes and
						// custom below use None and so stay editable.
						return new GeneralConfigurationProperty<CustomButtonConfiguration.Property, DateTime>(CustomButtonConfiguration.Property.StandardProperties_DateCreated, "DateCreated");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"DateLastModified", new ConfigurationPropertyDefinition<CustomButtonConfiguration.Property>(CustomButtonConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () =>
					{
						return new GeneralConfigurationProperty<CustomButtonConfiguration.Property, DateTime>(CustomButtonConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"Notes", new ConfigurationPropertyDefinition<CustomButtonConfiguration.Property>(CustomButtonConfiguration.Property.StandardProperties_Notes, "Notes", () =>
					{
						return new GeneralConfigurationProperty<CustomButtonConfiguration.Property, string>(CustomButtonConfiguration.Property.StandardProperties_Notes, "Notes");
					}, PropertyModifyRestrictionType.None)},
{"custom", new ConfigurationPropertyDefinition<CustomButtonConfiguration.Property>(CustomButtonConfiguration.Property.StandardProperties_CustomAttributes, "custom", () =>
					{
						// The factory runs only when invoked, producing a property that holds
						// string-to-string pairs under the custom name.
						return new GeneralConfigurationProperty<CustomButtonConfiguration.Property, IDictionary<string, string>>(CustomButtonConfiguration.Property.StandardProperties_CustomAttributes, "custom");
					}, PropertyModifyRestrictionType.None)},
			};
		}

		public CustomButtonConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public CustomButtonConfigurationCacheData(CustomButtonConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override CustomButtonConfiguration GetWrapperObject()
		{
			return new CustomButtonConfiguration(this);
		}

		public override object Clone()
		{
			// Returns a new CustomButtonConfigurationCacheData built by the copy constructor,
			// typed as object.
			return new CustomButtonConfigurationCacheData(this);
		}
	}
}
