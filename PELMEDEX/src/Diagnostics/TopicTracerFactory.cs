/*
 * Process-wide source of ITopicTracer instances. CreateTopicTracer installs
 * DefaultTopicTracerFactoryImplementation on first use, and TrySetImplementation replaces the
 * implementation only while none is set or the current one is the default, so the first custom
 * implementation stays.
 */
namespace PELMEDEX.Diagnostics
{
	public static class TopicTracerFactory
	{
		private static ITopicTracerFactoryImplementation _Implementation;
		private static readonly object _ImplementationLock = new object();

		public static ITopicTracer CreateTopicTracer(string traceTopicName)
		{
			ITopicTracer tracer;

			lock (_ImplementationLock)
			{
				if (_Implementation == null)
				{
					_Implementation = new DefaultTopicTracerFactoryImplementation();
				}
				// The factory call runs under the lock, so a custom implementation's
				// CreateTopicTracer is never entered by two threads at once.
				tracer = _Implementation.CreateTopicTracer(traceTopicName);
			}

			return tracer;
		}

		public static bool TrySetImplementation(ITopicTracerFactoryImplementation implementation)
		{
			if (implementation == null)
			{
				return false;
			}

			bool setImplemenation;

			lock (_ImplementationLock)
			{
				// Uses 'is', so a subclass of the default factory can still be replaced, unlike
				// the exact type check in TopicTracerContextAttributeFactory.
				if (_Implementation == null || _Implementation is DefaultTopicTracerFactoryImplementation)
				{
					_Implementation = implementation;
					setImplemenation = true;
				}
				else
				{
					setImplemenation = false;
				}
			}

			return setImplemenation;
		}
	}
}
