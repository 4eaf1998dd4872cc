namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
	/// The <see cref="LineGroupConfigurationList"/> class represents a list of <see cref="LineGroupConfiguration"/> objects.
    /// </summary>
    public class LineGroupConfigurationList : DynamicConfigurationList<LineGroupConfiguration, LineGroupConfiguration.Property>
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="configurationManager">Manager object used to dispatch requests.</param>
        public LineGroupConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
