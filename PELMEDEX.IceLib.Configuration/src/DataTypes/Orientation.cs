/*
 * Page orientations; None is 0 and is the default value.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum Orientation
	{
		None,

		Portrait,

		Landscape
	}
}
