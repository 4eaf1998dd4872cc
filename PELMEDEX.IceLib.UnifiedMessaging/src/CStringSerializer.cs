/*
 * Reads and writes strings with a variable-width length prefix: one byte, widening to 16 and then
 * 32 bits, with an optional marker that switches the payload to UTF-16. FromStream decodes either
 * form, while Serialize always writes the UTF-16 form.
 */
using System;
using System.IO;
using System.Text;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Reads and writes length-prefixed strings in the CString archive format.
	/// </summary>
	internal static class CStringSerializer
	{
		/// <summary>
		/// A 0xff byte widens to a ushort, and 0xffff widens to a uint. uint.MaxValue is returned
		/// as a Unicode sentinel, not a length.
		/// </summary>
		private static uint _AfxReadStringLength(BinaryReader reader)
		{
			byte byteLength = reader.ReadByte();
			if (byteLength < 0xff)
			{
				return byteLength;
			}

			ushort wordLength = reader.ReadUInt16();
			if (wordLength == 0xfffe)
			{
				// Marks a Unicode string; the real length follows.
				return uint.MaxValue;
			}
			if (wordLength == 0xffff)
			{
				return reader.ReadUInt32();
			}
			return wordLength;
		}

		public static string FromStream(Stream dataStream)
		{
			var reader = new BinaryReader(dataStream);
			bool isUnicode = false;
			uint length = _AfxReadStringLength(reader);
			if (length == uint.MaxValue)
			{
				isUnicode = true;
				length = _AfxReadStringLength(reader);
			}

			// The length counts characters, so a Unicode payload takes two bytes each: a length of
			// 5 reads 10 bytes. The loop reads in chunks because Read may return fewer bytes than
			// asked for.
			long remaining = isUnicode ? (long)length * 2 : length;
			var buffer = new MemoryStream();
			var chunk = new byte[81920];
			while (remaining > 0)
			{
				int toRead = (int)Math.Min(remaining, (long)chunk.Length);
				int read = reader.Read(chunk, 0, toRead);
				if (read <= 0)
				{
					throw new EndOfStreamException();
				}
				buffer.Write(chunk, 0, read);
				remaining -= read;
			}

			if (isUnicode)
			{
				return new UnicodeEncoding().GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
			}
			return new UTF8Encoding().GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
		}

		public static void Serialize(string cstring, Stream dataStream)
		{
			if (cstring == null)
			{
				throw new ArgumentNullException("cstring");
			}

			var writer = new BinaryWriter(dataStream);
			// The 0xff, 0xfffe marker comes first so readers decode the payload as UTF-16. The
			// character count follows in the smallest width that fits: 300 characters becomes
			// 0xff, then 300 as a ushort.
			writer.Write((byte)0xff);
			writer.Write((ushort)0xfffe);
			if (cstring.Length < 0xff)
			{
				writer.Write((byte)cstring.Length);
			}
			else if (cstring.Length < 0xfffe)
			{
				writer.Write((byte)0xff);
				writer.Write((ushort)cstring.Length);
			}
			else
			{
				writer.Write((byte)0xff);
				writer.Write((ushort)0xffff);
				writer.Write((uint)cstring.Length);
			}

			var encoding = new UnicodeEncoding();
			byte[] bytes = encoding.GetBytes(cstring);
			int byteCount = encoding.GetByteCount(cstring);
			writer.Write(bytes, 0, byteCount);
		}
	}
}
