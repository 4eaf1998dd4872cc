using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Base for configuration results. It keeps the response version number and the raw message
    /// together.
    /// </summary>
    internal abstract class ConfigurationResults
    {
        internal int ResponseVersionNumber { get; private set; }
        internal Message Response { get; private set; }

        protected ConfigurationResults(int responseVersionNumber, PELMEDEX.ThinBridge.Message response)
        {
            ResponseVersionNumber = responseVersionNumber;
            Response = response;
        }
    }
}
