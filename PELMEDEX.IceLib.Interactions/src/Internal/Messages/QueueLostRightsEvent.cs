/*
 * A queue event with its own message id and no payload of its own. Its body is only what
 * QueueEvent writes, ending with the queue name.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueLostRightsEvent : QueueEvent
	{
		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_QueueLostRights;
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
			return ReadFromAfterQueueEvent( session, reader );
		}
		
		/// <summary>
		/// Nothing follows the queue name, so the instance is returned as base.ReadFrom left it.
		/// </summary>
		internal QueueLostRightsEvent ReadFromAfterQueueEvent( Session session, NotifierReader reader )
		{
			return this;
		}

	}
}
