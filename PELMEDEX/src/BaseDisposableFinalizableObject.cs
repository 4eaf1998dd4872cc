using System;

namespace PELMEDEX
{
    /// <summary>
    /// A base implementation of a finalizable object that supports <see cref="IDisposable"/> disposing.
    /// Not to be used to manage finalizable objects.
    /// </summary>
    public class BaseDisposableFinalizableObject : BaseDisposableObject
    {
        /// <summary>
        /// Finalizes an instance of the <see cref="BaseDisposableFinalizableObject"/> class.
        /// </summary>
        ~BaseDisposableFinalizableObject()
        {
            // Only unmanaged cleanup runs here. This runs only if Dispose was never called,
            // because Dispose suppresses finalization.
            Dispose(false);
        }
    }
}
