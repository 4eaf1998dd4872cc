/*
 * Reply to the alert-set stop-watch request, using the same message id, with no body beyond the
 * base Response.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertSetStopWatchResponse : Response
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
			return ReadFromAfterResponse(session, reader);
		}

		internal AlertSetStopWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// No reply fields exist, so both the error branch and the normal path return this
			// instance without reading.
			if(Error.IsInError)
			{
				return this;
			}

			return this;
		}
	}
}
