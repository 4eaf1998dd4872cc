/*
 * Keeps cached default user configuration data and defines its properties. The default constructor
 * hands the base a table from LazyInitializePropertyCollection, the copy constructor serves Clone,
 * and GetWrapperObject turns the data into a DefaultUserConfiguration.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class DefaultUserConfigurationCacheData : CacheData<DefaultUserConfiguration, DefaultUserConfiguration.Property>
	{
		/// <summary>
		/// Returns a new dictionary per call, keyed by each definition's name. A duplicate key
		/// would make Dictionary.Add throw ArgumentException as the initializer runs.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<DefaultUserConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<DefaultUserConfiguration.Property>>()
			{
				{"DateCreated", new ConfigurationPropertyDefinition<DefaultUserConfiguration.Property>(DefaultUserConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () =>
					{
						// The factory lambda creates its DateTime property only when invoked.
						// ReadOnly marks both date entries, while Notes and custom are None.
						return new GeneralConfigurationProperty<DefaultUserConfiguration.Property, DateTime>(DefaultUserConfiguration.Property.StandardProperties_DateCreated, "DateCreated");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"DateLastModified", new ConfigurationPropertyDefinition<DefaultUserConfiguration.Property>(DefaultUserConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () =>
					{
						return new GeneralConfigurationProperty<DefaultUserConfiguration.Property, DateTime>(DefaultUserConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"Notes", new ConfigurationPropertyDefinition<DefaultUserConfiguration.Property>(DefaultUserConfiguration.Property.StandardProperties_Notes, "Notes", () =>
					{
						return new GeneralConfigurationProperty<DefaultUserConfiguration.Property, string>(DefaultUserConfiguration.Property.StandardProperties_Notes, "Notes");
					}, PropertyModifyRestrictionType.None)},
{"custom", new ConfigurationPropertyDefinition<DefaultUserConfiguration.Property>(DefaultUserConfiguration.Property.StandardProperties_CustomAttributes, "custom", () =>
					{
						// Stores custom attributes as string-to-string pairs under the lowercase
						// custom key.
						return new GeneralConfigurationProperty<DefaultUserConfiguration.Property, IDictionary<string, string>>(DefaultUserConfiguration.Property.StandardProperties_CustomAttributes, "custom");
					}, PropertyModifyRestrictionType.None)},
			};
		}

		/// <summary>
		/// Each new instance gets a table built at that moment.
		/// </summary>
		public DefaultUserConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public DefaultUserConfigurationCacheData(DefaultUserConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override DefaultUserConfiguration GetWrapperObject()
		{
			return new DefaultUserConfiguration(this);
		}

		public override object Clone()
		{
			// Produces a new DefaultUserConfigurationCacheData through the copy constructor,
			// returned as object.
			return new DefaultUserConfigurationCacheData(this);
		}
	}
}
