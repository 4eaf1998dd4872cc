/*
 * Serializes a request to delete one alert set, identified by a required AlertSetId string written
 * after the base Request fields.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertCatalogDeleteAlertSetRequest : Request
	{
		protected string _AlertSetId;
		protected bool _InternalUseOnlyHasSetAlertSetId = false; 
		/// <summary>
		/// Setting the property, even to null, marks the field as set; SendTo passes this flag to
		/// AssertFieldSetBeforeWriting before writing the id.
		/// </summary>
		public string AlertSetId
		{
			get { return _AlertSetId; }
			set 
			{
				_AlertSetId = value;
				_InternalUseOnlyHasSetAlertSetId = true;
			}
		}

		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogDeleteAlertSet; }
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(! base.SendTo(session, writer))
			{
				return false;
			}

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertSetId, "AlertSetId");
			writer.Write(AlertSetId);
			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		internal AlertCatalogDeleteAlertSetRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
				// The id is read unconditionally, with no end-of-stream check, because it is a
				// required field; reading through the setter also marks it set.
				AlertSetId = reader.ReadString();
			return this;
		}
	}
}
