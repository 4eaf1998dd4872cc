/*
 * Reads a configuration change notice carrying a version, a port and a maximum count as three
 * 32-bit integers in that order.
 */
namespace PELMEDEX.IceLib.QualityManagement
{
    internal class ConfigChangedEvent
    {
        public int version;
        public int port;
        public int maxSRecs;
        public const int ValueNotSet = 0;

        internal ConfigChangedEvent(PELMEDEX.ThinBridge.NotifierReader reader)
        {
            version = reader.ReadInt32();
            port = reader.ReadInt32();
            maxSRecs = reader.ReadInt32();
        }
    }
}
