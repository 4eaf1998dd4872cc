/*
 * Builds and writes the reply to a start request: a version-3 header with machine name, URI,
 * encrypted key, error details, a paused flag and request id, followed by any recordings that were
 * stopped.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class StartScreenRecordingResponse
    {
        public int version = 3;
        public string machineName = string.Empty;
        public string uri = string.Empty;
        public string encryptedKeyStr = string.Empty;
        public int errorNum;
        public Exception error;
        public bool paused;
        public Guid requestId = Guid.Empty;
        public List<StoppedRecording> stoppedRecordings;

        public StartScreenRecordingResponse()
        {
            // The list starts empty so that serialize writes a count of 0 when no stopped
            // recording is added.
            stoppedRecordings = new List<StoppedRecording>();
        }

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version)
                .Write(machineName)
                .Write(uri)
                .Write(encryptedKeyStr)
                .Write(errorNum)
                .Write(error)
                .Write(paused)
                .Write(requestId);

            // The stopped list goes out as a count, then each entry's length-prefixed Guid and its
            // 32-bit duration; two entries give a count of 2 followed by two such pairs.
            writer.Write(stoppedRecordings.Count);
            foreach (StoppedRecording stoppedRecording in stoppedRecordings)
            {
                writer.Write(stoppedRecording.recordingId)
                    .Write(stoppedRecording.duration);
            }
        }

        public class StoppedRecording
        {
            public Guid recordingId;
            public int duration;

            public StoppedRecording()
            {
                recordingId = Guid.Empty;
                duration = 0;
            }

            public StoppedRecording(Guid p_recordingId, int p_duration)
            {
                recordingId = p_recordingId;
                duration = p_duration;
            }
        }
    }
}
