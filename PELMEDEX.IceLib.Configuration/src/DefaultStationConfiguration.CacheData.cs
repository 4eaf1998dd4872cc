/*
 * Stores cached default station configuration data and defines its property table. The default
 * constructor passes the base a table from LazyInitializePropertyCollection, Clone goes through
 * the copy constructor, and GetWrapperObject presents the data as a DefaultStationConfiguration.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class DefaultStationConfigurationCacheData : CacheData<DefaultStationConfiguration, DefaultStationConfiguration.Property>
	{
		/// <summary>
		/// Creates a new dictionary on each call, keyed by the same strings used as definition
		/// names. Repeating a key would make Dictionary.Add throw ArgumentException while the
		/// initializer runs.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<DefaultStationConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<DefaultStationConfiguration.Property>>()
			{
				{"DateCreated", new ConfigurationPropertyDefinition<DefaultStationConfiguration.Property>(DefaultStationConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () =>
					{
						return new GeneralConfigurationProperty<DefaultStationConfiguration.Property, DateTime>(DefaultStationConfiguration.Property.StandardProperties_DateCreated, "DateCreated");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"DateLastModified", new ConfigurationPropertyDefinition<DefaultStationConfiguration.Property>(DefaultStationConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () =>
					{
						// Like DateCreated, this date entry is ReadOnly; the Notes and custom
						// entries that follow use None.
						return new GeneralConfigurationProperty<DefaultStationConfiguration.Property, DateTime>(DefaultStationConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified");
					}, PropertyModifyRestrictionType.ReadOnly)},
{"Notes", new ConfigurationPropertyDefinition<DefaultStationConfiguration.Property>(DefaultStationConfiguration.Property.StandardProperties_Notes, "Notes", () =>
					{
						return new GeneralConfigurationProperty<DefaultStationConfiguration.Property, string>(DefaultStationConfiguration.Property.StandardProperties_Notes, "Notes");
					}, PropertyModifyRestrictionType.None)},
{"custom", new ConfigurationPropertyDefinition<DefaultStationConfiguration.Property>(DefaultStationConfiguration.Property.StandardProperties_CustomAttributes, "custom", () =>
					{
						// The property object is made only when this factory lambda runs, and it
						// holds string-to-string custom attributes.
						return new GeneralConfigurationProperty<DefaultStationConfiguration.Property, IDictionary<string, string>>(DefaultStationConfiguration.Property.StandardProperties_CustomAttributes, "custom");
					}, PropertyModifyRestrictionType.None)},
			};
		}

		public DefaultStationConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Clone relies on this constructor, which gives the source instance to the base copy
		/// logic.
		/// </summary>
		public DefaultStationConfigurationCacheData(DefaultStationConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override DefaultStationConfiguration GetWrapperObject()
		{
			// Wraps this instance itself rather than a Clone.
			return new DefaultStationConfiguration(this);
		}

		public override object Clone()
		{
			return new DefaultStationConfigurationCacheData(this);
		}
	}
}
