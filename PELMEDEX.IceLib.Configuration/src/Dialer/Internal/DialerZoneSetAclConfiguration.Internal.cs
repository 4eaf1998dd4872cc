/*
 * Wraps one dialer zone set ACL entry around its cache data, exposes the View and Admin right
 * names for filtering queries, and adds a list type bound to the DisplayName/Id property enum. The
 * Id is set from the cache data at construction, and a lock guards later replacement of that data.
 */
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerZoneSetAclConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// A null cacheData throws here because its Id feeds the base constructor.
        /// </summary>
        internal DialerZoneSetAclConfiguration(DialerZoneSetAclConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private DialerZoneSetAclConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks the instance being replaced. Any other cache data type fails the cast with
                // InvalidCastException.
                lock (_CacheData)
                {
                    _CacheData = (DialerZoneSetAclConfigurationCacheData)value;
                }
            }
        }
        
        public static class Rights
        {
            /// <summary>
            /// Runs once, before View or Admin is first used.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<DialerZoneSetAclConfiguration> { Xml = "ViewRight" };
                Admin = new RightsQueryFilter<DialerZoneSetAclConfiguration> { Xml = "AdminRightDialerZoneSets" };
            }
            public static RightsQueryFilter<DialerZoneSetAclConfiguration> View { get; private set; }
            public static RightsQueryFilter<DialerZoneSetAclConfiguration> Admin { get; private set; }
        }
        public enum Property
        {
            DisplayName = 0,
            Id = 1,
        }
    }
    internal class DialerZoneSetAclConfigurationList : DynamicConfigurationList<DialerZoneSetAclConfiguration, DialerZoneSetAclConfiguration.Property>
    {
        public DialerZoneSetAclConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
