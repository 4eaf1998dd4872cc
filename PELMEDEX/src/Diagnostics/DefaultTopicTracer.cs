/*
 * Concrete tracer with no behavior of its own; all tracing comes from TraceListenerTopicTracer.
 */
namespace PELMEDEX.Diagnostics
{
	public class DefaultTopicTracer : TraceListenerTopicTracer
	{
		public DefaultTopicTracer(string traceTopicName) : base(traceTopicName)
		{
		}
	}
}
