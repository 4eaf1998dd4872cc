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

	internal class CreateSidebarChatRequest : PELMEDEX.IceLib.Internal.Messages.Request
	{
		//
		// Fields
		//

		protected string _ConferenceType;
		/// <summary>
		/// Tracks whether ConferenceType was assigned; only the setter sets it to true.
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
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_CreateSidebarChat;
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
			// The order of the fields, type first and then id, must match ReadFromAfterRequest.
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

			// Base fields come off the stream before this message's own fields, in the same order
			// SendTo wrote them.
			return ReadFromAfterRequest(session, reader);
		}

		// Hide for our subclass impl.
		internal CreateSidebarChatRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// This message itself.
			ConferenceType = reader.ReadString();
			// The property setters also mark both fields as set.
			ConferenceId = reader.ReadUInt32();

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
