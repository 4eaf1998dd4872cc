/*
 * Holds SMS broker configurations through the dynamic list base, handing it the configuration
 * manager.
 */
namespace PELMEDEX.IceLib.Configuration
{
	public class SmsBrokerConfigurationList : DynamicConfigurationList<SmsBrokerConfiguration, SmsBrokerConfiguration.Property>
	{
		public SmsBrokerConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}
	}
}
