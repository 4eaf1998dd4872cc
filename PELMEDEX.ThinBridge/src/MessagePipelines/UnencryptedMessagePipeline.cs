/*
 * Frames outgoing messages with the unencrypted message version and rebuilds incoming messages
 * from received payload bytes, with no handshake or encryption layer.
 */
using System;

namespace PELMEDEX.ThinBridge.MessagePipelines
{
    internal class UnencryptedMessagePipeline : MessagePipeline
    {
        public UnencryptedMessagePipeline(NetworkAbstractionLayer networkLayer, IBridgeClientEvents events) : base(Version.MSGVERSION_UNENCRYPTED, networkLayer, events)
        {
        }

        public override void Send(Message message)
        {
            base.Send(message);

            var header = new BridgeHeader((byte)MessageVersion, message.GetSize());
            // The overload without a stream argument is used, unlike the TLS pipeline, which
            // passes its TLS stream.
            WriteToNetworkLayer(header, message);

            PerformAfterSendProcessing(message);
        }

        public override Message GetMessageFromBytes(BridgeHeader header, byte[] bytes, ref Exception disconnectedException)
        {
            Message message = new Message();

            // Trace and parse use header.PayloadSize as the length.
            MessageTracer.TraceMessagePayload(MessageTracer.MessageDirection.In, bytes, header.PayloadSize, null, ShouldSuppressSensitiveDataTracingFunc());

            message.FromArray(bytes, header.PayloadSize);
            
            return message;
        }
    }
}
