/*
 * Tags a conference item event with its own message id but adds no fields. Its wire body is
 * therefore exactly what QueueConferenceItemEvent writes, ending with the two conference ids.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueConferenceItemRemovedEvent : QueueConferenceItemEvent
	{
		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_QueueConferenceItemRemoved;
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
			return ReadFromAfterQueueConferenceItemEvent( session, reader );
		}
		
		/// <summary>
		/// Nothing follows the base fields, so this only returns the instance that base.ReadFrom
		/// has already filled.
		/// </summary>
		internal QueueConferenceItemRemovedEvent ReadFromAfterQueueConferenceItemEvent( Session session, NotifierReader reader )
		{
			return this;
		}

	}
}
