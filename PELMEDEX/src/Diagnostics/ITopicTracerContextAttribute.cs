/*
 * Creates a disposable scope object from a value of type T.
 */
using System;

namespace PELMEDEX.Diagnostics
{
    [CLSCompliant(false)]
    public interface ITopicTracerContextAttribute<T>
    {
        IDisposable Create(T value);
    }
}
