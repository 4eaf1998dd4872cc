/*
 * Workstation is 0 and StandAlonePhone is 1, the opposite of StationType's numbering for those
 * names.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	internal enum ManagedPhoneType
	{
		Workstation,

		StandAlonePhone
	}
}
