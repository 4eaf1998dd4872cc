namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a list of <see cref="FeatureLicenseConfiguration"/>s.
    /// </summary>
    public class FeatureLicenseConfigurationList : ConfigurationList<FeatureLicenseConfiguration, FeatureLicenseConfiguration.Property>
    {
        /// <summary>
        /// This constructor creates a <see cref="FeatureLicenseConfigurationList"/> with a <see cref="ConfigurationManager"/>.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager"/> used to get configuration data for the list.</param>
        public FeatureLicenseConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }
    }
}
