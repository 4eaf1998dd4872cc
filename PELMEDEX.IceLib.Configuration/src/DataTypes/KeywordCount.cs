namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Contains data for the total count of words within a keyword set for a given language.
    /// </summary>
    public class KeywordCount
    {
        /// <summary>
        /// Boolean value indicating whether or not the total count of words in a keyword set for a spectific language exceeds the maximumn allowable for that language.
        /// </summary>
        public bool ExceedsKeywordCountLimit { get; private set; }

        /// <summary>
        /// The total amount of words in the language keyword dictionary.
        /// </summary>
        public int TotalKeywordCount { get; private set; }

        /// <summary>
        /// Internal: only the library builds these; the limit flag is taken as given and not
        /// checked against the count.
        /// </summary>
        internal KeywordCount(bool exceedsKeywordCountLimit, int totalKeywordCount)
        {
            ExceedsKeywordCountLimit = exceedsKeywordCountLimit;
            TotalKeywordCount = totalKeywordCount;
        }
    }
}
