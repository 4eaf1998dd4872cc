using System;
using System.Threading;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.Threading
{
    /// <summary>
    /// A single-threaded apartment thread that runs the work items of a queue, one at a time and in
    /// the order they were queued, until the queue's reader is released.
    /// </summary>
    internal class StaThread
    {
        private readonly IQueueReader<WorkCallbackItem> _reader;
        private readonly Thread _thread;

        internal StaThread(IQueueReader<WorkCallbackItem> reader)
        {
            Guard.ArgumentNotNull(reader, "reader");

            _reader = reader;
            _thread = new Thread(Run);
            _thread.IsBackground = true;
            _thread.SetApartmentState(ApartmentState.STA);
        }

        internal void Start()
        {
            _thread.Start();
        }

        /// <summary>
        /// Lets the items already queued run, then ends the thread and waits for it (unless called
        /// from the thread itself).
        /// </summary>
        internal void Stop()
        {
            _reader.ReleaseReader();

            if (Thread.CurrentThread != _thread && _thread.IsAlive)
                _thread.Join();
        }

        /// <summary>
        /// Aborts the thread, whatever item it is running.
        /// </summary>
        internal void Kill()
        {
            _reader.ReleaseReader();

            if (_thread.IsAlive)
                _thread.Abort();
        }

        private void Run()
        {
            WorkCallbackItem item;
            while ((item = _reader.Dequeue()) != null)
            {
                try
                {
                    item.Execute();
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // A posted callback has nobody waiting for it, so its failure is traced and the
                    // thread goes on with the next item.
                    CommonTraceTopics.Common.Exception(ex, "Exception in a posted callback.");
                }
            }

            _reader.Dispose();
        }
    }
}
