/*
 * Describes the four standard properties of line configuration objects, and builds copies and
 * wrapper objects over them. The default constructor gives the base a freshly built definition
 * table, and the copy constructor gives it an existing instance. Clone and GetWrapperObject are
 * built on those two constructors.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class LineConfigurationCacheData : CacheData<LineConfiguration, LineConfiguration.Property>
	{
		/// <summary>
		/// Builds a new dictionary on each call, keyed by the same name each definition carries.
		/// Each definition holds a factory lambda that creates a typed GeneralConfigurationProperty
		/// only when invoked.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<LineConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// DateCreated and DateLastModified are DateTime values marked ReadOnly. Notes is a
			// string, and "custom" is a string-to-string dictionary, both with no restriction.
			return new Dictionary<string, ConfigurationPropertyDefinition<LineConfiguration.Property>>
			{
				{ "DateCreated", new ConfigurationPropertyDefinition<LineConfiguration.Property>(LineConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<LineConfiguration.Property, DateTime>(LineConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<LineConfiguration.Property>(LineConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<LineConfiguration.Property, DateTime>(LineConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<LineConfiguration.Property>(LineConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<LineConfiguration.Property, string>(LineConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<LineConfiguration.Property>(LineConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<LineConfiguration.Property, IDictionary<string, string>>(LineConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) },
			};
		}

		#region Constructors

		/// <summary>
		/// Gives every default-constructed instance its own table, not a shared one.
		/// </summary>
		public LineConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public LineConfigurationCacheData(LineConfigurationCacheData copy)
			: base(copy)
		{
		}

		#endregion

		#region CacheData overrides

		public override LineConfiguration GetWrapperObject()
		{
			// Builds a new LineConfiguration around this instance on each call.
			return new LineConfiguration(this);
		}

		public override object Clone()
		{
			// Clones through the copy constructor, so the base sets how deep the copy goes.
			return new LineConfigurationCacheData(this);
		}

		#endregion
	}
}
