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

	internal class MakeRemoteNumberConnectionRequest : PELMEDEX.IceLib.Internal.Messages.Request
	{
		//
		// Fields
		//

		protected string _RemoteNumber;
		/// <summary>
		/// Set only by the RemoteNumber setter; SendTo asserts on it.
		/// </summary>
		protected bool _InternalUseOnlyHasSetRemoteNumber;

		protected bool _IsAsync;
		protected bool _InternalUseOnlyHasSetIsAsync;

		//
		// Properties
		//

		public string RemoteNumber
		{
			get
			{
				return _RemoteNumber;
			}
			
			set
			{
				_RemoteNumber = value;
				_InternalUseOnlyHasSetRemoteNumber = true;
			}
		}

		public bool IsAsync
		{
			get
			{
				return _IsAsync;
			}
			
			set
			{
				_IsAsync = value;
				_InternalUseOnlyHasSetIsAsync = true;
			}
		}

		//
		// Overridden methods
		//

		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_MakeRemoteNumberConnection;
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
			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteNumber, "RemoteNumber");
			// RemoteNumber is written before IsAsync, matching the read order in
			// ReadFromAfterRequest.
			writer.Write(RemoteNumber);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsAsync, "IsAsync");
			writer.Write(IsAsync);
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
		internal MakeRemoteNumberConnectionRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// This message itself.
			RemoteNumber = reader.ReadString();
			// The setter marks IsAsync as set whatever value arrives.
			IsAsync = reader.ReadBoolean();

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
