/*
 * Holds an async task's id and caller state, plus an exception and a cancelled flag that code in
 * the assembly sets through Interlocked exchanges.
 */
using System;
using System.Threading;

namespace PELMEDEX.IceLib.Internal
{
    internal class AsyncTaskState
    {
        private readonly long _TaskId;
        private readonly object _UserState;
        private Exception _Exception;
        /// <summary>
        /// Stored as 0 or 1 because Interlocked.Exchange has no bool overload; any nonzero value
        /// reads as true.
        /// </summary>
        private int _Cancelled;

        public AsyncTaskState(long taskId, object userState)
        {
            _TaskId = taskId;
            _UserState = userState;
        }

        public long TaskId
        {
            get { return _TaskId; }
        }

        public object UserState
        {
            get { return _UserState; }
        }

        public Exception Exception
        {
            get { return _Exception; }
            internal set { Interlocked.Exchange(ref _Exception, value); }
        }

        public bool Cancelled
        {
            get { return (_Cancelled == 0) ? false : true; }
            internal set { Interlocked.Exchange(ref _Cancelled, (value) ? 1 : 0); }
        }
    }
}
