/*
 * Carries a batch of queue content changes in one event: added, changed and removed interactions,
 * plus added, changed and removed conference items. It derives directly from QueueEvent, so only
 * the queue name precedes the six lists; there is no single interaction wire id, and each list
 * item carries its own. SendTo writes each list as an Int32 count followed by its items.
 * ReadFromAfterQueueEvent reads them back in the same fixed order, so any reordering or new list
 * must be made in both methods.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueContentsChangedEvent : QueueEvent
	{
		/// <summary>
		/// Added and changed items share the QueueContentsItemAttributes type, which writes a wire
		/// id and then its attribute pairs. Removed items use the plain QueueContentsItem, which
		/// carries only the wire id.
		/// </summary>
		protected List<QueueContentsItemAttributes> _ItemsAdded = new List<QueueContentsItemAttributes>();
		public List<QueueContentsItemAttributes> ItemsAdded
		{
			get
			{
				return _ItemsAdded;
			}
			set
			{
				_ItemsAdded = value;
			}
		}
		/// <summary>
		/// Starts empty, like each of the six lists here, so an unused category still costs one
		/// Int32 count of 0 on the wire.
		/// </summary>
		protected List<QueueContentsItemAttributes> _ItemsChanged = new List<QueueContentsItemAttributes>();
		public List<QueueContentsItemAttributes> ItemsChanged
		{
			get
			{
				return _ItemsChanged;
			}
			set
			{
				_ItemsChanged = value;
			}
		}
		/// <summary>
		/// Holds only identities, because removed entries carry no attributes; each entry writes a
		/// single UInt32 wire id.
		/// </summary>
		protected List<QueueContentsItem> _ItemsRemoved = new List<QueueContentsItem>();
		public List<QueueContentsItem> ItemsRemoved
		{
			get
			{
				return _ItemsRemoved;
			}
			set
			{
				_ItemsRemoved = value;
			}
		}
		/// <summary>
		/// These are the conference counterparts of the three interaction lists.
		/// QueueContentsConferenceItemAttributes adds attribute pairs after whatever
		/// QueueContentsConferenceItem writes.
		/// </summary>
		protected List<QueueContentsConferenceItemAttributes> _ConferenceItemsAdded = new List<QueueContentsConferenceItemAttributes>();
		public List<QueueContentsConferenceItemAttributes> ConferenceItemsAdded
		{
			get
			{
				return _ConferenceItemsAdded;
			}
			set
			{
				_ConferenceItemsAdded = value;
			}
		}
		protected List<QueueContentsConferenceItemAttributes> _ConferenceItemsChanged = new List<QueueContentsConferenceItemAttributes>();
		public List<QueueContentsConferenceItemAttributes> ConferenceItemsChanged
		{
			get
			{
				return _ConferenceItemsChanged;
			}
			set
			{
				_ConferenceItemsChanged = value;
			}
		}
		protected List<QueueContentsConferenceItem> _ConferenceItemsRemoved = new List<QueueContentsConferenceItem>();
		public List<QueueContentsConferenceItem> ConferenceItemsRemoved
		{
			get
			{
				return _ConferenceItemsRemoved;
			}
			set
			{
				_ConferenceItemsRemoved = value;
			}
		}
		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_QueueContentsChanged;
			}
		}
		/// <summary>
		/// After the base fields, the layout is six count-prefixed blocks in this order: added,
		/// changed, removed, conference added, conference changed, conference removed. For example,
		/// one added item with two attributes and nothing else gives: count 1, wire id, count 2,
		/// the two pairs, then five counts of 0.
		/// </summary>
		public override bool SendTo( Session session, NotifierWriter writer )
		{
			if ( !base.SendTo(session, writer) )
			{
				return false;
			}
			
			// Writing variableLengthList
			writer.Write( _ItemsAdded.Count );
			for ( int _ItemsAdded_iIterator = 0 ; _ItemsAdded_iIterator < _ItemsAdded.Count ; _ItemsAdded_iIterator++ )
			{
   				QueueContentsItemAttributes _ItemsAdded_NonPrimitivevariableLengthList_Item = _ItemsAdded[ _ItemsAdded_iIterator ];
  				_ItemsAdded_NonPrimitivevariableLengthList_Item.SendTo( session, writer );
			}
			
			// Writing variableLengthList
			writer.Write( _ItemsChanged.Count );
			for ( int _ItemsChanged_iIterator = 0 ; _ItemsChanged_iIterator < _ItemsChanged.Count ; _ItemsChanged_iIterator++ )
			{
   				QueueContentsItemAttributes _ItemsChanged_NonPrimitivevariableLengthList_Item = _ItemsChanged[ _ItemsChanged_iIterator ];
  				_ItemsChanged_NonPrimitivevariableLengthList_Item.SendTo( session, writer );
			}
			
			// Writing variableLengthList
			writer.Write( _ItemsRemoved.Count );
			for ( int _ItemsRemoved_iIterator = 0 ; _ItemsRemoved_iIterator < _ItemsRemoved.Count ; _ItemsRemoved_iIterator++ )
			{
   				QueueContentsItem _ItemsRemoved_NonPrimitivevariableLengthList_Item = _ItemsRemoved[ _ItemsRemoved_iIterator ];
  				_ItemsRemoved_NonPrimitivevariableLengthList_Item.SendTo( session, writer );
			}
			
			// Writing variableLengthList
			writer.Write( _ConferenceItemsAdded.Count );
			for ( int _ConferenceItemsAdded_iIterator = 0 ; _ConferenceItemsAdded_iIterator < _ConferenceItemsAdded.Count ; _ConferenceItemsAdded_iIterator++ )
			{
   				QueueContentsConferenceItemAttributes _ConferenceItemsAdded_NonPrimitivevariableLengthList_Item = _ConferenceItemsAdded[ _ConferenceItemsAdded_iIterator ];
  				_ConferenceItemsAdded_NonPrimitivevariableLengthList_Item.SendTo( session, writer );
			}
			
			// Writing variableLengthList
			writer.Write( _ConferenceItemsChanged.Count );
			for ( int _ConferenceItemsChanged_iIterator = 0 ; _ConferenceItemsChanged_iIterator < _ConferenceItemsChanged.Count ; _ConferenceItemsChanged_iIterator++ )
			{
   				QueueContentsConferenceItemAttributes _ConferenceItemsChanged_NonPrimitivevariableLengthList_Item = _ConferenceItemsChanged[ _ConferenceItemsChanged_iIterator ];
  				_ConferenceItemsChanged_NonPrimitivevariableLengthList_Item.SendTo( session, writer );
			}
			
			// Writing variableLengthList
			writer.Write( _ConferenceItemsRemoved.Count );
			for ( int _ConferenceItemsRemoved_iIterator = 0 ; _ConferenceItemsRemoved_iIterator < _ConferenceItemsRemoved.Count ; _ConferenceItemsRemoved_iIterator++ )
			{
   				QueueContentsConferenceItem _ConferenceItemsRemoved_NonPrimitivevariableLengthList_Item = _ConferenceItemsRemoved[ _ConferenceItemsRemoved_iIterator ];
  				_ConferenceItemsRemoved_NonPrimitivevariableLengthList_Item.SendTo( session, writer );
			}
			
			return true;
		}

		/// <summary>
		/// base.ReadFrom consumes the Event fields and the queue name first, so the reader is at
		/// the ItemsAdded count when the lists are read.
		/// </summary>
		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterQueueEvent( session, reader );
		}
		
		internal QueueContentsChangedEvent ReadFromAfterQueueEvent( Session session, NotifierReader reader )
		{
			// Each count is read just before its block. A count of 0 or less leaves that list
			// empty, but the next count is still read. The blocks stay aligned only if each item
			// reads exactly what its SendTo wrote.
			int _ItemsAdded_iCount = reader.ReadInt32();
			List<QueueContentsItemAttributes> _ItemsAdded_NonPrimitiveList = new List<QueueContentsItemAttributes>();
			for ( int _iIterator = 0 ; _iIterator < _ItemsAdded_iCount ; _iIterator++ )
			{
   				QueueContentsItemAttributes _ItemsAdded_NonPrimitive_Item = new QueueContentsItemAttributes();
   				_ItemsAdded_NonPrimitive_Item.ReadFrom(session, reader);
   				_ItemsAdded_NonPrimitiveList.Add( _ItemsAdded_NonPrimitive_Item );
			}
			// Assigning a fresh list replaces whatever the instance held instead of appending to
			// it, so reusing an event for a second read does not mix batches.
			ItemsAdded = _ItemsAdded_NonPrimitiveList;
			
			int _ItemsChanged_iCount = reader.ReadInt32();
			List<QueueContentsItemAttributes> _ItemsChanged_NonPrimitiveList = new List<QueueContentsItemAttributes>();
			for ( int _iIterator = 0 ; _iIterator < _ItemsChanged_iCount ; _iIterator++ )
			{
   				QueueContentsItemAttributes _ItemsChanged_NonPrimitive_Item = new QueueContentsItemAttributes();
   				_ItemsChanged_NonPrimitive_Item.ReadFrom(session, reader);
   				_ItemsChanged_NonPrimitiveList.Add( _ItemsChanged_NonPrimitive_Item );
			}
			ItemsChanged = _ItemsChanged_NonPrimitiveList;
			
			// Removed items are built as QueueContentsItem and read just a wire id each, unlike
			// the two blocks before.
			int _ItemsRemoved_iCount = reader.ReadInt32();
			List<QueueContentsItem> _ItemsRemoved_NonPrimitiveList = new List<QueueContentsItem>();
			for ( int _iIterator = 0 ; _iIterator < _ItemsRemoved_iCount ; _iIterator++ )
			{
   				QueueContentsItem _ItemsRemoved_NonPrimitive_Item = new QueueContentsItem();
   				_ItemsRemoved_NonPrimitive_Item.ReadFrom(session, reader);
   				_ItemsRemoved_NonPrimitiveList.Add( _ItemsRemoved_NonPrimitive_Item );
			}
			ItemsRemoved = _ItemsRemoved_NonPrimitiveList;
			
			// The three conference blocks repeat the same pattern with their own item types.
			int _ConferenceItemsAdded_iCount = reader.ReadInt32();
			List<QueueContentsConferenceItemAttributes> _ConferenceItemsAdded_NonPrimitiveList = new List<QueueContentsConferenceItemAttributes>();
			for ( int _iIterator = 0 ; _iIterator < _ConferenceItemsAdded_iCount ; _iIterator++ )
			{
   				QueueContentsConferenceItemAttributes _ConferenceItemsAdded_NonPrimitive_Item = new QueueContentsConferenceItemAttributes();
   				_ConferenceItemsAdded_NonPrimitive_Item.ReadFrom(session, reader);
   				_ConferenceItemsAdded_NonPrimitiveList.Add( _ConferenceItemsAdded_NonPrimitive_Item );
			}
			ConferenceItemsAdded = _ConferenceItemsAdded_NonPrimitiveList;
			
			int _ConferenceItemsChanged_iCount = reader.ReadInt32();
			List<QueueContentsConferenceItemAttributes> _ConferenceItemsChanged_NonPrimitiveList = new List<QueueContentsConferenceItemAttributes>();
			for ( int _iIterator = 0 ; _iIterator < _ConferenceItemsChanged_iCount ; _iIterator++ )
			{
   				QueueContentsConferenceItemAttributes _ConferenceItemsChanged_NonPrimitive_Item = new QueueContentsConferenceItemAttributes();
   				_ConferenceItemsChanged_NonPrimitive_Item.ReadFrom(session, reader);
   				_ConferenceItemsChanged_NonPrimitiveList.Add( _ConferenceItemsChanged_NonPrimitive_Item );
			}
			ConferenceItemsChanged = _ConferenceItemsChanged_NonPrimitiveList;
			
			// This is the last block; after it, the reader is past the whole event body.
			int _ConferenceItemsRemoved_iCount = reader.ReadInt32();
			List<QueueContentsConferenceItem> _ConferenceItemsRemoved_NonPrimitiveList = new List<QueueContentsConferenceItem>();
			for ( int _iIterator = 0 ; _iIterator < _ConferenceItemsRemoved_iCount ; _iIterator++ )
			{
   				QueueContentsConferenceItem _ConferenceItemsRemoved_NonPrimitive_Item = new QueueContentsConferenceItem();
   				_ConferenceItemsRemoved_NonPrimitive_Item.ReadFrom(session, reader);
   				_ConferenceItemsRemoved_NonPrimitiveList.Add( _ConferenceItemsRemoved_NonPrimitive_Item );
			}
			ConferenceItemsRemoved = _ConferenceItemsRemoved_NonPrimitiveList;
			
			// Returns this same instance as the filled Message, just as every ReadFrom level here
			// does.
			return this;
		}

	}
}
