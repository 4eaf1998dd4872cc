/*
 * Registers the BridgeClient and BridgeClient_Payload trace topics once, in static initializers,
 * and returns each handle to TopicTracer through get_handle.
 */
using I3Trace;

namespace PELMEDEX.ThinBridge
{
    class TraceBridgeClientTopic : TopicTracer
    {
        public static int hdl = I3Trace.I3Trace.initialize_topic("BridgeClient");
        override public int get_handle() { return hdl; }
    }

    class TraceBridgeClientPayloadTopic : TopicTracer
    {
        public static int hdl = I3Trace.I3Trace.initialize_topic("BridgeClient_Payload");
        override public int get_handle() { return hdl; }
    }
}
