/*
 * Holds the five-byte frame header for bridge traffic: a version byte followed by a 32-bit payload
 * size. It converts to and from a BinaryWriter/BinaryReader or a raw byte array, and every path
 * uses the same layout, with offset 0 holding the version and offsets 1 to 4 the size.
 */
using System.IO;
using System; // This is for BitConverter

namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// The header struct used for communications with the bridge server
    /// </summary>
    public struct BridgeHeader : IBinaryWriterStreamer
    {
        private byte _Version;
        private int _PayloadSize;

        public byte Version
        {
            get
            {
                return _Version;
            }
        }

        public int PayloadSize
        {
            get
            {
                return _PayloadSize;
            }
        }

        /// <summary>
        /// Fixed header length is 1 version byte plus 4 bytes of Int32, which is why the size is
        /// read at offset 1.
        /// </summary>
        public static int GetSize()
        {
            return 5;
        }

        public BridgeHeader(byte[] bytes)
        {
            int size = GetSize();

            if (bytes.Length < size)
            {
                TraceTopics.BridgeClient.error("Array size {}, but expected {}", bytes.Length, size);
            }

            this._Version = bytes[0];
            this._PayloadSize = BitConverter.ToInt32(bytes, 1);
        }

        public BridgeHeader(byte version, int payloadSize)
        {
            this._Version = version;
            this._PayloadSize = payloadSize;
        }

        public void ToStream(BinaryWriter writer)
        {
            writer.Write(this.Version);
            writer.Write(this.PayloadSize);
        }

        public void FromStream(BinaryReader reader)
        {
            _Version = reader.ReadByte();
            _PayloadSize = reader.ReadInt32();
        }

        public void FromArray( byte[] bytes )
        {
            int size = GetSize();

            if( bytes.Length < size )
                TraceTopics.BridgeClient.error("Array size {}, but expected {}", bytes.Length, size );

            _Version = bytes[0];
            _PayloadSize = BitConverter.ToInt32( bytes, 1 );
        }

        /// <summary>
        /// BitConverter uses host byte order while BinaryWriter always writes little-endian, so
        /// ToArray and ToStream yield the same bytes on little-endian hosts.
        /// </summary>
        public byte[] ToArray()
        {
            byte[] bytes = new byte[GetSize()];
            bytes[0] = this.Version;
            BitConverter.GetBytes(this.PayloadSize).CopyTo(bytes, 1);
            return bytes;
        }
    }
}
