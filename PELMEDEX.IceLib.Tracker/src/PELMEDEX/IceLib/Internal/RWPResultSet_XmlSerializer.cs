/*
 * Serialization support for RWPResultSet, tied to one fixed XML reader and writer pair. The
 * contract class answers only for RWPResultSet and hands out RWPResultSetSerializer. That
 * serializer accepts a rows start element in the empty namespace and forwards Serialize and
 * Deserialize to Write4_rows and Read4_rows on the reader and writer that the abstract base
 * creates. The contract also exposes lookup tables, each holding one key string that names those
 * same methods and that serializer.
 */
namespace PELMEDEX.IceLib.Internal
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Xml;
    using System.Xml.Serialization;

    internal abstract class XmlSerializer12093589423 : XmlSerializer
    {
        protected override XmlSerializationReader CreateReader()
        {
            return new XmlSerializationReaderRWPResultSet2093589423();
        }

        protected override XmlSerializationWriter CreateWriter()
        {
            return new XmlSerializationWriterRWPResultSet2093589423();
        }
    }

    internal sealed class RWPResultSetSerializer : XmlSerializer12093589423
    {
        /// <summary>
        /// IsStartElement first skips past whitespace and comments to content, then checks for an
        /// element named rows with no namespace; any other root gives false.
        /// </summary>
        public override bool CanDeserialize(XmlReader xmlReader)
        {
            return xmlReader.IsStartElement("rows", "");
        }

        /// <summary>
        /// The cast throws InvalidCastException if the writer is not the type that CreateWriter
        /// returns.
        /// </summary>
        protected override void Serialize(object objectToSerialize, XmlSerializationWriter writer)
        {
            ((XmlSerializationWriterRWPResultSet2093589423) writer).Write4_rows(objectToSerialize);
        }

        protected override object Deserialize(XmlSerializationReader reader)
        {
            return ((XmlSerializationReaderRWPResultSet2093589423) reader).Read4_rows();
        }
    }

    internal class XmlSerializerContract2093589423 : XmlSerializerImplementation
    {
        private Hashtable readMethods;
        private Hashtable typedSerializers;
        private Hashtable writeMethods;

        public override bool CanSerialize(Type type)
        {
            if (type != typeof(RWPResultSet))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new serializer on each call, and null for any type that CanSerialize rejects.
        /// </summary>
        public override XmlSerializer GetSerializer(Type type)
        {
            if (type == typeof(RWPResultSet))
            {
                return new RWPResultSetSerializer();
            }
            return null;
        }

        /// <summary>
        /// Each get builds a fresh reader, unlike the tables below, which are cached.
        /// </summary>
        public override XmlSerializationReader Reader
        {
            get
            {
                return new XmlSerializationReaderRWPResultSet2093589423();
            }
        }

        public override Hashtable ReadMethods
        {
            get
            {
                // Built on first access and then cached; the second null check keeps a table
                // already stored, so later calls return the same instance.
                if (this.readMethods == null)
                {
                    Hashtable hashtable = new Hashtable();
                    // The same key string is used in TypedSerializers and WriteMethods, so the
                    // three tables line up for RWPResultSet.
                    hashtable["PELMEDEX.IceLib.Internal.RWPResultSet::rows:False:"] = "Read4_rows";
                    if (this.readMethods == null)
                    {
                        this.readMethods = hashtable;
                    }
                }
                return this.readMethods;
            }
        }

        public override Hashtable TypedSerializers
        {
            get
            {
                if (this.typedSerializers == null)
                {
                    Hashtable hashtable = new Hashtable();
                    // Add would throw on a duplicate key, but the table is new and gets only this
                    // one entry.
                    hashtable.Add("PELMEDEX.IceLib.Internal.RWPResultSet::rows:False:", new RWPResultSetSerializer());
                    if (this.typedSerializers == null)
                    {
                        this.typedSerializers = hashtable;
                    }
                }
                return this.typedSerializers;
            }
        }

        public override XmlSerializationWriter Writer
        {
            get
            {
                return new XmlSerializationWriterRWPResultSet2093589423();
            }
        }

        public override Hashtable WriteMethods
        {
            get
            {
                if (this.writeMethods == null)
                {
                    Hashtable hashtable = new Hashtable();
                    hashtable["PELMEDEX.IceLib.Internal.RWPResultSet::rows:False:"] = "Write4_rows";
                    if (this.writeMethods == null)
                    {
                        this.writeMethods = hashtable;
                    }
                }
                return this.writeMethods;
            }
        }
    }
}
