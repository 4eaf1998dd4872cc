// Stands in for PELMEDEX.Ion.Serialization.BinaryWriter of the outside Ion binary format library,
// which cannot be had here. Written from the callers in 010, 014 and 015 (and for the stand-in
// server, which writes what the library reads). Every value goes out tagged (a type byte, then a
// fixed size payload or a length and bytes), so that BinaryReader.ReadMarkerEnd can skip whatever
// a reader leaves unread inside a marker. Numbers go in the host's (little-endian) byte order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PELMEDEX.Ion.Serialization
{
    /// <summary>
    /// The type bytes that start each item on the stream.
    /// </summary>
    internal static class IonTag
    {
        public const byte MarkerStart = 0x01;
        public const byte MarkerEnd = 0x02;
        public const byte SequenceStart = 0x03;     // followed by the Int32 element count
        public const byte SequenceSeparator = 0x04;
        public const byte SequenceEnd = 0x05;
        public const byte Bool = 0x10;              // 1 byte
        public const byte Int32 = 0x11;             // 4 bytes
        public const byte UInt32 = 0x12;            // 4 bytes
        public const byte Double = 0x13;            // 8 bytes
        public const byte String = 0x14;            // Int32 length (-1 for null), then UTF-8 bytes
        public const byte Binary = 0x15;            // Int32 length (-1 for null), then the bytes
        public const byte Guid = 0x16;              // 16 bytes
        public const byte AbsoluteTime = 0x17;      // Int64 UTC ticks
    }

    /// <summary>
    /// Writes tagged values, markers and sequences straight to a stream at its current position.
    /// </summary>
    public class BinaryWriter
    {
        private readonly Stream _Stream;

        public BinaryWriter(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            _Stream = stream;
        }

        public void WriteMarkerStart()
        {
            _Stream.WriteByte(IonTag.MarkerStart);
        }

        public void WriteMarkerEnd()
        {
            _Stream.WriteByte(IonTag.MarkerEnd);
        }

        public void WriteSequenceStart(int count)
        {
            _Stream.WriteByte(IonTag.SequenceStart);
            WriteRaw(BitConverter.GetBytes(count));
        }

        public void WriteSequenceSeparator()
        {
            _Stream.WriteByte(IonTag.SequenceSeparator);
        }

        public void WriteSequenceEnd()
        {
            _Stream.WriteByte(IonTag.SequenceEnd);
        }

        public void Write(bool value)
        {
            _Stream.WriteByte(IonTag.Bool);
            _Stream.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void Write(int value)
        {
            _Stream.WriteByte(IonTag.Int32);
            WriteRaw(BitConverter.GetBytes(value));
        }

        public void Write(uint value)
        {
            _Stream.WriteByte(IonTag.UInt32);
            WriteRaw(BitConverter.GetBytes(value));
        }

        public void Write(double value)
        {
            _Stream.WriteByte(IonTag.Double);
            WriteRaw(BitConverter.GetBytes(value));
        }

        public void Write(string value)
        {
            WriteCounted(IonTag.String, value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// Writes a block of binary data.
        /// </summary>
        public void Write(byte[] value)
        {
            WriteCounted(IonTag.Binary, value);
        }

        public void Write(Guid value)
        {
            _Stream.WriteByte(IonTag.Guid);
            WriteRaw(value.ToByteArray());
        }

        /// <summary>
        /// Writes an absolute time; it is kept as UTC (an unspecified kind counts as UTC).
        /// </summary>
        public void Write(DateTime value)
        {
            if (value.Kind == DateTimeKind.Local)
            {
                value = value.ToUniversalTime();
            }
            _Stream.WriteByte(IonTag.AbsoluteTime);
            WriteRaw(BitConverter.GetBytes(value.Ticks));
        }

        /// <summary>
        /// Writes a pair as its key followed by its value, with no framing of its own.
        /// </summary>
        public void Write<TKey, TValue>(KeyValuePair<TKey, TValue> value)
        {
            WriteValue(value.Key);
            WriteValue(value.Value);
        }

        /// <summary>
        /// Writes the values as one sequence: start with the count, a separator between elements, end.
        /// </summary>
        public void Write<T>(IEnumerable<T> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            ICollection<T> items = values as ICollection<T> ?? values.ToList();
            WriteSequenceStart(items.Count);
            bool first = true;
            foreach (T item in items)
            {
                if (!first)
                {
                    WriteSequenceSeparator();
                }
                first = false;
                WriteValue(item);
            }
            WriteSequenceEnd();
        }

        private void WriteValue<T>(T value)
        {
            object boxed = value;
            if (typeof(T) == typeof(string)) Write((string)boxed);
            else if (boxed is int) Write((int)boxed);
            else if (boxed is uint) Write((uint)boxed);
            else if (boxed is bool) Write((bool)boxed);
            else if (boxed is double) Write((double)boxed);
            else if (boxed is Guid) Write((Guid)boxed);
            else if (boxed is DateTime) Write((DateTime)boxed);
            else if (boxed is byte[] || typeof(T) == typeof(byte[])) Write((byte[])boxed);
            else if (boxed is string) Write((string)boxed);
            else
            {
                throw new NotSupportedException("Ion cannot write a value of type " + typeof(T).FullName + ".");
            }
        }

        private void WriteCounted(byte tag, byte[] bytes)
        {
            _Stream.WriteByte(tag);
            WriteRaw(BitConverter.GetBytes(bytes == null ? -1 : bytes.Length));
            if (bytes != null)
            {
                WriteRaw(bytes);
            }
        }

        private void WriteRaw(byte[] bytes)
        {
            _Stream.Write(bytes, 0, bytes.Length);
        }
    }
}
