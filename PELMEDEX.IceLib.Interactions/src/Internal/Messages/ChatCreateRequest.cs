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

	internal class ChatCreateRequest : PELMEDEX.IceLib.Internal.Messages.Request
	{
		//
		// Fields
		//

		protected string _TargetUser;
		/// <summary>
		/// Set only by the TargetUser setter; SendTo asserts on it.
		/// </summary>
		protected bool _InternalUseOnlyHasSetTargetUser;

		//
		// Properties
		//

		public string TargetUser
		{
			get
			{
				return _TargetUser;
			}
			
			set
			{
				_TargetUser = value;
				_InternalUseOnlyHasSetTargetUser = true;
			}
		}

		//
		// Overridden methods
		//

		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatCreate;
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
			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTargetUser, "TargetUser");
			// The only field after the base request, so reader and writer stay in step.
			writer.Write(TargetUser);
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
		internal ChatCreateRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// This message itself.
			TargetUser = reader.ReadString();

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
