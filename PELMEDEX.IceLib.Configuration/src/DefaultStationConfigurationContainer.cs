using PELMEDEX.IceLib.Configuration.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Class representing a configuration container of <see cref="DefaultStationConfiguration"/> objects
    /// </summary>
    public class DefaultStationConfigurationContainer : ConfigurationContainer<DefaultStationConfiguration, DefaultStationConfiguration.Property>
    {
        /// <summary>
        /// Instantiates a new DefaultStationConfigurationContainer object
        /// </summary>
        /// <param name="configurationManager"></param>
        public DefaultStationConfigurationContainer(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
