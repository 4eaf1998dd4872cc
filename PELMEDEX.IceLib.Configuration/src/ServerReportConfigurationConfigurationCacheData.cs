/*
 * Describes the properties a report configuration object has in the cache and links that data to
 * its public wrapper. A new instance gets its property table from
 * LazyInitializePropertyCollection, while a cloned instance gets its values from the object it
 * copies, through the copy constructor. GetWrapperObject wraps the live instance and Clone makes a
 * separate one, so callers choose between sharing and copying the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Contains specific cache data and properties for the ServerReportConfigurationConfiguration cache and wrapper object.
	/// </summary>
	internal class ServerReportConfigurationConfigurationCacheData : CacheData<ServerReportConfigurationConfiguration, ServerReportConfigurationConfiguration.Property>
	{
		#region Public Functions

		/// <summary>
		/// Builds a new dictionary on every call, with six entries keyed by property name. Each
		/// definition holds the Property enum value, the same name again, a delegate that creates a
		/// GeneralConfigurationProperty of the stated value type only when invoked, and the modify
		/// restriction. For example, the key QueueReportingInterval maps to
		/// Property.QueueReportingInterval with an Int32 value that can be modified.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ServerReportConfigurationConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// Keys made with nameof follow the wrapper's member name, so renaming that member also
			// changes the key string. DateCreated and DateLastModified are ReadOnly, and the other
			// four entries use PropertyModifyRestrictionType.None. Each entry repeats the same
			// name in its key, its definition and its property.
			return new Dictionary<string, ConfigurationPropertyDefinition<ServerReportConfigurationConfiguration.Property>>()
			{
				{ nameof(ServerReportConfigurationConfiguration.QueueReportingInterval), new ConfigurationPropertyDefinition<ServerReportConfigurationConfiguration.Property>(ServerReportConfigurationConfiguration.Property.QueueReportingInterval, nameof(ServerReportConfigurationConfiguration.QueueReportingInterval), delegate { return new GeneralConfigurationProperty<ServerReportConfigurationConfiguration.Property,Int32>(ServerReportConfigurationConfiguration.Property.QueueReportingInterval, nameof(ServerReportConfigurationConfiguration.QueueReportingInterval)); }, PropertyModifyRestrictionType.None) },
				{ nameof(ServerReportConfigurationConfiguration.ShouldPrintReportVersion), new ConfigurationPropertyDefinition<ServerReportConfigurationConfiguration.Property>(ServerReportConfigurationConfiguration.Property.ShouldPrintReportVersion, nameof(ServerReportConfigurationConfiguration.ShouldPrintReportVersion), delegate { return new GeneralConfigurationProperty<ServerReportConfigurationConfiguration.Property,Boolean>(ServerReportConfigurationConfiguration.Property.ShouldPrintReportVersion, nameof(ServerReportConfigurationConfiguration.ShouldPrintReportVersion)); }, PropertyModifyRestrictionType.None) },
				{ "DateCreated", new ConfigurationPropertyDefinition<ServerReportConfigurationConfiguration.Property>(ServerReportConfigurationConfiguration.Property.StandardProperties_DateCreated, "DateCreated", delegate { return new GeneralConfigurationProperty<ServerReportConfigurationConfiguration.Property,DateTime>(ServerReportConfigurationConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<ServerReportConfigurationConfiguration.Property>(ServerReportConfigurationConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", delegate { return new GeneralConfigurationProperty<ServerReportConfigurationConfiguration.Property,DateTime>(ServerReportConfigurationConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<ServerReportConfigurationConfiguration.Property>(ServerReportConfigurationConfiguration.Property.StandardProperties_Notes, "Notes", delegate { return new GeneralConfigurationProperty<ServerReportConfigurationConfiguration.Property,String>(ServerReportConfigurationConfiguration.Property.StandardProperties_Notes, "Notes"); }, PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<ServerReportConfigurationConfiguration.Property>(ServerReportConfigurationConfiguration.Property.StandardProperties_CustomAttributes, "custom", delegate { return new GeneralConfigurationProperty<ServerReportConfigurationConfiguration.Property,IDictionary<String, String>>(ServerReportConfigurationConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }, PropertyModifyRestrictionType.None) },
			};
		}


		/// <summary>
		/// Create new instance.
		/// </summary>
		public ServerReportConfigurationConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{

		}


		/// <summary>
		/// Create new instance and copy values from the passed in object.
		/// </summary>
		/// <param name="copy">Instance to copy values from.</param>
		public ServerReportConfigurationConfigurationCacheData(ServerReportConfigurationConfigurationCacheData copy) : base(copy)
		{

		}


		/// <summary>
		/// Will create the wrapper object for this internal class.
		/// </summary>
		/// <returns>Returns the wrapper object created for this class.</returns>
		public override ServerReportConfigurationConfiguration GetWrapperObject()
		{
			// Passes this instance itself, not a copy, so the wrapper refers to the data held
			// here.
			return new ServerReportConfigurationConfiguration(this);
		}


		/// <summary>
		/// Will clone the current object.
		/// </summary>
		/// <returns>Returns the cloned object.</returns>
		public override object Clone()
		{
			// Goes through the copy constructor, which passes this instance to the base copy
			// constructor. The result is typed object, so the caller has to cast it back.
			return new ServerReportConfigurationConfigurationCacheData(this);
		}

		#endregion
	}
}
