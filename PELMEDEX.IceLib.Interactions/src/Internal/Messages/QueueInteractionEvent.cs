/*
 * Narrows a queue event to one interaction by appending its UInt32 wire id after the queue name.
 * Subclasses put their payload after this id. ReadFromAfterQueueEvent reads the id only after
 * QueueEvent has consumed the name.
 */
using System;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueInteractionEvent : QueueEvent
	{
		protected UInt32 _WireId;
		/// <summary>
		/// Set by the setter, including during reading, so a message that was read can be sent
		/// again. SendTo passes it to AssertFieldSetBeforeWriting before the id is written.
		/// </summary>
		protected bool _InternalUseOnlyHasSetWireId;
		public UInt32 WireId
		{
			get
			{
				return _WireId;
			}
			set
			{
				_WireId = value;
				_InternalUseOnlyHasSetWireId = true;
			}
		}
		public override bool SendTo( Session session, NotifierWriter writer )
		{
			if ( !base.SendTo(session, writer) )
			{
				return false;
			}
			
			AssertFieldSetBeforeWriting( _InternalUseOnlyHasSetWireId, "WireId" );
			writer.Write( WireId );
			
			return true;
		}

		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterQueueEvent( session, reader );
		}
		
		internal QueueInteractionEvent ReadFromAfterQueueEvent( Session session, NotifierReader reader )
		{
			WireId = reader.ReadUInt32();
			
			return this;
		}

	}
}
