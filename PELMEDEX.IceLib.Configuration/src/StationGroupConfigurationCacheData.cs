/*
 * Defines the property schema for cached station-group configuration and connects it to the
 * StationGroupConfiguration wrapper. A static builder produces a string-keyed table of
 * definitions, which the parameterless constructor passes to the CacheData base. Each definition
 * holds a delegate that builds the typed property holder only when invoked. Clone goes through the
 * copy constructor, and GetWrapperObject wraps an instance in a new StationGroupConfiguration.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Adds no fields to CacheData; it supplies only the station-group definition table, the copy
	/// path and the wrapper factory.
	/// </summary>
	internal class StationGroupConfigurationCacheData : CacheData<StationGroupConfiguration, StationGroupConfiguration.Property>
	{
#pragma warning disable 1591
		/// <summary>
		/// Returns a new five-entry dictionary on each call. Each key equals the name given to both
		/// the definition and its property: "acg_assignment" maps to AccessControlGroupAssignment
		/// and "custom" to StandardProperties_CustomAttributes. All five entries use
		/// GeneralConfigurationProperty. Only DateCreated and DateLastModified are ReadOnly.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<StationGroupConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// Keys are case-sensitive, and because the initializer calls Add, a repeated key
			// throws ArgumentException when this runs.
			return new Dictionary<string, ConfigurationPropertyDefinition<StationGroupConfiguration.Property>>
			       	{
			       		{
			       			"acg_assignment",
			       			new ConfigurationPropertyDefinition<StationGroupConfiguration.Property>(
			       				StationGroupConfiguration.Property.AccessControlGroupAssignment,
			       				"acg_assignment",
			       				() =>
			       				new GeneralConfigurationProperty<StationGroupConfiguration.Property, ConfigurationId>(
			       					StationGroupConfiguration.Property.AccessControlGroupAssignment,
			       					"acg_assignment"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"DateCreated",
			       			new ConfigurationPropertyDefinition<StationGroupConfiguration.Property>(
			       				StationGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated",
			       				() =>
			       				new GeneralConfigurationProperty<StationGroupConfiguration.Property, DateTime>(
			       					StationGroupConfiguration.Property.StandardProperties_DateCreated,
			       					"DateCreated"),
			       				PropertyModifyRestrictionType.ReadOnly)
			       		},
			       		{
			       			"DateLastModified",
			       			new ConfigurationPropertyDefinition<StationGroupConfiguration.Property>(
			       				StationGroupConfiguration.Property.StandardProperties_DateLastModified,
			       				"DateLastModified",
			       				() =>
			       				new GeneralConfigurationProperty<StationGroupConfiguration.Property, DateTime>(
			       					StationGroupConfiguration.Property.StandardProperties_DateLastModified,
			       					"DateLastModified"),
			       				PropertyModifyRestrictionType.ReadOnly)
			       		},
			       		{
			       			"Notes",
			       			new ConfigurationPropertyDefinition<StationGroupConfiguration.Property>(
			       				StationGroupConfiguration.Property.StandardProperties_Notes,
			       				"Notes",
			       				() =>
			       				new GeneralConfigurationProperty<StationGroupConfiguration.Property, string>(
			       					StationGroupConfiguration.Property.StandardProperties_Notes,
			       					"Notes"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"custom",
			       			new ConfigurationPropertyDefinition<StationGroupConfiguration.Property>(
			       				StationGroupConfiguration.Property.StandardProperties_CustomAttributes,
			       				"custom",
			       				() =>
			       				new GeneralConfigurationProperty<StationGroupConfiguration.Property, IDictionary<string, string>>(
			       					StationGroupConfiguration.Property.StandardProperties_CustomAttributes,
			       					"custom"),
			       				PropertyModifyRestrictionType.None)
			       		}
			       	};
		}
#pragma warning restore 1591

		/// <summary>
		/// The table is built during constructor chaining, before the base constructor receives it.
		/// </summary>
		public StationGroupConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Delegates entirely to the base copy constructor; no definition table is built on this
		/// path.
		/// </summary>
		public StationGroupConfigurationCacheData(StationGroupConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override StationGroupConfiguration GetWrapperObject()
		{
			// A new wrapper is created per call, and it receives this instance itself rather than
			// a copy.
			return new StationGroupConfiguration(this);
		}

		public override object Clone()
		{
			// Keeps the concrete type, so the result's GetWrapperObject still yields
			// StationGroupConfiguration; callers cast the object result back.
			return new StationGroupConfigurationCacheData(this);
		}
	}
}
