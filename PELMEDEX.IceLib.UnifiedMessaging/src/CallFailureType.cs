/*
 * Declares three call failure values, Busy, NoAnswer and NoFax, numbered 0 to 2.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum CallFailureType
	{
		Busy,
		NoAnswer,
		NoFax
	}
}
