namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A standard DynamicConfigurationList that represents initialization functions in the configuration interface.
    /// </summary>
    public class InitializationFunctionConfigurationList : DynamicConfigurationList<InitializationFunctionConfiguration, InitializationFunctionConfiguration.Property>
    {
        /// <summary>
        /// Initializes the class with a given <see cref="ConfigurationManager" />.
        /// </summary>
        /// <param name="configurationManager">Specifies the <see cref="ConfigurationManager" />.</param>
        public InitializationFunctionConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }
    }
}
