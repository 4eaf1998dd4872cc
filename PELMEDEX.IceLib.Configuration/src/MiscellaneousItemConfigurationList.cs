using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.ThinBridge;
using PELMEDEX.Xml;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
	/// Represents a list of ListConfigurationObjects of type MiscellaneousItem.
	/// </summary>
	public class MiscellaneousItemConfigurationList : DynamicConfigurationList<MiscellaneousItemConfiguration, MiscellaneousItemConfiguration.Property>
	{
		/// <summary>
		/// Dynamic list of miscellaneous items; all behaviour comes from the base list.
		/// </summary>
		public MiscellaneousItemConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}
	}
}
