using System.Collections.Generic;
using System.Globalization;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Contains information about the keyword counts, languages, and maximum allowable totals per language.
    /// </summary>
    public class KeywordCountInformation
    {
        /// <summary>
        /// Keyed by CultureInfo; lookups use CultureInfo equality, so cultures with the same name
        /// match.
        /// </summary>
        private Dictionary<CultureInfo, KeywordCount> _keywordCounts;

        /// <summary>
        /// Gets the dictionary  with the counts of keywords in this and its parent keyword set for all languages.
        /// </summary>
        public IDictionary<CultureInfo, KeywordCount> TotalKeywordCountsPerLanguage
        {
            // Each get returns a new read-only wrapper, so callers cannot change the stored
            // counts.
            get { return new ReadOnlyDictionary<CultureInfo, KeywordCount>(_keywordCounts); }
            // The setter copies the dictionary passed in, so later changes by the caller are not
            // seen.
            private set { _keywordCounts = new Dictionary<CultureInfo, KeywordCount>(value); }
        }

        /// <summary>
        /// The maximum amount of allowable keywords in a language dictionary.
        /// </summary>
        public int KeywordCountLimit { get; private set; }

        /// <summary>
        /// A null dictionary makes the Dictionary copy constructor throw ArgumentNullException.
        /// </summary>
        internal KeywordCountInformation(int keywordCountLimit, Dictionary<CultureInfo, KeywordCount> totalKeywordCountsPerLanguage)
        {
            KeywordCountLimit = keywordCountLimit;
            TotalKeywordCountsPerLanguage = totalKeywordCountsPerLanguage;
        }
    }
}
