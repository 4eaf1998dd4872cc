using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELMEDEX.Patterns
{
    /// <summary>
    /// A simple Singleton manager.
    /// </summary>
    public static class SingletonManager
    {
        /// <summary>
        /// One instance per exact Type key; all access goes through m_Lock.
        /// </summary>
        private static Dictionary<Type, object> m_Instances = new Dictionary<Type, object>();
        private static readonly object m_Lock = new object();

        /// <summary>
        /// Sets the instance of a singleton object, registered under <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="singleton"></param>
        public static void SetInstance<T>(T singleton)
        {
            SetInstance(typeof(T), singleton);
        }

        /// <summary>
        /// Sets the instance of a singleton object to a type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="singleton">Instance of type registered.</param>
        public static void SetInstance(Type type, object singleton)
        {
            lock(m_Lock)
            {
                // Replaces any existing registration for the type.
                if (m_Instances.ContainsKey(type))
                {
                    m_Instances[type] = singleton;
                }
                else
                {
                    m_Instances.Add(type, singleton);
                }
            }
        }

        /// <summary>
        /// Gets an instance of type "TInstanceType".
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <returns>Instance of type T.</returns>
        public static T GetInstance<T>()
        {
            // Null arguments select the parameterless constructor.
            return GetInstance<T>((object[])null);
        }

        /// <summary>
        /// Gets an instance of type "TInstanceType" which is created with the
        /// specified arguments. Note: are arguments only used if the
        /// Singleton instance does not already exist.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <param name="args">Arguments to use when creating the instance.</param>
        /// <returns>An instance of type TInstanceType</returns>
        public static T GetInstance<T>(params object[] args)
        {
            // Throws InvalidCastException if the instance registered for typeof(T) is not a T.
            return (T)GetInstance(typeof (T), args);
        }

        /// <summary>
        /// Gets an instance of type "TInstanceType".
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Instance of type <paramref name="type"/>.</returns>
        public static object GetInstance(Type type)
        {
            return GetInstance(type, (object[])null);
        }

        /// <summary>
        /// Gets an instance of type "TInstanceType" which is created with the
        /// specified arguments. Note: are arguments only used if the
        /// Singleton instance does not already exist.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="args">Arguments to use when creating the instance.</param>
        /// <returns>An instance of type <paramref name="type"/>.</returns>
        public static object GetInstance(Type type, params object[] args)
        {
            object result =  null;

            lock(m_Lock)
            {
                // Treats a stored null value as no instance.
                m_Instances.TryGetValue(type, out result);

                if (result == null)
                {
                    // NonPublic allows private constructors; args are used only here, on first
                    // creation.
                    result = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
                    m_Instances.Add(type, result);
                }
            }

            return result;
        }

        /// <summary>
        /// Clears all the singleton instances.
        /// </summary>
        public static void Clear()
        {
            lock(m_Lock)
            {
                // Disposal runs while holding the lock.
                foreach(Type type in m_Instances.Keys)
                {
                    IDisposable disposable = m_Instances[type] as IDisposable; 

                    if(disposable != null)
                    {
                        ((IDisposable) m_Instances[type]).Dispose();
                    }
                } 
                // Reached only if every Dispose call returns; an exception leaves the
                // registrations in place.
                m_Instances.Clear();
            } 
        }
    }
}
