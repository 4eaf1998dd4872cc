/*
 * Connects the XmlSerializer framework to one reader class and one writer class for
 * SessionManagerClusterCache. XmlSerializer11921239130 builds a new reader or writer on every
 * call. SessionManagerClusterCacheSerializer casts that object back and calls its single
 * Read11_SessionManagerClusterCache or Write11_SessionManagerClusterCache entry point.
 * XmlSerializerContract1921239130 publishes the same pairing through lookup tables and type
 * checks, and handles only the exact SessionManagerClusterCache type.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using PELMEDEX.IceLib.Connection.Internal;
    using System;
    using System.Collections;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Both factory methods return a fresh instance, so no reader or writer state is shared between
    /// calls.
    /// </summary>
    internal abstract class XmlSerializer11921239130 : XmlSerializer
    {
        protected override XmlSerializationReader CreateReader()
        {
            return new XmlSerializationReaderSessionManagerClusterCache1921239130();
        }

        protected override XmlSerializationWriter CreateWriter()
        {
            return new XmlSerializationWriterSessionManagerClusterCache1921239130();
        }
    }

    internal sealed class SessionManagerClusterCacheSerializer : XmlSerializer11921239130
    {
        public override bool CanDeserialize(XmlReader xmlReader)
        {
            // True only for a SessionManagerClusterCache start element in no namespace; any other
            // name or namespace gives false.
            return xmlReader.IsStartElement(@"SessionManagerClusterCache", @"");
        }

        /// <summary>
        /// The cast relies on CreateWriter above, and a writer of any other class would throw
        /// InvalidCastException. Deserialize depends on CreateReader in the same way.
        /// </summary>
        protected override void Serialize(object objectToSerialize, XmlSerializationWriter writer)
        {
            ((XmlSerializationWriterSessionManagerClusterCache1921239130)writer).Write11_SessionManagerClusterCache(objectToSerialize);
        }

        protected override object Deserialize(XmlSerializationReader reader)
        {
            return ((XmlSerializationReaderSessionManagerClusterCache1921239130)reader).Read11_SessionManagerClusterCache();
        }
    }

    internal class XmlSerializerContract1921239130 : global::System.Xml.Serialization.XmlSerializerImplementation
    {
        /// <summary>
        /// Null until the matching property first builds it. All three tables use one key string,
        /// so one lookup finds the read method, the write method and the serializer.
        /// </summary>
        private Hashtable readMethods = null;
        private Hashtable writeMethods = null;
        private Hashtable typedSerializers = null;

        public override XmlSerializationReader Reader
        {
            get { return new XmlSerializationReaderSessionManagerClusterCache1921239130(); }
        }

        public override XmlSerializationWriter Writer
        {
            get { return new XmlSerializationWriterSessionManagerClusterCache1921239130(); }
        }

        public override Hashtable ReadMethods
        {
            get
            {
                if (readMethods == null)
                {
                    Hashtable _tmp = new Hashtable();
                    _tmp["PELMEDEX.IceLib.Connection.Internal.SessionManagerClusterCache::SessionManagerClusterCache:True:"] = "Read11_SessionManagerClusterCache";
                    // The second null check keeps a table that is already stored rather than
                    // replacing it.
                    if (readMethods == null) readMethods = _tmp;
                }
                return readMethods;
            }
        }

        public override Hashtable WriteMethods
        {
            get
            {
                if (writeMethods == null)
                {
                    Hashtable _tmp = new Hashtable();
                    _tmp["PELMEDEX.IceLib.Connection.Internal.SessionManagerClusterCache::SessionManagerClusterCache:True:"] = "Write11_SessionManagerClusterCache";
                    if (writeMethods == null) writeMethods = _tmp;
                }
                return writeMethods;
            }
        }

        public override Hashtable TypedSerializers
        {
            get
            {
                if (typedSerializers == null)
                {
                    Hashtable _tmp = new Hashtable();
                    _tmp.Add("PELMEDEX.IceLib.Connection.Internal.SessionManagerClusterCache::SessionManagerClusterCache:True:", new SessionManagerClusterCacheSerializer());
                    if (typedSerializers == null) typedSerializers = _tmp;
                }
                return typedSerializers;
            }
        }

        /// <summary>
        /// Exact Type comparison, so a subclass gets false here and null from GetSerializer.
        /// </summary>
        public override bool CanSerialize(System.Type type)
        {
            if (type == typeof(global::PELMEDEX.IceLib.Connection.Internal.SessionManagerClusterCache)) return true;
            return false;
        }

        public override XmlSerializer GetSerializer(System.Type type)
        {
            // Each call returns a new serializer, separate from the one held in TypedSerializers.
            if (type == typeof(global::PELMEDEX.IceLib.Connection.Internal.SessionManagerClusterCache)) return new SessionManagerClusterCacheSerializer();
            return null;
        }
    }
}
