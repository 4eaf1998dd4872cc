/*
 * Media levels; None is 0 and Media3 is 3, so each member's number equals its level.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum MediaLevel
	{
		None,

		Media1,

		Media2,

		Media3
	}
}
