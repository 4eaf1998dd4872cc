namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents configuration StationGroupList.
    /// </summary>
    public class StationGroupConfigurationList : DynamicConfigurationList<StationGroupConfiguration, StationGroupConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the StationGroupConfigurationList class.
        /// </summary>
        /// <param name="configurationManager">The ConfigurationManager that is associated with this list.</param>
        public StationGroupConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
