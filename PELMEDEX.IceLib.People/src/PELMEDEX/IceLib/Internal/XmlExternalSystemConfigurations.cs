#pragma warning disable 1591

namespace PELMEDEX.IceLib.Internal {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("ExternalSystemConfigurationData", Namespace="", IsNullable=false)]
    public partial class XmlExternalSystemConfigurations {
    }
}

#pragma warning restore 1591
