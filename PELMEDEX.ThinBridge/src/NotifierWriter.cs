/*
 * Encodes values into the payload stream for NotifierReader to decode, returning itself so writes
 * can be chained. Integers become a tag byte plus up to four big-endian bytes (eight in 64-bit
 * mode), taking the shortest form for both small positive and small negative values. When
 * ReadWrite64Bit is set, each integer write goes through Write_64bit. Doubles, and 64-bit integers
 * outside that mode, are written as 8 raw bytes, and strings, string arrays and dictionaries are
 * built from those integer writes plus UTF-8 bytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace PELMEDEX.ThinBridge
{
    public class NotifierWriter : NotifierBase
    {
        public NotifierWriter(Stream baseStream, MessageInstructions instructions) : base(baseStream, instructions)
        {

        }

        public void PutData(byte[] dataBytes, int length)
        {
            BaseStream.Write(dataBytes, 0, length);
        }

        //Unsigned/signed 32/64 bit methods
        [CLSCompliant(false)]
        public NotifierWriter Write(UInt32 val)
        {
            if (ShouldReadWrite64Bit)
                return Write_64bit(val);

            byte[] data = new byte[5];

            // Example: 0x123 falls in the 2-byte range and becomes 0x21 0x23; the tag's low nibble
            // holds the top 4 bits of the value.
            if (val <= 0xfU)
            {
                data[0] = (byte)(INT_1 | val);
                PutData(data, 1);
            }
            else if (val <= 0xfffU)
            {
                data[0] = (byte)(INT_2 | val >> 8);
                data[1] = (byte)(val);
                PutData(data, 2);
            }
            else if (val <= 0xfffffU)
            {
                data[0] = (byte)(INT_3 | val >> 16);
                data[1] = (byte)(val >> 8);
                data[2] = (byte)(val);
                PutData(data, 3);
            }
            else if (val <= 0xfffffffU)
            {
                data[0] = (byte)(INT_4 | val >> 24);
                data[1] = (byte)(val >> 16);
                data[2] = (byte)(val >> 8);
                data[3] = (byte)(val);
                PutData(data, 4);
            }
            else if (val >= 0xfffffff0U)
            {
                // Values near 0xFFFFFFFF, that is small negative ints, store only their low bits
                // under an INT_N tag. Example: -2 is 0xFFFFFFFE and becomes the single byte 0x6E.
                data[0] = (byte)(INT_N1 | val & 0xfU);
                PutData(data, 1);
            }
            else if (val >= 0xfffff000U)
            {
                // The & 0xf binds after the shift, so only bits 8 to 11 go into the tag's low
                // nibble; the leading ones are dropped here and restored by the reader.
                data[0] = (byte)(INT_N2 | val >> 8 & 0xfU);
                data[1] = (byte)(val);
                PutData(data, 2);
            }
            else if (val >= 0xfff00000U)
            {
                data[0] = (byte)(INT_N3 | val >> 16 & 0xfU);
                data[1] = (byte)(val >> 8);
                data[2] = (byte)(val);
                PutData(data, 3);
            }
            else if (val >= 0xf0000000U)
            {
                data[0] = (byte)(INT_N4 | val >> 24 & 0xfU);
                data[1] = (byte)(val >> 16);
                data[2] = (byte)(val >> 8);
                data[3] = (byte)(val);
                PutData(data, 4);
            }
            else
            {
                // Everything from 0x10000000 to 0xEFFFFFFF takes the full 5-byte form with a bare
                // INT_5 tag.
                data[0] = (byte)INT_5;
                data[1] = (byte)(val >> 24);
                data[2] = (byte)(val >> 16);
                data[3] = (byte)(val >> 8);
                data[4] = (byte)(val);
                PutData(data, 5);
            }

            return this;
        }

        public NotifierWriter Write(int val)
        {
            // Casting int to ulong sign-extends, so -2 becomes 0xFFFFFFFFFFFFFFFE and still
            // encodes as one INT_N1 byte.
            if (ShouldReadWrite64Bit)
                return Write_64bit((ulong)val);

            return Write((uint)val);
        }

        [CLSCompliant(false)]
        public NotifierWriter Write(UInt16 val)
        {
            // Zero-extended, so UInt16, Char and byte values always take the non-negative forms;
            // 64-bit mode is handled inside Write(uint).
            return Write((uint)val);
        }

        public NotifierWriter Write(Int16 val)
        {
            // As in Write(int), a negative Int16 is sign-extended, so -1 encodes as 0x6F.
            if (ShouldReadWrite64Bit)
                return Write_64bit((ulong)val);

            return Write((uint)val);
        }

        public NotifierWriter Write(Char val)
        {
            return Write((uint)val);
        }

        public NotifierWriter Write(byte val)
        {
            return Write((uint)val);
        }

        public NotifierWriter Write(Boolean val)
        {
            // Bools bypass the integer encoder and write the raw byte 17 or 16, which decodes as
            // the 1-byte values 1 and 0.
            if (val)
                BaseStream.WriteByte(bTrue);
            else
                BaseStream.WriteByte(bFalse);

            return this;
        }

        public NotifierWriter Write(double val)
        {
            // 8 raw bytes in host byte order, with no tag.
            PutData(BitConverter.GetBytes(val), 8);
            return this;
        }

        /// <summary>
        /// Uses the same tag scheme as Write(uint) widened to 64 bits. Values up to 0xFFFFFFFF use
        /// INT_1 to INT_5, values from 0xFFFFFFFF80000000 up use INT_N1 to INT_N5, and all others
        /// take INT_64 with eight big-endian bytes, 9 bytes in all.
        /// </summary>
        [CLSCompliant(false)]
        public NotifierWriter Write_64bit(UInt64 val)
        {
            byte[] data = new byte[9];

            if (val <= 0xfU)
            {
                data[0] = (byte)(INT_1 | val);
                PutData(data, 1);
            }
            else if (val <= 0xfffU)
            {
                data[0] = (byte)(INT_2 | val >> 8);
                data[1] = (byte)(val);
                PutData(data, 2);
            }
            else if (val <= 0xfffffU)
            {
                data[0] = (byte)(INT_3 | val >> 16);
                data[1] = (byte)(val >> 8);
                data[2] = (byte)(val);
                PutData(data, 3);
            }
            else if (val <= 0xfffffffU)
            {
                data[0] = (byte)(INT_4 | val >> 24);
                data[1] = (byte)(val >> 16);
                data[2] = (byte)(val >> 8);
                data[3] = (byte)(val);
                PutData(data, 4);
            }
            else if (val <= 0xffffffffU)
            {
                data[0] = (byte)INT_5;
                data[1] = (byte)(val >> 24);
                data[2] = (byte)(val >> 16);
                data[3] = (byte)(val >> 8);
                data[4] = (byte)(val);
                PutData(data, 5);
            }
            else if (val >= 0xfffffffffffffff0U)
            {
                data[0] = (byte)(INT_N1 | val & 0xfU);
                PutData(data, 1);
            }
            else if (val >= 0xfffffffffffff000U)
            {
                data[0] = (byte)(INT_N2 | val >> 8 & 0xfU);
                data[1] = (byte)(val);
                PutData(data, 2);
            }
            else if (val >= 0xfffffffffff00000U)
            {
                data[0] = (byte)(INT_N3 | val >> 16 & 0xfU);
                data[1] = (byte)(val >> 8);
                data[2] = (byte)(val);
                PutData(data, 3);
            }
            else if (val >= 0xfffffffff0000000U)
            {
                data[0] = (byte)(INT_N4 | val >> 24 & 0xfU);
                data[1] = (byte)(val >> 16);
                data[2] = (byte)(val >> 8);
                data[3] = (byte)(val);
                PutData(data, 4);
            }
            else if (val >= 0xffffffff80000000U)
            {
                // Covers 0xFFFFFFFF80000000 to 0xFFFFFFFFEFFFFFFF; the low 32 bits are written and
                // the reader fills the upper 32 with ones.
                data[0] = (byte)INT_N5;
                data[1] = (byte)(val >> 24);
                data[2] = (byte)(val >> 16);
                data[3] = (byte)(val >> 8);
                data[4] = (byte)(val);
                PutData(data, 5);
            }
                // 64-bit numbers
            else
            {
                // Example: 0x100000000 is above 0xFFFFFFFF but not near the top, so it takes
                // INT_64 as 0xB0 00 00 00 01 00 00 00 00.
                data[0] = (byte)INT_64;
                data[1] = (byte)(val >> 56);
                data[2] = (byte)(val >> 48);
                data[3] = (byte)(val >> 40);
                data[4] = (byte)(val >> 32);
                data[5] = (byte)(val >> 24);
                data[6] = (byte)(val >> 16);
                data[7] = (byte)(val >> 8);
                data[8] = (byte)(val);
                PutData(data, 9);
            }

            return this;
        }

        [CLSCompliant(false)]
        public NotifierWriter Write(UInt64 val)
        {
            if (ShouldReadWrite64Bit)
                return Write_64bit(val);

            // Outside 64-bit mode, UInt64 and Int64 go out as 8 raw bytes in host byte order,
            // matching ReadUInt64.
            PutData(BitConverter.GetBytes(val), 8);
            return this;
        }

        public NotifierWriter Write(Int64 val)
        {
            if (ShouldReadWrite64Bit)
                return Write_64bit((ulong)val);

            ulong uVal = (ulong)val;
            PutData(BitConverter.GetBytes(uVal), 8);
            return this;
        }

        public NotifierWriter Write(String val)
        {
            //Empty string special case
            if (val == null || val.Length == 0)
            {
                // Null and empty both write a single 0 count with no code page, which ReadString
                // returns as String.Empty.
                Write(0);
            }
            else
            {
                // Checks the character count against MAX_STRING_LENGTH before encoding.
                if( val.Length >= MAX_STRING_LENGTH )
                {
                    TraceTopics.BridgeClient.warning("Attempt to write excessively large string, size={}", val.Length);
                    throw new ApplicationException("Attempt to write excessively large string (>1G) to Message Payload");
                }
                
         
                byte[] valBytes = Encoding.UTF8.GetBytes(val);

                bool isEmptyAfterBom = false;
                // A leading EF BB BF byte-order mark is stripped; if nothing follows it, the
                // string is written as empty.
                if (valBytes.Length > 2 && valBytes[0] == 0xEF && valBytes[1] == 0xBB && valBytes[2] == 0xBF)
                {
                    TraceTopics.BridgeClient.warning("Removing the UTF-8 BOM that was found on \"{}\".", val);
                    isEmptyAfterBom = valBytes.Length - 3 <= 0;
                    if (!isEmptyAfterBom)
                    {
                        byte[] trimmedBytes = new byte[valBytes.Length - 3];
                        Array.Copy(valBytes, 3, trimmedBytes, 0, trimmedBytes.Length);
                        valBytes = trimmedBytes;
                    }
                }

                if (isEmptyAfterBom)
                {
                    Write(0);
                }
                else
                {
                    // The layout is the negated byte count, then the UTF-8 code page, then the
                    // bytes. Example: "ab" writes -2 (0x6E), then 65001, then 0x61 0x62.
                    Write(-1 * valBytes.Length);
                    Write(Encoding.UTF8.CodePage);
                    PutData(valBytes, valBytes.Length);
                }
            }
            return this;
        }

        public NotifierWriter Write(string[] strings)
        {
            // A null array is written as count 0 and reads back as an empty array.
            if (strings == null)
            {
                Write(0);
            }
            else
            {
                Write(strings.Length);
                foreach (string str in strings)
                    Write(str);
            }
            return this;
        }

        public NotifierWriter Write(IDictionary dictionary)
        {
            if (dictionary == null)
            {
                Write(0);
            }
            else
            {
                // Writes the key count, then each key and value as strings; the casts require
                // string keys and values and throw InvalidCastException for any other type.
                Write(dictionary.Keys.Count);
                foreach (DictionaryEntry item in dictionary)
                {
                    Write((string)item.Key);
                    Write((string)item.Value);
                }
            }
            return this;
        }
    }
}
