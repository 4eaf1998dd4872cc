/*
 * Asks to start watching policy apply progress; only the version number is written.
 */
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class PolicyProgressStartWatchRequest
    {
        public int version = 1;

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version);
        }
    }
}
