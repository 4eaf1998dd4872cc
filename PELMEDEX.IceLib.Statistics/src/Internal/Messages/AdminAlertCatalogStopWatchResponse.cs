/*
 * Reply to the admin stop-watch request, sharing its message id; it has no body of its own, so
 * sending and reading do nothing beyond the base Response except pass on its result.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AdminAlertCatalogStopWatchResponse : Response
	{
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AdminAlertCatalogStopWatch; }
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

		internal AdminAlertCatalogStopWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// An error reply ends reading here; with no body fields, the success path and the
			// error path return the same instance.
			if(Error.IsInError)
			{
				return this;
			}

			return this;
		}
	}
}
