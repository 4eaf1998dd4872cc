/*
 * A DynamicConfigurationList of dialer policy set ACL objects with their Property enum, built over
 * the given ConfigurationManager; it adds nothing to its base.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerPolicySetAclConfigurationList : DynamicConfigurationList<DialerPolicySetAclConfiguration, DialerPolicySetAclConfiguration.Property>
    {
        public DialerPolicySetAclConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }
    }
}
