/*
 * Runs a try action or function with catch and finally callbacks, and optionally a success
 * callback, each overload taking a SynchronizationContext. In the result-returning overloads, the
 * function's result type is also the argument type of the finally and success callbacks.
 */
using System;
using System.Threading;

namespace PELMEDEX.Threading
{
    public interface IAsyncExecutor
    {
        void Execute(Action @try, Action @finally, Action<Exception> @catch, SynchronizationContext synchronizationContext);

        void Execute<TResult>(Func<TResult> @try, Action<TResult> @finally, Action<Exception> @catch, SynchronizationContext synchronizationContext);

        void Execute(Action @try, Action @finally, Action success, Action<Exception> @catch, SynchronizationContext synchronizationContext);

        void Execute<TResult>(Func<TResult> @try, Action<TResult> @finally, Action<TResult> success, Action<Exception> @catch, SynchronizationContext synchronizationContext);
    }
}
