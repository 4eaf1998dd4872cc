/*
 * Unit tests for the threading and tracing helpers. Each test builds its own object, drives it
 * from the test thread and sometimes from Task.Run workers, and asserts on what it can observe.
 * Waits use events capped at 5 seconds instead of sleeps. The tracer test adds a listener to the
 * process-wide Trace.Listeners collection and removes it in a finally block, so later tests never
 * receive its lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using PELMEDEX.Diagnostics;
using PELMEDEX.Threading;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class ThreadingTests
    {
        /// <summary>
        /// Records only WriteLine text and drops Write. TraceEvent is turned into a "Type:message"
        /// line, so the tracer test can tell event output from plain lines by the prefix. Lines is
        /// locked because listeners may be called from any thread.
        /// </summary>
        private class Collector : System.Diagnostics.TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
            public override void TraceEvent(TraceEventCache cache, string source, TraceEventType type, int id, string message) { WriteLine(type + ":" + message); }
        }

        [Fact]
        public void TopicTracerWritesThroughTraceListenersAtItsLevel()
        {
            var collector = new Collector();
            Trace.Listeners.Add(collector);
            try
            {
                ITopicTracer tracer = TopicTracerFactory.CreateTopicTracer("CommonTopic");
                tracer.Status("status {} of {}", 1, "x7q");
                tracer.Verbose("verbose x7q");
                tracer.Always("always x7q");
                tracer.NoteAtLevel(TopicTraceLevel.Error, "note at error x7q");
                tracer.NoteAtLevel(TopicTraceLevel.VerboseNote, "note at verbose x7q");
                tracer.WarningAtLevel(TopicTraceLevel.VerboseNote, "warning at verbose x7q");
                tracer.AssertAtLevel(TopicTraceLevel.VerboseNote, "assert at verbose x7q");

                // Trace.Listeners is global and other output can reach the collector, so the test
                // keeps only lines carrying the marker x7q.
                var lines = collector.Lines.FindAll(l => l.Contains("x7q"));
                // Status and NoteAtLevel(Error) arrive as Information events, and Always arrives
                // as a plain line prefixed with the topic name. The Verbose and VerboseNote-level
                // calls add no marked line at this tracer's level. The "{}" placeholders are
                // filled in argument order, giving "status 1 of x7q".
                Assert.Equal(new[] { "Information:status 1 of x7q", "CommonTopic: always x7q", "Information:note at error x7q" }, lines);
            }
            finally
            {
                Trace.Listeners.Remove(collector);
            }
        }

        [Fact]
        public void CountdownStopwatchExpiresAndCallsBack()
        {
            var fired = new ManualResetEventSlim();
            CountdownStopwatch watch = null;
            bool expiredInCallback = false;
            // The lambda captures the watch variable, which is declared as null first so the
            // callback can refer to the object it is passed to. Inside the callback IsExpired is
            // expected to be true already.
            watch = new CountdownStopwatch(s => { expiredInCallback = watch.IsExpired; fired.Set(); }, null, 50);

            Assert.False(watch.IsExpired);
            Assert.True(fired.Wait(5000));
            Assert.True(expiredInCallback);
            Assert.True(watch.IsExpired);
            Assert.True(watch.Remaining <= TimeSpan.Zero);
            // A restart counts down again; the callback runs once the new countdown has expired.
            fired.Reset();
            watch.Restart();
            Assert.True(fired.Wait(5000));
            Assert.True(expiredInCallback);
            // With true as the second argument, a countdown of one hour is expected to report
            // expired at once.
            Assert.True(new CountdownStopwatch(TimeSpan.FromHours(1), true).IsExpired);
        }

        [Fact]
        public void AsyncExecutorReportsResultsAndFailures()
        {
            var executor = new AsyncExecutor();
            // Starts at 2, and each Execute signals once from its completion callback, so Wait
            // returns only after both calls have finished.
            var done = new CountdownEvent(2);
            int result = 0;
            Exception failure = null;

            // Of the two callbacks that take the result, the first signals the countdown and the
            // second stores the value 42.
            executor.Execute(() => 6 * 7, r => done.Signal(), r => result = r, null, null);
            // When the action throws, the completion callback still signals and the exception is
            // handed to the error callback.
            executor.Execute(() => { throw new InvalidOperationException("no"); }, () => done.Signal(), e => failure = e, null);

            Assert.True(done.Wait(5000));
            Assert.Equal(42, result);
            Assert.IsType<InvalidOperationException>(failure);
        }

        [Fact]
        public void SpinLockSharesReadsAndExcludesWrites()
        {
            var rwLock = new ReaderWriterSpinLock();
            rwLock.EnterReadLock();
            // Read locks are shared: another thread gets a read lock while this thread holds one,
            // and releases it again.
            Assert.True(Task.Run(() => { bool ok = rwLock.TryEnterReadLock(100); rwLock.ExitReadLock(); return ok; }).Result);
            // Any held read lock makes a writer on another thread fail within 50 ms.
            Assert.False(Task.Run(() => rwLock.TryEnterWriteLock(50)).Result);

            bool otherWrites;
            // The upgrade is taken while this thread still holds its read lock. During the scope
            // even a reader on another thread is refused. After the scope the read lock is still
            // held, so one ExitReadLock succeeds and a second throws.
            using (rwLock.CreateUpgradedWriteScope(out otherWrites))
            {
                Assert.False(otherWrites);
                Assert.False(Task.Run(() => rwLock.TryEnterReadLock(50)).Result);
            }
            rwLock.ExitReadLock();
            Assert.Throws<InvalidOperationException>(() => rwLock.ExitReadLock());
            rwLock.Dispose();
        }

        [Fact]
        public void LatchSkipsOperationsWhileHeldAndBooleanReportsChanges()
        {
            var latch = new Latch();
            int runs = 0;
            // RunInsideLatch holds the latch, so the nested RunLatchedOperation is skipped. The
            // later call outside the latch runs, and runs ends at 1.
            latch.RunInsideLatch(() => latch.RunLatchedOperation(() => runs++));
            latch.RunLatchedOperation(() => runs++);
            Assert.Equal(1, runs);

            var flag = new ThreadSafeBoolean(false);
            // SetTrue and Set report whether the value changed: false to true returns true, true
            // to true returns false. The implicit bool conversion reads the current value.
            Assert.True(flag.SetTrue());
            Assert.False(flag.Set(true));
            Assert.True(flag);
            Assert.True(flag.SetFalse());
        }

        [Fact]
        public void SynchronizationContextRunsSendOnItsOwnThreadAndWrapsFailures()
        {
            using (var context = new ThreadSynchronizationContext())
            {
                int callbackThread = 0;
                // Post queues a 20 ms job, and Send waits behind it on the context's own thread.
                // Send returns only after its callback has run, which is why callbackThread is set
                // when the assert reads it.
                context.Post(_ => Thread.Sleep(20), null);
                context.Send(_ => callbackThread = Thread.CurrentThread.ManagedThreadId, null);
                Assert.NotEqual(0, callbackThread);
                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, callbackThread);

                // A failure inside Send reaches the caller as a plain Exception, with the original
                // exception as its InnerException.
                var ex = Assert.Throws<Exception>(() => context.Send(_ => { throw new InvalidOperationException("boom"); }, null));
                Assert.IsType<InvalidOperationException>(ex.InnerException);
            }
        }
    }
}
