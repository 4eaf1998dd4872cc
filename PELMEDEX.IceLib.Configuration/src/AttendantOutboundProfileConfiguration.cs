using System.ComponentModel;
using System.Xml;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes attendant outboundProfile configuration in 3.0 and 3.1 and 3.5 and 4.0.
    /// </summary>
    public class AttendantOutboundProfileConfiguration :
        ListConfigurationObject
    {
        /// <summary>
        /// Reassigned only by the CacheData setter.
        /// </summary>
        AttendantOutboundProfileConfigurationCacheData _CacheData;

        /// <summary>
        /// The base is given the id alone, so cacheData must be non-null.
        /// </summary>
        internal AttendantOutboundProfileConfiguration(AttendantOutboundProfileConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // Locks the instance being replaced; any other cache data type throws
            // InvalidCastException in the cast.
            set { lock (_CacheData) { _CacheData = (AttendantOutboundProfileConfigurationCacheData) value; } }
        }


        /// <summary>
        /// Collection of commonly used queries.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the admin rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantOutboundProfileConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the view rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantOutboundProfileConfiguration> View { get; private set; }

            /// <summary>
            /// Gets the modify rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantOutboundProfileConfiguration> Modify { get; private set; }

            /// <summary>
            /// Gets the ViewInSearch rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantOutboundProfileConfiguration> ViewInSearch { get; private set; }

            static Rights()
            {
                // Admin uses the generic right while View, Modify and ViewInSearch use outbound
                // profile rights; all four are built once on first use of Rights.
                Admin = new RightsQueryFilter<AttendantOutboundProfileConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<AttendantOutboundProfileConfiguration> { Xml = "ViewAttendantOutboundProfiles" };
                Modify = new RightsQueryFilter<AttendantOutboundProfileConfiguration> { Xml = "ModifyAttendantOutboundProfiles" };
                ViewInSearch = new RightsQueryFilter<AttendantOutboundProfileConfiguration> { Xml = "ViewAttendantOutboundProfileInSearch" };
            } // static Rights
        } // class Rights

        /// <summary>
        /// Configuration properties for AttendantOutboundProfile configuration.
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
    } // class AttendantOutboundProfileConfiguration
} // namespace PELMEDEX.IceLib.Configuration
