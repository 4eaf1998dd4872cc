/*
 * Targets a license can apply to; None is 0 and All is 4.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum LicenseAppliesToType
	{
		None,

		UsersAndStations,

		Stations,

		Users,

		All
	}
}
