namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Container for <see cref="DnisMappingsConfiguration"/> objects.
    /// </summary>
    public class DnisMappingsConfigurationContainer : ConfigurationContainer<DnisMappingsConfiguration, DnisMappingsConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DnisMappingsConfigurationContainer"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public DnisMappingsConfigurationContainer(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
