namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	using PELMEDEX.IceLib;
	using PELMEDEX.IceLib.Connection;
	using PELMEDEX.IceLib.Internal.Messages;
	using PELMEDEX.ThinBridge;
	using Message = PELMEDEX.IceLib.Internal.Messages.Message;

	/// <summary>
	/// Generated class.  Do not modify.  THINBRIDGE:THINBRIDGE:MESSAGECLASS:begin-generated
	/// </summary>
	/// THINBRIDGE:THINBRIDGE:MESSAGECLASS:begin-generated

	internal class ConfGetPartiesRequest : PELMEDEX.IceLib.Internal.Messages.Request
	{
		//
		// Fields
		//

		protected string _ConferenceType;
		/// <summary>
		/// Set by the property setter and checked before writing, so a default value left
		/// unassigned fails the assertion instead of going out silently.
		/// </summary>
		protected bool _InternalUseOnlyHasSetConferenceType;

		protected uint _ConferenceId;
		protected bool _InternalUseOnlyHasSetConferenceId;

		//
		// Properties
		//

		public string ConferenceType
		{
			get
			{
				return _ConferenceType;
			}
			
			set
			{
				_ConferenceType = value;
				_InternalUseOnlyHasSetConferenceType = true;
			}
		}

		public uint ConferenceId
		{
			get
			{
				return _ConferenceId;
			}
			
			set
			{
				_ConferenceId = value;
				_InternalUseOnlyHasSetConferenceId = true;
			}
		}

		//
		// Overridden methods
		//

		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ConfGetParties;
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
			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetConferenceType, "ConferenceType");
			// The field order here must match ReadFromAfterRequest exactly, since the reader
			// consumes values by position with no field names.
			writer.Write(ConferenceType);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetConferenceId, "ConferenceId");
			writer.Write(ConferenceId);
			return true;
		}

		/// <summary>
		/// Required method to deserialize the data into the message.
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read the base request...
			base.ReadFrom(session, reader);

			// Kept separate so a subclass can reuse the field reading after it has read the base
			// request itself.
			return ReadFromAfterRequest(session, reader);
		}

		// Hide for our subclass impl.
		internal ConfGetPartiesRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// This message itself.
			ConferenceType = reader.ReadString();
			// Assigning through the property also marks the field as set, so a message read back
			// in can be sent again without failing the assertion.
			ConferenceId = reader.ReadUInt32();

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
