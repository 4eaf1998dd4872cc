using System;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using IonBinaryReader = PELMEDEX.Ion.Serialization.BinaryReader;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Reads the error block that starts a reply or event payload and turns an error into an
    /// exception. The block is the one <see cref="Error"/> reads and writes: an Int32 code (an
    /// HRESULT; negative means failure) followed, for a failure only, by the error text.
    /// </summary>
    internal static class StreamErrorInformation
    {
        /// <summary>
        /// Reads the error block; <paramref name="errorText"/> is empty for a success. With
        /// <paramref name="traceError"/> a failure is traced as a warning.
        /// </summary>
        public static void ReadLastError(NotifierReader reader, out int errorCode, out string errorText, bool traceError)
        {
            errorCode = reader.ReadInt32();
            errorText = errorCode < 0 ? reader.ReadString() : string.Empty;
            if (traceError && errorCode < 0)
            {
                TraceTopics.Session.warning("The server reported error {}: {}", errorCode, errorText);
            }
        }

        /// <summary>
        /// As <see cref="ReadLastError(NotifierReader, out int, out string, bool)"/>; the block
        /// carries no substitution values, so <paramref name="substitutions"/> is empty.
        /// </summary>
        public static void ReadLastError(NotifierReader reader, out int errorCode, out string errorText, bool traceError, out string[] substitutions)
        {
            ReadLastError(reader, out errorCode, out errorText, traceError);
            substitutions = new string[0];
        }

        /// <summary>
        /// Reads the error block and throws when it holds a failure.
        /// </summary>
        public static void ReadAndThrowIfError(CultureInfo cultureInfo, NotifierReader reader)
        {
            int errorCode;
            string errorText;
            ReadLastError(reader, out errorCode, out errorText, false);
            ThrowIfError(cultureInfo, errorCode, errorText, null);
        }

        /// <summary>
        /// Throws when the typed response's error holds a failure; a missing licence names the
        /// licences the server listed.
        /// </summary>
        public static void ReadAndThrowIfError(CultureInfo cultureInfo, Response response)
        {
            Messages.Error error = response.Error;
            if (error == null || !error.IsInError)
            {
                return;
            }
            var noLicenseError = error as NoLicenseError;
            if (noLicenseError != null && noLicenseError.LicenseErrors.Count > 0)
            {
                throw new IceLibLicenseException(cultureInfo, string.Join(", ", noLicenseError.LicenseErrors.ToArray())) { ErrorCode = error.ErrorCode };
            }
            ThrowIfError(cultureInfo, error.ErrorCode, error.ErrorMessage, null);
        }

        /// <summary>
        /// Reads an Int32 count of error blocks and throws for the first failure among them; all
        /// blocks are read either way.
        /// </summary>
        public static void ReadListAndThrowIfError(CultureInfo cultureInfo, NotifierReader reader)
        {
            int count = reader.ReadInt32();
            int firstErrorCode = 0;
            string firstErrorText = string.Empty;
            for (int i = 0; i < count; i++)
            {
                int errorCode;
                string errorText;
                ReadLastError(reader, out errorCode, out errorText, false);
                if (errorCode < 0 && firstErrorCode >= 0)
                {
                    firstErrorCode = errorCode;
                    firstErrorText = errorText;
                }
            }
            ThrowIfError(cultureInfo, firstErrorCode, firstErrorText, null);
        }

        /// <summary>
        /// Reads the error block of an Ion payload (an Int32 code, then the text for a failure)
        /// and throws when it holds a failure.
        /// </summary>
        public static void ReadBinaryAndThrowIfError(CultureInfo cultureInfo, IonBinaryReader reader)
        {
            int errorCode = reader.ReadInt32();
            string errorText = errorCode < 0 ? reader.ReadString() : string.Empty;
            ThrowIfError(cultureInfo, errorCode, errorText, null);
        }

        /// <summary>
        /// Throws the exception that stands for a negative <paramref name="errorCode"/>; does
        /// nothing for success. Substitution values fill the "{0}"... places of the text.
        /// </summary>
        public static void ThrowIfError(CultureInfo cultureInfo, int errorCode, string errorText, string[] substitutions)
        {
            ThrowIfError(cultureInfo, errorCode, errorText, substitutions, false);
        }

        /// <summary>
        /// As <see cref="ThrowIfError(CultureInfo, int, string, string[])"/>; with
        /// <paramref name="connectionError"/> (a failed log on) any failure is thrown as an
        /// <see cref="IceLibConnectionException"/>.
        /// </summary>
        public static void ThrowIfError(CultureInfo cultureInfo, int errorCode, string errorText, string[] substitutions, bool connectionError)
        {
            if (errorCode >= 0)
            {
                return;
            }
            string message = errorText ?? string.Empty;
            if (substitutions != null && substitutions.Length > 0)
            {
                try
                {
                    message = string.Format(cultureInfo ?? CultureInfo.InvariantCulture, message, substitutions.Cast<object>().ToArray());
                }
                catch (FormatException)
                {
                    message = message + " " + string.Join(" ", substitutions);
                }
            }
            TraceTopics.Session.status("Server error {}: {}", errorCode, message);
            throw CreateException(cultureInfo, errorCode, message, connectionError);
        }

        private static IceLibException CreateException(CultureInfo cultureInfo, int errorCode, string message, bool connectionError)
        {
            IceLibException exception;
            if (connectionError)
            {
                int connectionErrorType = errorCode == InternalHRESULTs.E_I3ERR_AUTHENTICATION
                    ? ConnectionErrorTypeCode.AuthenticationSetupError
                    : 0;
                exception = new IceLibConnectionException(connectionErrorType, message);
            }
            else
            {
                switch (errorCode)
                {
                    case InternalHRESULTs.E_I3ERR_NO_LICENSE:
                    case InternalHRESULTs.E_I3ERR_NO_FEATURE_LICENSE:
                    case InternalHRESULTs.E_I3ERR_REQUIRED_LICENSE_NOT_ASSIGNED:
                        exception = new IceLibLicenseException(cultureInfo, message);
                        break;
                    case InternalHRESULTs.E_I3ERR_PASSWORD_POLICY_VIOLATION:
                        exception = new IceLibPasswordPolicyViolationException(cultureInfo, message);
                        break;
                    case InternalHRESULTs.E_I3ERR_NO_RIGHTS:
                        exception = new InsufficientRightsException(message);
                        break;
                    case InternalHRESULTs.E_I3ERR_RESPONSE_TOO_BIG:
                        exception = new ResultLimitExceededException(cultureInfo);
                        break;
                    default:
                        exception = new IceLibException(message);
                        break;
                }
            }
            exception.ErrorCode = errorCode;
            return exception;
        }
    }
}
