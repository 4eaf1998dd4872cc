/*
 * Delete outcomes; None is 0, Success is 1 and ObjectDoesNotExist is 6.
 */
namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
	internal enum DeleteOperationResultCode
	{
		None,
		Success,
		UnknownError,
		NoRights,
		Permanent,
		ExplicitReferences,
		ObjectDoesNotExist
	}
}
