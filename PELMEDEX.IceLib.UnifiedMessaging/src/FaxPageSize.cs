/*
 * Declares three fax page sizes, Letter, Legal and A4, numbered 0 to 2.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum FaxPageSize
	{
		Letter,
		Legal,
		A4
	}
}
