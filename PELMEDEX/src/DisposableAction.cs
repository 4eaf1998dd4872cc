using System;

namespace PELMEDEX
{
    /// <summary>
    /// A disposable action.
    /// Provides a method for defining 'using' blocks within code without using TryFinalize
    /// within the current call context.
    /// </summary>
    public class DisposableAction : IDisposable
    {
        /// <summary>
        /// Every Dispose call runs the action again, since nothing records that it already ran.
        /// </summary>
        private readonly Action _DisposeAction;

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="DisposableAction"/>
        /// class with the given action <paramref name="disposeAction"/>.
        /// </summary>
        /// <param name="disposeAction">The action dispose.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the given <paramref name="disposeAction"/> argument is null.
        /// </exception>
        public DisposableAction(Action disposeAction)
        {
            // Null is rejected here, so Dispose always has an action to invoke.
            Guard.ArgumentNotNull(disposeAction, "disposeAction");
            _DisposeAction = disposeAction;
        }

        #region IDisposable Members

        /// <summary>
        /// <para>
        /// Invokes the encapsulated dispose <see cref="Action"/> instance.
        /// </para>
        /// </summary>
        public void Dispose()
        {
            _DisposeAction.Invoke();
        }

        #endregion
    }
}
