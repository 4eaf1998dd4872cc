using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	/// <summary> Internal AlertCatalogUpdateSubscriptionsRequest.  </summary> 
	internal class AlertCatalogUpdateSubscriptionsRequest : Request
	{
		/// <summary> Gets or sets the Subscribers. </summary> 
		/// <value> Subscribers is type List&lt;AlertSetSubscriber&gt;. </value> 
		public List<AlertSetSubscriber> Subscribers
		{
			get { return _Subscribers; }
			set { _Subscribers = value; }
		}
		/// <summary> Gets or sets the AlertSetId. </summary> 
		/// <value> AlertSetId is type string. </value> 
		public string AlertSetId
		{
			get { return _AlertSetId; }
			set
			{
				_AlertSetId = value;
				_InternalUseOnlyHasSetAlertSetId = true;
			}
		}


		/// <summary> Internal AlertCatalogUpdateSubscriptionsRequest Constructor. </summary> 
		public AlertCatalogUpdateSubscriptionsRequest()
		{
		}

		/// <summary> Gets ThinBridgeMessageId. </summary> 
		/// <value> ThinBridgeMessageId is type Int32. </value> 
		public override int ThinBridgeMessageId
		{
			get
			{
				return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogUpdateSubscriptions;
			}
		}

		/// <summary> SendTo method </summary> 
		/// <param name='session' > (Session) </param> 
		/// <param name='writer' > (NotifierWriter) </param> 
		/// <returns> (Boolean) </returns> 
		public override Boolean SendTo(Session session, NotifierWriter writer)
		{
			// The base writes its own header first; if it refuses, nothing of this message's body
			// is written and false is returned.
			if (!base.SendTo(session, writer)) return false;

			// Wire layout is a count followed by each subscriber, then AlertSetId;
			// ReadFromAfterRequest must read in the same order. A null list throws here, and an
			// empty list writes a count of zero.
			writer.Write(_Subscribers.Count);
			for (Int32 i = 0; i < _Subscribers.Count; i++)
			{
				AlertSetSubscriber item = _Subscribers[i];

				item.SendTo(session, writer);
			}

			// AlertSetId must have been assigned through its setter, even to null, before sending;
			// the flag records that, not the value.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertSetId, "AlertSetId");
			writer.Write(AlertSetId);

			return true;
		}

		/// <summary> ReadFrom method </summary> 
		/// <param name='session' > (Session) </param> 
		/// <param name='reader' > (NotifierReader) </param> 
		/// <returns> (Message) </returns> 
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		/// <param name='session' > (Session) </param> 
		/// <param name='reader' > (NotifierReader) </param> 
		/// <returns> (AlertCatalogUpdateSubscriptionsRequest) </returns> 
		internal AlertCatalogUpdateSubscriptionsRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			Int32 count = reader.ReadInt32();
			List<AlertSetSubscriber> subscribers = new List<AlertSetSubscriber>();
			for (Int32 i = 0; i < count; i++)
			{
				AlertSetSubscriber item = new AlertSetSubscriber();

				item.ReadFrom(session, reader);
				subscribers.Add(item);
			}
			Subscribers = subscribers;

			// Assigning through the property also sets the flag, so a message read from the wire
			// can be resent.
			AlertSetId = reader.ReadString();

			return this;
		}

		/// <summary> Subscribers field </summary> 
		protected List<AlertSetSubscriber> _Subscribers = new List<AlertSetSubscriber>();
		/// <summary> AlertSetId field </summary> 
		protected String _AlertSetId;
		/// <summary> AlertSetId field fail-safe for setting. </summary> 
		protected Boolean _InternalUseOnlyHasSetAlertSetId;

	}
}
