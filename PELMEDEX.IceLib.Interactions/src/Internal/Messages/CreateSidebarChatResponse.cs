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

	internal class CreateSidebarChatResponse : PELMEDEX.IceLib.Internal.Messages.Response
	{
		//
		// Fields
		//

		protected uint _SidebarChatInteractionId;
		/// <summary>
		/// Checked in SendTo, so a response must have its id assigned before it is serialized.
		/// </summary>
		protected bool _InternalUseOnlyHasSetSidebarChatInteractionId;

		//
		// Properties
		//

		public uint SidebarChatInteractionId
		{
			get
			{
				return _SidebarChatInteractionId;
			}
			
			set
			{
				_SidebarChatInteractionId = value;
				_InternalUseOnlyHasSetSidebarChatInteractionId = true;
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
			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSidebarChatInteractionId, "SidebarChatInteractionId");
			writer.Write(SidebarChatInteractionId);
			return true;
		}

		/// <summary>
		/// Required method to deserialize the data into the message.
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read the base response...
			base.ReadFrom(session, reader);

			return ReadFromAfterResponse(session, reader);
		}

		// Hide for our subclass impl.
		internal CreateSidebarChatResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// This message itself.

			if (base.Error.IsInError)
			{
				// When the response carries an error no id follows, and reading one would consume
				// bytes that are not there.
				return this;
			}

			// Assigning through the property marks the id as set.
			SidebarChatInteractionId = reader.ReadUInt32();

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
