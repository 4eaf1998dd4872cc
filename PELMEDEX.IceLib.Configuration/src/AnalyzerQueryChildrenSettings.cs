using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// This is the analyzer keyword set class that supplies child settings for analyzer keyword set queries.
	/// </summary>
	public class AnalyzerQueryChildrenSettings : QueryChildrenSettings<AnalyzerKeywordSetConfiguration.Property>
	{
		#region Private Fields

		/// <summary>
		/// SyncRoot object for the class.
		/// </summary>
		private readonly object _SyncRoot = new object();

		/// <summary>
		/// The backing store for the Keyword child QuerySettings object.
		/// </summary>
		private QuerySettings<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> _Keywords;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a QuerySettings object used to filter the search results.  Setting this property
		/// implicitly adds the inner class AnalyzerKeywordSetConfiguration.Property.Keywords to the query and tells the server
		/// to only return the specified properties of AnalyzerKeyword configuration objects.
		/// </summary>
		public QuerySettings<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> Keyword
		{
			// Reads and writes go through a lock so the reference swap is atomic across threads;
			// the QuerySettings object itself is not protected by this lock.
			get { lock (_SyncRoot) { return _Keywords; } }
			set { lock (_SyncRoot) { _Keywords = value; } }
		}

		/// <summary>
		/// This is the language that the keywords will be returned in. 
		/// </summary>
		[Obsolete("Language is no longer supported here, use Keyword.SetLanguageToRetrieve(), Keyword.SetLanguageToRetrieveToAll() or Keyword.SetLanguageToRetrieveToDefault() instead.")]
		public string Language { get; set; }

		#endregion

		#region Internal Methods

		/// <summary>
		/// This method should remove any items recognized as CHILD properties, because the configuration list that corresponds to the root names expects
		/// to receive all valid ComplexProperty ParentProperty values.
		/// </summary>
		/// <param name="items">A collection of properties.</param>
		/// <returns>A new Collection with any inner objects removed.</returns>
		internal override ReadOnlyCollection<AnalyzerKeywordSetConfiguration.Property> FilterOutChildObjects(ReadOnlyCollection<AnalyzerKeywordSetConfiguration.Property> items)
		{
			// Works on a copy, so the caller's collection is never changed. Keywords is dropped
			// because the parent list expects only its own properties, while the keyword child
			// query is sent separately. List.Remove only drops the first match, so a duplicate
			// Keywords entry would stay.
			var returnList = new List<AnalyzerKeywordSetConfiguration.Property>(items);

			returnList.Remove(AnalyzerKeywordSetConfiguration.Property.Keywords);

			return returnList.AsReadOnly();
		}

		#endregion

		#region Internal Constructors

		/// <summary>
		/// This constructor is used by the internal clone constructor.  It allows us to create a new object of this type without calling its PUBLIC CONSTRUCTOR.
		/// </summary>
		internal AnalyzerQueryChildrenSettings(AnalyzerQueryChildrenSettings source)
		{
			// The keyword query is cloned so that changing the copy's child query does not affect
			// the source; a null query stays null.
			Keyword = source.Keyword != null ? source.Keyword.Clone() : null;
			// The obsolete Language value is still copied so clones keep it.
			Language = source.Language;
		}

		#endregion
		
		#region Public Constructors

		/// <summary>
		/// This is used to construct an empty AnalyzerQueryChildrenSettings object.
		/// </summary>
		public AnalyzerQueryChildrenSettings()
		{
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Creates a deep copy of this query children settings object.
		/// </summary>
		/// <returns>A deep copy of the current object.</returns>
		internal override QueryChildrenSettings<AnalyzerKeywordSetConfiguration.Property> Clone()
		{
			return new AnalyzerQueryChildrenSettings(this);
		}

		#endregion
	}
}
