/*
 * Shorthand overloads over IAsyncExecutor that pass null for every callback left out, so callers
 * supply only try and, optionally, finally and a context. With no catch, AsyncExecutor only traces
 * a failure in try, and SynchronousExecutor drops it silently.
 */
using System;
using PELMEDEX.Throttling;

namespace PELMEDEX.Threading
{
	public static class AsyncExecutorExtensions
	{
		public static void Execute(this IAsyncExecutor asyncExecutor, Action @try)
		{
			// No context and no callbacks, so nothing reports back when try finishes or fails.
			asyncExecutor.Execute(@try: @try, @finally: null, success: null, @catch: null, synchronizationContext: null);
		}

		public static void Execute(this IAsyncExecutor asyncExecutor, Action @try, Action @finally)
		{
			asyncExecutor.Execute(@try: @try, @finally: @finally, success: null, @catch: null, synchronizationContext: null);
		}

		public static void Execute(this IAsyncExecutor asyncExecutor, Action @try, Action @finally, System.Threading.SynchronizationContext synchronizationContext)
		{
			asyncExecutor.Execute(@try: @try, @finally: @finally, success: null, @catch: null, synchronizationContext: synchronizationContext);
		}

		/// <summary>
		/// finally receives the result of try, or default(TResult) if try threw.
		/// </summary>
		public static void Execute<TResult>(this IAsyncExecutor asyncExecutor, Func<TResult> @try, Action<TResult> @finally, System.Threading.SynchronizationContext synchronizationContext)
		{
			asyncExecutor.Execute(@try: @try, @finally: @finally, success: null, @catch: null, synchronizationContext: synchronizationContext);
		}
	}
}
