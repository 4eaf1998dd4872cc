/*
 * Tags a queue interaction event with its own message id and adds no fields. Its body ends with
 * the queue name and the interaction wire id written by QueueInteractionEvent.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueItemRemovedEvent : QueueInteractionEvent
	{
		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_QueueItemRemoved;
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
			return ReadFromAfterQueueInteractionEvent( session, reader );
		}
		
		/// <summary>
		/// No payload follows the interaction wire id, so this only returns the instance that
		/// base.ReadFrom filled.
		/// </summary>
		internal QueueItemRemovedEvent ReadFromAfterQueueInteractionEvent( Session session, NotifierReader reader )
		{
			return this;
		}

	}
}
