namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	using PELMEDEX.IceLib;
	using PELMEDEX.IceLib.Connection;
	using PELMEDEX.IceLib.Internal.Messages;
	using PELMEDEX.ThinBridge;
	using Message = PELMEDEX.IceLib.Internal.Messages.Message;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Generated class.  Do not modify.  THINBRIDGE:THINBRIDGE:MESSAGECLASS:begin-generated
	/// </summary>
	/// THINBRIDGE:THINBRIDGE:MESSAGECLASS:begin-generated

	internal class QueryNumberDetails2Request : PELMEDEX.IceLib.Internal.Messages.Request
	{
		//
		// Fields
		//

		protected List<string> _PhoneNumbers = new List<string>();

		//
		// Properties
		//

		public List<string> PhoneNumbers
		{
			get
			{
				return _PhoneNumbers;
			}
			
			set
			{
				_PhoneNumbers = value;
			}
		}

		//
		// Overridden methods
		//

		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueryNumberDetails2;
			}
		}

		/// <summary>
		/// Required method to serialize the message into data to be sent.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			// Send the base call first.
			if (!base.SendTo(session, writer)) 
			{
				return false;
			}

			// This message.
			writer.Write(_PhoneNumbers.Count);
			// The count goes first, then each number; an empty list sends only a zero.
			for (int PhoneNumbers_index = 0; PhoneNumbers_index < _PhoneNumbers.Count; PhoneNumbers_index++) 
			{
				string PhoneNumbers_item = _PhoneNumbers[PhoneNumbers_index];
				writer.Write(PhoneNumbers_item);
			}
			return true;
		}

		/// <summary>
		/// Required method to deserialize the data into the message.
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read the base request...
			base.ReadFrom(session, reader);

			return ReadFromAfterRequest(session, reader);
		}

		// Hide for our subclass impl.
		internal QueryNumberDetails2Request ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// This message itself.
			int PhoneNumbers_count = reader.ReadInt32();
			List<string> PhoneNumbers_new = new List<string>();
			for (int PhoneNumbers_index = 0; PhoneNumbers_index < PhoneNumbers_count; PhoneNumbers_index++) 
			{
				string PhoneNumbers_item = reader.ReadString();
				PhoneNumbers_new.Add(PhoneNumbers_item );
			}
			// Replaces the list rather than adding to it.
			PhoneNumbers = PhoneNumbers_new;

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
