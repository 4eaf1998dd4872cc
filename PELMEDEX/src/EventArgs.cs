using System;

namespace PELMEDEX
{
    /// <summary>
    /// A generic System.EventArgs implementation.
    /// </summary>
    /// <typeparam name="T">The event data type.</typeparam>
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// Data is read-only to callers, but derived types can still assign m_Data.
        /// </summary>
        protected T m_Data;

        /// <summary>
        /// Gets the typed event data.
        /// </summary>
        public T Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Initializes a new instance of the System.EventArgs class with the Data property.
        /// </summary>
        /// <param name="data">The event data.</param>
        public EventArgs(T data)
        {
            m_Data = data;
        }
    }
}
