using System.Xml.Serialization;
using PELMEDEX.IceLib.Connection;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// The root node in a Category Catalog Schema file. This object deserializes the XML into
    /// a .NET reference type.
    /// </summary>
    /// <remarks>XmlSerializer requires [XmlRoot] attributed types at the top of the class
    /// hierarchy. This is the required root node object for this type of Xml file.</remarks>
    [XmlRoot("StatisticSchema")]
    public class StatisticCatalogSchemaTransform
    {
        #region Private Data

        /// <summary>
        /// Built lazily on the first GetCategory call and reused after that. The session culture in
        /// effect on that first call fixes the sort order.
        /// </summary>
        SortedList<string, StatisticCategory> _Categories;
        #endregion

        #region Public Properties

        /// <summary>
        /// Category element contained in a Statistic Catalog Schema file.
        /// </summary>
        [XmlElement("Group", typeof(StatisticCategoryTransform))]
        public StatisticCategoryTransform Category
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Retrieves the <see cref="StatisticCategory"/> contained within this Transform.
        /// </summary>
        internal SortedList<string, StatisticCategory> GetCategory(Session session)
        {
            if (this._Categories == null)
            {
                // The comparer is culture-aware and case-insensitive. Two category ids that differ
                // only by case would collide on Add.
                this._Categories = new SortedList<string, StatisticCategory>(System.StringComparer.Create(session.CultureInfo, true));
                // Category must be present. Exactly one root category is added.
                var cat = this.Category.ConvertToCategory();
                this._Categories.Add(cat.Id, cat);
            }
            return this._Categories;
        }

        /// <summary>
        /// Returns a copy of a string with extraneous spaces and new lines removed.
        /// </summary>
        internal static string ReadStringStrippingAllWhiteSpace(string shaggyString)
        {
            // trim the whitespace from the beginning and end of the string
            string trimmedString = shaggyString.Trim();

            // Within the string, consolidate long runs of whitespace to a single space
            trimmedString = Regex.Replace(trimmedString, @"\s+", " ", RegexOptions.CultureInvariant);

            // For example, "  a \n\t b  " becomes "a b". The input must not be null, because Trim
            // is called on it.
            return trimmedString;
        }
    }
}
