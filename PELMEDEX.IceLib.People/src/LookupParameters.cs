using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Use this class to specify input parameters for the <see cref="People.PeopleManager.LookupEntries(LookupParameters)"/>
  /// method.
  /// 
  /// <para>
  /// <see cref="LookupParameters"/> allows customization of the following:
  /// - Which directory types to search
  /// - Which directory columns to match on
  /// - How the search should compare entries to the specified parameters
  /// - The search string
  /// - The maximum number of entries to find
  /// </para>
  /// </summary>
  public class LookupParameters
  {
    /// <summary>
    /// Gets or sets the directories to search.
    /// </summary>
    public List<LookupEntryType> DirectoriesToSearch { get { return _DirectoriesToSearch; } set { _DirectoriesToSearch = value; } }

    /// <summary>
    /// Gets or sets the columns to match the search string.
    /// </summary>
    public List<LookupEntryProperty> ColumnsToMatch { get { return _ColumnsToMatch; } set { _ColumnsToMatch = value; } }

    /// <summary>
    /// Gets or sets the comparison operation to use when matching.
    /// </summary>
    public LookupComparisonType ComparisonType { get { return _ComparisonType; } set { _ComparisonType = value; } }

    /// <summary>
    /// Gets or sets the search string.
    /// </summary>
    public string LookupString { get { return _LookupString; } set { _LookupString = value; } }

    /// <summary>
    /// Gets or sets the maximum number of entries to find.
    /// </summary>
    public int MaxEntries { get { return _MaxEntries; } set { _MaxEntries = value; } }

    /// <summary>
    /// Gets or sets whether or not to include 'excluded' from company directory users.
    /// </summary>
    public bool IncludeUsersExcludedFromCompanyDirectory { get { return _IncludeUsersExcludedFromCompanyDirectory; } set { _IncludeUsersExcludedFromCompanyDirectory = value; } }

    List<LookupEntryType> _DirectoriesToSearch = new List<LookupEntryType>();
    List<LookupEntryProperty> _ColumnsToMatch = new List<LookupEntryProperty>();
    LookupComparisonType _ComparisonType = LookupComparisonType.Exact;
    string _LookupString = string.Empty;
    /// <summary>
    /// Ten entries are the default cap when callers do not set one.
    /// </summary>
    int _MaxEntries = 10;
    bool _IncludeUsersExcludedFromCompanyDirectory;

    /// <summary>
    /// Constructor.
    /// </summary>
    public LookupParameters()
    {
    }

    /// <summary>
    /// Copies both sequences item by item, so later changes to the caller's collections do not leak
    /// in. Null sequences throw here.
    /// </summary>
    internal LookupParameters(IEnumerable<LookupEntryType> directoriesToSearch, IEnumerable<LookupEntryProperty> columnsToMatch, LookupComparisonType comparisonType, string lookupString, int maxEntries, bool includeUsersExcludedFromCompanyDirectory)
    {
      foreach(LookupEntryType lookupType in directoriesToSearch)
      {
        _DirectoriesToSearch.Add(lookupType);
      }

      foreach(LookupEntryProperty lookupProp in columnsToMatch)
      {
        _ColumnsToMatch.Add(lookupProp);
      }

      _ComparisonType = comparisonType;
      _LookupString = lookupString;
      _MaxEntries = maxEntries;
      _IncludeUsersExcludedFromCompanyDirectory = includeUsersExcludedFromCompanyDirectory;
    }

    /// <summary>
    /// Requests a new instance of <see cref="LookupParameters"/> that contains
    /// the same fields as this instance.
    /// </summary>
    internal LookupParameters Copy()
    {
      LookupParameters newParameters = new LookupParameters();
      // New lists keep a cached LookupEntriesDetails isolated from later edits to the source
      // parameters.
      newParameters._DirectoriesToSearch = new List<LookupEntryType>(_DirectoriesToSearch);
      newParameters._ColumnsToMatch = new List<LookupEntryProperty>(_ColumnsToMatch);
      newParameters._ComparisonType = _ComparisonType;
      // Throws when LookupString was set to null, because string.Copy rejects null.
      newParameters._LookupString = string.Copy(_LookupString);
      newParameters._MaxEntries = _MaxEntries;
      newParameters._IncludeUsersExcludedFromCompanyDirectory = _IncludeUsersExcludedFromCompanyDirectory;

      return newParameters;
    }

    /// <summary>
    /// Returns a descriptive string for this class.
    /// </summary>
    public override string ToString()
    {
      return string.Format(
        "LookupParameters - directoriesToSearch=[{0}]\n" +
        "columnsToMatch=[{1}]\n" +
        "comparisonType={2}, lookupString='{3}', maxEntries={4}, includeExcludedUsers={5}.",
        StreamHelpers.TraceCollection(string.Empty, _DirectoriesToSearch, ","),
        StreamHelpers.TraceCollection(string.Empty, _ColumnsToMatch, ","),
        _ComparisonType, _LookupString, _MaxEntries, _IncludeUsersExcludedFromCompanyDirectory);
    }
  }
}
