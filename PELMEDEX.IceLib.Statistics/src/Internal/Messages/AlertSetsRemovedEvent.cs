using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	/// <summary> Internal AlertSetsRemovedEvent.  </summary> 
	internal class AlertSetsRemovedEvent : Event
	{
		/// <summary> Gets or sets the AlertSetId. </summary> 
		/// <value> AlertSetId is type List&lt;String&gt;. </value> 
		public List<String> AlertSetId
		{
			get { return _AlertSetId; }
			set { _AlertSetId = value; }
		}


		/// <summary> Internal AlertSetsRemovedEvent Constructor. </summary> 
		public AlertSetsRemovedEvent()
		{
		}

		/// <summary> Gets ThinBridgeMessageId. </summary> 
		/// <value> ThinBridgeMessageId is type Int32. </value> 
		public override int ThinBridgeMessageId
		{
			get
			{
				// Each alert-set notice has its own id: added 711, updated 712, removed 713.
				return InternalThinSessionEventIds.eThinSessionEvt_AlertSetsRemoved;
			}
		}

		/// <summary> SendTo method </summary> 
		/// <param name='session' > (Session) </param> 
		/// <param name='writer' > (NotifierWriter) </param> 
		/// <returns> (Boolean) </returns> 
		public override Boolean SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer)) return false;

			// Layout is a count then that many id strings; a null list throws, and an empty list
			// writes a count of zero.
			writer.Write(_AlertSetId.Count);
			for (Int32 i = 0; i < _AlertSetId.Count; i++)
			{
				String item = _AlertSetId[i];

				writer.Write(item);
			}

			return true;
		}

		/// <summary> ReadFrom method </summary> 
		/// <param name='session' > (Session) </param> 
		/// <param name='reader' > (NotifierReader) </param> 
		/// <returns> (Message) </returns> 
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterEvent(session, reader);
		}

		/// <param name='session' > (Session) </param> 
		/// <param name='reader' > (NotifierReader) </param> 
		/// <returns> (AlertSetsRemovedEvent) </returns> 
		internal AlertSetsRemovedEvent ReadFromAfterEvent(Session session, NotifierReader reader)
		{
			// A fresh list replaces the old one, so reading never appends to ids already held.
			Int32 count = reader.ReadInt32();
			List<String> alertSetId = new List<String>();
			for (Int32 i = 0; i < count; i++)
			{
				String item = reader.ReadString();

				alertSetId.Add(item);
			}
			AlertSetId = alertSetId;

			return this;
		}

		/// <summary> AlertSetId field </summary> 
		protected List<String> _AlertSetId = new List<String>();
	}
}
