/*
 * Registration group kinds; Regular is 0 and therefore the default value.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	internal enum ManagedPhoneRegistrationGroupType
	{
		Regular,

		External
	}
}
