using System.IO;

namespace Org.BouncyCastle.Utilities.Encoders
{
    /// <summary>
    /// Encodes bytes as lowercase hex, two output bytes per input byte, and decodes hex with either
    /// letter case.
    /// </summary>
    internal class HexEncoder
		:	IEncoder
    {
		private static readonly byte[] encodingTable =
		{
			(byte)'0', (byte)'1', (byte)'2', (byte)'3', (byte)'4', (byte)'5', (byte)'6', (byte)'7',
			(byte)'8', (byte)'9', (byte)'a', (byte)'b', (byte)'c', (byte)'d', (byte)'e', (byte)'f'
		};

		/*
         * set up the decoding table.
         */
		internal static readonly byte[] decodingTable = new byte[128];
		static HexEncoder()
		{
			for (int i = 0; i < encodingTable.Length; i++)
			{
				// Index by the ASCII code of each digit, so '0'..'9' map to 0..9 and 'a'..'f' map
				// to 10..15; other entries stay 0.
				decodingTable[encodingTable[i]] = (byte)i;
			}

			// Uppercase digits reuse the lowercase values, so "AB" and "ab" both decode to 0xAB.
			decodingTable['A'] = decodingTable['a'];
			decodingTable['B'] = decodingTable['b'];
			decodingTable['C'] = decodingTable['c'];
			decodingTable['D'] = decodingTable['d'];
			decodingTable['E'] = decodingTable['e'];
			decodingTable['F'] = decodingTable['f'];
		}

		/**
		 * encode the input data producing a Hex output stream.
         *
         * @return the number of bytes produced.
         */
		public int Encode(
			byte[]	data,
			int		off,
			int		length,
			Stream	outStr)
		{
			for (int i = off; i < (off + length); i++)
			{
				int v = data[i];
				
				// High nibble first, then low: 0x3C writes '3' then 'c'.
				outStr.WriteByte(encodingTable[(v >> 4) & 0xf]);
				outStr.WriteByte(encodingTable[v & 0xf]);
			}

			return length * 2;
		}

		private static bool Ignore(
			char c)
		{
			return c == '\n' || c == '\r' || c == '\t' || c == ' ';
		}

		/**
		 * decode the Hex encoded input data. It is assumed the input data is valid.
		 *
		 * @return the number of bytes produced.
		 */
		public int Decode(
			byte[]	data,
			int		off,
			int		length,
			Stream	outStr)
		{
			byte    b1, b2;
			int     outLen = 0;

			int     end = off + length;

			// Trailing whitespace is trimmed first so the pair loop below does not end on a lone
			// blank.
			while (end > off)
			{
				if (!Ignore((char)data[end - 1]))
				{
					break;
				}

				end--;
			}

			int i = off;
			while (i < end)
			{
				while (i < end && Ignore((char)data[i]))
				{
					i++;
				}

				// Input bytes must be below 128 to index the table; a digit pair yields one byte,
				// e.g. "7f" gives 0x7F.
				b1 = decodingTable[data[i++]];

				while (i < end && Ignore((char)data[i]))
				{
					i++;
				}

				b2 = decodingTable[data[i++]];
				
				outStr.WriteByte((byte)((b1 << 4) | b2));

				outLen++;
			}

			return outLen;
		}

		/**
		 * decode the Hex encoded string data - whitespace will be ignored.
		 *
		 * @return the number of bytes produced.
		 */
		public int DecodeString(
			string	data,
			Stream	outStr)
		{
			byte    b1, b2;
			int     length = 0;

			int     end = data.Length;

			while (end > 0)
			{
				if (!Ignore((char)data[end - 1]))
				{
					break;
				}

				end--;
			}

			int i = 0;
			while (i < end)
			{
				while (i < end && Ignore(data[i]))
				{
					i++;
				}

				// Characters must be below 128 to index the table, so input is expected to be
				// ASCII hex.
				b1 = decodingTable[data[i++]];

				while (i < end && Ignore(data[i]))
				{
					i++;
				}

				b2 = decodingTable[data[i++]];
				
				outStr.WriteByte((byte)((b1 << 4) | b2));

				length++;
			}

			return length;
		}
    }
}
