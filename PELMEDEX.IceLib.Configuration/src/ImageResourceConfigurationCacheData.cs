/*
 * Defines the eleven named properties of an image resource configuration and creates wrapper and
 * copy objects from that data. LazyInitializePropertyCollection builds a table that maps each name
 * to a definition holding an enum member, the name, a factory for a typed property holder, and a
 * modification restriction. The default constructor passes that table to the CacheData base, while
 * the copy constructor passes an existing instance. GetWrapperObject and Clone each construct a
 * new object on every call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The generic arguments bind this record to ImageResourceConfiguration and its Property enum,
    /// and every definition below must use that enum.
    /// </summary>
    internal class ImageResourceConfigurationCacheData : CacheData<ImageResourceConfiguration, ImageResourceConfiguration.Property>
    {
        /// <summary>
        /// Returns a new dictionary on every call, so default-constructed instances do not share
        /// one table. The initializer calls Add for each entry, so a duplicate key throws
        /// ArgumentException when the first instance is built. With the default string comparer,
        /// keys are case-sensitive.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Each key repeats the name passed as the second argument. Name-based lookups must use
            // "custom", not the enum member StandardProperties_CustomAttributes. Category is the
            // only entry marked CreateOnly, and its holder carries a ConfigurationId.
            // FileDateLastModified, HorizontalResolution, VerticalResolution, DateCreated and
            // DateLastModified are ReadOnly. Description, MimeType, Tags, Notes and custom use
            // None. The factories run only when invoked, and each invocation yields a new holder,
            // for example Int32 for both resolutions and Collection<String> for Tags.
            return new Dictionary<string, ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>>() 
            {
                { "Category", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.Category,
                        "Category", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, ConfigurationId>(ImageResourceConfiguration.Property.Category, "Category"), 
                        PropertyModifyRestrictionType.CreateOnly) },
                { "Description", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.Description,
                        "Description", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, String>(ImageResourceConfiguration.Property.Description, "Description"), 
                        PropertyModifyRestrictionType.None) },
                { "MimeType", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.MimeType,
                        "MimeType", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, ImageMimeType>(ImageResourceConfiguration.Property.MimeType, "MimeType"), 
                        PropertyModifyRestrictionType.None) },
                { "Tags", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.Tags,
                        "Tags", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, Collection<String>>(ImageResourceConfiguration.Property.Tags, "Tags"), 
                        PropertyModifyRestrictionType.None) },
                { "FileDateLastModified", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.FileDateLastModified,
                        "FileDateLastModified", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, DateTime>(ImageResourceConfiguration.Property.FileDateLastModified, "FileDateLastModified"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "HorizontalResolution", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.HorizontalResolution,
                        "HorizontalResolution", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, Int32>(ImageResourceConfiguration.Property.HorizontalResolution, "HorizontalResolution"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "VerticalResolution", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.VerticalResolution,
                        "VerticalResolution", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, Int32>(ImageResourceConfiguration.Property.VerticalResolution, "VerticalResolution"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "DateCreated", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.StandardProperties_DateCreated,
                        "DateCreated", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, DateTime>(ImageResourceConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.StandardProperties_DateLastModified,
                        "DateLastModified", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, DateTime>(ImageResourceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.StandardProperties_Notes,
                        "Notes", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, String>(ImageResourceConfiguration.Property.StandardProperties_Notes, "Notes"), 
                        PropertyModifyRestrictionType.None) },
                { "custom", 
                    new ConfigurationPropertyDefinition<ImageResourceConfiguration.Property>(
                        ImageResourceConfiguration.Property.StandardProperties_CustomAttributes,
                        "custom", 
                        () => new GeneralConfigurationProperty<ImageResourceConfiguration.Property, IDictionary<String, String>>(ImageResourceConfiguration.Property.StandardProperties_CustomAttributes, "custom"), 
                        PropertyModifyRestrictionType.None) },
            };
        }

        //
        // Constructors
        //
        public ImageResourceConfigurationCacheData()
            : base(LazyInitializePropertyCollection()) { }
        /// <summary>
        /// Delegates to the base copy constructor with the source instance instead of building a
        /// new property table.
        /// </summary>
        public ImageResourceConfigurationCacheData(ImageResourceConfigurationCacheData copy) : base(copy) { }

        /// <summary>
        /// Each call passes this instance to a new ImageResourceConfiguration, so repeated calls
        /// give distinct wrappers over the same cache data.
        /// </summary>
        public override ImageResourceConfiguration GetWrapperObject()
        {
            return new ImageResourceConfiguration(this);
        }

        /// <summary>
        /// Returns object because of the override signature. The result is built by the copy
        /// constructor, so its runtime type is always ImageResourceConfigurationCacheData.
        /// </summary>
        public override object Clone()
        {
            return new ImageResourceConfigurationCacheData(this);
        }
    }
}
