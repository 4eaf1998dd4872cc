/*
 * Reads a resume request: version, session id, then a request id Guid preceded by its byte length.
 */
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class ResumeScreenRecordingsRequest
    {
        public int version;
        public int sessionId;
        public System.Guid requestId;

        internal ResumeScreenRecordingsRequest(NotifierReader reader)
        {
            version = reader.ReadInt32();
            sessionId = reader.ReadInt32();
            requestId = reader.ReadGuid();
        }
    }
}
