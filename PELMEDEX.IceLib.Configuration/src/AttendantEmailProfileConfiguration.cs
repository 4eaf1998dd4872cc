using System.ComponentModel;
using System.Xml;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes attendant e-mail profile configuration in 3.0 and 3.1 and 3.5 and 4.0.
    /// </summary>
    public class AttendantEmailProfileConfiguration :
        ListConfigurationObject
    {
        /// <summary>
        /// Reassigned only by the CacheData setter.
        /// </summary>
        AttendantEmailProfileConfigurationCacheData _CacheData;
        
        /// <summary>
        /// The base is given the id alone, so cacheData must be non-null.
        /// </summary>
        internal AttendantEmailProfileConfiguration(AttendantEmailProfileConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // Locks the instance being replaced; any other cache data type throws
            // InvalidCastException in the cast.
            set { lock (_CacheData) { _CacheData = (AttendantEmailProfileConfigurationCacheData) value; } }
        }


        /// <summary>
        /// Collection of commonly used queries.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the admin rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantEmailProfileConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the view rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantEmailProfileConfiguration> View { get; private set; }

            /// <summary>
            /// Gets the modify rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantEmailProfileConfiguration> Modify { get; private set; }

            /// <summary>
            /// Gets the ViewInSearch rights filter.
            /// </summary>
            public static RightsQueryFilter<AttendantEmailProfileConfiguration> ViewInSearch { get; private set; }

            static Rights()
            {
                // Admin uses the generic right while View, Modify and ViewInSearch use e-mail
                // profile rights; all four are built once on first use of Rights.
                Admin = new RightsQueryFilter<AttendantEmailProfileConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<AttendantEmailProfileConfiguration> { Xml = "ViewAttendantEmailProfiles" };
                Modify = new RightsQueryFilter<AttendantEmailProfileConfiguration> { Xml = "ModifyAttendantEmailProfiles" };
                ViewInSearch = new RightsQueryFilter<AttendantEmailProfileConfiguration> { Xml = "ViewAttendantEmailProfileInSearch" };
            } // static Rights
        } // class Rights

        /// <summary>
        /// Configuration properties for attendantEmailProfile configuration.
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
    } // class AttendantEmailProfileConfiguration
} // namespace PELMEDEX.IceLib.Configuration
