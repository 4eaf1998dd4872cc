#pragma warning disable 1591

namespace PELMEDEX.IceLib.Internal {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    public partial class XMLRxData {
    }
}

#pragma warning restore 1591
