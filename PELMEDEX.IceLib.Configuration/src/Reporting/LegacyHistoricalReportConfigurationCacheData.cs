/*
 * Holds per-object data for legacy historical report configurations. Every instance is seeded with
 * four property definitions that go to the base class at construction. Wrappers are built around
 * an existing instance, and clones are made through the copy constructor. Unlike the sibling
 * cache-data types, it starts with a populated definition dictionary rather than an empty one.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class LegacyHistoricalReportConfigurationCacheData : CacheData<LegacyHistoricalReportConfiguration, LegacyHistoricalReportConfiguration.Property>
	{
		/// <summary>
		/// Builds a new dictionary on each call, so instances never share definitions. Each key
		/// matches the name string passed to its definition, and "custom" is the name tied to the
		/// CustomAttributes property. If a key and its name ever disagree, lookups by key and by
		/// name would refer to different strings.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<LegacyHistoricalReportConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// The two date entries are typed DateTime and marked ReadOnly. Notes, typed string,
			// and custom, typed as a string-to-string dictionary, are marked None. The definitions
			// themselves are built here, but their property objects are not.
			var propertyCollection = new Dictionary<string, ConfigurationPropertyDefinition<LegacyHistoricalReportConfiguration.Property>>()
			{
				{ "DateCreated", new ConfigurationPropertyDefinition<LegacyHistoricalReportConfiguration.Property>(LegacyHistoricalReportConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => {
					// The factory is a lambda, so this property object is created when the lambda
					// runs, not when the dictionary is filled.
					return new GeneralConfigurationProperty<LegacyHistoricalReportConfiguration.Property, DateTime>(LegacyHistoricalReportConfiguration.Property.StandardProperties_DateCreated, "DateCreated");
				}, PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<LegacyHistoricalReportConfiguration.Property>(LegacyHistoricalReportConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => {
					return new GeneralConfigurationProperty<LegacyHistoricalReportConfiguration.Property, DateTime>(LegacyHistoricalReportConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified");
				}, PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<LegacyHistoricalReportConfiguration.Property>(LegacyHistoricalReportConfiguration.Property.StandardProperties_Notes, "Notes", () => {
					return new GeneralConfigurationProperty<LegacyHistoricalReportConfiguration.Property, string>(LegacyHistoricalReportConfiguration.Property.StandardProperties_Notes, "Notes");
				}, PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<LegacyHistoricalReportConfiguration.Property>(LegacyHistoricalReportConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => {
					// The value type of custom is IDictionary<string, string>, so it holds
					// free-form string pairs rather than one scalar.
					return new GeneralConfigurationProperty<LegacyHistoricalReportConfiguration.Property, IDictionary<string, string>>(LegacyHistoricalReportConfiguration.Property.StandardProperties_CustomAttributes, "custom");
				}, PropertyModifyRestrictionType.None) }
			};
			return propertyCollection;
		}

		#region Public Methods

		/// <summary>
		/// Each new instance receives its own freshly built set of the four definitions.
		/// </summary>
		public LegacyHistoricalReportConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public LegacyHistoricalReportConfigurationCacheData(LegacyHistoricalReportConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override LegacyHistoricalReportConfiguration GetWrapperObject()
		{
			// A new wrapper is constructed around this instance on each call.
			return new LegacyHistoricalReportConfiguration(this);
		}

		public override object Clone()
		{
			// Cloning goes through the copy constructor, so the result keeps this runtime type.
			return new LegacyHistoricalReportConfigurationCacheData(this);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
