/*
 * Reads the reply to a stop-watch request, which holds only a 32-bit version number.
 */
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class PolicyProgressStopWatchResponse
    {
        public int version;

        internal PolicyProgressStopWatchResponse(NotifierReader reader)
        {
            version = reader.ReadInt32();
        }
    }
}
