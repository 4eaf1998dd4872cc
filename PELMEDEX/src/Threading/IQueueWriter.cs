/*
 * Producer side of a work queue: Enqueue adds one item, and the writer is disposable.
 */
using System;

namespace PELMEDEX.Threading
{
    internal interface IQueueWriter<TWorkItem> : IDisposable
    {
        void Enqueue(TWorkItem workItem);
    }
}
