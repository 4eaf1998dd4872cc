/*
 * Holds site configurations through the dynamic list base, passing the configuration manager
 * straight to it.
 */
namespace PELMEDEX.IceLib.Configuration
{
	public class SiteConfigurationList : DynamicConfigurationList<SiteConfiguration, SiteConfiguration.Property>
	{
		public SiteConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}
	}
}
