using PELMEDEX.IceLib.Connection;
using System.Xml.Serialization;


namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Xml transformation for one named parameter entry.
    /// </summary>
    public class NamedValuePairTransform
    {
        #region Public Properties
        
        /// <summary>
        /// Key name.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name
        {
            // Both values are XML attributes, so an entry looks like <x Name="…" Value="…"/>.
            get;
            set;
        }
        
        /// <summary>
        /// Key value.
        /// </summary>
        [XmlAttribute("Value")]
        public string Value
        {
            get;
            set;
        }
        #endregion
    }
}
