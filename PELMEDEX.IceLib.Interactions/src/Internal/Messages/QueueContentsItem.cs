/*
 * Identifies one interaction in a queue contents batch by a UInt32 wire id, and is the base class
 * for entries that add attributes. It makes no base SendTo or ReadFrom call, so the wire id is the
 * first and only thing it writes and reads.
 */
using System;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueContentsItem : Message
	{
		protected UInt32 _WireId;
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
			
			AssertFieldSetBeforeWriting( _InternalUseOnlyHasSetWireId, "WireId" );
			writer.Write( WireId );
			
			return true;
		}

		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			WireId = reader.ReadUInt32();
			
			return this;
		}

	}
}
