/*
 * Defines the property schema for a station's cached configuration and ties it to the public
 * StationConfiguration wrapper. A static builder returns a string-keyed table of property
 * definitions. The parameterless constructor hands that table to the CacheData base, so each new
 * instance starts from a freshly built set of definitions. Each definition stores a factory
 * delegate that constructs the typed property holder, so no holder is created while the table is
 * being built. The copy constructor and Clone make further instances from an existing one, and
 * GetWrapperObject exposes an instance through a new StationConfiguration object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ConfigurationDataTypes = PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Holds a station's property values through the CacheData base, which is closed over
	/// StationConfiguration and its Property enum. This subclass adds no fields. It contributes
	/// only the definition table, the copy path and the wrapper factory.
	/// </summary>
	internal class StationConfigurationCacheData : CacheData<StationConfiguration, StationConfiguration.Property>
	{
#pragma warning disable 1591
		/// <summary>
		/// Builds a new dictionary of 23 definitions on every call, so two calls never return the
		/// same dictionary or the same definition objects. Each key is the same string passed as
		/// the definition's name and as the property's name. Each entry names one Property member
		/// twice: once in the definition and once inside the factory. Several names differ from the
		/// enum member they map to. For example, "ClassificationList" maps to
		/// PhoneNumberClassifications, "BasicStation" to License_HasBasicStationLicense,
		/// "IPALicense" to License_InteractionProcessAutomationType and "custom" to
		/// StandardProperties_CustomAttributes. A lookup in this table must therefore use the name
		/// string, not the enum member's name.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<StationConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// The collection initializer calls Add for each entry, so a second entry with an
			// existing key throws ArgumentException when the method runs. Keys are matched with
			// the default case-sensitive ordinal comparer, so "IsActive" and "isactive" are
			// different keys. ContactLine is the only property built as an
			// InheritableConfigurationProperty. Every other entry is a
			// GeneralConfigurationProperty whose second type argument sets the value type, for
			// example bool for IsActive, SipAddress for ConnectionAddress, Collection<MediaType>
			// for LicenseMediaTypes and IDictionary<string, string> for custom. DateCreated and
			// DateLastModified carry PropertyModifyRestrictionType.ReadOnly; all other entries
			// carry None.
			return new Dictionary<string, ConfigurationPropertyDefinition<StationConfiguration.Property>>
			       	{
			       		{
			       			"acg_assignment",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.AccessControlGroupAssignment,
			       				"acg_assignment",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, ConfigurationId>(
			       					StationConfiguration.Property.AccessControlGroupAssignment,
			       					"acg_assignment"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"IsActive",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.IsActive,
			       				"IsActive",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, bool>(
			       					StationConfiguration.Property.IsActive,
			       					"IsActive"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"IsShareable",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.IsShareable,
			       				"IsShareable",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, bool>(
			       					StationConfiguration.Property.IsShareable,
			       					"IsShareable"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"StationType",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.StationType,
			       				"StationType",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, ConfigurationDataTypes.StationType>(
			       					StationConfiguration.Property.StationType,
			       					"StationType"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"ContactLine",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.ContactLine,
			       				"ContactLine",
			       				() =>
			       				new InheritableConfigurationProperty<StationConfiguration.Property, ConfigurationId>(
			       					StationConfiguration.Property.ContactLine,
			       					"ContactLine"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"ConnectionAddress",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.ConnectionAddress,
			       				"ConnectionAddress",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, ConfigurationDataTypes.SipAddress>(
			       					StationConfiguration.Property.ConnectionAddress,
			       					"ConnectionAddress"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"Extension",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.Extension,
			       				"Extension",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, string>(
			       					StationConfiguration.Property.Extension,
			       					"Extension"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"IdentificationAddress",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.IdentificationAddress,
			       				"IdentificationAddress",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, ConfigurationDataTypes.SipAddress>(
			       					StationConfiguration.Property.IdentificationAddress,
			       					"IdentificationAddress"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"ClassificationList",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.PhoneNumberClassifications,
			       				"ClassificationList",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, Collection<ConfigurationId>>(
			       					StationConfiguration.Property.PhoneNumberClassifications,
			       					"ClassificationList"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"ShouldAlwaysRing",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.ShouldAlwaysRing,
			       				"ShouldAlwaysRing",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, bool>(
			       					StationConfiguration.Property.ShouldAlwaysRing,
			       					"ShouldAlwaysRing"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"AdditionalLicenses",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_AdditionalLicenses,
			       				"AdditionalLicenses",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, Collection<ConfigurationId>>(
			       					StationConfiguration.Property.License_AdditionalLicenses,
			       					"AdditionalLicenses"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"BasicStation",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_HasBasicStationLicense,
			       				"BasicStation",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, bool>(
			       					StationConfiguration.Property.License_HasBasicStationLicense,
			       					"BasicStation"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"LicenseClientAccess",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_HasClientAccess,
			       				"LicenseClientAccess",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, bool>(
			       					StationConfiguration.Property.License_HasClientAccess,
			       					"LicenseClientAccess"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"RecorderAccess",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_HasRecorderAccess,
			       				"RecorderAccess",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, bool>(
			       					StationConfiguration.Property.License_HasRecorderAccess,
			       					"RecorderAccess"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"IPALicense",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_InteractionProcessAutomationType,
			       				"IPALicense",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, ConfigurationDataTypes.InteractionProcessAutomationLicenseType>(
			       					StationConfiguration.Property.License_InteractionProcessAutomationType,
			       					"IPALicense"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"LicenseActive",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_LicenseActive,
			       				"LicenseActive",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, bool>(
			       					StationConfiguration.Property.License_LicenseActive,
			       					"LicenseActive"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"MachineName",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_MachineName,
			       				"MachineName",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, string>(
			       					StationConfiguration.Property.License_MachineName,
			       					"MachineName"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"LicenseMediaLevel",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_MediaLevel,
			       				"LicenseMediaLevel",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, ConfigurationDataTypes.MediaLevel>(
			       					StationConfiguration.Property.License_MediaLevel,
			       					"LicenseMediaLevel"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"LicenseMediaTypes",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.License_MediaTypes,
			       				"LicenseMediaTypes",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, Collection<ConfigurationDataTypes.MediaType>>(
			       					StationConfiguration.Property.License_MediaTypes,
			       					"LicenseMediaTypes"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"DateCreated",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.StandardProperties_DateCreated,
			       				"DateCreated",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, DateTime>(
			       					StationConfiguration.Property.StandardProperties_DateCreated,
			       					"DateCreated"),
			       				PropertyModifyRestrictionType.ReadOnly)
			       		},
			       		{
			       			"DateLastModified",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.StandardProperties_DateLastModified,
			       				"DateLastModified",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, DateTime>(
			       					StationConfiguration.Property.StandardProperties_DateLastModified,
			       					"DateLastModified"),
			       				PropertyModifyRestrictionType.ReadOnly)
			       		},
			       		{
			       			"Notes",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.StandardProperties_Notes,
			       				"Notes",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, string>(
			       					StationConfiguration.Property.StandardProperties_Notes,
			       					"Notes"),
			       				PropertyModifyRestrictionType.None)
			       		},
			       		{
			       			"custom",
			       			new ConfigurationPropertyDefinition<StationConfiguration.Property>(
			       				StationConfiguration.Property.StandardProperties_CustomAttributes,
			       				"custom",
			       				() =>
			       				new GeneralConfigurationProperty<StationConfiguration.Property, IDictionary<string, string>>(
			       					StationConfiguration.Property.StandardProperties_CustomAttributes,
			       					"custom"),
			       				PropertyModifyRestrictionType.None)
			       		}
			       	};
		}
#pragma warning restore 1591

		/// <summary>
		/// LazyInitializePropertyCollection runs as part of constructor chaining, before the base
		/// constructor is entered, so the base class always receives a fully populated table rather
		/// than filling one itself.
		/// </summary>
		public StationConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Hands the existing record to the base copy constructor and does not rebuild the
		/// definition table here. Whatever the new instance holds is therefore decided by how the
		/// base class treats its copy argument.
		/// </summary>
		public StationConfigurationCacheData(StationConfigurationCacheData copy)
			: base(copy)
		{
		}

		/// <summary>
		/// Each call returns a new StationConfiguration, so two calls give two distinct wrapper
		/// objects that are both built from this same record.
		/// </summary>
		public override StationConfiguration GetWrapperObject()
		{
			// The wrapper receives this instance itself, not a copy made by Clone.
			return new StationConfiguration(this);
		}

		/// <summary>
		/// Duplicates through the copy constructor rather than MemberwiseClone. The result is typed
		/// as object, so callers cast it back to StationConfigurationCacheData.
		/// </summary>
		public override object Clone()
		{
			// The result is the concrete subclass, so GetWrapperObject called on the copy still
			// produces StationConfiguration objects.
			return new StationConfigurationCacheData(this);
		}
	}
}
