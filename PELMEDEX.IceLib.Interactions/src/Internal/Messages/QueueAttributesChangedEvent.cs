/*
 * Reads and writes a queue interaction event that carries a list of attribute name/value pairs.
 * SendTo first lets QueueInteractionEvent write its fields, ending with the queue name and the
 * interaction wire id. It then appends an Int32 count and each pair. ReadFrom reads the base
 * fields through base.ReadFrom and then the list in that same order, so the two methods must
 * change together.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueAttributesChangedEvent : QueueInteractionEvent
	{
		/// <summary>
		/// Starts as an empty list, so a fresh event sends a count of 0. A null assigned through
		/// Attributes makes SendTo throw on Count after the base fields are already written.
		/// </summary>
		protected List<AttributeNameValuePair> _Attributes = new List<AttributeNameValuePair>();
		public List<AttributeNameValuePair> Attributes
		{
			get
			{
				return _Attributes;
			}
			set
			{
				_Attributes = value;
			}
		}
		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_QueueAttributesChanged;
			}
		}
		public override bool SendTo( Session session, NotifierWriter writer )
		{
			if ( !base.SendTo(session, writer) )
			{
				return false;
			}
			
			// Writing variableLengthList
			writer.Write( _Attributes.Count );
			for ( int _Attributes_iIterator = 0 ; _Attributes_iIterator < _Attributes.Count ; _Attributes_iIterator++ )
			{
   				AttributeNameValuePair _Attributes_NonPrimitivevariableLengthList_Item = _Attributes[ _Attributes_iIterator ];
  				_Attributes_NonPrimitivevariableLengthList_Item.SendTo( session, writer );
			}
			
			return true;
		}

		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterQueueInteractionEvent( session, reader );
		}
		
		internal QueueAttributesChangedEvent ReadFromAfterQueueInteractionEvent( Session session, NotifierReader reader )
		{
			// A count of 0 or less skips the loop and yields an empty list. The new list replaces
			// the old one, so any reference taken earlier from the getter keeps the old items.
			int _Attributes_iCount = reader.ReadInt32();
			List<AttributeNameValuePair> _Attributes_NonPrimitiveList = new List<AttributeNameValuePair>();
			for ( int _iIterator = 0 ; _iIterator < _Attributes_iCount ; _iIterator++ )
			{
   				AttributeNameValuePair _Attributes_NonPrimitive_Item = new AttributeNameValuePair();
   				_Attributes_NonPrimitive_Item.ReadFrom(session, reader);
   				_Attributes_NonPrimitiveList.Add( _Attributes_NonPrimitive_Item );
			}
			Attributes = _Attributes_NonPrimitiveList;
			
			return this;
		}

	}
}
