namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a list of <see cref="FaxGroupConfiguration"/>s.
    /// </summary>
    public class FaxGroupConfigurationList : DynamicConfigurationList<FaxGroupConfiguration, FaxGroupConfiguration.Property>
    {
        /// <summary>
        /// This constructor creates a <see cref="FaxGroupConfigurationList"/> with a <see cref="ConfigurationManager"/>.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager"/> used to get configuration data for the list.</param>
        public FaxGroupConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }
    }
}
