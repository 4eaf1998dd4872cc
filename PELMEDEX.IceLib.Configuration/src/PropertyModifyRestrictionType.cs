/*
 * Property modify restrictions; None is 0 and ReadOnlyForceSend is 3.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal enum PropertyModifyRestrictionType
	{
		None,

		CreateOnly,

		ReadOnly,

		ReadOnlyForceSend
	}
}
