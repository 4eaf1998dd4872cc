using System;
using System.Threading;

namespace PELMEDEX.Threading
{
    /// <summary>
    /// Takes the monitor as soon as it is constructed, so it is meant to be used in a using block
    /// on the thread that created it. Because the factories return it as IDisposable, the struct is
    /// boxed.
    /// </summary>
    public struct DisposableLock : IDisposable
    {
        private readonly object _Target;
        private readonly Action<object> _LockExitingHandler;
        private readonly Action<object> _LockExitedHandler;

        public static IDisposable Lock(object target)
        {
            return new DisposableLock(target, null, null);
        }

        public static IDisposable Lock(object target, Action<object> lockExitingHandler)
        {
            return new DisposableLock(target, lockExitingHandler, null);
        }

        public static IDisposable Lock(object target, Action<object> lockExitingHandler, Action<object> lockExitedHandler)
        {
            return new DisposableLock(target, lockExitingHandler, lockExitedHandler);
        }

        /// <param name="target">The object to lock.</param>
        /// <param name="lockExitingHandler">The method to call when lock is exiting.</param>
        /// <param name="lockExitedHandler">The method to call after the lock has exited.</param>
        private DisposableLock(object target, Action<object> lockExitingHandler, Action<object> lockExitedHandler)
        {
            _Target = target;
            _LockExitingHandler = lockExitingHandler;
            _LockExitedHandler = lockExitedHandler;

            // Target must be non-null, because Monitor.Enter throws on null.
            Monitor.Enter(_Target);
        }

        public void Dispose()
        {
            // The exiting handler runs while the lock is still held. If it throws, the lock is
            // still released.
            try
            {
                if (_LockExitingHandler != null)
                    _LockExitingHandler(_Target);
            }
            finally
            {
                Monitor.Exit(_Target);
            }

            // The exited handler runs after release, so other threads may already hold the lock.
            if (_LockExitedHandler != null)
                _LockExitedHandler(_Target);

            GC.SuppressFinalize(this);
        }
    }
}
