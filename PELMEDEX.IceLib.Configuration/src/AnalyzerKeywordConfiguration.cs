using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Exposes editable analyzer keyword configuration in 3.0 and 3.1 and 3.5 and 4.0.
	/// </summary>
	public class AnalyzerKeywordConfiguration :
		EditableListConfigurationObject <AnalyzerKeywordConfiguration.Property>
    {
        /// <summary>
        /// Reported by Language whenever the cached attribute is missing or empty, so a new keyword
        /// reads as en-US until SetLanguage is called.
        /// </summary>
        private const string _DefaultLanguage = "en-US";
        /// <summary>
        /// Server function queried by GetSupportedAnalyzerLanguages; the name must match the server
        /// side exactly.
        /// </summary>
        private const string _CheckKeywordSupportedLanguagesFunctionName = "CheckKeywordSupportedLanguages";
        /// <summary>
        /// Parameter key sent with that function; its value is the lower-case text "true" or
        /// "false".
        /// </summary>
        private const string _GetAllLanguagesParameterName = "get_all_languages";

        /// <summary>
        /// Reassigned only by the CacheData setter; SetLanguage writes attributes into the current
        /// instance.
        /// </summary>
        AnalyzerKeywordConfigurationCacheData _CacheData;

        /// <summary>
        /// The editable base also needs the manager, taken from the cache data, so cacheData must
        /// be non-null.
        /// </summary>
        internal AnalyzerKeywordConfiguration(
            AnalyzerKeywordConfigurationCacheData cacheData)
            : base(
                cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
        }

        /// <summary>
        /// Typed access for internal callers, avoiding a cast of the ICacheData from CacheData.
        /// </summary>
        internal AnalyzerKeywordConfigurationCacheData AnalyzerKeywordConfigurationCacheData
        {
            get
            {
                return _CacheData;
            }
        } // AnalyzerKeywordConfigurationCacheData property

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // Locks the outgoing instance, not the incoming one; a wrong cache data type fails
                // the cast with InvalidCastException.
                lock (_CacheData)
                {
                    _CacheData = (AnalyzerKeywordConfigurationCacheData)value;
                } 
            }
        }

        /// <summary>
        /// Gets the language associated to this keyword.
        /// </summary>
        public string Language
        {
            get
            {
                string language;
                // TryGetValue leaves language null when the key is absent, which the check below
                // treats the same as an empty value.
                _CacheData.Attributes.TryGetValue("language", out language);

                // Example: no "language" attribute, or "", returns "en-US"; "de-DE" is returned as
                // stored, without validation.
                if (string.IsNullOrEmpty(language))
                {
                    language = _DefaultLanguage;
                }

                return language;
            }
        }

        /// <summary>
        /// Gets the property object for the UserWords.
        /// </summary>
        public GeneralConfigurationProperty <Property, Collection <string>> UserWords
        {
            // Looked up on each access, so after CacheData is replaced this returns the new
            // instance's property object.
            get { return _CacheData.GetPropertyValue <GeneralConfigurationProperty <Property, Collection <string>>>(Property.UserWords); }
        }

        /// <summary>
        /// Gets the property object for the UserAntiWords.
        /// </summary>
        public GeneralConfigurationProperty <Property, Collection <string>> UserAntiWords
        {
            get { return _CacheData.GetPropertyValue <GeneralConfigurationProperty <Property, Collection <string>>>(Property.UserAntiWords); }
        }

        /// <summary>
        /// Gets the property object for the UserPronunciations.
        /// </summary>
        public GeneralConfigurationProperty <Property, Collection <string>> UserPronunciations
        {
            get { return _CacheData.GetPropertyValue <GeneralConfigurationProperty <Property, Collection <string>>>(Property.UserPronunciations); }
        }

        /// <summary>
        /// Gets the property object for the UserAntiPronunciations.
        /// </summary>
        public GeneralConfigurationProperty <Property, Collection <string>> UserAntiPronunciations
        {
            get { return _CacheData.GetPropertyValue <GeneralConfigurationProperty <Property, Collection <string>>>(Property.UserAntiPronunciations); }
        }

        /// <summary>
        /// Gets the property object for the MinimumConfidenceThreshold.
        /// </summary>
        public GeneralConfigurationProperty <Property, float> MinimumConfidenceThreshold
        {
            // Like the other properties, this object carries its own IsValidImpl, which IsValid
            // below calls.
            get { return _CacheData.GetPropertyValue <GeneralConfigurationProperty <Property, float>>(Property.MinimumConfidenceThreshold); }
        }

        /// <summary>
        /// Gets the property object for the CustomerScore.
        /// </summary>
        public GeneralConfigurationProperty <Property, int> CustomerScore
        {
            get { return _CacheData.GetPropertyValue <GeneralConfigurationProperty <Property, int>>(Property.CustomerScore); }
        }

        /// <summary>
        /// Gets the property object for the AgentScore.
        /// </summary>
        public GeneralConfigurationProperty <Property, int> AgentScore
        {
            get { return _CacheData.GetPropertyValue <GeneralConfigurationProperty <Property, int>>(Property.AgentScore); }
        }

        /// <summary>
        /// Gets the list of properties that have changed since the configuration was last committed.
        /// </summary>
        public ReadOnlyCollection <Property> PropertiesChanged
        {
            // A read-only view over the live list: it reflects later changes but cannot be used to
            // edit them.
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }

        /// <summary>
        /// Checks stop at the first failure, in declaration order, so validationIssue holds only
        /// the first problem found; a new property needs its own step here to be validated.
        /// </summary>
        internal override Boolean IsValid(out Validator validationIssue)
        {
            // is base class valid?
            if (base.IsValid(out validationIssue) == true)
            {
                // is UserWords property valid?
                if (UserWords.IsValidImpl(out validationIssue) == true)
                {
                    // is UserAntiWords property valid?
                    if (UserAntiWords.IsValidImpl(out validationIssue) == true)
                    {
                        // is UserPronunciations property valid?
                        if (UserPronunciations.IsValidImpl(out validationIssue) == true)
                        {
                            // is UserAntiPronunciations property valid?
                            if (UserAntiPronunciations.IsValidImpl(out validationIssue) == true)
                            {
                                // is MinimumConfidenceThreshold property valid?
                                if (MinimumConfidenceThreshold.IsValidImpl(out validationIssue) == true)
                                {
                                    // is CustomerScore property valid?
                                    if (CustomerScore.IsValidImpl(out validationIssue) == true)
                                    {
                                        // is AgentScore property valid?
                                        if (AgentScore.IsValidImpl(out validationIssue) == true)
                                        {
                                            // all is well!
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // something is NOT valid
            return false;
        }

        /// <summary>
        /// Commits changes to the server.
        /// </summary>
        public override void Commit()
        {
            // Keywords cannot be committed on their own; this always throws, with a localized
            // message loaded from the session.
            throw new NotSupportedException(Localization.LoadString(this.CacheData.ConfigurationManager.Session,
                                                                      "SUB_ENTRY_COMMIT_NOT_SUPPORTED"));
        }

        /// <summary>
        /// Sets the language associated to this keyword.
        /// </summary>
        /// <param name="language">The language code.</param>
        public void SetLanguage(string language)
        {
            // Null and empty are rejected here; any other string is stored as is, without checking
            // it is a real culture.
            Guard.ArgumentNotNullOrEmptyString(language, "language");

            // Only a keyword not yet saved may change language, since the language is tied to the
            // object's id.
            if (!_CacheData.IsNewObject)
            {
                // If it is not a new object we will not allow the user to change changing language because
                // the id will be different.
                throw new NotSupportedException(Localization.LoadString(_CacheData.ConfigurationManager.Session,
                    "KEYWORD_MODIFY_LANGUAGE_NOT_SUPPORTED"));
            }

            // Stored as an attribute, not a tracked property, so it is not added to
            // PropertiesChanged.
            _CacheData.SetAttribute("language", language);
        }

        private static ExecuteFunctionParameters GetSupportedAnalyzerLanguagesParameters(bool getAllLanguages)
        {
            ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();
            // bool.ToString gives "True" or "False"; lower-casing sends "true" or "false", the
            // form the server function is given.
            parameters.AddParameterValues(_GetAllLanguagesParameterName, new string[] { getAllLanguages.ToString().ToLower() });
            return parameters;
        }

        /// <summary>
        /// Gets the languages supported by the analyzer.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <returns>The supported languages.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public static ReadOnlyCollection<CultureInfo> GetSupportedAnalyzerLanguages(ConfigurationManager configurationManager)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");

            // Called with Property as a type argument only; the "1" and null arguments are passed
            // through unchanged.
            ExecuteFunctionHelper<Property> helper = new ExecuteFunctionHelper<Property>(configurationManager,
                _CheckKeywordSupportedLanguagesFunctionName, "1", null);
            // False asks the server for its analyzer languages rather than all languages.
            IDictionary<string, ExecuteFunctionResult> results = helper.Execute(GetSupportedAnalyzerLanguagesParameters(false));

            List<CultureInfo> languages = new List<CultureInfo>();
            // The loop exits after the first entry, so if the server returns several results the
            // rest are ignored; with none, an empty list is returned.
            foreach (KeyValuePair<string, ExecuteFunctionResult> result in results)
            {
                foreach (string languageCode in result.Value.Values)
                {
                    try
                    {
                        // A code that CultureInfo cannot parse is skipped with a warning, so one
                        // bad entry does not fail the whole call.
                        languages.Add(new CultureInfo(languageCode));
                    }
                    catch
                    {
                        TraceTopics.Configuration.warning("Could not parse language '{}' into a CultureInfo.", languageCode);
                    }
                }

                // Only the first result is read.
                break;
            }

            // Wrapped read-only so callers cannot add or remove languages from the returned list.
            return new ReadOnlyCollection<CultureInfo>(languages);
        }

        #region Rights

        /// <summary>
        /// Collection of commonly used queries.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the admin rights filter.
            /// </summary>
            public static RightsQueryFilter<AnalyzerKeywordConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the view rights filter.
            /// </summary>
            public static RightsQueryFilter<AnalyzerKeywordConfiguration> View { get; private set; }

            static Rights()
            {
                // Both filters use the generic right names; built once when Rights is first
                // touched.
                Admin = new RightsQueryFilter<AnalyzerKeywordConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<AnalyzerKeywordConfiguration> { Xml = "ViewRight" };
            } // static Rights
        } // class Rights

        #endregion

        #region Configuration Properties

        /// <summary>
        /// Configuration properties for an analyzer keyword.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// User words
            /// </summary>
            UserWords,

            /// <summary>
            /// User anti words
            /// </summary>
            UserAntiWords,

            /// <summary>
            /// User pronunciations
            /// </summary>
            UserPronunciations,

            /// <summary>
            /// User anti pronunciations
            /// </summary>
            UserAntiPronunciations,

            /// <summary>
            /// Minimum confidence threshold
            /// </summary>
            MinimumConfidenceThreshold,

            /// <summary>
            /// Customer score
            /// <remarks>Only available in configuration version 2.0</remarks>
            /// </summary>
            CustomerScore,

            /// <summary>
            /// Agent score
            /// <remarks>Only available in configuration version 2.0</remarks>
            /// </summary>
            AgentScore,

            /// <summary>
            /// System internal name of the configuration object.
            /// </summary>
            DisplayName,

            /// <summary>
            /// ID of the object.
            /// </summary>
            Id
        } // Property Enum
        #endregion
    }
}
