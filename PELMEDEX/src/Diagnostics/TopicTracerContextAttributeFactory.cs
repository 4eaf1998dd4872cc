/*
 * Static entry point that creates typed tracing context attributes through one process-wide
 * implementation. Each Create method forwards to the Implementation property, which installs
 * TopicTracerContextAttributeFactoryImplementation under a lock on first use. TrySetImplementation
 * may install another implementation only while none is set or the current one is exactly the
 * default type. Once a non-default implementation is in place, later calls return false.
 * Attributes created before a swap keep whatever the earlier implementation returned.
 */
using System;

namespace PELMEDEX.Diagnostics
{
	[CLSCompliant(false)]
	public static class TopicTracerContextAttributeFactory
	{
		/// <summary>
		/// Null until first use or a successful TrySetImplementation; read and written only inside
		/// _ImplementationLock.
		/// </summary>
		private static ITopicTracerContextAttributeFactoryImplementation _Implementation;
		private static readonly object _ImplementationLock = new object();

		/// <summary>
		/// The two-argument overloads pass "{}" as the display format, which puts the value
		/// straight after the name, e.g. name "Count" and value 3 give "Count3" with the default
		/// implementation.
		/// </summary>
		public static ITopicTracerContextAttribute<int> CreateInt32ContextAttribute(string name, string description)
		{
			return Implementation.CreateInt32ContextAttribute(name, description, "{}");
		}

		public static ITopicTracerContextAttribute<int> CreateInt32ContextAttribute(string name, string description, string displayFormat)
		{
			return Implementation.CreateInt32ContextAttribute(name, description, displayFormat);
		}

		public static ITopicTracerContextAttribute<uint> CreateUInt32ContextAttribute(string name, string description)
		{
			return Implementation.CreateUInt32ContextAttribute(name, description, "{}");
		}

		public static ITopicTracerContextAttribute<uint> CreateUInt32ContextAttribute(string name, string description, string displayFormat)
		{
			return Implementation.CreateUInt32ContextAttribute(name, description, displayFormat);
		}

		public static ITopicTracerContextAttribute<long> CreateInt64ContextAttribute(string name, string description)
		{
			return Implementation.CreateInt64ContextAttribute(name, description, "{}");
		}

		public static ITopicTracerContextAttribute<long> CreateInt64ContextAttribute(string name, string description, string displayFormat)
		{
			return Implementation.CreateInt64ContextAttribute(name, description, displayFormat);
		}

		public static ITopicTracerContextAttribute<ulong> CreateUInt64ContextAttribute(string name, string description)
		{
			return Implementation.CreateUInt64ContextAttribute(name, description, "{}");
		}

		public static ITopicTracerContextAttribute<ulong> CreateUInt64ContextAttribute(string name, string description, string displayFormat)
		{
			return Implementation.CreateUInt64ContextAttribute(name, description, displayFormat);
		}

		public static ITopicTracerContextAttribute<string> CreateStringContextAttribute(this ITopicTracerContextAttributeFactoryImplementation implementation, string name, string description)
		{
			return Implementation.CreateStringContextAttribute(name, description, "{}");
		}

		public static ITopicTracerContextAttribute<string> CreateStringContextAttribute(string name, string description, string displayFormat)
		{
			return Implementation.CreateStringContextAttribute(name, description, displayFormat);
		}

		/// <summary>
		/// Null is refused. The check compares the exact runtime type, so a subclass of
		/// TopicTracerContextAttributeFactoryImplementation counts as custom and cannot itself be
		/// replaced.
		/// </summary>
		public static bool TrySetImplementation(ITopicTracerContextAttributeFactoryImplementation implementation)
		{
			lock (_ImplementationLock)
			{
				if (implementation != null &&
					(_Implementation == null || _Implementation.GetType() == typeof(TopicTracerContextAttributeFactoryImplementation)))
				{
					_Implementation = implementation;
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Creating the default inside the lock means concurrent first callers all receive the same
		/// instance.
		/// </summary>
		private static ITopicTracerContextAttributeFactoryImplementation Implementation
		{
			get
			{
				lock (_ImplementationLock)
				{
					if (_Implementation == null)
					{
						_Implementation = new TopicTracerContextAttributeFactoryImplementation();
					}

					return _Implementation;
				}
			}
		}
	}
}
