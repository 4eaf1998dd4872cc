/*
 * Declares seven fax status values, None (0) through Failed (6), in declaration order.
 */
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public enum FaxStatusCode
	{
		None,
		Holding,
		QueuedForSend,
		Connecting,
		Transmitting,
		Successful,
		Failed
	}
}
