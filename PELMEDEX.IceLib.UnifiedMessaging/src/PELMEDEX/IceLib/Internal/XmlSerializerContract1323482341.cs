/*
 * Supplies XmlSerializer with a ready implementation for XmlFaxList and XmlVoicemailList. The
 * Reader and Writer properties return a fresh instance on every get, while the three tables are
 * built on first use and cached in fields; each keys its entries by the same type-and-root-element
 * string, mapping it to a read method name, a write method name or a serializer instance.
 * CanSerialize and GetSerializer answer for exactly those two types.
 */
namespace PELMEDEX.IceLib.Internal {
    using System;
    using System.Xml.Serialization;
    
    
    internal class XmlSerializerContract1323482341 : System.Xml.Serialization.XmlSerializerImplementation {
        
        private System.Collections.Hashtable readMethods;
        
        private System.Collections.Hashtable writeMethods;
        
        private System.Collections.Hashtable typedSerializers;
        
        public override System.Xml.Serialization.XmlSerializationReader Reader {
            get {
                return new XmlSerializationReader11323482341();
            }
        }
        
        public override System.Xml.Serialization.XmlSerializationWriter Writer {
            get {
                return new XmlSerializationWriter11323482341();
            }
        }
        
        /// <summary>
        /// Built lazily; the second null check keeps a table another call published meanwhile,
        /// though without a lock two callers can still each build and store an equal copy.
        /// </summary>
        public override System.Collections.Hashtable ReadMethods {
            get {
                if ((this.readMethods == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlFaxList::fax-report:True:"] = "Read7_faxreport";
                    _tmp["PELMEDEX.IceLib.Internal.XmlVoicemailList::voicemail-report:True:"] = "Read8_voicemailreport";
                    if ((this.readMethods == null)) {
                        this.readMethods = _tmp;
                    }
                }
                return this.readMethods;
            }
        }
        
        public override System.Collections.Hashtable WriteMethods {
            get {
                if ((this.writeMethods == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlFaxList::fax-report:True:"] = "Write7_faxreport";
                    _tmp["PELMEDEX.IceLib.Internal.XmlVoicemailList::voicemail-report:True:"] = "Write8_voicemailreport";
                    if ((this.writeMethods == null)) {
                        this.writeMethods = _tmp;
                    }
                }
                return this.writeMethods;
            }
        }
        
        /// <summary>
        /// Unlike the method-name tables this uses Add, which throws on a duplicate key, so the two
        /// keys here must stay distinct.
        /// </summary>
        public override System.Collections.Hashtable TypedSerializers {
            get {
                if ((this.typedSerializers == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    _tmp.Add("PELMEDEX.IceLib.Internal.XmlVoicemailList::voicemail-report:True:", new XmlVoicemailListSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Internal.XmlFaxList::fax-report:True:", new XmlFaxListSerializer());
                    if ((this.typedSerializers == null)) {
                        this.typedSerializers = _tmp;
                    }
                }
                return this.typedSerializers;
            }
        }
        
        public override System.Boolean CanSerialize(System.Type type) {
            if ((type == typeof(XmlFaxList))) {
                return true;
            }
            if ((type == typeof(XmlVoicemailList))) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns a new serializer on every call and null for any type other than the two mapped
        /// ones.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializer GetSerializer(System.Type type) {
            if ((type == typeof(XmlFaxList))) {
                return new XmlFaxListSerializer();
            }
            if ((type == typeof(XmlVoicemailList))) {
                return new XmlVoicemailListSerializer();
            }
            return null;
        }
    }
}
