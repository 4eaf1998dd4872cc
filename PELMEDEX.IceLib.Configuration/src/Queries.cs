using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.ComponentModel;
using System.Linq;

using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains settings for a query.
    /// </summary>
    public class QuerySettings<TConfigurationObject, TPropertyEnum> where TConfigurationObject : ConfigurationObject where TPropertyEnum : struct
    {
        /// <summary>
        /// The limit sentinels are negative so they cannot clash with real counts, because
        /// SetResultCountLimit(int) rejects negative values.
        /// </summary>
        private const int _ResultLimitUnlimited = -1;
        private const int _ResultLimitDynamic = -2;

        /// <summary>
        /// These drive the dynamic limit. More than 5 requested properties caps the results at 300.
        /// Five or fewer leaves them uncapped.
        /// </summary>
        private const int _DefaultDynamicResultsCount = 300;
        private const int _DefaultDynamicPropertyLimit = 5;

        private const string _DefaultLanguage = "en-US";
        private const string _AllLanguages = "*";

        /// <summary>
        /// A new instance starts with the dynamic limit until a setter changes it.
        /// </summary>
        private int _ResultCountLimit = _ResultLimitDynamic;

        private FilterDefinition<TConfigurationObject, TPropertyEnum> _FilterDefinition;
        SortDefinition<TPropertyEnum> _SortDefinition;
        private List<TPropertyEnum> _PropertiesInQuery;

        private IEnumerable<RightsQueryFilter<TConfigurationObject>> _RightsFilters;

        private readonly object _SyncRoot = new object();

        private QueryFlags _Flags;

        private string _language;
        private bool _GetInheritedDetailsFlag;
        private int _StartAtRecordNumber;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public QuerySettings() {
            // Each setter turns null into its default. The filter becomes a wildcard, the sort
            // uses the display or Id property, the properties become Id plus display if sortable,
            // and the rights become View.
            SetFilterDefinition((FilterDefinition<TConfigurationObject, TPropertyEnum>)null);
            SetSortOrder((SortDefinition<TPropertyEnum>)null);
            SetPropertiesToRetrieve((TPropertyEnum[])null);
            SetRightsFilterToView();
            SetLanguageToRetrieve(null);
            SetInheritedDetailsFlag(false);
            SetStartAtRecordNumber(0);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source">Source to copy structures from</param>
        internal QuerySettings(QuerySettings<TConfigurationObject, TPropertyEnum> source)
        {
            // The source is locked while its fields are copied into this new instance.
            source.CopySettingsToTarget(this);
        }

        internal void CopySettingsToTarget(QuerySettings<TConfigurationObject, TPropertyEnum> target)
        {
            lock (_SyncRoot)
            {
                // The filter and sort are cloned, and the property and rights lists are copied
                // into new lists, so a later change to either instance does not reach the other.
                target._FilterDefinition = _FilterDefinition.Clone();
                target._SortDefinition = _SortDefinition.Clone();
                target._PropertiesInQuery = new List<TPropertyEnum>();
                target._PropertiesInQuery.AddRange(_PropertiesInQuery);
                target._RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(_RightsFilters);
                target._ResultCountLimit = _ResultCountLimit;
                target._language = _language;
                target._GetInheritedDetailsFlag = _GetInheritedDetailsFlag;
                target._StartAtRecordNumber = _StartAtRecordNumber;
            }
        }

        internal virtual QuerySettings<TConfigurationObject, TPropertyEnum> Clone()
        {
            return new QuerySettings<TConfigurationObject, TPropertyEnum>(this);
        }

        #region Setters

        /// <summary>
        /// Sets the language to use when returning data. Note in multi-language environments, user has to have rights to language of the stored object.
        /// </summary>
        /// <param name="language">Language code. Null or empty string will pick up default language for server.</param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetLanguageToRetrieve(string language)
        {
            lock (_SyncRoot)
            {
                // A null or empty code falls back to "en-US".
                _language = !string.IsNullOrEmpty(language) ? language : _DefaultLanguage;
            }
            return this;
        }

        /// <summary>
        /// Sets the language to use when returning data to all languages.
        /// </summary>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetLanguageToRetrieveToAll()
        {
            lock (_SyncRoot)
            {
                // "*" requests every language.
                _language = _AllLanguages;
            }
            return this;
        }

        /// <summary>
        /// Sets the language to use to its default value.
        /// </summary>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetLanguageToRetrieveToDefault()
        {
            lock (_SyncRoot)
            {
                _language = _DefaultLanguage;
            }
            return this;
        }

        /// <summary>
        /// Sets the inherited details query setting to true or false. Default is false.
        /// </summary>
        /// <param name="getInheritedDetailsFlag"></param>
        /// <returns></returns>
        internal QuerySettings<TConfigurationObject, TPropertyEnum> SetInheritedDetailsFlag(bool getInheritedDetailsFlag)
        {
            lock (_SyncRoot)
            {
                _GetInheritedDetailsFlag = getInheritedDetailsFlag;
            }
            return this;
        }

        /// <summary>
        /// Sets the sorting order to use in the query.
        /// </summary>
        /// <param name="sortProperty">Property to sort on.</param>
        /// <param name="sortDirection">Sort direction.</param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetSortOrder(TPropertyEnum sortProperty, ListSortDirection sortDirection)
        {
            lock (_SyncRoot)
            {
                _SortDefinition = new SortDefinition<TPropertyEnum>(sortProperty, sortDirection);
            }
            return this;
        }

        /// <summary>
        /// Sets the sorting order to use in the query.
        /// </summary>
        /// <param name="sort"></param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetSortOrder(SortDefinition<TPropertyEnum> sort)
        {
            lock (_SyncRoot)
            {
                // With no sort given, results are sorted ascending by the display property when it
                // can be sorted on. Otherwise they are sorted by the Id property.
                if (sort == null)
                {
                    TPropertyEnum idProperty;
                    TPropertyEnum displayProperty;
                    ReadOnlyCollection<TPropertyEnum> sortableProperties = SortDefinition<TPropertyEnum>.SupportedSortProperties;

                    ConfigurationMetadataRegistry.GetIdForProperty(out idProperty, out displayProperty);

                    TPropertyEnum propertyToSort;
                    if (sortableProperties.Contains(displayProperty))
                    {
                        propertyToSort = displayProperty;
                    }
                    else
                    {
                        propertyToSort = idProperty;
                    }

                    _SortDefinition = new SortDefinition<TPropertyEnum>(propertyToSort, ListSortDirection.Ascending);
                }
                else
                {
                    _SortDefinition = sort;
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the properties to retrieve for this query.
        /// </summary>
        /// <param name="properties">Collection of properties to retrieve.</param>
        /// <remarks>If the collection is empty, IceLib will query for all properties</remarks>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetPropertiesToRetrieve(IEnumerable<TPropertyEnum> properties)
        {
            lock (_SyncRoot)
            {
                // A non-null argument is stored with duplicates removed. If that leaves nothing,
                // the list is replaced by Id, plus the display property when it is sortable. The
                // same fallback applies to null.
                if (properties == null || (_PropertiesInQuery = new List<TPropertyEnum>(properties.Distinct())).Count == 0)
                {
                    TPropertyEnum idProperty;
                    TPropertyEnum displayProperty;
                    ReadOnlyCollection<TPropertyEnum> sortableProperties = SortDefinition<TPropertyEnum>.SupportedSortProperties;

                    ConfigurationMetadataRegistry.GetIdForProperty(out idProperty, out displayProperty);

                    _PropertiesInQuery = new List<TPropertyEnum>();
                    _PropertiesInQuery.Add(idProperty);
                    if (sortableProperties.Contains(displayProperty))
                    {
                        _PropertiesInQuery.Add(displayProperty);
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the properties to retrieve for this query.
        /// </summary>
        /// <param name="properties">Properties to retrieve.</param>
        /// <returns></returns>
        /// <remarks>If the collection is empty, IceLib will query for all properties</remarks>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetPropertiesToRetrieve(params TPropertyEnum[] properties)
        {
            lock (_SyncRoot)
            {
                // Null or an empty array gets the same Id-plus-display default as the enumerable
                // overload.
                if (properties == null || properties.Length == 0)
                {
                    TPropertyEnum idProperty;
                    TPropertyEnum displayProperty;
                    ReadOnlyCollection<TPropertyEnum> sortableProperties = SortDefinition<TPropertyEnum>.SupportedSortProperties;

                    ConfigurationMetadataRegistry.GetIdForProperty(out idProperty, out displayProperty);

                    _PropertiesInQuery = new List<TPropertyEnum>();
                    _PropertiesInQuery.Add(idProperty);
                    if (sortableProperties.Contains(displayProperty))
                    {
                        _PropertiesInQuery.Add(displayProperty);
                    }
                }
                else
                {
                    // Distinct drops repeats and keeps the first occurrence of each property, in
                    // the given order.
                    _PropertiesInQuery = new List<TPropertyEnum>(properties.Distinct());
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the properties to retrieve for this query to all properties.
        /// </summary>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetPropertiesToRetrieveToAll()
        {
            lock (_SyncRoot)
            {
                // Every value of the property enum is requested, including the standard
                // properties.
                _PropertiesInQuery = GetAllProperties();
            }
            return this;
        }

        /// <summary>
        /// Sets the rights filter to the specified set of rights.
        /// </summary>
        /// <param name="rights">List of rights to filter on.</param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetRightsFilter(IEnumerable<RightsQueryFilter<TConfigurationObject>> rights)
        {
            lock (_SyncRoot)
            {
                if (rights != null)
                {
                    // Duplicates are removed. An empty sequence gives an empty rights list, while
                    // null falls back to View rights.
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(rights.Distinct());
                }
                else
                {
                    // Calling back into a locked setter is allowed, because the monitor lock is
                    // reentrant on the same thread.
                    SetRightsFilterToView();
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the rights filter to the specified set of rights.
        /// </summary>
        /// <param name="rights">Rights to filter on.</param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetRightsFilter(params RightsQueryFilter<TConfigurationObject>[] rights)
        {
            lock (_SyncRoot)
            {
                if (rights != null)
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(rights.Distinct());
                }
                else
                {
                    SetRightsFilterToView();
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the rights filter to admin rights for the configuration object and query type.
        /// </summary>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetRightsFilterToAdmin()
        {
            lock (_SyncRoot)
            {
                RightsQueryFilter<TConfigurationObject> adminFilter = ConfigurationMetadataRegistry.GetAdminRight<TConfigurationObject, TPropertyEnum>();
                // If no admin right is registered for the object type, the rights list is left
                // empty.
                if (adminFilter != null)
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(new[] { adminFilter });
                }
                else
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>();
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the rights filter to view rights for the configuration object and query type.
        /// </summary>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetRightsFilterToView()
        {
            lock (_SyncRoot)
            {
                RightsQueryFilter<TConfigurationObject> viewFilter = ConfigurationMetadataRegistry.GetViewRight<TConfigurationObject, TPropertyEnum>();
                // If no view right is registered, the rights list is left empty.
                if (viewFilter != null)
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(new[] { viewFilter });
                }
                else
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>();
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the filter condition for the query. Null will do a wildcard match for no constraint.
        /// </summary>
        /// <param name="filter">Filter definition</param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetFilterDefinition(FilterDefinition<TConfigurationObject, TPropertyEnum> filter)
        {
            lock (_SyncRoot)
            {
                if (filter == null)
                {
                    TPropertyEnum idProperty;
                    TPropertyEnum displayProperty;

                    ConfigurationMetadataRegistry.GetIdForProperty(out idProperty, out displayProperty);

                    // A Contains match on the Id property with empty text is the wildcard that
                    // places no constraint on the results.
                    _FilterDefinition = new BasicFilterDefinition<TConfigurationObject, TPropertyEnum>(idProperty, String.Empty, FilterMatchType.Contains);
                }
                else
                {
                    _FilterDefinition = filter;
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the filter condition to filter on a specific property.
        /// </summary>
        /// <param name="filteredProperty">Property to filter on.</param>
        /// <param name="filterValue">Property value to match. </param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetFilterDefinition(TPropertyEnum filteredProperty, object filterValue)
        {
            lock (_SyncRoot)
            {
                _FilterDefinition = new BasicFilterDefinition<TConfigurationObject, TPropertyEnum>(filteredProperty, filterValue);
            }
            return this;
        }

        /// <summary>
        /// Sets the filter condition to filter on a specific property.
        /// </summary>
        /// <param name="filteredProperty">Property to filter on.</param>
        /// <param name="filterValue">Property value to match. </param>
        /// <param name="filterMatchType">Match type for filter values</param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetFilterDefinition(TPropertyEnum filteredProperty, object filterValue, FilterMatchType filterMatchType)
        {
            lock (_SyncRoot)
            {
                _FilterDefinition = new BasicFilterDefinition<TConfigurationObject, TPropertyEnum>(filteredProperty, filterValue, filterMatchType);
            }
            return this;
        }

        /// <summary>
        /// Sets the number of results to retrieve. This cannot be less than zero.
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetResultCountLimit(int count)
        {
            lock (_SyncRoot)
            {
                try
                {
                    // Zero is accepted. The failure is traced and then rethrown unchanged.
                    Guard.ArgumentIsNonNegative(count, "count");
                }
                catch (Exception ex) {
                    PELMEDEX.IceLib.Internal.TraceTopics.Configuration.exception( ex);
                    throw;
                }
                _ResultCountLimit = count;
            }
            return this;
        }

        /// <summary>
        /// Sets the limit type for the number of results to retrieve.
        /// </summary>
        /// <param name="limit">Use one of the <see cref="QueryResultLimit" /> values</param>
        /// <returns></returns>
        /// <remarks>If the <see cref="D:QueryResultLimit.Unlimited" /> value was specified and there is no filter applied or the filter is open,
        /// then all values will be loaded for the query despite the memory consumption.</remarks>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetResultCountLimit(QueryResultLimit limit)
        {
            lock (_SyncRoot)
            {
                try
                {
                    // Only Unlimited and DynamicLimit are handled here. Any other defined value
                    // reaches the default branch and throws.
                    Guard.ArgumentIsValidEnumValue<QueryResultLimit>(limit, "limit");

                    switch (limit)
                    {
                        case QueryResultLimit.Unlimited:
                            _ResultCountLimit = _ResultLimitUnlimited;
                            break;

                        case QueryResultLimit.DynamicLimit:
                            _ResultCountLimit = _ResultLimitDynamic;
                            break;

                        default:
                            throw new ArgumentOutOfRangeException("limit");
                    }
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Configuration.exception( ex);
                    throw;
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the position in the result set to start at (base 0)
        /// </summary>
        /// <param name="startAtRecordNumber"></param>
        /// <returns></returns>
        public QuerySettings<TConfigurationObject, TPropertyEnum> SetStartAtRecordNumber(int startAtRecordNumber)
        {
            lock (_SyncRoot)
            {
                try
                {
                    // The start position is zero-based and must be at least 0. The old value is
                    // kept if the check fails.
                    Guard.ArgumentAtLeast(startAtRecordNumber, "startAtRecordNumber", 0);
                    _StartAtRecordNumber = startAtRecordNumber;
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Configuration.exception( ex);
                    throw;
                }
            }
            return this;
        }

        /// <summary>
        /// Sets query flags.
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        private QuerySettings<TConfigurationObject, TPropertyEnum> SetFlags(QueryFlags flags)
        {
            lock (_SyncRoot)
            {
                try
                {
                    Guard.ArgumentIsValidEnumValue<QueryFlags>(flags, "flags");
                    _Flags = flags;
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Configuration.exception( ex);
                    throw;
                }
            }
            return this;
        }
        #endregion

        #region Getters
        /// <summary>
        /// Gets the inherited details query setting.
        /// </summary>
        internal bool GetInheritedDetails
        {
            get
            {
                bool getInherited;
                lock (_SyncRoot)
                {
                    getInherited = _GetInheritedDetailsFlag;
                }
                return getInherited;
            }
        }

        /// <summary>
        /// Gets the filter definition for this query.
        /// </summary>
        public FilterDefinition<TConfigurationObject, TPropertyEnum> FilterDefinition
        {
            get
            {
                FilterDefinition<TConfigurationObject, TPropertyEnum> filter;
                lock (_SyncRoot)
                {
                    filter = _FilterDefinition;
                }
                return filter;
            }
        }

        /// <summary>
        /// Gets the sorting definition for this query. 
        /// </summary>
        /// <remarks>Use the SortDefinition's SortProperty property to get a collection of properties that support sorting at the 
        /// ConfigurationObject level.</remarks>
        public SortDefinition<TPropertyEnum> SortDefinition
        {
            get
            {
                SortDefinition<TPropertyEnum> sort;
                lock (_SyncRoot)
                {
                    sort = _SortDefinition;
                }
                return sort;
            }
        }

        /// <summary>
        /// Gets a collection of properties to query for.
        /// </summary>
        /// <returns>Readonly list of the properties</returns>
        public ReadOnlyCollection<TPropertyEnum> PropertiesInQuery
        {
            get
            {
                ReadOnlyCollection<TPropertyEnum> properties;
                lock (_SyncRoot)
                {
                    // The read-only view wraps the current list. Setters always replace the list
                    // instead of changing it, so a view already handed out does not change.
                    properties = _PropertiesInQuery.AsReadOnly();
                }
                return properties;
            }
        }

        /// <summary>
        /// Gets the rights filter for this query.
        /// </summary>
        public ReadOnlyCollection<RightsQueryFilter<TConfigurationObject>> RightsFilters
        {
            get
            {
                ReadOnlyCollection<RightsQueryFilter<TConfigurationObject>> rights;
                lock (_SyncRoot)
                {
                    // A fresh copy is made so the caller's collection is independent of later
                    // changes to the settings.
                    rights = new List<RightsQueryFilter<TConfigurationObject>>(_RightsFilters).AsReadOnly();
                }
                return rights;
            }
        }

        /// <summary>
        /// Gets the language used for query.
        /// </summary>
        public string Language
        {
            get
            {
                string language;
                lock (_SyncRoot)
                {
                    language = _language;
                }
                return language;
            }
        }

        /// <summary>
        /// Gets the count limit to apply to the query.
        /// </summary>
        /// <remarks>A null value indicates that there is no value specified or the dynamic limit was chosen.</remarks>
        public int? ResultCountLimit
        {
            get
            {
                int? countLimit;
                lock (_SyncRoot)
                {
                    if (_ResultCountLimit == _ResultLimitDynamic)
                    {
                        // Example: with 6 properties requested the limit is 300, and with 5 it is
                        // null (no cap).
                        countLimit = _PropertiesInQuery.Count > _DefaultDynamicPropertyLimit ? _DefaultDynamicResultsCount : (int?)null;
                    }
                    else if (_ResultCountLimit == _ResultLimitUnlimited)
                    {
                        countLimit = null;
                    }
                    else
                    {
                        countLimit = _ResultCountLimit;
                    }
                }
                return countLimit;

            }
        }

        /// <summary>
        /// Gets the position in the result to start at.
        /// </summary>
        public int StartAtRecordNumber
        {
            get
            {
                int startAt;
                lock (_SyncRoot)
                {
                    startAt = _StartAtRecordNumber;
                }
                return startAt;
            }
        }

        /// <summary>
        /// Gets the query flags.
        /// </summary>
        private QueryFlags Flags
        {
            get
            {
                QueryFlags flags;
                lock (_SyncRoot)
                {
                    flags = _Flags;
                }
                return flags;
            }
        }

        #endregion

        #region Internal Methods

        static List<TPropertyEnum> GetAllProperties()
        {
            // The result includes every defined enum value, whatever its number.
            return new List<TPropertyEnum>((TPropertyEnum[])Enum.GetValues(typeof(TPropertyEnum)));
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            string settingsText;
            lock (_SyncRoot)
            {
                // RowLimit shows the raw stored value, so the sentinels appear as -1 (unlimited)
                // or -2 (dynamic).
                settingsText = "[QuerySettings: " +
                    "ObjectType=" + typeof(TConfigurationObject).Name +
                    " Filter=" + _FilterDefinition +
                    " Sort=" + _SortDefinition +
                    " Properties=[" + TraceProperties(_PropertiesInQuery, ",") +
                    "]] " +
                    "RowLimit=" + _ResultCountLimit +
                    ", Rights=" + PELMEDEX.IceLib.Internal.StreamHelpers.TraceCollection("", _RightsFilters, ",") +
                    ", Flags=" + _Flags +
                    ", StartAtRecordNumber=" + _StartAtRecordNumber
                    ;
            }
            return settingsText;
        }

       /// <summary>
       /// Every property is followed by the separator, including the last one: ["A","B"] with ","
       /// gives "A,B,". A null separator becomes "|", and a null sequence gives an empty string.
       /// </summary>
       static string TraceProperties(IEnumerable<TPropertyEnum> properties, string sep)
        {
            if (properties == null)
            {
                return string.Empty;
            }
            string separator = (sep == null ? "|" : sep);
            StringBuilder sb = new StringBuilder();
            foreach (var property in properties)
            {
                sb.Append(property.ToString());
                sb.Append(separator);
            }
            return sb.ToString();                
        }

        ///<summary>
        /// Gets a collection of properties to query for.
        ///</summary>
        ///<returns>Readonly list of the xml wire protocol properties</returns>
        internal virtual ReadOnlyCollection<TPropertyEnum> XmlWirePropertiesToQuery
        {
            get
            {
                ReadOnlyCollection<TPropertyEnum> properties;
                lock (_SyncRoot)
                {
                    // This reads the public property, which takes the same reentrant lock again.
                    properties = this.PropertiesInQuery;
                }
                return properties;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns if asked admin object type supports the query setting query feature.
        /// </summary>
        /// <param name="configurationManager"></param>
        /// <returns></returns>
        public bool SupportsValueListFiltering(ConfigurationManager configurationManager)
        {
            // The object type is looked up from registered metadata, then checked against the
            // server connection.
            var objectWireDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails<TConfigurationObject>();
            return configurationManager.SupportsValueListFiltering(objectWireDetails.AdminObjectType);
        }

        /// <summary>
        /// Internal method for checking query definition for compatibility with query type.
        /// </summary>
        /// <param name="configurationManager">Configuration manager</param>
        /// <param name="adminObjectType">Object type</param>
        internal void CheckFilterDefinitionCompatibility(ConfigurationManager configurationManager, InternalAdminObjectType adminObjectType)
        {
            // Throws if a value-list filter appears anywhere in the filter tree and the server
            // does not support value-list filtering for this object type.
            var validCondition = HasValueListFilterDefinition(_FilterDefinition);
            if (validCondition && !configurationManager.SupportsValueListFiltering(adminObjectType))
            {
                throw new InvalidOperationException(Localization.LoadString(configurationManager.Session.CultureInfo, "VALUE_LIST_FILTERING_NOT_SUPPORTED_ERROR"));
            }
        }

        /// <summary>
        /// Checks filter definition for value list type.
        /// </summary>
        /// <param name="filterDefinition">Filter definition</param>
        /// <returns>True if it has value list filter definition, false otherwise</returns>
        private bool HasValueListFilterDefinition(FilterDefinition<TConfigurationObject, TPropertyEnum> filterDefinition)
        {
            // The search is depth-first through nested groups and stops at the first value-list
            // filter it finds. A null filter returns false.
            var found = filterDefinition is ValueListFilterDefinition<TConfigurationObject, TPropertyEnum>;
            if (!found)
            {
                var group = filterDefinition as GroupFilterDefinition<TConfigurationObject, TPropertyEnum>;
                if (group != null)
                {
                    foreach (var f in group.Filters)
                    {
                        found = HasValueListFilterDefinition(f);
                        if (found)
                        {
                            break;
                        }
                    }
                }
            }
            return found;
        }
        #endregion
    }

    /// <summary>
    /// Query settings that also carry settings for child queries.
    /// </summary>
    public class HierarchicalQuerySettings<TConfigurationObject, TPropertyEnum, TQueryChildrenSettings>
        : QuerySettings<TConfigurationObject, TPropertyEnum>
        where TConfigurationObject : ConfigurationObject
        where TPropertyEnum : struct
        where TQueryChildrenSettings : QueryChildrenSettings<TPropertyEnum>, new()
    {
        private readonly object _SyncRoot = new object();

        private TQueryChildrenSettings _ChildQueries;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public HierarchicalQuerySettings()
        {
            // For a reference type, default is null, so no child queries are set.
            SetChildQuerySettings(default(TQueryChildrenSettings));
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source">Source to copy structures from</param>
        public HierarchicalQuerySettings(HierarchicalQuerySettings<TConfigurationObject, TPropertyEnum, TQueryChildrenSettings> source) : base(source)
        {
            // The base constructor copies the shared settings. This call then adds a clone of the
            // child query settings.
            source.CopySettingsToTarget(this);
        }

        #region Public Methods

        public HierarchicalQuerySettings<TConfigurationObject, TPropertyEnum, TQueryChildrenSettings> SetChildQuerySettings(TQueryChildrenSettings childQueries)
        {
            // This setter takes no lock and stores the given instance as is, without cloning it.
            _ChildQueries = childQueries;
            return this;
        }
        #endregion Public Methods

        #region Internal Methods

        internal void CopySettingsToTarget(HierarchicalQuerySettings<TConfigurationObject, TPropertyEnum, TQueryChildrenSettings> target)
        {
            lock (_SyncRoot)
            {
                // When the source has no child queries, the target's child queries are left as
                // they were.
                if (_ChildQueries != null)
                {
                    target._ChildQueries = (TQueryChildrenSettings)_ChildQueries.Clone();
                }
            }
        }

        /// <summary>
        /// Overridden so that cloning a hierarchical instance keeps its derived type and its child
        /// queries.
        /// </summary>
        internal override QuerySettings<TConfigurationObject, TPropertyEnum> Clone()
        {
            return new HierarchicalQuerySettings<TConfigurationObject, TPropertyEnum, TQueryChildrenSettings>(this);
        }
        #endregion

        public TQueryChildrenSettings ChildQueries
        {
            get
            {
                TQueryChildrenSettings queryChildrenSettings;
                lock (_SyncRoot)
                {
                    queryChildrenSettings = _ChildQueries;
                }
                return queryChildrenSettings;
            }
        }
    }
}
