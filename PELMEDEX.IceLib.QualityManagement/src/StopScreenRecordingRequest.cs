/*
 * Reads a stop request for one recording; session id and request id follow only when the version
 * is 2 or higher, otherwise they stay 0 and Guid.Empty.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class StopScreenRecordingRequest
    {
        public int version;
        public Guid recordingId;
        public int sessionId;
        public Guid requestId;

        internal StopScreenRecordingRequest(NotifierReader reader)
        {
            version = reader.ReadInt32();
            recordingId = reader.ReadGuid();
            if (version >= 2)
            {
                sessionId = reader.ReadInt32();
                requestId = reader.ReadGuid();
            }
        }
    }
}
