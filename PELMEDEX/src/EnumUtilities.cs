using System;
using System.Threading;
using PELMEDEX.Collections;

namespace PELMEDEX
{
    /// <summary>
    /// Enum utility class.
    /// </summary>
    public static class EnumUtilities
    {
        /// <summary>
        /// Enum dictionaries cache.
        /// </summary>
        private static SerializableDictionary<Type, SerializableDictionary<int, string>> m_EnumDictionaries;

        /// <summary>
        /// Guards the enum dictionaries cache.
        /// </summary>
        private static readonly object m_EnumDictionariesLock = new object();

        /// <summary>
        /// Parses the enum.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static T ParseEnum<T>(string name)
        {
            Guard.ArgumentNotNull(name, "name");

            // Matching is case-sensitive, and an unknown name throws. Enum.Parse also accepts
            // numeric strings and comma-separated names.
            return (T)Enum.Parse(typeof(T), name);
        }

        /// <summary>
        /// Converts the specified value of a T to its equivalent enumerated object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="i">The object.</param>
        /// <returns></returns>
        public static T ToObject<T>(int i)
        {
            // No range check is made, so an int with no defined member still converts.
            return (T)Enum.ToObject(typeof(T), i);
        }

        /// <summary>
        /// Converts a enum to a <see cref="SerializableDictionary<int,string>"/> where the int is the enum's value and the string is the string representation.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        /// <returns></returns>
        public static SerializableDictionary<int, string> ToDictionary(Type enumType)
        {
            return ToDictionary(enumType, false);
        }

        /// <summary>
        /// Converts a enum to a <see cref="SerializableDictionary<int,string>"/> where the int is the enum's value and the string is the string representation.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        /// <param name="useCache">if set to <c>true</c> [use cache].</param>
        /// <returns></returns>
        public static SerializableDictionary<int, string> ToDictionary(Type enumType, bool useCache)
        {
            Guard.ArgumentNotNull(enumType, "enumType");

            if (useCache)
            {
                // The cache is created on the first call that asks for it. That call always builds
                // a fresh dictionary.
                lock (m_EnumDictionariesLock)
                {
                    if (m_EnumDictionaries == null)
                        m_EnumDictionaries = new SerializableDictionary<Type, SerializableDictionary<int, string>>();
                    else if (m_EnumDictionaries.ContainsKey(enumType))
                        return m_EnumDictionaries[enumType];
                }
            }

            var valueDictionary = new SerializableDictionary<int, string>();
            // The (int) unbox below needs an int-based enum. Any other underlying type throws
            // InvalidCastException.
            Array enumItems = Enum.GetValues(enumType);
            foreach (object item in enumItems)
            {
                // Members that share a value collapse to one entry. Its name is whatever ToString
                // returns for that value, e.g. A=1 and B=1 give a single key 1.
                if (valueDictionary.ContainsKey(((int)item)) == false)
                    valueDictionary.Add((int)item, item.ToString());
            }

            if (useCache)
            {
                Monitor.Enter(m_EnumDictionariesLock);
                try
                {
                    // If another caller stored this type first, the stored dictionary stays. This
                    // call still returns its own new dictionary.
                    if (m_EnumDictionaries.ContainsKey(enumType) == false)
                        m_EnumDictionaries.Add(enumType, valueDictionary);
                }
                finally
                {
                    Monitor.Exit(m_EnumDictionariesLock);
                }
            }

            return valueDictionary;
        }
    }
}
