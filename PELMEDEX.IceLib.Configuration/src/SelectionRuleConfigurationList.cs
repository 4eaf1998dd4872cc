namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains a list of available selection rules.
    /// </summary>
    public class SelectionRuleConfigurationList : ConfigurationList<SelectionRuleConfiguration, SelectionRuleConfiguration.Property>
    {
        /// <summary>
        /// Read-only list: unlike the schedule and form lists, it has no CreateObjectImpl override.
        /// </summary>
        public SelectionRuleConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
