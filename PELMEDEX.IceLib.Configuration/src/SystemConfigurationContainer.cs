namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Configuration container implementation for the SystemConfiguration object.
    /// </summary>
    public class SystemConfigurationContainer : ConfigurationContainer<SystemConfiguration, SystemConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemConfigurationContainer"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public SystemConfigurationContainer(ConfigurationManager configurationManager) 
            : base(configurationManager) 
        {
        }
    }
}
