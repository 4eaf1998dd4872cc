/*
 * Declares four event attribute kinds, Resolution through ColorScheme, numbered 0 to 3.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum EventAttributeType
	{
		Resolution,
		Orientation,
		Rotation,
		ColorScheme
	}
}
