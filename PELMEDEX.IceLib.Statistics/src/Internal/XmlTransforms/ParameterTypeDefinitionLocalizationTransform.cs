using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Xml representation of a localized parameter type definition.
    /// </summary>
    public class ParameterTypeDefinitionLocalizationTransform
    {
        /// <summary>
        /// The locale this localization is for.
        /// </summary>
        [XmlAttribute]
        public string Locale
        {
            // Identifies the culture of this localization. Display string and description are
            // child elements, not attributes.
            get;
            set;
        }

        /// <summary>
        /// Localized display string.
        /// </summary>
        [XmlElement]
        public string DisplayString
        {
            get;
            set;
        }

        /// <summary>
        /// Localized description.
        /// </summary>
        [XmlElement]
        public string Description
        {
            get;
            set;
        }
    }
}
