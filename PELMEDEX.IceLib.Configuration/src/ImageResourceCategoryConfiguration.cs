using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a category of image resources and the limits that its images must meet.
    /// </summary>
    public class ImageResourceCategoryConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced wholesale through the CacheData setter, so every limit getter reads the current
        /// snapshot.
        /// </summary>
        private ImageResourceCategoryConfigurationCacheData _CacheData;
        private readonly StandardProperties<ImageResourceCategoryConfiguration, Property> _StandardProperties;


        /// <summary>
        /// Queryable flags indicating that this configuration object can be read by, or maybe edited by the current user.
        /// </summary>
        public static class Rights
        {
            /// <summary>Queryable flag of rights</summary>
            public static RightsQueryFilter<ImageResourceCategoryConfiguration> Admin { get; private set; }

            /// <summary>Queryable flag of rights</summary>
            public static RightsQueryFilter<ImageResourceCategoryConfiguration> View { get; private set; }

            /// <summary>
            /// Runs once, on first use of Admin or View, before either filter is read.
            /// </summary>
            static Rights()
            {
                // Generic right names, unlike the data-source-specific names used by
                // ICDataSourceConfiguration; each string must match the right name the server
                // expects.
                Admin = new RightsQueryFilter<ImageResourceCategoryConfiguration>() { Xml = "AdminRight" };
                View = new RightsQueryFilter<ImageResourceCategoryConfiguration>() { Xml = "ViewRight" };
            }
        }


        /// <summary>
        /// Queryable property values of <see cref="ImageResourceCategoryConfiguration"/> instances.
        /// </summary>
        public enum Property
        {
            /// <summary>Queryable maximum file size</summary>
            MaximumFileSize = 0,

            /// <summary>Queryable</summary>
            MaximumHorizontalResolution = 1,

            /// <summary>Queryable</summary>
            MaximumVerticalResolution = 2,

            /// <summary>Queryable</summary>
            MinimumHorizontalResolution = 3,

            /// <summary>Queryable</summary>
            MinimumVerticalResolution = 4,

            /// <summary>Queryable supported image types</summary>
            SupportedTypes = 5,

            /// <summary>Reserve</summary>
            DisplayName = 6,

            /// <summary>Reserve</summary>
            Id = 7,


            // <summary>Standard property</summary>
            StandardProperties_DateCreated = 3000,
            // <summary>Standard property</summary>
            StandardProperties_DateLastModified = 3001,
            // <summary>Standard property</summary>
            StandardProperties_Notes = 3002,
            // <summary>Standard property</summary>
            StandardProperties_CustomAttributes = 3003,
        }


        /// <summary>
        /// The base identity comes from cacheData.Id, so a null cacheData fails before the body
        /// runs.
        /// </summary>
        internal ImageResourceCategoryConfiguration(ImageResourceCategoryConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Created after _CacheData is assigned and kept for the lifetime of the object.
            _StandardProperties = new StandardProperties<ImageResourceCategoryConfiguration, Property>(this);
        }


        /// <summary>
        /// All the size, resolution and type limits are read through this cache data, so replacing
        /// it updates every limit together.
        /// </summary>
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // The lock is held on the outgoing instance; the cast throws if cache data of
                // another type is assigned.
                lock (_CacheData)
                {
                    _CacheData = (ImageResourceCategoryConfigurationCacheData)value;
                }
            }
        }


        #region - Public Properties -

        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, int> MaximumFileSize
        {
            get
            {
                // The units of the size limit are not defined here; the value is returned as
                // stored.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.MaximumFileSize);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, int> MaximumHorizontalResolution
        {
            get
            {
                // Minimum and maximum resolutions are independent values with no check that the
                // minimum stays at or below the maximum.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.MaximumHorizontalResolution);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, int> MaximumVerticalResolution
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.MaximumVerticalResolution);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, int> MinimumHorizontalResolution
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.MinimumHorizontalResolution);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, int> MinimumVerticalResolution
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.MinimumVerticalResolution);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, Collection<ImageMimeType>> SupportedTypes
        {
            get
            {
                // Returns the collection held in the cache data, so changes to it are not isolated
                // from other readers.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ImageMimeType>>>(Property.SupportedTypes);
            }
        }
        #endregion - Public Properties -


        /// <summary>Standard properties of all configuration objects.</summary>
        public StandardProperties<ImageResourceCategoryConfiguration, Property> StandardProperties { get { return _StandardProperties; } }
    }


    /// <summary>
    /// <see cref="ImageResourceCategoryConfiguration"/> instances returned from a <see cref="ConfigurationManager"/> instance.
    /// </summary>
    public class ImageResourceCategoryConfigurationList : ConfigurationList<ImageResourceCategoryConfiguration, ImageResourceCategoryConfiguration.Property>
    {
        /// <summary>Constructs an instance.</summary>
        /// <param name="configurationManager">Source <see cref="ConfigurationManager"/> that constructed this instance.</param>
        public ImageResourceCategoryConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }
    }
}
