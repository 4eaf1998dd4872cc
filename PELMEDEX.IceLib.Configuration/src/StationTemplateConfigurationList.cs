using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents configuration StationTemplateList.
    /// </summary>
    public class StationTemplateConfigurationList : EditableConfigurationList<StationTemplateConfiguration, StationTemplateConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the StationTemplateConfigurationList class.
        /// </summary>
        /// <param name="configurationManager">The ConfigurationManager that is associated with this list.</param>
        public StationTemplateConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates the default object for the object list
        /// </summary>
        /// <returns>StationTemplateConfiguration object</returns>
        internal override StationTemplateConfiguration CreateObjectImpl()
        {
            // The type argument selects the cache data class for new templates. It must match what
            // the constructor and CacheData setter accept.
            return Create<StationTemplateConfigurationCacheData>();
        }
    }
}
