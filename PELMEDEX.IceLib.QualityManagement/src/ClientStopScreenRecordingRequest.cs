/*
 * Writes a version-1 request to stop a user's screen recordings, listing the recording ids to
 * stop.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class ClientStopScreenRecordingRequest
    {
        public int version = 1;
        public string userId = string.Empty;
        public IEnumerable<Guid> recordingIds;

        internal ClientStopScreenRecordingRequest(string p_userId, IEnumerable<Guid> p_recordingIds)
        {
            userId = p_userId;
            recordingIds = p_recordingIds;
        }

        internal void serialize(NotifierWriter writer)
        {
            // recordingIds must be non-null, because the list is written as its count and then
            // each Guid with a byte-length prefix.
            writer.Write(version)
                .Write(userId)
                .Write(recordingIds);
        }
    }
}
