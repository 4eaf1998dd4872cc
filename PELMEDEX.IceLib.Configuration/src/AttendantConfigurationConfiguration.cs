using System;
using System.Collections.ObjectModel;
using System.Xml;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes attendant configuration configuration in 3.0 and 3.1 and 3.5 and 4.0.
    /// </summary>
    [Obsolete("AttendantConfigurationConfiguration is no longer used.")]
    public class AttendantConfigurationConfiguration :
        ListConfigurationObject
    {
        /// <summary>
        /// Reassigned only through the CacheData setter below.
        /// </summary>
        AttendantConfigurationConfigurationCacheData _CacheData;

        /// <summary>
        /// Only the id reaches the base; a null cacheData throws before the field is set.
        /// </summary>
        internal AttendantConfigurationConfiguration(AttendantConfigurationConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock guards the old instance only; a cache data of another type fails the cast.
            set { lock (_CacheData) { _CacheData = (AttendantConfigurationConfigurationCacheData) value; } }
        }
        
        /// <summary>
        /// Collection of commonly used queries.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the admin rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantConfigurationConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the view rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantConfigurationConfiguration> View { get; private set; }
            
            static Rights()
            {
                // Both filters use the generic right names, unlike the attendant profiles which
                // have type-specific view rights.
                Admin = new RightsQueryFilter<AttendantConfigurationConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<AttendantConfigurationConfiguration> { Xml = "ViewRight" };
            } // static Rights
        } // class Rights

        /// <summary>
        /// Configuration properties for Attendant configuration.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// System internal name of the configuration object.
            /// </summary>
            DisplayName,

            /// <summary>
            /// ID of the object.
            /// </summary>
            Id
        }
    } // class AttendantConfigurationConfiguration
} // namespace PELMEDEX.IceLib.Configuration
