/*
 * Keeps a string in memory as Deflate-compressed UTF-8 bytes when that is smaller, and otherwise
 * as the string itself. Setting String runs Compress, which puts null, a ByteData or the original
 * string into the single field _Data. Reading String runs Uncompress, which branches on which of
 * those _Data holds. Null and empty input both read back as an empty string, and exceptions in
 * either direction are traced rather than thrown.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    internal class CompressedString
    {
        /// <summary>
        /// Pairs the compressed bytes with the UTF-8 byte count, which Uncompress uses to size its
        /// output buffer.
        /// </summary>
        class ByteData
        {
            public byte[] CompressedData;
            public int UncompressedLength;
        }

        /// <summary>
        /// Holds null, a string or a ByteData, and the type checks in Uncompress decide how to read
        /// it.
        /// </summary>
        private Object _Data;

        public string String
        {
            get
            {
                return Uncompress();
            }
            set
            {
                Compress(value);
            }
        }

        private void Compress(string stringData)
        {
            try
            {
                TraceTopics.Directories.note("Compressing string {}", stringData);

                if (null == stringData || 0 == stringData.Length)
                {
                    _Data = null;
                    return;
                }

                var encoding = new UTF8Encoding();
                var clearData = encoding.GetBytes(stringData);
                var ms = new MemoryStream();
                // Passing true leaves ms open, so ToArray still works after the deflate stream is
                // closed.
                var deflateStream = new DeflateStream(ms, CompressionMode.Compress, true);
                deflateStream.Write(clearData, 0, clearData.Length);
                deflateStream.Flush();
                // Closing finishes the Deflate output; reading ms before this could give
                // incomplete data.
                deflateStream.Close();
                var byteData = new ByteData();
                byteData.UncompressedLength = clearData.Length;
                byteData.CompressedData = ms.ToArray();
                ms.Close();
                TraceTopics.Directories.verbose("Compression before={}, after={}", clearData.Length, byteData.CompressedData.Length);

                // Compression is kept only if it saves space, so 10 bytes of text that compress to
                // 12 bytes would be stored as the plain string.
                if (byteData.CompressedData.Length < clearData.Length)
                {
                    _Data = byteData;
                }
                else
                {
                    _Data = stringData;
                }
            }
            catch (Exception error)
            {
                _Data = stringData;
                TraceTopics.Directories.exception(error, "Compression failed storing stringData directly");
            }
        }

        private string Uncompress()
        {
            try
            {
                if (null == _Data)
                {
                    return string.Empty;
                }

                if (_Data is string)
                {
                    return _Data as string;
                }

                var byteData = _Data as ByteData;
                if (null == byteData)
                {
                    return string.Empty;
                }

                var ms = new MemoryStream();
                ms.Write(byteData.CompressedData, 0, byteData.CompressedData.Length);
                // Rewinds so that decompression starts at the first written byte.
                ms.Position = 0;
                var buffer = new byte[byteData.UncompressedLength];
                var deflateStream = new DeflateStream(ms, CompressionMode.Decompress, true);
                int offset = 0;
                int read;
                // Read may return fewer bytes than asked for, so this loops until
                // UncompressedLength bytes arrive or the stream ends. If it ends early, the rest
                // of the buffer stays zero and decodes as NUL characters.
                while (offset < byteData.UncompressedLength && (read = deflateStream.Read(buffer, offset, byteData.UncompressedLength - offset)) > 0)
                {
                    offset += read;
                }
                deflateStream.Close();
                ms.Close();

                var encoding = new UTF8Encoding();
                var result = encoding.GetString(buffer);

                return result;
            }
            catch (Exception error)
            {
                TraceTopics.Directories.exception(error);
            }

            // Reached only after an exception, so a failed decompression reads as empty.
            return string.Empty;
        }
    }
}
