/*
 * Holds obsolete Smdi port configurations through the dynamic list base; the Obsolete attribute
 * makes every use of it raise a compiler warning.
 */
using System;

namespace PELMEDEX.IceLib.Configuration
{
	[Obsolete("SmdiPortConfigurationList is no longer used.")]
	public class SmdiPortConfigurationList : DynamicConfigurationList<SmdiPortConfiguration, SmdiPortConfiguration.Property>
	{
		public SmdiPortConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}
	}
}
