namespace PELMEDEX.IceLib.Configuration.Optimizer
{
    /// <summary>
    /// Represents an optimizer scheduling unit configuration object list.
    /// </summary>
    public class OptimizerSchedulingUnitConfigurationList
        : DynamicConfigurationList<OptimizerSchedulingUnitConfiguration, OptimizerSchedulingUnitConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizerSchedulingUnitConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public OptimizerSchedulingUnitConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
