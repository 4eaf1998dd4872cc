/*
 * Represents the cached ACL data for one dialer campaign as a ListConfigurationObject and
 * publishes the campaign rights filters. The constructor hands cacheData.Id to the base before
 * storing the data, so a null cacheData fails there. Rights holds fourteen RightsQueryFilter
 * instances created once by its static constructor; most come in View/Modify pairs for one area of
 * campaign settings, plus a general View and an Admin filter.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerCampaignAclConfiguration : ListConfigurationObject
    {
        internal DialerCampaignAclConfiguration(DialerCampaignAclConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _cacheData = cacheData;
        }

        private DialerCampaignAclConfigurationCacheData _cacheData;
        /// <summary>
        /// Swaps in new cache data under a lock taken on the instance being replaced; after the
        /// swap, later setters lock the new instance instead. The cast throws InvalidCastException
        /// for any other ICacheData type, and if null is stored, the next set throws when it tries
        /// to lock on null.
        /// </summary>
        internal override ICacheData CacheData
        {
            get { return _cacheData; }
            set { lock (_cacheData) { _cacheData = (DialerCampaignAclConfigurationCacheData)value; } }
        }

        /// <summary>
        /// Property is the second type argument of DialerCampaignAclConfigurationList; it lists
        /// only DisplayName and Id.
        /// </summary>
        public enum Property
        {
            DisplayName,
            Id,
        }

        public static class Rights
        {
            /// <summary>
            /// Runs once, before the first access to any Rights member, so every filter exists by
            /// the time a caller reads it and each read returns the same instance. For most filters
            /// the Xml text matches the property name, but View uses "ViewRight" and Admin uses
            /// "AdminRightDialerCampaigns".
            /// </summary>
            static Rights()
            {
                // The Xml text "ViewRight" is the same as that of the View filter in the call list
                // and policy set ACL classes; only the generic type argument tells them apart.
                View = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ViewRight"
                };
                
                ViewCampaignList = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ViewCampaignList"
                };

                ModifyCampaignList = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ModifyCampaignList"
                };

                ViewCampaignStatus = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ViewCampaignStatus"
                };

                ModifyCampaignStatus = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ModifyCampaignStatus"
                };

                ViewCampaignsAutomaticTimezoneMapping = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ViewCampaignsAutomaticTimezoneMapping"
                };

                ModifyCampaignsAutomaticTimezoneMapping = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ModifyCampaignsAutomaticTimezoneMapping"
                };

                ViewCampaignsLineSettings = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ViewCampaignsLineSettings"
                };

                ModifyCampaignsLineSettings = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ModifyCampaignsLineSettings"
                };

                ViewCampaignsMaxLinesPerCampaign = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ViewCampaignsMaxLinesPerCampaign"
                };

                ModifyCampaignsMaxLinesPerCampaign = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ModifyCampaignsMaxLinesPerCampaign"
                };

                ViewCampaignsAgentlessCallingMode = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ViewCampaignsAgentlessCallingMode"
                };

                ModifyCampaignsAgentlessCallingMode = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "ModifyCampaignsAgentlessCallingMode"
                };

                Admin = new RightsQueryFilter<DialerCampaignAclConfiguration>()
                {
                    Xml = "AdminRightDialerCampaigns"
                };
            }

            /// <summary>
            /// The setters are private and are assigned only in the static constructor, so these
            /// filters act as read-only shared instances for all callers.
            /// </summary>
            public static RightsQueryFilter<DialerCampaignAclConfiguration> View { get; private set; }
            public static RightsQueryFilter<DialerCampaignAclConfiguration> ViewCampaignStatus { get; private set; }
            public static RightsQueryFilter<DialerCampaignAclConfiguration> ModifyCampaignStatus { get; private set; }

            public static RightsQueryFilter<DialerCampaignAclConfiguration> ViewCampaignList { get; private set; }
            public static RightsQueryFilter<DialerCampaignAclConfiguration> ModifyCampaignList { get; private set; }

            public static RightsQueryFilter<DialerCampaignAclConfiguration> ViewCampaignsAutomaticTimezoneMapping { get; private set; }
            public static RightsQueryFilter<DialerCampaignAclConfiguration> ModifyCampaignsAutomaticTimezoneMapping { get; private set; }

            public static RightsQueryFilter<DialerCampaignAclConfiguration> ViewCampaignsLineSettings { get; private set; }
            public static RightsQueryFilter<DialerCampaignAclConfiguration> ModifyCampaignsLineSettings { get; private set; }

            public static RightsQueryFilter<DialerCampaignAclConfiguration> ViewCampaignsMaxLinesPerCampaign { get; private set; }
            public static RightsQueryFilter<DialerCampaignAclConfiguration> ModifyCampaignsMaxLinesPerCampaign { get; private set; }

            public static RightsQueryFilter<DialerCampaignAclConfiguration> ViewCampaignsAgentlessCallingMode { get; private set; }
            public static RightsQueryFilter<DialerCampaignAclConfiguration> ModifyCampaignsAgentlessCallingMode { get; private set; }

            public static RightsQueryFilter<DialerCampaignAclConfiguration> Admin { get; private set; }
        }
    }
}
