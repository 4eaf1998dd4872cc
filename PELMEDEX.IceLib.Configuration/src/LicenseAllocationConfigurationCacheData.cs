/*
 * Describes the nine count properties of license allocation configuration objects, and builds
 * copies and wrapper objects over them. The default constructor gives the base a new definition
 * table, the copy constructor gives it an existing instance, and Clone and GetWrapperObject are
 * built on those. Unlike the conference room, layout and line tables, this table has no dates,
 * notes or custom attributes, and no read-only entry.
 */
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class LicenseAllocationConfigurationCacheData : CacheData<LicenseAllocationConfiguration, LicenseAllocationConfiguration.Property>
	{
		/// <summary>
		/// Returns a new dictionary on each call. Each of its nine entries maps a name to a
		/// definition with the same name and the matching enum value. Each definition holds a
		/// factory lambda that creates an int-typed GeneralConfigurationProperty when invoked, and
		/// has no modify restriction.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// The entries cover total and applied totals, applied user and station counts, and
			// allowed, configured and in-use counts, under the assignable and concurrent names.
			// All of them are read and written as 32-bit signed int values.
			return new Dictionary<string, ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>>
			{
				{ "TotalCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.TotalCount, "TotalCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.TotalCount, "TotalCount"), PropertyModifyRestrictionType.None) },
				{ "TotalAppliedCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.TotalAppliedCount, "TotalAppliedCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.TotalAppliedCount, "TotalAppliedCount"), PropertyModifyRestrictionType.None) },
				{ "AppliedUserCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.AppliedUserCount, "AppliedUserCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.AppliedUserCount, "AppliedUserCount"), PropertyModifyRestrictionType.None) },
				{ "AppliedStationCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.AppliedStationCount, "AppliedStationCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.AppliedStationCount, "AppliedStationCount"), PropertyModifyRestrictionType.None) },
				{ "AssignableAllowedCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.AssignableAllowedCount, "AssignableAllowedCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.AssignableAllowedCount, "AssignableAllowedCount"), PropertyModifyRestrictionType.None) },
				{ "AssignableConfiguredCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.AssignableConfiguredCount, "AssignableConfiguredCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.AssignableConfiguredCount, "AssignableConfiguredCount"), PropertyModifyRestrictionType.None) },
				{ "ConcurrentAllowedCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.ConcurrentAllowedCount, "ConcurrentAllowedCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.ConcurrentAllowedCount, "ConcurrentAllowedCount"), PropertyModifyRestrictionType.None) },
				{ "ConcurrentConfiguredCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.ConcurrentConfiguredCount, "ConcurrentConfiguredCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.ConcurrentConfiguredCount, "ConcurrentConfiguredCount"), PropertyModifyRestrictionType.None) },
				{ "ConcurrentInUseCount", new ConfigurationPropertyDefinition<LicenseAllocationConfiguration.Property>(LicenseAllocationConfiguration.Property.ConcurrentInUseCount, "ConcurrentInUseCount", () => new GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, int>(LicenseAllocationConfiguration.Property.ConcurrentInUseCount, "ConcurrentInUseCount"), PropertyModifyRestrictionType.None) },
			};
		}

		#region Constructors

		/// <summary>
		/// Each instance built here gets its own table, because the method allocates one per call.
		/// </summary>
		public LicenseAllocationConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Passes the source instance to the base, which decides what is copied.
		/// </summary>
		public LicenseAllocationConfigurationCacheData(LicenseAllocationConfigurationCacheData copy)
			: base(copy)
		{
		}

		#endregion

		#region CacheData overrides

		public override LicenseAllocationConfiguration GetWrapperObject()
		{
			// Creates a new wrapper over this instance on each call, so callers do not share one
			// wrapper object.
			return new LicenseAllocationConfiguration(this);
		}

		public override object Clone()
		{
			// Goes through the copy constructor, so the base copy constructor decides what the
			// clone shares with its source.
			return new LicenseAllocationConfigurationCacheData(this);
		}

		#endregion
	}
}
