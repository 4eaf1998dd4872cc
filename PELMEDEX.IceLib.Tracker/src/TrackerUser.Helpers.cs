using System;
using System.Text;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        /// <summary>
        /// The digits of the encoded id, in ascending value.
        /// </summary>
        private const string _IdDigits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Seven base-36 digits hold any 32-bit value (36^7 is above 2^32).
        /// </summary>
        private const int _IdDigitsPerElement = 7;

        /// <summary>
        /// Writes each element's low 32 bits as seven base-36 digits, most significant first, so
        /// four elements always give a 28-character id.
        /// </summary>
        private static string LongArrayToEncoded(ulong[] longArray)
        {
            StringBuilder encoded = new StringBuilder(longArray.Length * _IdDigitsPerElement);
            char[] digits = new char[_IdDigitsPerElement];
            foreach (ulong element in longArray)
            {
                ulong value = element & 0xFFFFFFFFUL;
                for (int i = _IdDigitsPerElement - 1; i >= 0; i--)
                {
                    digits[i] = _IdDigits[(int)(value % 36UL)];
                    value /= 36UL;
                }
                encoded.Append(digits);
            }
            return encoded.ToString();
        }

        /// <summary>
        /// TrackerUser's transactions report the same extended result codes as TrackerAdmin's, so
        /// the mapping to a localized IceLibException is shared.
        /// </summary>
        private static void CheckSuccessCodeAndThrowIfError(System.Globalization.CultureInfo cultureInfo, long successCode)
        {
            TrackerAdmin.CheckSuccessCodeAndThrowIfError(cultureInfo, successCode);
        }
    }
}
