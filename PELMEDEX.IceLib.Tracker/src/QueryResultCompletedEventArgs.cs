/*
 * Carries a single object produced by an asynchronous query. Result goes through
 * AsyncCompletedEventArgs' error and cancellation check before returning the value.
 */
using System;
using System.ComponentModel;
using PELMEDEX;

namespace PELMEDEX.IceLib.Tracker
{
    public class QueryResultCompletedEventArgs<TResult> : AsyncCompletedEventArgs where TResult : class
    {
        private readonly TResult _Result;

        public QueryResultCompletedEventArgs(TResult result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Null is accepted for a failed or cancelled call but rejected when the call
            // succeeded.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(result, "result");
            }

            _Result = result;
        }

        public TResult Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _Result;
            }
        }
    }
}
