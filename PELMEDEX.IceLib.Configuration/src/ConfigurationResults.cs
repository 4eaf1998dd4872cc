/*
 * Base for configuration result types that keeps the response message and its version number, both
 * fixed at construction. It also offers derived types a helper that reads a zlib-compressed UTF-8
 * text payload from a notifier reader and returns it as a string.
 */
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;
using System.IO;
using System.Text;

namespace PELMEDEX.IceLib.Configuration
{
    internal abstract class ConfigurationResults
    {
        internal int ResponseVersionNumber { get; private set; }
        internal Message Response { get; private set; }

        protected ConfigurationResults(int responseVersionNumber, PELMEDEX.ThinBridge.Message response)
        {
            ResponseVersionNumber = responseVersionNumber;
            Response = response;
        }

        /// <summary>
        /// Reads a result the server sent compressed: the length of the result text in bytes,
        /// the length of the compressed data, then the UTF-8 text compressed with zlib.
        /// </summary>
        protected static string GetCompressedResult(NotifierReader reader)
        {
            int uncompressedSize = reader.ReadInt32();
            int compressedSize = reader.ReadInt32();
            byte[] compressed = new byte[compressedSize];
            // The whole compressed block is pulled into memory before inflating starts.
            reader.Extract(compressed, compressedSize);

            byte[] result = new byte[uncompressedSize];
            using (var compressedStream = new MemoryStream(compressed))
            using (var decompressor = new Ionic.Zlib.ZlibStream(compressedStream, Ionic.Zlib.CompressionMode.Decompress))
            {
                int total = 0;
                // A single Read may return fewer bytes than requested, so this loops until the
                // declared size is filled. A declared size of zero skips the loop and yields an
                // empty string. Inflated data beyond the declared size is never read.
                while (total < uncompressedSize)
                {
                    int read = decompressor.Read(result, total, uncompressedSize - total);
                    if (read <= 0)
                    {
                        throw new InvalidDataException("Compressed configuration result ended early.");
                    }
                    total += read;
                }
            }

            return Encoding.UTF8.GetString(result);
        }
    }
}
