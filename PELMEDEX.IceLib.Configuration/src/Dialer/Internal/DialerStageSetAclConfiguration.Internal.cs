/*
 * Keeps one dialer stage set ACL entry as cache data and supplies the View and Admin right names
 * that filter queries for it. It also adds a list type over its DisplayName/Id property enum. The
 * base receives the Id from the cache data at construction, and the CacheData setter swaps in new
 * data under a lock.
 */
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerStageSetAclConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// cacheData.Id is read for the base call, so null cacheData throws here.
        /// </summary>
        internal DialerStageSetAclConfiguration(DialerStageSetAclConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private DialerStageSetAclConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is on the outgoing instance. Cache data of a different type throws
                // InvalidCastException at the cast.
                lock (_CacheData)
                {
                    _CacheData = (DialerStageSetAclConfigurationCacheData)value;
                }
            }
        }
        
        public static class Rights
        {
            /// <summary>
            /// Sets both filters once, before either is first read.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<DialerStageSetAclConfiguration> { Xml = "ViewRight" };
                Admin = new RightsQueryFilter<DialerStageSetAclConfiguration> { Xml = "AdminRightDialerStageSets" };
            }
            public static RightsQueryFilter<DialerStageSetAclConfiguration> View { get; private set; }
            public static RightsQueryFilter<DialerStageSetAclConfiguration> Admin { get; private set; }
        }
        public enum Property
        {
            DisplayName = 0,
            Id = 1,
        }
    }
    internal class DialerStageSetAclConfigurationList : DynamicConfigurationList<DialerStageSetAclConfiguration, DialerStageSetAclConfiguration.Property>
    {
        public DialerStageSetAclConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
