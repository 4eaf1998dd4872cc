/*
 * Converts an XmlExternalPresenceProviders object to and from XML whose root is an
 * ExternalPresenceProviderData element in the empty namespace. That root holds a Collection
 * element of ExternalPresenceProvider children, each with ProviderName, ID and StatusUri text
 * elements. The writer class walks the object graph top-down, emitting the root, then the
 * collection, then one element per provider. The reader class mirrors that walk and compares
 * element names by reference against strings atomized in InitIDs, so InitIDs must run against the
 * same reader before any Read method. XmlExternalPresenceProvidersSerializer and the contract
 * class connect these reader and writer classes to the XmlSerializer machinery.
 */
#pragma warning disable 1591

namespace PELMEDEX.IceLib.Internal {
    using System.Xml.Serialization;
    
    
    internal class XmlSerializationWriterXmlExternalPresenceProviders595694396 : System.Xml.Serialization.XmlSerializationWriter {
        
        /// <summary>
        /// Entry point for writing. After the document start, a null object produces a root element
        /// marked as nil, and the method returns without writing any content.
        /// </summary>
        public void Write4_ExternalPresenceProviderData(object o) {
            this.WriteStartDocument();
            if ((o == null)) {
                this.WriteNullTagLiteral(@"ExternalPresenceProviderData", @"");
                return;
            }
            this.TopLevelElement();
            // Passes isNullable true and needType false, so the root object must be exactly
            // XmlExternalPresenceProviders and no xsi:type attribute is written for it.
            this.Write3_XmlExternalPresenceProviders(@"ExternalPresenceProviderData", @"", ((PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders)(o)), true, false);
        }
        
        private void Write3_XmlExternalPresenceProviders(string n, string ns, PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    this.WriteNullTagLiteral(n, ns);
                }
                return;
            }
            System.Type t;
            // When no xsi:type is being written, only the exact declared type can be represented;
            // a derived instance throws here rather than being written as its base type.
            if ((needType == false)) {
                t = o.GetType();
                if ((t != typeof(PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders))) {
                    throw this.CreateUnknownTypeException(o);
                }
            }
            this.WriteStartElement(n, ns, o, false, null);
            if (needType) {
                this.WriteXsiType(@"XmlExternalPresenceProviders", @"");
            }
            System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider> a = ((System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider>)(o.@Providers));
            // A null Providers list omits the Collection element entirely, while an empty list
            // writes an empty Collection element; the reader turns both cases back into an empty
            // list.
            if ((a != null)) {
                this.WriteStartElement(@"Collection", @"", null, false);
                for (int i = 0; (i < a.Count); i++) {
                    // Each list item is written with isNullable true, so a null entry in the list
                    // becomes a nil ExternalPresenceProvider element instead of being skipped.
                    this.Write2_XmlExternalPresenceProvider(@"ExternalPresenceProvider", @"", ((PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider)(a[i])), true, false);
                }
                this.WriteEndElement();
            }
            this.WriteEndElement(o);
        }
        
        private void Write2_XmlExternalPresenceProvider(string n, string ns, PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    this.WriteNullTagLiteral(n, ns);
                }
                return;
            }
            // Same exact-type rule as for the outer object: a subclass of
            // XmlExternalPresenceProvider throws an unknown-type exception here.
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider))) {
                    throw this.CreateUnknownTypeException(o);
                }
            }
            this.WriteStartElement(n, ns, o, false, null);
            if (needType) {
                this.WriteXsiType(@"XmlExternalPresenceProvider", @"");
            }
            // The three text children are always written in the order ProviderName, ID, StatusUri;
            // the reader accepts them in any order.
            this.WriteElementString(@"ProviderName", @"", o.@ProviderName);
            this.WriteElementString(@"ID", @"", o.@Id);
            this.WriteElementString(@"StatusUri", @"", o.@StatusUri);
            this.WriteEndElement(o);
        }
        
        /// <summary>
        /// No callbacks are registered because neither type needs custom handling during writing.
        /// </summary>
        protected override void InitCallbacks() {
        }
    }
    
    internal class XmlSerializationReaderXmlExternalPresenceProviders595694396 : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// These fields hold names interned in the reader's NameTable by InitIDs. Because the
        /// reader returns atomized strings, the object-reference comparisons below are equivalent
        /// to string comparisons; id2_Item holds the empty namespace.
        /// </summary>
        private string id3_XmlExternalPresenceProviders;
        
        private string id8_ID;
        
        private string id2_Item;
        
        private string id5_ExternalPresenceProvider;
        
        private string id4_Collection;
        
        private string id6_XmlExternalPresenceProvider;
        
        private string id1_ExternalPresenceProviderData;
        
        private string id7_ProviderName;
        
        private string id9_StatusUri;
        
        /// <summary>
        /// Reads the root. If it is an element with any name other than
        /// ExternalPresenceProviderData in the empty namespace, an exception is thrown. Non-element
        /// content goes to UnknownNode and the method returns null.
        /// </summary>
        public object Read4_ExternalPresenceProviderData() {
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)(this.id1_ExternalPresenceProviderData)) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))
                {
                    o = this.Read3_XmlExternalPresenceProviders(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, @":ExternalPresenceProviderData");
            }
            return ((object)(o));
        }
        
        private PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders Read3_XmlExternalPresenceProviders(bool isNullable, bool checkType) {
            // With checkType set, an xsi:type on the element must name
            // XmlExternalPresenceProviders in the empty namespace, or an exception is thrown. With
            // no xsi:type present, the element is read as that type.
            System.Xml.XmlQualifiedName xsiType = ((checkType == true) ? this.GetXsiType() : null);
            bool isNull = false;
            if (isNullable) {
                // ReadNull reports whether the element is marked nil. In that case the method
                // returns null instead of an object.
                isNull = this.ReadNull();
            }
            if (((checkType == true) 
                        && (xsiType != null))) {
                if (((object)(xsiType.Name) != (object)(this.id3_XmlExternalPresenceProviders)) 
                            || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))
                {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders o = new PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders();
            // Ensures Providers is non-null before any children are read, so a document with no
            // Collection element still yields an empty list rather than null.
            if ((o.@Providers == null)) {
                o.@Providers = new System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider>();
            }
            System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider> a_2_0 = ((System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider>)(o.@Providers));
            // Attributes other than namespace declarations are handed to UnknownNode rather than
            // mapped to any property.
            while (this.Reader.MoveToNextAttribute()) {
                if (!this.IsXmlnsAttribute(this.Reader.Name)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            this.Reader.MoveToElement();
            // An empty root element such as <ExternalPresenceProviderData/> is consumed and yields
            // an object with an empty Providers list.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            // CheckReaderCount is called on every pass through the loop, using this iteration
            // counter and the saved reader count, to detect a pass that fails to move the reader
            // forward.
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Only a Collection element in the empty namespace is understood at this
                    // level; any other child goes to UnknownNode.
                    if (((object)(this.Reader.LocalName) == (object)(this.id4_Collection)) 
                                && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))
                    {
                        // A Collection marked nil is consumed by ReadNull and leaves the existing
                        // empty list unchanged.
                        if ((this.ReadNull() == false)) {
                            if ((o.@Providers == null)) {
                                o.@Providers = new System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider>();
                            }
                            System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider> a_1_0 = ((System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider>)(o.@Providers));
                            // An empty <Collection/> is skipped, so the list stays empty.
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(this.Reader.LocalName) == (object)(this.id5_ExternalPresenceProvider)) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))
                                        {
                                            // The list reference is non-null at this point, so in
                                            // practice every matching child is read and added. A
                                            // nil provider element adds a null entry, matching how
                                            // the writer emits null items.
                                            if ((((System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider>)(a_1_0)) == null)) {
                                                this.Reader.Skip();
                                            }
                                            else {
                                                ((System.Collections.Generic.List<PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider>)(a_1_0)).Add(((PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider)(this.Read2_XmlExternalPresenceProvider(true, true))));
                                            }
                                        }
                                        else {
                                            // Non-provider elements and text inside Collection are
                                            // passed to UnknownNode; they do not stop the rest of
                                            // the list from being read.
                                            this.UnknownNode(null, @":ExternalPresenceProvider");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, @":ExternalPresenceProvider");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                // Consumes the closing Collection tag before control returns to
                                // the outer loop.
                                this.ReadEndElement();
                            }
                        }
                    }
                    else {
                        this.UnknownNode(((object)(o)), @":Collection");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), @":Collection");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // Consumes the closing root tag, leaving the reader positioned after the whole
            // document element.
            this.ReadEndElement();
            return o;
        }
        
        private PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider Read2_XmlExternalPresenceProvider(bool isNullable, bool checkType) {
            // Applies the same nil and xsi:type checks as the outer reader, but against the
            // XmlExternalPresenceProvider type name.
            System.Xml.XmlQualifiedName xsiType = ((checkType == true) ? this.GetXsiType() : null);
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if (((checkType == true) 
                        && (xsiType != null))) {
                if (((object)(xsiType.Name) != (object)(this.id6_XmlExternalPresenceProvider)) 
                            || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))
                {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider o = new PELMEDEX.IceLib.Internal.XmlExternalPresenceProvider();
            // One flag per property (ProviderName, ID, StatusUri) makes each child count only
            // once. For example, <ProviderName>A</ProviderName><ProviderName>B</ProviderName>
            // keeps "A", and the second element goes to UnknownNode.
            bool[] paramsRead = new bool[3];
            while (this.Reader.MoveToNextAttribute()) {
                if (!this.IsXmlnsAttribute(this.Reader.Name)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            this.Reader.MoveToElement();
            // An empty provider element yields an object whose three properties stay at whatever
            // the constructor set.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations2 = 0;
            int readerCount2 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)(this.id7_ProviderName))) 
                                && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item))))
                    {
                        // ReadElementString returns the element's text content and moves past the
                        // element, so the loop continues at the next sibling.
                        o.@ProviderName = this.Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else if (((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)(this.id8_ID))) 
                                && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item))))
                    {
                        o.@Id = this.Reader.ReadElementString();
                        paramsRead[1] = true;
                    }
                    else if (((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)(this.id9_StatusUri))) 
                                && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item))))
                    {
                        o.@StatusUri = this.Reader.ReadElementString();
                        paramsRead[2] = true;
                    }
                    else {
                        // Unrecognized child elements and stray text under a provider are reported
                        // through UnknownNode, and the other properties are still read.
                        this.UnknownNode(((object)(o)), @":ProviderName, :ID, :StatusUri");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), @":ProviderName, :ID, :StatusUri");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations2, ref readerCount2);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reading needs no callbacks either.
        /// </summary>
        protected override void InitCallbacks() {
        }
        
        /// <summary>
        /// Atomizes every element and type name used in comparisons, including the empty namespace,
        /// in the reader's NameTable. This is what makes the reference checks in the Read methods
        /// valid.
        /// </summary>
        protected override void InitIDs() {
            this.id3_XmlExternalPresenceProviders = this.Reader.NameTable.Add(@"XmlExternalPresenceProviders");
            this.id8_ID = this.Reader.NameTable.Add(@"ID");
            this.id2_Item = this.Reader.NameTable.Add(@"");
            this.id5_ExternalPresenceProvider = this.Reader.NameTable.Add(@"ExternalPresenceProvider");
            this.id4_Collection = this.Reader.NameTable.Add(@"Collection");
            this.id6_XmlExternalPresenceProvider = this.Reader.NameTable.Add(@"XmlExternalPresenceProvider");
            this.id1_ExternalPresenceProviderData = this.Reader.NameTable.Add(@"ExternalPresenceProviderData");
            this.id7_ProviderName = this.Reader.NameTable.Add(@"ProviderName");
            this.id9_StatusUri = this.Reader.NameTable.Add(@"StatusUri");
        }
    }
    
    /// <summary>
    /// Shared base that supplies the matching reader and writer instances. The concrete serializer
    /// casts these back to the specific types it needs.
    /// </summary>
    internal abstract class XmlSerializer1595694396 : System.Xml.Serialization.XmlSerializer {
        
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader() {
            return new XmlSerializationReaderXmlExternalPresenceProviders595694396();
        }
        
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new XmlSerializationWriterXmlExternalPresenceProviders595694396();
        }
    }
    
    internal sealed class XmlExternalPresenceProvidersSerializer : XmlSerializer1595694396 {
        
        /// <summary>
        /// Reports true only when the reader is positioned on a start element named
        /// ExternalPresenceProviderData in the empty namespace. It does not inspect the children.
        /// </summary>
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"ExternalPresenceProviderData", @"");
        }
        
        /// <summary>
        /// Delegates to the root write method. The cast requires the writer to come from
        /// CreateWriter above.
        /// </summary>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriterXmlExternalPresenceProviders595694396)(writer)).Write4_ExternalPresenceProviderData(objectToSerialize);
        }
        
        /// <summary>
        /// Delegates to the root read method and returns null when the root element is marked nil.
        /// </summary>
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReaderXmlExternalPresenceProviders595694396)(reader)).Read4_ExternalPresenceProviderData();
        }
    }
    
    /// <summary>
    /// Exposes the reader, writer and method tables for the single supported type. The three tables
    /// share one key built from the type name, root element name and a nullable flag.
    /// </summary>
    internal class XmlSerializerContract595694396 : global::System.Xml.Serialization.XmlSerializerImplementation {
        
        private global::System.Collections.Hashtable readMethods = null;
        
        private global::System.Collections.Hashtable writeMethods = null;
        
        private global::System.Collections.Hashtable typedSerializers = null;
        
        /// <summary>
        /// Every access creates a new reader instance, so callers do not share reader state.
        /// </summary>
        public override global::System.Xml.Serialization.XmlSerializationReader Reader {
            get {
                return new XmlSerializationReaderXmlExternalPresenceProviders595694396();
            }
        }
        
        public override global::System.Xml.Serialization.XmlSerializationWriter Writer {
            get {
                return new XmlSerializationWriterXmlExternalPresenceProviders595694396();
            }
        }
        
        public override global::System.Collections.Hashtable ReadMethods {
            get {
                // Each table is built in a local variable and stored only if the field is still
                // unset. This way the field never points at a partially filled table.
                if ((this.readMethods == null)) {
                    global::System.Collections.Hashtable _tmp = new global::System.Collections.Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders::ExternalPresenceProviderData:True:"] = "Read4_ExternalPresenceProviderData";
                    if ((this.readMethods == null)) {
                        this.readMethods = _tmp;
                    }
                }
                return this.readMethods;
            }
        }
        
        public override global::System.Collections.Hashtable WriteMethods {
            get {
                if ((this.writeMethods == null)) {
                    global::System.Collections.Hashtable _tmp = new global::System.Collections.Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders::ExternalPresenceProviderData:True:"] = "Write4_ExternalPresenceProviderData";
                    if ((this.writeMethods == null)) {
                        this.writeMethods = _tmp;
                    }
                }
                return this.writeMethods;
            }
        }
        
        public override global::System.Collections.Hashtable TypedSerializers {
            get {
                if ((this.typedSerializers == null)) {
                    global::System.Collections.Hashtable _tmp = new global::System.Collections.Hashtable();
                    // The typed serializer is created once and cached in this table, unlike
                    // GetSerializer, which returns a new instance on each call.
                    _tmp.Add("PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders::ExternalPresenceProviderData:True:", new XmlExternalPresenceProvidersSerializer());
                    if ((this.typedSerializers == null)) {
                        this.typedSerializers = _tmp;
                    }
                }
                return this.typedSerializers;
            }
        }
        
        /// <summary>
        /// Only the exact XmlExternalPresenceProviders type is supported; derived types and every
        /// other type return false.
        /// </summary>
        public override System.Boolean CanSerialize(System.Type type) {
            if ((type == typeof(PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders))) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns a new serializer for the supported type and null for any other type, so callers
        /// must check for null.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializer GetSerializer(System.Type type) {
            if ((type == typeof(PELMEDEX.IceLib.Internal.XmlExternalPresenceProviders))) {
                return new XmlExternalPresenceProvidersSerializer();
            }
            return null;
        }
    }
}
#pragma warning restore 1591
