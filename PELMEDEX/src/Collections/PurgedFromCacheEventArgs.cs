using System;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// Holds information about the cached entity that was purged.
    /// </summary>
    public class PurgedFromCacheEventArgs : EventArgs
    {
        #region Private Variables

        private object _Key;
        /// <summary>
        /// Holds the value stored under Key; the name follows the constructor parameter.
        /// </summary>
        private object _KeyValue;

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of the PurgedFromCacheEventArgs class.
        /// </summary>
        /// <param name="key">The key used to lookup the cache value.</param>
        /// <param name="keyValue">The value of the key.</param>
        public PurgedFromCacheEventArgs(object key, object keyValue)
        {
            _Key = key;
            _KeyValue = keyValue;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the Key used to find the object in the cache.
        /// </summary>
        public object Key
        {
            get { return _Key; }
        }

        /// <summary>
        /// Gets the value of the key.
        /// </summary>
        public object KeyValue
        {
            get { return _KeyValue; }
        }

        #endregion
    }
}
