/*
 * Serializes a request to save an alert set given as a single XML string, followed by the optional
 * ExplicitMessageVersion integer. The required string is checked with AssertFieldSetBeforeWriting
 * and always written, while the version is appended only if its setter was called.
 * ReadFromAfterRequest reads the string first and then the version only if the stream has bytes
 * left, so the field order must match on both sides.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertCatalogSaveAlertSetRequest : Request
	{
		protected string _AlertSetXml;
		protected bool _InternalUseOnlyHasSetAlertSetXml = false; 
		public string AlertSetXml
		{
			get { return _AlertSetXml; }
			set 
			{
				_AlertSetXml = value;
				_InternalUseOnlyHasSetAlertSetXml = true;
			}
		}

		private const int DefaultValueForExplicitMessageVersion = 0;
		protected int _ExplicitMessageVersion;
		protected bool _InternalUseOnlyHasSetExplicitMessageVersion = false;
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
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogSaveAlertSet; }
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(! base.SendTo(session, writer))
			{
				return false;
			}

			// The XML is written before the optional field so that the optional one stays last in
			// the stream, which is what the reader's end-of-stream test depends on.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertSetXml, "AlertSetXml");
			writer.Write(AlertSetXml);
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

		internal AlertCatalogSaveAlertSetRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
				AlertSetXml = reader.ReadString();

			// Optional field ExplicitMessageVersion
			if(reader.BaseStream.Position != reader.BaseStream.Length)
			{ // The stream has more data, so we can attempt to deserialize.
				ExplicitMessageVersion = reader.ReadInt32();
			}

			return this;
		}
	}
}
