/*
 * Serializes one conference list element by chaining onto the plain item: the base step handles
 * WireId, then this class appends the two conference ids, and reading runs the base ReadFrom
 * before ReadFromAfterQueueContentsItem so the stream is consumed in the same order.
 */
using System;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// Element holding WireId, then ConferenceItemWireId, then ConferenceWireId.
	/// </summary>
	internal class QueueContentsConferenceItem : QueueContentsItem
	{
		protected UInt32 _ConferenceItemWireId;
		/// <summary>
		/// Only the setter raises this flag, and reading goes through the setter, so a read element
		/// passes the send-time check without reassignment.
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
			// The base writes WireId first and asserts it was set.
			if ( !base.SendTo(session, writer) )
			{
				return false;
			}
			
			// Both ids must be set before writing, even when zero is the value wanted.
			AssertFieldSetBeforeWriting( _InternalUseOnlyHasSetConferenceItemWireId, "ConferenceItemWireId" );
			writer.Write( ConferenceItemWireId );
			AssertFieldSetBeforeWriting( _InternalUseOnlyHasSetConferenceWireId, "ConferenceWireId" );
			writer.Write( ConferenceWireId );
			
			return true;
		}

		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterQueueContentsItem( session, reader );
		}
		
		/// <summary>
		/// Reads exactly two UInt32 values; the attribute subclass reads its count right after
		/// them, so any field added here shifts that layout.
		/// </summary>
		internal QueueContentsConferenceItem ReadFromAfterQueueContentsItem( Session session, NotifierReader reader )
		{
			// Reads the ids in the same order they were written.
			ConferenceItemWireId = reader.ReadUInt32();
			ConferenceWireId = reader.ReadUInt32();
			
			return this;
		}

	}
}
