/*
 * Declares four fax rotations, Normal, Right90, Rotate180 and Left90, numbered 0 to 3.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum FaxRotation
	{
		Normal,
		Right90,
		Rotate180,
		Left90
	}
}
