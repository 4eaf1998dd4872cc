using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using PELMEDEX.Properties;

namespace PELMEDEX.Xml.Serialization
{
	/// <summary>
    /// Base Xml serializer class. 
    /// This class uses implicit typecasting, and allows you to create an object
    /// of type X and serialize it as though it were a class of type Y, as long as
    /// implicit typecasting from X to Y is defined.
    /// </summary>
    /// <typeparam name="T">The target type</typeparam>
    [Serializable]
    public class AbstractXmlSerializer<T> : IXmlSerializable
    {
        #region Fields

        private T _Value;
        #endregion

        #region Constructors

        private AbstractXmlSerializer() {}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        public AbstractXmlSerializer(T value)
        {
            _Value = value; 
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Value of this instance
        /// </summary>
        public T Value
        {
            get 
            {
                return _Value;
            }
        }

        #endregion

        #region Conversion

        /// <summary>
        ///  Implicit type cast for converting instance type to specified abstracted type
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static implicit operator AbstractXmlSerializer<T> (T p) 
        { 
            // A null value becomes a null wrapper, not a wrapper holding null.
            if (p != null) 
            { 
                return new AbstractXmlSerializer<T>(p); 
            } 
            else 
                return null;
        }

        /// <summary>
        /// Implicit type cast for converting abstract type back to the instance type
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static implicit operator T (AbstractXmlSerializer<T> p)
        {
            // A null wrapper converts back to default(T).
            if (p != null)
            {
                return p.Value;
            }
            else
                return default(T);
        }
                
        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // This attribute holds the assembly-qualified name written by WriteXml. If it is empty
            // or missing, the written value was null.
            string type = reader.GetAttribute("type");

            if (string.IsNullOrEmpty(type))
            {
                this._Value = default(T);
                reader.Skip();
                return;
            }

            Type t = Type.GetType(type, true);

            // A named type that is neither T nor derived from T is rejected before any content
            // is read.
            if (!typeof(T).IsAssignableFrom(t))
            {
                throw new InvalidOperationException(string.Format(Resources.ExceptionUnexpectedType, t, typeof(T)));
            }

            // The wrapper element is stepped over so the runtime type's serializer reads the
            // inner element.
            reader.ReadStartElement();
            this._Value = (T) new XmlSerializer(t).Deserialize(reader);
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            if (this._Value == null)
            {
                writer.WriteAttributeString("type", string.Empty);
                return;
            }

            // The runtime type is written, not T, so ReadXml can rebuild it. For example, a Dog
            // held as Animal comes back as Dog.
            writer.WriteAttributeString("type", this._Value.GetType().AssemblyQualifiedName);

            // A serializer for the runtime type also writes members that exist only on the derived
            // type.
            new XmlSerializer(this._Value.GetType()).Serialize(writer, this._Value);
        }
        #endregion
    }
}
