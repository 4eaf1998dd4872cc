/*
 * Reads a pause request: version, a 64-bit duration, a session id, then a request id Guid read
 * after its byte length.
 */
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class PauseScreenRecordingsRequest
    {
        public int version;
        public long duration;
        public int sessionId;
        public System.Guid requestId;

        internal PauseScreenRecordingsRequest(NotifierReader reader)
        {
            version = reader.ReadInt32();
            duration = reader.ReadInt64();
            sessionId = reader.ReadInt32();
            requestId = reader.ReadGuid();
        }
    }
}
