/*
 * Decodes payload values from the shared stream in the format NotifierWriter produces. An integer
 * starts with a tag byte whose high nibble selects how many big-endian bytes follow and whose low
 * nibble supplies the top bits. The narrower integer, char, byte and bool readers all go through
 * ReadUInt32 and log a warning when the decoded value does not fit. When ReadWrite64Bit is set,
 * 32- and 64-bit reads use the 64-bit decoder. Doubles are always 8 raw bytes, and strings are a
 * negated byte count, a code page and UTF-8 bytes.
 */
using System;
using System.IO;
using System.Text;

namespace PELMEDEX.ThinBridge
{
    public class NotifierReader : NotifierBase
    {
        public NotifierReader(Stream baseStream, MessageInstructions instructions) : base(baseStream, instructions)
        {

        }

        //Some internal helper functions
        public void Extract(byte[] buffer, int length)
        {
            Extract(buffer, 0, length);
        }
        /// <summary>
        /// Stream.Read may return fewer bytes than requested, so this loops until length bytes are
        /// in place; a read of 0 means the payload ended early and raises EndOfStreamException.
        /// </summary>
        public void Extract(byte[] buffer, int offset, int length)
        {
            while (length > 0)
            {
                int read = BaseStream.Read(buffer, offset, length);
                if (read <= 0)
                    throw new EndOfStreamException();
                offset += read;
                length -= read;
            }
        }

        // ------- Signed/unsigned int methods

        [CLSCompliant(false)]
        public uint ReadUInt32_64bit()
        {
            ulong ret64 = ReadUInt64_64bit();
            return (uint)ret64;
        }

        [CLSCompliant(false)]
        public uint ReadUInt32()
        {
            // In 64-bit mode the value is decoded as a 64-bit number and truncated to its low 32
            // bits.
            if ((Instructions & MessageInstructions.ReadWrite64Bit) != 0)
                return this.ReadUInt32_64bit();

            uint returnValue;

            byte[] val = new byte[5];
            Extract(val, 1);
            // Only the tag byte is read first; the switch decides how many more bytes to pull into
            // val[1..4].
            switch (val[0] & 0xF0)
            {
                // 0x00000000 - 0x0000000F
                case INT_1:
                    returnValue = (uint)(val[0] & 0x0F);
                    break;

                // 0x00000010 - 0x00000FFF
                case INT_2:
                    // Example: bytes 0x21 0x23 give ((0x1 << 8) | 0x23) = 0x123.
                    Extract(val, 1, 1);
                    returnValue = (uint)(((val[0] & 0x0F) << 8) | val[1]);
                    break;

                // 0x00001000 - 0x000FFFFF
                case INT_3:
                    Extract(val, 1, 2);
                    returnValue = (uint)(((val[0] & 0x0F) << 16) | (val[1] << 8) | val[2]);
                    break;

                // 0x00010000 - 0x0FFFFFFF
                case INT_4:
                    Extract(val, 1, 3);
                    returnValue = (uint)(((val[0] & 0x0F) << 24) | (val[1] << 16) | (val[2] << 8) | val[3]);
                    break;

                // 0x00100000 - 0xFFFFFFFF
                case INT_5:
                    // The tag's low nibble is ignored here; the four following bytes hold the
                    // whole value.
                    Extract(val, 1, 4);
                    returnValue = (uint)((val[1] << 24) | (val[2] << 16) | (val[3] << 8) | val[4]);
                    break;

                // 0xFFFFFFF0 - 0xFFFFFFFF
                case INT_N1:
                    // Example: tag 0x6E gives 0xFFFFFFF0 | 0xE = 0xFFFFFFFE, which ReadInt32 turns
                    // into -2.
                    returnValue = (uint)(0xFFFFFFF0 | val[0] & 0x0F);
                    break;

                // 0xFFFFF000 - 0xFFFFFFEF
                case INT_N2:
                    Extract(val, 1, 1);
                    returnValue = (uint)(0xFFFFF000 | (((val[0] & 0x0F) << 8) | val[1]));
                    break;

                // 0xFFF00000 - 0xFFFFEFFF
                case INT_N3:
                    Extract(val, 1, 2);
                    returnValue = (uint)(0xFFF00000 | (((val[0] & 0x0F) << 16) | (val[1] << 8) | val[2]));
                    break;

                // 0xF0000000 - 0xFFEFFFFF
                case INT_N4:
                    Extract(val, 1, 3);
                    returnValue = (uint)(0xF0000000 | (((val[0] & 0x0F) << 24) | (val[1] << 16) | (val[2] << 8) | val[3]));
                    break;

                // 0x00000000 - 0xEFFFFFFF
                case INT_N5:
                    Extract(val, 1, 4);
                    returnValue = (uint)(0xFFFFFFFF00000000 | (uint)((val[1] << 24) | (val[2] << 16) | (val[3] << 8) | val[4]));
                    break;

                // A tag whose high nibble is 0x00, or 0xB0 and above, has no 32-bit meaning and
                // aborts the read.
                default:
                    throw new ApplicationException("NotifierReader: UInt32");
            }

            return returnValue;
        }

        [CLSCompliant(false)]
        public uint[] ReadUInt32s()
        {
            // The element count is itself an encoded integer; a negative count yields an empty
            // array, as does 0.
            int numUints = ReadInt32();
            uint[] uints = new uint[0];

            if (numUints >= 0)
            {
                uints = new uint[numUints];

                for (int index = 0; index < numUints; index++)
                uints[index] = ReadUInt32();
            }
            
            return uints;
        }

        public int ReadInt32()
        {
            uint val = ReadUInt32();
            return (int)val;
        }

        [CLSCompliant(false)]
        public UInt16 ReadUInt16()
        {
            uint val = ReadUInt32();
            // Accepts values whose upper 16 bits are all zero or all one, so sign-extended
            // negatives such as 0xFFFFFFFE read without a warning; other values are still
            // truncated and returned.
            if ((val & 0xFFFF0000) != 0 && (val & 0xFFFF0000) != 0xFFFF0000)
                TraceTopics.BridgeClient.warning("Unexpected bits while reading UInt16 from {}", val);

            return (UInt16)val;
        }

        public Int16 ReadInt16()
        {
            uint val = ReadUInt32();
            if ((val & 0xFFFF0000) != 0 && (val & 0xFFFF0000) != 0xFFFF0000)
                TraceTopics.BridgeClient.warning("Unexpected bits while reading Int16 from {}", val);

            return (Int16)val;
        }

        public char ReadChar()
        {
            uint val = ReadUInt32();
            if ((val & 0xFFFF0000) != 0 && (val & 0xFFFF0000) != 0xFFFF0000)
                TraceTopics.BridgeClient.warning("Unexpected bits while reading Char from {}", val);

            return (char)val;
        }

        public byte ReadByte()
        {
            uint val = ReadUInt32();
            if ((val & 0xFFFFFF00) != 0 && (val & 0xFFFFFF00) != 0xFFFFFF00)
                TraceTopics.BridgeClient.warning("Unexpected bits while reading byte from {}", val);

            return (byte)val;
        }

        public Boolean ReadBoolean()
        {
            // NotifierWriter emits the raw byte 17 or 16 for bools, which decodes here as INT_1
            // values 1 and 0; any nonzero value reads as true.
            uint val = ReadUInt32();
            if (val != 0 && val != 1)
                TraceTopics.BridgeClient.warning("Unexpected bits while reading bool from {}", val);

            return val == 0 ? false : true;
        }

        public double ReadDouble()
        {
            byte[] bytes = new byte[8];
            // Doubles bypass the integer encoding as 8 raw bytes in host byte order, matching
            // BitConverter.GetBytes on the writing side.
            Extract(bytes, 8);

            return BitConverter.ToDouble(bytes, 0);
        }

        [CLSCompliant(false)]
        public UInt64 ReadUInt64_64bit()
        {
            ulong returnValue;

            // Uses the same tag scheme as ReadUInt32, with a 9-byte buffer for the INT_64 form.
            // The non-negative cases fill only the low 32 bits, and the INT_N cases OR their bits
            // into a 64-bit mask of leading ones.
            byte[] val = new byte[9];
            Extract(val, 1);
            switch (val[0] & 0xF0)
            {
                // 0x000000000000000000 - 0x000000000000000000
                case INT_1:
                    returnValue = (uint)(val[0] & 0x0F);
                    break;
                // 0x000000000000000010 - 0x000000000000000FFF
                case INT_2:
                    Extract(val, 1, 1);
                    returnValue = (uint)(((val[0] & 0x0F) << 8) | val[1]);
                    break;
                // 0x000000000000001000 - 0x0000000000000FFFFF
                case INT_3:
                    Extract(val, 1, 2);
                    returnValue = (uint)(((val[0] & 0x0F) << 16) | (val[1] << 8) | val[2]);
                    break;
                // 0x000000000000010000 - 0x00000000000FFFFFFF
                case INT_4:
                    Extract(val, 1, 3);
                    returnValue = (uint)(((val[0] & 0x0F) << 24) | (val[1] << 16) | (val[2] << 8) | val[3]);
                    break;
                // 0x000000000000100000 - 0x000000000FFFFFFFFF
                case INT_5:
                    Extract(val, 1, 4);
                    returnValue = (uint)((val[1] << 24) | (val[2] << 16) | (val[3] << 8) | val[4]);
                    break;
                // 0xFFFFFFFFFFFFFFFFF0 - 0xFFFFFFFFFFFFFFFFFF
                case INT_N1:
                    returnValue = (ulong)(0xFFFFFFFFFFFFFFF0 | (uint)(val[0] & 0x0F));
                    break;
                // 0xFFFFFFFFFFFFFFF000 - 0xFFFFFFFFFFFFFFFFEF
                case INT_N2:
                    Extract(val, 1, 1);
                    returnValue = (ulong)(0xFFFFFFFFFFFFF000 | (uint)(((val[0] & 0x0F) << 8) | val[1]));
                    break;
                // 0xFFFFFFFFFFFF00000 - 0xFFFFFFFFFFFFFEFFF
                case INT_N3:
                    Extract(val, 1, 2);
                    returnValue = (ulong)(0xFFFFFFFFFFF00000 | (uint)(((val[0] & 0x0F) << 16) | (val[1] << 8) | val[2]));
                    break;
                // 0xFFFFFFFFFF000000 - 0xFFFFFFFFFEFFFFFF
                case INT_N4:
                    Extract(val, 1, 3);
                    returnValue = (ulong)(0xFFFFFFFFF0000000 | (uint)(((val[0] & 0x0F) << 24) | (val[1] << 16) | (val[2] << 8) | val[3]));
                    break;
                // 0xFFFFFFFFF0000000 - 0xFFFFFFFFEFFFFFFF
                case INT_N5:
                    Extract(val, 1, 4);
                    // Example: tag 0xA0 followed by 0x80 0x00 0x00 0x00 gives 0xFFFFFFFF80000000,
                    // the lowest value Write_64bit sends with this tag.
                    returnValue = (ulong)(0xFFFFFFFF00000000 | ((uint)(val[1] << 24) | (uint)(val[2] << 16) | (uint)(val[3] << 8) | (uint)val[4]));
                    break;
                // 0x0000000000000000 - 0xFFFFFFFEFFFFFFFF
                case INT_64:
                    // Eight big-endian bytes follow the tag; part1 holds the upper 32 bits and
                    // part2 the lower, combined with OR.
                    Extract(val, 1, 8);
                    var part1 = (ulong)val[1] << 56 | (ulong)val[2] << 48 | (ulong)val[3] << 40 | (ulong)val[4] << 32;
                    var part2 = (uint)val[5] << 24 | (uint)val[6] << 16 | (uint)val[7] << 8 | val[8];
                    returnValue = part1 | part2;
                    break;

                default:
                    throw new ApplicationException("NotifierReader: UInt64");
            }

            return returnValue;
        }

        [CLSCompliant(false)]
        public UInt64 ReadUInt64()
        {
            // Without ReadWrite64Bit, a 64-bit value is 8 raw bytes in host byte order rather than
            // a tagged integer.
            if ((Instructions & MessageInstructions.ReadWrite64Bit) != 0)
                return ReadUInt64_64bit();

            byte[] bytes = new byte[8];
            Extract(bytes, 8);

            return BitConverter.ToUInt64(bytes, 0);
        }

        public Int64 ReadInt64()
        {
            ulong val = ReadUInt64();
            return (Int64)val;
        }

        public String ReadString()
        {
            // Strings arrive as a negated UTF-8 byte count, then a code page that is read and
            // ignored, then the bytes; a count of 0 is the empty string and carries no code page.
            int bytes = ReadInt32();

            if (bytes == 0)
                return String.Empty;

            // discard the string Codepage
            ReadInt32();
            bytes = -1 * bytes;

            // After negation, a negative size means the sender wrote a positive count, which is
            // rejected before any allocation.
            if (bytes < 0)
            {
                TraceTopics.BridgeClient.warning("Attempt by the server to send invalid string, size={}", bytes);
                throw new InvalidStringLengthException("Attempt by the server to send a string with invalid length");
            }

            var strData = new byte[bytes];
            Extract(strData, strData.Length);
                
            return Encoding.UTF8.GetString(strData);
        }

        public string[] ReadStrings()
        {
            // A count followed by that many strings; a negative count yields an empty array.
            int count = ReadInt32();
            var val = new string[0];

            if (count >= 0)
            {
                val = new string[count];
                for (int i = 0; i < count; i++)
                    val[i] = this.ReadString();
            }

            return val;
        }
    }
}
