/*
 * Gives a queue interaction event its own message id and carries attribute name/value pairs. After
 * the Event fields, the queue name and the interaction wire id, SendTo writes an Int32 count and
 * each pair. ReadFrom reads the base fields through base.ReadFrom before
 * ReadFromAfterQueueInteractionEvent reads the list, keeping both sides in the same order.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueItemAddedEvent : QueueInteractionEvent
	{
		/// <summary>
		/// Starts empty, so a fresh event writes a count of 0 after the wire id. A null value makes
		/// SendTo throw on Count.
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
				return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_QueueItemAdded;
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
		
		internal QueueItemAddedEvent ReadFromAfterQueueInteractionEvent( Session session, NotifierReader reader )
		{
			// For example, a count of 3 builds three new pairs, each reading its own fields. A
			// count of 0 or less skips the loop, and the new list replaces the old one.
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
