/*
 * Wraps one dialer rule set ACL entry around its cache data and exposes the right names used to
 * filter queries on it. It also adds a list type that queries such entries through a configuration
 * manager. The entry's Id is taken from the cache data at construction, and the CacheData property
 * lets that data be swapped later under a lock. Only DisplayName and Id can be named as
 * properties.
 */
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerRuleSetAclConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Reads cacheData.Id before the field is set, so a null cacheData fails here with a
        /// NullReferenceException.
        /// </summary>
        internal DialerRuleSetAclConfiguration(DialerRuleSetAclConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private DialerRuleSetAclConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is taken on the instance being replaced. The cast throws
                // InvalidCastException if value is any other ICacheData type.
                lock (_CacheData)
                {
                    _CacheData = (DialerRuleSetAclConfigurationCacheData)value;
                }
            }
        }
        
        public static class Rights
        {
            /// <summary>
            /// Runs once, before any Rights member is first used, and the private setters mean
            /// these filters are set only here. View uses the shared "ViewRight" name, while the
            /// other five name rights specific to rule sets.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<DialerRuleSetAclConfiguration> { Xml = "ViewRight" };
                ViewRuleSetCustomHandler = new RightsQueryFilter<DialerRuleSetAclConfiguration> { Xml = "ViewRuleSetsActionTypeCustomHandler" };
                ModifyRuleSetCustomHandler = new RightsQueryFilter<DialerRuleSetAclConfiguration> { Xml = "ModifyRuleSetsActionTypeCustomHandler" };
                ViewRuleSetEventLog = new RightsQueryFilter<DialerRuleSetAclConfiguration> { Xml = "ViewRuleSetsEventLog" };
                ModifyRuleSetEventLog = new RightsQueryFilter<DialerRuleSetAclConfiguration> { Xml = "ModifyRuleSetsEventLog" };
                Admin = new RightsQueryFilter<DialerRuleSetAclConfiguration> { Xml = "AdminRightDialerRuleSets" };
            }
            public static RightsQueryFilter<DialerRuleSetAclConfiguration> View { get; private set; }
            public static RightsQueryFilter<DialerRuleSetAclConfiguration> ViewRuleSetCustomHandler { get; private set; }
            public static RightsQueryFilter<DialerRuleSetAclConfiguration> ModifyRuleSetCustomHandler { get; private set; }
            public static RightsQueryFilter<DialerRuleSetAclConfiguration> ViewRuleSetEventLog { get; private set; }
            public static RightsQueryFilter<DialerRuleSetAclConfiguration> ModifyRuleSetEventLog { get; private set; }
            public static RightsQueryFilter<DialerRuleSetAclConfiguration> Admin { get; private set; }
        }
        public enum Property
        {
            DisplayName = 0,
            Id = 1,
        }
    }
    internal class DialerRuleSetAclConfigurationList : DynamicConfigurationList<DialerRuleSetAclConfiguration, DialerRuleSetAclConfiguration.Property>
    {
        public DialerRuleSetAclConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
