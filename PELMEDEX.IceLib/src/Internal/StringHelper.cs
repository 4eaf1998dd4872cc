using System;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Removes the byte order marks that lead text, so that data appended after it is read as
    /// one text.
    /// </summary>
    internal static class StringHelper
    {
        private const char _ByteOrderMark = '\uFEFF';
        private static readonly byte[] _Utf8ByteOrderMark = { 0xEF, 0xBB, 0xBF };

        /// <summary>
        /// Returns the bytes without the UTF-8 byte order marks that begin them; null gives null.
        /// </summary>
        public static byte[] RemoveByteOrderMarks(byte[] utf8Bytes)
        {
            if (utf8Bytes == null)
            {
                return null;
            }
            int start = 0;
            while (utf8Bytes.Length - start >= _Utf8ByteOrderMark.Length
                   && utf8Bytes[start] == _Utf8ByteOrderMark[0]
                   && utf8Bytes[start + 1] == _Utf8ByteOrderMark[1]
                   && utf8Bytes[start + 2] == _Utf8ByteOrderMark[2])
            {
                start += _Utf8ByteOrderMark.Length;
            }
            if (start == 0)
            {
                return utf8Bytes;
            }
            var result = new byte[utf8Bytes.Length - start];
            Array.Copy(utf8Bytes, start, result, 0, result.Length);
            return result;
        }

        /// <summary>
        /// Returns the text without the byte order marks that begin it; null gives null.
        /// </summary>
        public static string RemoveByteOrderMarks(string text)
        {
            return text == null ? null : text.TrimStart(_ByteOrderMark);
        }

        /// <summary>
        /// Returns a new array holding each text without its leading byte order marks; null gives
        /// null.
        /// </summary>
        public static string[] RemoveByteOrderMarks(string[] texts)
        {
            return texts == null ? null : Array.ConvertAll(texts, RemoveByteOrderMarks);
        }
    }
}
