/*
 * Reads a whole stream from its start into a byte array sized to its Length and decodes it with
 * Encoding.Default. A null stream gives an empty string. The stream's position is left wherever
 * reading ended.
 */
using System.IO;
using System.Text;

namespace PELMEDEX.IO
{
    public static class StreamUtilities
    {
        public static string ConvertStreamToString(Stream stream)
        {
            if (null != stream)
            {
// ReSharper disable SuspiciousCastInImplicitlyTypedArrayCreation
                var buffer = new byte[(int)stream.Length];
// ReSharper restore SuspiciousCastInImplicitlyTypedArrayCreation

                stream.Position = 0;
                var offset = 0;
                int read;
                // Read may return fewer bytes than asked for, so the loop repeats until the buffer
                // is full or Read returns 0.
                while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                {
                    offset += read;
                }
                // Only the bytes actually read are decoded, so a short stream does not add
                // trailing zero bytes.
                return Encoding.Default.GetString(buffer, 0, offset);
            }

            return string.Empty;
        }
    }
}
