using System;
using PELMEDEX.IceLib.Connection;
using System.ComponentModel;
using System.Xml;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// represents an Faxserver configuration object.
    /// </summary>
    public class FaxGroupConfiguration : ListConfigurationObject
    {
        #region Private fields 

        /// <summary>
        /// Replaced through CacheData when the cache refreshes.
        /// </summary>
        FaxGroupConfigurationCacheData _CacheData;

        private readonly StandardProperties<FaxGroupConfiguration, Property> _StandardProperties;

        #endregion

        #region Internal constructors

        internal FaxGroupConfiguration(FaxGroupConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
           _CacheData = cacheData;

            // Standard properties
            _StandardProperties = new StandardProperties<FaxGroupConfiguration, Property>(this);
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
                   _CacheData = (FaxGroupConfigurationCacheData)value;
                }
            }

            get
            {
                return _CacheData;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// These properties apply to any <see cref="FaxGroupConfiguration"/> object.
        /// Please note that all <see cref="DateTime"/> properties are returned in UTC.
        /// Use <see cref="ConfigurationManager.ConvertTimeFromUtc"/> to
        /// get the local time.
        /// </summary>
        public StandardProperties<FaxGroupConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        #region Rights class

        /// <summary>
        /// The <see cref="RightsQueryFilter{T}"/>s configured for <see cref="FaxGroupConfiguration"/>.
        /// The filters can be used with <see cref="ConfigurationManager.GetRights"/> 
        /// to check current session rights.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// The "admin" <see cref="RightsQueryFilter{T}"/> for <see cref="FaxGroupConfiguration"/>.
            /// </summary>
            public static RightsQueryFilter<FaxGroupConfiguration> Admin { get; private set; }
            
            /// <summary>
            /// The "view" <see cref="RightsQueryFilter{T}"/> for <see cref="FaxGroupConfiguration"/>.
            /// </summary>
            public static RightsQueryFilter<FaxGroupConfiguration> View { get; private set; }

            static Rights()
            {
                // The Xml strings are the right names sent to the server when rights are checked.
                Admin = new RightsQueryFilter<FaxGroupConfiguration>() { Xml = "AdminRightFaxGroupList" };
                View = new RightsQueryFilter<FaxGroupConfiguration>() { Xml = "ViewRight" };
            }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Specifies the possible properties for <see cref="FaxGroupConfiguration"/>.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Specify the <see cref="FaxGroupConfiguration.DisplayName"/> property.
            /// </summary>
            DisplayName,

            /// <summary>
            /// Specify the <see cref="FaxGroupConfiguration.Id"/> property.
            /// </summary>
            Id,

            #region Standard properties
            /// <summary>
            /// Specify the <see cref="FaxGroupConfiguration.StandardProperties.DateCreated"/> property.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Specify the <see cref="FaxGroupConfiguration.StandardProperties.DateLastModified"/> property.
            /// </summary>
            StandardProperties_DateLastModified,

            /// <summary>
            /// Specify the <see cref="FaxGroupConfiguration.StandardProperties.Notes"/> property.
            /// </summary>
            StandardProperties_Notes,

            /// <summary>
            /// Specify the <see cref="FaxGroupConfiguration.StandardProperties.CustomAttributes"/> property.
            /// </summary>
            StandardProperties_CustomAttributes

            #endregion

        }
        #endregion
    }
}
