using PELMEDEX.IceLib.Configuration.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Class representing a configuration container of <see cref="DefaultUserConfiguration"/> objects
    /// </summary>
    public class DefaultUserConfigurationContainer : ConfigurationContainer<DefaultUserConfiguration, DefaultUserConfiguration.Property>
    {
        /// <summary>
        /// Instantiates a new DefaultUserConfigurationContainer object
        /// </summary>
        /// <param name="configurationManager"></param>
        public DefaultUserConfigurationContainer(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
