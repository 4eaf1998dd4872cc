/*
 * Factory for tracing context attributes of five value types, each built from a name, description
 * and display format. It is marked non-CLS-compliant because the uint and ulong variants expose
 * unsigned types, which CLS does not allow in public signatures.
 */
using System;

namespace PELMEDEX.Diagnostics
{
    [CLSCompliant(false)]
    public interface ITopicTracerContextAttributeFactoryImplementation
    {
        ITopicTracerContextAttribute<int> CreateInt32ContextAttribute(string name, string description, string displayFormat);

        ITopicTracerContextAttribute<uint> CreateUInt32ContextAttribute(string name, string description, string displayFormat);

        ITopicTracerContextAttribute<long> CreateInt64ContextAttribute(string name, string description, string displayFormat);

        ITopicTracerContextAttribute<ulong> CreateUInt64ContextAttribute(string name, string description, string displayFormat);

        ITopicTracerContextAttribute<string> CreateStringContextAttribute(string name, string description, string displayFormat);
    }
}
