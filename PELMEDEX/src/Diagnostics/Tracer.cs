/*
 * Connects System.Diagnostics tracing to topic tracers. The factory builds one
 * TraceListenerTopicTracer per topic name. TraceListener gets its ITopicTracer from
 * TopicTracerFactory and sends every written message to it. The severity is chosen from the
 * listener's fixed level: up to 10 is an error, 11 to 20 is a warning, and anything above is a
 * note.
 */
namespace PELMEDEX.Diagnostics
{
    /// <summary>
    /// A topic tracer factory that creates trace listener topic tracers.
    /// </summary>
    public class TraceListenerTopicTracerFactoryImplementation : ITopicTracerFactoryImplementation
    {
        #region Public Methods

        /// <summary>
        /// Creates a trace listener topic tracer for the given topic.
        /// </summary>
        /// <param name="traceTopicName"></param>
        /// <returns></returns>
        public ITopicTracer CreateTopicTracer(string traceTopicName)
        {
            return new TraceListenerTopicTracer(traceTopicName);
        }
        #endregion
    }

    public class TraceListener : System.Diagnostics.TraceListener
    {
        #region Constants

        /// <summary>
        /// These thresholds are inclusive upper bounds used by WriteLine.
        /// </summary>
        private const int ErrorTraceLevel = 10;
        private const int WarningTraceLevel = 20;

        #endregion

        #region Instance Variables

        private readonly ITopicTracer _TraceListenerTracer;

        private readonly int _TraceLevel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="traceTopicName"></param>
        /// <param name="traceLevel"></param>
        public TraceListener(string traceTopicName, int traceLevel)
        {
            // One tracer is created per listener and kept for its lifetime.
            _TraceListenerTracer = TopicTracerFactory.CreateTopicTracer(traceTopicName);
            _TraceLevel = traceLevel;
        }

        #endregion

        #region Overridden Methods

        public override void Write(string message)
        {
            // Each Write fragment is sent as its own message; fragments are not buffered into one
            // line.
            WriteLine(message);
        }

        public override void WriteLine(string message)
        {
            // Example: a level of 15 fails the first test and passes the second, so messages are
            // logged as warnings at level 15.
            if (_TraceLevel <= ErrorTraceLevel)
            {
                _TraceListenerTracer.ErrorAtLevel(_TraceLevel, "{}", message);
            }
            else if (_TraceLevel <= WarningTraceLevel)
            {
                _TraceListenerTracer.WarningAtLevel(_TraceLevel, "{}", message);
            }
            else
            {
                _TraceListenerTracer.NoteAtLevel(_TraceLevel, "{}", message);
            }
        }

        #endregion
    }
}
