/*
 * Serializes and deserializes the admin start-watch request, whose only body field is an optional
 * integer ExplicitMessageVersion following whatever the base Request writes. SendTo appends the
 * field only when its setter has been called, and ReadFromAfterRequest reads it only when the
 * stream still has bytes left, so a message with or without the trailing Int32 both round-trip.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AdminAlertCatalogStartWatchRequest : Request
	{
		private const int DefaultValueForExplicitMessageVersion = 0;
		protected int _ExplicitMessageVersion;
		protected bool _InternalUseOnlyHasSetExplicitMessageVersion = false;
		/// <summary>
		/// The setter records that a value was given, so even an explicit 0 is sent; reading also
		/// goes through this setter, so a deserialized message that carried the field will send it
		/// again.
		/// </summary>
		public int ExplicitMessageVersion
		{
			get { return _ExplicitMessageVersion; }
			set
			{
				_ExplicitMessageVersion = value;
				_InternalUseOnlyHasSetExplicitMessageVersion = true;
			}
		}

		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AdminAlertCatalogStartWatch; }
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(! base.SendTo(session, writer))
			{
				return false;
			}

			bool sendOptionalFields = true;

			// Optional field ExplicitMessageVersion
			if(_InternalUseOnlyHasSetExplicitMessageVersion ) {
				AssertIsAllowedToSendOptionalField(sendOptionalFields, "ExplicitMessageVersion");
				writer.Write(ExplicitMessageVersion);
			}
			else{
				sendOptionalFields = false;
			}
			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		internal AdminAlertCatalogStartWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{

			// Optional field ExplicitMessageVersion
			if(reader.BaseStream.Position != reader.BaseStream.Length)
			{ // The stream has more data, so we can attempt to deserialize.
				ExplicitMessageVersion = reader.ReadInt32();
			}

			return this;
		}

	}
}
