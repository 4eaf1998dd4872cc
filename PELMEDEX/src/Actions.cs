using System;
using System.Collections.Generic;

namespace PELMEDEX
{
    /// <summary>
    /// A collection of common action implementations.
    /// </summary>
    public static class Actions
    {
        /// <summary>
        /// Returns an action that writes its passed value to the console.
        /// </summary>
        /// <typeparam name="T">The action data type.</typeparam>
        /// <returns>An flexible action that writes data to the console. </returns>
        public static Action<T> WriteLine<T>()
        {
            // T is bound to Console.WriteLine(object), so values are boxed and printed through
            // ToString. A null item writes an empty line.
            return item => Console.WriteLine(item);
        }

        /// <summary>
        /// Returns an action that writes data to the console using the given <paramref name="format"/>.
        /// </summary>
        /// <typeparam name="T">The action data type.</typeparam>
        /// <param name="format">The format string.</param>
        /// <returns>An flexible action that writes data using a format string to the console. </returns>
        public static Action<T> WriteLine<T>(string format)
        {
            // Composite formatting: the item is argument {0} of format.
            return item => Console.WriteLine(format, item);
        }

        /// <summary>
        /// Returns an action that sets an item in the given <paramref name="dictionary"/> using
        /// the passed <paramref name="value"/> and key.
        /// </summary>
        /// <typeparam name="TKey">The dictionary key type.</typeparam>
        /// <typeparam name="TValue">The dictionary value type.</typeparam>
        /// <param name="dictionary">The target dictionary instance.</param>
        /// <param name="value">The dictionary item value.</param>
        /// <returns>An action that sets the dictionary item for the passed key.</returns>
        public static Action<TKey> SetItem<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TValue value)
        {
            // The value is captured once when the action is created, and every call assigns that
            // same value. The indexer overwrites an existing key instead of throwing, as Add
            // would.
            return key => dictionary[key] = value;
        }
    }
}
