using System;

namespace PELMEDEX.Xml.Serialization
{
    /// <summary>
    /// Base collection for implementing serializable collections that wish to use the <see cref="PELMEDEX.Xml.Serialization.AbstractXmlSerializer<T>"/>
    /// So this allows you to take any serializable class and place it in a collection where derived type information will be included within the
    /// serialized representation, and when deserialized you will get back the orginal instance type you serialized originally.
    /// </summary>
    [Serializable]
    public abstract class XmlSerializationCollection : XmlSerializationCollection<object>
    {
        /// <summary>
        /// Fixes the item type to object. The constructor is protected, so only derived collections
        /// can be created.
        /// </summary>
        protected XmlSerializationCollection()
        {

        }
    }

}
