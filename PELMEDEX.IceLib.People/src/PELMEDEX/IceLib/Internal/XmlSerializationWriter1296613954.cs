/*
 * Turns several object graphs into XML through the XmlSerializationWriter base class. There are
 * three root cases: external system configurations, an RxData bundle, and a standalone
 * response-management document. Each public entry method starts the document, writes a nil root
 * element for a null argument, and otherwise hands off to one private writer per type. Each
 * private writer follows the same pattern: handle null, check the exact runtime type, open the
 * element, write attributes and then child content, and close the element. The node and document
 * writers call each other recursively to produce the nested tree of nodes and items.
 */
namespace PELMEDEX.IceLib.Internal {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System;
    using System.Xml;
    
    
    /// <summary>
    /// Keeps no state of its own; all output goes through the XmlWriter held by the base class, so
    /// the entry methods expect that writer to be set up first.
    /// </summary>
    internal class XmlSerializationWriter1296613954 : System.Xml.Serialization.XmlSerializationWriter {
        
        public void Write9_Item(object o) {
            WriteStartDocument();
            // A null root still produces a single element, marked nil, so the output is always a
            // well-formed document.
            if ((o == null)) {
                WriteNullTagLiteral(@"ExternalSystemConfigurationData", @"");
                return;
            }
            // Marks the next element as the document root before the type-specific writer opens
            // it.
            TopLevelElement();
            this.Write3_Item(@"ExternalSystemConfigurationData", @"", ((XmlExternalSystemConfigurations)(o)), true, false);
        }
        
        public void Write10_RxData(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral(@"RxData", @"");
                return;
            }
            TopLevelElement();
            this.Write8_XMLRxData(@"RxData", @"", ((XMLRxData)(o)), true, false);
        }
        
        public void Write11_Item(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral(@"I3_Response_Management_Document", @"");
                return;
            }
            TopLevelElement();
            this.Write6_XMLRxDoc(@"I3_Response_Management_Document", @"", ((XMLRxDoc)(o)), true, false);
        }
        
        /// <summary>
        /// Runs both for the root and for children of RxData. With needType true it adds an
        /// xsi:type, which is how an XMLRxDoc appears in a slot declared as XMLRxNode.
        /// </summary>
        private void Write6_XMLRxDoc(string n, string ns, XMLRxDoc o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            // When no xsi:type will be written, the runtime type must match exactly; a subclass
            // instance would fail here rather than be written with the base type's layout.
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(XMLRxDoc))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType(@"XMLRxDoc", @"");
            }
            // Attributes have to come before any child element, because the XmlWriter cannot add
            // attributes after content has started. A null property value leaves that attribute
            // out.
            WriteAttribute(@"title", @"", ((string)(o.@Title)));
            WriteAttribute(@"guid", @"", ((string)(o.@Guid)));
            WriteAttribute(@"description", @"", ((string)(o.@Description)));
            WriteAttribute(@"server", @"", ((string)(o.@Server)));
            // Child nodes are written before items, so readers see every ResMgt_Node before any
            // ResMgt_Item. Because isNullable is false, null entries in either list are skipped
            // silently.
            System.Collections.Generic.List<XMLRxNode> a_3 = o.@ChildNodes;
            if ((a_3 != null)) {
                for (int ia3 = 0; (ia3 < a_3.Count); ia3++) {
                    this.Write5_XMLRxNode(@"ResMgt_Node", @"", ((XMLRxNode)(a_3[ia3])), false, false);
                }
            }
            System.Collections.Generic.List<XMLRxItem> a_5 = o.@Items;
            if ((a_5 != null)) {
                for (int ia5 = 0; (ia5 < a_5.Count); ia5++) {
                    this.Write4_XMLRxItem(@"ResMgt_Item", @"", ((XMLRxItem)(a_5[ia5])), false, false);
                }
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// An item element carries five attributes, optional text content, and an optional keywords
        /// wrapper.
        /// </summary>
        private void Write4_XMLRxItem(string n, string ns, XMLRxItem o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(XMLRxItem))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType(@"XMLRxItem", @"");
            }
            WriteAttribute(@"title", @"", ((string)(o.@Title)));
            WriteAttribute(@"name", @"", ((string)(o.@Name)));
            WriteAttribute(@"type", @"", ((string)(o.@Type)));
            WriteAttribute(@"guid", @"", ((string)(o.@Guid)));
            WriteAttribute(@"shortcut", @"", ((string)(o.@Shortcut)));
            // The text is written as direct content, ahead of the keywords element. An item with
            // both therefore has mixed content: the text first, then the wrapper element.
            if ((o.@Text != null)) {
                WriteValue(((string)(o.@Text)));
            }
            // A null array leaves out the keywords wrapper entirely. An empty array writes an
            // empty keywords element.
            string[] a_4 = ((string[])(o.@Keywords));
            if ((a_4 != null)) {
                WriteStartElement(@"keywords", @"", null, false);
                for (int ia4 = 0; (ia4 < a_4.Length); ia4++) {
                    // Null entries keep their position as nil elements. For example, the keywords
                    // ["a", null] give one keyword containing "a" followed by one keyword marked
                    // nil.
                    WriteNullableStringLiteral(@"keyword", @"", ((string)(a_4[ia4])));
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Recursive: each node writes its own child nodes through this same method, so the depth
        /// of the XML follows the depth of the object tree.
        /// </summary>
        private void Write5_XMLRxNode(string n, string ns, XMLRxNode o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(XMLRxNode))) {
                    // The only subtype accepted here is XMLRxDoc. It is passed on with needType
                    // true, so the element keeps its ResMgt_Node name but gains xsi:type and the
                    // document's extra attributes. Any other subtype throws.
                    if ((t == typeof(XMLRxDoc))) {
                        this.Write6_XMLRxDoc(n, ns, ((XMLRxDoc)(o)), isNullable, true);
                        return;
                    }
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType(@"XMLRxNode", @"");
            }
            WriteAttribute(@"title", @"", ((string)(o.@Title)));
            WriteAttribute(@"guid", @"", ((string)(o.@Guid)));
            System.Collections.Generic.List<XMLRxNode> a_3 = o.@ChildNodes;
            if ((a_3 != null)) {
                for (int ia3 = 0; (ia3 < a_3.Count); ia3++) {
                    this.Write5_XMLRxNode(@"ResMgt_Node", @"", ((XMLRxNode)(a_3[ia3])), false, false);
                }
            }
            System.Collections.Generic.List<XMLRxItem> a_5 = o.@Items;
            if ((a_5 != null)) {
                for (int ia5 = 0; (ia5 < a_5.Count); ia5++) {
                    this.Write4_XMLRxItem(@"ResMgt_Item", @"", ((XMLRxItem)(a_5[ia5])), false, false);
                }
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// The children come out in a fixed order: Server, InitCollapsed, the user document, then
        /// the three optional wrapped lists.
        /// </summary>
        private void Write8_XMLRxData(string n, string ns, XMLRxData o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(XMLRxData))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType(@"XMLRxData", @"");
            }
            WriteElementString(@"Server", @"", ((string)(o.@Server)));
            // XmlConvert gives the lowercase "true" or "false", which needs no escaping, so it is
            // written raw.
            WriteElementStringRaw(@"InitCollapsed", @"", System.Xml.XmlConvert.ToString(((bool)(o.@InitCollapsed))));
            // Written with isNullable false, so a null user document leaves no element at all,
            // unlike the server document entries below.
            this.Write6_XMLRxDoc(@"I3_Response_Management_Document", @"", ((XMLRxDoc)(o.@XMLUserDoc)), false, false);
            System.Collections.Generic.List<XMLRxDoc> a_5 = o.@XMLServerDocs;
            if ((a_5 != null)) {
                WriteStartElement(@"ServerDocs", @"", null, false);
                for (int ia5 = 0; (ia5 < a_5.Count); ia5++) {
                    // Null entries become nil elements. For example, a list holding one document
                    // and one null writes two document elements, and the second is marked nil.
                    this.Write6_XMLRxDoc(@"I3_Response_Management_Document", @"", ((XMLRxDoc)(a_5[ia5])), true, false);
                }
                WriteEndElement();
            }
            System.Collections.Generic.List<XMLRxLegacyItem> a_7 = o.@XMLMessages;
            if ((a_7 != null)) {
                WriteStartElement(@"IntMessages", @"", null, false);
                for (int ia7 = 0; (ia7 < a_7.Count); ia7++) {
                    // The messages, URLs and files lists share this writer and the ResMgt_Item
                    // element name. They are told apart only by their wrapper elements:
                    // IntMessages, IntURLs and IntFiles.
                    this.Write7_XMLRxLegacyItem(@"ResMgt_Item", @"", ((XMLRxLegacyItem)(a_7[ia7])), true, false);
                }
                WriteEndElement();
            }
            System.Collections.Generic.List<XMLRxLegacyItem> a_9 = o.@XMLUrls;
            if ((a_9 != null)) {
                WriteStartElement(@"IntURLs", @"", null, false);
                for (int ia9 = 0; (ia9 < a_9.Count); ia9++) {
                    this.Write7_XMLRxLegacyItem(@"ResMgt_Item", @"", ((XMLRxLegacyItem)(a_9[ia9])), true, false);
                }
                WriteEndElement();
            }
            System.Collections.Generic.List<XMLRxLegacyItem> a_11 = o.@XMLFiles;
            if ((a_11 != null)) {
                WriteStartElement(@"IntFiles", @"", null, false);
                for (int ia11 = 0; (ia11 < a_11.Count); ia11++) {
                    this.Write7_XMLRxLegacyItem(@"ResMgt_Item", @"", ((XMLRxLegacyItem)(a_11[ia11])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Legacy items use child elements rather than attributes, unlike XMLRxItem, even though
        /// both are written as ResMgt_Item.
        /// </summary>
        private void Write7_XMLRxLegacyItem(string n, string ns, XMLRxLegacyItem o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(XMLRxLegacyItem))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType(@"XMLRxLegacyItem", @"");
            }
            // The Title property is written under the element name "Name".
            WriteElementString(@"Name", @"", ((string)(o.@Title)));
            WriteElementString(@"Text", @"", ((string)(o.@Text)));
            WriteEndElement(o);
        }
        
        /// <summary>
        /// The Systems list is wrapped in a Collection element, which is left out entirely when the
        /// list is null.
        /// </summary>
        private void Write3_Item(string n, string ns, XmlExternalSystemConfigurations o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(XmlExternalSystemConfigurations))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType(@"XmlExternalSystemConfigurations", @"");
            }
            System.Collections.Generic.List<XmlExternalSystemConfiguration> a_1 = o.@Systems;
            if ((a_1 != null)) {
                WriteStartElement(@"Collection", @"", null, false);
                for (int ia1 = 0; (ia1 < a_1.Count); ia1++) {
                    // Null configurations in the list are written as nil elements, so the number
                    // of entries stays the same.
                    this.Write2_XmlExternalSystemConfiguration(@"ExternalSystemConfiguration", @"", ((XmlExternalSystemConfiguration)(a_1[ia1])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes one configuration holding only its SystemName as a child element.
        /// </summary>
        private void Write2_XmlExternalSystemConfiguration(string n, string ns, XmlExternalSystemConfiguration o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(XmlExternalSystemConfiguration))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType(@"XmlExternalSystemConfiguration", @"");
            }
            WriteElementString(@"SystemName", @"", ((string)(o.@SystemName)));
            WriteEndElement(o);
        }
        
        /// <summary>
        /// The base class requires this override; this writer registers no callbacks.
        /// </summary>
        protected override void InitCallbacks() {
        }
    }
}
