using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The list class that is tuned for StationConfiguration objects.
    /// </summary>
    public class StationConfigurationList : EditableConfigurationList<StationConfiguration, StationConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the StationConfigurationList class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager instance that corresponds to the list.</param>
        public StationConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates the default object for the object list
        /// </summary>
        /// <returns>StationConfiguration object</returns>
        internal override StationConfiguration CreateObjectImpl()
        {
            // The type argument selects the cache data class for new stations. It must match the
            // type the StationConfiguration constructor and CacheData setter accept.
            return Create<StationConfigurationCacheData>();
        }
    } // StationConfigurationList
}
