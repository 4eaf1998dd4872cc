namespace PELMEDEX
{
    using System;
    using System.Threading;

    /// <summary>
    /// Base abstract class that disposable reference counted objects
    /// should inherit in order to become reference counted.
    /// </summary>
    public abstract class ReferenceCountedDisposableBase
    :
        BaseDisposableObject,
        IReferenceCounted
    {
        #region Instance Fields
        /// <summary>
        /// Changed only through Interlocked, so increments and decrements from different threads
        /// are never lost.
        /// </summary>
        private Int32 _referenceCount = 0;
        #endregion

        #region IReferenceCounted Members
        /// <summary>
        /// Increments the reference count, returning the new value
        /// on success.
        /// </summary>
        /// <returns>The incremented reference count.</returns>
        public Int32 IncrementReferenceCount()
        {
            return Interlocked.Increment(ref this._referenceCount);
        }

        /// <summary>
        /// Decrements the reference count on success, returning the
        /// new value.
        /// </summary>
        /// <returns>The decremented reference count.</returns>
        public Int32 DecrementReferenceCount()
        {
            // Returns the new count, so the caller that sees 0 knows it dropped the last
            // reference. Nothing here prevents the count from going below zero.
            return Interlocked.Decrement(ref this._referenceCount);
        }
        #endregion

        #region Reference Counted Disposable Base Members
        /// <summary>
        /// Initializes a new instance of the ReferenceCountedDisposableBase class.
        /// </summary>
        protected ReferenceCountedDisposableBase()
            : base()
        {
            return;
        }
        #endregion
    }
}
