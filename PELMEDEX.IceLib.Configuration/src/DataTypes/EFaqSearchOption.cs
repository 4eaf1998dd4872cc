namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Specifies the type of words to be searched.
	/// </summary>
	public enum EFaqSearchOption
	{
		/// <summary>
		/// Indicates no restrictions on the type of search words included in the search.
		/// </summary>
		All = 0,

		/// <summary>
		/// Ignores any stopwords.
		/// </summary>
		/// <remarks>
		/// Stopwords are words that are considered non-essential search valid words, such as "the" and "a."
		/// During the indexing process, stopwords are considered spoken language filler, and are removed from
		/// the actual index.
		/// </remarks>
		Generous = 1,

		/// <summary>
		/// Indicates that only the best search words will considered in the search.
		/// </summary>
		/// <remarks>
		/// An example of a best word would a word that occurs frequently in the search document set and only
		/// infrequently in the documents in the search document set as a whole.
		/// </remarks>
		Best = 2,

		/// <summary>
		/// Indicates that all the words in the search will be considered, including all the best and general
		/// words.
		/// </summary>
		Strict = 3
	}
}
