using System.ComponentModel;
using System.Xml;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// represents an IC Feature License configuration object.
    /// </summary>
    public class FeatureLicenseConfiguration : ListConfigurationObject
    {
        #region Private fields 

        /// <summary>
        /// Replaced through CacheData when the cache refreshes.
        /// </summary>
        FeatureLicenseConfigurationCacheData _CacheData;

        #endregion

        #region Internal constructors

        /// <summary>
        /// The identity comes from the cache data at construction and does not follow later cache
        /// replacements.
        /// </summary>
        internal FeatureLicenseConfiguration(FeatureLicenseConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// This method is used to set cache data and other internal class data.
        /// </summary>
        internal override ICacheData CacheData
        {
            set
            {
                // The lock is taken on the old instance being replaced, so concurrent setters may
                // lock different objects.
                lock (_CacheData)
                {
                    _CacheData = (FeatureLicenseConfigurationCacheData)value;
                }
            }

            get
            {
                return _CacheData;
            }
        }

        #endregion

        #region Rights class

        /// <summary>
        /// The <see cref="RightsQueryFilter{T}"/>s configured for <see cref="FeatureLicenseConfiguration"/>.
        /// The filters can be used with <see cref="ConfigurationManager.GetRights"/> 
        /// to check current session rights.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// The "admin" <see cref="RightsQueryFilter{T}"/> for <see cref="FeatureLicenseConfiguration"/>.
            /// </summary>
            public static RightsQueryFilter<FeatureLicenseConfiguration> Admin { get; private set; }
            
            /// <summary>
            /// The "view" <see cref="RightsQueryFilter{T}"/> for <see cref="FeatureLicenseConfiguration"/>.
            /// </summary>
            public static RightsQueryFilter<FeatureLicenseConfiguration> View { get; private set; }

            static Rights()
            {
                // The Xml strings are the right names sent to the server when rights are checked.
                Admin = new RightsQueryFilter<FeatureLicenseConfiguration>() { Xml = "AdminRightLicenseAllocation" };
                View = new RightsQueryFilter<FeatureLicenseConfiguration>() { Xml = "ViewRight" };
            }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Specifies the possible properties for <see cref="FeatureLicenseConfiguration"/>.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Specify the <see cref="FeatureLicenseConfiguration.DisplayName"/> property.
            /// </summary>
            DisplayName,

            /// <summary>
            /// Specify the <see cref="FeatureLicenseConfiguration.Id"/> property.
            /// </summary>
            Id            
        }
        #endregion
    }
}
