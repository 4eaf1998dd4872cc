using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A collection of <see cref="Configuration.SipBridgeConfiguration">SipBridgeConfiguration</see> objects.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    /// <pubsub>C</pubsub>
    [ConfigurationType(InternalAdminObjectType.LineSideOptions)]
    public class SipBridgeConfigurationList : ConfigurationList<SipBridgeConfiguration, SipBridgeConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SipBridgeConfigurationList">SipBridgeConfigurationList</see> class.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager">ConfigurationManager</see> used to reference the <see cref="PELMEDEX.IceLib.Connection.Session">Session</see>.</param>
        public SipBridgeConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
