/*
 * Supplies the editable list for managed station template appearances: CreateObjectImpl builds
 * each new object through the base Create helper with the template cache-data type.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class ManagedStationTemplateAppearanceConfigurationList : EditableConfigurationList<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>
	{
		public ManagedStationTemplateAppearanceConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		internal override ManagedStationTemplateAppearanceConfiguration CreateObjectImpl()
		{
			return Create<ManagedStationTemplateAppearanceConfigurationCacheData>();
		}
	}
}
