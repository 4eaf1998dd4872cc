/*
 * Represents one bridge message: a 16-byte header of four 32-bit fields (object type, object id,
 * event id, correlation id) followed by a payload held in a MessagePayload. ToStream and ToArray
 * write the header with BinaryWriter and then copy the payload bytes. FromStream and FromArray
 * read the header, subtract its 16 bytes from the given size and fill the payload, inflating it
 * with Ionic.Zlib when the object type is a compressed id and mapping that type back to its plain
 * id. The payload's NotifierWriter and NotifierReader share one stream, so payload contents are
 * built and parsed through them.
 */
using System;
using System.IO;
using System.Text;

namespace PELMEDEX.ThinBridge
{
    using Compression = Ionic.Zlib;

    /// <summary>
    /// Message header struct definition
    /// </summary>
    public class Message : IBinaryWriterStreamer
    {
        /// <summary>
        /// Public header fields are written and read as raw unsigned 32-bit values; the CLS_
        /// properties below widen them to long for callers that cannot use uint.
        /// </summary>
        [CLSCompliant(false)]
        public uint ObjectType;
        [CLSCompliant(false)]
        public uint ObjectID;
        [CLSCompliant(false)]
        public uint EventID;

        /// <summary>
        /// Written into the header by ToStream and set by FromStream or SetCorrelationID.
        /// </summary>
        private int _CorrelationId;

        private MessagePayload _Payload;

        #region CLSCompliant Properties
        public long CLS_ObjectType
        {
            get { return ObjectType; }
        }
        
        public long CLS_ObjectID
        {
            get { return ObjectID; }
        }
        
        public long CLS_EventID
        {
            get { return EventID; }
        }
        #endregion

        public MessagePayload Payload
        {
            get
            {
                return _Payload;
            }
        }

        public int CorrelationID
        {
            get
            {
                return this._CorrelationId;
            }
        }

        public int GetPayloadSize()
        {
            return _Payload.GetLength();
        }

        /// <summary>
        /// Four 4-byte fields, ObjectType, ObjectID, EventID and CorrelationID, matching what
        /// ToStream writes and FromStream reads.
        /// </summary>
        public static int GetHeaderSize()
        {
            return 16;
        }

        public int GetSize()
        {
            return GetHeaderSize() + GetPayloadSize();
        }


        /// <summary>
        /// Gets or Sets the Instructions, see the MessageInstructions Enum in
        /// PELMEDEX.ThinBridge.API for available values.
        /// </summary>
        public MessageInstructions Instructions
        {
            get
            {
                return Payload.Writer.Instructions;
            }

            // The reader and the writer each keep their own Instructions, so the setter updates
            // both to keep encoding and decoding in the same mode; the getter reads the writer's
            // copy.
            set
            {
                Payload.Reader.Instructions = value;
                Payload.Writer.Instructions = value;
            }
        }

        /// <summary>
        /// Gets or sets the wait timeout per-message. -1 or 0 means timeout disabled, which is the default. Otherwise
        /// set the timeout to a value in milliseconds.
        /// </summary>
        public int WaitTimeoutOverride { get; set; }


        /// <summary>
        /// Sets the correlation ID of the current message
        /// </summary>
        public void SetCorrelationID(int correlationId)
        {
            this._CorrelationId = correlationId;
        }


        [CLSCompliant(false)]
        public Message(uint objectType, uint objectId, uint eventId, MessageInstructions instructions)
        {
            ObjectType = objectType;
            ObjectID = objectId;
            EventID = eventId;

            _Payload = new MessagePayload(instructions);
        }

        /// <summary>
        /// The casts keep only the low 32 bits, so -1 becomes 0xFFFFFFFF and 0x100000001 becomes 1.
        /// </summary>
        public Message(long objectType, long objectId, long eventId, MessageInstructions instructions)
        {
            ObjectType = (uint)objectType;
            ObjectID = (uint)objectId;
            EventID = (uint)eventId;
            _Payload = new MessagePayload(instructions);
        }

        public Message()
        {
            _Payload = new MessagePayload(MessageInstructions.None);
        }

        /// <summary>
        /// Header fields go out as fixed-width little-endian integers, not the tagged encoding used
        /// inside the payload; only the first GetLength bytes are copied because GetBytes returns
        /// the whole backing buffer.
        /// </summary>
        public void ToStream(BinaryWriter writer)
        {
            writer.Write(ObjectType);
            writer.Write(ObjectID);
            writer.Write(EventID);
            writer.Write(CorrelationID);

            writer.Write(_Payload.GetBytes(), 0, _Payload.GetLength());
        }

        /// <summary>
        /// payloadSize is taken as the full message length including the 16 header bytes and is
        /// reduced by GetHeaderSize before the payload is read; at 16 or less no payload bytes are
        /// read.
        /// </summary>
        public void FromStream(BinaryReader reader, int payloadSize)
        {
            ObjectType = reader.ReadUInt32();
            ObjectID = reader.ReadUInt32();
            EventID = reader.ReadUInt32();

            _CorrelationId = reader.ReadInt32();

            payloadSize -= GetHeaderSize();

            //Special compressed handling
            bool isCompressed = false;
            // The compressed manager and session ids (0x10C, 0x10D) signal a zlib payload; the
            // type is rewritten to the plain id (0xA8, 0xA9), so callers see the plain id after
            // reading.
            switch(ObjectType){
                case ObjectTypeIds.eTHIN_MANAGER_OBJECT_COMPRESSED :
                    isCompressed = true;
                    ObjectType = ObjectTypeIds.eTHIN_MANAGER_OBJECT;
                    break;

                case ObjectTypeIds.eTHIN_SESSION_OBJECT_COMPRESSED :
                    isCompressed = true;
                    ObjectType = ObjectTypeIds.eTHIN_SESSION_OBJECT;
                    break;
            }

            if (isCompressed)
            {
                //Deserialize the uncompressed size
                if (payloadSize > 0)
                {
                    try
                    {
                        // The compressed payload prefix is the compressed byte count, the
                        // uncompressed byte count, then a one-byte level, 9 bytes in all; counts
                        // above int.MaxValue turn negative after the cast and are rejected below.
                        int compressedSize = (int)reader.ReadUInt32();
                        int actualSize = (int)reader.ReadUInt32();
                        byte compressionLevel = reader.ReadByte();

                        if (compressedSize < 0 || compressedSize > payloadSize)
                            throw new BridgeClientException(String.Format("Invalid compressed payload size {0}", compressedSize));

                        // Caps the allocation at Limits.PAYLOAD_SIZE (52428800 bytes) before new
                        // byte[actualSize] is created.
                        if (actualSize < 0 || actualSize > Limits.PAYLOAD_SIZE)
                            throw new BridgeClientException(String.Format("Invalid uncompressed payload size {0}", actualSize));

                        byte[] cdata = reader.ReadBytes(compressedSize);

                        using (MemoryStream ms = new MemoryStream(cdata))
                        {
                            byte[] buffer = new byte[actualSize];
                            using (Compression.ZlibStream decompressor = new Compression.ZlibStream(ms, Compression.CompressionMode.Decompress, ConvertCompressionLevel(compressionLevel)))
                            {
                                // A single Read may return fewer bytes than asked, so reads repeat
                                // at the running offset until the buffer is full or the
                                // decompressor returns 0. Example: with actualSize 1000 and a
                                // first read of 600, the second read asks for 400 at offset 600.
                                long totalRead = 0, currentSize = buffer.Length;
                                int actual = decompressor.Read(buffer, 0, (int)currentSize);
                                totalRead += actual;
                                for (long readSize = currentSize - actual; actual > 0 && readSize > 0; readSize -= actual)
                                {
                                    actual = decompressor.Read(buffer, (int)totalRead, (int)readSize);
                                    totalRead += actual;
                                }
                                
                                // SetBytes appends to the payload stream and rewinds it, so the
                                // payload reader starts at the first decompressed byte.
                                _Payload.SetBytes(buffer, 0, actualSize);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure here, including the size checks above, is traced and then
                        // rethrown unchanged to the caller.
                        TraceTopics.BridgeClient.exception(ex);
                        throw;
                    }
                }
            }
            else if (payloadSize > 0)
            {
                _Payload.SetBytes(reader.ReadBytes(payloadSize), 0, payloadSize);
            }
        }

        /// <summary>
		/// Convert an integer value to compression level
		/// </summary>
		/// <param name="compressionLevel">Integer compression equivalent between 0 and 9</param>
		/// <returns>A valid compression level based on the value passed in.</returns>
        private static Compression.CompressionLevel ConvertCompressionLevel(byte compressionLevel)
        {
            // Maps the level byte from the wire to Ionic.Zlib levels: 1 is BestSpeed, 9 is
            // BestCompression, 2 to 8 are the matching levels, and 0 or anything above 9 is None.
            switch (compressionLevel)
            {
                case 1:
                    return Compression.CompressionLevel.BestSpeed;
                case 2:
                    return Compression.CompressionLevel.Level2;
                case 3:
                    return Compression.CompressionLevel.Level3;
                case 4:
                    return Compression.CompressionLevel.Level4;
                case 5:
                    return Compression.CompressionLevel.Level5;
                case 6:
                    return Compression.CompressionLevel.Level6;
                case 7:
                    return Compression.CompressionLevel.Level7;
                case 8:
                    return Compression.CompressionLevel.Level8;
                case 9:
                    return Compression.CompressionLevel.BestCompression;
                default:
                    return Compression.CompressionLevel.None;
            }
        }

        /// <summary>
        /// Return a clone of an instance of an existing message.
        /// </summary>
        /// <returns>A clone of the instance.</returns>
        public Message Clone()
        {
            // Builds a new payload with the same instructions and copies only the used payload
            // bytes, so the copy shares no stream with the original; WaitTimeoutOverride is
            // carried over too.
            Message copy = new Message();
            copy.ObjectType = ObjectType;
            copy.ObjectID = ObjectID;
            copy.EventID = EventID;
            copy._CorrelationId = _CorrelationId;
            copy._Payload = new MessagePayload( this.Instructions );
            copy.WaitTimeoutOverride = this.WaitTimeoutOverride;
            copy._Payload.SetBytes( _Payload.GetBytes(), 0, _Payload.GetLength() );
            return copy;
        }

        public byte[] ToArray()
        {
            // The stream's capacity is the exact message size, 16 plus the payload length, which
            // ToStream fills, so GetBuffer returns an array of that length.
            int size = GetSize();

            MemoryStream pipe = new MemoryStream(size);

            BinaryWriter writer = null;

            try
            {
                writer = new BinaryWriter(pipe);
                ToStream(writer);
            }
            finally
            {
                writer.Close();
            }

            pipe.Close();

            return pipe.GetBuffer();
        }

        public void FromArray(byte[] array, int payloadSize)
        {
            // Wraps the array read-only; closing the reader once parsing ends also closes this
            // stream.
            MemoryStream pipe = new MemoryStream(array, false);
            BinaryReader reader = null;

            try
            {
                reader = new BinaryReader(pipe);
                FromStream(reader, payloadSize);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Multi-line diagnostic text listing the header fields, payload length, instructions and
        /// timeout, one per line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("ObjectType="); builder.Append(ObjectType);
            builder.Append("\nObjectID="); builder.Append(ObjectID);
            builder.Append("\nEventID="); builder.Append(EventID);
            builder.Append("\nCorrelationID="); builder.Append(CorrelationID);
            builder.Append("\nPayloadSize="); builder.Append(GetPayloadSize());
            builder.Append("\nMessageInstructions="); builder.Append(Instructions);
            builder.Append("\nWaitTimeoutOverride="); builder.Append(WaitTimeoutOverride);
            return builder.ToString();
        }
    }

    /// <summary>
    /// Payload storage is one MemoryStream shared by a NotifierWriter and a NotifierReader. Both
    /// move the same Position, so a payload built with Writer must be rewound (Reset or SetBytes)
    /// before Reader can parse it.
    /// </summary>
    public class MessagePayload
    {
        public NotifierWriter Writer;
        public NotifierReader Reader;

        private readonly MemoryStream _Stream = new MemoryStream();

        public MessagePayload(MessageInstructions instructions)
        {
            Writer = new NotifierWriter(_Stream, instructions);
            Reader = new NotifierReader(_Stream, instructions);
        }

        public MessagePayload()
        {
            Writer = new NotifierWriter(_Stream, MessageInstructions.None);
            Reader = new NotifierReader(_Stream, MessageInstructions.None);
        }

        /// <summary>
        /// Appends at the current position and then rewinds to 0; on a fresh payload the stream
        /// then holds exactly these bytes.
        /// </summary>
        public void SetBytes(byte[] bytes, int offset, int length)
        {
            _Stream.Write(bytes, offset, length);
            _Stream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Returns the backing buffer, which can be longer than the data, so pair it with GetLength
        /// as ToStream and Clone do.
        /// </summary>
        public byte[] GetBytes()
        {
            return _Stream.GetBuffer();
        }

        public int GetLength()
        {
            return (int)_Stream.Length;
        }

        /// <summary>
        /// Copies bytes from start into a new array sized to the whole stream, then restores the
        /// stream position so an ongoing read is not disturbed.
        /// </summary>
        public byte[] GetBytes(int start, int length)
        {
            byte[] temp = new byte[_Stream.Length];
            long lastPosition = _Stream.Position;
            _Stream.Seek(start, SeekOrigin.Begin);
            _Stream.Read(temp, 0, length);
            _Stream.Seek(lastPosition, SeekOrigin.Begin);

            return temp;
        }

        public void Reset()
        {
            _Stream.Seek(0, SeekOrigin.Begin);
        }
    }
}
