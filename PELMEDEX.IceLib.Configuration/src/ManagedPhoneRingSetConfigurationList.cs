/*
 * Editable list of phone ring sets; each new entry is produced by the base Create method from a
 * ManagedPhoneRingSetConfigurationCacheData.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	internal class ManagedPhoneRingSetConfigurationList : EditableConfigurationList<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property>
	{
		public ManagedPhoneRingSetConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override ManagedPhoneRingSetConfiguration CreateObjectImpl()
		{
			return Create<ManagedPhoneRingSetConfigurationCacheData>();
		}
	}
}
