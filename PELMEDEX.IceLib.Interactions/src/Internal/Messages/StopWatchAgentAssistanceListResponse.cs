/*
 * Reply to the stop request; it shares the request's message id and carries no payload beyond the
 * Response fields.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class StopWatchAgentAssistanceListResponse : Response
	{
		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_StopWatchAgentAssistanceList;
			}
		}
		public override bool SendTo( Session session, NotifierWriter writer )
		{
			if ( !base.SendTo(session, writer) )
			{
				return false;
			}
			
			return true;
		}

		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse( session, reader );
		}
		
		internal StopWatchAgentAssistanceListResponse ReadFromAfterResponse( Session session, NotifierReader reader )
		{
			// Both branches return the instance unchanged. Whether or not Error reports a failure,
			// nothing more is read, and the reader stays after the Response fields.
			if ( Error.IsInError )
			{
				return this;
			}
			return this;
		}

	}
}
