/*
 * Defines the property schema for cached station-template configuration and links it to the
 * StationTemplateConfiguration wrapper. A static builder returns a string-keyed table of
 * definitions, and the parameterless constructor passes it to the CacheData base. Each definition
 * stores a delegate that creates the typed property holder when invoked, not while the table is
 * built. The copy constructor backs Clone, and GetWrapperObject exposes an instance through a new
 * StationTemplateConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Adds no fields to CacheData; this subclass contributes only the template definition table,
	/// the copy path and the wrapper factory.
	/// </summary>
	internal class StationTemplateConfigurationCacheData : CacheData<StationTemplateConfiguration, StationTemplateConfiguration.Property>
	{
#pragma warning disable 1591
		/// <summary>
		/// Builds a new dictionary on every call, so no two calls share a dictionary or definition
		/// objects. Each key equals the name given to both the definition and the property its
		/// delegate creates, and each entry repeats one Property member in both places. Every entry
		/// uses GeneralConfigurationProperty. Only DateCreated and DateLastModified carry ReadOnly;
		/// the rest carry None.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<StationTemplateConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// Six entries: the five also used for station groups, plus ClassificationList.
			// ClassificationList maps to PhoneNumberClassifications and holds a
			// Collection<ConfigurationId>. The initializer calls Add, so a duplicate key throws
			// ArgumentException, and key matching is case-sensitive.
			var retValue = new Dictionary<string, ConfigurationPropertyDefinition<StationTemplateConfiguration.Property>>
			               	{
			               		{
			               			"acg_assignment",
			               			new ConfigurationPropertyDefinition<StationTemplateConfiguration.Property>(
			               				StationTemplateConfiguration.Property.AccessControlGroupAssignment,
			               				"acg_assignment",
			               				() =>
			               				new GeneralConfigurationProperty<StationTemplateConfiguration.Property, ConfigurationId>(
			               					StationTemplateConfiguration.Property.AccessControlGroupAssignment,
			               					"acg_assignment"),
			               				PropertyModifyRestrictionType.None)
			               		},
			               		{
			               			"ClassificationList",
			               			new ConfigurationPropertyDefinition<StationTemplateConfiguration.Property>(
			               				StationTemplateConfiguration.Property.PhoneNumberClassifications, "ClassificationList",
			               				() =>
			               				new GeneralConfigurationProperty<StationTemplateConfiguration.Property, Collection<ConfigurationId>>(
			               					StationTemplateConfiguration.Property.PhoneNumberClassifications,
			               					"ClassificationList"),
			               				PropertyModifyRestrictionType.None)
			               		},
			               		{
			               			"DateCreated",
			               			new ConfigurationPropertyDefinition<StationTemplateConfiguration.Property>(
			               				StationTemplateConfiguration.Property.StandardProperties_DateCreated, "DateCreated",
			               				() =>
			               				new GeneralConfigurationProperty<StationTemplateConfiguration.Property, DateTime>(
			               					StationTemplateConfiguration.Property.StandardProperties_DateCreated,
			               					"DateCreated"),
			               				PropertyModifyRestrictionType.ReadOnly)
			               		},
			               		{
			               			"DateLastModified",
			               			new ConfigurationPropertyDefinition<StationTemplateConfiguration.Property>(
			               				StationTemplateConfiguration.Property.StandardProperties_DateLastModified,
			               				"DateLastModified",
			               				() =>
			               				new GeneralConfigurationProperty<StationTemplateConfiguration.Property, DateTime>(
			               					StationTemplateConfiguration.Property.StandardProperties_DateLastModified,
			               					"DateLastModified"),
			               				PropertyModifyRestrictionType.ReadOnly)
			               		},
			               		{
			               			"Notes",
			               			new ConfigurationPropertyDefinition<StationTemplateConfiguration.Property>(
			               				StationTemplateConfiguration.Property.StandardProperties_Notes,
			               				"Notes",
			               				() =>
			               				new GeneralConfigurationProperty<StationTemplateConfiguration.Property, string>(
			               					StationTemplateConfiguration.Property.StandardProperties_Notes,
			               					"Notes"),
			               				PropertyModifyRestrictionType.None)
			               		},
			               		{
			               			"custom",
			               			new ConfigurationPropertyDefinition<StationTemplateConfiguration.Property>(
			               				StationTemplateConfiguration.Property.StandardProperties_CustomAttributes,
			               				"custom",
			               				() =>
			               				new GeneralConfigurationProperty<StationTemplateConfiguration.Property, IDictionary<string, string>>(
			               					StationTemplateConfiguration.Property.StandardProperties_CustomAttributes,
			               					"custom"),
			               				PropertyModifyRestrictionType.None)
			               		}
			               	};
			// The caller receives the dictionary itself; this method keeps no reference to it
			// after returning.
			return retValue;
		}
#pragma warning restore 1591

		/// <summary>
		/// The table is built during constructor chaining, so it exists before the base constructor
		/// runs.
		/// </summary>
		public StationTemplateConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Delegates entirely to the base copy constructor; the definition table is not rebuilt on
		/// this path.
		/// </summary>
		public StationTemplateConfigurationCacheData(StationTemplateConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override StationTemplateConfiguration GetWrapperObject()
		{
			// A new wrapper per call, given this instance itself rather than a copy.
			return new StationTemplateConfiguration(this);
		}

		public override object Clone()
		{
			// Keeps the concrete type, so the copy still produces StationTemplateConfiguration
			// wrappers; callers cast the object result back.
			return new StationTemplateConfigurationCacheData(this);
		}
	}
}
