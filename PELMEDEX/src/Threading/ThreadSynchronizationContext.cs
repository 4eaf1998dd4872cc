/*
 * Runs callbacks on one dedicated thread. Send and Post wrap each callback in a WorkCallbackItem
 * and enqueue it on a blocking queue, which is handed to the StaThread started in the constructor.
 * Send blocks until the item signals completion and then rethrows a captured exception. Post
 * returns at once and keeps no result.
 */
using System;
using System.Threading;
using PELMEDEX.Collections;
using PELMEDEX.Properties;

namespace PELMEDEX.Threading
{
    public class ThreadSynchronizationContext : SynchronizationContext, IDisposable
    {
        private readonly BlockingQueue<WorkCallbackItem> _queue;
        private readonly StaThread _staThread;

        public ThreadSynchronizationContext()
        {
            _queue = new BlockingQueue<WorkCallbackItem>();

            _staThread = new StaThread(_queue);
            _staThread.Start();
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            var item = new WorkCallbackItem(d, state, ExecutionType.Send);

            // The using closes the item's event only after the wait has ended and any exception
            // has been thrown.
            using (item)
            {
                _queue.Enqueue(item);

                // Send on the item sets this event in a finally block, so the wait also ends when
                // the callback throws.
                item.ExecutionCompleteWaitHandle.WaitOne();

                // A ThreadAbortException is dropped; any other captured exception becomes the
                // inner exception of the one thrown here.
                if (item.ExecutedWithException && !(item.Exception is ThreadAbortException))
                {
                    throw new Exception(Resources.ExceptionExecutingWorkItem, item.Exception);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            var item = new WorkCallbackItem(d, state, ExecutionType.Post);

            _queue.Enqueue(item);
        }

        public override SynchronizationContext CreateCopy()
        {
            // Returns this instance itself, so every copy shares the same queue and thread.
            return this;
        }

        public void Dispose()
        {
            // Disposing without an argument stops the thread through Stop rather than Kill.
            Dispose(false);
        }

        public void Dispose(bool kill)
        {
            if (kill)
                _staThread.Kill();
            else
                _staThread.Stop();
        }
    }

    /// <summary>
    /// Holds one callback and its state. Only Send items create a ManualResetEvent, so the wait
    /// handle stays null for Post items.
    /// </summary>
    internal class WorkCallbackItem : IDisposable
    {
        private readonly object _state;
        private readonly ExecutionType _executionType;
        private ManualResetEvent _asyncWaitHandle;
        private Exception _exception;
        private readonly SendOrPostCallback _callbackDelegate;

        internal Exception Exception
        {
            get { return _exception; }
        }

        internal bool ExecutedWithException
        {
            get { return (_exception != null); }
        }

        internal WaitHandle ExecutionCompleteWaitHandle
        {
            get { return _asyncWaitHandle; }
        }

        internal WorkCallbackItem(SendOrPostCallback callback, object state, ExecutionType type)
        {
            Guard.ArgumentNotNull(callback, "callback");

            _callbackDelegate = callback;
            _state = state;

            _executionType = type;
            if (_executionType == ExecutionType.Send)
            {
                _asyncWaitHandle = new ManualResetEvent(false);
            }
        }

        internal void Execute()
        {
            if (_executionType == ExecutionType.Send)
                Send();
            else
                Post();
        }

        public void Dispose()
        {
            if (_asyncWaitHandle != null)
            {
                _asyncWaitHandle.Close();
            }
        }

        private void Send()
        {
            try
            {
                _callbackDelegate(_state);
            }
            catch (Exception ex)
            {
                // The exception is stored rather than thrown, so the waiting Send caller can
                // rethrow it.
                _exception = ex;
            }
            finally
            {
                try
                {
                    _asyncWaitHandle.Set();
                }
                catch
                {
                }
            }
        }

        private void Post()
        {
            // Nothing is caught here, so an exception from a posted callback leaves Execute.
            _callbackDelegate(_state);
        }
    }
}
