/*
 * Rebuilds a SessionManagerClusterCache object graph from XML in one forward pass over an
 * XmlReader. Read11 is the entry point: it checks the root element and passes it to Read10, which
 * goes down through clusters (Read9), their location mappings (Read2), session manager instances
 * (Read6) with their key/value entries (Read5), and locations (Read8) with their fallback entries
 * (Read7). Every element, attribute and type name is matched by reference against strings that
 * InitIDs adds to the reader's name table, so InitIDs must run before any Read method. Read1 picks
 * a reader by xsi:type for values of unknown static type, and Read3 and Read4 turn text into enum
 * members. Unexpected nodes go to UnknownNode, and the read carries on past them.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

namespace PELMEDEX.IceLib.Connection.Internal {
    using System.Diagnostics;
    using System;
    using System.Xml.Serialization;
    using System.Collections;
    using System.Security.Permissions;
    
    
    /// <summary>
    /// Gets its plumbing from XmlSerializationReader: Reader, ReadNull, GetXsiType, UnknownNode,
    /// the array helpers and CheckReaderCount. Apart from the atomized name fields below it adds no
    /// state of its own, so each Read method depends only on where Reader currently stands.
    /// </summary>
    internal class XmlSerializationReaderSessionManagerClusterCache1921239130 : System.Xml.Serialization.XmlSerializationReader {
        /// <summary>
        /// Each idN field holds the name-table instance of one element, attribute or type name,
        /// filled by InitIDs. Comparisons cast both sides to object, so they test reference
        /// identity rather than string content. This only works because the reader hands back those
        /// same atomized instances. id2_Item is the namespace that every name matched in this class
        /// must carry.
        /// </summary>
        private string id2_Item;
        private string id41_MappedId;
        private string id27_AdditionalProperties;
        private string id11_SessionManagerInstances;
        private string id25_QualifiedNames;
        private string id29_Key;
        private string id8_UserLocationMapping;
        private string id24_SwitchType;
        private string id23_InstanceType;
        private string id32_ArrayOfLocationMapping;
        private string id4_SessionManagerCluster;
        private string id21_SessionManagerName;
        private string id26_string;
        private string id9_StationLocationMappings;
        private string id36_ArrayOfDictionaryEntry;
        private string id38_ArrayOfFallbackLocation;
        private string id1_SessionManagerClusterCache;
        private string id19_PriorityOrderIndex;
        private string id37_ArrayOfSessionManagerInstance;
        private string id3_SessionManagerClusters;
        private string id31_LocationMapping;
        private string id15_Id;
        private string id14_Location;
        private string id5_HostKey;
        private string id34_SessionManagerInstanceType;
        private string id6_DefaultLocationId;
        private string id10_StationLocationMapping;
        private string id28_DictionaryEntry;
        private string id16_DisplayText;
        private string id35_ArrayOfString;
        private string id30_Value;
        private string id12_SessionManagerInstance;
        private string id7_UserLocationMappings;
        private string id22_ServerName;
        private string id39_ArrayOfLocation;
        private string id13_Locations;
        private string id18_FallbackLocation;
        private string id20_LocationId;
        private string id17_FallbackLocations;
        /// <summary>
        /// Names the array type whose items are StationLocationMapping elements.
        /// id32_ArrayOfLocationMapping names the array type whose items are UserLocationMapping
        /// elements, and Read1 tells the two apart by this name alone.
        /// </summary>
        private string id33_ArrayOfLocationMapping1;
        private string id40_ArrayOfSessionManagerCluster;
        
        /// <summary>
        /// Returns the whole cache typed as object. Returns null when the content at the reader's
        /// position is not an element.
        /// </summary>
        public object Read11_SessionManagerClusterCache() {
            object o = null;
            // Skips the XML declaration, comments and whitespace, so that the first real node is
            // the one tested below.
            Reader.MoveToContent();
            if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // Both the local name and the namespace must match. Testing references is enough
                // here because InitIDs atomized these strings in the same name table the reader
                // uses.
                if (((object)(Reader.LocalName) == (object)(id1_SessionManagerClusterCache) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    // true, true lets the root carry xsi:nil, which yields null. It also lets the
                    // root carry an xsi:type, but only one that names SessionManagerClusterCache
                    // itself.
                    o = Read10_SessionManagerClusterCache(true, true);
                }
                else {
                    // A root element with any other name or namespace stops the read with an
                    // exception; it is not skipped.
                    throw CreateUnknownNodeException();
                }
            }
            else {
                // A non-element node, such as an empty input at end of file, is passed to
                // UnknownNode and the method returns null.
                UnknownNode(null, @":SessionManagerClusterCache");
            }
            return (object)o;
        }
        
        /// <summary>
        /// Reads one cache element into a new SessionManagerClusterCache. isNullable allows xsi:nil
        /// and checkType enforces xsi:type. Read1 calls this with checkType false because it has
        /// already matched the type.
        /// </summary>
        private SessionManagerClusterCache Read10_SessionManagerClusterCache(bool isNullable, bool checkType) {
            // When checkType is false, xsiType stays null and the type test below is skipped
            // entirely.
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            // An absent xsi:type, or one naming exactly this type, passes. Any other xsi:type
            // throws through CreateUnknownTypeException, even one naming another type this class
            // can read.
            if (checkType) 
            if ((object)(xsiType) == null || ((object)(xsiType.Name) == (object)(id1_SessionManagerClusterCache) && (object)(xsiType.Namespace) == (object)(id2_Item))) {
            }
            else
                throw CreateUnknownTypeException(xsiType);
            // The type test runs before this return, so a nil element carrying a wrong xsi:type
            // throws instead of yielding null.
            if (isNull) return null;
            PELMEDEX.IceLib.Connection.Internal.SessionManagerClusterCache o;
            o = new PELMEDEX.IceLib.Connection.Internal.SessionManagerClusterCache();
            // The cache element has no mapped attributes. Every attribute except a namespace
            // declaration is reported through UnknownNode.
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            // Returns from the last attribute to the element node, since IsEmptyElement and
            // ReadStartElement act on the element itself.
            Reader.MoveToElement();
            // A self-closing cache element yields an object holding only its constructor defaults.
            // Skip moves past it so the caller resumes at the next sibling.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            // Steps inside the element. MoveToContent then lands on the first child that matters,
            // or on the end tag of an empty body.
            Reader.ReadStartElement();
            Reader.MoveToContent();
            // CheckReaderCount compares ReaderCount across loop passes, so a pass that fails to
            // move the reader cannot loop forever.
            int whileIterations0 = 0;
            int readerCount0 = ReaderCount;
            // Runs until the cache's end tag. It also stops at None, which the reader reports at
            // end of input.
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // SessionManagerClusters is the only mapped child. Its content is a list of
                    // SessionManagerCluster elements.
                    if (((object)(Reader.LocalName) == (object)(id3_SessionManagerClusters) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        // A nil SessionManagerClusters element skips the assignment below, so the
                        // property keeps whatever the constructor set.
                        if (!ReadNull()) {
                            // a_3 is the growing buffer and ca_3 counts the filled slots. Both
                            // start empty, so an empty list still reaches the assignment below.
                            PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster[] a_3 = null;
                            int ca_3 = 0;
                            // A self-closing list leaves a_3 null and ca_3 at zero, and the
                            // assignment still runs with those values.
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object)(Reader.LocalName) == (object)(id4_SessionManagerCluster) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // EnsureArrayIndex returns a_3 grown whenever slot
                                            // ca_3 lies beyond its length, so the write always
                                            // fits. For three cluster items, ca_3 ends at 3
                                            // whatever the buffer's capacity. A nil item stores
                                            // null and still counts.
                                            a_3 = (PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster[])EnsureArrayIndex(a_3, ca_3, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster)); a_3[ca_3++] = Read9_SessionManagerCluster(true, true);
                                        }
                                        else {
                                            // Children with other names are handed to UnknownNode
                                            // and do not appear in the array. So are text and
                                            // other non-element nodes in the next branch.
                                            UnknownNode(null, @":SessionManagerCluster");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @":SessionManagerCluster");
                                    }
                                    // Skips whitespace and comments between items before the loop
                                    // tests the node type again.
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                // Consumes the closing tag of the list, so the outer loop resumes
                                // on the cache's next child.
                                ReadEndElement();
                            }
                            // ShrinkArray trims the buffer to exactly ca_3 items. If
                            // SessionManagerClusters appears twice, the second array replaces the
                            // first.
                            o.SessionManagerClusters = (PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster[])ShrinkArray(a_3, ca_3, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster), false);
                        }
                    }
                    else {
                        // Any other child element of the cache is reported and skipped. The string
                        // lists the names that would have been accepted.
                        UnknownNode((object)o, @":SessionManagerClusters");
                    }
                }
                else {
                    UnknownNode((object)o, @":SessionManagerClusters");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            
            // Consumes the cache's own end tag, leaving the reader on the node that follows it.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one cluster. HostKey and DefaultLocationId come from attributes. Two mapping
        /// lists, the instance list and the location list come from child elements.
        /// </summary>
        private SessionManagerCluster Read9_SessionManagerCluster(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType) 
            if ((object)(xsiType) == null || ((object)(xsiType.Name) == (object)(id4_SessionManagerCluster) && (object)(xsiType.Namespace) == (object)(id2_Item))) {
            }
            else
                throw CreateUnknownTypeException(xsiType);
            if (isNull) return null;
            PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster o;
            try {
                // Built through Activator with NonPublic in the flags, so a parameterless
                // constructor that is not public is still found and called.
                o = (PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster)System.Activator.CreateInstance(typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster), System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Object[] {}, null);
            }
            catch (System.MissingMethodException) {
                // A type with no parameterless constructor fails with a serializer exception
                // naming the type, not with the raw MissingMethodException.
                throw CreateInaccessibleConstructorException("global::PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster");
            }
            catch (System.Security.SecurityException) {
                throw CreateCtorHasSecurityException("global::PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster");
            }
            // Each flag marks a member already filled. The first matching HostKey and
            // DefaultLocationId attributes fill the object, and any later match falls through to
            // the checks below.
            bool[] paramsRead = new bool[6];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id5_HostKey) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    // Attribute text is stored exactly as read, with no trimming. An absent
                    // attribute leaves the property at its default.
                    o.HostKey = Reader.Value;
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id6_DefaultLocationId) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.DefaultLocationId = Reader.Value;
                    paramsRead[1] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o, @":HostKey, :DefaultLocationId");
                }
            }
            Reader.MoveToElement();
            // A self-closing cluster keeps its two attribute values and leaves all four lists at
            // their constructor defaults.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations2 = 0;
            int readerCount2 = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // UserLocationMappings and StationLocationMappings both hold LocationMapping
                    // items read by Read2. They differ only in the item element name each list
                    // expects.
                    if (((object)(Reader.LocalName) == (object)(id7_UserLocationMappings) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            // a_0 and ca_0 follow the same buffer-and-count scheme as the cluster
                            // list in Read10.
                            PELMEDEX.IceLib.Connection.Internal.LocationMapping[] a_0 = null;
                            int ca_0 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations3 = 0;
                                int readerCount3 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object)(Reader.LocalName) == (object)(id8_UserLocationMapping) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // Items here must be named UserLocationMapping. A
                                            // StationLocationMapping element placed in this list
                                            // goes to UnknownNode and is not added.
                                            a_0 = (PELMEDEX.IceLib.Connection.Internal.LocationMapping[])EnsureArrayIndex(a_0, ca_0, typeof(PELMEDEX.IceLib.Connection.Internal.LocationMapping)); a_0[ca_0++] = Read2_LocationMapping(true, true);
                                        }
                                        else {
                                            UnknownNode(null, @":UserLocationMapping");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @":UserLocationMapping");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations3, ref readerCount3);
                                }
                                ReadEndElement();
                            }
                            // The trimmed array replaces the property. A second
                            // UserLocationMappings child would overwrite this one.
                            o.UserLocationMappings = (PELMEDEX.IceLib.Connection.Internal.LocationMapping[])ShrinkArray(a_0, ca_0, typeof(PELMEDEX.IceLib.Connection.Internal.LocationMapping), false);
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id9_StationLocationMappings) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            PELMEDEX.IceLib.Connection.Internal.LocationMapping[] a_1 = null;
                            int ca_1 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations4 = 0;
                                int readerCount4 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        // Items in the station list must be named
                                        // StationLocationMapping. The user item name is rejected
                                        // here.
                                        if (((object)(Reader.LocalName) == (object)(id10_StationLocationMapping) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            a_1 = (PELMEDEX.IceLib.Connection.Internal.LocationMapping[])EnsureArrayIndex(a_1, ca_1, typeof(PELMEDEX.IceLib.Connection.Internal.LocationMapping)); a_1[ca_1++] = Read2_LocationMapping(true, true);
                                        }
                                        else {
                                            UnknownNode(null, @":StationLocationMapping");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @":StationLocationMapping");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations4, ref readerCount4);
                                }
                                ReadEndElement();
                            }
                            // Stored separately from the user mappings, even though both arrays
                            // hold the same item type.
                            o.StationLocationMappings = (PELMEDEX.IceLib.Connection.Internal.LocationMapping[])ShrinkArray(a_1, ca_1, typeof(PELMEDEX.IceLib.Connection.Internal.LocationMapping), false);
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id11_SessionManagerInstances) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance[] a_2 = null;
                            int ca_2 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations5 = 0;
                                int readerCount5 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object)(Reader.LocalName) == (object)(id12_SessionManagerInstance) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // Read6 also accepts xsi:nil, so a nil
                                            // SessionManagerInstance stores null in its slot and
                                            // still raises ca_2.
                                            a_2 = (PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance[])EnsureArrayIndex(a_2, ca_2, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance)); a_2[ca_2++] = Read6_SessionManagerInstance(true, true);
                                        }
                                        else {
                                            UnknownNode(null, @":SessionManagerInstance");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @":SessionManagerInstance");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations5, ref readerCount5);
                                }
                                ReadEndElement();
                            }
                            // The instance array is assigned only when the SessionManagerInstances
                            // element is not nil.
                            o.SessionManagerInstances = (PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance[])ShrinkArray(a_2, ca_2, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance), false);
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id13_Locations) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            PELMEDEX.IceLib.Connection.Internal.Location[] a_4 = null;
                            int ca_4 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations6 = 0;
                                int readerCount6 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object)(Reader.LocalName) == (object)(id14_Location) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // Each Location goes through Read8, which also reads
                                            // that location's own fallback list.
                                            a_4 = (PELMEDEX.IceLib.Connection.Internal.Location[])EnsureArrayIndex(a_4, ca_4, typeof(PELMEDEX.IceLib.Connection.Internal.Location)); a_4[ca_4++] = Read8_Location(true, true);
                                        }
                                        else {
                                            UnknownNode(null, @":Location");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @":Location");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations6, ref readerCount6);
                                }
                                ReadEndElement();
                            }
                            // Like the other lists, a repeated Locations child overwrites the
                            // earlier array.
                            o.Locations = (PELMEDEX.IceLib.Connection.Internal.Location[])ShrinkArray(a_4, ca_4, typeof(PELMEDEX.IceLib.Connection.Internal.Location), false);
                        }
                    }
                    else {
                        // Names this loop accepts. Any other child element, or a non-element node,
                        // is passed to UnknownNode with this list.
                        UnknownNode((object)o, @":UserLocationMappings, :StationLocationMappings, :SessionManagerInstances, :Locations");
                    }
                }
                else {
                    UnknownNode((object)o, @":UserLocationMappings, :StationLocationMappings, :SessionManagerInstances, :Locations");
                }
                Reader.MoveToContent();
                // Guards this cluster loop against spinning without progress, separately from the
                // inner list loops.
                CheckReaderCount(ref whileIterations2, ref readerCount2);
            }
            
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a location. Id and DisplayText come from attributes, followed by an optional
        /// FallbackLocations list of FallbackLocation elements.
        /// </summary>
        private Location Read8_Location(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType) 
            if ((object)(xsiType) == null || ((object)(xsiType.Name) == (object)(id14_Location) && (object)(xsiType.Namespace) == (object)(id2_Item))) {
            }
            else
                throw CreateUnknownTypeException(xsiType);
            if (isNull) return null;
            PELMEDEX.IceLib.Connection.Internal.Location o;
            o = new PELMEDEX.IceLib.Connection.Internal.Location();
            // The first Id and the first DisplayText attribute fill the object. Later matches fall
            // through to UnknownNode.
            bool[] paramsRead = new bool[3];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id15_Id) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.Id = Reader.Value;
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id16_DisplayText) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.DisplayText = Reader.Value;
                    paramsRead[1] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o, @":Id, :DisplayText");
                }
            }
            Reader.MoveToElement();
            // A self-closing Location keeps its attributes and leaves FallbackLocations at its
            // constructor default.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations7 = 0;
            int readerCount7 = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    if (((object)(Reader.LocalName) == (object)(id17_FallbackLocations) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        // A nil FallbackLocations element skips the assignment. A present but
                        // empty one still produces an assignment from a zero count.
                        if (!ReadNull()) {
                            PELMEDEX.IceLib.Connection.Internal.FallbackLocation[] a_4_0 = null;
                            int ca_4_0 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations8 = 0;
                                int readerCount8 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object)(Reader.LocalName) == (object)(id18_FallbackLocation) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // Read7 is called with nil and type checks on, so each
                                            // fallback item may be null when marked nil.
                                            a_4_0 = (PELMEDEX.IceLib.Connection.Internal.FallbackLocation[])EnsureArrayIndex(a_4_0, ca_4_0, typeof(PELMEDEX.IceLib.Connection.Internal.FallbackLocation)); a_4_0[ca_4_0++] = Read7_FallbackLocation(true, true);
                                        }
                                        else {
                                            UnknownNode(null, @":FallbackLocation");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @":FallbackLocation");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations8, ref readerCount8);
                                }
                                ReadEndElement();
                            }
                            // Assigns the trimmed fallback array, whose length is exactly the
                            // number of FallbackLocation items read.
                            o.FallbackLocations = (PELMEDEX.IceLib.Connection.Internal.FallbackLocation[])ShrinkArray(a_4_0, ca_4_0, typeof(PELMEDEX.IceLib.Connection.Internal.FallbackLocation), false);
                        }
                    }
                    else {
                        UnknownNode((object)o, @":FallbackLocations");
                    }
                }
                else {
                    UnknownNode((object)o, @":FallbackLocations");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations7, ref readerCount7);
            }
            
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a fallback entry entirely from its attributes. Any child content is reported and
        /// discarded.
        /// </summary>
        private FallbackLocation Read7_FallbackLocation(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType) 
            if ((object)(xsiType) == null || ((object)(xsiType.Name) == (object)(id18_FallbackLocation) && (object)(xsiType.Namespace) == (object)(id2_Item))) {
            }
            else
                throw CreateUnknownTypeException(xsiType);
            if (isNull) return null;
            PELMEDEX.IceLib.Connection.Internal.FallbackLocation o;
            o = new PELMEDEX.IceLib.Connection.Internal.FallbackLocation();
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id19_PriorityOrderIndex) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    // XmlConvert.ToInt32 parses with invariant rules, so "3" becomes 3. "1.5"
                    // throws FormatException and "2147483648" throws OverflowException, and since
                    // nothing here catches them, the whole read stops.
                    o.PriorityOrderIndex = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id20_LocationId) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    // LocationId is kept as plain text. This reader does not check it against the
                    // Id of any Location.
                    o.LocationId = Reader.Value;
                    paramsRead[1] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o, @":PriorityOrderIndex, :LocationId");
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
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // No child elements are defined for a fallback entry. Every child node,
                    // element or not, goes to UnknownNode with an empty list of expected names.
                    UnknownNode((object)o, @"");
                }
                else {
                    UnknownNode((object)o, @"");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations9, ref readerCount9);
            }
            
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a session manager instance. Five attributes come first, then the QualifiedNames
        /// and AdditionalProperties child lists.
        /// </summary>
        private SessionManagerInstance Read6_SessionManagerInstance(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType) 
            if ((object)(xsiType) == null || ((object)(xsiType.Name) == (object)(id12_SessionManagerInstance) && (object)(xsiType.Namespace) == (object)(id2_Item))) {
            }
            else
                throw CreateUnknownTypeException(xsiType);
            if (isNull) return null;
            PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance o;
            o = new PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance();
            // The list is made up front, so QualifiedNames is never null afterwards, even with no
            // QualifiedNames child. A list already set by the constructor is kept and appended to.
            if (o.QualifiedNames == null) { o.QualifiedNames = new System.Collections.Generic.List<string>();}
            System.Collections.Generic.List<string> a_0 = o.QualifiedNames;
            // Only the first five flags are consulted, one per mapped attribute. The first match
            // of each name wins.
            bool[] paramsRead = new bool[7];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id21_SessionManagerName) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.SessionManagerName = Reader.Value;
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id22_ServerName) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.ServerName = Reader.Value;
                    paramsRead[1] = true;
                }
                else if (!paramsRead[2] && ((object)(Reader.LocalName) == (object)(id20_LocationId) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.LocationId = Reader.Value;
                    paramsRead[2] = true;
                }
                else if (!paramsRead[3] && ((object)(Reader.LocalName) == (object)(id23_InstanceType) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    // InstanceType and SwitchType text reaches the enum readers without whitespace
                    // collapsing. So " OnServer" with a leading space throws, though the same text
                    // would map inside Read1.
                    o.InstanceType = Read3_SessionManagerInstanceType(Reader.Value);
                    paramsRead[3] = true;
                }
                else if (!paramsRead[4] && ((object)(Reader.LocalName) == (object)(id24_SwitchType) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.SwitchType = Read4_SwitchType(Reader.Value);
                    paramsRead[4] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o, @":SessionManagerName, :ServerName, :LocationId, :InstanceType, :SwitchType");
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
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    if (((object)(Reader.LocalName) == (object)(id25_QualifiedNames) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            // Strings are appended to the existing list, not to a fresh one. Two
                            // QualifiedNames children therefore merge: a list holding a, then one
                            // holding b, gives a and b.
                            if (o.QualifiedNames == null) { o.QualifiedNames = new System.Collections.Generic.List<string>();}
                            System.Collections.Generic.List<string> a_1 = o.QualifiedNames;
                            if ((Reader.IsEmptyElement)) { Reader.Skip(); }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations11 = 0;
                                int readerCount11 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object)(Reader.LocalName) == (object)(id26_string) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // A nil string element adds a null entry and keeps its
                                            // position. Otherwise ReadElementString takes the text
                                            // and moves past the element.
                                            if (ReadNull()) { a_1.Add(null); }
                                            else a_1.Add(Reader.ReadElementString());
                                        }
                                        else {
                                            UnknownNode(null, @":string");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @":string");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations11, ref readerCount11);
                                }
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object)(Reader.LocalName) == (object)(id27_AdditionalProperties) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        if (!ReadNull()) {
                            // The AdditionalProperties element wraps items that are also named
                            // AdditionalProperties. Each inner item becomes one DictionaryEntry.
                            System.Collections.DictionaryEntry[] a_1_0 = null;
                            int ca_1_0 = 0;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations12 = 0;
                                int readerCount12 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object)(Reader.LocalName) == (object)(id27_AdditionalProperties) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                            // Read5 gets checkType true, so an item whose xsi:type
                                            // names anything but DictionaryEntry throws. It has no
                                            // nil option because DictionaryEntry is a struct.
                                            a_1_0 = (System.Collections.DictionaryEntry[])EnsureArrayIndex(a_1_0, ca_1_0, typeof(System.Collections.DictionaryEntry)); a_1_0[ca_1_0++] = Read5_DictionaryEntry(true);
                                        }
                                        else {
                                            UnknownNode(null, @":AdditionalProperties");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @":AdditionalProperties");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations12, ref readerCount12);
                                }
                                ReadEndElement();
                            }
                            // The entries are handed over as an array through
                            // AdditionalPropertiesArray. A second AdditionalProperties child would
                            // pass a new array.
                            o.AdditionalPropertiesArray = (System.Collections.DictionaryEntry[])ShrinkArray(a_1_0, ca_1_0, typeof(System.Collections.DictionaryEntry), false);
                        }
                    }
                    else {
                        UnknownNode((object)o, @":QualifiedNames, :AdditionalProperties");
                    }
                }
                else {
                    // Non-element nodes at this level, such as stray text, are reported with the
                    // same list of expected names.
                    UnknownNode((object)o, @":QualifiedNames, :AdditionalProperties");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations10, ref readerCount10);
            }
            
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one key/value pair from Key and Value child elements. DictionaryEntry is a struct,
        /// so the method takes no isNullable flag and never returns null.
        /// </summary>
        private System.Collections.DictionaryEntry Read5_DictionaryEntry(bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            if (checkType) 
            if ((object)(xsiType) == null || ((object)(xsiType.Name) == (object)(id28_DictionaryEntry) && (object)(xsiType.Namespace) == (object)(id2_Item))) {
            }
            else
                throw CreateUnknownTypeException(xsiType);
            System.Collections.DictionaryEntry o;
            try {
                // Made by reflection like the cluster type. For a struct this gives a default
                // entry with Key and Value both null, which a self-closing item returns unchanged.
                o = ((System.Collections.DictionaryEntry)System.Activator.CreateInstance(typeof(System.Collections.DictionaryEntry), System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Object[] {}, null));
            }
            catch (System.MissingMethodException) {
                throw CreateInaccessibleConstructorException("global::System.Collections.DictionaryEntry");
            }
            catch (System.Security.SecurityException) {
                throw CreateCtorHasSecurityException("global::System.Collections.DictionaryEntry");
            }
            // Slot 0 guards Key and slot 1 guards Value. A second Key child is reported as
            // unknown, and the first value stays.
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                // The entry element maps no attributes. Anything other than a namespace
                // declaration is reported.
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((System.Object)o);
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations13 = 0;
            int readerCount13 = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id29_Key) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        // Key and Value may hold any type, because Read1 picks the reader from the
                        // child's xsi:type. A Key whose xsi:type is xsd:int with text 5 becomes a
                        // boxed 5 through ReadTypedPrimitive.
                        o.Key = Read1_Object(false, true);
                        paramsRead[0] = true;
                    }
                    else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id30_Value) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                        o.Value = Read1_Object(false, true);
                        paramsRead[1] = true;
                    }
                    else {
                        // Children other than the first Key and the first Value land here, as do
                        // repeats of either name.
                        UnknownNode((object)o, @":Key, :Value");
                    }
                }
                else {
                    UnknownNode((object)o, @":Key, :Value");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations13, ref readerCount13);
            }
            
            ReadEndElement();
            // Returns a copy of the local struct, which the caller then stores in its array slot.
            return o;
        }
        
        /// <summary>
        /// Reads a value whose static type is object. With checkType true it chooses a reader from
        /// xsi:type. With checkType false it builds a bare object and skips all content.
        /// </summary>
        private System.Object Read1_Object(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType) {
                // A nil element that also carries an xsi:type is handed to ReadTypedNull with that
                // type. Without an xsi:type the result is plain null.
                if (isNull) {
                    if ((object)(xsiType) != null) return ReadTypedNull(xsiType);
                    else return null;
                }
                // With no xsi:type, the content is read as xsd:anyType through ReadTypedPrimitive.
                if ((object)(xsiType) == null)
                    return ReadTypedPrimitive(new System.Xml.XmlQualifiedName("anyType", "http://www.w3.org/2001/XMLSchema"));
                else if ((object)(xsiType.Name) == (object)(id1_SessionManagerClusterCache) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    // Types known to this class are read with checkType false, since the type has
                    // just been matched. isNullable is passed along unchanged.
                    return Read10_SessionManagerClusterCache(isNullable, false);
                }
                else if ((object)(xsiType.Name) == (object)(id4_SessionManagerCluster) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    return Read9_SessionManagerCluster(isNullable, false);
                }
                else if ((object)(xsiType.Name) == (object)(id14_Location) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    return Read8_Location(isNullable, false);
                }
                else if ((object)(xsiType.Name) == (object)(id18_FallbackLocation) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    return Read7_FallbackLocation(isNullable, false);
                }
                else if ((object)(xsiType.Name) == (object)(id12_SessionManagerInstance) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    return Read6_SessionManagerInstance(isNullable, false);
                }
                else if ((object)(xsiType.Name) == (object)(id28_DictionaryEntry) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    // DictionaryEntry comes back boxed as object, because the return type here is
                    // object.
                    return Read5_DictionaryEntry(false);
                }
                else if ((object)(xsiType.Name) == (object)(id31_LocationMapping) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    return Read2_LocationMapping(isNullable, false);
                }
                else if ((object)(xsiType.Name) == (object)(id32_ArrayOfLocationMapping) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    // a_0 stays null when the element is nil. Only a non-nil element reaches
                    // ShrinkArray and produces an array.
                    PELMEDEX.IceLib.Connection.Internal.LocationMapping[] a_0 = null;
                    if (!ReadNull()) {
                        PELMEDEX.IceLib.Connection.Internal.LocationMapping[] a_0_0 = null;
                        int ca_0_0 = 0;
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            int whileIterations14 = 0;
                            int readerCount14 = ReaderCount;
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                    // This array type expects UserLocationMapping items, matching
                                    // the cluster's UserLocationMappings list.
                                    if (((object)(Reader.LocalName) == (object)(id8_UserLocationMapping) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                        a_0_0 = (PELMEDEX.IceLib.Connection.Internal.LocationMapping[])EnsureArrayIndex(a_0_0, ca_0_0, typeof(PELMEDEX.IceLib.Connection.Internal.LocationMapping)); a_0_0[ca_0_0++] = Read2_LocationMapping(true, true);
                                    }
                                    else {
                                        UnknownNode(null, @":UserLocationMapping");
                                    }
                                }
                                else {
                                    UnknownNode(null, @":UserLocationMapping");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations14, ref readerCount14);
                            }
                            ReadEndElement();
                        }
                        a_0 = (PELMEDEX.IceLib.Connection.Internal.LocationMapping[])ShrinkArray(a_0_0, ca_0_0, typeof(PELMEDEX.IceLib.Connection.Internal.LocationMapping), false);
                    }
                    return a_0;
                }
                else if ((object)(xsiType.Name) == (object)(id33_ArrayOfLocationMapping1) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    PELMEDEX.IceLib.Connection.Internal.LocationMapping[] a_1 = null;
                    if (!ReadNull()) {
                        PELMEDEX.IceLib.Connection.Internal.LocationMapping[] a_1_1 = null;
                        int ca_1_1 = 0;
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            int whileIterations15 = 0;
                            int readerCount15 = ReaderCount;
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                    // The variant type named by id33 expects
                                    // StationLocationMapping items, matching the cluster's
                                    // StationLocationMappings list.
                                    if (((object)(Reader.LocalName) == (object)(id10_StationLocationMapping) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                        a_1_1 = (PELMEDEX.IceLib.Connection.Internal.LocationMapping[])EnsureArrayIndex(a_1_1, ca_1_1, typeof(PELMEDEX.IceLib.Connection.Internal.LocationMapping)); a_1_1[ca_1_1++] = Read2_LocationMapping(true, true);
                                    }
                                    else {
                                        UnknownNode(null, @":StationLocationMapping");
                                    }
                                }
                                else {
                                    UnknownNode(null, @":StationLocationMapping");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations15, ref readerCount15);
                            }
                            ReadEndElement();
                        }
                        a_1 = (PELMEDEX.IceLib.Connection.Internal.LocationMapping[])ShrinkArray(a_1_1, ca_1_1, typeof(PELMEDEX.IceLib.Connection.Internal.LocationMapping), false);
                    }
                    return a_1;
                }
                else if ((object)(xsiType.Name) == (object)(id34_SessionManagerInstanceType) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    // The enum value is element text. The start tag is consumed and the text is
                    // read, then collapsed by CollapseWhitespace before mapping, so " Switch "
                    // still maps to SwitchType.Switch.
                    Reader.ReadStartElement();
                    var rv = Read3_SessionManagerInstanceType(CollapseWhitespace(Reader.ReadString()));
                    // Consumes the end tag so the reader sits after the element, as the other
                    // branches leave it.
                    ReadEndElement();
                    return rv;
                }
                else if ((object)(xsiType.Name) == (object)(id24_SwitchType) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    Reader.ReadStartElement();
                    var rv = Read4_SwitchType(CollapseWhitespace(Reader.ReadString()));
                    ReadEndElement();
                    return rv;
                }
                else if ((object)(xsiType.Name) == (object)(id35_ArrayOfString) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    System.Collections.Generic.List<string> a_2 = null;
                    if (!ReadNull()) {
                        // The list is made whenever the element is not nil. An empty ArrayOfString
                        // yields an empty list, while a nil one yields null.
                        if (a_2 == null) { a_2 = new System.Collections.Generic.List<string>();}
                        System.Collections.Generic.List<string> a_2_2 = a_2;
                        if ((Reader.IsEmptyElement)) { Reader.Skip(); }
                        else {
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            int whileIterations16 = 0;
                            int readerCount16 = ReaderCount;
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                    if (((object)(Reader.LocalName) == (object)(id26_string) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                        // As in Read6, a nil string item adds null rather than
                                        // being dropped.
                                        if (ReadNull()) { a_2_2.Add(null); }
                                        else a_2_2.Add(Reader.ReadElementString());
                                    }
                                    else {
                                        UnknownNode(null, @":string");
                                    }
                                }
                                else {
                                    UnknownNode(null, @":string");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations16, ref readerCount16);
                            }
                            ReadEndElement();
                        }
                    }
                    return a_2;
                }
                else if ((object)(xsiType.Name) == (object)(id36_ArrayOfDictionaryEntry) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    System.Collections.DictionaryEntry[] a_3 = null;
                    if (!ReadNull()) {
                        System.Collections.DictionaryEntry[] a_3_3 = null;
                        int ca_3_3 = 0;
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            int whileIterations17 = 0;
                            int readerCount17 = ReaderCount;
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                    if (((object)(Reader.LocalName) == (object)(id27_AdditionalProperties) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                        // Items of an ArrayOfDictionaryEntry are named
                                        // AdditionalProperties, the same item name Read6 uses for
                                        // its entries.
                                        a_3_3 = (System.Collections.DictionaryEntry[])EnsureArrayIndex(a_3_3, ca_3_3, typeof(System.Collections.DictionaryEntry)); a_3_3[ca_3_3++] = Read5_DictionaryEntry(true);
                                    }
                                    else {
                                        UnknownNode(null, @":AdditionalProperties");
                                    }
                                }
                                else {
                                    UnknownNode(null, @":AdditionalProperties");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations17, ref readerCount17);
                            }
                            ReadEndElement();
                        }
                        a_3 = (System.Collections.DictionaryEntry[])ShrinkArray(a_3_3, ca_3_3, typeof(System.Collections.DictionaryEntry), false);
                    }
                    return a_3;
                }
                else if ((object)(xsiType.Name) == (object)(id37_ArrayOfSessionManagerInstance) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance[] a_4 = null;
                    if (!ReadNull()) {
                        PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance[] a_4_4 = null;
                        int ca_4_4 = 0;
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            int whileIterations18 = 0;
                            int readerCount18 = ReaderCount;
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                    if (((object)(Reader.LocalName) == (object)(id12_SessionManagerInstance) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                        // Each item is read by Read6 with nil and type checks on,
                                        // the same call the cluster reader makes.
                                        a_4_4 = (PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance[])EnsureArrayIndex(a_4_4, ca_4_4, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance)); a_4_4[ca_4_4++] = Read6_SessionManagerInstance(true, true);
                                    }
                                    else {
                                        UnknownNode(null, @":SessionManagerInstance");
                                    }
                                }
                                else {
                                    UnknownNode(null, @":SessionManagerInstance");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations18, ref readerCount18);
                            }
                            ReadEndElement();
                        }
                        a_4 = (PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance[])ShrinkArray(a_4_4, ca_4_4, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerInstance), false);
                    }
                    return a_4;
                }
                else if ((object)(xsiType.Name) == (object)(id38_ArrayOfFallbackLocation) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    PELMEDEX.IceLib.Connection.Internal.FallbackLocation[] a_5 = null;
                    if (!ReadNull()) {
                        PELMEDEX.IceLib.Connection.Internal.FallbackLocation[] a_5_5 = null;
                        int ca_5_5 = 0;
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            int whileIterations19 = 0;
                            int readerCount19 = ReaderCount;
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                    if (((object)(Reader.LocalName) == (object)(id18_FallbackLocation) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                        // FallbackLocation items are read by Read7, so a
                                        // standalone fallback array gets the same attribute
                                        // parsing and integer rules.
                                        a_5_5 = (PELMEDEX.IceLib.Connection.Internal.FallbackLocation[])EnsureArrayIndex(a_5_5, ca_5_5, typeof(PELMEDEX.IceLib.Connection.Internal.FallbackLocation)); a_5_5[ca_5_5++] = Read7_FallbackLocation(true, true);
                                    }
                                    else {
                                        UnknownNode(null, @":FallbackLocation");
                                    }
                                }
                                else {
                                    UnknownNode(null, @":FallbackLocation");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations19, ref readerCount19);
                            }
                            ReadEndElement();
                        }
                        a_5 = (PELMEDEX.IceLib.Connection.Internal.FallbackLocation[])ShrinkArray(a_5_5, ca_5_5, typeof(PELMEDEX.IceLib.Connection.Internal.FallbackLocation), false);
                    }
                    return a_5;
                }
                else if ((object)(xsiType.Name) == (object)(id39_ArrayOfLocation) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    PELMEDEX.IceLib.Connection.Internal.Location[] a_6 = null;
                    if (!ReadNull()) {
                        PELMEDEX.IceLib.Connection.Internal.Location[] a_6_6 = null;
                        int ca_6_6 = 0;
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            int whileIterations20 = 0;
                            int readerCount20 = ReaderCount;
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                    if (((object)(Reader.LocalName) == (object)(id14_Location) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                        // Location items bring their own fallback lists with them
                                        // through Read8.
                                        a_6_6 = (PELMEDEX.IceLib.Connection.Internal.Location[])EnsureArrayIndex(a_6_6, ca_6_6, typeof(PELMEDEX.IceLib.Connection.Internal.Location)); a_6_6[ca_6_6++] = Read8_Location(true, true);
                                    }
                                    else {
                                        UnknownNode(null, @":Location");
                                    }
                                }
                                else {
                                    UnknownNode(null, @":Location");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations20, ref readerCount20);
                            }
                            ReadEndElement();
                        }
                        a_6 = (PELMEDEX.IceLib.Connection.Internal.Location[])ShrinkArray(a_6_6, ca_6_6, typeof(PELMEDEX.IceLib.Connection.Internal.Location), false);
                    }
                    return a_6;
                }
                else if ((object)(xsiType.Name) == (object)(id40_ArrayOfSessionManagerCluster) && (object)(xsiType.Namespace) == (object)(id2_Item)) {
                    PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster[] a_7 = null;
                    if (!ReadNull()) {
                        PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster[] a_7_7 = null;
                        int ca_7_7 = 0;
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            int whileIterations21 = 0;
                            int readerCount21 = ReaderCount;
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                    if (((object)(Reader.LocalName) == (object)(id4_SessionManagerCluster) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                                        // Cluster items go through Read9, so a standalone cluster
                                        // array is read with the full cluster rules.
                                        a_7_7 = (PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster[])EnsureArrayIndex(a_7_7, ca_7_7, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster)); a_7_7[ca_7_7++] = Read9_SessionManagerCluster(true, true);
                                    }
                                    else {
                                        UnknownNode(null, @":SessionManagerCluster");
                                    }
                                }
                                else {
                                    UnknownNode(null, @":SessionManagerCluster");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations21, ref readerCount21);
                            }
                            ReadEndElement();
                        }
                        a_7 = (PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster[])ShrinkArray(a_7_7, ca_7_7, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerCluster), false);
                    }
                    return a_7;
                }
                else
                    return ReadTypedPrimitive(xsiType);
            }
            else {
                // With checkType false, nil gives null. Otherwise the value is a new object with
                // no data, and every attribute and child is reported and skipped.
                if (isNull) return null;
                System.Object o;
                o = new System.Object();
                while (Reader.MoveToNextAttribute()) {
                    if (!IsXmlnsAttribute(Reader.Name)) {
                        UnknownNode((object)o);
                    }
                }
                Reader.MoveToElement();
                // A self-closing element returns the empty object at once. Otherwise the loop
                // below consumes the body up to the end tag.
                if (Reader.IsEmptyElement) {
                    Reader.Skip();
                    return o;
                }
                Reader.ReadStartElement();
                Reader.MoveToContent();
                int whileIterations22 = 0;
                int readerCount22 = ReaderCount;
                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                        UnknownNode((object)o, @"");
                    }
                    else {
                        UnknownNode((object)o, @"");
                    }
                    Reader.MoveToContent();
                    CheckReaderCount(ref whileIterations22, ref readerCount22);
                }
                
                ReadEndElement();
                return o;
            }
        }
        
        /// <summary>
        /// Maps text to SwitchType by exact, case-sensitive match. "switch" in lower case, or any
        /// text not listed, throws through CreateUnknownConstantException.
        /// </summary>
        private SwitchType Read4_SwitchType(string s) {
            switch (s) {
                case @"Unknown": return PELMEDEX.IceLib.Connection.Internal.SwitchType.Unknown;
                case @"Switch": return PELMEDEX.IceLib.Connection.Internal.SwitchType.Switch;
                case @"NoSwitch": return PELMEDEX.IceLib.Connection.Internal.SwitchType.NoSwitch;
                default: throw CreateUnknownConstantException(s, typeof(PELMEDEX.IceLib.Connection.Internal.SwitchType));
            }
        }
        
        /// <summary>
        /// Accepts only the three listed names, case-sensitive and untrimmed. Any other text,
        /// including an empty value, throws.
        /// </summary>
        private SessionManagerInstanceType Read3_SessionManagerInstanceType(string s) {
            switch (s) {
                case @"OnServer": return PELMEDEX.IceLib.Connection.Internal.SessionManagerInstanceType.OnServer;
                case @"OffServer": return PELMEDEX.IceLib.Connection.Internal.SessionManagerInstanceType.OffServer;
                case @"RawEndPoint": return PELMEDEX.IceLib.Connection.Internal.SessionManagerInstanceType.RawEndPoint;
                default: throw CreateUnknownConstantException(s, typeof(PELMEDEX.IceLib.Connection.Internal.SessionManagerInstanceType));
            }
        }
        
        /// <summary>
        /// Reads a location mapping from its MappedId and LocationId attributes. It serves both the
        /// user and the station mapping lists.
        /// </summary>
        private LocationMapping Read2_LocationMapping(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType) 
            if ((object)(xsiType) == null || ((object)(xsiType.Name) == (object)(id31_LocationMapping) && (object)(xsiType.Namespace) == (object)(id2_Item))) {
            }
            else
                throw CreateUnknownTypeException(xsiType);
            if (isNull) return null;
            PELMEDEX.IceLib.Connection.Internal.LocationMapping o;
            o = new PELMEDEX.IceLib.Connection.Internal.LocationMapping();
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                // The first MappedId and the first LocationId attribute fill the object. Later
                // matches fall through to the checks below.
                if (!paramsRead[0] && ((object)(Reader.LocalName) == (object)(id41_MappedId) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.MappedId = Reader.Value;
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)(Reader.LocalName) == (object)(id20_LocationId) && (object)(Reader.NamespaceURI) == (object)(id2_Item))) {
                    o.LocationId = Reader.Value;
                    paramsRead[1] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o, @":MappedId, :LocationId");
                }
            }
            Reader.MoveToElement();
            // A self-closing mapping, the usual form for an attribute-only item, returns here
            // without entering the loop.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations23 = 0;
            int readerCount23 = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // A mapping has no defined children, so any child node is reported with an
                    // empty list of expected names.
                    UnknownNode((object)o, @"");
                }
                else {
                    UnknownNode((object)o, @"");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations23, ref readerCount23);
            }
            
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Left empty, so no callbacks are registered and every type is read by the direct methods
        /// above.
        /// </summary>
        protected override void InitCallbacks() {
        }
        
        /// <summary>
        /// Adds each name to the reader's name table and keeps the instance that comes back.
        /// XmlNameTable.Add returns the existing instance for a name already present, so these
        /// fields are the same strings the reader hands back for LocalName and NamespaceURI. The
        /// order of the calls does not matter.
        /// </summary>
        protected override void InitIDs() {
            id2_Item = Reader.NameTable.Add(@"");
            id41_MappedId = Reader.NameTable.Add(@"MappedId");
            id27_AdditionalProperties = Reader.NameTable.Add(@"AdditionalProperties");
            id11_SessionManagerInstances = Reader.NameTable.Add(@"SessionManagerInstances");
            id25_QualifiedNames = Reader.NameTable.Add(@"QualifiedNames");
            id29_Key = Reader.NameTable.Add(@"Key");
            id8_UserLocationMapping = Reader.NameTable.Add(@"UserLocationMapping");
            id24_SwitchType = Reader.NameTable.Add(@"SwitchType");
            id23_InstanceType = Reader.NameTable.Add(@"InstanceType");
            id32_ArrayOfLocationMapping = Reader.NameTable.Add(@"ArrayOfLocationMapping");
            id4_SessionManagerCluster = Reader.NameTable.Add(@"SessionManagerCluster");
            id21_SessionManagerName = Reader.NameTable.Add(@"SessionManagerName");
            id26_string = Reader.NameTable.Add(@"string");
            id9_StationLocationMappings = Reader.NameTable.Add(@"StationLocationMappings");
            id36_ArrayOfDictionaryEntry = Reader.NameTable.Add(@"ArrayOfDictionaryEntry");
            id38_ArrayOfFallbackLocation = Reader.NameTable.Add(@"ArrayOfFallbackLocation");
            id1_SessionManagerClusterCache = Reader.NameTable.Add(@"SessionManagerClusterCache");
            id19_PriorityOrderIndex = Reader.NameTable.Add(@"PriorityOrderIndex");
            id37_ArrayOfSessionManagerInstance = Reader.NameTable.Add(@"ArrayOfSessionManagerInstance");
            id3_SessionManagerClusters = Reader.NameTable.Add(@"SessionManagerClusters");
            id31_LocationMapping = Reader.NameTable.Add(@"LocationMapping");
            id15_Id = Reader.NameTable.Add(@"Id");
            id14_Location = Reader.NameTable.Add(@"Location");
            id5_HostKey = Reader.NameTable.Add(@"HostKey");
            id34_SessionManagerInstanceType = Reader.NameTable.Add(@"SessionManagerInstanceType");
            id6_DefaultLocationId = Reader.NameTable.Add(@"DefaultLocationId");
            id10_StationLocationMapping = Reader.NameTable.Add(@"StationLocationMapping");
            id28_DictionaryEntry = Reader.NameTable.Add(@"DictionaryEntry");
            id16_DisplayText = Reader.NameTable.Add(@"DisplayText");
            id35_ArrayOfString = Reader.NameTable.Add(@"ArrayOfString");
            id30_Value = Reader.NameTable.Add(@"Value");
            id12_SessionManagerInstance = Reader.NameTable.Add(@"SessionManagerInstance");
            id7_UserLocationMappings = Reader.NameTable.Add(@"UserLocationMappings");
            id22_ServerName = Reader.NameTable.Add(@"ServerName");
            id39_ArrayOfLocation = Reader.NameTable.Add(@"ArrayOfLocation");
            id13_Locations = Reader.NameTable.Add(@"Locations");
            id18_FallbackLocation = Reader.NameTable.Add(@"FallbackLocation");
            id20_LocationId = Reader.NameTable.Add(@"LocationId");
            id17_FallbackLocations = Reader.NameTable.Add(@"FallbackLocations");
            id33_ArrayOfLocationMapping1 = Reader.NameTable.Add(@"ArrayOfLocationMapping1");
            id40_ArrayOfSessionManagerCluster = Reader.NameTable.Add(@"ArrayOfSessionManagerCluster");
        }
    }
}
