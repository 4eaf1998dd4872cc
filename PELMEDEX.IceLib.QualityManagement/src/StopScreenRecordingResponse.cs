/*
 * Writes a version-2 stop reply: error number, an error flag with its message only when set, the
 * recording duration, then the request id.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class StopScreenRecordingResponse
    {
        public int version = 2;
        public int errorNum;
        public Exception error;
        public int duration;
        public Guid requestId = Guid.Empty;

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version)
                .Write(errorNum)
                .Write(error)
                .Write(duration)
                .Write(requestId);
        }
    }
}
