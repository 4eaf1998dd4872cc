namespace PELMEDEX.IceLib.Configuration
{
    using PELMEDEX.IceLib.Configuration.DataTypes;

    /// <summary>
    /// Implements the ConfigurationObject list.
    /// </summary>
    public class StreamingAudioMonitorProfileConfigurationList : EditableConfigurationList<StreamingAudioMonitorProfileConfiguration, StreamingAudioMonitorProfileConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamingAudioMonitorProfileConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public StreamingAudioMonitorProfileConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates a new instance of the configuration object for use in the transaction.
        /// </summary>
        /// <returns>ConfigurationObject</returns>
        internal override StreamingAudioMonitorProfileConfiguration CreateObjectImpl()
        {
            // The cache data type decides which object is created and must match the list's item
            // type.
            return Create<StreamingAudioMonitorProfileConfigurationCacheData>();
        }
    }
}
