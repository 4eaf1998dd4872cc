using System;
using System.Diagnostics;
using PELMEDEX.Diagnostics;
using PELMEDEX.Properties;

namespace PELMEDEX
{
    /// <summary>
    /// ADF Class: A library for implementing "Design By Contract" assertions.
    /// Methods in this class ensure the correctness of logic implemented within code.
    /// The assumptions are meant to be validation for code logic and not for input.
    /// Asserting code correctness is effectively a less flexible approach then
    /// extensive testing, so don't abuse this capability.
    /// <note>
    /// For more information on Design-by-Contract, visit Wikipedia article 
    /// at http://en.wikipedia.org/wiki/Design_by_contract.
    /// </note>
    /// </summary>
    public static class Assumes
    {
        /// <summary>
        /// Asserts that a given <paramref name="value"/> is not null.
        /// </summary>
        /// <param name="value">The value to test for null.</param>
        [DebuggerStepThrough]
        public static void NotNull(object value)
        {
            // Failures are only traced, never thrown, so the caller keeps running after a failed
            // assumption.
            if (value == null)
                Fail("NotNull");
        }

        /// <summary>
        /// Asserts that a given <paramref name="value"/> is not null.
        /// If the assertion fails, traces an error using the passed message.
        /// </summary>
        /// <param name="value">The value to test for null.</param>
        /// <param name="message">The message to add to the traced error.</param>
        [DebuggerStepThrough]
        public static void NotNull(object value, string message)
        {
            if (value == null)
                Fail(message);
        }

        /// <summary>
        /// Asserts that a given <paramref name="value"/> is not null or empty.
        /// </summary>
        /// <param name="value">The string to test for emptiness.</param>
        [DebuggerStepThrough]
        public static void NotNullOrEmpty(string value)
        {
            // An empty string fails just like null.
            if (string.IsNullOrEmpty(value))
                Fail("NotNullOrEmpty");
        }

        /// <summary>
        /// Asserts that a given <paramref name="value"/> is null.
        /// </summary>
        /// <param name="value">The object to test for null.</param>
        [DebuggerStepThrough]
        public static void IsNull(object value)
        {
            // Fails for any non-null value.
            if (value != null)
                Fail("IsNull");
        }

        #region IsTrue

        /// <summary>
        /// Asserts than a given <paramref name="condition"/> predicate is true.
        /// If the assertion fails, traces an error.
        /// </summary>
        /// <param name="condition">The condition to test.</param>
        [DebuggerStepThrough]
        public static void IsTrue(bool condition)
        {
            // The predicate name "IsTrue" becomes the traced message when no message is given.
            if (!condition)
                Fail("IsTrue");
        }

        /// <summary>
        /// Asserts than a given <paramref name="condition"/> predicate is true.
        /// If the assertion fails, traces an error 
        /// using the given <paramref name="message"/>.
        /// </summary>
        /// <param name="condition">The condition to test.</param>
        /// <param name="message">The message to trace.</param>
        [DebuggerStepThrough]
        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
                Fail(message);
        }

        /// <summary>
        /// Asserts than a given <paramref name="condition"/> predicate is false.
        /// If the assertion fails, traces an error.
        /// </summary>
        /// <param name="condition">The condition to test.</param>
        [DebuggerStepThrough]
        public static void IsFalse(bool condition)
        {
            if (condition)
                Fail("IsFalse");
        }

        /// <summary>
        /// Asserts than a given <paramref name="condition"/> predicate is false.
        /// If the assertion fails, traces an error 
        /// using the given <paramref name="message"/>.
        /// </summary>
        /// <param name="condition">The condition to test.</param>
        /// <param name="message">The message to trace.</param>
        [DebuggerStepThrough]
        public static void IsFalse(bool condition, string message)
        {
            if (condition)
                Fail(message);
        }

        #endregion

        #region Equals

        /// <summary>
        /// Asserts than a given turn <paramref name="expected"/> is equal 
        /// to a given turn <paramref name="actual"/>.
        /// </summary>
        /// <typeparam name="T">The value type.</typeparam>
        /// <param name="expected">The expected value.</param>
        /// <param name="actual">The actual evaluated value.</param>
        [DebuggerStepThrough]
        public static void AreEqual<T>(T expected, T actual)
            where T : struct
        {
            // The struct constraint rules out null, and T's own Equals decides equality.
            if (!expected.Equals(actual))
                Fail("AreEqual");
        }

        /// <summary>
        /// Asserts than a given reference <paramref name="expected"/> is equal 
        /// to a given reference <paramref name="actual"/>.
        /// </summary>
        /// <param name="expected">The expected object.</param>
        /// <param name="actual">The actual evaluated object.</param>
        [DebuggerStepThrough]
        public static void AreEqual(object expected, object actual)
        {
            // object.Equals treats two nulls as equal and one null as unequal. Otherwise it calls
            // expected.Equals(actual).
            if (!object.Equals(expected, actual))
                Fail("AreEqual");
        }

        #endregion

        #region Unreachable

        /// <summary>
        /// Asserts that the caller is unreachable.
        /// </summary>
        [DebuggerStepThrough]
        public static void Unreachable()
        {
            // Always fails. Place it on paths that must never execute.
            Fail("Unreachable");
        }

        /// <summary>
        /// Asserts that the caller is unreachable.
        /// If the assertion fails, traces an error
        /// using the given <paramref name="message"/>.
        /// </summary>
        /// <param name="message">The message to trace.</param>
        [DebuggerStepThrough]
        public static void Unreachable(string message)
        {
            Fail(message);
        }

        #endregion

        /// <summary>
        /// Traces the assertion failure as an error.
        /// </summary>
        /// <param name="predicateName">The informational predicate name.</param>
        /// <param name="traceArgs">The trace message arguments.</param>
        [DebuggerStepThrough]
        private static void Fail(string predicateName, params object[] traceArgs)
        {
            // Frame 0 is Fail and frame 1 is the public assertion method, so frame 2 is the code
            // that made the assumption. Passing true includes file and line details when symbols
            // exist.
            var stackFrame = new StackFrame(2, true);
            // A null traceArgs is treated as no arguments.
            int length = (traceArgs != null) ? traceArgs.Length : 0;
            // The predicate name goes first and the extra arguments shift right by one: {a, b}
            // becomes {predicateName, a, b}.
            var argsArray = new object[length + 1];
            if (length > 0)
                Array.Copy(traceArgs, 0, argsArray, 1, length);

            argsArray[0] = predicateName;

            CommonTraceTopics.Common.Error(stackFrame, "public code assumption not met! Predicate '{}'", argsArray); 
        }
    }
}
