#pragma warning disable 1591

namespace PELMEDEX.IceLib.Internal {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("I3_Response_Management_Document", IsNullable=false)]
    public partial class XMLRxDoc {
    }
}

#pragma warning restore 1591
