namespace PELMEDEX.IceLib.Configuration.OCS
{
    /// <summary>
    /// Represents an office communication active directory configuration object list.
    /// </summary>
    public class OfficeCommunicationServerActiveDirectoryConfigurationList
        : DynamicConfigurationList<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OfficeCommunicationServerActiveDirectoryConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public OfficeCommunicationServerActiveDirectoryConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
