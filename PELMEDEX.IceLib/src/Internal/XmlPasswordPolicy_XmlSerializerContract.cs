/*
 * Reads and writes XmlPasswordPolicy as a Policy element whose scalar settings are attributes and
 * whose ValidationResultString is a single child element. The writer class renders an object
 * through Write3_Policy and Write2_XmlPasswordPolicy. The reader class parses it back through
 * Read3_Policy and Read2_XmlPasswordPolicy, matching names by reference against strings that
 * InitIDs atomizes in the reader's name table, so InitIDs must have run before any read.
 * XmlSerializer1317674062 pairs the two classes, XmlPasswordPolicySerializer routes Serialize and
 * Deserialize to the Policy entry points, and XmlSerializerContract317674062 publishes the same
 * pairing through lookup tables. Several XML names differ from the property names, for instance
 * Uniqueness for UniquenessConstraint.
 */
namespace PELMEDEX.IceLib.Internal
{
    using PELMEDEX.IceLib.Internal;
    using System;
    using System.Collections;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Writer half, which turns one XmlPasswordPolicy into a Policy element.
    /// </summary>
    internal class XmlSerializationWriterXmlPasswordPolicy317674062 : System.Xml.Serialization.XmlSerializationWriter
    {
        /// <summary>
        /// Top-level entry point. A null object becomes an empty Policy element marked nil and
        /// nothing else is written. Otherwise the object is written as a nullable Policy element
        /// with no xsi:type attribute.
        /// </summary>
        public void Write3_Policy(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"Policy", @"");
                return;
            }
            TopLevelElement();
            Write2_XmlPasswordPolicy(@"Policy", @"", ((XmlPasswordPolicy)o), true, false);
        }

        /// <summary>
        /// n and ns name the element to write. isNullable decides whether a null object leaves a
        /// nil element or nothing at all, and needType adds an xsi:type of XmlPasswordPolicy.
        /// </summary>
        private void Write2_XmlPasswordPolicy(string n, string ns, XmlPasswordPolicy o, bool isNullable, bool needType)
        {
            if ((object)o == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            // Without an xsi:type the reader always rebuilds a plain XmlPasswordPolicy, so any
            // subclass instance is rejected here with an exception.
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlPasswordPolicy)) throw CreateUnknownTypeException(o);
            }

            // Every value after this is an attribute except the last. That one must come after all
            // attributes, because attributes cannot follow child content.
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlPasswordPolicy", @"");
            // Int32 and Boolean values go through XmlConvert, which gives culture-independent text
            // such as -5 or true. The reader parses them back with XmlConvert.ToInt32 and
            // ToBoolean.
            WriteAttribute(@"CurrentAge", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.CurrentAge)));
            WriteAttribute(@"MaxAge", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MaxAge)));
            WriteAttribute(@"MaxNagPeriod", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MaxNagPeriod)));
            WriteAttribute(@"MinAge", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MinAge)));
            WriteAttribute(@"MinLength", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MinLength)));
            // The XML name is Uniqueness while the property is UniquenessConstraint. The reader's
            // id9_Uniqueness must keep the same spelling.
            WriteAttribute(@"Uniqueness", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.UniquenessConstraint)));
            WriteAttribute(@"AllSeqDigits", @"", System.Xml.XmlConvert.ToString((System.Boolean)((System.Boolean)o.AllSequentialDigitsAllowed)));
            // LastSetTime here, and LastLockoutTime, MustChangeTime and SpecialCharList below, are
            // strings written as stored, with no conversion or format check.
            WriteAttribute(@"LastSetTime", @"", ((System.String)o.LastPasswordSetTime));
            WriteAttribute(@"MaxAttempts", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MaxLoginAttempts)));
            WriteAttribute(@"LockoutDuration", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.AccountLockoutDuration)));
            WriteAttribute(@"LockoutResetTime", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.AccountLockoutResetTime)));
            WriteAttribute(@"LastLockoutTime", @"", ((System.String)o.LastLockoutTime));
            WriteAttribute(@"MustChange", @"", System.Xml.XmlConvert.ToString((System.Boolean)((System.Boolean)o.MustChangePassword)));
            WriteAttribute(@"MustChangeTime", @"", ((System.String)o.MustSetPasswordTime));
            WriteAttribute(@"MinUppercaseChars", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MinUppercaseCharacters)));
            WriteAttribute(@"MinLowercaseChars", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MinLowercaseCharacters)));
            WriteAttribute(@"MinNumericChars", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MinNumericCharacters)));
            WriteAttribute(@"MinSpecChars", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.MinSpecialCharacters)));
            WriteAttribute(@"SpecialCharList", @"", ((System.String)o.SpecialCharacters));
            WriteAttribute(@"ValidationResult", @"", System.Xml.XmlConvert.ToString((System.Int32)((System.Int32)o.Result)));
            // ResultString is the only child element, and Read2_XmlPasswordPolicy reads it in its
            // content loop rather than its attribute loop.
            WriteElementString(@"ValidationResultString", @"", ((System.String)o.ResultString));
            WriteEndElement(o);
        }

        /// <summary>
        /// Nothing to register, because every type written here is handled by the methods above.
        /// </summary>
        protected override void InitCallbacks()
        {
        }
    }

    /// <summary>
    /// Reader half, which parses a Policy element back into a new XmlPasswordPolicy by comparing
    /// names by reference with the strings from InitIDs.
    /// </summary>
    internal class XmlSerializationReaderXmlPasswordPolicy317674062 : System.Xml.Serialization.XmlSerializationReader
    {
        /// <summary>
        /// Returns null when the current node, after skipping to content, is not an element. An
        /// element with another name, or in a namespace other than the empty one, throws instead.
        /// </summary>
        public object Read3_Policy()
        {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // Reference comparison works because the reader hands back names atomized in the
                // same name table that InitIDs filled. An equal string built elsewhere would not
                // match.
                if (((object)Reader.LocalName == (object)id1_Policy && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o = Read2_XmlPasswordPolicy(true, true);
                }
                else
                {
                    throw CreateUnknownNodeException();
                }
            }
            else
            {
                UnknownNode(null, @":Policy");
            }
            return (object)o;
        }

        /// <summary>
        /// With checkType an xsi:type is read first, and with isNullable an xsi:nil element returns
        /// null. The null return comes only after the type check, so a nil element with a foreign
        /// xsi:type still throws.
        /// </summary>
        private XmlPasswordPolicy Read2_XmlPasswordPolicy(bool isNullable, bool checkType)
        {
            global::System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();

            if (checkType)
            {
                // No xsi:type, or exactly XmlPasswordPolicy in the empty namespace, is accepted.
                // Any other name, including a subclass name, throws.
                if (xsiType == null || ((object)((System.Xml.XmlQualifiedName)xsiType).Name == (object)id3_XmlPasswordPolicy && (object)((System.Xml.XmlQualifiedName)xsiType).Namespace == (object)id2_Item))
                {
                }
                else
                    throw CreateUnknownTypeException(((System.Xml.XmlQualifiedName)xsiType));
            }

            if (isNull) return null;
            global::PELMEDEX.IceLib.Internal.XmlPasswordPolicy o;
            o = new global::PELMEDEX.IceLib.Internal.XmlPasswordPolicy();
            // One flag per value: slots 0 to 19 follow the 20 attributes in the order of the chain
            // below, and slot 20 is ValidationResultString, giving 21 in all.
            bool[] paramsRead = new bool[21];
            // Attributes may come in any order, and each branch fires once per name. An attribute
            // absent from the XML leaves the property with whatever the new object started with.
            while (Reader.MoveToNextAttribute())
            {
                if (!paramsRead[0] && ((object)Reader.LocalName == (object)id4_CurrentAge && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    // XmlConvert.ToInt32 throws FormatException for text such as 12a and
                    // OverflowException for values past Int32 range such as 3000000000, which ends
                    // the whole read.
                    o.CurrentAge = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)Reader.LocalName == (object)id5_MaxAge && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MaxAge = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[1] = true;
                }
                else if (!paramsRead[2] && ((object)Reader.LocalName == (object)id6_MaxNagPeriod && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MaxNagPeriod = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[2] = true;
                }
                else if (!paramsRead[3] && ((object)Reader.LocalName == (object)id7_MinAge && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MinAge = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[3] = true;
                }
                else if (!paramsRead[4] && ((object)Reader.LocalName == (object)id8_MinLength && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MinLength = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[4] = true;
                }
                else if (!paramsRead[5] && ((object)Reader.LocalName == (object)id9_Uniqueness && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.UniquenessConstraint = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[5] = true;
                }
                else if (!paramsRead[6] && ((object)Reader.LocalName == (object)id10_AllSeqDigits && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    // XmlConvert.ToBoolean accepts true, false, 1 and 0. Other text, such as True,
                    // throws.
                    o.AllSequentialDigitsAllowed = System.Xml.XmlConvert.ToBoolean(Reader.Value);
                    paramsRead[6] = true;
                }
                else if (!paramsRead[7] && ((object)Reader.LocalName == (object)id11_LastSetTime && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    // String attributes are taken verbatim, so an empty attribute yields an empty
                    // string.
                    o.LastPasswordSetTime = Reader.Value;
                    paramsRead[7] = true;
                }
                else if (!paramsRead[8] && ((object)Reader.LocalName == (object)id12_MaxAttempts && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MaxLoginAttempts = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[8] = true;
                }
                else if (!paramsRead[9] && ((object)Reader.LocalName == (object)id13_LockoutDuration && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.AccountLockoutDuration = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[9] = true;
                }
                else if (!paramsRead[10] && ((object)Reader.LocalName == (object)id14_LockoutResetTime && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.AccountLockoutResetTime = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[10] = true;
                }
                else if (!paramsRead[11] && ((object)Reader.LocalName == (object)id15_LastLockoutTime && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.LastLockoutTime = Reader.Value;
                    paramsRead[11] = true;
                }
                else if (!paramsRead[12] && ((object)Reader.LocalName == (object)id16_MustChange && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MustChangePassword = System.Xml.XmlConvert.ToBoolean(Reader.Value);
                    paramsRead[12] = true;
                }
                else if (!paramsRead[13] && ((object)Reader.LocalName == (object)id17_MustChangeTime && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MustSetPasswordTime = Reader.Value;
                    paramsRead[13] = true;
                }
                else if (!paramsRead[14] && ((object)Reader.LocalName == (object)id18_MinUppercaseChars && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MinUppercaseCharacters = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[14] = true;
                }
                else if (!paramsRead[15] && ((object)Reader.LocalName == (object)id19_MinLowercaseChars && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MinLowercaseCharacters = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[15] = true;
                }
                else if (!paramsRead[16] && ((object)Reader.LocalName == (object)id20_MinNumericChars && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MinNumericCharacters = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[16] = true;
                }
                else if (!paramsRead[17] && ((object)Reader.LocalName == (object)id21_MinSpecChars && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.MinSpecialCharacters = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[17] = true;
                }
                else if (!paramsRead[18] && ((object)Reader.LocalName == (object)id22_SpecialCharList && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.SpecialCharacters = Reader.Value;
                    paramsRead[18] = true;
                }
                else if (!paramsRead[19] && ((object)Reader.LocalName == (object)id23_ValidationResult && (object)Reader.NamespaceURI == (object)id2_Item))
                {
                    o.Result = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[19] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name))
                    UnknownNode(o, @":CurrentAge, :MaxAge, :MaxNagPeriod, :MinAge, :MinLength, :Uniqueness, :AllSeqDigits, :LastSetTime, :MaxAttempts, :LockoutDuration, :LockoutResetTime, :LastLockoutTime, :MustChange, :MustChangeTime, :MinUppercaseChars, :MinLowercaseChars, :MinNumericChars, :MinSpecChars, :SpecialCharList, :ValidationResult");
            }
            // Namespace declarations are skipped silently, while any other unmatched attribute
            // goes to UnknownNode with the list of expected names. MoveToElement then returns from
            // the attributes to the element, so IsEmptyElement and ReadStartElement apply to it.
            Reader.MoveToElement();

            // A self-closing Policy element has no ValidationResultString, so Skip consumes it and
            // the object returns with ResultString untouched.
            if (Reader.IsEmptyElement)
            {
                Reader.Skip();
                return o;
            }

            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            // whileIterations and readerCount are handed to CheckReaderCount after each pass, so
            // the base class can notice a pass in which the reader did not move forward.
            int readerCount = ReaderCount;
            // Stops at the Policy end tag or at end of input, handling one child node per pass.
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
            {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // Only the first ValidationResultString is taken. A second one, any other
                    // element, and non-element nodes such as stray text all go to UnknownNode.
                    if (!paramsRead[20] && ((object)Reader.LocalName == (object)id24_ValidationResultString && (object)Reader.NamespaceURI == (object)id2_Item))
                    {
                        // ReadElementString requires simple text content and moves the reader past
                        // the end tag.
                        o.ResultString = Reader.ReadElementString();
                        paramsRead[20] = true;
                    }
                    else
                    {
                        UnknownNode(o, @":ValidationResultString");
                    }
                }
                else
                {
                    UnknownNode(o, @":ValidationResultString");
                }
                Reader.MoveToContent(); CheckReaderCount(ref whileIterations, ref readerCount);
            }

            // Consumes the Policy end tag, so the caller's reader sits after this element.
            ReadEndElement();
            return o;
        }

        protected override void InitCallbacks()
        {
        }

        /// <summary>
        /// Atomized names: one for each XML element or attribute name, plus the type name and the
        /// namespace held in id2_Item. All are null until InitIDs runs.
        /// </summary>
        string id22_SpecialCharList;
        string id10_AllSeqDigits;
        string id11_LastSetTime;
        string id21_MinSpecChars;
        string id7_MinAge;
        string id18_MinUppercaseChars;
        string id16_MustChange;
        string id14_LockoutResetTime;
        string id1_Policy;
        string id13_LockoutDuration;
        string id3_XmlPasswordPolicy;
        string id4_CurrentAge;
        string id23_ValidationResult;
        string id9_Uniqueness;
        string id8_MinLength;
        string id6_MaxNagPeriod;
        string id17_MustChangeTime;
        string id20_MinNumericChars;
        string id15_LastLockoutTime;
        string id24_ValidationResultString;
        string id19_MinLowercaseChars;
        string id12_MaxAttempts;
        string id5_MaxAge;
        string id2_Item;

        /// <summary>
        /// Adding each name to Reader.NameTable returns the table's single shared instance of that
        /// string, which is what makes the reference comparisons in the read methods valid. Add on
        /// a name that is already present returns the existing instance.
        /// </summary>
        protected override void InitIDs()
        {
            id22_SpecialCharList = Reader.NameTable.Add(@"SpecialCharList");
            id10_AllSeqDigits = Reader.NameTable.Add(@"AllSeqDigits");
            id11_LastSetTime = Reader.NameTable.Add(@"LastSetTime");
            id21_MinSpecChars = Reader.NameTable.Add(@"MinSpecChars");
            id7_MinAge = Reader.NameTable.Add(@"MinAge");
            id18_MinUppercaseChars = Reader.NameTable.Add(@"MinUppercaseChars");
            id16_MustChange = Reader.NameTable.Add(@"MustChange");
            id14_LockoutResetTime = Reader.NameTable.Add(@"LockoutResetTime");
            id1_Policy = Reader.NameTable.Add(@"Policy");
            id13_LockoutDuration = Reader.NameTable.Add(@"LockoutDuration");
            id3_XmlPasswordPolicy = Reader.NameTable.Add(@"XmlPasswordPolicy");
            id4_CurrentAge = Reader.NameTable.Add(@"CurrentAge");
            id23_ValidationResult = Reader.NameTable.Add(@"ValidationResult");
            id9_Uniqueness = Reader.NameTable.Add(@"Uniqueness");
            id8_MinLength = Reader.NameTable.Add(@"MinLength");
            id6_MaxNagPeriod = Reader.NameTable.Add(@"MaxNagPeriod");
            id17_MustChangeTime = Reader.NameTable.Add(@"MustChangeTime");
            id20_MinNumericChars = Reader.NameTable.Add(@"MinNumericChars");
            id15_LastLockoutTime = Reader.NameTable.Add(@"LastLockoutTime");
            id24_ValidationResultString = Reader.NameTable.Add(@"ValidationResultString");
            id19_MinLowercaseChars = Reader.NameTable.Add(@"MinLowercaseChars");
            id12_MaxAttempts = Reader.NameTable.Add(@"MaxAttempts");
            id5_MaxAge = Reader.NameTable.Add(@"MaxAge");
            // The namespace matched for every name and for the xsi:type, and the same one the
            // writer passes as ns.
            id2_Item = Reader.NameTable.Add(@"");
        }
    }

    /// <summary>
    /// Pairs the writer and reader classes above, creating a new instance of each on every call.
    /// </summary>
    internal abstract class XmlSerializer1317674062 : System.Xml.Serialization.XmlSerializer
    {
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader()
        {
            return new XmlSerializationReaderXmlPasswordPolicy317674062();
        }

        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter()
        {
            return new XmlSerializationWriterXmlPasswordPolicy317674062();
        }
    }

    internal sealed class XmlPasswordPolicySerializer : XmlSerializer1317674062
    {
        /// <summary>
        /// Only a Policy start element in no namespace can be deserialized, the same test
        /// Read3_Policy applies.
        /// </summary>
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader)
        {
            return xmlReader.IsStartElement(@"Policy", @"");
        }

        /// <summary>
        /// The cast succeeds because CreateWriter returns exactly this class. Deserialize relies on
        /// CreateReader in the same way.
        /// </summary>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer)
        {
            ((XmlSerializationWriterXmlPasswordPolicy317674062)writer).Write3_Policy(objectToSerialize);
        }

        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader)
        {
            return ((XmlSerializationReaderXmlPasswordPolicy317674062)reader).Read3_Policy();
        }
    }

    internal class XmlSerializerContract317674062 : global::System.Xml.Serialization.XmlSerializerImplementation
    {
        /// <summary>
        /// Built on first access by the three table properties. All use the same key string, so the
        /// read method, write method and serializer for XmlPasswordPolicy are found by one key.
        /// </summary>
        private Hashtable readMethods = null;
        private Hashtable writeMethods = null;
        private Hashtable typedSerializers = null;

        public override global::System.Xml.Serialization.XmlSerializationReader Reader
        {
            get { return new XmlSerializationReaderXmlPasswordPolicy317674062(); }
        }

        public override global::System.Xml.Serialization.XmlSerializationWriter Writer
        {
            get { return new XmlSerializationWriterXmlPasswordPolicy317674062(); }
        }

        public override global::System.Collections.Hashtable ReadMethods
        {
            get
            {
                if (readMethods == null)
                {
                    Hashtable _tmp = new Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlPasswordPolicy::Policy:True:"] = "Read3_Policy";

                    // Re-checks null so that a table stored in the meantime is kept rather than
                    // replaced.
                    if (readMethods == null) readMethods = _tmp;
                }
                return readMethods;
            }
        }

        public override global::System.Collections.Hashtable WriteMethods
        {
            get
            {
                if (writeMethods == null)
                {
                    Hashtable _tmp = new Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlPasswordPolicy::Policy:True:"] = "Write3_Policy";

                    if (writeMethods == null) writeMethods = _tmp;
                }
                return writeMethods;
            }
        }

        public override global::System.Collections.Hashtable TypedSerializers
        {
            get
            {
                if (typedSerializers == null)
                {
                    Hashtable _tmp = new Hashtable();
                    // Uses Add rather than the indexer. On this fresh table the single key cannot
                    // already exist.
                    _tmp.Add("PELMEDEX.IceLib.Internal.XmlPasswordPolicy::Policy:True:", new XmlPasswordPolicySerializer());

                    if (typedSerializers == null) typedSerializers = _tmp;
                }
                return typedSerializers;
            }
        }

        /// <summary>
        /// Exact type match only, so subclasses of XmlPasswordPolicy get false here and null from
        /// GetSerializer.
        /// </summary>
        public override System.Boolean CanSerialize(System.Type type)
        {
            if (type == typeof(global::PELMEDEX.IceLib.Internal.XmlPasswordPolicy)) return true;
            return false;
        }

        public override System.Xml.Serialization.XmlSerializer GetSerializer(System.Type type)
        {
            // Each call returns a new serializer, distinct from the instance cached in
            // TypedSerializers.
            if (type == typeof(global::PELMEDEX.IceLib.Internal.XmlPasswordPolicy)) return new XmlPasswordPolicySerializer();
            return null;
        }
    }
}
