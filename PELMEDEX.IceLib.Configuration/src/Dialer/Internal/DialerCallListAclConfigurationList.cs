/*
 * A DynamicConfigurationList of dialer call list ACL objects with their Property enum, built over
 * the given ConfigurationManager; it adds nothing to its base.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerCallListAclConfigurationList : DynamicConfigurationList<DialerCallListAclConfiguration, DialerCallListAclConfiguration.Property>
    {
        public DialerCallListAclConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }
    }
}
