using System;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.Extensions
{
	/// <summary>
	/// Thin extension wrappers so events can be raised as del.Raise(...); all behaviour lives in
	/// EventsHelper.
	/// </summary>
	public static class DelegateExtensions
	{
		#region Raise (synchronous, with sender)
		/// <summary>
		/// Assumes we've done a delegate count check already
		/// </summary>
		public static void Raise<TEventArgs>(this EventHandler<TEventArgs> del, object sender, TEventArgs args) where TEventArgs : EventArgs
		{
			EventsHelper.Raise(del, sender, args);
		}

		/// <summary>
		/// Same as Raise, does not take the lock
		/// </summary>
		public static void RaiseUnsynchronized<TEventArgs>(this EventHandler<TEventArgs> del, object sender, TEventArgs args) where TEventArgs : EventArgs
		{
			EventsHelper.RaiseUnsynchronized(del, sender, args);
		}

		/// <summary>
		/// Assumes we've done a delegate count check already
		/// </summary>
		public static void Raise(this EventHandler del, object sender, EventArgs args)
		{
			EventsHelper.Raise(del, sender, args);
		}

		/// <summary>
		/// Same as Raise, does not take the lock
		/// </summary>
		public static void RaiseUnsynchronized(this EventHandler del, object sender, EventArgs args)
		{
			EventsHelper.RaiseUnsynchronized(del, sender, args);
		}

		/// <summary>
		/// Same as Raise, does not take the lock
		/// </summary>
		public static void RaiseUnsynchronized(this System.ComponentModel.PropertyChangedEventHandler del, object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			EventsHelper.RaiseUnsynchronized(del, sender, args);
		}

		/// <summary>
		/// Assumes we've done a delegate count check already
		/// </summary>
		public static void Raise(this System.ComponentModel.PropertyChangedEventHandler del, object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			EventsHelper.Raise(del, sender, args);
		}
		#endregion Raise (synchronous, with sender)
		#region Raise (synchronous, void, generic, and multi-generic)
		/// <summary>
		/// Assumes we've done a delegate count check already
		/// </summary>
		public static void Raise(this VoidEventHandler del)
		{
			EventsHelper.Raise(del);
		}

		/// <summary>
		/// Assumes we've done a delegate count check already
		/// </summary>
		public static void Raise<TEventArgs>(this GenericEventHandler<TEventArgs> del, TEventArgs t)
		{
			EventsHelper.Raise(del, t);
		}

		/// <summary>
		/// Same as Raise, does not take the lock
		/// </summary>
		public static void RaiseUnsynchronized<TEventArgs>(this GenericEventHandler<TEventArgs> del, TEventArgs args)
		{
			EventsHelper.RaiseUnsynchronized(del, args);
		}

		/// <summary>
		/// Assumes we've done a delegate count check already.
		/// </summary>
		public static void Raise<T, U>(this GenericEventHandler<T, U> del, T t, U u)
		{
			EventsHelper.Raise(del, t, u);
		}
		/// <summary>
		/// Same as Raise, does not take the lock.
		/// </summary>
		public static void RaiseUnsynchronized<T, U>(this GenericEventHandler<T, U> del, T t, U u)
		{
			EventsHelper.RaiseUnsynchronized(del, t, u);
		}

		#endregion Raise (synchronous, void, generic, and multi-generic)
		#region Raise Cancelable Event
		
		/// <summary>
		/// Returns whether the cancel condition held after raising; the condition is evaluated by
		/// EventsHelper.
		/// </summary>
		public static bool RaiseWasCanceled<TEventArgs>(this EventHandler<TEventArgs> handler, Predicate<TEventArgs> cancelCondition, object sender, TEventArgs eventArgs) where TEventArgs : EventArgs
		{
			return EventsHelper.RaiseWasCanceled(handler, cancelCondition, sender, eventArgs);
		}

		public static bool RaiseUnsynchronizedWasCanceled<TEventArgs>(this EventHandler<TEventArgs> handler, Predicate<TEventArgs> cancelCondition, object sender, TEventArgs eventArgs) where TEventArgs : EventArgs
		{
			return EventsHelper.RaiseUnsynchronizedWasCanceled(handler, cancelCondition, sender, eventArgs);
		}

		/// <summary>
		/// The cancel state is read from the CancelEventArgs Cancel flag after handlers run.
		/// </summary>
		public static bool RaiseWasCanceled<TCancelEventArgs>(this EventHandler<TCancelEventArgs> handler, object sender, TCancelEventArgs cancelEventArgs) where TCancelEventArgs : System.ComponentModel.CancelEventArgs
		{
			return EventsHelper.RaiseWasCanceled(handler, sender, cancelEventArgs);
		}

		public static bool RaiseUnsynchronizedWasCanceled<TCancelEventArgs>(this EventHandler<TCancelEventArgs> handler, object sender, TCancelEventArgs cancelEventArgs) where TCancelEventArgs : System.ComponentModel.CancelEventArgs
		{
			return EventsHelper.RaiseUnsynchronizedWasCanceled(handler, sender, cancelEventArgs);
		}

		#endregion Raise Cancelable Event
		#region Generic Delegates and Raise (multi-generic only)
		/// <summary>
		/// Assumes we've done a delegate count check already.
		/// </summary>
		public static void Raise<T, U, V>(this GenericEventHandler<T, U, V> del, T t, U u, V v)
		{
			EventsHelper.Raise(del, t, u, v);
		}
		/// <summary>
		/// Same as Raise, does not take the lock.
		/// </summary>
		public static void RaiseUnsynchronized<T, U, V>(this GenericEventHandler<T, U, V> del, T t, U u, V v)
		{
			EventsHelper.RaiseUnsynchronized(del, t, u, v);
		}
		/// <summary>
		/// Assumes we've done a delegate count check already.
		/// </summary>
		public static void Raise<T, U, V, W>(this GenericEventHandler<T, U, V, W> del, T t, U u, V v, W w)
		{
			EventsHelper.Raise(del, t, u, v, w);
		}
		/// <summary>
		/// Same as Raise, does not take the lock.
		/// </summary>
		public static void RaiseUnsynchronized<T, U, V, W>(this GenericEventHandler<T, U, V, W> del, T t, U u, V v, W w)
		{
			EventsHelper.RaiseUnsynchronized(del, t, u, v, w);
		}
		/// <summary>
		/// Assumes we've done a delegate count check already.
		/// </summary>
		public static void Raise<T, U, V, W, X>(this GenericEventHandler<T, U, V, W, X> del, T t, U u, V v, W w, X x)
		{
			EventsHelper.Raise(del, t, u, v, w, x);
		}
		/// <summary>
		/// Same as Raise, does not take the lock.
		/// </summary>
		public static void RaiseUnsynchronized<T, U, V, W, X>(this GenericEventHandler<T, U, V, W, X> del, T t, U u, V v, W w, X x)
		{
			EventsHelper.RaiseUnsynchronized(del, t, u, v, w, x);
		}

		/// <summary>
		/// Assumes we've done a delegate count check already.
		/// </summary>
		public static void Raise<T, U, V, W, X, Y>(this GenericEventHandler<T, U, V, W, X, Y> del, T t, U u, V v, W w, X x, Y y)
		{
			EventsHelper.Raise(del, t, u, v, w, x, y);
		}

		/// <summary>
		/// Same as Raise, does not take the lock.
		/// </summary>
		public static void RaiseUnsynchronized<T, U, V, W, X, Y>(this GenericEventHandler<T, U, V, W, X, Y> del, T t, U u, V v, W w, X x, Y y)
		{
			EventsHelper.RaiseUnsynchronized(del, t, u, v, w, x, y);
		}

		/// <summary>
		/// Assumes we've done a delegate count check already.
		/// </summary>
		public static void Raise<T, U, V, W, X, Y, Z>(this GenericEventHandler<T, U, V, W, X, Y, Z> del, T t, U u, V v, W w, X x, Y y, Z z)
		{
			EventsHelper.Raise(del, t, u, v, w, x, y, z);
		}
		/// <summary>
		/// Same as Raise, does not take the lock.
		/// </summary>
		public static void RaiseUnsynchronized<T, U, V, W, X, Y, Z>(this GenericEventHandler<T, U, V, W, X, Y, Z> del, T t, U u, V v, W w, X x, Y y, Z z)
		{
			EventsHelper.RaiseUnsynchronized(del, t, u, v, w, x, y, z);
		}

		#endregion Generic Delegates and Raise (multi-generic only)
		#region RaiseAsync (Dynamic and Strongly Typed)
		/// <summary>
		/// This method will raise the event asynchronously ON THREAD POOL THREADS. Use ONLY with fire and forget delegates.
		/// </summary>
		/// <param name="del">Delegate to raise.</param>
		/// <param name="args">Arguments to pass. Must match type of delegate. No checking built-in.</param>
		public static void UnsafeRaiseAsync(this Delegate del, params object[] args)
		{
			EventsHelper.UnsafeRaiseAsync(del, args);
		}

		/// <summary>
		/// Same as UnsafeRaiseAsync without taking the lock; arguments are not checked against the
		/// delegate signature.
		/// </summary>
		public static void UnsafeRaiseUnsynchronizedAsync(this Delegate del, params object[] args)
		{
			EventsHelper.UnsafeRaiseUnsynchronizedAsync(del, args);
		}

		/// <summary>
		/// Raise the delegate to the sender and eventargs async (not on event raiser thread)
		/// </summary>
		public static void RaiseAsync<E>(this EventHandler<E> del, object sender, E e) where E : EventArgs
		{
			EventsHelper.RaiseAsync(del, sender, e);
		}
		/// <summary>
		/// Same as RaiseAsync without taking the lock.
		/// </summary>
		public static void RaiseUnsynchronizedAsync<E>(this EventHandler<E> del, object sender, E e) where E : EventArgs
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, sender, e);
		}



		/// <summary>
		/// Raise the delegate to the sender and eventargs async (not on event raiser thread)
		/// </summary>
		public static void RaiseAsync(this EventHandler del, object sender, EventArgs e)
		{
			EventsHelper.RaiseAsync(del, sender, e);
		}

		public static void RaiseUnsynchronizedAsync(this EventHandler del, object sender, EventArgs e)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, sender, e);
		}

		public static void RaiseAsync(this VoidEventHandler del)
		{
			EventsHelper.RaiseAsync(del);
		}

		public static void RaiseUnsynchronizedAsync(this VoidEventHandler del)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del);
		}

		/// <summary>
		/// Calls the delegate with the EventArgs on a thread pool thread asynchronously.
		/// Do not use this method for critical delegates because thread pool limitations
		/// could lead to problems.
		/// </summary>
		public static void RaiseAsync<T>(this GenericEventHandler<T> del, T t)
		{
			EventsHelper.RaiseAsync(del, t);
		}
		public static void RaiseUnsynchronizedAsync<T>(this GenericEventHandler<T> del, T t)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, t);
		}

		public static void RaiseAsync<T, U>(this GenericEventHandler<T, U> del, T t, U u)
		{
			EventsHelper.RaiseAsync(del, t, u);
		}

		public static void RaiseUnsynchronizedAsync<T, U>(this GenericEventHandler<T, U> del, T t, U u)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, t, u);
		}

		public static void RaiseAsync<T, U, V>(this GenericEventHandler<T, U, V> del, T t, U u, V v)
		{
			EventsHelper.RaiseAsync(del, t, u, v);
		}

		public static void RaiseUnsynchronizedAsync<T, U, V>(this GenericEventHandler<T, U, V> del, T t, U u, V v)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, t, u, v);
		}

		public static void RaiseAsync<T, U, V, W>(this GenericEventHandler<T, U, V, W> del, T t, U u, V v, W w)
		{
			EventsHelper.RaiseAsync(del, t, u, v, w);
		}

		public static void RaiseUnsynchronizedAsync<T, U, V, W>(this GenericEventHandler<T, U, V, W> del, T t, U u, V v, W w)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, t, u, v, w);
		}

		public static void RaiseAsync<T, U, V, W, X>(this GenericEventHandler<T, U, V, W, X> del, T t, U u, V v, W w, X x)
		{
			EventsHelper.RaiseAsync(del, t, u, v, w, x);
		}

		public static void RaiseUnsynchronizedAsync<T, U, V, W, X>(this GenericEventHandler<T, U, V, W, X> del, T t, U u, V v, W w, X x)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, t, u, v, w, x);
		}

		public static void RaiseAsync<T, U, V, W, X, Y>(this GenericEventHandler<T, U, V, W, X, Y> del, T t, U u, V v, W w, X x, Y y)
		{
			EventsHelper.RaiseAsync(del, t, u, v, w, x, y);
		}

		public static void RaiseUnsynchronizedAsync<T, U, V, W, X, Y>(this GenericEventHandler<T, U, V, W, X, Y> del, T t, U u, V v, W w, X x, Y y)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, t, u, v, w, x, y);
		}

		public static void RaiseAsync<T, U, V, W, X, Y, Z>(this GenericEventHandler<T, U, V, W, X, Y, Z> del, T t, U u, V v, W w, X x, Y y, Z z)
		{
			EventsHelper.RaiseAsync(del, t, u, v, w, x, y, z);
		}

		public static void RaiseUnsynchronizedAsync<T, U, V, W, X, Y, Z>(this GenericEventHandler<T, U, V, W, X, Y, Z> del, T t, U u, V v, W w, X x, Y y, Z z)
		{
			EventsHelper.RaiseUnsynchronizedAsync(del, t, u, v, w, x, y, z);
		}

		#endregion RaiseAsync (Dynamic and Strongly Typed)
	}

}
