/*
 * Wraps a Func<T> so that it runs on a thread-pool thread behind IAsyncResult. The constructor
 * queues the work at once. RunOperation stores the result or the caught exception, marks the
 * operation complete, signals the event and then calls the callback.
 * FetchResultsFromAsyncOperation blocks on that event and rethrows a failure as an IOException,
 * with the original exception as its inner exception.
 */
using System;
using System.Threading;

namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// Runs one stream operation on the thread pool for the Begin/End pattern of
    /// WebSocketTunnelNetworkStream. The callback, if any, runs once the operation has finished;
    /// FetchResultsFromAsyncOperation waits for it and returns its result or throws its exception.
    /// </summary>
    internal class WebSocketTunnelAsyncResult<T> : IAsyncResult
    {
        private readonly Func<T> _Operation;
        private readonly AsyncCallback _Callback;
        private readonly object _AsyncState;
        private readonly ManualResetEvent _CompletedEvent = new ManualResetEvent(false);
        private volatile bool _IsCompleted;
        private T _Result;
        private Exception _Exception;

        public WebSocketTunnelAsyncResult(Func<T> operation, AsyncCallback callback, object state)
        {
            _Operation = operation;
            _Callback = callback;
            _AsyncState = state;
            // Queued last, after the fields are assigned, because RunOperation reads them on
            // another thread.
            ThreadPool.QueueUserWorkItem(RunOperation);
        }

        private void RunOperation(object unused)
        {
            try
            {
                _Result = _Operation();
            }
            catch (Exception e)
            {
                _Exception = e;
            }

            _IsCompleted = true;
            // The flag and event are set before the callback runs, so a callback that calls
            // FetchResultsFromAsyncOperation returns at once instead of waiting.
            _CompletedEvent.Set();

            if (_Callback != null)
            {
                _Callback(this);
            }
        }

        public T FetchResultsFromAsyncOperation()
        {
            _CompletedEvent.WaitOne();
            if (_Exception != null)
            {
                throw new System.IO.IOException(_Exception.Message, _Exception);
            }
            return _Result;
        }

        public object AsyncState
        {
            get { return _AsyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return _CompletedEvent; }
        }

        public bool CompletedSynchronously
        {
            // The work is always queued and never run by the constructor itself.
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return _IsCompleted; }
        }
    }
}
