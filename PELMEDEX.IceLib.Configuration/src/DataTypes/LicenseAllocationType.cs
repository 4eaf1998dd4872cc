/*
 * Two allocation modes; Assignable is 0 and so is the default value.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum LicenseAllocationType
	{
		Assignable,

		Concurrent
	}
}
