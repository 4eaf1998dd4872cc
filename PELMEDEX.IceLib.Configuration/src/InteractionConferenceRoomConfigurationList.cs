namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A standard DynamicConfigurationList that represents interaction conference room in the configuration interface.
    /// </summary>
    public class InteractionConferenceRoomConfigurationList : DynamicConfigurationList<InteractionConferenceRoomConfiguration, InteractionConferenceRoomConfiguration.Property>
    {
        /// <summary>
        /// Initializes the class with a given <see cref="ConfigurationManager" />.
        /// </summary>
        /// <param name="configurationManager">Specifies the <see cref="ConfigurationManager" />.</param>
        public InteractionConferenceRoomConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }
    }
}
