using System;

namespace PELMEDEX.ThinBridge.MessagePipelines
{
    /// <summary>
    /// How a TlsMessagePipeline sets itself up; the values combine bitwise.
    /// </summary>
    [Flags]
    internal enum TlsMessagePipelineOptions
    {
        None = 0,

        /// <summary>
        /// Sends a bridge header with the TLS message version and no payload before the
        /// handshake, telling the server to switch the connection to TLS.
        /// </summary>
        SendUpgradeToTlsBridgeHeaderAsFirstBytes = 1,

        /// <summary>
        /// Accepts the server certificate whatever its policy errors.
        /// </summary>
        IgnoreCertificateErrors = 2,

        /// <summary>
        /// Leaves the TLS handshake to the caller.
        /// </summary>
        SkipHandshake = 4
    }
}
