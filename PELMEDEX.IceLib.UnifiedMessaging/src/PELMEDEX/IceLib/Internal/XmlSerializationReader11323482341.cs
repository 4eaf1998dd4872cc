/*
 * Turns fax-report and voicemail-report XML into XmlFaxList and XmlVoicemailList objects, each
 * holding an array of XmlMessage entries whose recipients and attachments are read by their own
 * methods. The public Read7 and Read8 entry points check the root element and hand off to the list
 * readers, which descend through Read4, Read2 and Read3. Every name check compares string
 * references against fields that InitIDs fills from the reader's name table, so InitIDs must run
 * before any Read method. Unexpected attributes, elements and text go to UnknownNode, while a
 * wrong root element or a mismatched xsi:type throws.
 */
namespace PELMEDEX.IceLib.Internal {
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    internal class XmlSerializationReader11323482341 : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// Each idN field holds one element, attribute or type name interned in Reader.NameTable;
        /// because XmlReader hands back atomized names from that same table, comparing references
        /// with (object) casts is enough to test a match.
        /// </summary>
        private string id23_type;
        
        private string id18_attachment;
        
        private string id1_faxreport;
        
        private string id12_readflag;
        
        private string id7_XmlMessage;
        
        private string id8_subject;
        
        private string id22_XmlMessageRecipient;
        
        private string id3_voicemailreport;
        
        private string id19_XmlMessageAttachment;
        
        private string id4_XmlVoicemailList;
        
        private string id6_msg;
        
        private string id2_Item;
        
        private string id24_addr;
        
        private string id11_sensitivity;
        
        private string id13_id;
        
        private string id16_recipient;
        
        private string id14_body;
        
        private string id21_downloadlocation;
        
        private string id5_msgs;
        
        private string id20_name;
        
        private string id9_daterecv;
        
        private string id10_importance;
        
        private string id17_attachments;
        
        private string id15_recipients;
        
        private string id25_XmlFaxList;
        
        /// <summary>
        /// Reads a fax-report document root. MoveToContent first skips any declaration, whitespace
        /// or comments; a fax-report element in the id2_Item namespace is parsed by
        /// Read5_XmlFaxList, any other element throws, and a non-element node such as end of input
        /// goes to UnknownNode, so the method returns null.
        /// </summary>
        public object Read7_faxreport() {
            object o = null;
            Reader.MoveToContent();
            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(Reader.LocalName) == (object)(id1_faxreport) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o = Read5_XmlFaxList(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":fax-report");
            }
            return o;
        }
        
        /// <summary>
        /// Same root check as Read7_faxreport, but for voicemail-report, which is parsed by
        /// Read6_XmlVoicemailList; the result is null when the content node is not an element.
        /// </summary>
        public object Read8_voicemailreport() {
            object o = null;
            Reader.MoveToContent();
            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(Reader.LocalName) == (object)(id3_voicemailreport) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o = Read6_XmlVoicemailList(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":voicemail-report");
            }
            return o;
        }
        
        /// <summary>
        /// Builds an XmlVoicemailList from the current element. isNullable lets an xsi:nil element
        /// yield null and checkType enforces any xsi:type attribute; the one caller here passes
        /// true for both.
        /// </summary>
        private XmlVoicemailList Read6_XmlVoicemailList(bool isNullable, bool checkType) {
            // GetXsiType must run before ReadNull, because ReadNull skips past a nil element and
            // its attributes are no longer reachable afterward.
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            // Throws only when an xsi:type is present and names something other than
            // XmlVoicemailList in the id2_Item namespace; a missing xsi:type passes. This runs
            // before the nil check, so a nil element with a wrong xsi:type still throws.
            if ((checkType 
                        && (((xsiType == null) 
                        || ((xsiType.Name == id4_XmlVoicemailList) 
                        && (xsiType.Namespace == id2_Item))) == false))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XmlVoicemailList o;
            o = new XmlVoicemailList();
            // The list element carries no data attributes: every attribute other than an xmlns
            // declaration is reported through UnknownNode, and MoveToElement then brings the
            // reader back from the attributes to the element.
            while (Reader.MoveToNextAttribute()) {
                if ((IsXmlnsAttribute(Reader.Name) == false)) {
                    UnknownNode(((object)(o)));
                }
            }
            Reader.MoveToElement();
            // An empty element such as <voicemail-report/> is skipped whole and returned with
            // Messages never set.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = ReaderCount;
            // Walks child nodes until the closing tag or end of input; only a msgs element is
            // read, and any other element or node is handed to UnknownNode. CheckReaderCount lets
            // the base class stop a loop whose body no longer advances the reader.
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((object)(Reader.LocalName) == (object)(id5_msgs) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        // ReadNull consumes a msgs element marked xsi:nil and returns true, which
                        // leaves Messages unchanged; a later msgs element replaces whatever an
                        // earlier one stored.
                        if ((ReadNull() == false)) {
                            XmlMessage[] a_8 = null;
                            int ca_8 = 0;
                            // An empty <msgs/> leaves a_8 null and ca_8 at 0, and ShrinkArray with
                            // isNullable false turns that into a zero-length array, so an empty
                            // list differs from an absent or nil one.
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations_8 = 0;
                                int readerCount_8 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(Reader.LocalName) == (object)(id6_msg) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // EnsureArrayIndex allocates 32 slots on first use and
                                            // doubles the array when ca_8 reaches its length: the
                                            // 33rd msg copies the first 32 entries into a new
                                            // 64-slot array. Each slot takes Read4_XmlMessage's
                                            // result, which is null for an xsi:nil msg.
                                            a_8 = ((XmlMessage[])(EnsureArrayIndex(a_8, ca_8, typeof(XmlMessage))));
                                            a_8[ca_8++] = Read4_XmlMessage(true, true);
                                        }
                                        else {
                                            UnknownNode(null, ":msg");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":msg");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations_8, ref readerCount_8);
                                }
                                ReadEndElement();
                            }
                            // ShrinkArray trims the buffer to ca_8 entries, returning the buffer
                            // itself when its length already matches; 33 messages leave a
                            // 33-element array cut from the 64-slot buffer.
                            o.Messages = ((XmlMessage[])(ShrinkArray(a_8, ca_8, typeof(XmlMessage), false)));
                        }
                    }
                    else {
                        UnknownNode(((object)(o)), ":msgs");
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":msgs");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the closing </voicemail-report> tag so the caller's reader stands after the
            // whole element.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds an XmlMessage: seven attributes become its scalar properties, and recipients and
        /// attachments child elements become its two arrays. It shares the nil and xsi:type
        /// handling of the list readers, with XmlMessage as the accepted type.
        /// </summary>
        private XmlMessage Read4_XmlMessage(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType 
                        && (((xsiType == null) 
                        || ((xsiType.Name == id7_XmlMessage) 
                        && (xsiType.Namespace == id2_Item))) == false))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XmlMessage o;
            o = new XmlMessage();
            // Each paramsRead flag marks one attribute as taken, indexes 0 to 6 in the order
            // tested below, so only the first matching attribute sets its property and any later
            // match falls through to the unknown-attribute branch.
            bool[] paramsRead = new bool[9];
            while (Reader.MoveToNextAttribute()) {
                if (((paramsRead[0] == false) 
                            && ((object)(Reader.LocalName) == (object)(id8_subject) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                    o.Subject = Reader.Value;
                    paramsRead[0] = true;
                }
                else {
                    if (((paramsRead[1] == false) 
                                && ((object)(Reader.LocalName) == (object)(id9_daterecv) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        // date-recv is stored as the raw attribute text; no date parsing happens
                        // here.
                        o.DateReceived = Reader.Value;
                        paramsRead[1] = true;
                    }
                    else {
                        if (((paramsRead[2] == false) 
                                    && ((object)(Reader.LocalName) == (object)(id10_importance) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                            // importance, sensitivity and read-flag go through XmlConvert.ToInt32,
                            // which allows surrounding whitespace and a sign: " 2 " gives 2 and
                            // "-1" gives -1, while "high" throws FormatException and a value past
                            // Int32 range throws OverflowException, which propagates out of the
                            // read.
                            o.Importance = System.Xml.XmlConvert.ToInt32(Reader.Value);
                            paramsRead[2] = true;
                        }
                        else {
                            if (((paramsRead[3] == false) 
                                        && ((object)(Reader.LocalName) == (object)(id11_sensitivity) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                                o.Sensitivity = System.Xml.XmlConvert.ToInt32(Reader.Value);
                                paramsRead[3] = true;
                            }
                            else {
                                if (((paramsRead[4] == false) 
                                            && ((object)(Reader.LocalName) == (object)(id12_readflag) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                                    o.ReadFlag = System.Xml.XmlConvert.ToInt32(Reader.Value);
                                    paramsRead[4] = true;
                                }
                                else {
                                    if (((paramsRead[5] == false) 
                                                && ((object)(Reader.LocalName) == (object)(id13_id) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                                        o.Id = Reader.Value;
                                        paramsRead[5] = true;
                                    }
                                    else {
                                        if (((paramsRead[6] == false) 
                                                    && ((object)(Reader.LocalName) == (object)(id14_body) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                                            o.Body = Reader.Value;
                                            paramsRead[6] = true;
                                        }
                                        else {
                                            // xmlns declarations are passed over silently; every
                                            // other unmatched attribute is reported with the list
                                            // of names this element accepts.
                                            if ((IsXmlnsAttribute(Reader.Name) == false)) {
                                                UnknownNode(((object)(o)), ":subject, :date-recv, :importance, :sensitivity, :read-flag, :id, :body");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            Reader.MoveToElement();
            // Attributes alone are enough: <msg subject="x"/> returns here with Recipients and
            // Attachments never set.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Child elements are told apart by local name and namespace; recipients and
                    // attachments follow the same buffer-and-shrink pattern as msgs, each filling
                    // its own array.
                    if ((((object)(Reader.LocalName) == (object)(id15_recipients)) 
                                && ((object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        if ((ReadNull() == false)) {
                            XmlMessageRecipient[] a_10 = null;
                            int ca_10 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations_10 = 0;
                                int readerCount_10 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if ((((object)(Reader.LocalName) == (object)(id16_recipient)) 
                                                    && ((object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                                            a_10 = ((XmlMessageRecipient[])(EnsureArrayIndex(a_10, ca_10, typeof(XmlMessageRecipient))));
                                            // A recipient marked xsi:nil is stored as a null entry
                                            // rather than dropped.
                                            a_10[ca_10++] = Read2_XmlMessageRecipient(true, true);
                                        }
                                        else {
                                            UnknownNode(null, ":recipient");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":recipient");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations_10, ref readerCount_10);
                                }
                                ReadEndElement();
                            }
                            // As with messages, <recipients/> yields a zero-length array, a nil or
                            // absent recipients element leaves Recipients untouched, and a
                            // repeated element replaces the earlier array.
                            o.Recipients = ((XmlMessageRecipient[])(ShrinkArray(a_10, ca_10, typeof(XmlMessageRecipient), false)));
                        }
                    }
                    else {
                        if ((((object)(Reader.LocalName) == (object)(id17_attachments)) 
                                    && ((object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                            if ((ReadNull() == false)) {
                                XmlMessageAttachment[] a_14 = null;
                                int ca_14 = 0;
                                if (Reader.IsEmptyElement) {
                                    Reader.Skip();
                                }
                                else {
                                    Reader.ReadStartElement();
                                    Reader.MoveToContent();
                                    int whileIterations_14 = 0;
                                    int readerCount_14 = ReaderCount;
                                    while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                        if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                            if ((((object)(Reader.LocalName) == (object)(id18_attachment)) 
                                                        && ((object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                                                a_14 = ((XmlMessageAttachment[])(EnsureArrayIndex(a_14, ca_14, typeof(XmlMessageAttachment))));
                                                a_14[ca_14++] = Read3_XmlMessageAttachment(true, true);
                                            }
                                            else {
                                                UnknownNode(null, ":attachment");
                                            }
                                        }
                                        else {
                                            UnknownNode(null, ":attachment");
                                        }
                                        Reader.MoveToContent();
                                        CheckReaderCount(ref whileIterations_14, ref readerCount_14);
                                    }
                                    ReadEndElement();
                                }
                                // Attachments are assigned the same way: zero-length for an empty
                                // element, unchanged for nil or absent, last one wins when
                                // repeated.
                                o.Attachments = ((XmlMessageAttachment[])(ShrinkArray(a_14, ca_14, typeof(XmlMessageAttachment), false)));
                            }
                        }
                        else {
                            UnknownNode(((object)(o)), ":recipients, :attachments");
                        }
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":recipients, :attachments");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations, ref readerCount);
            }
            ReadEndElement();
            // Consumes the closing msg tag, leaving the reader at the next sibling for the
            // caller's loop.
            return o;
        }
        
        /// <summary>
        /// Builds an XmlMessageAttachment from its name, id and download-location attributes, all
        /// kept as raw strings. The id name is the same interned string the message reader uses, so
        /// both compare against the one id13_id field.
        /// </summary>
        private XmlMessageAttachment Read3_XmlMessageAttachment(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType 
                        && (((xsiType == null) 
                        || ((xsiType.Name == id19_XmlMessageAttachment) 
                        && (xsiType.Namespace == id2_Item))) == false))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XmlMessageAttachment o;
            o = new XmlMessageAttachment();
            bool[] paramsRead = new bool[3];
            while (Reader.MoveToNextAttribute()) {
                if (((paramsRead[0] == false) 
                            && ((object)(Reader.LocalName) == (object)(id20_name) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                    o.Name = Reader.Value;
                    paramsRead[0] = true;
                }
                else {
                    if (((paramsRead[1] == false) 
                                && ((object)(Reader.LocalName) == (object)(id13_id) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        o.Id = Reader.Value;
                        paramsRead[1] = true;
                    }
                    else {
                        if (((paramsRead[2] == false) 
                                    && ((object)(Reader.LocalName) == (object)(id21_downloadlocation) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                            o.DownloadLocation = Reader.Value;
                            paramsRead[2] = true;
                        }
                        else {
                            if ((IsXmlnsAttribute(Reader.Name) == false)) {
                                UnknownNode(((object)(o)), ":name, :id, :download-location");
                            }
                        }
                    }
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = ReaderCount;
            // Attachments take no child content: any element or text inside one is handed to
            // UnknownNode with an empty expected-name list, and the object keeps only what its
            // attributes set.
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    UnknownNode(((object)(o)), "");
                }
                else {
                    UnknownNode(((object)(o)), "");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations, ref readerCount);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds an XmlMessageRecipient from its type, name and addr attributes as raw strings,
        /// with the same nil, xsi:type and first-occurrence rules as the other element readers and
        /// no accepted child content.
        /// </summary>
        private XmlMessageRecipient Read2_XmlMessageRecipient(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType 
                        && (((xsiType == null) 
                        || ((xsiType.Name == id22_XmlMessageRecipient) 
                        && (xsiType.Namespace == id2_Item))) == false))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XmlMessageRecipient o;
            o = new XmlMessageRecipient();
            bool[] paramsRead = new bool[3];
            while (Reader.MoveToNextAttribute()) {
                if (((paramsRead[0] == false) 
                            && ((object)(Reader.LocalName) == (object)(id23_type) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                    o.Type = Reader.Value;
                    paramsRead[0] = true;
                }
                else {
                    if (((paramsRead[1] == false) 
                                && ((object)(Reader.LocalName) == (object)(id20_name) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                        o.Name = Reader.Value;
                        paramsRead[1] = true;
                    }
                    else {
                        if (((paramsRead[2] == false) 
                                    && ((object)(Reader.LocalName) == (object)(id24_addr) && (object)(Reader.NamespaceURI) == (object)(id2_Item)))) {
                            o.Address = Reader.Value;
                            paramsRead[2] = true;
                        }
                        else {
                            if ((IsXmlnsAttribute(Reader.Name) == false)) {
                                UnknownNode(((object)(o)), ":type, :name, :addr");
                            }
                        }
                    }
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    UnknownNode(((object)(o)), "");
                }
                else {
                    UnknownNode(((object)(o)), "");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations, ref readerCount);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Mirrors Read6_XmlVoicemailList but accepts XmlFaxList as the xsi:type and fills
        /// XmlFaxList.Messages; both list kinds hold the same msgs/msg structure read by
        /// Read4_XmlMessage, so a change to that structure has to be made in both methods.
        /// </summary>
        private XmlFaxList Read5_XmlFaxList(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = ReadNull();
            }
            if ((checkType 
                        && (((xsiType == null) 
                        || ((xsiType.Name == id25_XmlFaxList) 
                        && (xsiType.Namespace == id2_Item))) == false))) {
                throw CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            XmlFaxList o;
            o = new XmlFaxList();
            while (Reader.MoveToNextAttribute()) {
                if ((IsXmlnsAttribute(Reader.Name) == false)) {
                    UnknownNode(((object)(o)));
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((object)(Reader.LocalName) == (object)(id5_msgs) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if ((ReadNull() == false)) {
                            XmlMessage[] a_8 = null;
                            int ca_8 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations_8 = 0;
                                int readerCount_8 = ReaderCount;
                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(Reader.LocalName) == (object)(id6_msg) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            a_8 = ((XmlMessage[])(EnsureArrayIndex(a_8, ca_8, typeof(XmlMessage))));
                                            a_8[ca_8++] = Read4_XmlMessage(true, true);
                                        }
                                        else {
                                            UnknownNode(null, ":msg");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, ":msg");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations_8, ref readerCount_8);
                                }
                                ReadEndElement();
                            }
                            o.Messages = ((XmlMessage[])(ShrinkArray(a_8, ca_8, typeof(XmlMessage), false)));
                        }
                    }
                    else {
                        UnknownNode(((object)(o)), ":msgs");
                    }
                }
                else {
                    UnknownNode(((object)(o)), ":msgs");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations, ref readerCount);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Registers no type callbacks; every element here is read directly by the Read methods
        /// above.
        /// </summary>
        protected override void InitCallbacks() {
        }
        
        /// <summary>
        /// Interns every name the Read methods compare against into Reader.NameTable and keeps the
        /// returned instance. Add returns the existing string when the name is already in the
        /// table, so each field ends up reference-equal to what the reader reports for that name;
        /// before this runs the fields are null and nothing would match.
        /// </summary>
        protected override void InitIDs() {
            id23_type = Reader.NameTable.Add("type");
            id18_attachment = Reader.NameTable.Add("attachment");
            id1_faxreport = Reader.NameTable.Add("fax-report");
            id12_readflag = Reader.NameTable.Add("read-flag");
            id7_XmlMessage = Reader.NameTable.Add("XmlMessage");
            id8_subject = Reader.NameTable.Add("subject");
            id22_XmlMessageRecipient = Reader.NameTable.Add("XmlMessageRecipient");
            id3_voicemailreport = Reader.NameTable.Add("voicemail-report");
            id19_XmlMessageAttachment = Reader.NameTable.Add("XmlMessageAttachment");
            id4_XmlVoicemailList = Reader.NameTable.Add("XmlVoicemailList");
            id6_msg = Reader.NameTable.Add("msg");
            id2_Item = Reader.NameTable.Add("");
            id24_addr = Reader.NameTable.Add("addr");
            id11_sensitivity = Reader.NameTable.Add("sensitivity");
            id13_id = Reader.NameTable.Add("id");
            id16_recipient = Reader.NameTable.Add("recipient");
            id14_body = Reader.NameTable.Add("body");
            id21_downloadlocation = Reader.NameTable.Add("download-location");
            id5_msgs = Reader.NameTable.Add("msgs");
            id20_name = Reader.NameTable.Add("name");
            id9_daterecv = Reader.NameTable.Add("date-recv");
            id10_importance = Reader.NameTable.Add("importance");
            id17_attachments = Reader.NameTable.Add("attachments");
            id15_recipients = Reader.NameTable.Add("recipients");
            id25_XmlFaxList = Reader.NameTable.Add("XmlFaxList");
        }
    }
}
