using System;
using System.Collections.Generic;
using System.Threading;
using PELMEDEX.Threading;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// A first-in first-out queue whose reader waits while it is empty. Once the reader is
    /// released it still gets the items left in the queue, then the default value.
    /// </summary>
    internal class BlockingQueue<T> : IQueueReader<T>, IQueueWriter<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private bool _readerReleased;
        private bool _disposed;

        public void Enqueue(T workItem)
        {
            lock (_queue)
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);

                _queue.Enqueue(workItem);
                Monitor.Pulse(_queue);
            }
        }

        public T Dequeue()
        {
            lock (_queue)
            {
                while (_queue.Count == 0)
                {
                    if (_readerReleased)
                        return default(T);

                    Monitor.Wait(_queue);
                }

                return _queue.Dequeue();
            }
        }

        public void ReleaseReader()
        {
            lock (_queue)
            {
                _readerReleased = true;
                Monitor.PulseAll(_queue);
            }
        }

        public void Dispose()
        {
            lock (_queue)
            {
                _disposed = true;
                _readerReleased = true;
                _queue.Clear();
                Monitor.PulseAll(_queue);
            }
        }
    }
}
