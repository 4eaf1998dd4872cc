/*
 * Declares two fax image qualities, Standard (0) and Fine (1), nothing more.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum FaxImageQuality
	{
		Standard,
		Fine
	}
}
