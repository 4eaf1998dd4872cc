/*
 * Describes a web services parameter configuration record held in the cache: the fixed set of
 * property names it accepts, a factory for each property object, and the edit rule for each.
 * Construction fills the base CacheData with a new table from LazyInitializePropertyCollection.
 * Clone goes through the copy constructor, and GetWrapperObject wraps the record in a
 * WebServicesParameterConfiguration.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// WebServices Parameter Configuration CacheData
	/// </summary>
	internal class WebServicesParameterConfigurationCacheData : CacheData<WebServicesParameterConfiguration, WebServicesParameterConfiguration.Property>
	{
        /// <summary>
        /// Marked static new to hide the base member of the same name. The call in the
        /// parameterless constructor therefore resolves to this class, so records get these four
        /// definitions. A new dictionary holding new definition objects comes back on each call, so
        /// one record's table is never the same object as another's.
        /// </summary>
        internal static new Dictionary<string, ConfigurationPropertyDefinition<WebServicesParameterConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The four entries are DateCreated and DateLastModified, which hold DateTime values
            // and are ReadOnly, and Notes and custom, which are None. Notes holds a string and
            // custom holds a string-to-string dictionary. A repeated key would make Dictionary.Add
            // throw ArgumentException when the table is built, which happens on every
            // parameterless construction.
            return new Dictionary<string, ConfigurationPropertyDefinition<WebServicesParameterConfiguration.Property>>
                       {
                           {
                               "DateCreated", new ConfigurationPropertyDefinition<WebServicesParameterConfiguration.Property>(
                                                  WebServicesParameterConfiguration.Property.StandardProperties_DateCreated,
                                                  "DateCreated",
                                                  () => new GeneralConfigurationProperty<WebServicesParameterConfiguration.Property, DateTime>(
                                                      WebServicesParameterConfiguration.Property.StandardProperties_DateCreated,
                                                      "DateCreated"), PropertyModifyRestrictionType.ReadOnly)
                               },
                           {
                               "DateLastModified", new ConfigurationPropertyDefinition<WebServicesParameterConfiguration.Property>(
                                                  WebServicesParameterConfiguration.Property.StandardProperties_DateLastModified,
                                                  "DateLastModified",
                                                  () => new GeneralConfigurationProperty<WebServicesParameterConfiguration.Property, DateTime>(
                                                      WebServicesParameterConfiguration.Property.StandardProperties_DateLastModified,
                                                      "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)
                               },
                           {
                               "Notes", new ConfigurationPropertyDefinition<WebServicesParameterConfiguration.Property>(
                                                  WebServicesParameterConfiguration.Property.StandardProperties_Notes,
                                                  "Notes",
                                                  () => new GeneralConfigurationProperty<WebServicesParameterConfiguration.Property, string>(
                                                      WebServicesParameterConfiguration.Property.StandardProperties_Notes,
                                                      "Notes"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "custom", new ConfigurationPropertyDefinition<WebServicesParameterConfiguration.Property>(
                                                  WebServicesParameterConfiguration.Property.StandardProperties_CustomAttributes,
                                                  "custom",
                                                  () => new GeneralConfigurationProperty<WebServicesParameterConfiguration.Property, IDictionary<string, string>>(
                                                      WebServicesParameterConfiguration.Property.StandardProperties_CustomAttributes,
                                                      "custom"), PropertyModifyRestrictionType.None)
                               }
                       };
        }

		public WebServicesParameterConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Clone relies on this constructor. The base copy constructor does all of the copying,
		/// because no fields are declared here.
		/// </summary>
		public WebServicesParameterConfigurationCacheData(WebServicesParameterConfigurationCacheData copy) : base(copy)
		{
		}

		/// <summary>
		/// Returns a new WebServicesParameterConfiguration on every call, each built around this
		/// same record.
		/// </summary>
		public override WebServicesParameterConfiguration GetWrapperObject()
		{
			return new WebServicesParameterConfiguration(this);
		}
		
		/// <summary>
		/// Declared to return object, so callers cast the result back to
		/// WebServicesParameterConfigurationCacheData.
		/// </summary>
		public override object Clone()
		{
			return new WebServicesParameterConfigurationCacheData(this);
		}
	}
}
