/*
 * Holds the result of one directory lookup: a private copy of the LookupParameters that produced
 * it, the entries found, and a flag saying whether more matches existed than were kept. The public
 * properties expose read-only views over that state, and SetResults fills in the entries after
 * construction. CreateFromPrevious tries to answer a new lookup from an earlier result without
 * asking the server. It runs a chain of checks that the earlier result already covers everything
 * the new parameters ask for. If every check passes it filters the earlier entries locally and
 * builds a new instance; otherwise it returns null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
  public class LookupEntriesDetails
  {
    /// <summary>
    /// Each read wraps a list of the stored copy, so callers see the parameters as they were when
    /// this instance was built, not later edits made to the caller's LookupParameters object.
    /// </summary>
    public ReadOnlyCollection<LookupEntryType> DirectoriesToSearch { get { return _LookupParameters.DirectoriesToSearch.AsReadOnly(); } }

    public ReadOnlyCollection<LookupEntryProperty> ColumnsToMatch { get { return _LookupParameters.ColumnsToMatch.AsReadOnly(); } }

    /// <summary>
    /// Always a one-element collection holding the single comparison type of the stored parameters;
    /// CreateFromPrevious builds its previous-type flags from it, so at most one of those flags is
    /// ever set.
    /// </summary>
    public ReadOnlyCollection<LookupComparisonType> ComparisonTypes { get { return new List<LookupComparisonType>() { _LookupParameters.ComparisonType }.AsReadOnly(); } }

    public string LookupString { get { return _LookupParameters.LookupString; } }


    /// <summary>
    /// Wraps the list given to SetResults, so a later change to that list shows through this view.
    /// </summary>
    public ReadOnlyCollection<LookupEntry> LookupEntries { get { return _LookupEntries.AsReadOnly(); } }

    /// <summary>
    /// When true, LookupEntries is not the full set of matches, and CreateFromPrevious refuses to
    /// reuse this result.
    /// </summary>
    public bool MoreEntriesMatched { get { return _MoreEntriesMatched; } }

    private LookupParameters _LookupParameters;
    /// <summary>
    /// Starts empty so LookupEntries can be read before SetResults is called.
    /// </summary>
    private List<LookupEntry> _LookupEntries = new List<LookupEntry>();
    private bool _MoreEntriesMatched;

    internal LookupParameters LookupParameters { get { return _LookupParameters; } }
    /// <summary>
    /// CreateFromPrevious compares this against the new request and refuses reuse when the new
    /// request asks for more entries.
    /// </summary>
    internal int MaxEntries { get { return _LookupParameters.MaxEntries; } }

    internal LookupEntriesDetails(LookupParameters parameters)
    {
      // Copied so that later changes to the caller's parameters cannot alter what this result
      // claims to cover; every reuse check compares against this copy.
      _LookupParameters = parameters.Copy();
    }

    internal void SetResults(List<LookupEntry> entries, bool moreEntriesMatched)
    {
      // Keeps the list itself, not a copy of it.
      _LookupEntries = entries;
      _MoreEntriesMatched = moreEntriesMatched;
    }

    // This method determines if previousLookupEntries can be used to quickly generate entries that match
    // the newParameters. This is done because in some uses of this class, left pane with a maxEntries of 40
    // and an exact match lookup string of "a" then retrieving the entries that match "aa", "ab", "ac" can be
    // done using the entries retrieved to show entries that match "a".
    internal static LookupEntriesDetails CreateFromPrevious(LookupEntriesDetails previousLookupEntriesDetails, LookupParameters newParameters)
    {
      LookupEntriesDetails newLookupEntries = null;

      // Set once if the previous result was complete; each check below can only clear it and
      // nothing sets it back to true.
      bool usePrevious = false;

      // If previous call had MoreEntriesMatched, we can not use it to create the new sublist.
      if(!previousLookupEntriesDetails.MoreEntriesMatched)
      {
        usePrevious = true;
      }
      else
      {
        TraceTopics.People.verbose("Previous entries had MoreEntriesMatched = true.");
      }

      // A result capped at fewer entries cannot supply more: previous MaxEntries 40 with new 50
      // fails, while new 20 passes.
      if(usePrevious && newParameters.MaxEntries > previousLookupEntriesDetails.MaxEntries)
      {
        TraceTopics.People.verbose("Previous entries had fewer MaxEntries. Previous={}. New={}", previousLookupEntriesDetails.LookupParameters.MaxEntries, newParameters.MaxEntries);
        usePrevious = false;
      }

      // Make sure that all new entry directories are in the desired old entry directories.
      if(usePrevious)
      {
        // Every new directory must have been searched before, but the new list may be a subset:
        // previous {User, Workgroup} with new {User} passes, while new {User, Station} fails.
        foreach(LookupEntryType newEntry in newParameters.DirectoriesToSearch)
        {
          if(!previousLookupEntriesDetails.DirectoriesToSearch.Contains(newEntry))
          {
            TraceTopics.People.verbose("Previous entries doesn't include all of the new directoriesToSearch.");
            usePrevious = false;
            break;
          }
        }
      }

      // Make sure that new columns to match are in the desired old entry columns to match.
      if(usePrevious)
      {
        // Same subset rule for columns: a column matched now but not before could hold matches the
        // previous result never fetched.
        foreach(LookupEntryProperty newColumn in newParameters.ColumnsToMatch)
        {
          if(!previousLookupEntriesDetails.ColumnsToMatch.Contains(newColumn))
          {
            TraceTopics.People.verbose("Previous entries doesn't include all of the new columnsToMatch.");
            usePrevious = false;
            break;
          }
        }
      }

      // Make sure that if the new parameters is including excluded users and the previous entries doesn't,
      // then we have to do new request to the server.
      if(usePrevious && (newParameters.IncludeUsersExcludedFromCompanyDirectory != previousLookupEntriesDetails._LookupParameters.IncludeUsersExcludedFromCompanyDirectory))
      {
        // A difference in this flag blocks reuse in either direction; the two branches only choose
        // which trace message is written.
        if(previousLookupEntriesDetails._LookupParameters.IncludeUsersExcludedFromCompanyDirectory)
        {
          TraceTopics.People.verbose("Previous entries doesn't include excluded users.");
        }
        else
        {
          TraceTopics.People.verbose("Previous entries include excluded users.");
        }
        usePrevious = false;
      }

      if(usePrevious)
      {
        // Set up booleans so that we can do string.Compare when comparing entries.
        bool compareStringExactMatch = false;
        bool compareStringStartsWith = false;
        bool compareStringContains = false;
        bool compareStringWildcards = false;

        // Exactly one flag is set from the new comparison type; a value outside these four cases
        // leaves all four false, which is caught by the "No recognized comparison types" branch
        // further down.
        switch(newParameters.ComparisonType)
        {
          case LookupComparisonType.Exact:
            compareStringExactMatch = true;
            break;

          case LookupComparisonType.StartsWith:
            compareStringStartsWith = true;
            break;

          case LookupComparisonType.Contains:
            compareStringContains = true;
            break;

          case LookupComparisonType.Wildcards:
            compareStringWildcards = true;
            break;
        }

        // Built the same way as the new flags so the two sets can be compared one for one below.
        bool previousExact = false;
        bool previousStartsWith = false;
        bool previousContains = false;
        bool previousWildcards = false;

        // Sanity check that previous values include same comparison types.
        foreach(LookupComparisonType comparisonType in previousLookupEntriesDetails.ComparisonTypes)
        {
          switch(comparisonType)
          {
            case LookupComparisonType.Exact:
              previousExact = true;
              break;

            case LookupComparisonType.StartsWith:
              previousStartsWith = true;
              break;

            case LookupComparisonType.Contains:
              previousContains = true;
              break;

            case LookupComparisonType.Wildcards:
              previousWildcards = true;
              break;
          }
        }

        // Because each side holds a single comparison type, this test passes only when the new and
        // previous types are the same.
        if((compareStringExactMatch != previousExact) ||
          (compareStringStartsWith != previousStartsWith) ||
          (compareStringContains != previousContains) ||
          (compareStringWildcards != previousWildcards))
        {
          TraceTopics.People.verbose("Previous entries doesn't include the same comparisonTypes.");
          usePrevious = false;
        }

        // With Exact matching, only the same lookup string, ignoring case, is reusable.
        if(usePrevious)
        {
          // Test out match with comparison types.
          if((compareStringExactMatch) && (!newParameters.LookupString.Equals(previousLookupEntriesDetails.LookupString, System.StringComparison.CurrentCultureIgnoreCase)))
          {
            TraceTopics.People.verbose("ComparisonType is exact and previous entries did not have same lookup string. Previous='{}'. New='{}'", previousLookupEntriesDetails.LookupString, newParameters.LookupString);
            usePrevious = false;
          }
        }

        if(usePrevious)
        {
          // With StartsWith, the new string must extend the old one: previous "a" covers new "ab",
          // because every value starting with "ab" also starts with "a".
          if((compareStringStartsWith) && (!newParameters.LookupString.StartsWith(previousLookupEntriesDetails.LookupString, System.StringComparison.CurrentCultureIgnoreCase)))
          {
            TraceTopics.People.verbose("ComparisonType is startsWith and previous entries did not have prefix lookup string. Previous='{}'. New='{}'", previousLookupEntriesDetails.LookupString, newParameters.LookupString);
            usePrevious = false;
          }
        }

        if(usePrevious)
        {
          // With Contains, the new string must contain the old one, e.g. previous "an" covers new
          // "dana"; string.Contains here compares ordinally and with case.
          if((compareStringContains) && (!newParameters.LookupString.Contains(previousLookupEntriesDetails.LookupString)))
          {
            TraceTopics.People.verbose("ComparisonType is contains and previous entries did not have lookup string containing new lookup string. Previous='{}'. New='{}'", previousLookupEntriesDetails.LookupString, newParameters.LookupString);
            usePrevious = false;
          }
        }

        if(usePrevious)
        {
          // Wildcard patterns are not compared for coverage, so only the same lookup string,
          // ignoring case, is reusable.
          if((compareStringWildcards) && (!newParameters.LookupString.Equals(previousLookupEntriesDetails.LookupString, System.StringComparison.CurrentCultureIgnoreCase)))
          {
            TraceTopics.People.verbose("ComparisonType is wildcards and previous entries did not have same lookup string. Previous='{}'. New='{}'", previousLookupEntriesDetails.LookupString, newParameters.LookupString);
            usePrevious = false;
          }
        }

        if(usePrevious)
        {
          // False only when the new comparison type matched none of the four recognized cases.
          if(compareStringExactMatch || compareStringStartsWith || compareStringContains || compareStringWildcards)
          {
            // Get a new sublist of previousLookupEntries that conforms to the new parameters.
            List<LookupEntry> entries = new List<LookupEntry>();

            // Set when a matching entry turns up after the new list already holds MaxEntries
            // entries.
            bool hadMoreEntries = false;
            // Entries keep the order of the previous result, so the first MaxEntries matches in
            // that order are the ones kept.
            foreach(LookupEntry oldEntry in previousLookupEntriesDetails.LookupEntries)
            {
              // Check to see if this entry is in one of the new lookup entries
              bool foundLookupDirMatch = false;
              // An entry from a directory not in the new request is skipped without testing any of
              // its columns.
              foreach(LookupEntryType lookupEntryType in newParameters.DirectoriesToSearch)
              {
                if(oldEntry.LookupEntryType == lookupEntryType)
                {
                  foundLookupDirMatch = true;
                  break;
                }
              }

              if(!foundLookupDirMatch)
              {
                continue;
              }

              // Check to see if this entry matches with the columns we want.
              foreach(LookupEntryProperty lookupColumn in newParameters.ColumnsToMatch)
              {
                // Stays null for a property not handled by the switch; such a column, like one
                // whose value is empty, is skipped.
                string column = null;

                switch(lookupColumn)
                {
                  case LookupEntryProperty.Department:
                    column = oldEntry.Department;
                    break;

                  case LookupEntryProperty.DisplayName:
                    column = oldEntry.DisplayName;
                    break;

                  case LookupEntryProperty.Extension:
                    column = oldEntry.Extension;
                    break;

                  case LookupEntryProperty.EntryId:
                    column = oldEntry.EntryId;
                    break;

                  case LookupEntryProperty.FirstName:
                    column = oldEntry.FirstName;
                    break;

                  case LookupEntryProperty.LastName:
                    column = oldEntry.LastName;
                    break;

                  case LookupEntryProperty.MobilePhone:
                    column = oldEntry.MobilePhone;
                    break;

                  case LookupEntryProperty.HomePhone:
                    column = oldEntry.HomePhone;
                    break;

                  case LookupEntryProperty.HomePhone2:
                    column = oldEntry.HomePhone2;
                    break;

                  case LookupEntryProperty.HomeEmail:
                    column = oldEntry.HomeEmail;
                    break;

                  case LookupEntryProperty.BusinessPhone:
                    column = oldEntry.BusinessPhone;
                    break;

                  case LookupEntryProperty.BusinessPhone2:
                    column = oldEntry.BusinessPhone2;
                    break;

                  case LookupEntryProperty.BusinessEmail:
                    column = oldEntry.BusinessEmail;
                    break;
                }

                if(string.IsNullOrEmpty(column))
                {
                  continue;
                }

                LookupEntry newEntry = null;

                // Only one comparison flag can be set, so only one of these four blocks tests the
                // column; the newEntry == null guards keep the first match.
                if(newEntry == null && compareStringExactMatch)
                {
                  if(column.Equals(newParameters.LookupString, System.StringComparison.CurrentCultureIgnoreCase))
                  {
                    // An entry already tagged with the right comparison type is reused as it is;
                    // otherwise a copy is made and retagged, so the entry held by the previous
                    // result keeps its own tag.
                    if(oldEntry.LookupComparisonType == LookupComparisonType.Exact)
                    {
                      newEntry = oldEntry;
                    }
                    else
                    {
                      newEntry = new LookupEntry(oldEntry);
                      newEntry.LookupComparisonType = LookupComparisonType.Exact;
                    }
                  }
                }

                if(newEntry == null && compareStringStartsWith)
                {
                  if(column.StartsWith(newParameters.LookupString, System.StringComparison.CurrentCultureIgnoreCase))
                  {
                    if(oldEntry.LookupComparisonType == LookupComparisonType.StartsWith)
                    {
                      newEntry = oldEntry;
                    }
                    else
                    {
                      newEntry = new LookupEntry(oldEntry);
                      newEntry.LookupComparisonType = LookupComparisonType.StartsWith;
                    }
                  }
                }

                if(newEntry == null && compareStringContains)
                {
                  // IndexOf is used here so that case is ignored when filtering.
                  if(column.IndexOf(newParameters.LookupString, System.StringComparison.CurrentCultureIgnoreCase) != -1)
                  {
                    if(oldEntry.LookupComparisonType == LookupComparisonType.Contains)
                    {
                      newEntry = oldEntry;
                    }
                    else
                    {
                      newEntry = new LookupEntry(oldEntry);
                      newEntry.LookupComparisonType = LookupComparisonType.Contains;
                    }
                  }
                }

                if(newEntry == null && compareStringWildcards)
                {
                  // The pattern is rebuilt from the lookup string for each column tested.
                  Regex lookupRegex = Conversions.ConvertLookupStringToRegex(newParameters.LookupString);
                  if(lookupRegex.IsMatch(column))
                  {
                    if(oldEntry.LookupComparisonType == LookupComparisonType.Wildcards)
                    {
                      newEntry = oldEntry;
                    }
                    else
                    {
                      newEntry = new LookupEntry(oldEntry);
                      newEntry.LookupComparisonType = LookupComparisonType.Wildcards;
                    }
                  }
                }

                // A column that does not match moves on to the next column; the first matching
                // column counts the entry once and ends the column loop.
                if(newEntry == null)
                {
                  continue;
                }

                // Example: with MaxEntries 2 and three matching entries, the first two are added
                // and the third only sets hadMoreEntries.
                if(entries.Count < newParameters.MaxEntries)
                {
                  entries.Add(newEntry);
                }
                else
                {
                  // Set a flag if we've already exceeded our list but found a entry that matches
                  // to indicate to the user that more entries can be returned by the server.
                  hadMoreEntries = true;
                }

                // No need to check rest of columns for this entry since we have already found a match.
                break;
              }
            }

            // The constructor copies newParameters, so the new result records the request it now
            // answers and can itself be reused by a later call.
            newLookupEntries = new LookupEntriesDetails(newParameters);
            newLookupEntries.SetResults(entries, hadMoreEntries);
          }
          else
          {
            TraceTopics.People.verbose("No recognized comparison types specified.");
            // Clearing the flag here routes this case to the null return below.
            usePrevious = false;
          }
        }
      }

      // Any failed check ends here with null, which leaves the caller to fetch the entries from
      // the server instead.
      if(!usePrevious)
      {
        TraceTopics.People.verbose("Unable to use previous entries to get requested lookup entries.");
        newLookupEntries = null;
      }
      else
      {
        TraceTopics.People.verbose("Able to use previous entries to get requested lookup entries. Found {} that matched and MoreEntriesMatched as '{}'.", newLookupEntries.LookupEntries.Count, newLookupEntries.MoreEntriesMatched);
      }

      return newLookupEntries;
    }
  }
}
