/*
 * Reads a request to transfer a recording: its id, source and target file names, an offset, two
 * server names and a port, then session and request ids.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class TransferScreenRecordingRequest
    {
        public int version;
        public Guid recordingId;
        public string sourceFilename;
        public string targetFilename;
        public long offset;
        public string icServer;
        public string contentServer;
        public int port;
        public int sessionId;
        public Guid requestId;

        internal TransferScreenRecordingRequest(NotifierReader reader)
        {
            version = reader.ReadInt32();
            recordingId = reader.ReadGuid();
            sourceFilename = reader.ReadString();
            targetFilename = reader.ReadString();
            // The offset is the only 64-bit field here; every other number is read as 32 bits.
            offset = reader.ReadInt64();
            icServer = reader.ReadString();
            contentServer = reader.ReadString();
            port = reader.ReadInt32();
            sessionId = reader.ReadInt32();
            requestId = reader.ReadGuid();
        }
    }
}
