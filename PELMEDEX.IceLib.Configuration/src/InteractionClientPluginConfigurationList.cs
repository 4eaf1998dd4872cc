namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A standard DynamicConfigurationList that represents interaction client plugins in the configuration interface.
    /// </summary>
    public class InteractionClientPluginConfigurationList : DynamicConfigurationList<InteractionClientPluginConfiguration, InteractionClientPluginConfiguration.Property>
    {
        /// <summary>
        /// Initializes the class with a given <see cref="ConfigurationManager" />.
        /// </summary>
        /// <param name="configurationManager">Specifies the <see cref="ConfigurationManager" />.</param>
        public InteractionClientPluginConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }
    }
}
