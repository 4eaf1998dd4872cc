/*
 * Declares three fax delivery choices, Immediate, OffPeak and Scheduled, numbered 0 to 2.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum FaxDeliveryType
	{
		Immediate,
		OffPeak,
		Scheduled
	}
}
