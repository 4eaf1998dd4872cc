using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PELMEDEX.Xml.Serialization
{
    /// <summary>
    /// Xml Serialization Utility class.
    /// </summary>
    public static class XmlSerializationUtilities
    {
        /// <summary>
        /// Serializes an object to an instance of the <see cref="System.String"/> class.
        /// </summary>
        /// <typeparam name="T">The type of the object being serialized.</typeparam>
        /// <param name="o">The object to serialize.</param>
        /// <returns>A <see cref="System.String"/> object containing the XML representation of the object - will be UTF8 encoded.</returns>
        public static string SerializeObjectToString<T>(T o)
        {
            // The serializer is built for the static type T. A runtime type it does not know about
            // makes Serialize throw.
            var serializer = new XmlSerializer(typeof(T));
            MemoryStream stream = null;
            XmlTextWriter writer = null;
            try
            {
                stream = new MemoryStream();
                // Encoding.UTF8 decides the encoding named in the XML declaration written into the
                // stream.
                writer = new XmlTextWriter(stream, Encoding.UTF8);
                serializer.Serialize(writer, o);
                stream = (MemoryStream)writer.BaseStream;
                var result = StringUtilities.UTF8ByteArrayToString(stream.ToArray());

                // Kind of strange, but create a new instance of our base object
                stream.Position = 0;
                o = (T) serializer.Deserialize(stream);
                
                return result;
            }
            finally
            {
                // Closing a stream twice is allowed, so the order of these two Close calls does
                // not matter.
                if (stream != null)
                    stream.Close();
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Deserializes an object.
        /// </summary>
        /// <typeparam name="T">The base type to desieralize to.</typeparam>
        /// <param name="xml">String containing UTF8 encoded xml to deserialize.</param>
        /// <returns>A new instance of type T, containing the original serialized values.</returns>
        public static T DeserializeObjectFromString<T>(string xml)
        {
            // The input string is converted to UTF-8 bytes before parsing. The text must therefore
            // be valid for that encoding.
            var serializer = new XmlSerializer(typeof(T));
            MemoryStream stream = null;
            XmlTextWriter writer = null;
            var o = default(T);
            try
            {
                stream = new MemoryStream(StringUtilities.StringToUTF8ByteArray(xml));
                o = (T)serializer.Deserialize(stream);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
                if (writer != null)
                    writer.Close();
            }

            return o;
        }
    }
}
