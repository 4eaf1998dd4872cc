/*
 * Describes the ten properties of layout configuration objects, and builds copies and wrapper
 * objects over them. The default constructor gives the base a new definition table from
 * LazyInitializePropertyCollection. The copy constructor gives the base an existing instance, and
 * Clone and GetWrapperObject rely on those constructors. Besides the dates, notes and custom
 * attributes also found on conference rooms and lines, layouts have an access control group, a
 * description, an image resource, a location, and a default position width and height.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class LayoutConfigurationCacheData : CacheData<LayoutConfiguration, LayoutConfiguration.Property>
	{
		/// <summary>
		/// Builds a fresh dictionary each time it is called, keyed by the same name string each
		/// definition carries. Each entry pairs a property enum value with a modify restriction and
		/// a factory lambda that creates a typed GeneralConfigurationProperty when invoked.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<LayoutConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// Access control group, image resource and location hold ConfigurationId values.
			// Default width and height hold int, the dates hold DateTime, and "custom" holds a
			// string-to-string dictionary. Only the two date entries are ReadOnly; every other
			// entry has no restriction.
			return new Dictionary<string, ConfigurationPropertyDefinition<LayoutConfiguration.Property>>
			{
				{ "acg_assignment", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.AccessControlGroupAssignment, "acg_assignment", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId>(LayoutConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"), PropertyModifyRestrictionType.None) },
				{ "Description", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.Description, "Description", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, string>(LayoutConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None) },
				{ "ImageResource", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.ImageResource, "ImageResource", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId>(LayoutConfiguration.Property.ImageResource, "ImageResource"), PropertyModifyRestrictionType.None) },
				{ "Location", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.Location, "Location", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId>(LayoutConfiguration.Property.Location, "Location"), PropertyModifyRestrictionType.None) },
				{ "PositionDefaultHeight", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.PositionDefaultHeight, "PositionDefaultHeight", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, int>(LayoutConfiguration.Property.PositionDefaultHeight, "PositionDefaultHeight"), PropertyModifyRestrictionType.None) },
				{ "PositionDefaultWidth", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.PositionDefaultWidth, "PositionDefaultWidth", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, int>(LayoutConfiguration.Property.PositionDefaultWidth, "PositionDefaultWidth"), PropertyModifyRestrictionType.None) },
				{ "DateCreated", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, DateTime>(LayoutConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, DateTime>(LayoutConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, string>(LayoutConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<LayoutConfiguration.Property>(LayoutConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<LayoutConfiguration.Property, IDictionary<string, string>>(LayoutConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) },
			};
		}

		#region Constructors

		/// <summary>
		/// Each default-constructed instance gets its own table, because the method allocates one
		/// per call.
		/// </summary>
		public LayoutConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Passes the source instance to the base, which sets what the copy shares with it.
		/// </summary>
		public LayoutConfigurationCacheData(LayoutConfigurationCacheData copy)
			: base(copy)
		{
		}

		#endregion

		#region CacheData overrides

		public override LayoutConfiguration GetWrapperObject()
		{
			// Builds a new LayoutConfiguration around this instance on every call, so two calls
			// give two wrapper objects over the same data.
			return new LayoutConfiguration(this);
		}

		public override object Clone()
		{
			// Copies by way of the copy constructor, so how deep the copy goes is set by the base.
			return new LayoutConfigurationCacheData(this);
		}

		#endregion
	}
}
