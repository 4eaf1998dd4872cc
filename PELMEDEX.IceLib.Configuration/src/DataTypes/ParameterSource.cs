/*
 * Parameter source options; None is 0, and Null is the named member 3, not a null reference.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum ParameterSource
	{
		None,

		FixedToDefault,

		UserSupplied,

		Null
	}
}
