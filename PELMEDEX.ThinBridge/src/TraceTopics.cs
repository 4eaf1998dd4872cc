/*
 * Provides one shared tracer instance per topic and sets up the I3Trace default sinks when the
 * class is first used. The static constructor calls Init, which does the setup only while _Init is
 * false.
 */
namespace PELMEDEX.ThinBridge
{
    internal static class TraceTopics
    {
        private static readonly TraceBridgeClientTopic _BridgeClient = new TraceBridgeClientTopic();
        public static TraceBridgeClientTopic BridgeClient
        {
            get
            {
                return _BridgeClient;
            }
        }
        private static readonly TraceBridgeClientPayloadTopic _BridgeClientPayload = new TraceBridgeClientPayloadTopic();
        public static TraceBridgeClientPayloadTopic BridgeClientPayload
        {
            get
            {
                return _BridgeClientPayload;
            }
        }

        /// <summary>
        /// Becomes true after the first setup, so later Init calls do nothing.
        /// </summary>
        private static bool _Init = false;
        /* static constructor, self-initializing */
        static TraceTopics()
        {
            Init();
        }

        /* Init calls I3Trace.initialize_default_sinks() once,
         * the first time it is called.
         */
        public static void Init()
        {
            if (!_Init) //I3Trace not inited
            {
                I3Trace.initialize_default_sinks();
                _Init = true;
            }
        }
    }
}
