/*
 * Shares two trace topics, created once in the static constructor, which then calls Init to set up
 * default trace sinks.
 */
namespace PELMEDEX.ThinBridge
{
    internal static class TraceTopics
    {
        private static bool _Init;
        private static readonly TraceBridgeClientTopic _BridgeClient;
        private static readonly TraceBridgeClientPayloadTopic _BridgeClientPayload;

        static TraceTopics()
        {
            _BridgeClient = new TraceBridgeClientTopic();
            _BridgeClientPayload = new TraceBridgeClientPayloadTopic();

            Init();
        }

        public static void Init()
        {
            // An outside Init call first runs the static constructor, whose Init sets this flag,
            // so the outer call skips the sink setup.
            if (!_Init)
            {
                I3Trace.initialize_default_sinks();
                _Init = true;
            }
        }

        public static TraceBridgeClientTopic BridgeClient
        {
            get { return _BridgeClient; }
        }

        public static TraceBridgeClientPayloadTopic BridgeClientPayload
        {
            get { return _BridgeClientPayload; }
        }
    }
}
