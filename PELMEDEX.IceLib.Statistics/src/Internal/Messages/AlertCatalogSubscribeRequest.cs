/*
 * Serializes a request to subscribe to or unsubscribe from one alert set, carrying a required
 * AlertSetId string and a required SubscribeFlag bool after the base Request fields. Both fields
 * must be set through their properties before SendTo, which checks each set flag before writing,
 * and ReadFromAfterRequest reads them back in the same order.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertCatalogSubscribeRequest : Request
	{
		protected string _AlertSetId;
		protected bool _InternalUseOnlyHasSetAlertSetId = false; 
		public string AlertSetId
		{
			get { return _AlertSetId; }
			set 
			{
				_AlertSetId = value;
				_InternalUseOnlyHasSetAlertSetId = true;
			}
		}

		protected bool _SubscribeFlag;
		protected bool _InternalUseOnlyHasSetSubscribeFlag = false; 
		/// <summary>
		/// Setting false counts as set; the flag records that the setter ran, not which value was
		/// given.
		/// </summary>
		public bool SubscribeFlag
		{
			get { return _SubscribeFlag; }
			set 
			{
				_SubscribeFlag = value;
				_InternalUseOnlyHasSetSubscribeFlag = true;
			}
		}

		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogSubscribe; }
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(! base.SendTo(session, writer))
			{
				return false;
			}

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertSetId, "AlertSetId");
			writer.Write(AlertSetId);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSubscribeFlag, "SubscribeFlag");
			writer.Write(SubscribeFlag);
			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		internal AlertCatalogSubscribeRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
				// Order matters: the string comes before the bool, exactly as SendTo writes them.
				AlertSetId = reader.ReadString();
				SubscribeFlag = reader.ReadBoolean();
			return this;
		}
	}
}
