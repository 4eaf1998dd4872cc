/*
 * Defines session-related error messages and one request, all serialized in layers: the base class
 * writes or reads its part first, then each subclass adds its own fields in a fixed order. A
 * create-session error is first read as CreateSessionError. Its error code can then select a more
 * specific subclass, which copies the code and message already read and continues on the same
 * reader. One read can therefore return AuthContinueError, ServerTooBusyError,
 * SessionRefusedByServerError, CreateSessionRefusedError or the base type. Trailing fields are
 * written only for new enough message versions and read only while the stream still has bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Internal.Messages
{
	#region Sessions

	/// <summary>
	/// Adds a count-prefixed list of licence error strings after the common error data.
	/// </summary>
	internal class NoLicenseError : Error
	{
		/// <summary>
		/// If authorization fails, gets the list of errors that may have occurred.
		/// </summary>
		public List<String> LicenseErrors
		{
			get { return _LicenseErrors; }
			set { _LicenseErrors = value; }
		}
		/// <summary>
		/// Starts as an empty list and has no has-set flag. When the version allows the list, an
		/// empty one is written as a count of 0.
		/// </summary>
		protected List<String> _LicenseErrors = new List<String>();

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}

			// Below version 2.4 no list is written. The reader then finds the end of the stream
			// and keeps the empty list.
			if ((!this.IsMessageVersionSet || this.MessageVersion >= new System.Version(2, 4, 0, 0)))
			{
				writer.Write(_LicenseErrors.Count);
				for (int _index = 0; _index < _LicenseErrors.Count; _index++)
				{
					String licenseError = _LicenseErrors[_index];
					writer.Write(licenseError);
				}
			}
			return true;
		}
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return this.ReadFromAfterError(session, reader);
		}
		/// <summary>
		/// Reads an Int32 count and then that many strings, replacing the list. If nothing is left
		/// in the stream, the list is not touched.
		/// </summary>
		internal NoLicenseError ReadFromAfterError(Session session, NotifierReader reader)
		{
			if ((reader.BaseStream.Position != reader.BaseStream.Length))
			{
				int _count = reader.ReadInt32();
				List<String> _data = new List<String>();
				for (int _index = 0; _index < _count; _index++)
				{
					var licenseError = reader.ReadString();
					_data.Add(licenseError);
				}
				LicenseErrors = _data;
			}
			return this;
		}
	}


    #endregion

	#region CreateSession

	// Basic create session error class
	internal class CreateSessionError : Error
	{
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			return true;
		}
		
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return this.ReadFromAfterError(session, reader);
		}

		/// <summary>
		/// Hides Error's method of the same name, and ReadFrom above calls this version.
		/// E_I3ERR_AUTH_CONTINUE produces an AuthContinueError. E_I3ERR_SERVER_TOO_BUSY and
		/// E_I3ERR_SESSION_REFUSED_BY produce a CreateSessionRefusedError, which refines the type
		/// again later. The new object gets the ErrorCode and ErrorMessage already read and keeps
		/// reading from the same position. Any other code returns this, with nothing more read.
		/// </summary>
		internal new CreateSessionError ReadFromAfterError(Session session, NotifierReader reader)
		{
			// Upgrade subclass type in case of inheritance
			if (ErrorCode == InternalHRESULTs.E_I3ERR_AUTH_CONTINUE)
			{
				return new AuthContinueError() {ErrorCode = ErrorCode, ErrorMessage = ErrorMessage}.ReadFromAfterCreateSessionError(session, reader);
			}
			if (ErrorCode == InternalHRESULTs.E_I3ERR_SERVER_TOO_BUSY || ErrorCode == InternalHRESULTs.E_I3ERR_SESSION_REFUSED_BY)
			{
				return new CreateSessionRefusedError() {ErrorCode = ErrorCode, ErrorMessage = ErrorMessage}.ReadFromAfterCreateSessionError(session, reader);
			}
			// default: Return base class type
			return this;
		}
	}

	// Subclass for a type
	internal class AuthContinueError : CreateSessionError
	{
		/// <summary>
		/// Response data to use during authentication.
		/// </summary>
		public string ChallengeNtlm
		{
			get { return _ChallengeNtlm; }
			set
			{
				_ChallengeNtlm = value;
				this._InternalUseOnlyHasSetChallengeNtlm = true;
			}
		}
		protected string _ChallengeNtlm;
		protected bool _InternalUseOnlyHasSetChallengeNtlm;

		public uint TemporarySessionId
		{
			get { return _TemporarySessionId; }
			set
			{
				_TemporarySessionId = value;
				this._InternalUseOnlyHasSetTemporarySessionId = true;
			}
		}
		protected uint _TemporarySessionId;
		protected bool _InternalUseOnlyHasSetTemporarySessionId;

		/// <summary>
		/// The security negotiation data for kerberos.
		/// </summary>
		public string ChallengeKerberos
		{
			get { return _ChallengeKerberos; }
			set
			{
				_ChallengeKerberos = value;
				this._InternalUseOnlyHasSetChallengeKerberos = true;
			}
		}
		protected string _ChallengeKerberos;
		protected bool _InternalUseOnlyHasSetChallengeKerberos;

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}

			// ChallengeNtlm and then TemporarySessionId are required, in the same order that
			// ReadFromAfterCreateSessionError reads them.
			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetChallengeNtlm, "ChallengeNtlm");
			writer.Write(ChallengeNtlm);

			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTemporarySessionId, "TemporarySessionId");
			writer.Write(TemporarySessionId);

			// ChallengeKerberos is written at 3.0 and above, or when no version is set. The reader
			// picks it up only if bytes remain, and otherwise leaves it null with its flag false.
			if ((!this.IsMessageVersionSet || this.MessageVersion >= new System.Version(3, 0, 0, 0)))
			{
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetChallengeKerberos, "ChallengeKerberos");
				writer.Write(ChallengeKerberos);
			}
			return true;
		}
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return this.ReadFromAfterCreateSessionError(session, reader);
		}

		internal AuthContinueError ReadFromAfterCreateSessionError(Session session, NotifierReader reader)
		{
			// These two fields are read with no end-of-stream check, so every AuthContinueError
			// body must contain them.
			ChallengeNtlm = reader.ReadString();

			TemporarySessionId = reader.ReadUInt32();

			if ((reader.BaseStream.Position != reader.BaseStream.Length))
			{
				ChallengeKerberos = reader.ReadString();
			}
			return this;
		}
	}

	// Base subclass of generic sub class
	internal class CreateSessionRefusedError : CreateSessionError
	{
		public int MessageType
		{
			get { return _MessageType; }
			set
			{
				_MessageType = value;
				this._InternalUseOnlyHasSetMessageType = true;
			}
		}
		protected int _MessageType;
		protected bool _InternalUseOnlyHasSetMessageType;

		public NewICServer NewICServer
		{
			get { return _NewICServer; }
			set
			{
				_NewICServer = value;
				this._InternalUseOnlyHasSetNewICServer = true;
			}
		}
		protected NewICServer _NewICServer;
		protected bool _InternalUseOnlyHasSetNewICServer;

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			if ((!this.IsMessageVersionSet || this.MessageVersion >= new System.Version(3, 0, 0, 4)))
			{
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageType, "MessageType");
				writer.Write(MessageType);
				// Only a MessageType of 4 adds a NewICServer object to the stream. Any other value
				// carries nothing further, matching the check on the read side.
				if (MessageType == 4)
				{
					this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetNewICServer, "NewICServer");
					this.NewICServer.SendTo(session, writer);
				}
			}
			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return this.ReadFromAfterCreateSessionError(session, reader);
		}

		internal CreateSessionRefusedError ReadFromAfterCreateSessionError(Session session, NotifierReader reader)
		{
			if ((reader.BaseStream.Position != reader.BaseStream.Length))
			{
				MessageType = reader.ReadInt32();
				if (MessageType == 4)
				{
					this.NewICServer = new NewICServer();
					this.NewICServer.ReadFrom(session, reader);
				}
			}

			// Generic sub class handling
			if (ErrorCode == InternalHRESULTs.E_I3ERR_SERVER_TOO_BUSY)
			{
				return new ServerTooBusyError() {ErrorCode = ErrorCode, ErrorMessage = ErrorMessage, MessageType = MessageType, NewICServer = this.NewICServer}.ReadFromAfterCreateSessionRefusedError(session, reader);
			}
			// Generic sub class handling
			if (ErrorCode == InternalHRESULTs.E_I3ERR_SESSION_REFUSED_BY)
			{
				return new SessionRefusedByServerError() {ErrorCode = ErrorCode, ErrorMessage = ErrorMessage, MessageType = MessageType, NewICServer = this.NewICServer}.ReadFromAfterCreateSessionRefusedError(session, reader);
			}
			// default: Return super class type
			return this;
		}
	}

	// Subclass of create session refused error
	internal class ServerTooBusyError : CreateSessionRefusedError
	{

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return this.ReadFromAfterCreateSessionRefusedError(session, reader);
		}

		/// <summary>
		/// This subclass adds no fields, so reading ends with the data already taken by
		/// CreateSessionRefusedError.
		/// </summary>
		internal ServerTooBusyError ReadFromAfterCreateSessionRefusedError(Session session, NotifierReader reader)
		{
			return this;
		}
	}

	// Subclass of create session refused error
	internal class SessionRefusedByServerError : CreateSessionRefusedError
	{

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return this.ReadFromAfterCreateSessionRefusedError(session, reader);
		}

		internal SessionRefusedByServerError ReadFromAfterCreateSessionRefusedError(Session session, NotifierReader reader)
		{
			return this;
		}
	}


	// Subclass for a parameterized request
	internal class ChangeStationRequest : ParameterizedRequest
	{
		/// <summary>
		/// Writes the message to the Network stream.
		/// </summary>
		/// <param name="session">The session to use when writing this message.</param>
		/// <param name="writer">Stream to write the message to.</param>
		/// <returns>True if the message was successfully sent, False if not. An exception 
		/// will be thrown if the message cannot be sent.</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ChangeStationRequest uses message id 4. Its content comes entirely from
		/// ParameterizedRequest, and this class writes and reads nothing of its own.
		/// </summary>
		public override int ThinBridgeMessageId
		{
			get { return 4; }
		}

		/// <summary>
		/// Reads the message from the network stream.
		/// </summary>
		/// <param name="session">The session to use when reading this message.</param>
		/// <param name="reader">Stream to read the message from.</param>
		/// <returns>The parsed message.</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return this.ReadFromAfterParameterizedRequest(session, reader);
		}

		internal ChangeStationRequest ReadFromAfterParameterizedRequest(Session session, NotifierReader reader)
		{
			return this;
		}
	}
	#endregion
}
