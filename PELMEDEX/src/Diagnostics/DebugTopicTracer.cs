using System;
using System.Diagnostics;

namespace PELMEDEX.Diagnostics
{
   /// <summary>
   /// The debug topic tracer, which accepts diagnostic calls without emitting them anywhere.
   /// </summary>
   public class DebugTopicTracer : ITopicTracer
   {


      /// <summary>
      /// The default trace level used to exercise tracing of all things.
      /// </summary>
      private static readonly int _DefaultTraceLevel = 60;

      /// <summary>
      /// Class to handle expected IDisposable results from Scope().  Nothing is really done these days because
      /// scoping doesn't log the information out anymore (it's considered a VERBOSE level at this point).
      /// </summary>
      private class ScopedTracer : IDisposable
      {
         #region Methods

         /// <summary>
         /// Interface that the Scope feature uses.
         /// </summary>
         public void Dispose()
         {
            // Do nothing
         }
         #endregion
      }

      #region Fields

      /// <summary>
      /// The name of this topic.
      /// </summary>
      private readonly String _TopicName;

      #endregion

      #region ES

      /// <summary>
      /// Create a new Topic Tracer.
      /// </summary>
      /// <param name="topicName">The string representing the name of this topic.</param>
      public DebugTopicTracer(String topicName)
      {
         // Stored only; no member of this class reads it.
         _TopicName  =  topicName;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Queries wether or not a tracer should pass on specified information.
      /// </summary>
      /// <remarks>
      /// The ShouldTrace Method is only necessary in codepaths that are critical to performance.
      /// </remarks>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <returns>Yes or No regarding whether a tracer desires a trace.</returns>
      public bool ShouldTrace(int traceLevel)
      {
         // With a threshold of 60 the levels used here give ERROR 11, WARNING 21 and STATUS 41 as
         // true, and NOTE 61 and VERBOSE 81 as false.
         return traceLevel <= _DefaultTraceLevel;
      }


      /// <summary>
      /// Show a trace message with level ALWAYS. Used for "infinite" temporary debug output that will be communicated to all tracers.
      /// </summary>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Always(string format, params object[] data)
      {

      }


      /// <summary>
      /// Show a trace message with level ALWAYS.  Used for "infinite" temporary debug output that will be communicated to all tracers.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Always(StackFrame callStack, string format, params object[] data)
      {

      }

      /// <summary>
      /// Show a trace message with level CRITICAL_ERROR.  Used for traces that will result in program crash and should never happen based on the state of the program or the intended use of the app.
      /// </summary>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void CriticalError(string format, params object[] data)
      {
         // The result is discarded; nothing is written regardless of the level.
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level CRITICAL_ERROR.  Used for traces that will result in program crash and should never happen based on the state of the program or the intended use of the app.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void CriticalError(StackFrame callStack, string format, params object[] data)
      {
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level ERROR.  Used for traces that might not result in a crash but should still be prevented during testing.
      /// </summary>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Error(string format, params object[] data)
      {
         // Computes the level check with the result discarded; this method has no effect.
         ShouldTrace(11);
      }


      /// <summary>
      /// Show a trace message with level ERROR.  Used for traces that might not result in a crash but should still be prevented during testing.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Error(StackFrame callStack, string format, params object[] data)
      {
         ShouldTrace(11);
      }


      /// <summary>
      /// Show a trace message with level ERROR (level organic in the message itself).  Used for traces that might not result in a crash but should still be prevented during testing.
      /// </summary>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void ErrorAtLevel(int traceLevel, string format, params object[] data)
      {
         // The caller's level is checked, but the result is unused and no message is produced.
         ShouldTrace(traceLevel);
      }


      /// <summary>
      /// Show a trace message with level ERROR (level organic in the message itself).  Used for traces that might not result in a crash but should still be prevented during testing.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void ErrorAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data)
      {
         ShouldTrace(traceLevel);
      }


      /// <summary>
      /// Show a trace message with level ASSERTION.  Used for any condition that MUST be true.
      /// </summary>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Assert(string format, params object[] data)
      {
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level ASSERTION.  Used for any condition that MUST be true.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Assert(StackFrame callStack, string format, params object[] data)
      {
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level ASSERTION.  Used for any condition that MUST be true.
      /// </summary>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void AssertAtLevel(int traceLevel, string format, params object[] data)
      {
         // Checks level 1 whatever traceLevel is passed; the result is unused either way.
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level ASSERTION.  Used for any condition that MUST be true.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void AssertAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data)
      {
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level WARNING.  Used for conditions that cause some behavior that is tolerable but not desired, and which we want to later fix.
      /// </summary>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Warning(string format, params object[] data)
      {
         // The format and data are ignored, so a malformed format string never throws here.
         ShouldTrace(21);
      }


      /// <summary>
      /// Show a trace message with level WARNING.  Used for conditions that cause some behavior that is tolerable but not desired, and which we want to later fix.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Warning(StackFrame callStack, string format, params object[] data)
      {
         ShouldTrace(21);
      }


      /// <summary>
      /// Show a trace message with level WARNING.  Used for conditions that cause some behavior that is tolerable but not desired, and which we want to later fix.
      /// </summary>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void WarningAtLevel(int traceLevel, string format, params object[] data)
      {
         // Checks level 21 whatever traceLevel is passed.
         ShouldTrace(21);
      }


      /// <summary>
      /// Show a trace message with level WARNING.  Used for conditions that cause some behavior that is tolerable but not desired, and which we want to later fix.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void WarningAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data)
      {
         ShouldTrace(21);
      }


      /// <summary>
      /// Show a trace message with level STATUS.
      /// </summary>
      /// <remarks>
      /// May be necessary for processes that are lengthy in nature.
      /// </remarks>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Status(string format, params object[] data)
      {
         ShouldTrace(41);
      }


      /// <summary>
      /// Show a trace message with level STATUS.
      /// </summary>
      /// <remarks>
      /// May be necessary for processes that are lengthy in nature.
      /// </remarks>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Status(StackFrame callStack, string format, params object[] data)
      {
         ShouldTrace(41);
      }


      /// <summary>
      /// Show a trace message with level NOTE.
      /// </summary>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Note(string format, params object[] data)
      {
         // Level 61 is above the threshold of 60, so ShouldTrace(61) is false, although nothing
         // would be written either way.
         ShouldTrace(61);
      }


      /// <summary>
      /// Show a trace message with level NOTE.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Note(StackFrame callStack, string format, params object[] data)
      {
         ShouldTrace(61);
      }


      /// <summary>
      /// Show a trace message with level NOTE.
      /// </summary>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void NoteAtLevel(int traceLevel, string format, params object[] data)
      {
         // Checks level 61 whatever traceLevel is passed.
         ShouldTrace(61);
      }


      /// <summary>
      /// Show a trace message with level NOTE.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void NoteAtLevel(StackFrame callStack, int traceLevel, string format, params object[] data)
      {
         ShouldTrace(61);
      }


      /// <summary>
      /// Show a trace message with level VERBOSE.  Put messages here that should only show up at the maximum level of verbosity, such as method Entry/Exit messages.
      /// </summary>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Verbose(string format, params object[] data)
      {
         // Level 81 is above the threshold, so ShouldTrace(81) is false.
         ShouldTrace(81);
      }


      /// <summary>
      /// Show a trace message with level VERBOSE.  Put messages here that should only show up at the maximum level of verbosity, such as method Entry/Exit messages.
      /// </summary>
      /// <param name="callStack">The call stack to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Verbose(StackFrame callStack, string format, params object[] data)
      {
         ShouldTrace(81);
      }


      /// <summary>
      /// Show a trace message with level ERROR that includes the definition and stack trace of an exception.
      /// </summary>
      /// <param name="exception">The <paramref name="exception"/> in question that the topic tracer should pay attention to.</param>
      public void Exception(Exception exception)
      {
         // The exception is not inspected or recorded.
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level ERROR that includes the definition and stack trace of an exception.
      /// </summary>
      /// <param name="callStack">The stack trace to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="exception">The <paramref name="exception"/> in question that the topic tracer should pay attention to.</param>
      public void Exception(StackFrame callStack, Exception exception)
      {
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level ERROR that includes the definition and stack trace of an exception along with descriptive text.
      /// </summary>
      /// <param name="exception">The <paramref name="exception"/> in question that the topic tracer should pay attention to.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Exception(Exception exception, string format, params object[] data)
      {
         ShouldTrace(1);
      }


      /// <summary>
      /// Show a trace message with level ERROR that includes the definition and stack trace of an exception along with descriptive text.
      /// </summary>
      /// <param name="callStack">The stack trace to use when constructing the message rather than reflecting the current call stack.</param>
      /// <param name="exception">The <paramref name="exception"/> in question that the topic tracer should pay attention to.</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      public void Exception(StackFrame callStack, Exception exception, string format, params object[] data)
      {
         ShouldTrace(1);
      }


      /// <summary>
      /// Enters a scope.
      /// </summary>
      /// <returns>The IDisposable to dispose when the scope is exited.</returns>
      public IDisposable Scope()
      {
         // Returns a new object every call; disposing it does nothing, so it is harmless to use in
         // a using block.
         return new ScopedTracer();
      }


      /// <summary>
      /// Show a trace message with level Verbose in order to see when the program enters a scope.
      /// </summary>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      /// <returns>The IDisposable to dispose when the scope is exited.</returns>
      public IDisposable Scope(string format, params object[] data)
      {
         // The result is discarded, and the scope object is returned regardless of the level.
         ShouldTrace(81);
         return new ScopedTracer();
      }


      /// <summary>
      /// Show a trace message with some level in order to see when the program enters a scope.
      /// </summary>
      /// <param name="traceLevel">The level the calling tracer will trace at (for example, an Error Tracer may be traceLevel ERROR=11, and a Verbose trace would be traceLevel VERBOSE=81).</param>
      /// <param name="format">The formatted string, where the <paramref name="data"/> parameter is controlling sections of this string.</param>
      /// <param name="data">The objects associated with the <paramref name="format"/> string.</param>
      /// <returns>The IDisposable to dispose when the scope is exited.</returns>
      public IDisposable Scope(int traceLevel, string format, params object[] data)
      {
         // The caller's level is checked and ignored; the returned object is the same kind as for
         // the other overloads.
         ShouldTrace(traceLevel);
         return new ScopedTracer();
      }

      #endregion
   }
}
