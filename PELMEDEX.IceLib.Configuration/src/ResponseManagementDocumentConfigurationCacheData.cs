using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Document Specific Cache Data and functions which structure and format the configuration cache.
    /// </summary>
    internal class ResponseManagementDocumentConfigurationCacheData : CacheData<ResponseManagementDocumentConfiguration, ResponseManagementDocumentConfiguration.Property>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ResponseManagementDocumentConfigurationCacheData class.
        /// </summary>
        public ResponseManagementDocumentConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        #endregion

        /// <summary>
        /// Add the ResponseManagementDocumentConfiguration class-specific type mapping data to the base..
        /// </summary>
        /// <returns>A Dictionary of strings to ConfigurationPropertyDefinition types.</returns>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ResponseManagementDocumentConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Each call builds a new dictionary, so instances never share one definition table.
            // Keys are the wire names and must match the name passed to each definition and
            // property. Three keys ("DateCreated", "DateLastModified", "Notes") map to
            // StandardProperties_ members, and "custom" is lowercase, so key and enum name cannot
            // be swapped. The factory lambdas create a fresh property object each time they are
            // invoked. The value type fixes how the field is read: string, DateTime, or
            // IDictionary<string, string> for custom attributes. The three date fields are
            // ReadOnly and the rest use None. The document has its own DocumentDateLastModified as
            // well as the standard DateLastModified, and the two are separate entries.
            return new Dictionary<string, ConfigurationPropertyDefinition<ResponseManagementDocumentConfiguration.Property>>
            {
				{"Description", new ConfigurationPropertyDefinition<ResponseManagementDocumentConfiguration.Property>(ResponseManagementDocumentConfiguration.Property.Description, "Description", () => new GeneralConfigurationProperty<ResponseManagementDocumentConfiguration.Property, string>(ResponseManagementDocumentConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None)},
				{"DocumentDateLastModified", new ConfigurationPropertyDefinition<ResponseManagementDocumentConfiguration.Property>(ResponseManagementDocumentConfiguration.Property.DocumentDateLastModified, "DocumentDateLastModified", () => new GeneralConfigurationProperty<ResponseManagementDocumentConfiguration.Property, DateTime>(ResponseManagementDocumentConfiguration.Property.DocumentDateLastModified, "DocumentDateLastModified"), PropertyModifyRestrictionType.ReadOnly)},
				{"DateCreated", new ConfigurationPropertyDefinition<ResponseManagementDocumentConfiguration.Property>(ResponseManagementDocumentConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<ResponseManagementDocumentConfiguration.Property, DateTime>(ResponseManagementDocumentConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly)},
				{"DateLastModified", new ConfigurationPropertyDefinition<ResponseManagementDocumentConfiguration.Property>(ResponseManagementDocumentConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<ResponseManagementDocumentConfiguration.Property, DateTime>(ResponseManagementDocumentConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)},
				{"Notes", new ConfigurationPropertyDefinition<ResponseManagementDocumentConfiguration.Property>(ResponseManagementDocumentConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<ResponseManagementDocumentConfiguration.Property, string>(ResponseManagementDocumentConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None)},
				{"custom", new ConfigurationPropertyDefinition<ResponseManagementDocumentConfiguration.Property>(ResponseManagementDocumentConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<ResponseManagementDocumentConfiguration.Property, IDictionary<string, string>>(ResponseManagementDocumentConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None)},
            };
        }

        #region Cloning Functions
        /// <summary>
        /// Copy Constructor. Returns a copy that is a brand new c bject, with all parameters set to copies as well (if object types).
        /// </summary>
        /// <param name="copy">Another instance of this cache data object.</param>
        public ResponseManagementDocumentConfigurationCacheData(ResponseManagementDocumentConfigurationCacheData copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Generate a wrapper object to access the document data.
        /// </summary>
        /// <returns>The wrapper class ResponseManagementDocumentConfiguration</returns>
        public override ResponseManagementDocumentConfiguration GetWrapperObject()
        {
            // The wrapper is built over this instance rather than a copy, so it reads this cache
            // data directly.
            return new ResponseManagementDocumentConfiguration(this);
        }

        /// <summary>
        /// Generate a copy of the Cache Data object.
        /// </summary>
        /// <returns>A clone of the ResponseManagementDocumentConfigurationCacheData</returns>
        #region ICloneable Members
        public override object Clone()
        {
            // Clone goes through the copy constructor, so whatever copying the base does for the
            // properties applies to the clone.
            return new ResponseManagementDocumentConfigurationCacheData(this);
        }
        #endregion
        #endregion
    }
}
