/*
 * Reads the reply to a start request: version, then a count-prefixed list of Guids, each
 * length-prefixed, then an error number and an optional error.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class ClientStartScreenRecordingResponse
    {
        public int version;
        public IEnumerable<Guid> recordingIds;
        public int errorNum;
        public Exception error;

        internal ClientStartScreenRecordingResponse(NotifierReader reader)
        {
            version = reader.ReadInt32();
            recordingIds = reader.ReadGuids();
            errorNum = reader.ReadInt32();
            error = reader.ReadException();
        }
    }
}
