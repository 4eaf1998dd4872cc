using System;
using System.Globalization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Reads and writes a date and time in a message payload. On the wire a time is a UTC string
    /// "yyyyMMddHHmmssfffffffZ"; an empty string stands for no time (<see cref="DateTime.MinValue"/>).
    /// When asked to, the session's <see cref="Session.ClockSkew"/> and
    /// <see cref="Session.AdditionalUtcOffset"/> are taken out of a time read and added to a time
    /// written, as <see cref="Session.UtcStringToLocalTime"/> and
    /// <see cref="Session.LocalTimeToUtcString"/> do.
    /// </summary>
    internal static class StreamDateTime
    {
        private const string _WireFormat = "yyyyMMddHHmmssfffffff'Z'";
        private static readonly string[] _ReadFormats = { _WireFormat, "yyyyMMddHHmmss'Z'" };

        /// <summary>
        /// Reads a time as the server sent it, in local time and without any correction.
        /// </summary>
        public static DateTime ReadRaw(NotifierReader reader)
        {
            string text = reader.ReadString();
            if (string.IsNullOrEmpty(text))
            {
                return DateTime.MinValue;
            }
            return DateTime.ParseExact(text, _ReadFormats, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToLocalTime();
        }

        /// <summary>
        /// Reads a time in local time; with <paramref name="applyClockSkew"/> and a session, the
        /// session's clock skew and additional offset are taken out.
        /// </summary>
        public static DateTime Read(Session session, NotifierReader reader, bool applyClockSkew)
        {
            DateTime value = ReadRaw(reader);
            if (applyClockSkew && session != null && value != DateTime.MinValue)
            {
                value = value - session.ClockSkew - session.AdditionalUtcOffset;
            }
            return value;
        }

        /// <summary>
        /// Writes a time (an unspecified kind counts as local); with
        /// <paramref name="applyClockSkew"/> and a session, the session's clock skew and additional
        /// offset are added first. <see cref="DateTime.MinValue"/> is written as no time.
        /// </summary>
        public static void Write(Session session, NotifierWriter writer, DateTime value, bool applyClockSkew)
        {
            if (value == DateTime.MinValue)
            {
                WriteEmptyDateTime(session, writer);
                return;
            }
            if (applyClockSkew && session != null)
            {
                value = value + session.ClockSkew + session.AdditionalUtcOffset;
            }
            writer.Write(value.ToUniversalTime().ToString(_WireFormat, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes "no time".
        /// </summary>
        public static void WriteEmptyDateTime(Session session, NotifierWriter writer)
        {
            writer.Write(string.Empty);
        }
    }
}
