/*
 * Writes trace output for one topic at graded levels. Messages are a format string plus params
 * data, and each message method has a twin that first takes a StackFrame. The named methods run
 * from CriticalError down to Verbose, while the AtLevel variants and ShouldTrace take an int level
 * instead. Exception overloads log an exception alone or with a formatted message. Scope returns
 * an IDisposable, so a traced region can be closed with a using block.
 */
using System;
using System.Diagnostics;

namespace PELMEDEX.Diagnostics
{
    public interface ITopicTracer
    {
        /// <summary>
        /// Tests a numeric level, so a caller can check before building costly message arguments.
        /// </summary>
        bool ShouldTrace(int traceLevel);

        void Always(string format, params object[] data);

        void Always(StackFrame callStack, string format, params object[] data);

        void CriticalError(string format, params object[] data);

        void CriticalError(StackFrame callStack, string format, params object[] data);

        void Error(string format, params object[] data);

        void Error(StackFrame callStack, string format, params object[] data);

        void ErrorAtLevel(int traceLevel, string format, params object[] data);

        void ErrorAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data);

        void Assert(string format, params object[] data);

        void Assert(StackFrame callStack, string format, params object[] data);

        void AssertAtLevel(int traceLevel, string format, params object[] data);

        void AssertAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data);

        void Warning(string format, params object[] data);

        void Warning(StackFrame callStack, string format, params object[] data);

        void WarningAtLevel(int traceLevel, string format, params object[] data);

        void WarningAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data);

        void Status(string format, params object[] data);

        void Status(StackFrame callStack, string format, params object[] data);

        void Note(string format, params object[] data);

        void Note(StackFrame callStack, string format, params object[] data);

        void NoteAtLevel(int traceLevel, string format, params object[] data);

        void NoteAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data);

        void Verbose(string format, params object[] data);

        void Verbose(StackFrame callStack, string format, params object[] data);

        /// <summary>
        /// Logs the exception by itself; the overloads below add a StackFrame, a formatted message,
        /// or both.
        /// </summary>
        void Exception(System.Exception exception);

        void Exception(StackFrame callStack, System.Exception exception);

        void Exception(System.Exception exception, string format, params object[] data);

        void Exception(StackFrame callStack, System.Exception exception, string format, params object[] data);

        IDisposable Scope();

        IDisposable Scope(string format, params object[] data);

        /// <summary>
        /// Scope variant that takes an explicit level along with a message naming the region.
        /// </summary>
        IDisposable Scope(int traceLevel, string format, params object[] data);
    }
}
