/*
 * Writes tracing messages for one topic to System.Diagnostics.Trace, filtering by a numeric level.
 * Each leveled method asks ShouldTrace whether its level is within the shared threshold. Only then
 * does it format the text with IonTracingStringFormatter, choosing Trace.TraceError, TraceWarning
 * or TraceInformation by severity. Always bypasses the filter and is the only path that tags
 * output with the topic name. Scope methods may write an opening message and return a disposable
 * handle for using blocks.
 */
using System;
using System.Diagnostics;

namespace PELMEDEX.Diagnostics
{
	public class TraceListenerTopicTracer : ITopicTracer
	{
		/// <summary>
		/// Used only as the category for Always; the leveled methods write through
		/// Trace.TraceError, TraceWarning and TraceInformation without it.
		/// </summary>
		private readonly string _TopicName;
		/// <summary>
		/// Threshold shared by every instance; ShouldTrace compares each message's level against
		/// it.
		/// </summary>
		private static readonly int _DefaultTraceLevel = TopicTraceLevel.DefaultForRelease;
		/// <summary>
		/// Each constant fixes the level for a method family: CriticalError, Assert and Exception
		/// use _FatalTraceLevel, Status uses _DebugTraceLevel, Note uses _InformationalTraceLevel,
		/// and Verbose and Scope(format, data) use _TalkativeTraceLevel.
		/// </summary>
		private const int _FatalTraceLevel = TopicTraceLevel.CriticalError;
		private const int _ErrorTraceLevel = TopicTraceLevel.Error;
		private const int _WarningTraceLevel = TopicTraceLevel.Warning;
		private const int _DebugTraceLevel = TopicTraceLevel.Status;
		private const int _InformationalTraceLevel = TopicTraceLevel.Note;
		private const int _TalkativeTraceLevel = TopicTraceLevel.VerboseNote;

		public TraceListenerTopicTracer(string traceTopicName)
		{
			_TopicName = traceTopicName;
		}

		/// <summary>
		/// Smaller numbers pass: a level equal to the threshold traces, one above it does not. The
		/// AtLevel methods and Scope(int, ...) let callers test any level here instead of a fixed
		/// constant.
		/// </summary>
		public bool ShouldTrace(int traceLevel)
		{
			return traceLevel <= _DefaultTraceLevel;
		}

		/// <summary>
		/// Skips ShouldTrace and writes with Trace.WriteLine using the topic name as category, so
		/// the message appears whatever the threshold.
		/// </summary>
		public void Always(string format, params object[] data)
		{
			Trace.WriteLine(IonTracingStringFormatter.Format(format, data), _TopicName);
		}

		/// <summary>
		/// As with each StackFrame overload in this class, the text written matches the overload
		/// without a frame.
		/// </summary>
		public void Always(StackFrame callStack, string format, params object[] data)
		{
			Trace.WriteLine(IonTracingStringFormatter.Format(format, data), _TopicName);
		}

		/// <summary>
		/// Formatting happens only after the level check passes, so filtered-out messages cost no
		/// string building; {} tokens take arguments in order and extra arguments are appended.
		/// </summary>
		public void CriticalError(string format, params object[] data)
		{
			if (ShouldTrace(_FatalTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void CriticalError(StackFrame callStack, string format, params object[] data)
		{
			if (ShouldTrace(_FatalTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Error(string format, params object[] data)
		{
			if (ShouldTrace(_ErrorTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Error(StackFrame callStack, string format, params object[] data)
		{
			if (ShouldTrace(_ErrorTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		/// <summary>
		/// The caller's level decides whether to write, but output still goes to Trace.TraceError;
		/// AssertAtLevel, WarningAtLevel and NoteAtLevel follow the same pattern with their own
		/// Trace methods.
		/// </summary>
		public void ErrorAtLevel(int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void ErrorAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		/// <summary>
		/// Records the message through Trace.TraceError at the fatal level; no condition is
		/// evaluated, so callers decide beforehand whether to call it.
		/// </summary>
		public void Assert(string format, params object[] data)
		{
			if (ShouldTrace(_FatalTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Assert(StackFrame callStack, string format, params object[] data)
		{
			if (ShouldTrace(_FatalTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void AssertAtLevel(int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void AssertAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.Format(format, data));
			}
		}

		/// <summary>
		/// Warnings go to Trace.TraceWarning; Status, Note and Verbose below all use
		/// Trace.TraceInformation and differ only in the level they test.
		/// </summary>
		public void Warning(string format, params object[] data)
		{
			if (ShouldTrace(_WarningTraceLevel))
			{
				Trace.TraceWarning(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Warning(StackFrame callStack, string format, params object[] data)
		{
			if (ShouldTrace(_WarningTraceLevel))
			{
				Trace.TraceWarning(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void WarningAtLevel(int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceWarning(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void WarningAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceWarning(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Status(string format, params object[] data)
		{
			if (ShouldTrace(_DebugTraceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Status(StackFrame callStack, string format, params object[] data)
		{
			if (ShouldTrace(_DebugTraceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Note(string format, params object[] data)
		{
			if (ShouldTrace(_InformationalTraceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Note(StackFrame callStack, string format, params object[] data)
		{
			if (ShouldTrace(_InformationalTraceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void NoteAtLevel(int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void NoteAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Verbose(string format, params object[] data)
		{
			if (ShouldTrace(_TalkativeTraceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}
		}

		public void Verbose(StackFrame callStack, string format, params object[] data)
		{
			if (ShouldTrace(_TalkativeTraceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}
		}

		/// <summary>
		/// FormatArgument turns the exception into its ToString text, giving "(null)" for a null
		/// exception and a fixed fallback text if ToString throws.
		/// </summary>
		public void Exception(Exception exception)
		{
			if (ShouldTrace(_FatalTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.FormatArgument(exception));
			}
		}

		public void Exception(StackFrame callStack, Exception exception)
		{
			if (ShouldTrace(_FatalTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.FormatArgument(exception));
			}
		}

		public void Exception(Exception exception, string format, params object[] data)
		{
			if (ShouldTrace(_FatalTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.FormatArgument(exception));
			}
		}

		public void Exception(StackFrame callStack, Exception exception, string format, params object[] data)
		{
			if (ShouldTrace(_FatalTraceLevel))
			{
				Trace.TraceError(IonTracingStringFormatter.FormatArgument(exception));
			}
		}

		/// <summary>
		/// Returned by every Scope overload; disposing it writes nothing, so a scope leaves no
		/// closing trace entry.
		/// </summary>
		private class ScopedTracer : IDisposable
		{
			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Writes nothing; only the overloads taking a format record an opening message.
		/// </summary>
		public IDisposable Scope()
		{
			return new ScopedTracer();
		}

		/// <summary>
		/// Logs the opening message at the verbose level and returns a handle whether or not
		/// anything was written, so using blocks work at any threshold.
		/// </summary>
		public IDisposable Scope(string format, params object[] data)
		{
			if (ShouldTrace(_TalkativeTraceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}

			return new ScopedTracer();
		}

		public IDisposable Scope(int traceLevel, string format, params object[] data)
		{
			if (ShouldTrace(traceLevel))
			{
				Trace.TraceInformation(IonTracingStringFormatter.Format(format, data));
			}

			return new ScopedTracer();
		}
	}
}
