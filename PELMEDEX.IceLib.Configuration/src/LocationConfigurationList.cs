namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The <see cref="LocationConfigurationList"/> class represents a list of <see cref="LocationConfiguration"/> objects.
    /// </summary>
    public class LocationConfigurationList : DynamicConfigurationList<LocationConfiguration, LocationConfiguration.Property>
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="configurationManager">Manager object used to dispatch requests.</param>
        public LocationConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
