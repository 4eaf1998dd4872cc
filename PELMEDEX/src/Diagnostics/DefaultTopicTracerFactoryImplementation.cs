/*
 * Builds a new DefaultTopicTracer on every call; TopicTracerFactory installs this factory when
 * nothing else is set.
 */
namespace PELMEDEX.Diagnostics
{
	public class DefaultTopicTracerFactoryImplementation : ITopicTracerFactoryImplementation
	{
		public ITopicTracer CreateTopicTracer(string traceTopicName)
		{
			return new DefaultTopicTracer(traceTopicName);
		}
	}
}
