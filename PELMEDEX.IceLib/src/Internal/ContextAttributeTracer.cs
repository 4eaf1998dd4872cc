using System;
using System.Diagnostics;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Puts one "name=value" attribute on the logical operation stack of
    /// <see cref="Trace.CorrelationManager"/> for as long as it lives, so that every trace line
    /// written inside a <c>using</c> block carries the session, task, interaction... it belongs
    /// to. Disposing it takes the attribute off again; disposing twice does nothing.
    /// </summary>
    internal class ContextAttributeTracer : IDisposable
    {
        private readonly string _Attribute;
        private bool _Disposed;

        protected ContextAttributeTracer(string name, object value)
        {
            _Attribute = name + "=" + (value ?? "(null)");
            Trace.CorrelationManager.StartLogicalOperation(_Attribute);
        }

        public void Dispose()
        {
            if (_Disposed)
            {
                return;
            }
            _Disposed = true;
            // Scopes close in the reverse order they opened; one closed out of order (on another
            // thread, say) leaves the stack as it is rather than take another scope's attribute.
            var stack = Trace.CorrelationManager.LogicalOperationStack;
            if (stack.Count > 0 && Equals(stack.Peek(), _Attribute))
            {
                Trace.CorrelationManager.StopLogicalOperation();
            }
        }
    }
}
