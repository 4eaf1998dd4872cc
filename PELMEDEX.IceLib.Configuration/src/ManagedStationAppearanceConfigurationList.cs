/*
 * Supplies the editable list for managed station appearances: CreateObjectImpl asks the base
 * Create helper for a new object backed by the matching cache-data type.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class ManagedStationAppearanceConfigurationList : EditableConfigurationList<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>
	{
		public ManagedStationAppearanceConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		internal override ManagedStationAppearanceConfiguration CreateObjectImpl()
		{
			return Create<ManagedStationAppearanceConfigurationCacheData>();
		}
	}
}
