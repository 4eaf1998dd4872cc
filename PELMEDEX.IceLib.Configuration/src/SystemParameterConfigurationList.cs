namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Implements the ConfigurationObject list.
    /// </summary>
    public class SystemParameterConfigurationList : DynamicConfigurationList<SystemParameterConfiguration, SystemParameterConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemParameterConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public SystemParameterConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
