/*
 * A DynamicConfigurationList of dialer campaign ACL objects with their Property enum, built over
 * the given ConfigurationManager; it adds nothing to its base.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerCampaignAclConfigurationList : DynamicConfigurationList<DialerCampaignAclConfiguration, DialerCampaignAclConfiguration.Property>
    {
        public DialerCampaignAclConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }
    }
}
