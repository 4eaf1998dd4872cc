using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Singleton container of a set of the Server report configuration options.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    /// <pubsub>C</pubsub>
    [ConfigurationType(InternalAdminObjectType.ReportingParameters)]
    public class ServerReportConfigurationConfigurationContainer : ConfigurationContainer<ServerReportConfigurationConfiguration, ServerReportConfigurationConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerReportConfigurationConfigurationContainer">ServerReportConfigurationConfigurationContainer</see> class.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager">ConfigurationManager</see> used to read the container.</param>
        public ServerReportConfigurationConfigurationContainer(ConfigurationManager configurationManager) :
            base(configurationManager)
        {
        }
    }
}
