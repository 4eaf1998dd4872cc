#pragma warning disable 1591

namespace PELMEDEX.IceLib.Internal {
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    internal sealed class XMLRxDocSerializer : XmlSerializer1296613954 {
        
        /// <remarks/>
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"I3_Response_Management_Document", @"");
        }
        
        /// <remarks/>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1296613954)(writer)).Write11_Item(objectToSerialize);
        }
        
        /// <remarks/>
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1296613954)(reader)).Read11_Item();
        }
    }
}

#pragma warning restore 1591
