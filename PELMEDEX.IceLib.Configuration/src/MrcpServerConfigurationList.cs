using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.ThinBridge;
using PELMEDEX.Xml;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a list of ListConfigurationObjects of type MrcpServer.
    /// </summary>
    public class MrcpServerConfigurationList : ConfigurationList<MrcpServerConfiguration, MrcpServerConfiguration.Property>
    {
        /// <summary>
        /// A plain list of MRCP servers; all behaviour comes from the base list.
        /// </summary>
        public MrcpServerConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
        {
        }
    }
}
