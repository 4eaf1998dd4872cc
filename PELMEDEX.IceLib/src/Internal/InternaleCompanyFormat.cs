/*
 * Company display format choices, numbered 0, 1 and 2 in order.
 */
namespace PELMEDEX.IceLib.Internal
{
	internal enum InternaleCompanyFormat
	{
		eCompanyFormat_IADefault,
		eCompanyFormat_Included,
		eCompanyFormat_NotIncluded
	}
}
