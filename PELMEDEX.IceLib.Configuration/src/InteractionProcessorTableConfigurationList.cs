namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a dynamic list of Interaction Processor Table Objects
    /// </summary>
    public class InteractionProcessorTableConfigurationList : DynamicConfigurationList<InteractionProcessorTableConfiguration, InteractionProcessorTableConfiguration.Property>
    {
        /// <summary>
        /// Standard util constructor.
        /// </summary>
        /// <param name="configurationManager"></param>
        public InteractionProcessorTableConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) {}
    }
}
