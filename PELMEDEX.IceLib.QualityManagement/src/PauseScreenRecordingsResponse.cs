/*
 * Writes the reply to a pause request: version, nesting level, recording ids as a counted list,
 * the request id, an error number, and an error written as a flag plus its message only when
 * present.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class PauseScreenRecordingsResponse
    {
        public int version = 1;

        public int nestingLevel;
        public List<Guid> recordingIds = new List<Guid>();

        public Guid requestId = Guid.Empty;

        public int errorNum;
        public Exception error;

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version)
                .Write(nestingLevel)
                .Write(recordingIds)
                .Write(requestId)
                .Write(errorNum)
                .Write(error);
        }
    }
}
