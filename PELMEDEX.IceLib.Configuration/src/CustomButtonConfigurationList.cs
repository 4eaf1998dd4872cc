using PELMEDEX.IceLib.Configuration.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Class representing a configuration list of <see cref="CustomButtonConfiguration"/> objects
    /// </summary>
    public class CustomButtonConfigurationList : EditableConfigurationList<CustomButtonConfiguration, CustomButtonConfiguration.Property>
    {
        /// <summary>
        /// Instantiates a new CustomButtonConfigurationList object
        /// </summary>
        /// <param name="configurationManager"></param>
        public CustomButtonConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }


        internal override CustomButtonConfiguration CreateObjectImpl()
        {
            // Builds the new button from fresh cache data of the button type.
            return Create<CustomButtonConfigurationCacheData>();
        }
    }
}
