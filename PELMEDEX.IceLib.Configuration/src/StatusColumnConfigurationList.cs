using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The list class that is tuned for StatusColumnConfiguration objects.
    /// </summary>
    public class StatusColumnConfigurationList : DynamicConfigurationList<StatusColumnConfiguration, StatusColumnConfiguration.Property>
    {

        /// <summary>
        /// Initializes a new instance of the StatusColumnConfigurationList class.
        /// </summary>
        /// <param name="configurationManager">The ConfigurationManager that is associated with this list.</param>
        public StatusColumnConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
