using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Tracing helpers for the interaction code.
    /// </summary>
    internal static class TopicTracerExtensions
    {
        /// <summary>
        /// Opens one traced operation: the given context attribute (a queue name, an interaction id,
        /// ...) tags every line written inside it, and a scope of the topic marks its start and
        /// end. Disposing the result closes the scope first, then the context attribute.
        /// </summary>
        internal static IDisposable TraceOperation(this TopicTracer topicTracer, IDisposable contextAttribute)
        {
            return new TraceOperationScope(contextAttribute, topicTracer.scope());
        }

        private sealed class TraceOperationScope : IDisposable
        {
            private readonly IDisposable _ContextAttribute;
            private readonly IDisposable _Scope;

            public TraceOperationScope(IDisposable contextAttribute, IDisposable scope)
            {
                _ContextAttribute = contextAttribute;
                _Scope = scope;
            }

            public void Dispose()
            {
                _Scope.Dispose();
                if (_ContextAttribute != null)
                {
                    _ContextAttribute.Dispose();
                }
            }
        }
    }
}
