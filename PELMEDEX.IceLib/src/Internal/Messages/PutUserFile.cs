/*
 * Serializes the PutUserFile request, which carries a file name, two packet fields and a byte
 * payload, along with its bodiless response. The request writes the remote file name, an Int32
 * PacketType and an Int32 PacketLength, then hands Data and PacketLength to writer.PutData.
 * Reading takes the three fields and then copies PacketLength bytes straight out of the
 * MemoryStream buffer underneath the reader.
 */
#region

using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;
using System.IO;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    class PutUserFileRequest : Request
    {
        // fields
        protected string _RemoteFileName;
        protected bool _InternalUseOnlyHasSetRemoteFileName;
        protected int _PacketType;
        protected bool _InternalUseOnlyHasSetPacketType;
        protected int _PacketLength;
        protected bool _InternalUseOnlyHasSetPacketLength;
        /// <summary>
        /// Holds the payload bytes. When read, this is a new array of exactly PacketLength bytes.
        /// </summary>
        protected byte[] _Data;
        protected bool _InternalUseOnlyHasSetData;
        // properties
        public string RemoteFileName
        {
            get { return _RemoteFileName; }
            set { _RemoteFileName = value; _InternalUseOnlyHasSetRemoteFileName = true; }
        }
        public int PacketType
        {
            get { return _PacketType; }
            set { _PacketType = value; _InternalUseOnlyHasSetPacketType = true; }
        }
        public int PacketLength
        {
            get { return _PacketLength; }
            set { _PacketLength = value; _InternalUseOnlyHasSetPacketLength = true; }
        }
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; _InternalUseOnlyHasSetData = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.PutUserFile; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteFileName, "RemoteFileName");
            writer.Write(RemoteFileName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetPacketType, "PacketType");
            writer.Write(PacketType);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetPacketLength, "PacketLength");
            writer.Write(PacketLength);
            // PacketLength is written ahead of the payload so the reading side knows how many
            // bytes to take.
            writer.PutData(Data, PacketLength);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        internal PutUserFileRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            RemoteFileName = reader.ReadString();
            PacketType = reader.ReadInt32();
            PacketLength = reader.ReadInt32();
            byte[] temp_Data;
            // Expects the reader's base stream to be a MemoryStream. GetBuffer exposes its backing
            // array, which can be longer than Length, so the bound check below uses Length rather
            // than the array length.
            var memStream = (reader.BaseStream as MemoryStream);
            var memBuffer = memStream.GetBuffer();
            var position = reader.BaseStream.Position;
            // Rejects negative lengths and lengths that run past the end of the stream. For
            // example, at Position 20 with Length 30, 10 bytes remain: a PacketLength of 10 is
            // copied, while 11 throws EndOfStreamException.
            if (PacketLength < 0 || PacketLength > memStream.Length - position)
                throw new EndOfStreamException();
            temp_Data = new byte[PacketLength];
            // Copies from the buffer into a fresh array so that Data does not share storage with
            // the stream.
            Array.Copy(memBuffer, position, temp_Data, 0, PacketLength);
            Data = temp_Data;
            return this;
        }
    }
    class PutUserFileResponse : Response
    {
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.PutUserFile; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal PutUserFileResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // Whether in error or not, there is no body to read.
            if (Error.IsInError) return this;
            return this;
        }
    }
}
