/*
 * Editable list of phone registration groups; each new entry is created by passing
 * ManagedPhoneRegistrationGroupConfigurationCacheData to the base Create method.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	internal class ManagedPhoneRegistrationGroupConfigurationList : EditableConfigurationList<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property>
	{
		public ManagedPhoneRegistrationGroupConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override ManagedPhoneRegistrationGroupConfiguration CreateObjectImpl()
		{
			return Create<ManagedPhoneRegistrationGroupConfigurationCacheData>();
		}
	}
}
