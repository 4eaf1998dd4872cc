using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using PELMEDEX.Properties;

namespace PELMEDEX
{
    /// <summary>
    /// Provides a base implementation of the <see cref="T:System.IDisposable"/> pattern.
    /// </summary>
    [Serializable]
    public abstract class Disposable : IDisposable
    {
        /// <summary>
        /// Set in a finally block, so it stays true even when a Disposed handler throws.
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// A value indicating whether the instance has been disposed.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        private event EventHandler m_Disposed;

        /// <summary>
        /// Called whenever the instance has been disposed.
        /// </summary>
        /// <remarks>
        /// Only fires once, even with multiple calls to Dispose.
        /// </remarks>
        public event EventHandler Disposed
        {
            add { m_Disposed += value; }
            remove { m_Disposed -= value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Disposable"/> class.
        /// </summary>
        public Disposable()
        {
        }

        /// <summary>
        /// Finalizes the instance.
        /// </summary>
        ~Disposable()
        {
            // Passes false, so Disposed handlers are not invoked during finalization.
            Dispose(false);
        }

        /// <summary>
        /// Disposes of the instance.
        /// </summary>
        public void Dispose()
        {
            // Later calls are no-ops, which is why Disposed fires only once.
            if (!m_IsDisposed)
            {
                Dispose(true);
                // Skipped if Dispose(true) throws, leaving the finalizer to run later.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Provides the implementation of <see cref="Dispose()"/>. 
        /// </summary>
        /// <param name="disposing">A value indicating whether this object is being disposed, or finalized.</param>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Local copy keeps the invocation stable if a handler unsubscribes during the
                    // call.
                    EventHandler handler = m_Disposed;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                        handler = null;
                    }
                }
                
            }
            finally
            {
                m_IsDisposed = true;
            }
        }


        /// <summary>
        /// Verifies that the object has not been disposed.
        /// </summary>
        /// <remarks>
        /// This method should be called by derived classes to check
        /// for disposed objects when properties are modified.
        /// </remarks>
        /// <exception cref="ObjectDisposedException">Thrown if this <see cref="Component"/> has been disposed.</exception>
        protected void CheckDisposed()
        {
            // Derived classes call this before work that needs a live instance.
            if (m_IsDisposed)
            {
                string name = GetType().FullName;
                throw new ObjectDisposedException(name, string.Format(CultureInfo.InvariantCulture, Resources.ObjectIsDisposed, name));
            }
        }
    }
}
