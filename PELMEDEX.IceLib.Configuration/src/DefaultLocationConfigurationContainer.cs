using PELMEDEX.IceLib.Configuration.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Class representing a configuration container of <see cref="DefaultLocationConfiguration"/> objects
    /// </summary>
    public class DefaultLocationConfigurationContainer : ConfigurationContainer<DefaultLocationConfiguration, DefaultLocationConfiguration.Property>
    {
        /// <summary>
        /// Instantiates a new DefaultLocationConfigurationContainer object
        /// </summary>
        /// <param name="configurationManager"></param>
        public DefaultLocationConfigurationContainer(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
