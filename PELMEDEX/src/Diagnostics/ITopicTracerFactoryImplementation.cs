/*
 * Creates a topic tracer for the given trace topic name.
 */
namespace PELMEDEX.Diagnostics
{
    public interface ITopicTracerFactoryImplementation
    {
        ITopicTracer CreateTopicTracer(string traceTopicName);
    }
}
