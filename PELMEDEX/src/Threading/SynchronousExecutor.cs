/*
 * Implements the same callback contract as AsyncExecutor but runs everything inline on the calling
 * thread before Execute returns, and ignores the synchronizationContext argument. Nothing is
 * traced, and no callback is guarded. An exception thrown by success is handed to catch, and one
 * thrown by catch or finally propagates to the caller.
 */
using System;
using System.Threading;

namespace PELMEDEX.Threading
{
    public class SynchronousExecutor
        : IAsyncExecutor
    {
        public void Execute<TResult>(Func<TResult> @try, Action<TResult> @finally, Action<TResult> success, Action<Exception> @catch, SynchronizationContext synchronizationContext)
        {
            Guard.ArgumentNotNull(@try, "@try");

            // If try throws, finally receives this default(TResult).
            TResult result = default(TResult);

            try
            {
                result = @try();
                // This call sits inside the try block, so a throw from success also reaches catch.
                if (success != null)
                    success(result);
            }
            catch (Exception ex)
            {
                if (@catch != null)
                    @catch(ex);
            }
            finally
            {
                if (@finally != null)
                    @finally(result);
            }
        }

        public void Execute(Action @try, Action @finally, Action success, Action<Exception> @catch, SynchronizationContext synchronizationContext)
        {
            Guard.ArgumentNotNull(@try, "@try");

            try
            {
                @try();
                if (success != null)
                    success();
            }
            catch (Exception ex)
            {
                if (@catch != null)
                    @catch(ex);
            }
            finally
            {
                if (@finally != null)
                    @finally();
            }
        }

        /// <summary>
        /// Forwards to the five-callback overload with a null success.
        /// </summary>
        public void Execute<TResult>(Func<TResult> @try, Action<TResult> @finally, Action<Exception> @catch, SynchronizationContext synchronizationContext)
        {
            Execute(@try, @finally, null, @catch, synchronizationContext);
        }

        public void Execute(Action @try, Action @finally, Action<Exception> @catch, SynchronizationContext synchronizationContext)
        {
            Execute(@try, @finally, null, @catch, synchronizationContext);
        }
    }
}
