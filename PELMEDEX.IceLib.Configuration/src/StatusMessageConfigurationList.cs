namespace PELMEDEX.IceLib.Configuration
{
    using PELMEDEX.IceLib.Configuration.DataTypes;

    /// <summary>
    /// Implements the ConfigurationObject list.
    /// </summary>
    public class StatusMessageConfigurationList : EditableConfigurationList<StatusMessageConfiguration, StatusMessageConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusMessageConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public StatusMessageConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates a new instance of the configuration object for use in the transaction.
        /// </summary>
        /// <returns>ConfigurationObject</returns>
        internal override StatusMessageConfiguration CreateObjectImpl()
        {
            // The cache data type chosen here decides which configuration object the transaction
            // creates, so it must match this list's item type.
            return Create<StatusMessageConfigurationCacheData>();
        }
    }
}
