/*
 * Maps a message version number to its pipeline: the unencrypted and TLS versions get concrete
 * pipelines, while the RSA crypto version and any unknown value throw BridgeClientException.
 */
using System.Net.Security;

namespace PELMEDEX.ThinBridge.MessagePipelines
{
    internal static class MessagePipelineFactory
    {
        public static MessagePipeline CreateFromMessageVersion(
            int version, 
            NetworkAbstractionLayer networkLayer, 
            IBridgeClientEvents events)
        {
            switch (version)
            {
                case Version.MSGVERSION_UNENCRYPTED:
                    return new UnencryptedMessagePipeline(networkLayer, events);
                case Version.MSGVERSION_CRYPTO_RSA:
                    throw new BridgeClientException(string.Format("Unsupported MessageVersion: {0}", version));
                case Version.MSGVERSION_TLS:
                    // The TLS pipeline is built with the IgnoreCertificateErrors option.
                    return new TlsMessagePipeline(
                        networkLayer, events, TlsMessagePipelineOptions.IgnoreCertificateErrors);
                default:
                    throw new BridgeClientException(string.Format("Unknown MessageVersion: {0}", version));
            }
        }
    }
}
