using System;
using PELMEDEX.ThinBridge;

using PELMEDEX.IceLib;
using TraceTopics = PELMEDEX.IceLib.Internal.TraceTopics;
namespace PELMEDEX.IceLib.Connection.Extensions
{
	/// This class represents a message that was either sent to the server or initiated by the server.
	public class CustomMessage
	{
		internal CustomMessageHeader _Header;
		internal MessagePayload _Payload = new MessagePayload();

		/// Constructor
		public CustomMessage(CustomMessageHeader header)
		{
			_Header = header;
		}

        /// Gets the singular EventID of the server notification.
        public string EventId
        {
            get { return _Header.EventId; }
        }

        /// Gets the singular ObjectID of the server notification.
        public string ObjectId
        {
            get { return _Header.ObjectId; }
        }

        /// Gets the singular ObjectType of the server notification.  (Always 'Custom')
        public string ObjectType
        {
            get { return _Header.ObjectType; }
        }

        /// <summary>
        /// Custom message header
        /// </summary>
        public CustomMessageHeader Header
        {
            get { return _Header; }
        }

		#region Error Message Helpers

		private void ThrowInvalidFormatErrorIfNeeded()
		{
			// Typed reads are refused on server notifications, which raise an invalid-format error
			// instead of being decoded.
			if (_Header.CustomMessageType == CustomMessageType.ServerNotification)
			{
				throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("INVALID_CUSTOM_MESSAGE_FORMAT"));
			}
		}

		private void ThrowEndOfMessageErrorIfNeeded()
		{
			// Reading past the end raises a dedicated error instead of an end-of-stream failure.
			if (_Payload.Reader.BaseStream.Position >= _Payload.Reader.BaseStream.Length)
			{
				throw new IceLibException(Localization.LoadStringWithThreadCulture("END_OF_CUSTOM_MESSAGE_ERROR"));
			}
		}

		#endregion

		#region Read Methods for Custom Messages

		/// Reads a string from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type string.
		public string ReadString()
		{
			try
			{
				ThrowEndOfMessageErrorIfNeeded();
				ThrowInvalidFormatErrorIfNeeded();
				return _Payload.Reader.ReadString();
			}
			catch (Exception ex)
			{
				TraceTopics.Session.exception(ex);
				throw;
			}
		}

		/// Reads a string set from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type string set.
		public string[] ReadStrings()
		{
			// Unlike the other read methods, this one skips the format check and does not trace
			// failures.
			ThrowEndOfMessageErrorIfNeeded();
			return _Payload.Reader.ReadStrings();
		}

		/// Reads a boolean from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type boolean.
		public bool ReadBoolean()
		{
			try
			{
				ThrowEndOfMessageErrorIfNeeded();
				ThrowInvalidFormatErrorIfNeeded();
				return _Payload.Reader.ReadBoolean();
			}
			catch (Exception ex)
			{
				TraceTopics.Session.exception(ex);
				throw;
			}
		}

		/// Reads a character from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type character.
		public char ReadChar()
		{
			try
			{
				ThrowEndOfMessageErrorIfNeeded();
				ThrowInvalidFormatErrorIfNeeded();
				return _Payload.Reader.ReadChar();
			}
			catch (Exception ex)
			{
				TraceTopics.Session.exception(ex);
				throw;
			}
		}

		/// Reads a byte from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type byte.
		public byte ReadByte()
		{
			try
			{
				ThrowEndOfMessageErrorIfNeeded();
				ThrowInvalidFormatErrorIfNeeded();
				return _Payload.Reader.ReadByte();
			}
			catch (Exception ex)
			{
				TraceTopics.Session.exception(ex);
				throw;
			}
		}

		/// Reads a 16 bit integer from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type 16 bit integer.
		public Int16 ReadInt16()
		{
			try
			{
				ThrowEndOfMessageErrorIfNeeded();
				ThrowInvalidFormatErrorIfNeeded();
				return _Payload.Reader.ReadInt16();
			}
			catch (Exception ex)
			{
				TraceTopics.Session.exception(ex);
				throw;
			}
		}

		/// Reads a 32 bit integer from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type 32 bit integer.
		public Int32 ReadInt32()
		{
			try
			{
				ThrowEndOfMessageErrorIfNeeded();
				ThrowInvalidFormatErrorIfNeeded();
				return _Payload.Reader.ReadInt32();
			}
			catch (Exception ex)
			{
				TraceTopics.Session.exception(ex);
				throw;
			}
		}

		/// Reads a 64 bit integer from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type 64 bit integer.
		public Int64 ReadInt64()
		{
			try
			{
				ThrowEndOfMessageErrorIfNeeded();
				ThrowInvalidFormatErrorIfNeeded();
				return _Payload.Reader.ReadInt64();
			}
			catch (Exception ex)
			{
				TraceTopics.Session.exception(ex);
				throw;
			}
		}

		/// Reads a double from the payload.
		/// This payload must be a payload defining a request or response with an argument
		/// of type double.
		public double ReadDouble()
		{
			try
			{
				ThrowEndOfMessageErrorIfNeeded();
				ThrowInvalidFormatErrorIfNeeded();
				return _Payload.Reader.ReadDouble();
			}
			catch (Exception ex)
			{
				TraceTopics.Session.exception(ex);
				throw;
			}
		}
		#endregion

		/// Clones an existing custom message (only used internally)
		internal CustomMessage Clone()
		{
			CustomMessage newMessage = new CustomMessage(_Header);

			// The header object is shared with the clone, and only the payload bytes are copied.
			newMessage._Payload.SetBytes(_Payload.GetBytes(0, _Payload.GetLength()), 0, _Payload.GetLength());
			return newMessage;
		}

		/// Sets the data on a custom message (only used internally)
		internal void SetData(byte[] bytes, int length)
		{
			_Payload.SetBytes(bytes, 0, length);
		}

		/// Returns the custom message formatted as a string.
		/// Shows the header and the data of the message.
		public override string ToString()
		{
			byte[] bytes = _Payload.GetBytes();
			// Payload bytes are shown as ASCII, so non-ASCII data appears altered in the output.
			return _Header.ToString() + "data: " + System.Text.Encoding.ASCII.GetString(bytes, 0, bytes.Length);
		}
	}
}
