/*
 * Consumer side of a work queue: Dequeue takes an item, and the reader is disposable.
 */
using System;

namespace PELMEDEX.Threading
{
    internal interface IQueueReader<TWorkItem> : IDisposable
    {
        TWorkItem Dequeue();

        void ReleaseReader();
    }
}
