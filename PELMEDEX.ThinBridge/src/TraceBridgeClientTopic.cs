/*
 * Registers the BridgeClient trace topic once, in a static field, and returns its handle from
 * get_handle.
 */
namespace PELMEDEX.ThinBridge {
    internal class TraceBridgeClientTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("BridgeClient");
        public override int get_handle()
        {
            return hdl;
        }
    }
}
