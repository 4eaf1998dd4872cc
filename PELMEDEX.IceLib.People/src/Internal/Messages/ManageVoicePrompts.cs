using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.People.Internal.Messages
{
	/// <summary>Internal Only: Manages Voice Prompts.</summary>
	internal class ManageVoicePromptsRequest : Request
	{
		/// <summary>
		/// Each wire field has a companion HasSet flag. The property setters raise it, and SendTo
		/// can check it before writing.
		/// </summary>
		protected InternalMessageVoicePromptType _PromptType;
		protected bool _InternalUseOnlyHasSetPromptType;
		protected InternalMessageVoicePromptAction _Actions;
		protected bool _InternalUseOnlyHasSetActions;
		protected bool _Async;
		protected bool _InternalUseOnlyHasSetAsync;

		/// <summary>Gets the thin bridge id of this message.</summary>
		public override int ThinBridgeMessageId
		{
			get
			{
				// The request and the response both return 76. The two must stay equal, so that a
				// reply can be matched to this message type.
				return 76;
			}
		}

		/// <summary>The voice prompts type to manage.</summary>
		public InternalMessageVoicePromptType PromptType 
		{ 
			get { return _PromptType; } 
			set 
			{ 
				_PromptType = value; 
				_InternalUseOnlyHasSetPromptType = true;
			}
		}
		
		/// <summary>The action to perform.</summary>
		public InternalMessageVoicePromptAction Actions 
		{ 
			get { return _Actions; } 
			set 
			{ 
				_Actions = value; 
				_InternalUseOnlyHasSetActions = true;
			}
		}
		
		/// <summary>If action asynchronous.</summary>
		public bool Async 
		{ 
			get { return _Async; } 
			set 
			{ 
				_Async = value; 
				_InternalUseOnlyHasSetAsync = true;
			}
		}
		
		/// <summary>Serializes this message to the session.</summary>
		/// <param name="session">The session.</param>
		/// <param name="writer">The notifier writer.</param>
		/// <returns>true if message should be sent.</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			// The base writes its own header first. If the base declines, nothing of this message
			// is written and the message is not sent.
			if (!base.SendTo(session, writer))
				return false;

			// PromptType and Actions are written as plain Int32 values, with no HasSet check. If
			// they were never set, the enum default of 0 goes out on the wire.
			writer.Write((int)PromptType);
			writer.Write((int)Actions);

			// Only Async is checked before writing. The write order here (type, actions, async)
			// must match the read order in ReadFromAfterRequest.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAsync, "Async");
			writer.Write(Async);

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
		internal ManageVoicePromptsRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// These reads go through the setters, so every HasSet flag ends up true after a read.
			// The order must mirror SendTo, because a swap would shift every later field.
			PromptType = (InternalMessageVoicePromptType) reader.ReadInt32();
			Actions = (InternalMessageVoicePromptAction) reader.ReadInt32();
			Async = reader.ReadBoolean();

			return this;
		}
	}
	
	/// <summary>Internal Only: Manages Voice Prompts.</summary>
	internal class ManageVoicePromptsResponse : Response
	{
		/// <summary>Gets the thin bridge id of this message.</summary>
		public override int ThinBridgeMessageId
		{
			get
			{
				// Must equal the request's id of 76.
				return 76;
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
		internal ManageVoicePromptsResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// An error response carries no payload, so nothing more is read. The success path also
			// reads nothing.
			if (Error.IsInError)
				return this;

			return this;
		}
	}
}
