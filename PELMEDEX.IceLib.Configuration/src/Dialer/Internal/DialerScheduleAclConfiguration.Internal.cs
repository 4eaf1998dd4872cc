/*
 * Wraps one dialer schedule ACL entry around its cache data and exposes two right names for
 * filtering queries on it. It also adds a list type bound to its DisplayName/Id property enum. The
 * Id is fixed from the cache data at construction, and later cache data replaces the field under a
 * lock.
 */
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerScheduleAclConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// A null cacheData throws here, since its Id is read for the base call.
        /// </summary>
        internal DialerScheduleAclConfiguration(DialerScheduleAclConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private DialerScheduleAclConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks the outgoing instance. Assigning cache data of another type throws
                // InvalidCastException at the cast.
                lock (_CacheData)
                {
                    _CacheData = (DialerScheduleAclConfigurationCacheData)value;
                }
            }
        }
        
        public static class Rights
        {
            /// <summary>
            /// Runs once before any Rights member is first read.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<DialerScheduleAclConfiguration> { Xml = "ViewRight" };
                Admin = new RightsQueryFilter<DialerScheduleAclConfiguration> { Xml = "AdminRightDialerSchedules" };
            }
            public static RightsQueryFilter<DialerScheduleAclConfiguration> View { get; private set; }
            public static RightsQueryFilter<DialerScheduleAclConfiguration> Admin { get; private set; }
        }
        public enum Property
        {
            DisplayName = 0,
            Id = 1,
        }
    }
    internal class DialerScheduleAclConfigurationList : DynamicConfigurationList<DialerScheduleAclConfiguration, DialerScheduleAclConfiguration.Property>
    {
        public DialerScheduleAclConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
