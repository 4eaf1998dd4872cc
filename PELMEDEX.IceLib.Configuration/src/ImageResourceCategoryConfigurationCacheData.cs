/*
 * Defines the ten named properties of an image resource category configuration and creates wrapper
 * and copy objects from that data. LazyInitializePropertyCollection builds a table that maps each
 * name to a definition. The default constructor passes that table to the CacheData base. The copy
 * constructor passes an existing instance to the base instead. GetWrapperObject and Clone each
 * build a new object from the current instance, so neither returns a cached result.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The generic arguments bind this record to ImageResourceCategoryConfiguration and its
    /// Property enum. Every definition below has to use members of that same enum, or the
    /// constructor calls will not type-check.
    /// </summary>
    internal class ImageResourceCategoryConfigurationCacheData : CacheData<ImageResourceCategoryConfiguration, ImageResourceCategoryConfiguration.Property>
    {
        /// <summary>
        /// Builds a new dictionary on every call, so each default-constructed instance gets its own
        /// table. The collection initializer calls Add for each entry, so a repeated key throws
        /// ArgumentException the first time an instance is created, not at compile time. No
        /// comparer is supplied, so keys are matched case-sensitively: "custom" and "Custom" would
        /// be separate entries.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // In every entry the key repeats the name given as the second argument. The last key
            // is "custom", while its enum member is StandardProperties_CustomAttributes, so
            // name-based lookups must use "custom". The lambdas are not run here. Each time one is
            // invoked it creates a separate holder typed to its value: Int32 for the file size and
            // the four resolution limits, Collection<ImageMimeType> for SupportedTypes, DateTime
            // for the two dates, String for Notes and IDictionary<String, String> for custom. Only
            // DateCreated and DateLastModified are marked ReadOnly; the other eight use None.
            return new Dictionary<string, ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>>() 
            {
                { "MaximumFileSize", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.MaximumFileSize,
                        "MaximumFileSize", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, Int32>(ImageResourceCategoryConfiguration.Property.MaximumFileSize, "MaximumFileSize"), 
                        PropertyModifyRestrictionType.None) },
                { "MaximumHorizontalResolution", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.MaximumHorizontalResolution,
                        "MaximumHorizontalResolution", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, Int32>(ImageResourceCategoryConfiguration.Property.MaximumHorizontalResolution, "MaximumHorizontalResolution"), 
                        PropertyModifyRestrictionType.None) },
                { "MaximumVerticalResolution", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.MaximumVerticalResolution,
                        "MaximumVerticalResolution", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, Int32>(ImageResourceCategoryConfiguration.Property.MaximumVerticalResolution, "MaximumVerticalResolution"), 
                        PropertyModifyRestrictionType.None) },
                { "MinimumHorizontalResolution", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.MinimumHorizontalResolution,
                        "MinimumHorizontalResolution", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, Int32>(ImageResourceCategoryConfiguration.Property.MinimumHorizontalResolution, "MinimumHorizontalResolution"), 
                        PropertyModifyRestrictionType.None) },
                { "MinimumVerticalResolution", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.MinimumVerticalResolution,
                        "MinimumVerticalResolution", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, Int32>(ImageResourceCategoryConfiguration.Property.MinimumVerticalResolution, "MinimumVerticalResolution"), 
                        PropertyModifyRestrictionType.None) },
                { "SupportedTypes", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.SupportedTypes,
                        "SupportedTypes", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, Collection<ImageMimeType>>(ImageResourceCategoryConfiguration.Property.SupportedTypes, "SupportedTypes"), 
                        PropertyModifyRestrictionType.None) },
                { "DateCreated", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.StandardProperties_DateCreated,
                        "DateCreated", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, DateTime>(ImageResourceCategoryConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.StandardProperties_DateLastModified,
                        "DateLastModified", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, DateTime>(ImageResourceCategoryConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.StandardProperties_Notes,
                        "Notes", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, String>(ImageResourceCategoryConfiguration.Property.StandardProperties_Notes, "Notes"), 
                        PropertyModifyRestrictionType.None) },
                { "custom", 
                    new ConfigurationPropertyDefinition<ImageResourceCategoryConfiguration.Property>(
                        ImageResourceCategoryConfiguration.Property.StandardProperties_CustomAttributes,
                        "custom", 
                        () => new GeneralConfigurationProperty<ImageResourceCategoryConfiguration.Property, IDictionary<String, String>>(ImageResourceCategoryConfiguration.Property.StandardProperties_CustomAttributes, "custom"), 
                        PropertyModifyRestrictionType.None) },
            };
        }

        //
        // Constructors
        //
        public ImageResourceCategoryConfigurationCacheData()
            : base(LazyInitializePropertyCollection()) { }
        /// <summary>
        /// Hands the source instance to the base copy constructor rather than building a fresh
        /// table, so the copy holds whatever the base takes from the source.
        /// </summary>
        public ImageResourceCategoryConfigurationCacheData(ImageResourceCategoryConfigurationCacheData copy) : base(copy) { }

        /// <summary>
        /// Each call passes this instance to a new ImageResourceCategoryConfiguration, so two calls
        /// give two distinct wrappers over the same cache data.
        /// </summary>
        public override ImageResourceCategoryConfiguration GetWrapperObject()
        {
            return new ImageResourceCategoryConfiguration(this);
        }

        /// <summary>
        /// The override must return object, so callers need a cast to get the typed instance back.
        /// Because the result comes from the copy constructor, its runtime type is always
        /// ImageResourceCategoryConfigurationCacheData.
        /// </summary>
        public override object Clone()
        {
            return new ImageResourceCategoryConfigurationCacheData(this);
        }
    }
}
