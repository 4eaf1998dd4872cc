// Stands in for the outside tracing library's TopicTracer: the base class of every trace topic, writing through System.Diagnostics.Trace.
using System;
using System.Diagnostics;

/// <summary>
/// One trace topic. A subclass registers its name with I3Trace.initialize_topic and returns that
/// handle from get_handle. Each method writes only when should_trace passes for its level;
/// formats take "{}" placeholders. A StackFrame argument adds the method it points at.
/// </summary>
public abstract class TopicTracer
{
    private const int TraceLevel_Always = 0;

    public abstract int get_handle();

    public bool should_trace(int traceLevel)
    {
        return I3Trace.ShouldTrace(get_handle(), traceLevel);
    }

    private void Write(int traceLevel, string severity, StackFrame stackFrame, string format, object[] data)
    {
        if (should_trace(traceLevel))
        {
            string text = I3Trace.Format(format, data);
            if (stackFrame != null && stackFrame.GetMethod() != null)
            {
                text = stackFrame.GetMethod().Name + ": " + text;
            }
            I3Trace.Write(get_handle(), severity, text);
        }
    }

    public void always(string format, params object[] data)
    {
        Write(TraceLevel_Always, "Always", null, format, data);
    }

    public void error(string format, params object[] data)
    {
        Write(I3Trace.TraceLevel_Error, "Error", null, format, data);
    }

    public void error_at_level(int traceLevel, string format, params object[] data)
    {
        Write(traceLevel, "Error", null, format, data);
    }

    public void warning(string format, params object[] data)
    {
        Write(I3Trace.TraceLevel_Warning, "Warning", null, format, data);
    }

    public void warning(StackFrame stackFrame, string format, params object[] data)
    {
        Write(I3Trace.TraceLevel_Warning, "Warning", stackFrame, format, data);
    }

    public void status(string format, params object[] data)
    {
        Write(I3Trace.TraceLevel_Status, "Status", null, format, data);
    }

    public void note(string format, params object[] data)
    {
        Write(I3Trace.TraceLevel_Note, "Note", null, format, data);
    }

    public void note(StackFrame stackFrame, string format, params object[] data)
    {
        Write(I3Trace.TraceLevel_Note, "Note", stackFrame, format, data);
    }

    public void note_at_level(int traceLevel, string format, params object[] data)
    {
        Write(traceLevel, "Note", null, format, data);
    }

    public void verbose(string format, params object[] data)
    {
        Write(I3Trace.TraceLevel_VerboseNote, "Verbose", null, format, data);
    }

    public void verbose(StackFrame stackFrame, string format, params object[] data)
    {
        Write(I3Trace.TraceLevel_VerboseNote, "Verbose", stackFrame, format, data);
    }

    /// <summary>Writes the exception (type, message and stack trace) at error level.</summary>
    public void exception(Exception exception)
    {
        this.exception(null, exception, null);
    }

    /// <summary>Writes the formatted text, then the exception, at error level.</summary>
    public void exception(Exception exception, string format, params object[] data)
    {
        this.exception(null, exception, format, data);
    }

    public void exception(StackFrame stackFrame, Exception exception, string format, params object[] data)
    {
        if (should_trace(I3Trace.TraceLevel_Error))
        {
            string text = format == null ? string.Empty : I3Trace.Format(format, data) + "\n";
            Write(I3Trace.TraceLevel_Error, "Exception", stackFrame, "{}{}", new object[] { text, exception });
        }
    }

    /// <summary>Traces entry to the calling method now and its exit when the result is disposed, at note level.</summary>
    public ScopeTrace scope()
    {
        return new ScopeTrace(this, I3Trace.TraceLevel_Note, new StackFrame(1), null, null);
    }

    public ScopeTrace scope(int traceLevel)
    {
        return new ScopeTrace(this, traceLevel, new StackFrame(1), null, null);
    }

    /// <summary>As scope(), with the formatted text added to the entry line.</summary>
    public ScopeTrace scope(string format, params object[] data)
    {
        return new ScopeTrace(this, I3Trace.TraceLevel_Note, new StackFrame(1), format, data);
    }

    public ScopeTrace scope(int traceLevel, string format, params object[] data)
    {
        return new ScopeTrace(this, traceLevel, new StackFrame(1), format, data);
    }
}
