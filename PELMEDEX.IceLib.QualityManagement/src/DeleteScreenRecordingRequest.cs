/*
 * Reads a request to delete a recording file: version, file name, session id, then a request id
 * Guid read after its byte length.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class DeleteScreenRecordingRequest
    {
        public int version;
        public string filename;
        public int sessionId;
        public Guid requestId;

        internal DeleteScreenRecordingRequest(NotifierReader reader)
        {
            version = reader.ReadInt32();
            filename = reader.ReadString();
            sessionId = reader.ReadInt32();
            requestId = reader.ReadGuid();
        }
    }
}
