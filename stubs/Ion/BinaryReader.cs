// Stands in for PELMEDEX.Ion.Serialization.BinaryReader of the outside Ion binary format library,
// which cannot be had here. Written from the callers in 002, 010, 014, 015 and 016. It reads what
// BinaryWriter writes, straight from the stream at its current position and without reading ahead,
// so that the caller's own payload reader can go on from where this one stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELMEDEX.Ion.Serialization
{
    /// <summary>
    /// Reads tagged values, markers and sequences from a stream.
    /// </summary>
    public class BinaryReader
    {
        private readonly Stream _Stream;
        // A tag given back on a stream that cannot seek; -1 when there is none.
        private int _PushedBack = -1;

        public BinaryReader(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            _Stream = stream;
        }

        public void ReadMarkerStart()
        {
            Expect(IonTag.MarkerStart);
        }

        /// <summary>
        /// Skips whatever was left unread inside the current marker, nested markers and sequences
        /// included, and reads its end.
        /// </summary>
        public void ReadMarkerEnd()
        {
            SkipTo(IonTag.MarkerEnd);
        }

        public bool ReadBool()
        {
            Expect(IonTag.Bool);
            return ReadRaw(1)[0] != 0;
        }

        /// <summary>
        /// Reads a 32 bit integer; one written unsigned is taken bit for bit.
        /// </summary>
        public int ReadInt32()
        {
            Expect(IonTag.Int32, IonTag.UInt32);
            return BitConverter.ToInt32(ReadRaw(4), 0);
        }

        /// <summary>
        /// Reads an unsigned 32 bit integer; one written signed is taken bit for bit.
        /// </summary>
        public uint ReadUInt32()
        {
            Expect(IonTag.UInt32, IonTag.Int32);
            return BitConverter.ToUInt32(ReadRaw(4), 0);
        }

        public double ReadDouble()
        {
            Expect(IonTag.Double);
            return BitConverter.ToDouble(ReadRaw(8), 0);
        }

        public string ReadString()
        {
            Expect(IonTag.String);
            byte[] bytes = ReadCounted();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public byte[] ReadBinary()
        {
            Expect(IonTag.Binary);
            return ReadCounted();
        }

        public Guid ReadGuid()
        {
            Expect(IonTag.Guid);
            return new Guid(ReadRaw(16));
        }

        /// <summary>
        /// Reads an absolute time, returned as UTC.
        /// </summary>
        public DateTime ReadAbsoluteTime()
        {
            Expect(IonTag.AbsoluteTime);
            return new DateTime(BitConverter.ToInt64(ReadRaw(8), 0), DateTimeKind.Utc);
        }

        /// <summary>
        /// Reads a sequence of plain values (string, int, uint, bool, double, Guid, time, binary)
        /// and adds them to the list.
        /// </summary>
        public void ReadSequence<T>(ICollection<T> list)
        {
            ReadSequence(list, reader => reader.ReadValue<T>());
        }

        /// <summary>
        /// Reads a sequence, calling readElement once for each element and adding what it returns
        /// to the list. Whatever an element leaves unread before the end is skipped.
        /// </summary>
        public void ReadSequence<T>(ICollection<T> list, Func<BinaryReader, T> readElement)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (readElement == null)
            {
                throw new ArgumentNullException("readElement");
            }
            Expect(IonTag.SequenceStart);
            int count = BitConverter.ToInt32(ReadRaw(4), 0);
            for (int i = 0; i < count; i++)
            {
                int tag = ReadTag();
                if (tag == IonTag.SequenceEnd)
                {
                    // Fewer elements than announced.
                    return;
                }
                if (tag != IonTag.SequenceSeparator)
                {
                    GiveBack((byte)tag);
                }
                list.Add(readElement(this));
            }
            SkipTo(IonTag.SequenceEnd);
        }

        private T ReadValue<T>()
        {
            Type type = typeof(T);
            object value;
            if (type == typeof(string)) value = ReadString();
            else if (type == typeof(int)) value = ReadInt32();
            else if (type == typeof(uint)) value = ReadUInt32();
            else if (type == typeof(bool)) value = ReadBool();
            else if (type == typeof(double)) value = ReadDouble();
            else if (type == typeof(Guid)) value = ReadGuid();
            else if (type == typeof(DateTime)) value = ReadAbsoluteTime();
            else if (type == typeof(byte[])) value = ReadBinary();
            else
            {
                throw new NotSupportedException("Ion cannot read a value of type " + type.FullName + ".");
            }
            return (T)value;
        }

        /// <summary>
        /// Reads items until the end tag that closes the current level, skipping nested markers,
        /// sequences and values.
        /// </summary>
        private void SkipTo(byte endTag)
        {
            int depth = 0;
            while (true)
            {
                int tag = ReadTag();
                switch (tag)
                {
                    case IonTag.MarkerStart:
                        depth++;
                        break;
                    case IonTag.SequenceStart:
                        ReadRaw(4);
                        depth++;
                        break;
                    case IonTag.MarkerEnd:
                    case IonTag.SequenceEnd:
                        if (depth == 0)
                        {
                            if (tag != endTag)
                            {
                                GiveBack((byte)tag);
                                throw new InvalidDataException(string.Format("Ion stream: expected end tag 0x{0:X2}, found 0x{1:X2}.", endTag, tag));
                            }
                            return;
                        }
                        depth--;
                        break;
                    case IonTag.SequenceSeparator:
                        break;
                    case IonTag.Bool:
                        ReadRaw(1);
                        break;
                    case IonTag.Int32:
                    case IonTag.UInt32:
                        ReadRaw(4);
                        break;
                    case IonTag.Double:
                    case IonTag.AbsoluteTime:
                        ReadRaw(8);
                        break;
                    case IonTag.Guid:
                        ReadRaw(16);
                        break;
                    case IonTag.String:
                    case IonTag.Binary:
                        ReadCounted();
                        break;
                    default:
                        throw new InvalidDataException(string.Format("Ion stream: unknown tag 0x{0:X2}.", tag));
                }
            }
        }

        /// <summary>
        /// Reads the next tag and checks it. A wrong tag is given back unread, so that a
        /// ReadMarkerEnd after the failure still finds the value whole.
        /// </summary>
        private void Expect(byte tag, byte otherTag)
        {
            int found = ReadTag();
            if (found != tag && found != otherTag)
            {
                GiveBack((byte)found);
                throw new InvalidDataException(string.Format("Ion stream: expected tag 0x{0:X2}, found 0x{1:X2}.", tag, found));
            }
        }

        private void Expect(byte tag)
        {
            Expect(tag, tag);
        }

        private int ReadTag()
        {
            if (_PushedBack >= 0)
            {
                int tag = _PushedBack;
                _PushedBack = -1;
                return tag;
            }
            int read = _Stream.ReadByte();
            if (read < 0)
            {
                throw new EndOfStreamException("Ion stream: unexpected end of data.");
            }
            return read;
        }

        private void GiveBack(byte tag)
        {
            if (_Stream.CanSeek)
            {
                _Stream.Seek(-1, SeekOrigin.Current);
            }
            else
            {
                _PushedBack = tag;
            }
        }

        private byte[] ReadCounted()
        {
            int length = BitConverter.ToInt32(ReadRaw(4), 0);
            return length < 0 ? null : ReadRaw(length);
        }

        private byte[] ReadRaw(int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = _Stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new EndOfStreamException("Ion stream: unexpected end of data.");
                }
                offset += read;
            }
            return buffer;
        }
    }
}
