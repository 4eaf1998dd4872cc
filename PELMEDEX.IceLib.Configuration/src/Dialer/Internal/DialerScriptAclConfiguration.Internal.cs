/*
 * Holds one dialer script ACL entry as cache data and gives the View and Admin right names used to
 * filter queries on such entries. It also adds a list type keyed by the two-member Property enum.
 * Construction takes the Id from the cache data, and the CacheData setter swaps the data under a
 * lock.
 */
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerScriptAclConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// The base call reads cacheData.Id, so a null argument throws before the field is
        /// assigned.
        /// </summary>
        internal DialerScriptAclConfiguration(DialerScriptAclConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private DialerScriptAclConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock guards the current instance, not the new one. A value of another cache
                // data type fails the cast with InvalidCastException.
                lock (_CacheData)
                {
                    _CacheData = (DialerScriptAclConfigurationCacheData)value;
                }
            }
        }
        
        public static class Rights
        {
            /// <summary>
            /// Only View and Admin are set, once, here.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<DialerScriptAclConfiguration> { Xml = "ViewRight" };
                Admin = new RightsQueryFilter<DialerScriptAclConfiguration> { Xml = "AdminRightDialerScripts" };
            }
            public static RightsQueryFilter<DialerScriptAclConfiguration> View { get; private set; }
            public static RightsQueryFilter<DialerScriptAclConfiguration> Admin { get; private set; }
        }
        public enum Property
        {
            DisplayName = 0,
            Id = 1,
        }
    }
    internal class DialerScriptAclConfigurationList : DynamicConfigurationList<DialerScriptAclConfiguration, DialerScriptAclConfiguration.Property>
    {
        public DialerScriptAclConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
