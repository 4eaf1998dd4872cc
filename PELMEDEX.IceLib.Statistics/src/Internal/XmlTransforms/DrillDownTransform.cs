using System;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Xml transformation for the DrillDown element in a statistic element in the AllStatistics.xml file.
    /// </summary>
    public class DrillDownTransform
    {
        #region Properties

        /// <summary>
        /// Drill down identifier.
        /// </summary>
        [XmlAttribute]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Indicated the expected output type.
        /// </summary>
        [XmlAttribute]
        public string TypeHint
        {
            get;
            set;
        }

        /// <summary>
        /// List of resource strings for this drill down.
        /// </summary>
        [XmlArray("HintStrings")]
        [XmlArrayItem("HintString", typeof(DrillDownHintStringTransform))]
        public DrillDownHintStringTransform[] HintStrings
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Finds the appropriate hint string for the session's language.
        /// </summary>
        /// <param name="session">Session.</param>
        /// <returns>Hint string.</returns>
        internal String GetHintString(Session session)
        {
            DrillDownHintStringTransform defaultLocale = null;

            // HintStrings must not be null. The first entry matching the session culture name,
            // compared case-insensitively, wins right away.
            foreach (DrillDownHintStringTransform hintString in HintStrings)
            {
                if (String.Compare(hintString.Lang, session.CultureInfo.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return hintString.HintString;
                }

                // An entry with no Lang is the fallback. If several exist, the last one wins.
                if (String.IsNullOrEmpty(hintString.Lang))
                {
                    defaultLocale = hintString;
                }
            }

            if (null != defaultLocale)
            {
                return defaultLocale.HintString;
            }
            
            // Returned when there is neither a culture match nor a fallback.
            return String.Empty;
        }
    }
}
