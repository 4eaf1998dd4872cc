using System;
using System.Globalization;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Internal;
using System.Linq;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal static class Extensions
    {
        public static Guid ReadGuid(this NotifierReader reader)
        {
            // The Guid is length-prefixed. The Guid constructor needs exactly 16 bytes and throws
            // ArgumentException otherwise.
            int length = reader.ReadInt32();
            byte[] bytes = new byte[length];
            reader.Extract(bytes, length);
            return new Guid(bytes);
        }

        public static IEnumerable<Guid> ReadGuids(this NotifierReader reader)
        {
            List<Guid> guids = new List<Guid>();
            // A count of 0 or below returns an empty list, never null.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                guids.Add(reader.ReadGuid());
            }
            return guids;
        }

        public static Exception ReadException(this NotifierReader reader)
        {
            // A flag marks whether an exception follows. Only its message is carried, so the type
            // and stack trace are lost.
            if (reader.ReadBoolean())
            {
                return new Exception(reader.ReadString());
            }
            return null;
        }

        /// <summary>
        /// This method's purpose is to simplify reading from a NotifierReader into an enum.
        /// NotifierReader requires that the user supplies a specifically sized type when
        /// reading.  This method allows the user to read in the enum types without that
        /// error prone process made more complex by extraneous casts.
        /// </summary>
        /// <typeparam name="T">The enum type to be read from the NotifierReader.</typeparam>
        /// <param name="reader">The reader used to re-hydrate the specified enum type.</param>
        /// <returns>The re-hydrated enum from the NotifierReader.</returns>
        public static T ReadEnum<T>(this NotifierReader reader) where T : struct, IConvertible
        {
            // The IConvertible constraint cannot restrict T to enums, so the check happens at run
            // time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
            int value = reader.ReadInt32();
            // Enum.ToObject does not check that the number is defined, so unknown values pass
            // through as-is.
            return (T)Enum.ToObject(typeof(T), value);
        }

        /// <summary>
        /// Reads a DateTime object from the given notifier reader.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <returns>The desired DateTime object.</returns>
        public static DateTime ReadDateTime(this NotifierReader reader)
        {
            var text = reader.ReadString();
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("datetime string='{}'", text);

                // Check to see what format the date string is in.
                var dateFormats = new[] { "yyyyMMddTHHmmss.fffK", "yyyyMMddTHHmmssK" };
                // These sentinels match the writer's, so MinValue and MaxValue round-trip without
                // time-zone shifts.
                if (text == "<min>") return DateTime.MinValue;
                if (text == "<max>") return DateTime.MaxValue;

                DateTime result;
                bool parsedDate = DateTime.TryParseExact(text, dateFormats,
                    DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result);
                if (!parsedDate)
                {
                    // The fallback is the Unix epoch in UTC. Callers cannot tell it apart from a
                    // real epoch value.
                    result = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    TraceTopics.QualityManagement.error("Unable to parse date string= '{}'; due to error this datetime will be used: '{}';", text, result);
                }

                return result;
            }
        }

        /// <summary>
        /// Writes a Guid to this NotifierWriter, returning
        /// the object to allow call chaining.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>This NotifierWriter for call chaining</returns>
        public static NotifierWriter Write(this NotifierWriter writer, Guid value)
        {
            var bytes = value.ToByteArray();
            // The length prefix is always 16. ReadGuid relies on it to size its buffer.
            writer.Write(bytes.Length);
            writer.PutData(bytes, bytes.Length);
            return writer;
        }

        /// <summary>
        /// Writes a list of Guids to this NotifierWriter, returning
        /// the object to allow call chaining.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        /// <param name="values">The Guids to write.</param>
        /// <returns>This NotifierWriter for call chaining</returns>
        public static NotifierWriter Write(this NotifierWriter writer, IEnumerable<Guid> values)
        {
            // Count enumerates the sequence once and the loop enumerates it again. A lazy sequence
            // must yield the same items both times.
            writer.Write(values.Count());
            foreach (var value in values)
            {
                writer.Write(value);
            }
            return writer;
        }

        /// <summary>
        /// Writes an exception object to this NotifierWriter, returning
        /// the object to allow call chaining.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        /// <param name="value">The Exception object to write.</param>
        /// <returns>This NotifierWriter for call chaining</returns>
        public static NotifierWriter Write(this NotifierWriter writer, Exception value)
        {
            // A flag is written first. When it is set, only the message follows, which
            // ReadException mirrors.
            writer.Write(value != null);
            if (value != null)
                writer.Write(value.Message);
            return writer;
        }

        /// <summary>
        /// Serializes a DateTime object to the given NotifierWriter.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>This NotifierWriter for call chaining</returns>
        public static NotifierWriter Write(this NotifierWriter writer, DateTime value)
        {
            // MinValue and MaxValue are written as sentinels because converting them to UTC could
            // shift them outside the valid range.
            if (value == DateTime.MinValue)
            {
                writer.Write("<min>");
            }
            else if (value == DateTime.MaxValue)
            {
                writer.Write("<max>");
            }
            else
            {
                // Other values are converted to UTC with millisecond precision and a Z suffix. The
                // reader accepts this with its first format.
                var date = value.ToUniversalTime().ToString("yyyyMMddTHHmmss.fffZ", DateTimeFormatInfo.InvariantInfo);
                TraceTopics.QualityManagement.status("Localized datetime string = '{}'; serialized universal datetime: '{}'", value.ToString(), date);
                writer.Write(date);
            }

            return writer;
        }
    }
}
