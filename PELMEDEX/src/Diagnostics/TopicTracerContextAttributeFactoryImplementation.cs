/*
 * Default factory behind TopicTracerContextAttributeFactory: each typed method builds a
 * TopicTracerContextAttribute of the matching element type, passing name, description and display
 * format through unchanged. Null arguments are handled by the attribute's constructor, not here.
 */
using System;

namespace PELMEDEX.Diagnostics
{
	[CLSCompliant(false)]
	public class TopicTracerContextAttributeFactoryImplementation : ITopicTracerContextAttributeFactoryImplementation
	{
		public ITopicTracerContextAttribute<int> CreateInt32ContextAttribute(string name, string description, string displayFormat)
		{
			return Create<int>(name, description, displayFormat);
		}

		/// <summary>
		/// Marked non-CLS-compliant because uint, like ulong below, is not a CLS type.
		/// </summary>
		[CLSCompliant(false)]
		public ITopicTracerContextAttribute<uint> CreateUInt32ContextAttribute(string name, string description, string displayFormat)
		{
			return Create<uint>(name, description, displayFormat);
		}

		public ITopicTracerContextAttribute<long> CreateInt64ContextAttribute(string name, string description, string displayFormat)
		{
			return Create<long>(name, description, displayFormat);
		}

		[CLSCompliant(false)]
		public ITopicTracerContextAttribute<ulong> CreateUInt64ContextAttribute(string name, string description, string displayFormat)
		{
			return Create<ulong>(name, description, displayFormat);
		}

		public ITopicTracerContextAttribute<string> CreateStringContextAttribute(string name, string description, string displayFormat)
		{
			return Create<string>(name, description, displayFormat);
		}

		/// <summary>
		/// Every public method funnels through here; being non-virtual, a subclass cannot change
		/// what those methods build by overriding it.
		/// </summary>
		protected ITopicTracerContextAttribute<T> Create<T>(string name, string description, string displayFormat)
		{
			return new TopicTracerContextAttribute<T>(name, description, displayFormat);
		}
	}
}
