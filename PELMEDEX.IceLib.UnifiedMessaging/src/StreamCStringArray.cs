/*
 * Reads and writes a string array as an Int32 count followed by that many C strings. Read checks
 * the count against the remaining bytes before reading any string.
 */
using System.Collections.Generic;
using System.IO;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    internal static class StreamCStringArray
    {
        public static string[] Read(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            Stream stream = reader.BaseStream;
            // Rejects negative counts and, on seekable streams, counts larger than the bytes left;
            // for example, a count of 10 with 4 bytes remaining throws.
            if (count < 0 || (stream.CanSeek && count > stream.Length - stream.Position))
            {
                throw new InvalidDataException();
            }

            List<string> list = new List<string>();
            for (int i = 0; i < count; i++)
            {
                list.Add(CStringSerializer.FromStream(stream));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Writes the layout Read expects: the length first, then each element in order.
        /// </summary>
        public static void Write(BinaryWriter writer, string[] array)
        {
            writer.Write(array.Length);
            for (int i = 0; i < array.Length; i++)
            {
                CStringSerializer.Serialize(array[i], writer.BaseStream);
            }
        }
    }
}
