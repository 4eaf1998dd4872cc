/*
 * Serializes the stop-watch request, which has no fields of its own: SendTo and ReadFrom only run
 * the base Request logic, and ReadFromAfterRequest consumes no bytes.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertCatalogStopWatchRequest : Request
	{
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogStopWatch; }
		}

		/// <summary>
		/// The base Request write decides the result; nothing is appended after it.
		/// </summary>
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

		internal AlertCatalogStopWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			return this;
		}
	}
}
