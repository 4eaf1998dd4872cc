/*
 * Supplies the property table for report log configuration data, which has only the four standard
 * entries: two read-only DateTime values, a modifiable Notes string and a modifiable
 * string-to-string custom dictionary. Default construction passes a newly built table to the base
 * class. The copy constructor, Clone and GetWrapperObject work from an existing instance.
 */
namespace PELMEDEX.IceLib.Configuration
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	#endregion

	internal class ReportLogConfigurationCacheData : CacheData<ReportLogConfiguration, ReportLogConfiguration.Property>
	{
		
		/// <summary>
		/// Lazy initialize property collection
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ReportLogConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// No entries specific to report logs appear. A key other than DateCreated,
			// DateLastModified, Notes or custom is not in this table.
			return (new Dictionary<string, ConfigurationPropertyDefinition<ReportLogConfiguration.Property>>
			{

				{ 
					"DateCreated",
					new ConfigurationPropertyDefinition<ReportLogConfiguration.Property>(
						ReportLogConfiguration.Property.StandardProperties_DateCreated,
						"DateCreated",
						delegate()
						{
							// DateCreated and DateLastModified are the only ReadOnly entries here.
							return (new GeneralConfigurationProperty<ReportLogConfiguration.Property, DateTime>(
								ReportLogConfiguration.Property.StandardProperties_DateCreated,
								"DateCreated"));
						},
						PropertyModifyRestrictionType.ReadOnly) 
				},

				{ 
					"DateLastModified",
					new ConfigurationPropertyDefinition<ReportLogConfiguration.Property>(
						ReportLogConfiguration.Property.StandardProperties_DateLastModified,
						"DateLastModified",
						delegate()
						{
							return (new GeneralConfigurationProperty<ReportLogConfiguration.Property, DateTime>(
								ReportLogConfiguration.Property.StandardProperties_DateLastModified,
								"DateLastModified"));
						},
						PropertyModifyRestrictionType.ReadOnly) 
				},

				{ 
					"Notes",
					new ConfigurationPropertyDefinition<ReportLogConfiguration.Property>(
						ReportLogConfiguration.Property.StandardProperties_Notes,
						"Notes",
						delegate()
						{
							// Notes uses None, so it can be modified, unlike the two dates.
							return (new GeneralConfigurationProperty<ReportLogConfiguration.Property, string>(
								ReportLogConfiguration.Property.StandardProperties_Notes,
								"Notes"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"custom",
					new ConfigurationPropertyDefinition<ReportLogConfiguration.Property>(
						ReportLogConfiguration.Property.StandardProperties_CustomAttributes,
						"custom",
						delegate()
						{
							// Key casing matters here: custom is lower case while the other keys
							// start with a capital, and the default string comparer is
							// case-sensitive.
							return (new GeneralConfigurationProperty<ReportLogConfiguration.Property, IDictionary<string, string>>(
								ReportLogConfiguration.Property.StandardProperties_CustomAttributes,
								"custom"));
						},
						PropertyModifyRestrictionType.None) 
				},

			});
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public ReportLogConfigurationCacheData() : base(LazyInitializePropertyCollection()) {}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		public ReportLogConfigurationCacheData(ReportLogConfigurationCacheData copy) : base(copy) {}

		/// <summary>
		/// Returns the typed object.
		/// </summary>
		/// <returns>Gets the object corresponding to this data object.</returns>
		public override ReportLogConfiguration GetWrapperObject()
		{
			// The wrapper receives this instance directly.
			return new ReportLogConfiguration(this);
		}

		/// <summary>
		/// Clones the cache data.
		/// </summary>
		public override object Clone()
		{
			// Clone goes through the copy constructor and returns object, so callers must cast the
			// result back.
			return (new ReportLogConfigurationCacheData(this));
		}
	}
}
