/*
 * Exception carrying a received message version and the version that was expected, with both
 * numbers in its message text.
 */
namespace PELMEDEX.ThinBridge
{
    public class VersionMismatchException : BridgeClientException
    {
        private readonly int _Version;
        private readonly int _VersionExpected;

        public int Version
        {
            get { return _Version; }
        }

        public int VersionExpected
        {
            get { return _VersionExpected; }
        }
        
        /// <summary>
        /// The received version comes first; MessagePipeline passes header.Version, then its own
        /// MessageVersion.
        /// </summary>
        public VersionMismatchException(int version, int versionExpected)
            : base(string.Format("VersionMessage: Received {0}, Expected {1}", version, versionExpected))
        {
            _Version = version;
            _VersionExpected = versionExpected;
        }
    }
}
