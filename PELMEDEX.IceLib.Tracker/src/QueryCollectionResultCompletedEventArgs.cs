/*
 * Carries a collection produced by an asynchronous query. Reading Result rethrows a recorded error
 * or reports cancellation before returning anything.
 */
using System;
using System.ComponentModel;
using PELMEDEX;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class QueryCollectionResultCompletedEventArgs<TResult> : AsyncCompletedEventArgs where TResult : class
    {
        private readonly Collection<TResult> _Result;

        public QueryCollectionResultCompletedEventArgs(Collection<TResult> result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A non-null collection is required only when the call succeeded; an empty collection
            // still passes this check.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(result, "result");
            }

            _Result = result;
        }

        /// <summary>
        /// Returns the stored Collection itself, not a copy, so changes made by one event handler
        /// are visible to the others.
        /// </summary>
        public Collection<TResult> Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _Result;
            }
        }
    }
}
