/*
 * Reads a request to start one screen recording: a recording id, a public key string, capture
 * intervals, three one-byte settings, flags, a related recording and interaction, a call key and a
 * display name.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class StartScreenRecordingRequest
    {
        public int version;
        public Guid recordingId;
        public string publicKeyStr;
        public int frameInterval;
        public int mouseInterval;
        public byte colorDepth;
        public byte compressionLevel;
        public byte keyFrameCount;
        public int flags;
        public Guid relatedRecordingId;
        public int relatedIntxId;
        public string callIdKey;
        public string displayName;
        public int sessionId;
        public Guid requestId = Guid.Empty;

        internal StartScreenRecordingRequest(NotifierReader reader)
        {
            version = reader.ReadInt32();
            recordingId = reader.ReadGuid();
            publicKeyStr = reader.ReadString();
            frameInterval = reader.ReadInt32();
            mouseInterval = reader.ReadInt32();
            // colorDepth, compressionLevel and keyFrameCount are single bytes, so each holds 0 to
            // 255.
            colorDepth = reader.ReadByte();
            compressionLevel = reader.ReadByte();
            keyFrameCount = reader.ReadByte();
            flags = reader.ReadInt32();
            relatedRecordingId = reader.ReadGuid();
            relatedIntxId = reader.ReadInt32();
            callIdKey = reader.ReadString();
            displayName = reader.ReadString();

            // Session id and request id are read only from version 2 onward; for version 1,
            // sessionId stays 0 and requestId stays Guid.Empty.
            if (version >= 2)
            {
                sessionId = reader.ReadInt32();
                requestId = reader.ReadGuid();
            }
        }
    }
}
