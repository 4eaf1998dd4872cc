namespace PELMEDEX.IceLib.Configuration
{
    using PELMEDEX.IceLib.Configuration.DataTypes;

    /// <summary>
    /// Implements the ConfigurationObject list.
    /// </summary>
    public class StructuredParameterConfigurationList : EditableConfigurationList<StructuredParameterConfiguration, StructuredParameterConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StructuredParameterConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public StructuredParameterConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates a new instance of the configuration object for use in the transaction.
        /// </summary>
        /// <returns>ConfigurationObject</returns>
        internal override StructuredParameterConfiguration CreateObjectImpl()
        {
            // The cache data type must match this list's item type.
            return Create<StructuredParameterConfigurationCacheData>();
        }
    }
}
