/*
 * Reply to the delete-alert-set request, sharing its message id; it carries no fields beyond the
 * base Response, so only the base's success result and error state matter.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertCatalogDeleteAlertSetResponse : Response
	{
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogDeleteAlertSet; }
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

		internal AlertCatalogDeleteAlertSetResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// Reading stops after the base Response; the error check and the normal path both
			// return this same instance unchanged.
			if(Error.IsInError)
			{
				return this;
			}

			return this;
		}
	}
}
