namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// List to manage web services parameter configurations.
    /// </summary>
    public class WebServicesParameterConfigurationList : DynamicConfigurationList<WebServicesParameterConfiguration, WebServicesParameterConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebServicesParameterConfigurationList" /> class.
        /// This constructor is only for use by <see cref="Query{TSelectClause}" />.
        /// </summary>
        /// <param name="configurationManager">
        /// Reference to the ConfigurationManager instance.
        /// </param>
        public WebServicesParameterConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
        {
        }
    }
}
