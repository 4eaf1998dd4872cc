#pragma warning disable 1591

namespace PELMEDEX.IceLib.Internal {
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    internal class XmlSerializerContract296613954 : System.Xml.Serialization.XmlSerializerImplementation {
        
        private System.Collections.Hashtable readMethods = null;
        
        private System.Collections.Hashtable writeMethods = null;
        
        private System.Collections.Hashtable typedSerializers = null;
        
        /// <remarks/>
        public override System.Xml.Serialization.XmlSerializationReader Reader {
            get {
                return new XmlSerializationReader1296613954();
            }
        }
        
        /// <remarks/>
        public override System.Xml.Serialization.XmlSerializationWriter Writer {
            get {
                return new XmlSerializationWriter1296613954();
            }
        }
        
        /// <remarks/>
        public override System.Collections.Hashtable ReadMethods {
            get {
                if ((this.readMethods == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlExternalSystemConfigurations::ExternalSystemConfigurationData:True:"] = "Read9_Item";
                    _tmp["PELMEDEX.IceLib.Internal.XMLRxData::RxData:True:"] = "Read10_RxData";
                    _tmp["PELMEDEX.IceLib.Internal.XMLRxDoc::I3_Response_Management_Document:True:"] = "Read11_Item";
                    if ((this.readMethods == null)) {
                        this.readMethods = _tmp;
                    }
                }
                return this.readMethods;
            }
        }
        
        /// <remarks/>
        public override System.Collections.Hashtable WriteMethods {
            get {
                if ((this.writeMethods == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlExternalSystemConfigurations::ExternalSystemConfigurationData:True:"] = "Write9_Item";
                    _tmp["PELMEDEX.IceLib.Internal.XMLRxData::RxData:True:"] = "Write10_RxData";
                    _tmp["PELMEDEX.IceLib.Internal.XMLRxDoc::I3_Response_Management_Document:True:"] = "Write11_Item";
                    if ((this.writeMethods == null)) {
                        this.writeMethods = _tmp;
                    }
                }
                return this.writeMethods;
            }
        }
        
        /// <remarks/>
        public override System.Collections.Hashtable TypedSerializers {
            get {
                if ((this.typedSerializers == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    _tmp.Add("PELMEDEX.IceLib.Internal.XmlExternalSystemConfigurations::ExternalSystemConfigurationData:True:", new PELMEDEX.IceLib.Internal.XmlExternalSystemConfigurationsSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Internal.XMLRxDoc::I3_Response_Management_Document:True:", new PELMEDEX.IceLib.Internal.XMLRxDocSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Internal.XMLRxData::RxData:True:", new PELMEDEX.IceLib.Internal.XMLRxDataSerializer());
                    if ((this.typedSerializers == null)) {
                        this.typedSerializers = _tmp;
                    }
                }
                return this.typedSerializers;
            }
        }
        
        /// <remarks/>
        public override System.Boolean CanSerialize(System.Type type) {
            if ((type == typeof(PELMEDEX.IceLib.Internal.XmlExternalSystemConfigurations))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Internal.XMLRxData))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Internal.XMLRxDoc))) {
                return true;
            }
            return false;
        }
        
        /// <remarks/>
        public override System.Xml.Serialization.XmlSerializer GetSerializer(System.Type type) {
            if ((type == typeof(PELMEDEX.IceLib.Internal.XmlExternalSystemConfigurations))) {
                return new PELMEDEX.IceLib.Internal.XmlExternalSystemConfigurationsSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Internal.XMLRxData))) {
                return new PELMEDEX.IceLib.Internal.XMLRxDataSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Internal.XMLRxDoc))) {
                return new PELMEDEX.IceLib.Internal.XMLRxDocSerializer();
            }
            return null;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    internal sealed class XmlExternalSystemConfigurationsSerializer : XmlSerializer1296613954 {
        
        /// <remarks/>
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"ExternalSystemConfigurationData", @"");
        }
        
        /// <remarks/>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1296613954)(writer)).Write9_Item(objectToSerialize);
        }
        
        /// <remarks/>
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1296613954)(reader)).Read9_Item();
        }
    }
}

#pragma warning restore 1591
