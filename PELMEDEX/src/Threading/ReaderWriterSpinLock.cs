using System;
using System.Threading;

namespace PELMEDEX.Threading
{
    /// <summary>
    /// Provides a special ReaderWriterLock that uses no win32 resources.
    /// </summary>
    public partial class ReaderWriterSpinLock : IDisposable
    {
        /// <summary>
        /// Gets a scoped object for using with the 'using' keyword for reading.
        /// </summary>
        /// <returns></returns>
        /// <example>
        /// This method allows for a clean syntax to get a scoped object for a read lock.
        /// <code>
        /// using(var lockScope = sharedBuddyList.CreateReadScope())
        /// {
        ///     return sharedBuddyList.Count;
        /// }
        /// </code></example>
        /// <example>
        /// This is a longer version of the above. It is preferred to use the one above.
        /// <code>
        /// try
        /// {
        ///  sharedBuddyList.EnterReadLock();
        ///  return sharedBuddyList.Count;
        /// }
        /// finally
        /// {
        ///  sharedBuddyList.ExitReadLock(); //Ensure that this statements executes
        /// }
        /// </code></example>
        public ReadLockScope CreateReadScope()
        {
            this.EnterReadLock();
            return new ReadLockScope(this);
        }

        /// <summary>
        /// Gets a scoped object for using with the 'using' keyword for writing.
        /// </summary>
        /// <example>
        /// This method allows for a clean syntax to get a scoped object for a write lock.
        /// <code>
        /// using(var lockScope = sharedBuddyList.CreateWriteScope())
        /// {
        ///     results = new List&lt;string&gt;(cleanData);
        /// }
        /// </code></example>
        /// <example>
        /// This is a longer version of the above. It is preferred to use the one above.
        /// <code>
        /// try
        /// {
        ///     sharedBuddyList.EnterWriteLock();
        ///     results = new List&lt;string&gt;(cleanData);
        /// }
        /// finally
        /// {
        ///     sharedBuddyList.ExitWriteLock(); //Ensure that this statements executes
        /// }
        /// </code></example>
        public WriteLockScope CreateWriteScope()
        {
            this.EnterWriteLock();
            return new WriteLockScope(this);
        }

        /// <summary>
        /// Gets a scoped object for using with the 'using' keyword for upgraded writing.
        /// </summary>
        /// <example>
        /// This method allows for a clean syntax to get a scoped object for an upgraded write lock.
        /// <code>
        /// using(sharedBuddyList.CreateUpgradedWriteScope(out bool nothing))
        /// {
        ///     results = new List&lt;string&gt;(cleanData);
        /// }
        /// </code></example>
        /// <example>
        /// This is a longer version of the above. It is preferred to use the one above.
        /// <code>
        /// sharedBuddyList.UpgradeToWriterLock(out bool nothing);
        /// try
        /// {
        ///     results = new List&lt;string&gt;(cleanData);
        /// }
        /// finally
        /// {
        ///     sharedBuddyList.DowngradeToReaderLock(); //Ensure that this statements executes
        /// }
        /// </code></example>
        public UpgradedWriteLockScope CreateUpgradedWriteScope(out bool otherWritesOccurredBeforeUpgradeCompleted)
        {
            UpgradeToWriterLock(out otherWritesOccurredBeforeUpgradeCompleted);
            return new UpgradedWriteLockScope(this);
        }

        /// <summary>
        /// Waits on a given event.
        /// </summary>
        /// <param name="waitEvent">The event to wait on.</param>
        /// <param name="numWaiters">The number of waiters waiting for the event.</param>
        /// <param name="millisecondsTimeout">The timeout in milliseconds to wait.</param>
        /// <returns>True if the event was signaled, otherwise false.</returns>
        private bool WaitOnEvent(EventWaitHandle waitEvent, ref uint numWaiters, int millisecondsTimeout)
        {
            waitEvent.Reset();
            numWaiters = numWaiters + 1;
            var waitSatisfied = false;

            ExitMyLock();
            try
            {
                waitSatisfied = waitEvent.WaitOne(millisecondsTimeout, false);
            }
            finally
            {
                EnterMyLock();
                numWaiters = numWaiters - 1;
                if (!waitSatisfied) ExitMyLock();
            }
            return waitSatisfied;
        }

        /// <summary>
        /// Exits the internal lock and wakes a waiting writer or the waiting readers.
        /// </summary>
        private void ExitAndWakeUpAppropriateWaiters()
        {
            if (_owners == 0 && _numWriteWaiters > 0)
            {
                ExitMyLock();
                _writeEvent.Set();
            }
            else if (_owners >= 0 && _numReadWaiters != 0)
            {
                ExitMyLock();
                _readEvent.Set();
            }
            else
            {
                ExitMyLock();
            }
        }

        /// <summary>
        /// Enters the internal spin lock.
        /// </summary>
        private void EnterMyLock()
        {
            if (Interlocked.CompareExchange(ref _myLock, 1, 0) != 0)
            {
                EnterMyLockSpin();
            }
        }

        /// <summary>
        /// Spin for the entry into the specialized lock.
        /// </summary>
        private void EnterMyLockSpin()
        {
            var pauses = 0;
            while (true)
            {
                if (pauses < 3 && Environment.ProcessorCount > 1)
                {
                    // Give up the thread wait, but be a good thread citizen
                    Thread.SpinWait(20);
                }
                else
                {
                    // Yield the rest of the time slice to other threads.
                    Thread.Sleep(0);
                }

                if (Interlocked.CompareExchange(ref _myLock, 1, 0) == 0)
                {
                    // The lock has been acquired
                    return;
                }

                pauses++;
            }
        }

        /// <summary>
        /// Leave the specialized lock, allow others to use the code block.
        /// </summary>
        private void ExitMyLock()
        {
            _myLock = 0;
        }

        /// <summary>
        /// Allow the user to see what do with the lock in case it's hung.
        /// </summary>
        private bool MyLockHeld
        {
            get { return _myLock != 0; }
        }

        /// <summary>
        /// Contains extended functionality for a ReaderWriterLock that implements a spin lock.
        /// </summary>
        public struct ReadLockScope : IDisposable
        {
            private readonly ReaderWriterSpinLock _lock;

            /// <summary>
            /// Initializes a new instance of <see cref="ReadLockScope"/>.
            /// </summary>
            /// <param name="parentLock">The readerwriterlock to work with.</param>
            public ReadLockScope(ReaderWriterSpinLock parentLock)
            {
                _lock = parentLock;
            }

            /// <summary>
            /// Disposes of the underlying lock.
            /// </summary>
            public void Dispose()
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Contains extended functionality for a ReaderWriterLock that implements a spin lock.
        /// </summary>
        public struct WriteLockScope : IDisposable
        {
            private readonly ReaderWriterSpinLock _lock;

            /// <summary>
            /// Initializes a new instance of <see cref="WriteLockScope"/>.
            /// </summary>
            /// <param name="parentLock">The readerwriterlock to work with.</param>
            public WriteLockScope(ReaderWriterSpinLock parentLock)
            {
                _lock = parentLock;
            }

            /// <summary>
            /// Disposes of the underlying lock.
            /// </summary>
            public void Dispose()
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Contains extended functionality for a ReaderWriterLock that implements a spin lock.
        /// </summary>
        public struct UpgradedWriteLockScope : IDisposable
        {
            private readonly ReaderWriterSpinLock _lock;

            /// <summary>
            /// Initializes a new instance of <see cref="UpgradedWriteLockScope"/>.
            /// </summary>
            /// <param name="parentLock">The readerwriterlock to work with.</param>
            public UpgradedWriteLockScope(ReaderWriterSpinLock parentLock)
            {
                _lock = parentLock;
            }

            /// <summary>
            /// Disposes of the underlying lock.
            /// </summary>
            public void Dispose()
            {
                _lock.DowngradeToReaderLock();
            }
        }

    }
}

namespace PELMEDEX.Threading
{
    /// <summary>
    /// Provides a special ReaderWriterLock that uses no win32 resources.
    /// </summary>
    public partial class ReaderWriterSpinLock
    {

        /// <summary>
        /// Flag of the internal spin lock guarding the state below.
        /// </summary>
        private int _myLock;

        /// <summary>
        /// owners &lt; 0 => 1 owner who wants to write;
        /// owners == 0 => unowned;
        /// owners &gt; 0 => n readers own the lock
        /// </summary>
        private int _owners;

        /// <summary>
        /// Count of the number of writers who are waiting on the event.
        /// </summary>
        private uint _numWriteWaiters;

        /// <summary>
        /// Count of the number of readers who are waiting on the event
        /// </summary>
        private uint _numReadWaiters;

        /// <summary>
        /// How many writers have already attempted to take the lock
        /// </summary>
        private uint _writerSeqNum;

        /// <summary>
        /// How a write can wait
        /// </summary>
        private EventWaitHandle _writeEvent;

        /// <summary>
        /// How a read can wait
        /// </summary>
        private EventWaitHandle _readEvent;

        /// <summary>
        /// Whether this object has been disposed or not
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Enter read lock.
        /// </summary>
        public void EnterReadLock()
        {
            if (!TryEnterReadLock(-1))
            {
                throw new TimeoutException(Properties.Resources.ReaderWriterSpinLockEnterReadFailed);
            }
        }

        /// <summary>
        /// Try to enter the read lock.
        /// </summary>
        /// <param name="timeout">Amount of time to wait to get the lock.</param>
        /// <returns></returns>
        public bool TryEnterReadLock(TimeSpan timeout)
        {
            var timeoutMilliseconds = (long)timeout.TotalMilliseconds;
            if (timeoutMilliseconds < -1 || timeoutMilliseconds > int.MaxValue) throw new ArgumentOutOfRangeException("timeout");
            var milliseconds = (int)timeout.TotalMilliseconds;
            return TryEnterReadLock(milliseconds);
        }

        /// <summary>
        /// Try to enter the read lock.
        /// </summary>
        /// <param name="millisecondsTimeout">Amount of time to wait to get the lock.</param>
        /// <returns></returns>
        public bool TryEnterReadLock(int millisecondsTimeout)
        {
            EnterMyLock();
            bool success;
            while (true)
            {
                if (_owners >= 0 && _numWriteWaiters == 0)
                {
                    _owners++;
                    success = true;
                    break;
                }

                if (_readEvent == null)
                {
                    LazyCreateEvent(ref _readEvent, makeAutoResetEvent: false);
                    continue;
                }

                success = WaitOnEvent(_readEvent, ref _numReadWaiters, millisecondsTimeout);

                if (!success) return false;
            }
            ExitMyLock();
            return success;
        }


        /// <summary>
        /// Enter the write lock.
        /// </summary>
        public void EnterWriteLock()
        {
            if (!TryEnterWriteLock(-1))
            {
                throw new TimeoutException(Properties.Resources.ReaderWriterSpinLockEnterWriteFailed);
            }
        }

        /// <summary>
        /// Try to enter the write lock.
        /// </summary>
        /// <param name="timeout">Amount of time to wait to get the lock.</param>
        /// <returns></returns>
        public bool TryEnterWriteLock(TimeSpan timeout)
        {
            var timeoutMilliseconds = (long)timeout.TotalMilliseconds;
            if (timeoutMilliseconds < -1 || timeoutMilliseconds > int.MaxValue) throw new ArgumentOutOfRangeException("timeout");
            var milliseconds = (int)timeout.TotalMilliseconds;
            return TryEnterWriteLock(milliseconds);
        }

        /// <summary>
        /// Try to enter the write lock.
        /// </summary>
        /// <param name="millisecondsTimeout">Amount of time to wait to get the lock.</param>
        /// <returns></returns>
        public bool TryEnterWriteLock(int millisecondsTimeout)
        {
            EnterMyLock();
            bool success;
            while (true)
            {
                if (_owners == 0) //no owners
                {
                    _owners = -1;
                    success = true;
                    break;
                }

                if (_writeEvent == null)
                {
                    LazyCreateEvent(ref _writeEvent, makeAutoResetEvent: true);
                    continue;
                }

                success = WaitOnEvent(_writeEvent, ref _numWriteWaiters, millisecondsTimeout);

                if (!success) return false;
            }
            if (success) _writerSeqNum++;
            ExitMyLock();
            return success;
        }


        /// <summary>
        /// Upgrade to writer lock from the read lock.
        /// </summary>
        /// <param name="otherWritesOccurredBeforeUpgradeCompleted">Whether the underlying data has been processed by another thread before the upgrade can proceed.</param>
        public void UpgradeToWriterLock(out bool otherWritesOccurredBeforeUpgradeCompleted)
        {
            if (!TryUpgradeToWriterLock(-1, out otherWritesOccurredBeforeUpgradeCompleted))
            {
                throw new TimeoutException(Properties.Resources.ReaderWriterSpinLockUpgradeToWriterFailed);
            }
        }

        /// <summary>
        /// Attempt to upgrade to the write lock from the read lock.
        /// </summary>
        /// <param name="millisecondsTimeout">Amount of time to wait to get the lock.</param>
        /// <param name="otherWritesOccurredBeforeUpgradeCompleted">Whether the underlying data has been processed by another thread before the upgrade can proceed.</param>
        /// <returns></returns>
        public bool TryUpgradeToWriterLock(int millisecondsTimeout, out bool otherWritesOccurredBeforeUpgradeCompleted)
        {
            EnterMyLock();
            if (_owners <= 0)
            {
                ExitMyLock();
                throw new InvalidOperationException(Properties.Resources.ReaderWriterSpinLockUpgradeWhenReaderNotHeld);
            }

            var seqNum = _writerSeqNum;
            ExitMyLock();

            ExitReadLock(); //Relinquish the read lock

            //If the write lock cannot be taken, reacquire the read lock
            if (!TryEnterWriteLock(millisecondsTimeout))
            {
                if (!TryEnterReadLock(millisecondsTimeout))
                {
                    throw new TimeoutException(Properties.Resources.ReaderWriterSpinLockCouldNotReacquireReadLock);
                }
                otherWritesOccurredBeforeUpgradeCompleted = false;
                return false;
            }
            otherWritesOccurredBeforeUpgradeCompleted = _writerSeqNum != seqNum + 1;
            return true;
        }

        /// <summary>
        /// Attempt to upgrade to the write lock from the read lock.
        /// </summary>
        /// <param name="timeout">Amount of time to wait to get the lock.</param>
        /// <param name="otherWritesOccurredBeforeUpgradeCompleted">Whether the underlying data has been processed by another thread before the upgrade can proceed.</param>
        /// <returns></returns>
        public bool TryUpgradeToWriterLock(TimeSpan timeout, out bool otherWritesOccurredBeforeUpgradeCompleted)
        {
            var timeoutMilliseconds = (long)timeout.TotalMilliseconds;
            if (timeoutMilliseconds < -1 || timeoutMilliseconds > int.MaxValue) throw new ArgumentOutOfRangeException("timeout");
            var milliseconds = (int)timeout.TotalMilliseconds;
            return TryUpgradeToWriterLock(milliseconds, out otherWritesOccurredBeforeUpgradeCompleted);
        }


        /// <summary>
        /// Exit the read lock.
        /// </summary>
        public void ExitReadLock()
        {
            EnterMyLock();
            if (_owners <= 0)
            {
                ExitAndWakeUpAppropriateWaiters();
                throw new InvalidOperationException("ExitReadLock was called when no read lock is held.");
            }
            _owners--;
            ExitAndWakeUpAppropriateWaiters();
        }

        /// <summary>
        /// Exit the write lock.
        /// </summary>
        public void ExitWriteLock()
        {
            EnterMyLock();
            if (_owners != -1)
            {
                ExitAndWakeUpAppropriateWaiters();
                throw new InvalidOperationException("ExitWriteLock was called when no write lock is held.");
            }
            _owners++;
            ExitAndWakeUpAppropriateWaiters();
        }

        /// <summary>
        /// Downgrades to a read lock from the write lock.
        /// </summary>
        /// <remarks>Timeout is not applicable to this because you have a write lock during the operation and therefore no one else can be waiting.</remarks>
        public void DowngradeToReaderLock()
        {
            EnterMyLock();
            if (_owners != -1)
            {
                ExitAndWakeUpAppropriateWaiters();
                throw new InvalidOperationException(Properties.Resources.ReaderWriterSpinLockDowngradeWhenNoWriteLockHeld);
            }
            _owners = 1;
            ExitAndWakeUpAppropriateWaiters();
        }

        /// <summary>
        /// Releases all resources used by the lock.
        /// </summary>
        public void Dispose()
        {
            // http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx
            Dispose(true);
        }

        /// <summary>
        /// Releases resources within the class if the class is disposing.
        /// </summary>
        /// <param name="disposing"></param>
        // This method is called by Dispose().
        // WARNING:  The parameter disposing must be set to true everywhere, except in the destructor.
        // http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx
        private void Dispose(bool disposing)
        {
            if (!disposing) return;

            // Free any other managed objects here.
            if (_disposed) throw new ObjectDisposedException(null);
            if (_owners != 0 || _numReadWaiters > 0 || _numWriteWaiters > 0)
            {
                throw new SynchronizationLockException("Cannot dispose lock while it is in use.");
            }
            if (_writeEvent != null)
            {
                _writeEvent.Close();
                _writeEvent = null;
            }

            if (_readEvent != null)
            {
                _readEvent.Close();
                _readEvent = null;
            }
            _disposed = true;
        }
    }
}

namespace PELMEDEX.Threading
{
    /// <summary>
    /// Provides a special ReaderWriterLock that uses no win32 resources.
    /// </summary>
    public partial class ReaderWriterSpinLock
    {
        /// <summary>
        /// Creates a lazy instance of the event.
        /// </summary>
        /// <remarks>Must be inside the special lock.</remarks>
        /// <param name="waitEvent">The wait event to create.</param>
        /// <param name="makeAutoResetEvent">Whether to make an auto reset event or not.</param>
        private void LazyCreateEvent(ref EventWaitHandle waitEvent, bool makeAutoResetEvent)
        {
            //Release the lock while we are creating the event.
            ExitMyLock();
            EventWaitHandle newWaitEvent;
            if (makeAutoResetEvent)
                newWaitEvent = new AutoResetEvent(false);
            else
                newWaitEvent = new ManualResetEvent(false);

            //Enter the lock again. Check that a wait handle can still be created
            EnterMyLock();
            if (waitEvent == null)
                waitEvent = newWaitEvent;
        }
    }
}
