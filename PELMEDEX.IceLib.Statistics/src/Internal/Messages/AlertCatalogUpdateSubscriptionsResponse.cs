using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	/// <summary> Internal AlertCatalogUpdateSubscriptionsResponse.  </summary> 
	internal class AlertCatalogUpdateSubscriptionsResponse : Response
	{
		/// <summary> Internal AlertCatalogUpdateSubscriptionsResponse Constructor. </summary> 
		public AlertCatalogUpdateSubscriptionsResponse()
		{
		}

		/// <summary> Gets ThinBridgeMessageId. </summary> 
		/// <value> ThinBridgeMessageId is type Int32. </value> 
		public override int ThinBridgeMessageId
		{
			get
			{
				// Shares its id with the request; request and response are told apart by their
				// base types, not by this number.
				return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogUpdateSubscriptions;
			}
		}

		/// <summary> SendTo method </summary> 
		/// <param name='session' > (Session) </param> 
		/// <param name='writer' > (NotifierWriter) </param> 
		/// <returns> (Boolean) </returns> 
		public override Boolean SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer)) return false;

			return true;
		}

		/// <summary> ReadFrom method </summary> 
		/// <param name='session' > (Session) </param> 
		/// <param name='reader' > (NotifierReader) </param> 
		/// <returns> (Message) </returns> 
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}

		/// <param name='session' > (Session) </param> 
		/// <param name='reader' > (NotifierReader) </param> 
		/// <returns> (AlertCatalogUpdateSubscriptionsResponse) </returns> 
		internal AlertCatalogUpdateSubscriptionsResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// On an error reply the server sends no body, so nothing past the base header is read.
			// Both paths return this, and the response carries no fields of its own.
			if (base.Error.IsInError)
				return this;

			return this;
		}

	}
}
