namespace PELMEDEX.IceLib.Configuration.ProcessAutomation
{
    /// <summary>
    /// Represents an process configuration object list.
    /// </summary>
    public class ProcessConfigurationList
        : DynamicConfigurationList<ProcessConfiguration, ProcessConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public ProcessConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
