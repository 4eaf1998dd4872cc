/*
 * Gives the library one tracer per traced area, each a TopicTracer subclass that registers its own
 * handle with I3Trace under an "IceLib." topic name and returns that handle from get_handle.
 * TraceTopics keeps one instance of each in static readonly fields and exposes them through
 * properties, so code writes to a topic as TraceTopics.Session.warning(...). Its static
 * constructor calls Init, which sets up I3Trace's default sinks. C# runs the field initializers
 * before the static constructor body, so every topic instance already exists when that happens.
 */
namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The library's trace topics, one for each part that traces.
    /// </summary>
    internal static class TraceTopics
    {
        /// <summary>
        /// Created once, when TraceTopics is first used. The property below returns this same
        /// object on every call, and each of the other topic fields follows the same pattern.
        /// </summary>
        private static readonly TraceSessionTopic _Session = new TraceSessionTopic();
        public static TraceSessionTopic Session
        {
            get
            {
                return _Session;
            }
        }
        /// <summary>
        /// Each topic field is read only through its property and, being readonly, is never
        /// replaced after initialization.
        /// </summary>
        private static readonly TraceSystemInfoTopic _SystemInfo = new TraceSystemInfoTopic();
        public static TraceSystemInfoTopic SystemInfo
        {
            get
            {
                return _SystemInfo;
            }
        }
        private static readonly TraceCustomTopic _Custom = new TraceCustomTopic();
        public static TraceCustomTopic Custom
        {
            get
            {
                return _Custom;
            }
        }
        private static readonly TraceInteractionsTopic _Interactions = new TraceInteractionsTopic();
        public static TraceInteractionsTopic Interactions
        {
            get
            {
                return _Interactions;
            }
        }
        private static readonly TracePeopleTopic _People = new TracePeopleTopic();
        public static TracePeopleTopic People
        {
            get
            {
                return _People;
            }
        }
        private static readonly TraceStatisticsTopic _Statistics = new TraceStatisticsTopic();
        public static TraceStatisticsTopic Statistics
        {
            get
            {
                return _Statistics;
            }
        }
        private static readonly TraceConfigurationTopic _Configuration = new TraceConfigurationTopic();
        public static TraceConfigurationTopic Configuration
        {
            get
            {
                return _Configuration;
            }
        }
        private static readonly TraceReportingTopic _Reporting = new TraceReportingTopic();
        public static TraceReportingTopic Reporting
        {
            get
            {
                return _Reporting;
            }
        }
        private static readonly TraceDirectoriesTopic _Directories = new TraceDirectoriesTopic();
        public static TraceDirectoriesTopic Directories
        {
            get
            {
                return _Directories;
            }
        }
        private static readonly TraceTrackerTopic _Tracker = new TraceTrackerTopic();
        public static TraceTrackerTopic Tracker
        {
            get
            {
                return _Tracker;
            }
        }
        private static readonly TraceTransactionBuilderTopic _TransactionBuilder = new TraceTransactionBuilderTopic();
        public static TraceTransactionBuilderTopic TransactionBuilder
        {
            get
            {
                return _TransactionBuilder;
            }
        }
        private static readonly TraceQualityManagementTopic _QualityManagement = new TraceQualityManagementTopic();
        public static TraceQualityManagementTopic QualityManagement
        {
            get
            {
                return _QualityManagement;
            }
        }
        private static readonly TraceUnifiedMessagingTopic _UnifiedMessaging = new TraceUnifiedMessagingTopic();
        public static TraceUnifiedMessagingTopic UnifiedMessaging
        {
            get
            {
                return _UnifiedMessaging;
            }
        }
        private static readonly TraceProcessAutomationTopic _ProcessAutomation = new TraceProcessAutomationTopic();
        public static TraceProcessAutomationTopic ProcessAutomation
        {
            get
            {
                return _ProcessAutomation;
            }
        }

        /// <summary>
        /// Records whether the default sinks have been set up; only Init reads or writes it.
        /// </summary>
        private static bool _Init = false;
        /* static constructor, self-initializing */
        static TraceTopics()
        {
            // Runs once per process, before the first access to any member of this class, so the
            // sinks are set up before any topic is read through TraceTopics. If the call throws,
            // the runtime reports a TypeInitializationException on this use and on every later use
            // of TraceTopics.
            Init();
        }

        /* Init calls I3Trace.initialize_default_sinks() once,
         * the first time it is called.
         */
        public static void Init()
        {
            // A call from other code always finds the flag already set, because reaching Init
            // first triggers the static constructor, which has already run it.
            if (!_Init) //I3Trace not inited
            {
                I3Trace.initialize_default_sinks();
                // Set only after the call returns, so a sink setup that throws leaves the flag
                // false.
                _Init = true;
            }
        }
    }

    /// <summary>
    /// Tracer for the Session topic; XmlHelper sends its warnings about unreadable cache values
    /// here.
    /// </summary>
    internal class TraceSessionTopic
        : TopicTracer
    {
        /// <summary>
        /// Registered when this class's static fields are initialized and shared by every instance,
        /// so the instance held by TraceTopics and any other instance return the same handle.
        /// </summary>
        public static int hdl = I3Trace.initialize_topic("IceLib.Session");
        /// <summary>
        /// Returns the stored handle and does not register the topic again.
        /// </summary>
        public override int get_handle()
        {
            return hdl;
        }
    }

    /// <summary>
    /// Same pattern as the Session tracer, with its own topic name and handle; each class below
    /// differs only in its name and topic.
    /// </summary>
    internal class TraceSystemInfoTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.SystemInfo");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceCustomTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.Custom");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceInteractionsTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.Interactions");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TracePeopleTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.People");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceStatisticsTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.Statistics");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceConfigurationTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.Configuration");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceReportingTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.Reporting");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceDirectoriesTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.Directories");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceTrackerTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.Tracker");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceTransactionBuilderTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.TransactionBuilder");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceQualityManagementTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.QualityManagement");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceUnifiedMessagingTopic
        : TopicTracer
    {
        public static int hdl = I3Trace.initialize_topic("IceLib.UnifiedMessaging");
        public override int get_handle()
        {
            return hdl;
        }
    }

    internal class TraceProcessAutomationTopic
        : TopicTracer
    {
        /// <summary>
        /// Last of the topics. Adding a new topic takes a class like this one, plus a field and a
        /// property in TraceTopics.
        /// </summary>
        public static int hdl = I3Trace.initialize_topic("IceLib.ProcessAutomation");
        public override int get_handle()
        {
            return hdl;
        }
    }
}
