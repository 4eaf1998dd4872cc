// Stands in for the outside tracing library (I3Trace, TopicTracer, ScopeTrace) that PELMEDEX traces through; writes through System.Diagnostics.Trace.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Process-wide part of the tracing library: topic registration, trace levels, the sinks and the
/// "{}" formatting that every topic uses. Lower levels are more severe; a topic writes a message
/// when its level is at or below the topic's threshold.
/// </summary>
public static class I3Trace
{
    internal const int TraceLevel_Error = 11;
    public const int TraceLevel_Warning = 21;
    public const int TraceLevel_Status = 41;
    public const int TraceLevel_Note = 61;
    public const int TraceLevel_VerboseNote = 81;

    /// <summary>Threshold a topic starts with: errors, warnings and status lines pass, notes do not.</summary>
    internal const int DefaultTopicLevel = 60;

    private static readonly object _Lock = new object();
    private static readonly List<string> _TopicNames = new List<string>();
    private static readonly List<int> _TopicLevels = new List<int>();
    private static bool _SinksInitialized;

    /// <summary>Marks the arguments that follow it in a trace call as sensitive.</summary>
    private sealed class ObfuscatedMarker
    {
    }

    private static readonly ObfuscatedMarker _Obfuscated = new ObfuscatedMarker();

    /// <summary>
    /// A floor under every topic's threshold: a topic traces at least up to this level. Zero
    /// leaves each topic at its own threshold.
    /// </summary>
    public static int global_minimum_trace_level { get; set; }

    /// <summary>Registers a topic by name and returns its handle; a name already known keeps its handle.</summary>
    public static int initialize_topic(string topicName)
    {
        lock (_Lock)
        {
            int handle = _TopicNames.IndexOf(topicName);
            if (handle < 0)
            {
                handle = _TopicNames.Count;
                _TopicNames.Add(topicName);
                _TopicLevels.Add(DefaultTopicLevel);
            }
            return handle;
        }
    }

    /// <summary>
    /// The default sink is the System.Diagnostics.Trace listener collection; it is flushed after
    /// each line so that a trace survives an abrupt end of the process. Later calls do nothing.
    /// </summary>
    public static void initialize_default_sinks()
    {
        lock (_Lock)
        {
            if (!_SinksInitialized)
            {
                System.Diagnostics.Trace.AutoFlush = true;
                _SinksInitialized = true;
            }
        }
    }

    /// <summary>
    /// Passed as the first argument after a format string: the arguments after it are not written
    /// out, each "{}" they fill shows a fixed mask instead.
    /// </summary>
    public static object obfuscated()
    {
        return _Obfuscated;
    }

    /// <summary>Items of the collection in order, separated by ", "; a null collection gives "(null)".</summary>
    public static string format_collection(IEnumerable collection)
    {
        return format_collection(collection, ", ");
    }

    public static string format_collection(IEnumerable collection, string separator)
    {
        if (collection == null)
        {
            return "(null)";
        }
        StringBuilder output = new StringBuilder();
        bool first = true;
        foreach (object item in collection)
        {
            if (!first)
            {
                output.Append(separator);
            }
            output.Append(FormatArgument(item));
            first = false;
        }
        return output.ToString();
    }

    internal static string TopicName(int handle)
    {
        lock (_Lock)
        {
            return handle >= 0 && handle < _TopicNames.Count ? _TopicNames[handle] : "Unknown";
        }
    }

    internal static bool ShouldTrace(int handle, int traceLevel)
    {
        int topicLevel;
        lock (_Lock)
        {
            topicLevel = handle >= 0 && handle < _TopicLevels.Count ? _TopicLevels[handle] : DefaultTopicLevel;
        }
        return traceLevel <= Math.Max(topicLevel, global_minimum_trace_level);
    }

    internal static void Write(int handle, string severity, string text)
    {
        System.Diagnostics.Trace.WriteLine(severity + ": " + text, TopicName(handle));
    }

    /// <summary>
    /// Places the arguments in order into each "{}" of the format. Arguments left over are appended after the text, separated by spaces; a "{}" with no
    /// argument left stays as it is.
    /// </summary>
    internal static string Format(string format, object[] data)
    {
        if (format == null)
        {
            format = string.Empty;
        }
        if (data == null)
        {
            data = new object[0];
        }
        StringBuilder output = new StringBuilder(format.Length + 16 * data.Length);
        bool hide = false;
        int dataIndex = 0;
        // The marker takes no placeholder; it only switches the arguments after it to the mask.
        Func<string> next = () =>
        {
            while (dataIndex < data.Length && data[dataIndex] is ObfuscatedMarker)
            {
                hide = true;
                dataIndex++;
            }
            if (dataIndex >= data.Length)
            {
                return null;
            }
            object argument = data[dataIndex++];
            return hide ? "***" : FormatArgument(argument);
        };
        for (int i = 0; i < format.Length; i++)
        {
            char c = format[i];
            if (c == '{' && i + 1 < format.Length && format[i + 1] == '}')
            {
                string argument = next();
                output.Append(argument ?? "{}");
                i++;
            }
            else
            {
                output.Append(c);
            }
        }
        for (string rest = next(); rest != null; rest = next())
        {
            output.Append(' ').Append(rest);
        }
        return output.ToString();
    }

    private static string FormatArgument(object argument)
    {
        if (argument == null)
        {
            return "(null)";
        }
        // A ToString that throws must not break the traced code.
        try
        {
            return argument.ToString();
        }
        catch (Exception)
        {
            return "(error while getting string)";
        }
    }
}
