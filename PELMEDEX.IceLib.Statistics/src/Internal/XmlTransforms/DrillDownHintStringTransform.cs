using System;
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Xml representation of a localized string used to provide guidance to the user when drilling down.
    /// </summary>
    public class DrillDownHintStringTransform
    {
        #region Properties

        /// <summary>
        /// The locale this string is localized for.
        /// </summary>
        [XmlAttribute]
        public String Lang
        {
            // Compared against the session culture name, for example "en-US". Null or empty marks
            // the fallback entry.
            get;
            set;
        }

        /// <summary>
        /// String data.
        /// </summary>
        [XmlText]
        public String HintString
        {
            // The element text content. Whitespace is kept as written.
            get;
            set;
        }
        #endregion
    }
}
