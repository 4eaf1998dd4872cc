/*
 * Reads and writes a status code followed by a message string, and the message is present only
 * when the code is negative. When reading, one specific code makes ReadFrom hand back a
 * NoLicenseError in place of this instance, carrying over the code and message and letting it read
 * its own trailing fields. SendTo refuses to write any field that was never assigned, using flags
 * that the property setters raise.
 */
using System;
using System.Linq;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Internal.Messages
{
	internal class Error : Message
	{
        private const int NoLicenseErrorCode = -2147221494;

        protected int _ErrorCode;
        protected Boolean _InternalUseOnlyHasSetErrorCode;

        public bool IsInError
        {
            get
            {
                // Zero and positive codes both count as success, so only negative codes carry a
                // message on the wire.
                return ErrorCode < 0;
            }
        }

        public static Error Success
        {
            get
            {
                // Builds a new instance on each call, so a caller that changes it cannot affect
                // other results.
                return new Error { ErrorCode = 0 };
            }
        }

        public int ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
            set
            {
                _ErrorCode = value;
                // Assigning through the property, even to zero, marks the field as set, and SendTo
                // checks this flag.
                _InternalUseOnlyHasSetErrorCode = true;
            }
        }

        protected string _ErrorMessage;
        protected Boolean _InternalUseOnlyHasSetErrorMessage;

        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }
            set
            {
                _ErrorMessage = value;
                _InternalUseOnlyHasSetErrorMessage = true;
            }
        }

		//Always required
        public override Message ReadFrom(Session session, NotifierReader reader)
		{
            ErrorCode = reader.ReadInt32();

            if (!IsInError)
            {
                // A success record ends after the code, so the reader is left at the next field.
                return this;
            }

            ErrorMessage = reader.ReadString();

            // Callers must use the returned object, because in this case it is not this instance.
            if (ErrorCode == NoLicenseErrorCode)
            {
                NoLicenseError returnError = new NoLicenseError();
                returnError.ErrorCode = _ErrorCode;
                returnError.ErrorMessage = _ErrorMessage;
                // The license error reads whatever follows the message before it is returned.
                returnError.ReadFromAfterError(session, reader);
                return returnError;
            }

            return this;
		}

		//Always required
        public override bool SendTo(Session session, NotifierWriter writer)
		{
            if (!_InternalUseOnlyHasSetErrorCode)
            {
                throw new InvalidOperationException(String.Concat("The field '", "ErrorCode", "' is required and was not set before writing."));
            }
            writer.Write(ErrorCode);

            // This mirrors ReadFrom: the message is written only for negative codes.
            if (!IsInError)
            {
                return true;
            }

            if (!_InternalUseOnlyHasSetErrorMessage)
            {
                throw new InvalidOperationException(String.Concat("The field '", "ErrorMessage", "' is required and was not set before writing."));
            }
            writer.Write(ErrorMessage);
            return true;
		}
	}
}
