/*
 * Turns an XML email document into an XmlEmailMessage object graph by reading forward through a
 * single XmlReader. Read11_email is the entry point: it checks the root element and passes it to
 * Read10_XmlEmailMessage, which reads the message attributes and then sends each child element to
 * a per-type Read method for subject, recipients, receive time, bodies, encryption info,
 * signatures and attachments. Each per-type Read method runs the same steps: xsi:type and xsi:nil
 * checks, an attribute loop, a shortcut for empty elements, a child loop guarded by
 * CheckReaderCount, and ReadEndElement. Element, attribute and type names are matched by reference
 * against strings that InitIDs places in the reader's name table, so InitIDs must run against that
 * table before any read. Content that does not fit the expected shape goes to UnknownNode and is
 * not stored.
 */
namespace PELMEDEX.IceLib.Internal {
    
    /// <summary>
    /// The base XmlSerializationReader supplies Reader, ReadNull, GetXsiType, UnknownNode,
    /// EnsureArrayIndex, ShrinkArray, CheckReaderCount and ReaderCount, which every Read method
    /// below uses. The class itself keeps no state other than the name fields, and those are set
    /// only in InitIDs.
    /// </summary>
    internal class XmlSerializationReaderXmlEmailMessage1202754371 : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// Holds the one item name that the to, cc, bcc and reply-to list loops all compare
        /// against, so the four lists share a single item element name.
        /// </summary>
        private string id14_recip;
        
        /// <summary>
        /// Compared only inside Read6_XmlEmailSignature, where it selects the child element whose
        /// text becomes StatusText.
        /// </summary>
        private string id26_signaturestatustext;
        
        /// <summary>
        /// Used in two places: as the item name inside the signatures list, and as the
        /// issuer-signature child of encryption info. Both places read the element with
        /// Read6_XmlEmailSignature.
        /// </summary>
        private string id23_signature;
        
        /// <summary>
        /// Compared only in Read7_XmlEmailEncryptionInfo, where it selects the child whose text
        /// becomes Algorithm.
        /// </summary>
        private string id42_algorithm;
        
        /// <summary>
        /// Selects the signature child whose text is parsed as an xsd:int into Status.
        /// </summary>
        private string id25_signaturestatus;
        
        /// <summary>
        /// Matched only as an attribute of the message element; its value is kept as a string in
        /// Version.
        /// </summary>
        private string id6_version;
        
        /// <summary>
        /// Matched only as an attribute of a file attachment, where it fills ContentId.
        /// </summary>
        private string id33_contentid;
        
        /// <summary>
        /// Selects the signature child whose raw text becomes X509.
        /// </summary>
        private string id27_x509string;
        
        /// <summary>
        /// Names the single sender child of a message, which is read outside any list.
        /// </summary>
        private string id8_sender;
        
        /// <summary>
        /// Only the root element is compared with this name, in Read11_email. An element with this
        /// name deeper in the document gets no special handling and goes to UnknownNode like any
        /// other stray element.
        /// </summary>
        private string id1_email;
        
        /// <summary>
        /// Every element and attribute name check pairs its local name with this namespace value,
        /// and every xsi:type check compares the type's namespace with it as well.
        /// </summary>
        private string id2_Item;
        
        /// <summary>
        /// Names the list element whose "recip" children become ToRecipients.
        /// </summary>
        private string id13_to;
        
        /// <summary>
        /// This and the other type-name fields are compared only with xsi:type names, never with
        /// element or attribute names.
        /// </summary>
        private string id24_XmlEmailSignature;
        
        /// <summary>
        /// Has two roles: the subject child element of a message, read into an XmlEmailSubject
        /// object, and the subject attribute of an attached message, stored as a plain string.
        /// </summary>
        private string id7_subject;
        
        private string id41_encstatustext;
        
        /// <summary>
        /// Matched only as the attribute of the receive-time element.
        /// </summary>
        private string id44_value;
        
        private string id19_file;
        
        /// <summary>
        /// Shared by two readers: the file attachment and the message attachment each take a cookie
        /// attribute under this same name.
        /// </summary>
        private string id29_cookie;
        
        private string id15_cc;
        
        private string id9_recvtime;
        
        /// <summary>
        /// Matched only as an attribute of the message element; its value goes to EntityId.
        /// </summary>
        private string id5_eid;
        
        /// <summary>
        /// Used both for the single body child of a message and for each item inside the bodies
        /// list, and both are read by Read5_XmlEmailBody.
        /// </summary>
        private string id10_body;
        
        private string id28_XmlEmailMessageAttachment;
        
        private string id38_contenttype;
        
        /// <summary>
        /// Matched as a file-attachment attribute whose value is stored in that object's Id
        /// property.
        /// </summary>
        private string id32_index;
        
        /// <summary>
        /// Names the single encryption-info child of a message, read by
        /// Read7_XmlEmailEncryptionInfo.
        /// </summary>
        private string id11_encryptioninfo;
        
        private string id36_address;
        
        /// <summary>
        /// Selects the encryption-info child whose text is parsed as an xsd:int into
        /// EncryptionStatus.
        /// </summary>
        private string id40_encstatus;
        
        private string id31_name;
        
        private string id39_XmlEmailEncryptionInfo;
        
        /// <summary>
        /// Shared by three readers, each of which stores its value in a different property: Name on
        /// a recipient, Body on a body, and Subject on a subject.
        /// </summary>
        private string id35_text;
        
        private string id18_files;
        
        private string id20_attachedmessages;
        
        private string id45_XmlEmailSubject;
        
        /// <summary>
        /// Names the items inside the attached-messages list, each read by
        /// Read9_XmlEmailMessageAttachment.
        /// </summary>
        private string id21_message;
        
        private string id30_XmlEmailFileAttachment;
        
        private string id43_XmlEmailReceiveTime;
        
        private string id16_bcc;
        
        private string id34_XmlEmailRecipient;
        
        /// <summary>
        /// Matched only as an attribute of the message element; its value goes to the message's Id.
        /// </summary>
        private string id4_id;
        
        private string id17_replyto;
        
        private string id12_bodies;
        
        private string id3_XmlEmailMessage;
        
        private string id22_signatures;
        
        private string id37_XmlEmailBody;
        
        /// <summary>
        /// Entry point. It expects the reader to be positioned at or before a single "email" root
        /// element. Leading whitespace, comments and processing instructions are skipped by
        /// MoveToContent. A root element with any other name or namespace throws. If no element is
        /// found at all, unknown-node handling runs and the method returns null.
        /// </summary>
        public object Read11_email() {
            // Starts as null, so both the path with no element and a nil root give back null.
            object o = null;
            // If the reader already sits on an element, MoveToContent leaves it there; otherwise
            // it advances to the next content node or to end of input.
            Reader.MoveToContent();
            // Text or an end tag at this point also takes the else branch, not only end of input,
            // because only an element node passes this test.
            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // Names are compared by reference, not by value. This works only because InitIDs
                // added every name to the same Reader.NameTable that the reader uses to atomize
                // its own names. If the reader is given a different name table, or these strings
                // are built some other way, every comparison fails and all content is routed to
                // unknown-node handling.
                if (((object)(Reader.LocalName) == (object)(this.id1_email) && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    // The root is read with both isNullable and checkType set. An xsi:nil="true"
                    // root therefore yields null, and an xsi:type naming any other type throws.
                    o = this.Read10_XmlEmailMessage(true, true);
                }
                else {
                    // The exception is thrown rather than reported, so a root with the wrong name
                    // aborts the read instead of returning null.
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                // The document has no element content here, so nothing is built and o stays null.
                this.UnknownNode(null, ":email");
            }
            // The value is typed as object; whenever it is not null, its runtime type is
            // XmlEmailMessage.
            return ((object)(o));
        }
        
        /// <summary>
        /// Builds the message from three attributes (id, eid, version) and a set of child elements
        /// in any order. Each single-valued member is taken from its first occurrence only; later
        /// duplicates go to unknown-node handling. The list elements (bodies, to, cc, bcc,
        /// reply-to, files, attached-messages, signatures) are not guarded this way, so a repeated
        /// list element replaces the array read from an earlier one.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailMessage Read10_XmlEmailMessage(bool isNullable, bool checkType) {
            // The xsi:type and xsi:nil checks read attributes of the current element. They must
            // run before the attribute loop below moves the reader off the element.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            // isNull stays false when isNullable is false. An xsi:nil on a non-nullable element is
            // therefore ignored, and the element is read normally.
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            // An xsi:type is accepted only when both its name and its namespace match exactly. If
            // xsi:type is absent, the check passes and the element is read as this type.
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id3_XmlEmailMessage)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                // This throws before any object is built, so a mismatched type never produces a
                // partial result.
                throw this.CreateUnknownTypeException(xsiType);
            }
            // When the element is nil, the method returns before reading attributes or children.
            // The reader is left on the nil element for the caller's loop to move past.
            if ((isNull == true)) {
                return null;
            }
            // The object is created before the attributes are read, so the UnknownNode calls that
            // follow can pass it as the owner of an unexpected attribute or child.
            PELMEDEX.IceLib.Internal.XmlEmailMessage o = new PELMEDEX.IceLib.Internal.XmlEmailMessage();
            // This list records which single-valued members have already been set, so that only
            // the first occurrence of each is taken. The keys are private labels; they only need
            // to be unique within this method and to match between each Contains call and its Add
            // call.
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            // Each attribute is visited once, in document order. Reader.LocalName and
            // Reader.NamespaceURI then describe that attribute, not the element.
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead.Contains("id2_id") 
                            && ((object)(Reader.LocalName) == (object)(this.id4_id) 
                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    // Reader.Value is the attribute's text, stored with no trimming or validation;
                    // an attribute written with no text gives an empty string.
                    o.Id = Reader.Value;
                    // The key is added only after the value has been assigned, so the guard covers
                    // this attribute from the next iteration onward.
                    paramsRead.Add("id2_id");
                }
                else {
                    if (!paramsRead.Contains("id3_eid") 
                                && ((object)(Reader.LocalName) == (object)(this.id5_eid) 
                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                        // The eid value is copied as a string into EntityId with no parsing.
                        o.EntityId = Reader.Value;
                        paramsRead.Add("id3_eid");
                    }
                    else {
                        if (!paramsRead.Contains("id4_version") 
                                    && ((object)(Reader.LocalName) == (object)(this.id6_version) 
                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                            // Version is kept as the raw attribute string; it is not compared with
                            // or checked against any expected value here.
                            o.Version = Reader.Value;
                            paramsRead.Add("id4_version");
                        }
                        else {
                            // Namespace declarations are expected on any element and are passed
                            // over silently. Every other unmatched or repeated attribute is
                            // reported to unknown-node handling together with the list of names
                            // that would have been accepted.
                            if (!this.IsXmlnsAttribute(Reader.Name)) {
                                // The message object is passed as the owner, so whatever handles
                                // the unknown node can tell which object the stray attribute
                                // belonged to.
                                this.UnknownNode(((object)(o)), ":id, :eid, :version");
                            }
                        }
                    }
                }
            }
            // This returns from the last attribute to the element itself. IsEmptyElement and
            // ReadStartElement are only meaningful when the reader is positioned on the element
            // node.
            Reader.MoveToElement();
            // A self-closing element has no end tag. Skip moves past it, and ReadEndElement must
            // not be called in this case, so the method returns early with only the attribute
            // values set.
            if (Reader.IsEmptyElement) {
                // Skip consumes the whole self-closing element in one step and leaves the reader
                // on the following node.
                Reader.Skip();
                return o;
            }
            // ReadStartElement consumes the start tag and moves to the first child node, or to the
            // end tag if the element has no children.
            Reader.ReadStartElement();
            // Skips whitespace and comments, so the loop test sees the first element, text node or
            // end tag.
            Reader.MoveToContent();
            // CheckReaderCount uses these two counters to detect a pass through the loop in which
            // the reader did not advance, and so stops what would otherwise be an endless loop.
            int whileIterations = 0;
            // ReaderCount is the base class's running count of reader advances; reading it here
            // gives CheckReaderCount the starting point it compares against.
            int readerCount = this.ReaderCount;
            // The loop ends at the parent's end tag, or at end of input (NodeType None) if the
            // document is truncated. In the truncated case, the ReadEndElement after the loop is
            // what reports the error.
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                // Only element nodes can become members. Text, CDATA and other content nodes fall
                // through to the else branch at the end of this loop.
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // The paramsRead test runs first, so a second subject fails here and at every
                    // later test, and it ends up at the final catch-all.
                    if (!paramsRead.Contains("id5_subject") 
                                && ((object)(Reader.LocalName) == (object)(this.id7_subject) 
                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                        // Subject and sender are read with isNullable set to false, so xsi:nil is
                        // not honoured on them: a nil subject or sender still produces an object.
                        // Body, by contrast, is read with isNullable set to true, so a nil body
                        // sets Body to null.
                        o.Subject = this.Read2_XmlEmailSubject(false, true);
                        // The key is recorded only after Read2_XmlEmailSubject returns. If that
                        // call throws, the whole read ends, so the missing key never matters.
                        paramsRead.Add("id5_subject");
                    }
                    else {
                        if (!paramsRead.Contains("id6_sender") 
                                    && ((object)(Reader.LocalName) == (object)(this.id8_sender) 
                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                            // The sender is the only recipient read outside a list, and it uses
                            // the same reader as the list items.
                            o.Sender = this.Read3_XmlEmailRecipient(false, true);
                            paramsRead.Add("id6_sender");
                        }
                        else {
                            if (!paramsRead.Contains("id7_recv_time") 
                                        && ((object)(Reader.LocalName) == (object)(this.id9_recvtime) 
                                        && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                // DateReceived receives an object that holds the raw receive-time
                                // string; no date value is produced here.
                                o.DateReceived = this.Read4_XmlEmailReceiveTime(false, true);
                                paramsRead.Add("id7_recv_time");
                            }
                            else {
                                if (!paramsRead.Contains("id8_body") 
                                            && ((object)(Reader.LocalName) == (object)(this.id10_body) 
                                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                    o.Body = this.Read5_XmlEmailBody(true, true);
                                    paramsRead.Add("id8_body");
                                }
                                else {
                                    if (!paramsRead.Contains("id9_encryption_info") 
                                                && ((object)(Reader.LocalName) == (object)(this.id11_encryptioninfo) 
                                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                        // Encryption info is read non-nullable, like subject and
                                        // sender, so xsi:nil on it is not honoured.
                                        o.EncryptionInfo = this.Read7_XmlEmailEncryptionInfo(false, true);
                                        paramsRead.Add("id9_encryption_info");
                                    }
                                    else {
                                        // This branch has no paramsRead guard. Each "bodies"
                                        // element produces a new array, and the last such element
                                        // wins.
                                        if (((object)(Reader.LocalName) == (object)(this.id12_bodies) 
                                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                            // For a nil list element, ReadNull consumes the
                                            // element and the property is left unchanged. It is
                                            // not set to null or to an empty array.
                                            if (!this.ReadNull()) {
                                                // The array starts as null, and EnsureArrayIndex
                                                // creates it only when the first body item arrives.
                                                // A list with no body items therefore hands
                                                // ShrinkArray a null array with a count of zero.
                                                PELMEDEX.IceLib.Internal.XmlEmailBody[] a_3_0 = null;
                                                // ca_3_0 counts the items stored so far and is also
                                                // the next free index. For example, after two items
                                                // it is 2, and the next item goes to index 2.
                                                int ca_3_0 = 0;
                                                // A self-closing bodies element has no children and
                                                // no end tag, so it is skipped and the empty array
                                                // is assigned below.
                                                if (Reader.IsEmptyElement) {
                                                    Reader.Skip();
                                                }
                                                else {
                                                    // Moves past the list's start tag, so the loop below
                                                    // sees the list's children one by one.
                                                    Reader.ReadStartElement();
                                                    Reader.MoveToContent();
                                                    // These counters belong to this inner loop only, and
                                                    // the outer loop keeps its own pair, so each level
                                                    // checks separately whether it is advancing.
                                                    int whileIterations_3 = 0;
                                                    int readerCount_3 = this.ReaderCount;
                                                    // As with the outer loop, the list ends at its own
                                                    // end tag or at end of input. For example,
                                                    // <bodies><body/><x/><body/></bodies> stores items
                                                    // at indexes 0 and 1, reports x, and leaves ca_3_0
                                                    // at 2.
                                                    while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                                && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                                        if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                            if (((object)(Reader.LocalName) == (object)(this.id10_body) 
                                                                        && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                // EnsureArrayIndex returns an array with room at
                                                                // index ca_3_0, growing or creating it as needed.
                                                                // The array can therefore hold more slots than the
                                                                // items read so far, and the count, not the array
                                                                // length, is the number of items.
                                                                a_3_0 = ((PELMEDEX.IceLib.Internal.XmlEmailBody[])(this.EnsureArrayIndex(a_3_0, ca_3_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailBody))));
                                                                // Each item is read nullable, so an xsi:nil item
                                                                // stores a null entry in the array. The count still
                                                                // advances for that entry.
                                                                a_3_0[ca_3_0++] = this.Read5_XmlEmailBody(true, true);
                                                            }
                                                            else {
                                                                // Only "body" children are collected. Any other
                                                                // child element or text inside the list goes to
                                                                // unknown-node handling and is not stored.
                                                                this.UnknownNode(null, ":body");
                                                            }
                                                        }
                                                        else {
                                                            // Text, CDATA and other non-element nodes inside the
                                                            // list are reported with "body" as the only expected
                                                            // name.
                                                            this.UnknownNode(null, ":body");
                                                        }
                                                        // After each item or unknown node, whitespace and
                                                        // comments are skipped before the loop checks again
                                                        // for the list's end tag.
                                                        Reader.MoveToContent();
                                                        // This runs once per pass through the list loop,
                                                        // after the reader has been moved on, like the check
                                                        // at the end of the outer loop.
                                                        this.CheckReaderCount(ref whileIterations_3, ref readerCount_3);
                                                    }
                                                    // Consumes the list's end tag. This runs only on the
                                                    // non-empty path, because a self-closing list has no
                                                    // end tag to consume.
                                                    ReadEndElement();
                                                }
                                                // ShrinkArray trims the array to exactly ca_3_0
                                                // items. Because isNullable is false here, an empty
                                                // "bodies" element (self-closing, or with no body
                                                // children) gives a zero-length array, not null. For
                                                // example, three bodies that landed in a larger
                                                // buffer come back as a length-3 array.
                                                o.Bodies = ((PELMEDEX.IceLib.Internal.XmlEmailBody[])(this.ShrinkArray(a_3_0, ca_3_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailBody), false)));
                                            }
                                        }
                                        else {
                                            // The to, cc, bcc and reply-to lists share the same
                                            // shape. Each collects "recip" children into its own
                                            // array, and a repeated list element replaces the
                                            // earlier array.
                                            if (((object)(Reader.LocalName) == (object)(this.id13_to) 
                                                        && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                // ReadNull looks at xsi:nil on the "to" element
                                                // itself. When the element is nil, ReadNull consumes
                                                // it and this branch assigns nothing.
                                                if (!this.ReadNull()) {
                                                    // Like the bodies array, this one stays null until
                                                    // the first recip item, and it grows through
                                                    // EnsureArrayIndex.
                                                    PELMEDEX.IceLib.Internal.XmlEmailRecipient[] a_5_0 = null;
                                                    int ca_5_0 = 0;
                                                    if (Reader.IsEmptyElement) {
                                                        Reader.Skip();
                                                    }
                                                    else {
                                                        Reader.ReadStartElement();
                                                        Reader.MoveToContent();
                                                        int whileIterations_5 = 0;
                                                        int readerCount_5 = this.ReaderCount;
                                                        while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                                    && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                                            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                                // Only "recip" children count. A child with any
                                                                // other name, such as a nested "to", is reported and
                                                                // not stored.
                                                                if (((object)(Reader.LocalName) == (object)(this.id14_recip) 
                                                                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                    a_5_0 = ((PELMEDEX.IceLib.Internal.XmlEmailRecipient[])(this.EnsureArrayIndex(a_5_0, ca_5_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailRecipient))));
                                                                    // Recipients inside a list are read nullable. The
                                                                    // single sender above is not, so the same element
                                                                    // content can give a null here but an object as
                                                                    // sender.
                                                                    a_5_0[ca_5_0++] = this.Read3_XmlEmailRecipient(true, true);
                                                                }
                                                                else {
                                                                    this.UnknownNode(null, ":recip");
                                                                }
                                                            }
                                                            else {
                                                                this.UnknownNode(null, ":recip");
                                                            }
                                                            // Moves to the next content node before the loop
                                                            // tests again for the end of the "to" list.
                                                            Reader.MoveToContent();
                                                            this.CheckReaderCount(ref whileIterations_5, ref readerCount_5);
                                                        }
                                                        // Consumes the end tag of "to", so the outer loop
                                                        // resumes at the next child of the message.
                                                        ReadEndElement();
                                                    }
                                                    // An empty "to" list gives a zero-length array. A
                                                    // nil "to" list leaves ToRecipients unchanged.
                                                    o.ToRecipients = ((PELMEDEX.IceLib.Internal.XmlEmailRecipient[])(this.ShrinkArray(a_5_0, ca_5_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailRecipient), false)));
                                                }
                                            }
                                            else {
                                                if (((object)(Reader.LocalName) == (object)(this.id15_cc) 
                                                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                    // This branch matches the "to" branch step for step.
                                                    // Only the target property differs.
                                                    if (!this.ReadNull()) {
                                                        PELMEDEX.IceLib.Internal.XmlEmailRecipient[] a_7_0 = null;
                                                        int ca_7_0 = 0;
                                                        if (Reader.IsEmptyElement) {
                                                            // A self-closing cc element results in a zero-length
                                                            // CcRecipients array, not null.
                                                            Reader.Skip();
                                                        }
                                                        else {
                                                            Reader.ReadStartElement();
                                                            Reader.MoveToContent();
                                                            int whileIterations_7 = 0;
                                                            int readerCount_7 = this.ReaderCount;
                                                            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                                                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                                    if (((object)(Reader.LocalName) == (object)(this.id14_recip) 
                                                                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                        a_7_0 = ((PELMEDEX.IceLib.Internal.XmlEmailRecipient[])(this.EnsureArrayIndex(a_7_0, ca_7_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailRecipient))));
                                                                        // Each cc item is read nullable, so a nil recip
                                                                        // stores a null entry and still counts toward the
                                                                        // array length.
                                                                        a_7_0[ca_7_0++] = this.Read3_XmlEmailRecipient(true, true);
                                                                    }
                                                                    else {
                                                                        this.UnknownNode(null, ":recip");
                                                                    }
                                                                }
                                                                else {
                                                                    this.UnknownNode(null, ":recip");
                                                                }
                                                                Reader.MoveToContent();
                                                                this.CheckReaderCount(ref whileIterations_7, ref readerCount_7);
                                                            }
                                                            ReadEndElement();
                                                        }
                                                        // CcRecipients is replaced as a whole. Items are
                                                        // never appended to an array left by an earlier cc
                                                        // element.
                                                        o.CcRecipients = ((PELMEDEX.IceLib.Internal.XmlEmailRecipient[])(this.ShrinkArray(a_7_0, ca_7_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailRecipient), false)));
                                                    }
                                                }
                                                else {
                                                    if (((object)(Reader.LocalName) == (object)(this.id16_bcc) 
                                                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                        // Same shape as the "to" and "cc" branches; a nil
                                                        // bcc element leaves BccRecipients untouched.
                                                        if (!this.ReadNull()) {
                                                            PELMEDEX.IceLib.Internal.XmlEmailRecipient[] a_9_0 = null;
                                                            int ca_9_0 = 0;
                                                            if (Reader.IsEmptyElement) {
                                                                Reader.Skip();
                                                            }
                                                            else {
                                                                Reader.ReadStartElement();
                                                                Reader.MoveToContent();
                                                                int whileIterations_9 = 0;
                                                                int readerCount_9 = this.ReaderCount;
                                                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                                        if (((object)(Reader.LocalName) == (object)(this.id14_recip) 
                                                                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                            a_9_0 = ((PELMEDEX.IceLib.Internal.XmlEmailRecipient[])(this.EnsureArrayIndex(a_9_0, ca_9_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailRecipient))));
                                                                            // The item count goes up by one for each recip read,
                                                                            // and the final count sets the length of the
                                                                            // BccRecipients array.
                                                                            a_9_0[ca_9_0++] = this.Read3_XmlEmailRecipient(true, true);
                                                                        }
                                                                        else {
                                                                            this.UnknownNode(null, ":recip");
                                                                        }
                                                                    }
                                                                    else {
                                                                        this.UnknownNode(null, ":recip");
                                                                    }
                                                                    Reader.MoveToContent();
                                                                    this.CheckReaderCount(ref whileIterations_9, ref readerCount_9);
                                                                }
                                                                ReadEndElement();
                                                            }
                                                            // For example, three recip children in one bcc
                                                            // element give a BccRecipients array of length 3.
                                                            o.BccRecipients = ((PELMEDEX.IceLib.Internal.XmlEmailRecipient[])(this.ShrinkArray(a_9_0, ca_9_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailRecipient), false)));
                                                        }
                                                    }
                                                    else {
                                                        if (((object)(Reader.LocalName) == (object)(this.id17_replyto) 
                                                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                            // Same shape as the other recipient lists. The
                                                            // matched name is reply-to and the target is
                                                            // ReplyToRecipients.
                                                            if (!this.ReadNull()) {
                                                                PELMEDEX.IceLib.Internal.XmlEmailRecipient[] a_11_0 = null;
                                                                int ca_11_0 = 0;
                                                                if (Reader.IsEmptyElement) {
                                                                    Reader.Skip();
                                                                }
                                                                else {
                                                                    Reader.ReadStartElement();
                                                                    Reader.MoveToContent();
                                                                    int whileIterations_11 = 0;
                                                                    int readerCount_11 = this.ReaderCount;
                                                                    while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                                                && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                                                        if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                                            if (((object)(Reader.LocalName) == (object)(this.id14_recip) 
                                                                                        && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                                a_11_0 = ((PELMEDEX.IceLib.Internal.XmlEmailRecipient[])(this.EnsureArrayIndex(a_11_0, ca_11_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailRecipient))));
                                                                                // Each reply-to recip is read with both isNullable
                                                                                // and checkType set, the same as the other recipient
                                                                                // lists.
                                                                                a_11_0[ca_11_0++] = this.Read3_XmlEmailRecipient(true, true);
                                                                            }
                                                                            else {
                                                                                this.UnknownNode(null, ":recip");
                                                                            }
                                                                        }
                                                                        else {
                                                                            this.UnknownNode(null, ":recip");
                                                                        }
                                                                        Reader.MoveToContent();
                                                                        this.CheckReaderCount(ref whileIterations_11, ref readerCount_11);
                                                                    }
                                                                    ReadEndElement();
                                                                }
                                                                // A repeated reply-to element replaces this array
                                                                // with the one built from the later element.
                                                                o.ReplyToRecipients = ((PELMEDEX.IceLib.Internal.XmlEmailRecipient[])(this.ShrinkArray(a_11_0, ca_11_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailRecipient), false)));
                                                            }
                                                        }
                                                        else {
                                                            // The children of "files" are "file" elements. Each
                                                            // one becomes an XmlEmailFileAttachment that carries
                                                            // only attribute data.
                                                            if (((object)(Reader.LocalName) == (object)(this.id18_files) 
                                                                        && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                // A nil files element is consumed here and leaves
                                                                // FileAttachments unchanged.
                                                                if (!this.ReadNull()) {
                                                                    PELMEDEX.IceLib.Internal.XmlEmailFileAttachment[] a_13_0 = null;
                                                                    int ca_13_0 = 0;
                                                                    if (Reader.IsEmptyElement) {
                                                                        Reader.Skip();
                                                                    }
                                                                    else {
                                                                        Reader.ReadStartElement();
                                                                        Reader.MoveToContent();
                                                                        int whileIterations_13 = 0;
                                                                        int readerCount_13 = this.ReaderCount;
                                                                        while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                                                    && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                                                            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                                                if (((object)(Reader.LocalName) == (object)(this.id19_file) 
                                                                                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                                    a_13_0 = ((PELMEDEX.IceLib.Internal.XmlEmailFileAttachment[])(this.EnsureArrayIndex(a_13_0, ca_13_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailFileAttachment))));
                                                                                    // File items are read nullable, so a nil file
                                                                                    // element stores a null entry in the array.
                                                                                    a_13_0[ca_13_0++] = this.Read8_XmlEmailFileAttachment(true, true);
                                                                                }
                                                                                else {
                                                                                    // Any child of files other than "file" is reported
                                                                                    // and not added to the array.
                                                                                    this.UnknownNode(null, ":file");
                                                                                }
                                                                            }
                                                                            else {
                                                                                this.UnknownNode(null, ":file");
                                                                            }
                                                                            Reader.MoveToContent();
                                                                            this.CheckReaderCount(ref whileIterations_13, ref readerCount_13);
                                                                        }
                                                                        ReadEndElement();
                                                                    }
                                                                    // The trimmed array holds exactly the number of file
                                                                    // items read, including any null entries from nil
                                                                    // items.
                                                                    o.FileAttachments = ((PELMEDEX.IceLib.Internal.XmlEmailFileAttachment[])(this.ShrinkArray(a_13_0, ca_13_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailFileAttachment), false)));
                                                                }
                                                            }
                                                            else {
                                                                // The children of "attached-messages" are "message"
                                                                // elements. Each one is read as an
                                                                // XmlEmailMessageAttachment, which carries only its
                                                                // subject and cookie attributes. Any nested content
                                                                // inside it is not parsed into a message.
                                                                if (((object)(Reader.LocalName) == (object)(this.id20_attachedmessages) 
                                                                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                    // A nil attached-messages element is consumed here
                                                                    // and leaves MessageAttachments unchanged.
                                                                    if (!this.ReadNull()) {
                                                                        PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment[] a_15_0 = null;
                                                                        int ca_15_0 = 0;
                                                                        if (Reader.IsEmptyElement) {
                                                                            Reader.Skip();
                                                                        }
                                                                        else {
                                                                            Reader.ReadStartElement();
                                                                            Reader.MoveToContent();
                                                                            int whileIterations_15 = 0;
                                                                            int readerCount_15 = this.ReaderCount;
                                                                            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                                                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                                                                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                                                    if (((object)(Reader.LocalName) == (object)(this.id21_message) 
                                                                                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                                        a_15_0 = ((PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment[])(this.EnsureArrayIndex(a_15_0, ca_15_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment))));
                                                                                        // The attachment reader is used here, not the
                                                                                        // message reader, so reading an attached message
                                                                                        // never re-enters Read10_XmlEmailMessage.
                                                                                        a_15_0[ca_15_0++] = this.Read9_XmlEmailMessageAttachment(true, true);
                                                                                    }
                                                                                    else {
                                                                                        // Only "message" children are accepted; any other
                                                                                        // child of attached-messages is reported.
                                                                                        this.UnknownNode(null, ":message");
                                                                                    }
                                                                                }
                                                                                else {
                                                                                    this.UnknownNode(null, ":message");
                                                                                }
                                                                                Reader.MoveToContent();
                                                                                this.CheckReaderCount(ref whileIterations_15, ref readerCount_15);
                                                                            }
                                                                            ReadEndElement();
                                                                        }
                                                                        // As with the other lists, an attached-messages
                                                                        // element with no message items gives a zero-length
                                                                        // array.
                                                                        o.MessageAttachments = ((PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment[])(this.ShrinkArray(a_15_0, ca_15_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment), false)));
                                                                    }
                                                                }
                                                                else {
                                                                    // The children of "signatures" are "signature"
                                                                    // elements. Each one is read by the same method that
                                                                    // reads the issuer signature inside encryption info.
                                                                    if (((object)(Reader.LocalName) == (object)(this.id22_signatures) 
                                                                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                        // A nil signatures element is consumed here and
                                                                        // leaves Signatures unchanged.
                                                                        if (!this.ReadNull()) {
                                                                            PELMEDEX.IceLib.Internal.XmlEmailSignature[] a_17_0 = null;
                                                                            int ca_17_0 = 0;
                                                                            if (Reader.IsEmptyElement) {
                                                                                Reader.Skip();
                                                                            }
                                                                            else {
                                                                                Reader.ReadStartElement();
                                                                                Reader.MoveToContent();
                                                                                int whileIterations_17 = 0;
                                                                                int readerCount_17 = this.ReaderCount;
                                                                                while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                                                            && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                                                                    if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                                                        if (((object)(Reader.LocalName) == (object)(this.id23_signature) 
                                                                                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                                                                            a_17_0 = ((PELMEDEX.IceLib.Internal.XmlEmailSignature[])(this.EnsureArrayIndex(a_17_0, ca_17_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailSignature))));
                                                                                            // Items in this list are read nullable, unlike the
                                                                                            // single issuer signature inside encryption info,
                                                                                            // which is read non-nullable.
                                                                                            a_17_0[ca_17_0++] = this.Read6_XmlEmailSignature(true, true);
                                                                                        }
                                                                                        else {
                                                                                            // Only "signature" children are collected; other
                                                                                            // children of the list are reported.
                                                                                            this.UnknownNode(null, ":signature");
                                                                                        }
                                                                                    }
                                                                                    else {
                                                                                        this.UnknownNode(null, ":signature");
                                                                                    }
                                                                                    Reader.MoveToContent();
                                                                                    this.CheckReaderCount(ref whileIterations_17, ref readerCount_17);
                                                                                }
                                                                                ReadEndElement();
                                                                            }
                                                                            // Signatures is replaced as a whole by the array
                                                                            // from the latest signatures element.
                                                                            o.Signatures = ((PELMEDEX.IceLib.Internal.XmlEmailSignature[])(this.ShrinkArray(a_17_0, ca_17_0, typeof(PELMEDEX.IceLib.Internal.XmlEmailSignature), false)));
                                                                        }
                                                                    }
                                                                    else {
                                                                        // This also catches a second occurrence of any
                                                                        // single-valued child, such as a repeated subject,
                                                                        // because the guards above fail for it.
                                                                        this.UnknownNode(((object)(o)), ":subject, :sender, :recv-time, :body, :encryption-info" +
                                                                                ", :bodies, :to, :cc, :bcc, :reply-to, :files, :attached-message" +
                                                                                "s, :signatures");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    // Text or CDATA directly under the message element is not part of the model
                    // and goes to unknown-node handling.
                    this.UnknownNode(((object)(o)), ":subject, :sender, :recv-time, :body, :encryption-info, :bodies, :to, :cc, :bcc, :reply-t" +
                            "o, :files, :attached-messages, :signatures");
                }
                // Moves to the next content node, so the loop test sees the next child element or
                // the message's end tag.
                Reader.MoveToContent();
                // This must stay as the last step of every loop pass. Moving the check earlier, or
                // dropping the MoveToContent before it, can falsely stop the loop or leave a stall
                // undetected.
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // This consumes the message's end tag, so the caller resumes at the node after the
            // message.
            ReadEndElement();
            // The result may have any subset of members set. A member whose element or attribute
            // never appeared keeps whatever value the new object started with.
            return o;
        }
        
        /// <summary>
        /// Reads a signature. It accepts no attributes other than namespace declarations, and it
        /// has three single-valued child elements holding status, status text and an X.509 string.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailSignature Read6_XmlEmailSignature(bool isNullable, bool checkType) {
            // The xsi:type check reads attributes of the signature element before the attribute
            // loop moves the reader away from it.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                // ReadNull is called only when the caller allows a nil value. The signatures list
                // allows it; encryption info does not.
                isNull = this.ReadNull();
            }
            // For example, an xsi:type naming XmlEmailSignature in the expected namespace passes,
            // while one naming XmlEmailBody throws, even on an element called signature.
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id24_XmlEmailSignature)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                // Returning here puts a null entry in the signatures list, or in IssuerSignature
                // if a caller passes isNullable as true.
                return null;
            }
            // This object is created before the attributes are read, so it can be the owner in the
            // UnknownNode calls below.
            PELMEDEX.IceLib.Internal.XmlEmailSignature o = new PELMEDEX.IceLib.Internal.XmlEmailSignature();
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            while (Reader.MoveToNextAttribute()) {
                // Apart from namespace declarations, every attribute on a signature element is
                // reported, because none map to a member.
                if (!this.IsXmlnsAttribute(Reader.Name)) {
                    // The overload without an expected-names list is used here because no
                    // attributes are accepted on this element.
                    this.UnknownNode(((object)(o)));
                }
            }
            // Brings the reader back to the element, so the empty-element test below examines the
            // signature element itself.
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                // A self-closing signature returns an object with no members set, since all of its
                // data comes from child elements.
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = this.ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // The key is added after the value is parsed, so a second signature-status
                    // element fails this test and is reported further down.
                    if (!paramsRead.Contains("id2_signaturestatus") 
                                && ((object)(Reader.LocalName) == (object)(this.id25_signaturestatus) 
                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                        // The element text must be a valid xsd:int. XmlConvert.ToInt32 throws on
                        // text that is empty, non-numeric or outside the Int32 range, and the
                        // exception ends the whole read. For example, "2" gives 2, while "2.0" or
                        // "3000000000" throws.
                        o.Status = System.Xml.XmlConvert.ToInt32(Reader.ReadElementString());
                        // The key is recorded only after a successful parse; a parse failure
                        // throws out of the whole read before this point.
                        paramsRead.Add("id2_signaturestatus");
                    }
                    else {
                        if (!paramsRead.Contains("id3_signaturestatustext") 
                                    && ((object)(Reader.LocalName) == (object)(this.id26_signaturestatustext) 
                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                            // ReadElementString returns the element's text as it appears, and an
                            // empty string for an empty element. It throws if the element contains
                            // child elements.
                            o.StatusText = Reader.ReadElementString();
                            // From here on, any further signature-status-text element goes to the
                            // catch-all branch.
                            paramsRead.Add("id3_signaturestatustext");
                        }
                        else {
                            // "Item" is only the private key used to prevent a repeat. It matches
                            // the Add call below and has no link to the attribute name.
                            if (!paramsRead.Contains("Item") 
                                        && ((object)(Reader.LocalName) == (object)(this.id27_x509string) 
                                        && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                // X509 receives the element text as a string; no certificate
                                // decoding or checking happens here.
                                o.X509 = Reader.ReadElementString();
                                paramsRead.Add("Item");
                            }
                            else {
                                // Repeated children and unknown names both end up here, reported
                                // with the three accepted names.
                                this.UnknownNode(((object)(o)), ":signature-status, :signature-status-text, :x509-string");
                            }
                        }
                    }
                }
                else {
                    // Text directly inside the signature element, outside its three children, is
                    // reported and not stored.
                    this.UnknownNode(((object)(o)), ":signature-status, :signature-status-text, :x509-string");
                }
                Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the signature's end tag, so the calling list loop or encryption-info loop
            // continues at the next sibling.
            ReadEndElement();
            // The returned signature may lack any of its three members if their elements were
            // absent.
            return o;
        }
        
        /// <summary>
        /// Reads an attached message from its subject and cookie attributes. Every child node is
        /// sent to unknown-node handling with an empty list of expected names, so the content of
        /// the attached message is never materialized.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment Read9_XmlEmailMessageAttachment(bool isNullable, bool checkType) {
            // Same entry steps as the other readers: the type check and nil check come before the
            // attributes are read.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id28_XmlEmailMessageAttachment)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                // A nil attached message becomes a null entry in the MessageAttachments array.
                return null;
            }
            // Created before the attributes are read, so it can be the owner of any stray
            // attribute reported below.
            PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment o = new PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment();
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead.Contains("id2_subject") 
                            && ((object)(Reader.LocalName) == (object)(this.id7_subject) 
                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    // Here "subject" is an attribute. In the message reader, subject is a child
                    // element read into a separate object, while here the value is stored as a
                    // plain string.
                    o.Subject = Reader.Value;
                    paramsRead.Add("id2_subject");
                }
                else {
                    if (!paramsRead.Contains("id3_cookie") 
                                && ((object)(Reader.LocalName) == (object)(this.id29_cookie) 
                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                        // Cookie is stored as the raw attribute string, and the same rule holds
                        // for the file attachment's cookie.
                        o.Cookie = Reader.Value;
                        paramsRead.Add("id3_cookie");
                    }
                    else {
                        if (!this.IsXmlnsAttribute(Reader.Name)) {
                            // Any attribute other than subject, cookie or a namespace declaration
                            // is reported.
                            this.UnknownNode(((object)(o)), ":subject, :cookie");
                        }
                    }
                }
            }
            // Returns from the last attribute to the message element before the empty-element
            // test.
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                // A self-closing message element returns here with only its subject and cookie
                // set.
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = this.ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // No child elements are expected, so each one is reported with an empty list
                    // of accepted names. Text is treated the same way.
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    // Text inside an attached message is reported with an empty list of accepted
                    // names, the same as child elements.
                    this.UnknownNode(((object)(o)), "");
                }
                Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the end tag, leaving the reader at the next sibling inside
            // attached-messages.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a file attachment from four attributes only (name, index, content-id, cookie). Any
        /// child content goes to unknown-node handling.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailFileAttachment Read8_XmlEmailFileAttachment(bool isNullable, bool checkType) {
            // Same entry sequence as the other per-type readers.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id30_XmlEmailFileAttachment)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            // Created before the attributes are read, so it can be passed as the owner to
            // UnknownNode.
            PELMEDEX.IceLib.Internal.XmlEmailFileAttachment o = new PELMEDEX.IceLib.Internal.XmlEmailFileAttachment();
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead.Contains("id2_name") 
                            && ((object)(Reader.LocalName) == (object)(this.id31_name) 
                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    // Name is stored exactly as it appears in the attribute, with no path or
                    // character checks.
                    o.Name = Reader.Value;
                    paramsRead.Add("id2_name");
                }
                else {
                    // The value of the "index" attribute is stored in Id as a string without any
                    // numeric parsing.
                    if (!paramsRead.Contains("id3_id") 
                                && ((object)(Reader.LocalName) == (object)(this.id32_index) 
                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                        o.Id = Reader.Value;
                        paramsRead.Add("id3_id");
                    }
                    else {
                        if (!paramsRead.Contains("id2_index_contentid") 
                                    && ((object)(Reader.LocalName) == (object)(this.id33_contentid) 
                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                            // ContentId is copied from the attribute unchanged.
                            o.ContentId = Reader.Value;
                            paramsRead.Add("id2_index_contentid");
                        }
                        else {
                            if (!paramsRead.Contains("id5_cookie") 
                                        && ((object)(Reader.LocalName) == (object)(this.id29_cookie) 
                                        && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                // Cookie is a plain string here, read from an attribute with the
                                // same name as the one on message attachments.
                                o.Cookie = Reader.Value;
                                paramsRead.Add("id5_cookie");
                            }
                            else {
                                if (!this.IsXmlnsAttribute(Reader.Name)) {
                                    // Any attribute other than the four listed ones and namespace
                                    // declarations is reported.
                                    this.UnknownNode(((object)(o)), ":name, :index, :content-id, :cookie");
                                }
                            }
                        }
                    }
                }
            }
            Reader.MoveToElement();
            // A self-closing file element returns here with only its attribute values set.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = this.ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // A file attachment takes no child elements, so each one is reported with an
                    // empty list of accepted names.
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the file element's end tag, so the files list loop continues with the next
            // sibling.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a recipient from its text and address attributes. The "text" attribute supplies
        /// the display name, stored in Name. An address with no text leaves Name unset.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailRecipient Read3_XmlEmailRecipient(bool isNullable, bool checkType) {
            // Same entry sequence as the other readers. The nil handling depends on the caller:
            // list items are nullable, the sender is not.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id34_XmlEmailRecipient)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            // Created before the attributes are read, so it can be the owner of any stray
            // attribute.
            PELMEDEX.IceLib.Internal.XmlEmailRecipient o = new PELMEDEX.IceLib.Internal.XmlEmailRecipient();
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead.Contains("id2_text") 
                            && ((object)(Reader.LocalName) == (object)(this.id35_text) 
                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    o.Name = Reader.Value;
                    paramsRead.Add("id2_text");
                }
                else {
                    if (!paramsRead.Contains("id3_address") 
                                && ((object)(Reader.LocalName) == (object)(this.id36_address) 
                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                        // Address is stored as given, with no check of address syntax.
                        o.Address = Reader.Value;
                        paramsRead.Add("id3_address");
                    }
                    else {
                        if (!this.IsXmlnsAttribute(Reader.Name)) {
                            // Any attribute other than text, address or a namespace declaration is
                            // reported.
                            this.UnknownNode(((object)(o)), ":text, :address");
                        }
                    }
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                // A self-closing recip returns here with only the text and address attributes
                // applied.
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = this.ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // A recipient has no child elements in this model, so each one is reported
                    // with an empty list of accepted names.
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the recip end tag, so the calling list loop, or the message loop for the
            // sender, continues at the next node.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a body from attributes only: "text" holds the body content and "content-type" its
        /// type. Both are stored as given, with no decoding or validation.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailBody Read5_XmlEmailBody(bool isNullable, bool checkType) {
            // Same entry sequence as the other readers. Both the single body and the bodies list
            // items pass isNullable as true.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id37_XmlEmailBody)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            PELMEDEX.IceLib.Internal.XmlEmailBody o = new PELMEDEX.IceLib.Internal.XmlEmailBody();
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead.Contains("id2_text") 
                            && ((object)(Reader.LocalName) == (object)(this.id35_text) 
                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    // The body content comes from the text attribute, not from element text. Text
                    // placed inside the body element goes to UnknownNode in the loop below.
                    o.Body = Reader.Value;
                    paramsRead.Add("id2_text");
                }
                else {
                    if (!paramsRead.Contains("id3_content_type") 
                                && ((object)(Reader.LocalName) == (object)(this.id38_contenttype) 
                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                        // ContentType is taken from the content-type attribute as written.
                        o.ContentType = Reader.Value;
                        paramsRead.Add("id3_content_type");
                    }
                    else {
                        if (!this.IsXmlnsAttribute(Reader.Name)) {
                            // Any attribute other than text, content-type or a namespace
                            // declaration is reported.
                            this.UnknownNode(((object)(o)), ":text, :content-type");
                        }
                    }
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                // A self-closing body returns here with only its two attribute values set.
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = this.ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Child elements inside a body are reported with an empty list of accepted
                    // names and are not stored.
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the body's end tag, returning the reader to the bodies loop or the message
            // loop.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads encryption details from four single-valued child elements. Only the first
        /// occurrence of each is used, and later ones go to unknown-node handling.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailEncryptionInfo Read7_XmlEmailEncryptionInfo(bool isNullable, bool checkType) {
            // Same entry sequence as the other readers. The message reader passes isNullable as
            // false here.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id39_XmlEmailEncryptionInfo)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            // Created before the attributes are read, so it can be the owner of any stray
            // attribute or child.
            PELMEDEX.IceLib.Internal.XmlEmailEncryptionInfo o = new PELMEDEX.IceLib.Internal.XmlEmailEncryptionInfo();
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            while (Reader.MoveToNextAttribute()) {
                // No attributes map to members of encryption info, so every attribute except
                // namespace declarations is reported.
                if (!this.IsXmlnsAttribute(Reader.Name)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                // A self-closing encryption-info element returns an object with no members set,
                // because all of its data comes from children.
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = this.ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (!paramsRead.Contains("id2_encstatus") 
                                && ((object)(Reader.LocalName) == (object)(this.id40_encstatus) 
                                && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                        // The same xsd:int rule applies as for signature-status: text that is
                        // malformed or out of range throws and aborts the whole read.
                        o.EncryptionStatus = System.Xml.XmlConvert.ToInt32(Reader.ReadElementString());
                        paramsRead.Add("id2_encstatus");
                    }
                    else {
                        if (!paramsRead.Contains("id3_encstatustext") 
                                    && ((object)(Reader.LocalName) == (object)(this.id41_encstatustext) 
                                    && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                            // EncryptionStatusText is stored as the element text, which is an
                            // empty string for an empty element.
                            o.EncryptionStatusText = Reader.ReadElementString();
                            paramsRead.Add("id3_encstatustext");
                        }
                        else {
                            if (!paramsRead.Contains("id7_algorithm") 
                                        && ((object)(Reader.LocalName) == (object)(this.id42_algorithm) 
                                        && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                // Algorithm is kept as the raw element text and is not checked
                                // against any list of known values.
                                o.Algorithm = Reader.ReadElementString();
                                paramsRead.Add("id7_algorithm");
                            }
                            else {
                                if (!paramsRead.Contains("id5_signature") 
                                            && ((object)(Reader.LocalName) == (object)(this.id23_signature) 
                                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                                    // The nested signature is read non-nullable, so an xsi:nil on
                                    // it still yields an empty XmlEmailSignature object rather
                                    // than null.
                                    o.IssuerSignature = this.Read6_XmlEmailSignature(false, true);
                                    paramsRead.Add("id5_signature");
                                }
                                else {
                                    // A repeated child or an unrecognized name is reported here
                                    // with the four accepted names.
                                    this.UnknownNode(((object)(o)), ":enc-status, :enc-statustext, :algorithm, :signature");
                                }
                            }
                        }
                    }
                }
                else {
                    // Text directly inside encryption-info, outside its children, is reported and
                    // not stored.
                    this.UnknownNode(((object)(o)), ":enc-status, :enc-statustext, :algorithm, :signature");
                }
                Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the encryption-info end tag, so the message loop resumes at the next child.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads the receive time from a single "value" attribute. The value is kept as the raw
        /// string with no date parsing, so any format is accepted and is not checked here.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailReceiveTime Read4_XmlEmailReceiveTime(bool isNullable, bool checkType) {
            // Same entry sequence as the other readers. The message reader passes isNullable as
            // false here.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id43_XmlEmailReceiveTime)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            // Created before the attributes are read, so it can be the owner of any stray
            // attribute.
            PELMEDEX.IceLib.Internal.XmlEmailReceiveTime o = new PELMEDEX.IceLib.Internal.XmlEmailReceiveTime();
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead.Contains("id2_value") 
                            && ((object)(Reader.LocalName) == (object)(this.id44_value) 
                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    o.ReceiveTime = Reader.Value;
                    paramsRead.Add("id2_value");
                }
                else {
                    if (!this.IsXmlnsAttribute(Reader.Name)) {
                        // Any attribute other than value or a namespace declaration is reported.
                        this.UnknownNode(((object)(o)), ":value");
                    }
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                // The usual form is self-closing, and it returns here with only ReceiveTime set.
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = this.ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // A receive-time element takes no children, so each one is reported with an
                    // empty list of accepted names.
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the receive-time end tag, so the message loop resumes at the next child.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads the subject from its "text" attribute. A subject element without that attribute
        /// gives an object whose Subject is unset.
        /// </summary>
        private PELMEDEX.IceLib.Internal.XmlEmailSubject Read2_XmlEmailSubject(bool isNullable, bool checkType) {
            // Same entry sequence as the other readers. The message reader passes isNullable as
            // false, so a nil subject is still read.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && ((xsiType != null) 
                        && (((object)(xsiType.Name) != (object)(this.id45_XmlEmailSubject)) 
                        || ((object)(xsiType.Namespace) != (object)(this.id2_Item)))))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            // Created before the attributes are read, so it can be the owner of any stray
            // attribute.
            PELMEDEX.IceLib.Internal.XmlEmailSubject o = new PELMEDEX.IceLib.Internal.XmlEmailSubject();
            System.Collections.Generic.List<string> paramsRead = new System.Collections.Generic.List<string>();
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead.Contains("id2_text") 
                            && ((object)(Reader.LocalName) == (object)(this.id35_text) 
                            && (object)(Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    // Subject is taken from the text attribute as written; an empty attribute
                    // gives an empty string, not null.
                    o.Subject = Reader.Value;
                    paramsRead.Add("id2_text");
                }
                else {
                    if (!this.IsXmlnsAttribute(Reader.Name)) {
                        // Any attribute other than text or a namespace declaration is reported.
                        this.UnknownNode(((object)(o)), ":text");
                    }
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                // A self-closing subject returns here with only its text attribute applied.
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = this.ReaderCount;
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Text or elements inside the subject element are not used for the subject and
                    // are reported.
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations, ref readerCount);
            }
            // Consumes the subject end tag, so the message loop resumes at the next child.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// There is nothing to register here, because this reader builds no objects by id
        /// reference.
        /// </summary>
        protected override void InitCallbacks() {
        }
        
        /// <summary>
        /// Adds every element, attribute and type name to the reader's name table. The stored
        /// references are what the reference comparisons above rely on. This must run against the
        /// same name table the reader uses before any Read method is called.
        /// </summary>
        protected override void InitIDs() {
            // NameTable.Add returns the table's existing instance when an equal string is already
            // stored. Running this again on the same table therefore yields the same references.
            this.id14_recip = Reader.NameTable.Add("recip");
            this.id26_signaturestatustext = Reader.NameTable.Add("signature-status-text");
            this.id23_signature = Reader.NameTable.Add("signature");
            this.id42_algorithm = Reader.NameTable.Add("algorithm");
            this.id25_signaturestatus = Reader.NameTable.Add("signature-status");
            this.id6_version = Reader.NameTable.Add("version");
            this.id33_contentid = Reader.NameTable.Add("content-id");
            this.id27_x509string = Reader.NameTable.Add("x509-string");
            this.id8_sender = Reader.NameTable.Add("sender");
            // Holds the root name that Read11_email compares against.
            this.id1_email = Reader.NameTable.Add("email");
            // This is the namespace value that every name check in this class compares against.
            this.id2_Item = Reader.NameTable.Add("");
            this.id13_to = Reader.NameTable.Add("to");
            // Type names are added to the same table so that the xsi:type names the reader reports
            // can be compared by reference as well.
            this.id24_XmlEmailSignature = Reader.NameTable.Add("XmlEmailSignature");
            this.id7_subject = Reader.NameTable.Add("subject");
            this.id41_encstatustext = Reader.NameTable.Add("enc-statustext");
            this.id44_value = Reader.NameTable.Add("value");
            this.id19_file = Reader.NameTable.Add("file");
            this.id29_cookie = Reader.NameTable.Add("cookie");
            this.id15_cc = Reader.NameTable.Add("cc");
            this.id9_recvtime = Reader.NameTable.Add("recv-time");
            this.id5_eid = Reader.NameTable.Add("eid");
            this.id10_body = Reader.NameTable.Add("body");
            this.id28_XmlEmailMessageAttachment = Reader.NameTable.Add("XmlEmailMessageAttachment");
            this.id38_contenttype = Reader.NameTable.Add("content-type");
            this.id32_index = Reader.NameTable.Add("index");
            this.id11_encryptioninfo = Reader.NameTable.Add("encryption-info");
            this.id36_address = Reader.NameTable.Add("address");
            this.id40_encstatus = Reader.NameTable.Add("enc-status");
            this.id31_name = Reader.NameTable.Add("name");
            this.id39_XmlEmailEncryptionInfo = Reader.NameTable.Add("XmlEmailEncryptionInfo");
            this.id35_text = Reader.NameTable.Add("text");
            this.id18_files = Reader.NameTable.Add("files");
            this.id20_attachedmessages = Reader.NameTable.Add("attached-messages");
            this.id45_XmlEmailSubject = Reader.NameTable.Add("XmlEmailSubject");
            this.id21_message = Reader.NameTable.Add("message");
            this.id30_XmlEmailFileAttachment = Reader.NameTable.Add("XmlEmailFileAttachment");
            this.id43_XmlEmailReceiveTime = Reader.NameTable.Add("XmlEmailReceiveTime");
            this.id16_bcc = Reader.NameTable.Add("bcc");
            this.id34_XmlEmailRecipient = Reader.NameTable.Add("XmlEmailRecipient");
            this.id4_id = Reader.NameTable.Add("id");
            this.id17_replyto = Reader.NameTable.Add("reply-to");
            this.id12_bodies = Reader.NameTable.Add("bodies");
            // Holds the type name that the xsi:type check on the message element compares against.
            this.id3_XmlEmailMessage = Reader.NameTable.Add("XmlEmailMessage");
            this.id22_signatures = Reader.NameTable.Add("signatures");
            // After this assignment every name field is set. The order of the Add calls has no
            // effect on the comparisons.
            this.id37_XmlEmailBody = Reader.NameTable.Add("XmlEmailBody");
        }
    }
}
