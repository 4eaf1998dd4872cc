/*
 * Reads one policy apply progress update: version, policy type and apply state as 32-bit enum
 * values, then total and progress as unsigned 64-bit counts.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class PolicyApplyProgressEvent
    {
        public int version;
        public ERecorderPolicyType type;
        public EPolicyApplyState state;
        public ulong total;
        public ulong progress;
        public DateTime timestamp;

        internal PolicyApplyProgressEvent(NotifierReader reader)
        {
            version = reader.ReadInt32();
            type = reader.ReadEnum<ERecorderPolicyType>();
            state = reader.ReadEnum<EPolicyApplyState>();
            total = reader.ReadUInt64();
            progress = reader.ReadUInt64();

            // The timestamp arrives as a string; "<min>" and "<max>" map to the DateTime limits,
            // and an unparsable one becomes the Unix epoch in UTC instead of throwing.
            timestamp = reader.ReadDateTime();
        }
    }
}
