using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.People.Internal.Messages
{
	/// <summary>Request for executing a particular custom control button action.</summary>
	internal class ExecuteButtonActionRequest : Request
	{
		/// <summary>
		/// InteractionId and ButtonId must both be set before SendTo. Each is checked by
		/// AssertFieldSetBeforeWriting.
		/// </summary>
		protected uint _InteractionId;
		protected bool _InternalUseOnlyHasSetInteractionId;
		protected string _ButtonId;
		protected bool _InternalUseOnlyHasSetButtonId;

		/// <summary>Gets the ThinBridge Id.</summary>
		public override int ThinBridgeMessageId
		{
			get
			{
				// The request and the response share id 675. Change both or neither.
				return 675;
			}
		}
		
		/// <summary>Gets or sets the interaction id.</summary>
		public uint InteractionId
		{
			get { return _InteractionId; } 
			set 
			{ 
				_InteractionId = value; 
				_InternalUseOnlyHasSetInteractionId = true;
			}
		}

		/// <summary>Gets or sets the button id.</summary>
		public string ButtonId
		{
			get { return _ButtonId; }
			set
			{
				_ButtonId = value;
				_InternalUseOnlyHasSetButtonId = true;
			}
		}

		/// <summary>Serializes this message to the session.</summary>
		/// <param name="session">The session.</param>
		/// <param name="writer">The notifier writer.</param>
		/// <returns>true if message should be sent.</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			// The write order is InteractionId (UInt32) and then ButtonId (string).
			// ReadFromAfterRequest reads in the same order.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionId, "InteractionId");
			writer.Write(InteractionId);

			// A ButtonId set to null still counts as set, because the flag tracks assignment, not
			// content.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetButtonId, "ButtonId");
			writer.Write(ButtonId);

			return true;
		}

		/// <summary>Deserializes this message from the session.</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>Helper class for ReadFrom</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		internal ExecuteButtonActionRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// These reads must mirror the order and types in SendTo: first an unsigned 32-bit id,
			// then a string.
			InteractionId = reader.ReadUInt32();
			ButtonId = reader.ReadString();

			return this;
		}
	}

	
	/// <summary>Response for executing a particular custom control button action.</summary>
	internal class ExecuteButtonActionResponse : Response
	{
		/// <summary>Gets the thin bridge id.</summary>
		public override int ThinBridgeMessageId
		{
			get
			{
				return 675;
			}
		}


		/// <summary>Serializes this message to the session.</summary>
		/// <param name="session">The session.</param>
		/// <param name="writer">The notifier writer.</param>
		/// <returns>true if message should be sent.</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		/// <summary>Deserializes this message from the session.</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}

		/// <summary>Helper class for ReadFrom</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		internal ExecuteButtonActionResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// Neither the error path nor the success path reads a body for this response.
			if (Error.IsInError)
				return this;

			return this;
		}
	}
}
