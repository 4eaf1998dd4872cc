namespace PELMEDEX.IceLib.Configuration.OCS
{
    /// <summary>
    /// Represents an office communication status message configuration object list.
    /// </summary>
    public class OfficeCommunicationServerStatusMessageConfigurationList
        : DynamicConfigurationList<OfficeCommunicationServerStatusMessageConfiguration, OfficeCommunicationServerStatusMessageConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OfficeCommunicationServerStatusMessageConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public OfficeCommunicationServerStatusMessageConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
