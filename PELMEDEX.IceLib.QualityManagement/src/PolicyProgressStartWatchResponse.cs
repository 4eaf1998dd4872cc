/*
 * Reads the reply to a start-watch request: a version, an entry count, then that many progress
 * snapshots read one after another.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class PolicyProgressStartWatchResponse
    {
        public int version;
        public List<policyProgress> currentProgress = new List<policyProgress>(); 

        /// <summary>
        /// Each entry reads type and state as 32-bit enum values, total and progress as unsigned
        /// 64-bit counts, then a timestamp string.
        /// </summary>
        public struct policyProgress
        {
            public ERecorderPolicyType type;
            public EPolicyApplyState state;
            public UInt64 total;
            public UInt64 progress;
            public DateTime timestamp;

            public policyProgress(NotifierReader reader)
            {
                type = reader.ReadEnum<ERecorderPolicyType>();
                state = reader.ReadEnum<EPolicyApplyState>();
                total = reader.ReadUInt64();
                progress = reader.ReadUInt64();
                timestamp = reader.ReadDateTime();
            }
        }

        internal PolicyProgressStartWatchResponse(NotifierReader reader)
        {
            version = reader.ReadInt32();
            // A count of zero or less leaves the list empty; a count of 2 reads two entries back
            // to back from the same reader.
            int progressSize = reader.ReadInt32();
            for (int i = 0; i < progressSize; i++)
            {
                currentProgress.Add(new policyProgress(reader));
            }
        }
    }
}
