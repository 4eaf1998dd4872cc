/*
 * Represents one dialer skill set ACL entry backed by cache data, with View and Admin right names
 * for filtering queries. It adds a list type that works over the DisplayName/Id property enum. The
 * Id comes from the cache data when the entry is built, and the CacheData setter replaces that
 * data while holding a lock.
 */
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerSkillSetAclConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Because cacheData.Id is read for the base constructor, passing null throws a
        /// NullReferenceException.
        /// </summary>
        internal DialerSkillSetAclConfiguration(DialerSkillSetAclConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private DialerSkillSetAclConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks the instance about to be replaced. The cast throws InvalidCastException
                // for cache data of any other type.
                lock (_CacheData)
                {
                    _CacheData = (DialerSkillSetAclConfigurationCacheData)value;
                }
            }
        }
        
        public static class Rights
        {
            /// <summary>
            /// Runs once, before the first read of View or Admin.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<DialerSkillSetAclConfiguration> { Xml = "ViewRight" };
                Admin = new RightsQueryFilter<DialerSkillSetAclConfiguration> { Xml = "AdminRightDialerSkillSets" };
            }
            public static RightsQueryFilter<DialerSkillSetAclConfiguration> View { get; private set; }
            public static RightsQueryFilter<DialerSkillSetAclConfiguration> Admin { get; private set; }
        }
        public enum Property
        {
            DisplayName = 0,
            Id = 1,
        }
    }
    internal class DialerSkillSetAclConfigurationList : DynamicConfigurationList<DialerSkillSetAclConfiguration, DialerSkillSetAclConfiguration.Property>
    {
        public DialerSkillSetAclConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
