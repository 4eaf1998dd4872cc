/*
 * Registers the BridgeClient_Payload trace topic once, in a static field, and returns that handle
 * from get_handle.
 */
namespace PELMEDEX.ThinBridge {
    internal class TraceBridgeClientPayloadTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("BridgeClient_Payload");
        public override int get_handle()
        {
            return hdl;
        }
    }
}
