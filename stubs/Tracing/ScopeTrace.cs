// Stands in for the outside tracing library's ScopeTrace: the entry/exit trace of a method, written through System.Diagnostics.Trace.
using System;
using System.Diagnostics;

/// <summary>
/// Returned by TopicTracer.scope: writes "Enter" when made and "Exit" with the elapsed time when
/// disposed, both at the scope's level. Disposing twice writes one exit.
/// </summary>
public sealed class ScopeTrace : IDisposable
{
    private readonly TopicTracer _Topic;
    private readonly int _TraceLevel;
    private readonly string _MethodName;
    private readonly Stopwatch _Stopwatch;
    private bool _Disposed;

    internal ScopeTrace(TopicTracer topic, int traceLevel, StackFrame stackFrame, string format, object[] data)
    {
        _Topic = topic;
        _TraceLevel = traceLevel;
        if (topic.should_trace(traceLevel))
        {
            _MethodName = stackFrame.GetMethod() != null ? stackFrame.GetMethod().Name : "(unknown)";
            string text = string.IsNullOrEmpty(format) ? string.Empty : " " + I3Trace.Format(format, data);
            I3Trace.Write(topic.get_handle(), "Enter", _MethodName + text);
            _Stopwatch = Stopwatch.StartNew();
        }
    }

    public void Dispose()
    {
        if (!_Disposed && _Stopwatch != null)
        {
            I3Trace.Write(_Topic.get_handle(), "Exit", _MethodName + " (" + _Stopwatch.ElapsedMilliseconds + " ms)");
        }
        _Disposed = true;
    }
}
