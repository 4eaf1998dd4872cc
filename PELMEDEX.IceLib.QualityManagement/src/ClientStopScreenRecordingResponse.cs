/*
 * Reads the reply to a stop request: a version, an error number, then an error that is null when
 * no error text follows.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class ClientStopScreenRecordingResponse
    {
        public int version;
        public int errorNum;
        public Exception error;

        internal ClientStopScreenRecordingResponse(NotifierReader reader)
        {
            version = reader.ReadInt32();
            errorNum = reader.ReadInt32();
            error = reader.ReadException();
        }
    }
}
