/*
 * Represents the cached ACL data for one dialer policy set as a ListConfigurationObject and
 * publishes six rights filters, built once in a static constructor. Cache data is held and swapped
 * the same way as in the other dialer ACL classes: the base gets cacheData.Id, and the CacheData
 * setter casts the new value and replaces the stored object under a lock on the old one.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerPolicySetAclConfiguration : ListConfigurationObject
    {
        internal DialerPolicySetAclConfiguration(DialerPolicySetAclConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _cacheData = cacheData;
        }

        private DialerPolicySetAclConfigurationCacheData _cacheData;
        internal override ICacheData CacheData
        {
            get { return _cacheData; }
            set { lock (_cacheData) { _cacheData = (DialerPolicySetAclConfigurationCacheData)value; } }
        }

        public enum Property
        {
            DisplayName,
            Id,
        }

        public static class Rights
        {
            static Rights()
            {
                View = new RightsQueryFilter<DialerPolicySetAclConfiguration>()
                {
                    Xml = "ViewRight"
                };

                // These property names are shorter than their Xml text: ViewPolicySetCustomHandler
                // maps to "ViewPolicySetsBehaviorTypeCustomHandler", and the event log pair
                // follows the same pattern, so match rights by the Xml string, not by the property
                // name.
                ViewPolicySetCustomHandler = new RightsQueryFilter<DialerPolicySetAclConfiguration>()
                {
                    Xml = "ViewPolicySetsBehaviorTypeCustomHandler"
                };

                ModifyPolicySetCustomHandler = new RightsQueryFilter<DialerPolicySetAclConfiguration>()
                {
                    Xml = "ModifyPolicySetsBehaviorTypeCustomHandler"
                };

                ViewPolicySetEventLog = new RightsQueryFilter<DialerPolicySetAclConfiguration>()
                {
                    Xml = "ViewPolicySetsBehaviorTypeEventLog"
                };

                ModifyPolicySetEventLog = new RightsQueryFilter<DialerPolicySetAclConfiguration>()
                {
                    Xml = "ModifyPolicySetsBehaviorTypeEventLog"
                };

                Admin = new RightsQueryFilter<DialerPolicySetAclConfiguration>()
                {
                    Xml = "AdminRightDialerPolicySets"
                };
            }

            public static RightsQueryFilter<DialerPolicySetAclConfiguration> View { get; private set; }

            public static RightsQueryFilter<DialerPolicySetAclConfiguration> ViewPolicySetCustomHandler { get; private set; }
            public static RightsQueryFilter<DialerPolicySetAclConfiguration> ModifyPolicySetCustomHandler { get; private set; }
            public static RightsQueryFilter<DialerPolicySetAclConfiguration> ViewPolicySetEventLog { get; private set; }
            public static RightsQueryFilter<DialerPolicySetAclConfiguration> ModifyPolicySetEventLog { get; private set; }

            /// <summary>
            /// Like the other Rights members, it is assigned only in the static constructor; its
            /// Xml text is "AdminRightDialerPolicySets".
            /// </summary>
            public static RightsQueryFilter<DialerPolicySetAclConfiguration> Admin { get; private set; }
        }
    }
}
