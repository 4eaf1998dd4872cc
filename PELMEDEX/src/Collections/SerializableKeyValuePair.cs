using System;
using System.Collections.Generic;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// Represents a serializable key/value pair, like a <see cref="KeyValuePair{TKey, TValue}"/>.
    /// </summary>
    /// <typeparam name="TKey">The key type.</typeparam>
    /// <typeparam name="TValue">The value type.</typeparam>
    [Serializable()]
    public class SerializableKeyValuePair<TKey, TValue> : Xml.Serialization.XmlSerializationBase
    {
        // Note: We need public getters and setters for the XmlSerializer

        private TKey m_Key;
        /// <summary>
        /// [Serializable] binary serialization stores the private fields, so renaming m_Key or
        /// m_Value breaks previously stored data. XmlSerializer instead uses the public Key and
        /// Value properties and the parameterless constructor, so renaming those changes the XML
        /// element names.
        /// </summary>
        private TValue m_Value;

        /// <summary>
        /// Gets or sets the key of the key/value pair.
        /// </summary>
        /// <value>The key of the key/value pair.</value>
        public TKey Key
        {
            get
            {
                return m_Key;
            }
            // Any value is accepted, including null for reference types.
            set
            {
                m_Key = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the key/value pair.
        /// </summary>
        /// <value>The value of the key/value pair.</value>
        public TValue Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SerializableKeyValuePair{TKey, TValue}"/>.
        /// </summary>
        public SerializableKeyValuePair()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SerializableKeyValuePair{TKey, TValue}"/>.
        /// </summary>
        /// <param name="key">The <see cref="Key"/> of the <see cref="SerializableKeyValuePair{TKey, TValue}"/>.</param>
        /// <param name="value">The <see cref="Value"/> of the <see cref="SerializableKeyValuePair{TKey, TValue}"/>.</param>
        public SerializableKeyValuePair(TKey key, TValue value)
        {
            // Stored as given, with no checks.
            m_Key = key;
            m_Value = value;
        }
    }
}
