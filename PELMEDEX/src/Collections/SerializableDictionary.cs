/*
 * Keeps key/value pairs in a Dictionary that can also be written to and read from XML, and copied
 * or turned into and back from lists of pairs. WriteXml writes a Dictionary element with one Item
 * per entry, and each Item holds Key and Value elements filled by XmlSerializer for TKey and
 * TValue. ReadXml walks that same shape, so element names changed in one must change in the other.
 * DictionarySchema is the schema provider named in the class attribute and describes the same
 * shape under the shared namespace constant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// Defines a serializable typed dictionary for Linq and binding.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    [Serializable]
    [XmlSchemaProvider("DictionarySchema")]
    [XmlRoot("Dictionary", IsNullable=true)]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable, ICloneable
    {
        #region Member Variables

        /// <summary>
        /// The Dictionary and Item elements written by WriteXml and the schema built by
        /// DictionarySchema all use this namespace, so the three must agree.
        /// </summary>
        private const string m_SerializationNamespace = "http://www.vendor.example/xml/serialization";
        #endregion
        #region Constructors
        public SerializableDictionary() { }
        /// <summary>
        /// Lets runtime serialization of this [Serializable] class rebuild the entries through the
        /// Dictionary base constructor, apart from the XML path.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion
        #region IXmlSerializable Members

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Both serializers are created once per call and reused for every entry.
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            writer.WriteStartElement("Dictionary", m_SerializationNamespace);

            foreach (TKey key in this.Keys)
            {
                TValue value = this[key];
                writer.WriteStartElement("Item", m_SerializationNamespace);

                // Key and Value are written without a namespace argument, while Dictionary and
                // Item pass the namespace constant.
                writer.WriteStartElement("Key");
                // XmlSerializer writes the key under its own root element nested inside Key;
                // ReadXml reads that nested element back.
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            // The whole current element is copied to a string and read by a separate reader, so
            // the loop below cannot run past this element, and ReadOuterXml has already moved the
            // outer reader beyond it.
            PELMEDEX.Xml.XmlNamespaceReader nsReader = new PELMEDEX.Xml.XmlNamespaceReader(new StringReader(reader.ReadOuterXml()), string.Empty, string.Empty);

            try
            {
                #region Initialize Variables

                TKey key = default(TKey);
                TValue value = default(TValue);
                PELMEDEX.Xml.XmlNamespaceReader tmpNsReader = null;

                #endregion

                while (nsReader.Read())
                {
                    if (nsReader.IsStartElement("Item"))
                    {
                        // Resetting at each Item keeps a key or value from the previous entry from
                        // carrying into the next one.
                        key = default(TKey);
                        value = default(TValue);
                    }
                    if (nsReader.IsStartElement("Key"))
                    {
                        try
                        {
                            // Read steps from the Key start tag onto its content, the element
                            // XmlSerializer wrote, and ReadOuterXml then takes that element alone
                            // to deserialize.
                            nsReader.Read();
                            tmpNsReader = new PELMEDEX.Xml.XmlNamespaceReader(new StringReader(nsReader.ReadOuterXml()), string.Empty, string.Empty);
                            key = (TKey)keySerializer.Deserialize(tmpNsReader);
                        }
                        finally { if (tmpNsReader != null) { tmpNsReader.Close(); } }
                    }
                    if (nsReader.IsStartElement("Value"))
                    {
                        try
                        {
                            nsReader.Read();
                            tmpNsReader = new PELMEDEX.Xml.XmlNamespaceReader(new StringReader(nsReader.ReadOuterXml()), string.Empty, string.Empty);
                            value = (TValue)valueSerializer.Deserialize(tmpNsReader);
                            // An entry is added only when its Value is read, using the key read
                            // before it in the same Item; if a key appears again, the first value
                            // is kept and later ones are skipped.
                            if (!this.ContainsKey(key)) { this.Add(key, value); }
                        }
                        finally { if (tmpNsReader != null) { tmpNsReader.Close(); } }
                    }
                }
            }
            finally { nsReader.Close(); }
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            // Returns null; the schema comes from DictionarySchema, which the XmlSchemaProvider
            // attribute names.
            return null;
        }

        public static XmlQualifiedName DictionarySchema(XmlSchemaSet xss)
        {
            // Key and Value are declared as xs:string in this schema whatever TKey and TValue are.
            XmlSchema schema = XmlSchema.Read(
                new StringReader(
                    string.Format("<xs:schema id='DictionarySchema' targetNamespace='{0}' "+
                        "elementFormDefault='qualified' xmlns='{0}' xmlns:mstns='{0}' "+
                        "xmlns:xs='http://www.w3.org/2001/XMLSchema'>"+
                        "<xs:complexType name='DictionaryType'>"+
                        "<xs:sequence><xs:element name='Item' type='ItemType' "+
                        "maxOccurs='unbounded' /></xs:sequence></xs:complexType>"+
                        "<xs:complexType name='ItemType'><xs:sequence><xs:element name='Key' "+
                        "type='xs:string' /><xs:element name='Value' type='xs:string' />"+
                        "</xs:sequence></xs:complexType><xs:element name='Dictionary' "+
                        "type='mstns:DictionaryType'></xs:element></xs:schema>",
                        m_SerializationNamespace)
                ), null);
            xss.XmlResolver = new XmlUrlResolver();
            xss.Add(schema);
            // Returns the name of the complex type, not of the Dictionary element.
            return new XmlQualifiedName("DictionaryType", m_SerializationNamespace);
        }
        #endregion
        #region ICloneable Members
        public object Clone()
        {
            // Keys and values are copied as they are, not cloned, and the new dictionary uses the
            // default key comparer rather than this one's.
            SerializableDictionary<TKey, TValue> dictionary = new SerializableDictionary<TKey, TValue>();
            foreach (TKey key in this.Keys)
            {
                dictionary.Add(key, this[key]);
            }
            return dictionary;
        }
        #endregion
        #region Operations
        public List<SerializableKeyValuePair<TKey,TValue>> ToList()
        {
            List<SerializableKeyValuePair<TKey, TValue>> list = new List<SerializableKeyValuePair<TKey, TValue>>();
            foreach (TKey key in this.Keys)
            {
                // Pairs come out in the order Keys enumerates them.
                list.Add(new SerializableKeyValuePair<TKey, TValue>(key, this[key]));
            }
            return list;
        }
        public static SerializableDictionary<TKey, TValue> FromList(List<SerializableKeyValuePair<TKey, TValue>> list)
        {
            SerializableDictionary<TKey, TValue> dictionary = new SerializableDictionary<TKey, TValue>();
            foreach (SerializableKeyValuePair<TKey, TValue> keyValuePairs in list)
            {
                // When keys repeat, the first pair in the list wins and later ones are dropped.
                if (!dictionary.ContainsKey(keyValuePairs.Key))
                {
                    dictionary.Add(keyValuePairs.Key, keyValuePairs.Value);
                }
            }
            return dictionary;
        }
        #endregion
    }
}
