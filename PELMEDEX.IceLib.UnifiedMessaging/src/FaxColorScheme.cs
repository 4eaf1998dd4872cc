/*
 * Declares two fax color schemes, Normal (0) and Inverted (1), nothing more.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum FaxColorScheme
	{
		Normal,
		Inverted
	}
}
