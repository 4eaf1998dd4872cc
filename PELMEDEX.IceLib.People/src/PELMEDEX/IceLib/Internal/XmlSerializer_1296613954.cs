/*
 * Turns XML into object graphs for two document families: an external-system configuration list
 * (XmlExternalSystemConfigurations holding XmlExternalSystemConfiguration entries) and a
 * response-management tree (XMLRxData holding XMLRxDoc documents, nested XMLRxNode and XMLRxItem
 * entries, and XMLRxLegacyItem lists). The three public Read methods accept a root element and
 * pass it to private per-type readers, which call each other as child elements appear;
 * Read5_XMLRxNode calls itself for nested nodes. Every name test compares the reader's LocalName
 * and NamespaceURI by reference against strings that InitIDs placed in the reader's name table, so
 * InitIDs must have run on the same Reader before any Read method. Unexpected attributes, elements
 * and text go to UnknownNode, while an unexpected root name or xsi:type throws.
 * XmlSerializer1296613954 pairs this reader with its writer.
 */
namespace PELMEDEX.IceLib.Internal {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Holds one name field for each element, attribute and type name it recognizes. InitIDs fills
    /// these fields, and the Read methods compare them by reference, never by value.
    /// </summary>
    internal class XmlSerializationReader1296613954 : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// Each name field holds the instance returned by Reader.NameTable.Add in InitIDs.
        /// Reference equality against Reader.LocalName works only for strings that come from that
        /// same reader's name table.
        /// </summary>
        private string id31_ExternalSystemConfiguration;
        
        private string id14_type;
        
        private string id17_keyword;
        
        private string id26_XMLRxLegacyItem;
        
        private string id5_XMLRxDoc;
        
        private string id32_XmlExternalSystemConfiguration;
        
        private string id16_keywords;
        
        private string id22_ServerDocs;
        
        private string id21_InitCollapsed;
        
        private string id33_SystemName;
        
        private string id13_name;
        
        private string id27_Name;
        
        private string id10_ResMgt_Node;
        
        private string id8_description;
        
        private string id23_IntMessages;
        
        private string id3_RxData;
        
        private string id7_guid;
        
        private string id20_Server;
        
        /// <summary>
        /// This namespace field is paired with every local-name test in the class. An element or
        /// attribute matches only when its NamespaceURI is this same instance.
        /// </summary>
        private string id2_Item;
        
        private string id6_title;
        
        private string id11_ResMgt_Item;
        
        private string id9_server;
        
        private string id4_Item;
        
        private string id15_shortcut;
        
        private string id1_Item;
        
        private string id18_XMLRxNode;
        
        private string id30_Collection;
        
        private string id28_Text;
        
        private string id19_XMLRxData;
        
        private string id12_XMLRxItem;
        
        private string id25_IntFiles;
        
        private string id29_Item;
        
        private string id24_IntURLs;
        
        /// <summary>
        /// Entry point for an ExternalSystemConfigurationData root. It returns an
        /// XmlExternalSystemConfigurations, or null when the current content is not an element.
        /// </summary>
        public object Read9_Item() {
            object o = null;
            // MoveToContent skips declarations, comments, processing instructions and whitespace,
            // so the root element becomes the current node.
            Reader.MoveToContent();
            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(Reader.LocalName) == (object)(id1_Item) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    // Both arguments are true. The root may carry xsi:nil, which gives null, and
                    // any xsi:type other than XmlExternalSystemConfigurations throws.
                    o = Read3_Item(true, true);
                }
                else {
                    // A root element with any other name or namespace ends the read with an
                    // exception instead of being skipped.
                    throw CreateUnknownNodeException();
                }
            }
            else {
                // Reached on a non-element node, for example at end of input. UnknownNode reports
                // it and o stays null.
                UnknownNode(null, ":ExternalSystemConfigurationData");
            }
            return ((object)(o));
        }

        /// <summary>
        /// Entry point for an RxData root, producing an XMLRxData through Read8_XMLRxData. It
        /// follows the same steps as Read9_Item: move to content, match the name, then delegate or
        /// throw.
        /// </summary>
        public object Read10_RxData() {
            object o = null;
            Reader.MoveToContent();
            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(Reader.LocalName) == (object)(id3_RxData) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o = Read8_XMLRxData(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":RxData");
            }
            return ((object)(o));
        }

        /// <summary>
        /// Entry point for an I3_Response_Management_Document root, producing an XMLRxDoc.
        /// Read8_XMLRxData also accepts this element name, both as the user document and inside
        /// ServerDocs.
        /// </summary>
        public object Read11_Item() {
            object o = null;
            Reader.MoveToContent();
            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(Reader.LocalName) == (object)(id4_Item) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o = Read6_XMLRxDoc(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":I3_Response_Management_Document");
            }
            return ((object)(o));
        }
        
        /// <summary>
        /// Builds an XMLRxDoc from its title, guid, description and server attributes and from its
        /// ResMgt_Node and ResMgt_Item children. The children are appended in document order to
        /// ChildNodes and Items.
        /// </summary>
        private XMLRxDoc Read6_XMLRxDoc(bool isNullable, bool checkType) {
            // GetXsiType reads the xsi:type attribute when checkType is true. With checkType false
            // no type is checked, which is how Read5_XMLRxNode calls in after it has already
            // matched the type.
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                // ReadNull is consulted only when the caller allows null, so xsi:nil on a
                // non-nullable XMLRxDoc does not produce null here.
                isNull = ReadNull();
            }
            // Throws when an xsi:type is present and names anything other than XMLRxDoc in the
            // expected namespace. A missing xsi:type is accepted.
            if ((checkType
                        && (!((xsiType == null)) 
                        && ((object)(xsiType.Name) != (object)(id5_XMLRxDoc) || (object)(xsiType.Namespace) != (object)(id2_Item)))) 
                        && !((xsiType == null) && (isNullable && isNull))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XMLRxDoc o = new XMLRxDoc();
            // The lists are created before any content is read, so an element with no children
            // still yields empty, non-null ChildNodes and Items.
            if ((o.ChildNodes == null)) {
                o.ChildNodes = new System.Collections.Generic.List<XMLRxNode>();
            }
            System.Collections.Generic.List<XMLRxNode> a_0 = o.ChildNodes;
            if ((o.Items == null)) {
                o.Items = new System.Collections.Generic.List<XMLRxItem>();
            }
            System.Collections.Generic.List<XMLRxItem> a_1 = o.Items;
            // paramsRead marks which attributes have been taken so each is assigned once. Only
            // slots 0, 1, 4 and 5 are used here.
            bool[] paramsRead = new bool[6];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id6_title) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Title = Reader.Value;
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id7_guid) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Guid = Reader.Value;
                    paramsRead[1] = true;
                }
                else if (!paramsRead[4] && ((object)(Reader.LocalName) == (object)(id8_description) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Description = Reader.Value;
                    paramsRead[4] = true;
                }
                else if (!paramsRead[5] && ((object)(Reader.LocalName) == (object)(id9_server) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Server = Reader.Value;
                    paramsRead[5] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode(((object)(o)), ":title, :guid, :description, :server");
                    // Handle unknown attributes
                }
            }
            // Moves back from the attribute list to the element, so that IsEmptyElement and
            // ReadStartElement act on the element itself.
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                // A self-closing element is consumed whole and returned with its attributes set
                // and both lists empty.
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            // whileIterations0 and readerCount0 feed CheckReaderCount at the end of each pass.
            // This guards against a loop that never advances the reader.
            int whileIterations0 = 0;
            int readerCount0 = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((object)(Reader.LocalName) == (object)(id10_ResMgt_Node) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if ((a_0 == null)) {
                            Reader.Skip();
                        }
                        else {
                            // Nested nodes are read with isNullable false and checkType true. A
                            // ResMgt_Node carrying xsi:type XMLRxDoc is therefore read by
                            // Read6_XMLRxDoc and stored in ChildNodes as an XMLRxDoc.
                            a_0.Add(Read5_XMLRxNode(false, true));
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id11_ResMgt_Item) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if ((a_1 == null)) {
                            Reader.Skip();
                        }
                        else {
                            // Items are read with isNullable false, so xsi:nil on a ResMgt_Item is
                            // not turned into a null entry.
                            a_1.Add(Read4_XMLRxItem(false, true));
                        }
                    }
                    else {
                        // An unknown child element is passed to UnknownNode, and the loop
                        // continues with the next sibling.
                        UnknownNode(((object)(o)), ":ResMgt_Node, :ResMgt_Item");
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":ResMgt_Node, :ResMgt_Item");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // Consumes the closing tag, leaving the reader just after this element for the
            // caller's loop.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds an XMLRxItem from five attributes, a keywords wrapper of keyword elements, and
        /// any direct text content, which is stored in Text.
        /// </summary>
        private XMLRxItem Read4_XMLRxItem(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType
                        && (!((xsiType == null)) 
                        && ((object)(xsiType.Name) != (object)(id12_XMLRxItem) || (object)(xsiType.Namespace) != (object)(id2_Item)))) 
                        && !((xsiType == null) && (isNullable && isNull))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XMLRxItem o = new XMLRxItem();
            // Of the seven slots, 0, 1, 2, 3 and 5 guard the attributes read below.
            bool[] paramsRead = new bool[7];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id6_title) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Title = Reader.Value;
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id13_name) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Name = Reader.Value;
                    paramsRead[1] = true;
                }
                else if (!paramsRead[2] && ((object)(Reader.LocalName) == (object)(id14_type) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Type = Reader.Value;
                    paramsRead[2] = true;
                }
                else if (!paramsRead[3] && ((object)(Reader.LocalName) == (object)(id7_guid) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Guid = Reader.Value;
                    paramsRead[3] = true;
                }
                else if (!paramsRead[5] && ((object)(Reader.LocalName) == (object)(id15_shortcut) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Shortcut = Reader.Value;
                    paramsRead[5] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode(((object)(o)), ":title, :name, :type, :guid, :shortcut");
                    // Handle unknown attributes
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations1 = 0;
            int readerCount1 = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                // s2 is reset on every pass, so each text run replaces o.Text rather than adding
                // to it. If text is split by a keywords element, only the part after that element
                // remains.
                string s2 = null;
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((object)(Reader.LocalName) == (object)(id16_keywords) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        // An xsi:nil keywords element leaves Keywords untouched. Otherwise
                        // Keywords is assigned from the collected array, including when the
                        // wrapper is empty.
                        if (!ReadNull()) {
                            // a_0_0 grows through EnsureArrayIndex, and ca_0_0 counts the filled
                            // slots. ShrinkArray later trims the array to that count.
                            string[] a_0_0 = null;
                            int ca_0_0 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations2 = 0;
                                int readerCount2 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(Reader.LocalName) == (object)(id17_keyword) 
                                                    && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // A keyword marked xsi:nil is kept as a null entry, so
                                            // positions match the document. For example, three
                                            // keyword elements with the middle one nil give an
                                            // array of length 3 whose index 1 is null.
                                            if (ReadNull()) {
                                                a_0_0 = ((string[])(EnsureArrayIndex(a_0_0, ca_0_0, typeof(string))));
                                                a_0_0[ca_0_0++] = null;
                                            }
                                            else {
                                                a_0_0 = ((string[])(EnsureArrayIndex(a_0_0, ca_0_0, typeof(string))));
                                                // ReadElementString returns the element's text
                                                // content and moves the reader past the element's
                                                // end.
                                                a_0_0[ca_0_0++] = Reader.ReadElementString();
                                            }
                                        }
                                        else {
                                            UnknownNode(null, ":keyword");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":keyword");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations2, ref readerCount2);
                                }
                                ReadEndElement();
                            }
                            // Example: four keyword elements leave ca_0_0 at 4, so Keywords has
                            // length 4 whatever spare capacity EnsureArrayIndex allocated.
                            o.Keywords = ((string[])(ShrinkArray(a_0_0, ca_0_0, typeof(string), false)));
                        }
                    }
                    else {
                        UnknownNode(((object)(o)), ":keywords");
                    }
                }
                else if ((((Reader.NodeType == System.Xml.XmlNodeType.Text) 
                            || (Reader.NodeType == System.Xml.XmlNodeType.CDATA)) 
                            || (Reader.NodeType == System.Xml.XmlNodeType.Whitespace) 
                            || (Reader.NodeType == System.Xml.XmlNodeType.SignificantWhitespace))) {
                    // ReadString with trim false keeps the text exactly as written, including
                    // leading and trailing spaces.
                    s2 = ReadString(s2, false);
                    o.Text = s2;
                }
                else {
                    UnknownNode(((object)(o)), ":keywords");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations1, ref readerCount1);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds an XMLRxNode from its title and guid attributes and the same ResMgt_Node and
        /// ResMgt_Item children that XMLRxDoc has. It recurses once for each nested node, so the
        /// call depth follows the document's nesting.
        /// </summary>
        private XMLRxNode Read5_XMLRxNode(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            // Unlike the other readers, this one checks a mismatched xsi:type against XMLRxDoc
            // first. A node declared with that type is read in full by Read6_XMLRxDoc and returned
            // in place of a plain XMLRxNode.
            if ((checkType
                        && (!((xsiType == null)) 
                        && ((object)(xsiType.Name) != (object)(id18_XMLRxNode) || (object)(xsiType.Namespace) != (object)(id2_Item))))) {
                if (((object)(xsiType.Name) == (object)(id5_XMLRxDoc) 
                            && (object)(xsiType.Namespace) == (object)(id2_Item))) {
                    // checkType is false because the type has already been matched here.
                    return Read6_XMLRxDoc(isNullable, false);
                }
                if (!((xsiType == null) && (isNullable && isNull))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            // Reached only for a node with no xsi:type or an xsi:type of XMLRxNode.
            XMLRxNode o = new XMLRxNode();
            if ((o.ChildNodes == null)) {
                o.ChildNodes = new System.Collections.Generic.List<XMLRxNode>();
            }
            System.Collections.Generic.List<XMLRxNode> a_0 = o.ChildNodes;
            if ((o.Items == null)) {
                o.Items = new System.Collections.Generic.List<XMLRxItem>();
            }
            System.Collections.Generic.List<XMLRxItem> a_1 = o.Items;
            // Of the four slots, only the first two are used, to guard title and guid.
            bool[] paramsRead = new bool[4];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id6_title) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Title = Reader.Value;
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id7_guid) 
                            && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Guid = Reader.Value;
                    paramsRead[1] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode(((object)(o)), ":title, :guid");
                    // Handle unknown attributes
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations3 = 0;
            int readerCount3 = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((object)(Reader.LocalName) == (object)(id10_ResMgt_Node) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if ((a_0 == null)) {
                            Reader.Skip();
                        }
                        else {
                            // Recursion: each nested ResMgt_Node is read completely by this same
                            // method before the loop moves on to the next sibling.
                            a_0.Add(Read5_XMLRxNode(false, true));
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id11_ResMgt_Item) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if ((a_1 == null)) {
                            Reader.Skip();
                        }
                        else {
                            a_1.Add(Read4_XMLRxItem(false, true));
                        }
                    }
                    else {
                        UnknownNode(((object)(o)), ":ResMgt_Node, :ResMgt_Item");
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":ResMgt_Node, :ResMgt_Item");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations3, ref readerCount3);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds an XMLRxData from child elements only. Server, InitCollapsed and the user
        /// document are single values, while ServerDocs, IntMessages, IntURLs and IntFiles are
        /// wrapper elements whose children fill four lists.
        /// </summary>
        private XMLRxData Read8_XMLRxData(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType
                        && (!((xsiType == null)) 
                        && ((object)(xsiType.Name) != (object)(id19_XMLRxData) || (object)(xsiType.Namespace) != (object)(id2_Item)))) 
                        && !((xsiType == null) && (isNullable && isNull))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XMLRxData o = new XMLRxData();
            // All four lists exist before content is read, so a missing wrapper gives an empty
            // list rather than null.
            if ((o.XMLServerDocs == null)) {
                o.XMLServerDocs = new System.Collections.Generic.List<XMLRxDoc>();
            }
            System.Collections.Generic.List<XMLRxDoc> a_0 = o.XMLServerDocs;
            if ((o.XMLMessages == null)) {
                o.XMLMessages = new System.Collections.Generic.List<XMLRxLegacyItem>();
            }
            System.Collections.Generic.List<XMLRxLegacyItem> a_1 = o.XMLMessages;
            if ((o.XMLUrls == null)) {
                o.XMLUrls = new System.Collections.Generic.List<XMLRxLegacyItem>();
            }
            System.Collections.Generic.List<XMLRxLegacyItem> a_2 = o.XMLUrls;
            if ((o.XMLFiles == null)) {
                o.XMLFiles = new System.Collections.Generic.List<XMLRxLegacyItem>();
            }
            System.Collections.Generic.List<XMLRxLegacyItem> a_3 = o.XMLFiles;
            // Only slots 0 to 2 are used, for Server, InitCollapsed and the user document.
            bool[] paramsRead = new bool[7];
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    // XMLRxData takes no attributes, so every attribute that is not an xmlns
                    // declaration is reported.
                    UnknownNode(((object)(o)));
                    // Handle unknown attributes
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations4 = 0;
            int readerCount4 = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id20_Server) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        // paramsRead makes the first Server element the one that counts. A second
                        // Server element falls through to UnknownNode at the end of this chain.
                        o.Server = Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else if ((!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id21_InitCollapsed) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        // XmlConvert.ToBoolean accepts true, false, 1 and 0, ignoring surrounding
                        // whitespace. Any other text throws a FormatException, which ends the
                        // whole read.
                        o.InitCollapsed = System.Xml.XmlConvert.ToBoolean(Reader.ReadElementString());
                        paramsRead[1] = true;
                    }
                    else if ((!paramsRead[2] && ((object)(Reader.LocalName) == (object)(id4_Item) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        // A direct I3_Response_Management_Document child is the user document and
                        // is read as non-nullable. The same element inside ServerDocs is read as
                        // nullable instead.
                        o.XMLUserDoc = Read6_XMLRxDoc(false, true);
                        paramsRead[2] = true;
                    }
                    else if (((object)(Reader.LocalName) == (object)(id22_ServerDocs) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        // ReadNull consumes an xsi:nil ServerDocs wrapper and leaves XMLServerDocs
                        // as it was.
                        if (!ReadNull()) {
                            if ((o.XMLServerDocs == null)) {
                                o.XMLServerDocs = new System.Collections.Generic.List<XMLRxDoc>();
                            }
                            // Repeated ServerDocs wrappers append to this same list rather than
                            // replacing it.
                            System.Collections.Generic.List<XMLRxDoc> a_0_0 = o.XMLServerDocs;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations5 = 0;
                                int readerCount5 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(Reader.LocalName) == (object)(id4_Item) 
                                                    && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            if ((a_0_0 == null)) {
                                                Reader.Skip();
                                            }
                                            else {
                                                // Entries here are nullable, so a document marked
                                                // xsi:nil adds a null to XMLServerDocs.
                                                a_0_0.Add(Read6_XMLRxDoc(true, true));
                                            }
                                        }
                                        else {
                                            // Inside the wrapper, UnknownNode receives null rather
                                            // than o, so stray content is reported without an
                                            // owning object.
                                            UnknownNode(null, ":I3_Response_Management_Document");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":I3_Response_Management_Document");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations5, ref readerCount5);
                                }
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id23_IntMessages) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            if ((o.XMLMessages == null)) {
                                o.XMLMessages = new System.Collections.Generic.List<XMLRxLegacyItem>();
                            }
                            System.Collections.Generic.List<XMLRxLegacyItem> a_1_0 = o.XMLMessages;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations6 = 0;
                                int readerCount6 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(Reader.LocalName) == (object)(id11_ResMgt_Item) 
                                                    && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            if ((a_1_0 == null)) {
                                                Reader.Skip();
                                            }
                                            else {
                                                // Legacy items use the ResMgt_Item element name but
                                                // are read as XMLRxLegacyItem, not XMLRxItem. The
                                                // same element name maps to a different type
                                                // depending on which wrapper contains it.
                                                a_1_0.Add(Read7_XMLRxLegacyItem(true, true));
                                            }
                                        }
                                        else {
                                            UnknownNode(null, ":ResMgt_Item");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":ResMgt_Item");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations6, ref readerCount6);
                                }
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id24_IntURLs) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            if ((o.XMLUrls == null)) {
                                o.XMLUrls = new System.Collections.Generic.List<XMLRxLegacyItem>();
                            }
                            System.Collections.Generic.List<XMLRxLegacyItem> a_2_0 = o.XMLUrls;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations7 = 0;
                                int readerCount7 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(Reader.LocalName) == (object)(id11_ResMgt_Item) 
                                                    && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            if ((a_2_0 == null)) {
                                                Reader.Skip();
                                            }
                                            else {
                                                // IntURLs follows the IntMessages steps and fills
                                                // XMLUrls, again with nullable entries.
                                                a_2_0.Add(Read7_XMLRxLegacyItem(true, true));
                                            }
                                        }
                                        else {
                                            UnknownNode(null, ":ResMgt_Item");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":ResMgt_Item");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations7, ref readerCount7);
                                }
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id25_IntFiles) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            if ((o.XMLFiles == null)) {
                                o.XMLFiles = new System.Collections.Generic.List<XMLRxLegacyItem>();
                            }
                            System.Collections.Generic.List<XMLRxLegacyItem> a_3_0 = o.XMLFiles;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations8 = 0;
                                int readerCount8 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(Reader.LocalName) == (object)(id11_ResMgt_Item) 
                                                    && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            if ((a_3_0 == null)) {
                                                Reader.Skip();
                                            }
                                            else {
                                                // IntFiles fills XMLFiles in the same way.
                                                a_3_0.Add(Read7_XMLRxLegacyItem(true, true));
                                            }
                                        }
                                        else {
                                            UnknownNode(null, ":ResMgt_Item");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":ResMgt_Item");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations8, ref readerCount8);
                                }
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        // The message lists every child element name this type accepts, for the
                        // UnknownNode report.
                        UnknownNode(((object)(o)), ":Server, :InitCollapsed, :I3_Response_Management_Document, :ServerDocs, :IntMessages, :IntURLs, :IntFiles");
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":Server, :InitCollapsed, :I3_Response_Management_Document, :ServerDocs, :IntMessages, :IntURLs, :IntFiles");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations4, ref readerCount4);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds an XMLRxLegacyItem from a Name child element and a Text child element. It has no
        /// attributes, so any non-xmlns attribute is reported.
        /// </summary>
        private XMLRxLegacyItem Read7_XMLRxLegacyItem(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType
                        && (!((xsiType == null)) 
                        && ((object)(xsiType.Name) != (object)(id26_XMLRxLegacyItem) || (object)(xsiType.Namespace) != (object)(id2_Item)))) 
                        && !((xsiType == null) && (isNullable && isNull))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XMLRxLegacyItem o = new XMLRxLegacyItem();
            // Slot 0 guards Name and slot 1 guards Text, so only the first of each is stored.
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode(((object)(o)));
                    // Handle unknown attributes
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations9 = 0;
            int readerCount9 = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id27_Name) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        // The Name element's text is stored in the Title property.
                        o.Title = Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else if ((!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id28_Text) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        // Later Text elements are passed to UnknownNode instead of overwriting
                        // this value.
                        o.Text = Reader.ReadElementString();
                        paramsRead[1] = true;
                    }
                    else {
                        UnknownNode(((object)(o)), ":Name, :Text");
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":Name, :Text");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations9, ref readerCount9);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds an XmlExternalSystemConfigurations whose Systems list is filled from
        /// ExternalSystemConfiguration elements found inside Collection wrapper elements.
        /// </summary>
        private XmlExternalSystemConfigurations Read3_Item(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType
                        && (!((xsiType == null)) 
                        && ((object)(xsiType.Name) != (object)(id29_Item) || (object)(xsiType.Namespace) != (object)(id2_Item)))) 
                        && !((xsiType == null) && (isNullable && isNull))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XmlExternalSystemConfigurations o = new XmlExternalSystemConfigurations();
            // Systems starts empty, so a root without any Collection element still returns a
            // non-null list.
            if ((o.Systems == null)) {
                o.Systems = new System.Collections.Generic.List<XmlExternalSystemConfiguration>();
            }
            System.Collections.Generic.List<XmlExternalSystemConfiguration> a_0 = o.Systems;
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode(((object)(o)));
                    // Handle unknown attributes
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations10 = 0;
            int readerCount10 = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((object)(Reader.LocalName) == (object)(id30_Collection) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        // Several Collection wrappers all add to the same Systems list. A wrapper
                        // marked xsi:nil adds nothing.
                        if (!ReadNull()) {
                            if ((o.Systems == null)) {
                                o.Systems = new System.Collections.Generic.List<XmlExternalSystemConfiguration>();
                            }
                            System.Collections.Generic.List<XmlExternalSystemConfiguration> a_0_0 = o.Systems;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations11 = 0;
                                int readerCount11 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(Reader.LocalName) == (object)(id31_ExternalSystemConfiguration) 
                                                    && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            if ((a_0_0 == null)) {
                                                Reader.Skip();
                                            }
                                            else {
                                                // Each entry is nullable, so an
                                                // ExternalSystemConfiguration element carrying
                                                // xsi:nil adds a null to Systems.
                                                a_0_0.Add(Read2_XmlExternalSystemConfiguration(true, true));
                                            }
                                        }
                                        else {
                                            UnknownNode(null, ":ExternalSystemConfiguration");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":ExternalSystemConfiguration");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations11, ref readerCount11);
                                }
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        // Any child other than Collection is reported against o and skipped by the
                        // loop.
                        UnknownNode(((object)(o)), ":Collection");
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":Collection");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations10, ref readerCount10);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds an XmlExternalSystemConfiguration that holds only SystemName, taken from the
        /// first SystemName child element.
        /// </summary>
        private XmlExternalSystemConfiguration Read2_XmlExternalSystemConfiguration(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType
                        && (!((xsiType == null)) 
                        && ((object)(xsiType.Name) != (object)(id32_XmlExternalSystemConfiguration) || (object)(xsiType.Namespace) != (object)(id2_Item)))) 
                        && !((xsiType == null) && (isNullable && isNull))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XmlExternalSystemConfiguration o = new XmlExternalSystemConfiguration();
            bool[] paramsRead = new bool[1];
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode(((object)(o)));
                    // Handle unknown attributes
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations12 = 0;
            int readerCount12 = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id33_SystemName) 
                                && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        // Later SystemName elements fall through to UnknownNode, because slot 0 is
                        // already set.
                        o.SystemName = Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else {
                        UnknownNode(((object)(o)), ":SystemName");
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":SystemName");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations12, ref readerCount12);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Left empty, so no per-type read callbacks are registered.
        /// </summary>
        protected override void InitCallbacks() {
        }
        
        /// <summary>
        /// Adds each recognized name to Reader.NameTable and keeps the returned instance. The Read
        /// methods depend on these being the same string instances the reader returns for LocalName
        /// and NamespaceURI.
        /// </summary>
        protected override void InitIDs() {
            id31_ExternalSystemConfiguration = Reader.NameTable.Add("ExternalSystemConfiguration");
            id14_type = Reader.NameTable.Add("type");
            id17_keyword = Reader.NameTable.Add("keyword");
            id26_XMLRxLegacyItem = Reader.NameTable.Add("XMLRxLegacyItem");
            id5_XMLRxDoc = Reader.NameTable.Add("XMLRxDoc");
            id32_XmlExternalSystemConfiguration = Reader.NameTable.Add("XmlExternalSystemConfiguration");
            id16_keywords = Reader.NameTable.Add("keywords");
            id22_ServerDocs = Reader.NameTable.Add("ServerDocs");
            id21_InitCollapsed = Reader.NameTable.Add("InitCollapsed");
            id33_SystemName = Reader.NameTable.Add("SystemName");
            id13_name = Reader.NameTable.Add("name");
            id27_Name = Reader.NameTable.Add("Name");
            id10_ResMgt_Node = Reader.NameTable.Add("ResMgt_Node");
            id8_description = Reader.NameTable.Add("description");
            id23_IntMessages = Reader.NameTable.Add("IntMessages");
            id3_RxData = Reader.NameTable.Add("RxData");
            id7_guid = Reader.NameTable.Add("guid");
            id20_Server = Reader.NameTable.Add("Server");
            id2_Item = Reader.NameTable.Add("");
            id6_title = Reader.NameTable.Add("title");
            id11_ResMgt_Item = Reader.NameTable.Add("ResMgt_Item");
            id9_server = Reader.NameTable.Add("server");
            // The I3_Response_Management_Document element name is held in id4_Item and is used by
            // Read11_Item and Read8_XMLRxData.
            id4_Item = Reader.NameTable.Add("I3_Response_Management_Document");
            id15_shortcut = Reader.NameTable.Add("shortcut");
            id1_Item = Reader.NameTable.Add("ExternalSystemConfigurationData");
            id18_XMLRxNode = Reader.NameTable.Add("XMLRxNode");
            id30_Collection = Reader.NameTable.Add("Collection");
            id28_Text = Reader.NameTable.Add("Text");
            id19_XMLRxData = Reader.NameTable.Add("XMLRxData");
            id12_XMLRxItem = Reader.NameTable.Add("XMLRxItem");
            id25_IntFiles = Reader.NameTable.Add("IntFiles");
            id29_Item = Reader.NameTable.Add("XmlExternalSystemConfigurations");
            id24_IntURLs = Reader.NameTable.Add("IntURLs");
        }
    }
    
    /// <summary>
    /// An abstract base for serializers that use this reader. It supplies only the pairing of
    /// reader and writer through the two factory overrides.
    /// </summary>
    internal abstract class XmlSerializer1296613954 : System.Xml.Serialization.XmlSerializer {
        
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader() {
            // Returns a new reader on each call, because a reader instance keeps its own name
            // fields and the position of the current read.
            return new XmlSerializationReader1296613954();
        }
        
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new XmlSerializationWriter1296613954();
        }
    }
}
