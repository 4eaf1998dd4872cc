namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// List to manage voice module configurations.
    /// </summary>
    public class VoiceModuleConfigurationList : DynamicConfigurationList<VoiceModuleConfiguration, VoiceModuleConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VoiceModuleConfigurationList" /> class.
        /// This constructor is only for use by <see cref="Query{TSelectClause}" />.
        /// </summary>
        /// <param name="configurationManager">
        /// Reference to the ConfigurationManager instance.
        /// </param>
        public VoiceModuleConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
