/*
 * Serializes the alert-set stop-watch request, which has no fields of its own; sending and reading
 * only run the base Request logic, and nothing follows the header.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertSetStopWatchRequest : Request
	{
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertSetStopWatch; }
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(! base.SendTo(session, writer))
			{
				return false;
			}

			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>
		/// Consumes no bytes, so whatever the base ReadFrom leaves in the stream stays unread.
		/// </summary>
		internal AlertSetStopWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			return this;
		}
	}
}
