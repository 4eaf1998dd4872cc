using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// AnalyzerKeywordSet configuration list class
	/// </summary>
	public class AnalyzerKeywordSetConfigurationList : EditableConfigurationList<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property>
	{
		#region Constructors

		/// <summary>
		/// Constructs an instance of AnalyzerKeywordSetConfigurationList.
		/// </summary>
		/// <param name="configurationManager">Parent ConfigurationManager</param>
		public AnalyzerKeywordSetConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
			// The watcher is created with no parent and registered as a child of this list's
			// watcher, so the start and stop calls below all share one instance; IsCaching and
			// IsWatching checks rely on it being the same object.
			_KeywordListWatcher = new ConfigurationList<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>.ConfigurationWatcher(null);

			_ConfigurationWatcher.ChildWatchers.Add(_KeywordListWatcher);

			// This private keyword list backs CreateAnalyzerKeyword; it is not handed out, so
			// keywords created through this set share the same ConfigurationManager.
			_AnalyzerKeywordConfigurationList = new AnalyzerKeywordConfigurationList(configurationManager);

			// May come back null; every caching and watching method checks for that and only logs
			// a warning instead of touching the child cache.
			_KeywordsConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<AnalyzerKeywordSetConfiguration.Property>(
				AnalyzerKeywordSetConfiguration.Property.Keywords);
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// The constant containing the function name for the function to preview changes to
		/// a keywords.
		/// </summary>
		private const string _GetKeywordAccuracyFunction = "PreviewKeywordRuntime";

		/// <summary>
		/// The constant containing the XML name for the UserKeywordName tag.
		/// </summary>
		private const string _KeywordNameParameter = "KeywordName";

		/// <summary>
		/// The constant containing the XML name for the UserKeywordWords tag.
		/// </summary>
		private const string _KeywordUserWordsParameter = "KeywordUserWords";

		/// <summary>
		/// The constant containing the XML name for the UserKeywordPronunciations tag.
		/// </summary>
		private const string _KeywordUserPronunciationsParameter = "KeywordUserPronunciations";

		/// <summary>
		/// The constant containing the XML name for the UserKeywordAntiWords tag.
		/// </summary>
		private const string _KeywordUserAntiWordsParameter = "KeywordUserAntiWords";

		/// <summary>
		/// The constant containing the XML name for the KeywordUserAntiPronunciations tag.
		/// </summary>
		private const string _KeywordUserAntiPronunciationsParameter = "KeywordUserAntiPronunciations";

		/// <summary>
		/// The constant containing the XML name for the AccuracyIndex tag.
		/// </summary>
		private const string _AccuracyIndexAttribute = "AccuracyIndex";

		/// <summary>
		/// GetKeywordSetKeywordCount function name.
		/// </summary>
		private const string _GetKeywordCountInformationFunction = "GetKeywordCountInformation";

		/// <summary>
		/// The xml attribute for the GroupResultsBy attribute.
		/// </summary>
		private const string _GroupResultsByAttribute = "id";

		/// <summary>
		/// The xml attribute for the KeywordCountLimit attribute.
		/// </summary>
		private const string _KeywordCountLimitAttribute = "keyword_count_limit";

		/// <summary>
		/// The xml attribute for the ExceedsLimit attribute.
		/// </summary>
		private const string _ExceedsLimitAttribute = "exceeds_limit";

		/// <summary>
		/// The xml attribute for the Count attribute.
		/// </summary>
		private const string _CountAttribute = "count";

		/// <summary>
		/// Child property watcher for the union of all keywords from this keyword set.
		/// </summary>
		private readonly IConfigurationWatcher<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> _KeywordListWatcher;

		/// <summary>
		/// Sub-object map describing the Keywords property.
		/// </summary>
		private readonly ConfigurationSubObjectMap _KeywordsConfigurationSubObjectMap;

		/// <summary>
		/// Always use the returned object through the get property. This is because it should
		/// not be useable outside of this class.
		/// </summary>
		private readonly AnalyzerKeywordConfigurationList _AnalyzerKeywordConfigurationList;

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates an instance of an AnalyzerKeywordConfiguration.
		/// </summary>
		/// <returns> Returns an instance of an AnalyzerKeywordConfiguration. </returns>
		public AnalyzerKeywordConfiguration CreateAnalyzerKeyword()
		{
			return _AnalyzerKeywordConfigurationList.CreateObject();
		}

		/// <summary>
		/// Used to determine the overall accuracy to detect the keywords in the KeywordSetId.
		/// </summary>
		/// <param name="keywordId"> The keyword for the analyze keyword settings that you want
		/// to call GetKeywordAccuracy for. </param>
		/// <param name="words"> Keyword words.  Set to null, Nothing, or Nothing.for
		/// none. </param>
		/// <param name="pronunciations"> Keyword pronunciations.  Set to null, Nothing, or
		/// Nothing.for none. </param>
		/// <param name="antiWords"> Anti-keyword words.  Set to null, Nothing, or Nothing.for
		/// none. </param>
		/// <param name="antiWordPronunciations"> Anti-keyword pronunciations.  Set to null,
		/// Nothing, or Nothing.for none. </param>
		/// <param name="language"> Language for the keywords. </param>
		/// <returns> This returns a float value representing the accuracy that the
		/// AnalyzerKeywords in the keywords collection are identified given the
		/// conditions specified with the words and antiWords collections. </returns>
		public float GetKeywordAccuracy(string keywordId,
			Collection<string> words, 
			Collection<string> pronunciations,
			Collection<string> antiWords,
			Collection<string> antiWordPronunciations,
			string language)
		{
			// Stays 0 when the server reply has no AccuracyIndex entry or that entry has no
			// values, so 0 can mean either "no data" or a real zero accuracy.
			float returnValue = 0.0f;

			ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();

			parameters.AddParameterValues(_KeywordNameParameter, keywordId);

			// A null collection leaves the parameter out entirely, while an empty collection still
			// sends the parameter with no values; the server can tell the two apart.
			if (words != null)
			{
				List<string> keywordUserWords = new List<string>(words);
				parameters.AddParameterValues(_KeywordUserWordsParameter, keywordUserWords.ToArray());
			}

			if (pronunciations != null)
			{
				List<string> keywordUserPronunciations = new List<string>(pronunciations);
				parameters.AddParameterValues(_KeywordUserPronunciationsParameter, keywordUserPronunciations.ToArray());
			}

			//We can have a null value for the anti_word section, so we need to check
			//for this potential value before passing it along.
			if (antiWords != null)
			{
				List<string> keywordUserAntiWords = new List<string>(antiWords);
				parameters.AddParameterValues(_KeywordUserAntiWordsParameter, keywordUserAntiWords.ToArray());
			}

			//We can have a null value for the anti_pronunciation section, so we need to check
			//for this potential value before passing it along.
			if (antiWordPronunciations != null)
			{
				List<string> keywordUserAntiWordPronunciations = new List<string>(antiWordPronunciations);
				parameters.AddParameterValues(_KeywordUserAntiPronunciationsParameter, keywordUserAntiWordPronunciations.ToArray());
			}

			// The language is always sent, even when null or empty.
			parameters.AddParameterValues("language", language);

			var executeFunction = new ExecuteFunctionHelper<AnalyzerKeywordSetConfiguration.Property>(ConfigurationManager, _GetKeywordAccuracyFunction, null);

			try
			{
				var results = executeFunction.Execute(parameters);

				ExecuteFunctionResult result;
				if (results.TryGetValue(_AccuracyIndexAttribute, out result))
				{
					// Only the first value is used, parsed with the invariant culture so a reply
					// such as "0.85" reads the same on machines that use a comma as the decimal
					// separator. A value that is not a number throws here and is rethrown after
					// the warning below.
					returnValue = result.Values.Select(value => Single.Parse(value, CultureInfo.InvariantCulture)).FirstOrDefault();
				}
			}
			catch
			{
				TraceTopics.Configuration.warning("The execute function call to get the accuracy value for {} failed", keywordId);
				// The exception is rethrown unchanged; the trace only records which keyword
				// failed.
				throw;
			}

			return returnValue;
		}


		/// <summary>
		/// Used to determine the keyword set keyword count.
		/// </summary>
		/// <param name="configurationManager">ConfigurationManager instance</param>
		/// <param name="keywordSets">IEnumerable of keywords and channels.</param>
		/// <exception cref="System.ArgumentNullException">Occurs when no ConfigurationManager instance is given</exception>
		/// <returns> KeywordCountInformation object containg keyword limit and keyword counts for the specified languages </returns>
		public static KeywordCountInformation GetKeywordCountInformation(ConfigurationManager configurationManager, IEnumerable<AnalyzerKeywordSetChannelRelationship> keywordSets)
		{
			Guard.ArgumentNotNull(configurationManager, "configurationManager");

			var parameters = new ExecuteFunctionParameters();
			// A null sequence is treated like an empty one, so the function is still called with
			// no parameters and the server returns only the overall limit.
			if (keywordSets != null)
			{
				foreach (var keywordSetChannelMap in keywordSets)
				{
					// Each keyword set id becomes the parameter name and its channel the value, so
					// a set listed twice adds a second value under the same name.
					parameters.AddParameterValues(keywordSetChannelMap.KeywordSetId.Id, keywordSetChannelMap.Channel.ToString());
				}
			}

			KeywordCountInformation returnValue = null;

			// Results are grouped by the "id" attribute, so each key in the reply is either empty,
			// for the overall limit, or a culture name.
			var executeFunction = new ExecuteFunctionHelper<AnalyzerKeywordSetConfiguration.Property>(configurationManager, _GetKeywordCountInformationFunction, _GroupResultsByAttribute);

			try
			{
				int keywordCountLimit = 0;
				var languageKeywordCounts = new Dictionary<CultureInfo, KeywordCount>();

				var results = executeFunction.Execute(parameters);

				foreach (var languageResults in results)
				{
					string stringValue = null;

					//the root client configuration doesn't have a language attribute
					if (string.IsNullOrEmpty(languageResults.Key))
					{
						if (languageResults.Value.Attributes.TryGetValue(_KeywordCountLimitAttribute, out stringValue))
						{
							if (!Int32.TryParse(stringValue, out keywordCountLimit))
							{
								TraceTopics.Configuration.warning("There was an error converting {} to an int.", stringValue);
							}
						}
						else
						{
							TraceTopics.Configuration.warning("The key {} was not found.", _KeywordCountLimitAttribute);
						}
					}
					else
					{
						// Throws CultureNotFoundException for a key that is not a valid culture
						// name; that is caught below, traced and rethrown.
						var language = new CultureInfo(languageResults.Key);

						bool exceedsLimit = false;
						int count = 0;

						if (languageResults.Value.Attributes.TryGetValue(_ExceedsLimitAttribute, out stringValue))
						{
							if (!Boolean.TryParse(stringValue, out exceedsLimit))
							{
								TraceTopics.Configuration.warning("There was an error converting {} to a bool.", stringValue);
							}
						}
						else
						{
							TraceTopics.Configuration.warning("The key {} was not found.", _ExceedsLimitAttribute);
						}

						if (languageResults.Value.Attributes.TryGetValue(_CountAttribute, out stringValue))
						{
							if (!Int32.TryParse(stringValue, out count))
							{
								TraceTopics.Configuration.warning("There was an error converting {} to an int.", stringValue);
							}
						}
						else
						{
							TraceTopics.Configuration.warning("The key {} was not found.", _CountAttribute);
						}

						// Missing or unparsable attributes fall back to false and 0 rather than
						// failing the whole call.
						var keywordCount = new KeywordCount(exceedsLimit, count);

						// Dictionary.Add throws if the server returns the same culture twice.
						languageKeywordCounts.Add(language, keywordCount);
					}
				}

				returnValue = new KeywordCountInformation(keywordCountLimit, languageKeywordCounts);
			}
			catch (Exception e)
			{
				// The keyword sets are traced as one comma-separated list so the failing request
				// can be identified.
				TraceTopics.Configuration.warning("The execute function call to get the keyword count information value for {} failed", StreamHelpers.TraceCollection(string.Empty, keywordSets, ", "), e);
				throw;
			}

			return returnValue;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Used to append xml to the search definitions that will be sent to the server. The xml would contain instructions describing the details
		/// of the query.  This is intended for use by families like the Config.IVR, but are not exposed to the user.
		/// </summary>
		/// <param name="settings">An instance of QuerySettings that describes the query.</param>
		/// <param name="xmlWriter">An instance of an XmlWriter that is being used to write the xml of the query.</param>
		internal override void ConstructSearchDefinitionsXmlWriterBody(QuerySettings<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> settings,
			System.Xml.XmlWriter xmlWriter)
		{
			//We call in first because we need the classes that this class inherits from, to be
			//allowed to add their own data to the xmlWriter.
			base.ConstructSearchDefinitionsXmlWriterBody(settings, xmlWriter);

			//Now we need the 'Keywords' tag, so we cast it.
			var analyzerSettings =
				settings as HierarchicalQuerySettings<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property, AnalyzerQueryChildrenSettings>;

			//We need to make sure that: (1) cast succeeded, (2) the PropertiesInQuery contains the Keywords enumeration and (3) the Keyword subquery
			//is not null.
			if (analyzerSettings != null)
			{
				if ((analyzerSettings.PropertiesInQuery.Contains(AnalyzerKeywordSetConfiguration.Property.Keywords)) && (analyzerSettings.ChildQueries != null)
				   && (analyzerSettings.ChildQueries.Keyword != null))
				{
					// A new list is created for each call just to write the child query; it does
					// not use the private keyword list field.
					var analyzerKeywordConfigurationList = new AnalyzerKeywordConfigurationList(ConfigurationManager);

					IDictionary<string, string> parameters = null;
					// The language parameter is only sent when the child query names one;
					// otherwise the server default applies.
					if (!string.IsNullOrEmpty(analyzerSettings.ChildQueries.Keyword.Language))
					{
						parameters = new Dictionary<string, string> { { "language", analyzerSettings.ChildQueries.Keyword.Language } };
					}

					analyzerKeywordConfigurationList.SearchDefinitionsIntoXmlWriter(analyzerSettings.ChildQueries.Keyword, parameters, xmlWriter);
				}
			}
		}

		/// <summary>
		/// Tells this object that it needs to start caching information on children for the query described in the querySettings.  This object has to
		/// figure out what children objects will need to be cached and perform the appropriate calls.
		/// </summary>
		/// <param name="settings">An instance of QuerySettings describing the current query.</param>
		internal override void StartCachingChildren(QuerySettings<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> settings)
		{
			var querySetting = settings as HierarchicalQuerySettings<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property, AnalyzerQueryChildrenSettings>;

			// Children are cached only when the query asks for Keywords and supplies a keyword
			// child query; otherwise nothing is started and the stop methods find nothing to undo.
			if (querySetting != null
				&& querySetting.PropertiesInQuery.Contains(AnalyzerKeywordSetConfiguration.Property.Keywords)
				&& querySetting.ChildQueries != null
				&& querySetting.ChildQueries.Keyword != null)
			{
				if (_KeywordsConfigurationSubObjectMap != null)
				{
					var configurationObjectCache = ConfigurationManager.GetConfigurationListCache<AnalyzerKeywordConfiguration,
						AnalyzerKeywordConfiguration.Property>(_KeywordsConfigurationSubObjectMap.SubObjectAdminObjectType);

					configurationObjectCache.StartCaching(_KeywordListWatcher);
				}
				else
				{
					TraceTopics.Configuration.warning("Could not determine SubObject information for Keywords property.");
				}
			}
		}

		/// <summary>
		/// Tells this object that it needs to stop caching information on children.
		/// </summary>
		internal override void StopCachingChildren()
		{
			if (_KeywordsConfigurationSubObjectMap != null)
			{
				var configurationObjectCache = ConfigurationManager.GetConfigurationListCache<AnalyzerKeywordConfiguration,
					AnalyzerKeywordConfiguration.Property>(_KeywordsConfigurationSubObjectMap.SubObjectAdminObjectType);

				// Checking first lets StopCachingChildren be called without a matching start.
				if (configurationObjectCache.IsCaching(_KeywordListWatcher))
				{
					configurationObjectCache.StopCaching(_KeywordListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for Keywords property.");
			}
		}

		/// <summary>
		/// Tells this object that it needs to start watching changes for children of this object for the query described in the querySettings.  This
		/// object has to figure out what children objects will need to be watched and perform the appropriate calls.
		/// </summary>
		/// <param name="settings">An instance of QuerySettings describing the current query.</param>
		internal override void StartWatchingChildren(QuerySettings<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> settings)
		{
			var querySetting = settings as HierarchicalQuerySettings<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property, AnalyzerQueryChildrenSettings>;

			if (querySetting != null
				&& querySetting.PropertiesInQuery.Contains(AnalyzerKeywordSetConfiguration.Property.Keywords)
				&& querySetting.ChildQueries != null
				&& querySetting.ChildQueries.Keyword != null)
			{
				if (_KeywordsConfigurationSubObjectMap != null)
				{
					var configurationObjectCache = ConfigurationManager.GetConfigurationListCache<AnalyzerKeywordConfiguration,
						AnalyzerKeywordConfiguration.Property>(_KeywordsConfigurationSubObjectMap.SubObjectAdminObjectType);

					// Only the keyword properties the child query asks for are watched.
					configurationObjectCache.StartWatching(_KeywordListWatcher, querySetting.ChildQueries.Keyword.PropertiesInQuery);
				}
				else
				{
					TraceTopics.Configuration.warning("Could not determine SubObject information for Keywords property.");
				}
			}
		}

		/// <summary>
		/// Tells this object that it needs to stop watching changes for children of this object.
		/// </summary>
		internal override void StopWatchingChildren()
		{
			if (_KeywordsConfigurationSubObjectMap != null)
			{
				var configurationObjectCache = ConfigurationManager.GetConfigurationListCache<AnalyzerKeywordConfiguration,
					AnalyzerKeywordConfiguration.Property>(_KeywordsConfigurationSubObjectMap.SubObjectAdminObjectType);

				// Checking first lets StopWatchingChildren be called without a matching start.
				if (configurationObjectCache.IsWatching(_KeywordListWatcher))
				{
					configurationObjectCache.StopWatching(_KeywordListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for Keywords property.");
			}
		}

		/// <summary>
		/// Creates an instance of QuerySettings for analyzer keyword sets.
		/// </summary>
		/// <returns>An instance of QuerySettings that can be used to specify how to query for Configuration objects.</returns>
		public HierarchicalQuerySettings<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property, AnalyzerQueryChildrenSettings> CreateQuerySettings()
		{
			return new HierarchicalQuerySettings<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property, AnalyzerQueryChildrenSettings>();
		}

		/// <summary>
		/// Creates and instance of AnalyzerKeywordQuerySettings.
		/// </summary>
		/// <returns>An instance of QuerySettings for analyzer keywords.</returns>
		public QuerySettings<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> CreateKeywordQuerySettings()
		{
			var analyzerKeywordList = new AnalyzerKeywordConfigurationList(ConfigurationManager);

			return analyzerKeywordList.CreateQuerySettings();
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Child CreateObjectImpl.
		/// </summary>
		/// <returns>returns the type of object requested.</returns>
		internal override AnalyzerKeywordSetConfiguration CreateObjectImpl()
		{
			return Create<AnalyzerKeywordSetConfigurationCacheData>();
		}

		#endregion
	}
}
