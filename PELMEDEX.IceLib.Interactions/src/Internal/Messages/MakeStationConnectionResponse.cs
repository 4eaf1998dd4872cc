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

	internal class MakeStationConnectionResponse : PELMEDEX.IceLib.Internal.Messages.Response
	{
		//
		// Fields
		//

		protected uint _WireId;
		/// <summary>
		/// Set only by the WireId setter; SendTo asserts on it.
		/// </summary>
		protected bool _InternalUseOnlyHasSetWireId;

		//
		// Properties
		//

		public uint WireId
		{
			get
			{
				return _WireId;
			}
			
			set
			{
				_WireId = value;
				_InternalUseOnlyHasSetWireId = true;
			}
		}

		//
		// Overridden methods
		//

		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_MakeStationConnection;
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
			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
			writer.Write(WireId);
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
		internal MakeStationConnectionResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// This message itself.

			if (base.Error.IsInError)
			{
				// An error response ends here, so WireId stays at its prior value and is not
				// marked as set.
				return this;
			}

			WireId = reader.ReadUInt32();

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
