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
                case 1:
                    return new UnencryptedMessagePipeline(networkLayer, events);
                case 2:
                    throw new BridgeClientException(string.Format("Unsupported MessageVersion: {0}", version));
                case 4:
                    return new TlsMessagePipeline(
                        networkLayer, events, TlsMessagePipelineOptions.IgnoreCertificateErrors);
                default:
                    throw new BridgeClientException(string.Format("Unknown MessageVersion: {0}", version));
            }
        }
    }
}
