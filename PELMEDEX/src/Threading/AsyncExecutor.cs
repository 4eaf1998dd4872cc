/*
 * Runs a callback on a thread-pool thread and reports its outcome through optional success, catch
 * and finally callbacks. Each callback is posted to the given SynchronizationContext, or runs on
 * the same pool thread when no context is given. The four-callback overloads forward to the
 * five-callback ones with a null success. Every Execute returns as soon as the work item is
 * queued. Inside the work item the order is try, then success or catch, then finally. Exceptions
 * from try and from each callback are traced through CommonTraceTopics rather than rethrown.
 */
using System;
using System.Threading;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.Threading
{
    public class AsyncExecutor
        : IAsyncExecutor
    {
        public void Execute(Action @try, Action @finally, Action<Exception> @catch, SynchronizationContext synchronizationContext)
        {
            Execute(@try, @finally, null, @catch, synchronizationContext);
        }

        public void Execute<TResult>(Func<TResult> @try, Action<TResult> @finally, Action<Exception> @catch, SynchronizationContext synchronizationContext)
        {
            Execute(@try, @finally, null, @catch, synchronizationContext);
        }

        public void Execute(Action @try, Action @finally, Action success, Action<Exception> @catch, SynchronizationContext synchronizationContext)
        {
            Guard.ArgumentNotNull(@try, "try");

            // The state argument is not used, since the lambda captures everything the work item
            // needs, so Execute returns before try has run.
            ThreadPool.QueueUserWorkItem(context =>
                                                {
                                                    try
                                                    {
                                                        @try();
                                                        // Reached only when try returned normally. DoSafe
                                                        // traces a throw from an inline success, so it never
                                                        // reaches the catch callback. When success is posted
                                                        // to a context, it throws later on that context,
                                                        // outside DoSafe. A null success is skipped inside
                                                        // DoInContext.
                                                        DoSafe(() => DoInContext(success, synchronizationContext));
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // The exception is traced even when a catch callback
                                                        // is supplied.
                                                        CommonTraceTopics.Common.Exception(ex);
                                                        if (@catch != null)
                                                        {
                                                            DoSafe(() => DoInContext(() => @catch(ex), synchronizationContext));
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        // Runs whether try succeeded or threw; with a
                                                        // context, finally is posted after success or catch.
                                                        if (@finally != null)
                                                        {
                                                            DoSafe(() => DoInContext(@finally, synchronizationContext));
                                                        }
                                                    }
                                                });
        }

        public void Execute<TResult>(Func<TResult> @try, Action<TResult> @finally, Action<TResult> success, Action<Exception> @catch, SynchronizationContext synchronizationContext)
        {
            Guard.ArgumentNotNull(@try, "try");

            ThreadPool.QueueUserWorkItem(context =>
                                                {
                                                    // Stays default(TResult) if try throws, so finally
                                                    // then receives, for example, 0 for int or null for
                                                    // a reference type.
                                                    TResult result = default(TResult);
                                                    try
                                                    {
                                                        result = @try();
                                                        if (success != null)
                                                        {
                                                            DoSafe(() => DoInContext(() => success(result), synchronizationContext));
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        CommonTraceTopics.Common.Exception(ex);
                                                        if (@catch != null)
                                                        {
                                                            DoSafe(() => DoInContext(() => @catch(ex), synchronizationContext));
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        if (@finally != null)
                                                        {
                                                            DoSafe(() => DoInContext(() => @finally(result), synchronizationContext));
                                                        }
                                                    }
                                                });
        }

        /// <summary>
        /// A null action does nothing. With a context, Post queues the action and returns at once;
        /// without one, the action runs inline on the current thread.
        /// </summary>
        private static void DoInContext(Action action, SynchronizationContext context)
        {
            if (action == null)
                return;

            if (context != null)
            {
                context.Post(s => action(), null);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Traces and swallows any exception so that a failing callback does not escape the pool
        /// work item.
        /// </summary>
        private static void DoSafe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                CommonTraceTopics.Common.Exception(exception);
            }
        }
    }
}
