using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Data for FeatureLicenseConfiguration object.
    /// </summary>
    internal class FeatureLicenseConfigurationCacheData : CacheData<FeatureLicenseConfiguration, FeatureLicenseConfiguration.Property>
    {
        /// <summary>
        /// Lazy initialize property collection.
        /// </summary>
        /// <returns>Dictionary of all properties and attributes.</returns>
        internal static Dictionary<string, ConfigurationPropertyDefinition<FeatureLicenseConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The collection is empty, so no named properties are defined for feature licenses. A
            // lookup of any attribute name in this collection finds nothing.
            Dictionary<string, ConfigurationPropertyDefinition<FeatureLicenseConfiguration.Property>> propertyCollection =
                new Dictionary<string, ConfigurationPropertyDefinition<FeatureLicenseConfiguration.Property>>()
                {
                    
                };

            return propertyCollection;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FeatureLicenseConfigurationCacheData() : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">CacheData to copy from.</param>
        public FeatureLicenseConfigurationCacheData(FeatureLicenseConfigurationCacheData copy) : base(copy)
        {
        }

        /// <summary>
        /// Gets the wrapper object that uses this data.
        /// </summary>
        /// <returns>The wrapper object using this data.</returns>
        public override FeatureLicenseConfiguration GetWrapperObject()
        {
            // A new wrapper is created on each call; it is built over this data instance.
            return new FeatureLicenseConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Cloned version of this object.</returns>
        public override object Clone()
        {
            // Cloning uses the copy constructor, so the clone carries whatever the base class
            // copies.
            return new FeatureLicenseConfigurationCacheData(this);
        }
                
    }
}
