using System;
using System.Globalization;
using System.Text;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// Methods for encoding Agent messages
    /// </summary>
    public class MultiObjectWireProtocol
    {
        #region String encoding functions
        /// <summary>
        /// Encodes a NULL message value format.
        /// </summary>
        /// <param name="buf">The output string builder.</param>
        public static void Encode(StringBuilder buf)
        {
            // Null is written as a single N with no length prefix, so the reader can tell it apart
            // by its tag letter alone.
            buf.Append("N");
            return;
        }

        /// <summary>
        /// Encodes an Integer message value format.
        /// </summary>
        /// <param name="buf">The output string builder.</param>
        /// <param name="d">The data to encode.</param>
        public static void Encode(StringBuilder buf, int d)
        {
            // Formats with the current culture, while the string around it uses the invariant
            // culture; the length prefix counts whatever this call produces.
            string encoded = d.ToString();
            // Tag I, then a length of at least two digits, then the digits. For example, -42 is
            // written as I03-42.
            buf.AppendFormat(CultureInfo.InvariantCulture, "I{0:D2}{1}", encoded.Length, encoded);
            return;
        }

        /// <summary>
        /// Encodes an Integer message value format.
        /// </summary>
        /// <param name="buf">The output string builder.</param>
        /// <param name="d">The data to encode.</param>
        public static void Encode(StringBuilder buf, long d)
        {
            string encoded = d.ToString();
            buf.AppendFormat(CultureInfo.InvariantCulture, "I{0:D2}{1}", encoded.Length, encoded);
            return;
        }

        /// <summary>
        /// Encodes a string message value format.
        /// </summary>
        /// <remarks>
        /// This method does not support Shift-KSJ encoding.
        /// </remarks>
        /// <param name="buf">The output string builder.</param>
        /// <param name="d">The data to encode.</param>
        public static void Encode(StringBuilder buf, string d)
        {
            // The length counts UTF-16 characters, not bytes. A null string throws here.
            int length = d.Length;
            // Strings longer than 9999 characters do not fit a four-digit length. For example, 5
            // characters are written as S0005 followed by the text, and 10000 characters as
            // L0000010000 followed by the text.
            if (length > 9999)
            {
                buf.AppendFormat(CultureInfo.InvariantCulture, "L{0:D10}{1}", length, d);
            }
            else
            {
                buf.AppendFormat(CultureInfo.InvariantCulture, "S{0:D4}{1}", length, d);
            }
            return;
        }

        /// <summary>
        /// Encodes a date/time message value format.
        /// </summary>
        /// <param name="buf">The output string builder.</param>
        /// <param name="d">The data to encode.</param>
        public static void Encode(StringBuilder buf, DateTime d)
        {
            // A fixed-width date and time with no length prefix and no time zone; DateTime.Kind is
            // dropped. For example, D2020-01-02 03:04:05.006.
            buf.AppendFormat(CultureInfo.InvariantCulture, "D{0}", d.ToString(@"yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
            return;
        }

        /// <summary>
        /// Encodes a float message value format.
        /// </summary>
        /// <param name="buf">The output string builder.</param>
        /// <param name="d">The data to encode.</param>
        public static void Encode(StringBuilder buf, double d)
        {
            // Uses the invariant culture so that the decimal separator is always a period. For
            // example, 1.5 is written as R031.5.
            string doubleString = d.ToString(CultureInfo.InvariantCulture);
            buf.AppendFormat(CultureInfo.InvariantCulture, "R{0:D2}{1}", doubleString.Length, doubleString);
            return;
        }

        /// <summary>
        /// Encodes a bool message value format.
        /// </summary>
        /// <param name="buf">The output string builder.</param>
        /// <param name="d">The data to encode.</param>
        public static void Encode(StringBuilder buf, bool d)
        {
            buf.AppendFormat(CultureInfo.InvariantCulture, "B{0}", d ? "1" : "0");
            return;
        }

        /// <summary>
        /// Encodes a guid message value format.
        /// </summary>
        /// <param name="buf">The output string builder.</param>
        /// <param name="d">The data to encode.</param>
        public static void Encode(StringBuilder buf, Guid d)
        {
            // The N format gives 32 hex digits with no hyphens or braces, so the value after the G
            // tag is always 32 characters.
            buf.AppendFormat(CultureInfo.InvariantCulture, "G{0}", d.ToString("N"));
            return;
        }
        #endregion
    }
}
