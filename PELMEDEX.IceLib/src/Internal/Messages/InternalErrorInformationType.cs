/*
 * Kinds of error information: Wrapupcode fixed at 0, Skill at 1.
 */
namespace PELMEDEX.IceLib.Internal.Messages
{
	internal enum InternalErrorInformationType
	{
		Wrapupcode=0,
		Skill=1,
	}
}
