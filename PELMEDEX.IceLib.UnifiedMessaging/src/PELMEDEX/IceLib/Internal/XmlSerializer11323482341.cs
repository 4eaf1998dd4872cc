/*
 * Connects the reader and writer classes of this namespace to XmlSerializer, with one sealed
 * serializer per root: fax-report maps to XmlFaxList and voicemail-report to XmlVoicemailList.
 * Each serializer casts the base reader or writer back to the shared classes and calls the
 * matching Read7/Read8 or Write7/Write8 entry point.
 */
namespace PELMEDEX.IceLib.Internal {
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    internal abstract class XmlSerializer11323482341 : System.Xml.Serialization.XmlSerializer {
        
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader() {
            return new XmlSerializationReader11323482341();
        }
        
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new XmlSerializationWriter11323482341();
        }
    }
    
    
    internal sealed class XmlFaxListSerializer : XmlSerializer11323482341 {
        
        /// <summary>
        /// True only when the reader is at a fax-report start element; IsStartElement first moves
        /// past whitespace and comments, so leading content of that kind is tolerated.
        /// </summary>
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("fax-report", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter11323482341)(writer)).Write7_faxreport(objectToSerialize);
        }
        
        /// <summary>
        /// The cast relies on the reader having come from CreateReader above.
        /// </summary>
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader11323482341)(reader)).Read7_faxreport();
        }
    }
    
    
    internal sealed class XmlVoicemailListSerializer : XmlSerializer11323482341 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("voicemail-report", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter11323482341)(writer)).Write8_voicemailreport(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader11323482341)(reader)).Read8_voicemailreport();
        }
    }
}
