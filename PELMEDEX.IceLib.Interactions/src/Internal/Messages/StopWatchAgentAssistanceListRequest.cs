/*
 * A request with no payload beyond the Request fields, told apart only by its message id.
 * StopWatchAgentAssistanceListResponse returns the same id constant.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class StopWatchAgentAssistanceListRequest : Request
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
			return ReadFromAfterRequest( session, reader );
		}
		
		/// <summary>
		/// Nothing follows the Request fields, so this returns the instance that base.ReadFrom
		/// filled.
		/// </summary>
		internal StopWatchAgentAssistanceListRequest ReadFromAfterRequest( Session session, NotifierReader reader )
		{
			return this;
		}

	}
}
