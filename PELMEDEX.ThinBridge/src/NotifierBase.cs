/*
 * Shares the stream, instructions and encoding constants used by NotifierWriter and
 * NotifierReader. Reset rewinds the shared stream so data just written can be read back from the
 * start.
 */
using System;
using System.IO;

namespace PELMEDEX.ThinBridge
{
    public class NotifierBase
    {
        /// <summary>
        /// Tag values for the high nibble of the first byte of an encoded integer: INT_1 to INT_5
        /// carry non-negative values in 1 to 5 bytes, INT_N1 to INT_N5 carry values whose upper
        /// bits are all ones, and INT_64 carries a full 8-byte value.
        /// </summary>
        protected const int INT_1 = 0x10;
        protected const int INT_2 = 0x20;
        protected const int INT_3 = 0x30;
        protected const int INT_4 = 0x40;
        protected const int INT_5 = 0x50;

        protected const int INT_N1 = 0x60;
        protected const int INT_N2 = 0x70;
        protected const int INT_N3 = 0x80;
        protected const int INT_N4 = 0x90;
        protected const int INT_N5 = 0xA0;

        protected const int INT_64 = 0xB0;

        /// <summary>
        /// Raw bytes written for bool; they decode as INT_1 tags holding the values 1 and 0.
        /// </summary>
        protected const byte bTrue = 17;
        protected const byte bFalse = 16;

        protected const int MAX_STRING_LENGTH = 0x40000000; // 1GB

        public Stream BaseStream { get; private set; }

        public MessageInstructions Instructions { get; internal set; }

        protected NotifierBase(Stream baseStream)
        {
            if (baseStream == null)
                throw new ArgumentNullException("baseStream");

            BaseStream = baseStream;
            Instructions = MessageInstructions.None;
        }

        protected NotifierBase(Stream baseStream, MessageInstructions instructions)
        {
            if (baseStream == null)
                throw new ArgumentNullException("baseStream");

            BaseStream = baseStream;
            Instructions = instructions;
        }

        protected bool ShouldReadWrite64Bit
        {
            get
            {
                return (Instructions & MessageInstructions.ReadWrite64Bit) == MessageInstructions.ReadWrite64Bit;
            }
        }

        public void Reset()
        {
            BaseStream.Seek(0, SeekOrigin.Begin);
        }
    }
}
