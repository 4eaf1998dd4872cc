/*
 * Declares three fax orientations, Normal, HorizontalFlip and VerticalFlip, numbered 0 to 2.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum FaxOrientation
	{
		Normal,
		HorizontalFlip,
		VerticalFlip
	}
}
