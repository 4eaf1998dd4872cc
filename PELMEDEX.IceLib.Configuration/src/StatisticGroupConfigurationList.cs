using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents configuration StatisticGroupList.
    /// </summary>
    internal class StatisticGroupConfigurationList : EditableConfigurationList<StatisticGroupConfiguration, StatisticGroupConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the StatisticGroupConfigurationList class.
        /// </summary>
        /// <param name="configurationManager">The ConfigurationManager that is associated with this list.</param>
        public StatisticGroupConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates the default object for the object list
        /// </summary>
        /// <returns>StatisticGroupConfiguration object</returns>
        internal override StatisticGroupConfiguration CreateObjectImpl()
        {
            // The type argument selects the cache data class for new statistic groups. It must
            // match what the constructor and CacheData setter accept.
            return Create<StatisticGroupConfigurationCacheData>();
        }
    }
}
