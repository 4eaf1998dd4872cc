using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PELMEDEX.Diagnostics;

namespace PELMEDEX
{
    /// <summary>
    /// Contains methods that helps consumers raise events.
    /// </summary>
    public static class EventsHelper
    {
        #region Raise Methods

        #region Events with declared args

        /// <summary>
        /// Raises an event in a "thread unsafe", synchronized manner.
        /// </summary>
        /// <param name="del">A delegate.</param>
        /// <param name="args">Arguments to pass the delegate.</param>
        /// <remarks>
        /// This method doesn't make any thread assumptions!  If the
        /// target of the delegate doesn't implement ISynchronizeInvoke,
        /// this method will simply call <i>DynamicInvoke</i>.  If the
        /// target DOES implement ISynchronizeInvoke, we will always
        /// <i>Invoke</i>.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnsafeRaise(Delegate del, params object[] args)
        {
            // A null delegate means there are no subscribers, so nothing is invoked and nothing is
            // logged.
            if (del == null) return;

            // The invocation list is a snapshot, so handlers added or removed during the raise do
            // not affect this pass. Each handler is invoked on its own so that one throwing does
            // not stop the rest.
            Delegate[] invocationList = del.GetInvocationList();
            foreach (Delegate invoke in invocationList)
            {
                // A handler's exception is caught and traced here and never reaches the code that
                // raised the event. The remaining handlers still run.
                try
                {
                    InvokeDelegate(invoke, args);
                }
                catch (Exception exception)
                {
                    // DynamicInvoke wraps a handler's exception in a TargetInvocationException, so
                    // the traced exception is usually that wrapper. A failure from
                    // ISynchronizeInvoke.Invoke is traced in the same way.
                    CommonTraceTopics.Common.Exception(exception);
                }
            }
        }

        /// <summary>
        /// Raises an event without acknowledging dynamic or static thread synchronization.
        /// </summary>
        /// <param name="del">The delegate to invoke.</param>
        /// <param name="args">The arguments to pass to the delegate.</param>
        /// <remarks>
        /// This method calls <i>DynamicInvoke</i> on the delegate
        /// independent of whether the target of the delegate is static.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnsafeRaiseUnsynchronized(Delegate del, params object[] args)
        {
            // A null delegate means there are no subscribers, so the method returns without doing
            // anything.
            if (del == null) return;

            // This is the same per-handler loop as UnsafeRaise, but it never marshals to another
            // thread. Every handler runs on the calling thread.
            Delegate[] invocationList = del.GetInvocationList();
            foreach (Delegate invoke in invocationList)
            {
                // One handler throwing is traced here and does not stop the handlers after it.
                try
                {
                    InvokeDelegateUnsynchronized(invoke, args);
                }
                catch (Exception exception)
                {
                    CommonTraceTopics.Common.Exception(exception);
                }
            }
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <typeparam name="E">Type of the EventArgs for this event.
        /// </typeparam>
        /// <param name="del">The delegate stored in the class' event field.
        /// </param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// <para>
        /// This method handles locking mechanisms for your
        /// <see cref="System.Windows.Forms.Control"/> or <see cref="System.IComponent"/>
        /// synchronized events by implementing the <see cref="ISynchronizeInvoke"/> interface.
        /// We simply loop through all the registered events.By default, this method checks
        /// to see if the target of the delegated event <i>implements</i> the ISynchronizeInvoke
        /// interface.  If it does, then we call <i>Invoke</i> instead of <i>DynamicInvoke</i>
        /// on the ISynchronizeInvoke interface.
        /// </para>
        /// <para>
        /// That said, there should not be an inherent thread calling assumption with this method.
        /// </para>
        /// </remarks>
        public static void Raise<E>(EventHandler<E> del, object sender, E e) where E : EventArgs
        {
            // sender and e become the params array in that order. DynamicInvoke checks the
            // argument count and types against each handler's signature, and a mismatch is traced
            // rather than thrown.
            UnsafeRaise(del, sender, e);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <typeparam name="E">Type of the EventArgs for this event.
        /// </typeparam>
        /// <param name="del">The delegate stored in the class' event field.
        /// </param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        public static void RaiseUnsynchronized<E>(EventHandler<E> del, object sender, E e) where E : EventArgs
        {
            // Handlers run on the caller's thread, even when their target is a control that would
            // need Invoke.
            UnsafeRaiseUnsynchronized(del, sender, e);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <param name="del">The delegate stored in the class' event field.
        /// </param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        public static void Raise(EventHandler del, object sender, EventArgs e)
        {
            // This is the non-generic form of the same call. The arguments are passed as sender,
            // then e.
            UnsafeRaise(del, sender, e);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <param name="del">The delegate stored in the class' event field.
        /// </param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        public static void RaiseUnsynchronized(EventHandler del, object sender, EventArgs e)
        {
            UnsafeRaiseUnsynchronized(del, sender, e);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <param name="del">The delegate stored in the class' event field.
        /// </param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        public static void Raise(PropertyChangedEventHandler del, object sender, PropertyChangedEventArgs e)
        {
            UnsafeRaise(del, sender, e);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <param name="del">The delegate stored in the class' event field.
        /// </param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        public static void RaiseUnsynchronized(PropertyChangedEventHandler del, object sender, PropertyChangedEventArgs e)
        {
            UnsafeRaiseUnsynchronized(del, sender, e);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void Raise(VoidEventHandler del)
        {
            // The params array is empty here, which matches a handler that takes no arguments.
            UnsafeRaise(del);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void RaiseUnsynchronized(VoidEventHandler del)
        {
            UnsafeRaiseUnsynchronized(del);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void Raise<T>(GenericEventHandler<T> del, T t)
        {
            // The single argument is boxed into the params array before the dynamic call.
            UnsafeRaise(del, t);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void RaiseUnsynchronized<T>(GenericEventHandler<T> del, T t)
        {
            UnsafeRaiseUnsynchronized(del, t);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void Raise<T, U>(GenericEventHandler<T, U> del, T t, U u)
        {
            UnsafeRaise(del, t, u);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void RaiseUnsynchronized<T, U>(GenericEventHandler<T, U> del, T t, U u)
        {
            UnsafeRaiseUnsynchronized(del, t, u);
        }

        /// <summary>
        /// Raises the event <i>handler</i> synchronously and returns whether the event
        /// was canceled. The event object <i>eventArgs</i> is passed to all registered
        /// <i>handler</i> event handlers.
        /// </summary>
        /// <typeparam name="TEventArgs">A <see cref="EventArgs"/> derived class that is
        /// contained by the event <i>hander</i>.</typeparam>
        /// <param name="handler">The event handler to raise.</param>
        /// <param name="cancelCondition">A predicate expressing the function the event <i>handler</i> is supposed
        /// to invoke to test whether or not to cancel the event.</param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="eventArgs">The event object.</param>
        /// <returns>Whether or not the event was canceled.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RaiseWasCanceled<TEventArgs>(EventHandler<TEventArgs> handler, Predicate<TEventArgs> cancelCondition, object sender, TEventArgs eventArgs)
            where TEventArgs : EventArgs
        {
            Guard.ArgumentNotNull(cancelCondition, "cancelCondition");
            Guard.ArgumentNotNull(eventArgs, "eventArgs");

            // The condition is evaluated before any handler runs. If it is already true, no
            // handler is invoked and true is returned.
            bool cancel = cancelCondition(eventArgs);
            // With a null handler, the result is just the first evaluation of cancelCondition.
            if (handler != null && cancel == false)
            {
                Delegate[] invocationList = handler.GetInvocationList();
                // One argument array and one eventArgs instance are shared by all handlers. A
                // change one handler makes, such as setting a cancel flag, is seen by the next
                // handler and by cancelCondition.
                object[] args = new object[] { sender, eventArgs };

                foreach (Delegate invoke in invocationList)
                {
                    try
                    {
                        InvokeDelegate(invoke, args);
                        // The condition is re-checked after each handler. The first handler that
                        // makes it true stops all later handlers.
                        cancel = cancelCondition(eventArgs);
                        // If a handler throws, this check is skipped for that handler and the loop
                        // moves on to the next one.
                        if (cancel == true) break;
                    }
                    catch (Exception exception)
                    {
                        CommonTraceTopics.Common.Exception(exception);
                    }
                }
            }

            // This reflects the state after the last handler that ran without throwing, or the
            // state from the early check.
            return cancel;
        }

        /// <summary>
        /// Raises the event <i>handler</i> synchronously and returns whether the event
        /// was canceled. The event object <i>eventArgs</i> is passed to all registered
        /// <i>handler</i> event handlers.
        /// </summary>
        /// <typeparam name="TEventArgs">A <see cref="EventArgs"/> derived class that is
        /// contained by the event <i>hander</i>.</typeparam>
        /// <param name="handler">The event handler to raise.</param>
        /// <param name="cancelCondition">A predicate expressing the function the event <i>handler</i> is supposed
        /// to invoke to test whether or not to cancel the event.</param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="eventArgs">The event object.</param>
        /// <returns>Whether or not the event was canceled.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RaiseUnsynchronizedWasCanceled<TEventArgs>(EventHandler<TEventArgs> handler, Predicate<TEventArgs> cancelCondition, object sender, TEventArgs eventArgs)
            where TEventArgs : EventArgs
        {
            Guard.ArgumentNotNull(cancelCondition, "cancelCondition");
            Guard.ArgumentNotNull(eventArgs, "eventArgs");

            // This is the same early check as in RaiseWasCanceled. If it is already true, no
            // handler runs.
            bool cancel = cancelCondition(eventArgs);
            if (handler != null && cancel == false)
            {
                Delegate[] invocationList = handler.GetInvocationList();
                object[] args = new object[] { sender, eventArgs };

                foreach (Delegate invoke in invocationList)
                {
                    try
                    {
                        InvokeDelegateUnsynchronized(invoke, args);
                        // After each handler runs on the calling thread, the condition is
                        // re-evaluated. Remaining handlers are skipped once it becomes true.
                        cancel = cancelCondition(eventArgs);
                        if (cancel == true) break;
                    }
                    catch (Exception exception)
                    {
                        CommonTraceTopics.Common.Exception(exception);
                    }
                }
            }

            return cancel;
        }
        
        /// <summary>
        /// Raises the event <i>handler</i> synchronously and returns whether the event
        /// was canceled. The event object <i>cancelEventArgs</i> is passed to all registered
        /// <i>handler</i> event handlers.
        /// </summary>
        /// <typeparam name="TCancelEventArgs">A <see cref="CancelEventArgs"/> derived class that is
        /// contained by the event <i>hander</i>.</typeparam>
        /// <param name="handler">The event handler to raise.</param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="cancelEventArgs">The event object.</param>
        /// <returns>Whether or not the event was canceled.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RaiseWasCanceled<TCancelEventArgs>(EventHandler<TCancelEventArgs> handler, object sender, TCancelEventArgs cancelEventArgs) where TCancelEventArgs : CancelEventArgs
        {
            // The cancel test reads CancelEventArgs.Cancel. A handler cancels by setting Cancel,
            // and later handlers are then skipped.
            return RaiseWasCanceled<TCancelEventArgs>(handler, ce => ce.Cancel, sender, cancelEventArgs);
        }

        /// <summary>
        /// Raises the event <i>handler</i> synchronously and returns whether the event
        /// was canceled. The event object <i>cancelEventArgs</i> is passed to all registered
        /// <i>handler</i> event handlers.
        /// </summary>
        /// <typeparam name="TCancelEventArgs">A <see cref="CancelEventArgs"/> derived class that is
        /// contained by the event <i>hander</i>.</typeparam>
        /// <param name="handler">The event handler to raise.</param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="cancelEventArgs">The event object.</param>
        /// <returns>Whether or not the event was canceled.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RaiseUnsynchronizedWasCanceled<TCancelEventArgs>(EventHandler<TCancelEventArgs> handler, object sender, TCancelEventArgs cancelEventArgs) where TCancelEventArgs : CancelEventArgs
        {
            // This has the same Cancel-flag semantics as RaiseWasCanceled, but nothing is
            // marshalled to another thread.
            return RaiseUnsynchronizedWasCanceled<TCancelEventArgs>(handler, ce => ce.Cancel, sender, cancelEventArgs);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void Raise<T, U, V>(GenericEventHandler<T, U, V> del, T t, U u, V v)
        {
            // The four values are packed into one params array in parameter order.
            UnsafeRaise(del, t, u, v);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void RaiseUnsynchronized<T, U, V>(GenericEventHandler<T, U, V> del, T t, U u, V v)
        {
            UnsafeRaiseUnsynchronized(del, t, u, v);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="W"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void Raise<T, U, V, W>(GenericEventHandler<T, U, V, W> del, T t, U u, V v, W w)
        {
            UnsafeRaise(del, t, u, v, w);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="W"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void RaiseUnsynchronized<T, U, V, W>(GenericEventHandler<T, U, V, W> del, T t, U u, V v, W w)
        {
            UnsafeRaiseUnsynchronized(del, t, u, v, w);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="W"></typeparam>
        /// <typeparam name="X"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void Raise<T, U, V, W, X>(GenericEventHandler<T, U, V, W, X> del, T t, U u, V v, W w, X x)
        {
            UnsafeRaise(del, t, u, v, w, x);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="W"></typeparam>
        /// <typeparam name="X"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void RaiseUnsynchronized<T, U, V, W, X>(GenericEventHandler<T, U, V, W, X> del, T t, U u, V v, W w, X x)
        {
            UnsafeRaiseUnsynchronized(del, t, u, v, w, x);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="W"></typeparam>
        /// <typeparam name="X"></typeparam>
        /// <typeparam name="Y"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void Raise<T, U, V, W, X, Y>(GenericEventHandler<T, U, V, W, X, Y> del, T t, U u, V v, W w, X x, Y y)
        {
            UnsafeRaise(del, t, u, v, w, x, y);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="W"></typeparam>
        /// <typeparam name="X"></typeparam>
        /// <typeparam name="Y"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void RaiseUnsynchronized<T, U, V, W, X, Y>(GenericEventHandler<T, U, V, W, X, Y> del, T t, U u, V v, W w, X x, Y y)
        {
            UnsafeRaiseUnsynchronized(del, t, u, v, w, x, y);
        }

        /// <summary>
        /// Raises the <i>del</i> event synchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="W"></typeparam>
        /// <typeparam name="X"></typeparam>
        /// <typeparam name="Y"></typeparam>
        /// <typeparam name="Z"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void Raise<T, U, V, W, X, Y, Z>(GenericEventHandler<T, U, V, W, X, Y, Z> del, T t, U u, V v, W w, X x, Y y, Z z)
        {
            UnsafeRaise(del, t, u, v, w, x, y, z);
        }

        /// <summary>
        /// Raises the <i>del</i> event unsynchronously.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="W"></typeparam>
        /// <typeparam name="X"></typeparam>
        /// <typeparam name="Y"></typeparam>
        /// <typeparam name="Z"></typeparam>
        /// <param name="del">The delegate stored in the class' event field.</param>
        public static void RaiseUnsynchronized<T, U, V, W, X, Y, Z>(GenericEventHandler<T, U, V, W, X, Y, Z> del, T t, U u, V v, W w, X x, Y y, Z z)
        {
            UnsafeRaiseUnsynchronized(del, t, u, v, w, x, y, z);
        }

        #endregion

        #region Async Event Invocations

        /// <summary>
        /// Raises an event in a "thread unsafe" independent manner.
        /// </summary>
        /// <param name="del">A delegate.</param>
        /// <param name="args">Arguments to pass the delegate.</param>
        /// <remarks>
        /// This method doesn't make any thread assumptions!  If the
        /// target of the delegate doesn't implement ISynchronizeInvoke,
        /// this method will simply call <i>DynamicInvoke</i>.  If the
        /// target DOES implement ISynchronizeInvoke, we will always
        /// <i>Invoke</i>.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnsafeRaiseAsync(Delegate del, params object[] args)
        {
            // A null delegate means no subscribers, and nothing is queued.
            if (del == null) return;

            // InvokeDelegate is wrapped in a delegate type so that BeginInvoke can run it on a
            // thread-pool thread. Marshalling to an ISynchronizeInvoke target still happens from
            // that pool thread.
            AsyncRaise asyncRaise = InvokeDelegate;

            // The callback only closes the wait handle of the async result. EndInvoke is never
            // called, so a handler's exception is not traced on this path.
            AsyncCallback cb = delegate(IAsyncResult asyncResult)
            {
                asyncResult.AsyncWaitHandle.Close();
            };

            // The invocation list is snapshotted on the caller's thread before any work is queued.
            Delegate[] invocationList = del.GetInvocationList();
            foreach (Delegate invoke in invocationList)
            {
                // Each subscriber is queued separately, so handlers may run concurrently and in
                // any order. This method returns before any of them run. The same args array is
                // shared by all queued calls.
                asyncRaise.BeginInvoke(invoke, args, cb, null);
            }
        }


        /// <summary>
        /// Raises an event in a "unsynchronized" independent manner.
        /// </summary>
        /// <param name="del">A delegate.</param>
        /// <param name="args">Arguments to pass the delegate.</param>
        /// <remarks>
        /// This method never does a check to see if the Invoke is required.
        /// It just calls DynamicInvoke for each delegate.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnsafeRaiseUnsynchronizedAsync(Delegate del, params object[] args)
        {
            if (del == null) return;

            // Each queued handler is invoked directly on its pool thread, even if its target is a
            // control.
            AsyncRaise asyncRaise = InvokeDelegateUnsynchronized;

            AsyncCallback cb = delegate(IAsyncResult asyncResult)
            {
                asyncResult.AsyncWaitHandle.Close();
            };

            // There is one queued call per subscriber, and the method returns without waiting for
            // any of them.
            Delegate[] invocationList = del.GetInvocationList();
            foreach (Delegate invoke in invocationList)
            {
                asyncRaise.BeginInvoke(invoke, args, cb, null);
            }
        }


        #endregion

        /// <summary>
        /// Does a check to determine whether a delegate's underlying target
        /// implements <i>ISynchronizeInvoke</i>.  If it is required to
        /// synchronize, <i>Invoke</i> is called, otherwise <i>DynamicInvoke</i>
        /// is called.
        /// </summary>
        /// <param name="del">A delegate.</param>
        /// <param name="args">Arguments to send the delegate.</param>
        private static void InvokeDelegate(Delegate del, object[] args)
        {
            // A static handler has a null Target, so the cast yields null and the handler is
            // invoked directly.
            ISynchronizeInvoke syncInvokeTarget = del.Target as ISynchronizeInvoke;
            // Invoke is used only when the target reports that it is on another thread. Invoke
            // blocks until that thread has run the handler. Otherwise the handler runs on the
            // current thread.
            if (syncInvokeTarget != null && syncInvokeTarget.InvokeRequired)
                syncInvokeTarget.Invoke(del, args);
            else
                del.DynamicInvoke(args);
        }

        /// <summary>
        /// This method never does a check to see if the Invoke is required.
        /// It just calls DynamicInvoke for each delegate.
        /// </summary>
        /// <param name="del">A delegate.</param>
        /// <param name="args">Arguments to send the delegate.</param>
        private static void InvokeDelegateUnsynchronized(Delegate del, object[] args)
        {
            // Any exception, wrapped in TargetInvocationException, propagates to the caller of
            // this method.
            del.DynamicInvoke(args);
        }


        /// <summary>
        /// The signature must match InvokeDelegate and InvokeDelegateUnsynchronized so that both
        /// can be assigned to it.
        /// </summary>
        delegate void AsyncRaise(Delegate del, object[] args);


        #region Async Event Invocation Convenience Overloads

        /// <summary>
        /// These are fire-and-forget overloads. They return at once, and handler exceptions are not
        /// reported back to the caller.
        /// </summary>
        public static void RaiseAsync<E>(EventHandler<E> del, object sender, E e) where E : EventArgs
        {
            UnsafeRaiseAsync(del, sender, e);
        }

        public static void RaiseUnsynchronizedAsync<E>(EventHandler<E> del, object sender, E e) where E : EventArgs
        {
            UnsafeRaiseUnsynchronizedAsync(del, sender, e);
        }

        public static void RaiseAsync(EventHandler del, object sender, EventArgs e)
        {
            UnsafeRaiseAsync(del, sender, e);
        }

        public static void RaiseUnsynchronizedAsync(EventHandler del, object sender, EventArgs e)
        {
            UnsafeRaiseUnsynchronizedAsync(del, sender, e);
        }

        /// <summary>
        /// A handler with no parameters is queued with an empty argument array.
        /// </summary>
        public static void RaiseAsync(VoidEventHandler del)
        {
            UnsafeRaiseAsync(del);
        }

        public static void RaiseUnsynchronizedAsync(VoidEventHandler del)
        {
            UnsafeRaiseUnsynchronizedAsync(del);
        }

        public static void RaiseAsync<T>(GenericEventHandler<T> del, T t)
        {
            UnsafeRaiseAsync(del, t);
        }

        public static void RaiseUnsynchronizedAsync<T>(GenericEventHandler<T> del, T t)
        {
            UnsafeRaiseUnsynchronizedAsync(del, t);
        }

        public static void RaiseAsync<T, U>(GenericEventHandler<T, U> del, T t, U u)
        {
            UnsafeRaiseAsync(del, t, u);
        }

        public static void RaiseUnsynchronizedAsync<T, U>(GenericEventHandler<T, U> del, T t, U u)
        {
            UnsafeRaiseUnsynchronizedAsync(del, t, u);
        }

        public static void RaiseAsync<T, U, V>(GenericEventHandler<T, U, V> del, T t, U u, V v)
        {
            UnsafeRaiseAsync(del, t, u, v);
        }

        public static void RaiseUnsynchronizedAsync<T, U, V>(GenericEventHandler<T, U, V> del, T t, U u, V v)
        {
            UnsafeRaiseUnsynchronizedAsync(del, t, u, v);
        }

        public static void RaiseAsync<T, U, V, W>(GenericEventHandler<T, U, V, W> del, T t, U u, V v, W w)
        {
            UnsafeRaiseAsync(del, t, u, v, w);
        }

        public static void RaiseUnsynchronizedAsync<T, U, V, W>(GenericEventHandler<T, U, V, W> del, T t, U u, V v, W w)
        {
            UnsafeRaiseUnsynchronizedAsync(del, t, u, v, w);
        }

        public static void RaiseAsync<T, U, V, W, X>(GenericEventHandler<T, U, V, W, X> del, T t, U u, V v, W w, X x)
        {
            UnsafeRaiseAsync(del, t, u, v, w, x);
        }

        public static void RaiseUnsynchronizedAsync<T, U, V, W, X>(GenericEventHandler<T, U, V, W, X> del, T t, U u, V v, W w, X x)
        {
            UnsafeRaiseUnsynchronizedAsync(del, t, u, v, w, x);
        }

        public static void RaiseAsync<T, U, V, W, X, Y>(GenericEventHandler<T, U, V, W, X, Y> del, T t, U u, V v, W w, X x, Y y)
        {
            UnsafeRaiseAsync(del, t, u, v, w, x, y);
        }

        public static void RaiseUnsynchronizedAsync<T, U, V, W, X, Y>(GenericEventHandler<T, U, V, W, X, Y> del, T t, U u, V v, W w, X x, Y y)
        {
            UnsafeRaiseUnsynchronizedAsync(del, t, u, v, w, x, y);
        }

        public static void RaiseAsync<T, U, V, W, X, Y, Z>(GenericEventHandler<T, U, V, W, X, Y, Z> del, T t, U u, V v, W w, X x, Y y, Z z)
        {
            UnsafeRaiseAsync(del, t, u, v, w, x, y, z);
        }

        public static void RaiseUnsynchronizedAsync<T, U, V, W, X, Y, Z>(GenericEventHandler<T, U, V, W, X, Y, Z> del, T t, U u, V v, W w, X x, Y y, Z z)
        {
            UnsafeRaiseUnsynchronizedAsync(del, t, u, v, w, x, y, z);
        }

        #endregion

        #endregion
    }
}
