using System.ComponentModel;
using System.Xml;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes attendant operatorProfile configuration in 3.0 and 3.1 and 3.5 and 4.0.
    /// </summary>
    public class AttendantOperatorProfileConfiguration :
        ListConfigurationObject
    {
        /// <summary>
        /// Reassigned only by the CacheData setter.
        /// </summary>
        AttendantOperatorProfileConfigurationCacheData _CacheData;
        
        /// <summary>
        /// The base is given the id alone, so cacheData must be non-null.
        /// </summary>
        internal AttendantOperatorProfileConfiguration(AttendantOperatorProfileConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // Locks the instance being replaced; any other cache data type throws
            // InvalidCastException in the cast.
            set { lock (_CacheData) { _CacheData = (AttendantOperatorProfileConfigurationCacheData) value; } }
        }


        /// <summary>
        /// Collection of commonly used queries.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the admin rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantOperatorProfileConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the view rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantOperatorProfileConfiguration> View { get; private set; }

            /// <summary>
            /// Gets the modify rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantOperatorProfileConfiguration> Modify { get; private set; }

            /// <summary>
            /// Gets the ViewInSearch rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantOperatorProfileConfiguration> ViewInSearch { get; private set; }

            static Rights()
            {
                // Admin uses the generic right while View, Modify and ViewInSearch use operator
                // profile rights; all four are built once on first use of Rights.
                Admin = new RightsQueryFilter<AttendantOperatorProfileConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<AttendantOperatorProfileConfiguration> { Xml = "ViewAttendantOperatorProfiles" };
                Modify = new RightsQueryFilter<AttendantOperatorProfileConfiguration> { Xml = "ModifyAttendantOperatorProfiles" };
                ViewInSearch = new RightsQueryFilter<AttendantOperatorProfileConfiguration> { Xml = "ViewAttendantOperatorProfileInSearch" };
            } // static Rights
        } // class Rights

        /// <summary>
        /// Configuration properties for AttendantOperatorProfile configuration.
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
    } // class AttendantOperatorProfileConfiguration
} // namespace PELMEDEX.IceLib.Configuration
