/*
 * Adds two UInt32 identifiers, the conference item wire id and the conference wire id, to a queue
 * interaction event. It writes them after the queue name and the interaction wire id. It overrides
 * no ThinBridgeMessageId; the conference item added, updated and removed events derive from it and
 * reach these fields through base calls.
 */
using System;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueConferenceItemEvent : QueueInteractionEvent
	{
		protected UInt32 _ConferenceItemWireId;
		/// <summary>
		/// Only the setter sets this flag, and ReadFrom also goes through the setter. It tells an
		/// assigned 0 apart from the default 0, and SendTo passes it to AssertFieldSetBeforeWriting
		/// before the value is written.
		/// </summary>
		protected bool _InternalUseOnlyHasSetConferenceItemWireId;
		public UInt32 ConferenceItemWireId
		{
			get
			{
				return _ConferenceItemWireId;
			}
			set
			{
				_ConferenceItemWireId = value;
				_InternalUseOnlyHasSetConferenceItemWireId = true;
			}
		}
		protected UInt32 _ConferenceWireId;
		protected bool _InternalUseOnlyHasSetConferenceWireId;
		public UInt32 ConferenceWireId
		{
			get
			{
				return _ConferenceWireId;
			}
			set
			{
				_ConferenceWireId = value;
				_InternalUseOnlyHasSetConferenceWireId = true;
			}
		}
		public override bool SendTo( Session session, NotifierWriter writer )
		{
			if ( !base.SendTo(session, writer) )
			{
				return false;
			}
			
			AssertFieldSetBeforeWriting( _InternalUseOnlyHasSetConferenceItemWireId, "ConferenceItemWireId" );
			writer.Write( ConferenceItemWireId );
			AssertFieldSetBeforeWriting( _InternalUseOnlyHasSetConferenceWireId, "ConferenceWireId" );
			writer.Write( ConferenceWireId );
			
			return true;
		}

		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterQueueInteractionEvent( session, reader );
		}
		
		internal QueueConferenceItemEvent ReadFromAfterQueueInteractionEvent( Session session, NotifierReader reader )
		{
			// The read order must match SendTo: item id first, then conference id.
			ConferenceItemWireId = reader.ReadUInt32();
			ConferenceWireId = reader.ReadUInt32();
			
			return this;
		}

	}
}
