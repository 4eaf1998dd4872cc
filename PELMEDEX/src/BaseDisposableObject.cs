using System;

namespace PELMEDEX
{
    /// <summary>
    /// A base implementation of the <see cref="IDisposable"/> interface with provisions to dispose of
    /// any encapsulated or derived objects.
    /// </summary>
    public class BaseDisposableObject : BaseObject, IDisposable
    {
        /// <summary>
        /// Performs a clean dispose of the current instance.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed after explicit disposal, so a derived finalizer does not
            // run the cleanup a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets a value indicating whether this object has been disposed or
        /// is in the process of disposing.
        /// </summary>
        protected bool Disposed { get; private set; }

        /// <summary>
        /// Throws an <see cref="ObjectDisposedException"/> if the instance is disposed.
        /// </summary>
        protected void ThrowIfDisposed()
        {
            // Type.Name excludes the namespace.
            ThrowIfDisposed(this.GetType().Name);
        }

        /// <summary>
        /// Throws an <see cref="ObjectDisposedException"/> if the instance is disposed.
        /// </summary>
        /// <param name="objectName">
        /// The instance that was disposed. The string will default to the 
        /// type name of the current <see cref="BaseDisposableObject"/> instance, as determined
        /// by the Reflection.Type.ToString() method if not specified.
        /// </param>
        protected void ThrowIfDisposed(string objectName)
        {
            // Does nothing while Disposed is false.
            if (Disposed)
                throw new ObjectDisposedException(objectName);
        }

        /// <summary>
        /// Throws an <see cref="ObjectDisposedException"/> if the instance is disposed.
        /// </summary>
        /// <param name="objectName">
        /// The instance that was disposed. The string will default to the 
        /// type name of the current <see cref="BaseDisposableObject"/> instance, as determined
        /// by the Reflection.Type.ToString() method if not specified.
        /// </param>
        /// <param name="message">An additional exception message.</param>
        protected void ThrowIfDisposed(string objectName, string message)
        {
            if (Disposed)
                throw new ObjectDisposedException(objectName, message);
        }

        /// <summary>
        /// Throws an <see cref="ObjectDisposedException"/> if the instance is disposed.
        /// </summary>
        /// <param name="objectName">
        /// The instance that was disposed. The string will default to the 
        /// type name of the current <see cref="BaseDisposableObject"/> instance, as determined
        /// by the Reflection.Type.ToString() method if not specified.
        /// </param>
        /// <param name="innerException">
        /// An exception that was unhandled during the disposal of this instance.
        /// </param>
        protected void ThrowIfDisposed(string objectName, Exception innerException)
        {
            if (Disposed)
                throw new ObjectDisposedException(objectName, innerException);
        }

        /// <summary>
        /// Disposes of unmanaged resources.
        /// </summary>
        /// <remarks>
        /// Test the <see cref="Disposed"/> property to determine the disposing state of this instance prior
        /// to performing any operations.
        /// </remarks>
        protected virtual void DisposeUnmanagedResources()
        {
        }

        /// <summary>
        /// Disposes of managed resources.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Test the <see cref="Disposed"/> property to determine the disposing state of this instance prior
        /// to performing any operations.
        /// </para>
        /// <para>
        /// Encapsulated fields and properties should be disposed within this method for a complete
        /// and recursive object destruction.
        /// </para>
        /// </remarks>
        protected virtual void DisposeManagedResources()
        {
        }

        /// <summary>
        /// Performs the disposing of the instance.
        /// </summary>
        /// <remarks>
        /// Derived instances can avoid re-defining a <see cref="IDisposable.Dispose"/> method by
        /// overriding the <see cref="DisposeManagedResources"/> and <see cref="DisposeUnmanagedResources"/> method.
        /// </remarks>
        /// <param name="disposing">
        /// A <see langword="bool"/> specifying whether the instance is disposing or just
        /// finalizing.
        /// </param>
        protected void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (Disposed)
                return;

            // Managed members are touched only on an explicit Dispose. During finalization, the
            // objects they refer to may already have been finalized.
            if (disposing)
                DisposeManagedResources();

            DisposeUnmanagedResources();
            // Set only after both steps finish. While the Dispose... methods run, Disposed still
            // reads false, and if one of them throws, a later Dispose call runs the cleanup again.
            Disposed = true;
        }
    }
}
