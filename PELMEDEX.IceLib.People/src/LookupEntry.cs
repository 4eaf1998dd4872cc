using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Represents an entry that was found in a directory based on criteria that was passed
  /// to the <see cref="People.PeopleManager.LookupEntries(LookupParameters)"/> method.
  /// </summary>
  public class LookupEntry
  {
    /// <summary>
    /// Bit-flag keys for values in the property list; LookupEntryType and LookupComparisonType are
    /// read into fields rather than stored as properties.
    /// </summary>
    private static class LookupProperties
    {
      public const long FirstName = 1L;
      public const long LastName = 2L;
      public const long Extension = 4L;
      public const long Department = 16L;
      public const long BusinessEmail = 4096L;
      public const long HomeEmail = 32768L;
      public const long BusinessPhone = 65536L;
      public const long BusinessPhone2 = 131072L;
      public const long HomePhone2 = 262144L;
      public const long MobilePhone = 524288L;
      public const long DisplayName = 67108864L;
      public const long HomePhone = 2147483648L;
      public const long StatusUri = 137438953472L;
      public const long LookupEntryType = 549755813888L;
      public const long LookupComparisonType = 1099511627776L;
      public const long IsActive = 2199023255552L;
    }

    /// <summary>
    /// Numeric entry-type codes as read from the stream; any other code maps to None.
    /// </summary>
    private static class DatabaseEntryType
    {
      public const int User = 37;
      public const int StandalonePhone = 38;
      public const int StationId = 39;
      public const int StationGroupId = 40;
      public const int AttendantProfile = 41;
      public const int WorkgroupId = 42;
    }

    /// <summary>
    /// Comparison codes as read from the stream; any other code maps to None.
    /// </summary>
    private static class DatabaseFindCriteria
    {
      public const int ExactMatch = 1;
      public const int StartsWith = 2;
      public const int Contains = 4;
      public const int Wildcards = 8;
    }

    /// <summary>
    /// Gets the Id of the entry that can be used to navigate to it, such as 
    /// mine/user/foo.
    /// </summary>
    public string EntryId { get { return _EntryId; } }

    /// <summary>
    /// Gets the user's first name.
    /// </summary>
    public string FirstName { get { return GetProperty(LookupProperties.FirstName); } }

    /// <summary>
    /// Gets the user's last name.
    /// </summary>
    public string LastName { get { return GetProperty(LookupProperties.LastName); } }

    /// <summary>
    /// Gets the user's display name.
    /// </summary>
    public string DisplayName { get { return GetProperty(LookupProperties.DisplayName); } }

    /// <summary>
    /// Gets the user's Communicator status URI.
    /// </summary>
    public string StatusUri { get { return GetProperty(LookupProperties.StatusUri); } }

    /// <summary>
    /// Gets the user's extension.
    /// </summary>
    public string Extension { get { return GetProperty(LookupProperties.Extension); } }

    /// <summary>
    /// Gets the user's department.
    /// </summary>
    public string Department { get { return GetProperty(LookupProperties.Department); } }

    /// <summary>
    /// Gets the user's mobile phone number.
    /// </summary>
    public string MobilePhone { get { return GetProperty(LookupProperties.MobilePhone); } }

    /// <summary>
    /// Gets the user's home phone number.
    /// </summary>
    public string HomePhone { get { return GetProperty(LookupProperties.HomePhone); } }

    /// <summary>
    /// Gets the user's second home phone number.
    /// </summary>
    public string HomePhone2 { get { return GetProperty(LookupProperties.HomePhone2); } }

    /// <summary>
    /// Gets the user's home email address.
    /// </summary>
    public string HomeEmail { get { return GetProperty(LookupProperties.HomeEmail); } }

    /// <summary>
    /// Gets the user's business phone number.
    /// </summary>
    public string BusinessPhone { get { return GetProperty(LookupProperties.BusinessPhone); } }

    /// <summary>
    /// Gets the user's second business phone number.
    /// </summary>
    public string BusinessPhone2 { get { return GetProperty(LookupProperties.BusinessPhone2); } }

    /// <summary>
    /// Gets the user's business email address.
    /// </summary>
    public string BusinessEmail { get { return GetProperty(LookupProperties.BusinessEmail); } }

    /// <summary>
    /// Gets whether or not the user is active on the system.
    /// </summary>
    public bool IsActive { get { return (GetProperty(LookupProperties.IsActive) == "0") ? false : true; } }

    /// <summary>
    /// Gets the <see cref="LookupEntryType">type</see> of entry being returned.
    /// </summary>
    public LookupEntryType LookupEntryType { get { return _LookupEntryType; } }

    /// <summary>
    /// Gets the <see cref="LookupComparisonType">exact comparison that occurred</see> between the criteria of
    /// <see cref="LookupParameters"/> and the lookup entry.
    /// </summary>
    public LookupComparisonType LookupComparisonType { get { return _ComparisonType; } internal set { _ComparisonType = value; } }

    readonly LookupEntryType _LookupEntryType;
    LookupComparisonType _ComparisonType;

    /// <summary>
    /// Stays empty for entries built with the parameterless constructor.
    /// </summary>
    readonly string _EntryId = string.Empty;

    /// <summary>
    /// SortedList keeps the keys ordered, and a repeated key in the stream overwrites the earlier
    /// value.
    /// </summary>
    readonly SortedList<long, string> _Properties = new SortedList<long, string>();

    internal SortedList<long, string> Properties { get { return _Properties; } }


    // A property that is not present is returned as an empty string.
    private string GetProperty(long key)
    {
      string val;
      if(_Properties.TryGetValue(key, out val))
      {
        return val;
      }
      return string.Empty;
    }

    internal LookupEntry()
    {
    }

    internal LookupEntry(LookupEntry lookupEntry)
    {
      _LookupEntryType = lookupEntry._LookupEntryType;
      _ComparisonType = lookupEntry._ComparisonType;
      _EntryId = lookupEntry._EntryId;
      // Shares the property list with the source rather than copying it, so only the comparison
      // label may differ between the two.
      _Properties = lookupEntry._Properties;
    }

    /// <summary>
    /// Reads the entry id, then a count, then that many key and string pairs in this order; a read
    /// failure is traced and rethrown.
    /// </summary>
    internal LookupEntry(NotifierReader reader)
    {
      try
      {
        _EntryId = reader.ReadString();
        var count = reader.ReadUInt32();
        for(uint i = 0; i < count; i++)
        {
          var key = reader.ReadInt64();
          var val = reader.ReadString();
          if(key == LookupProperties.LookupEntryType)
          {
            _LookupEntryType = MapInternalFieldToLookupEntryType(val);
          }
          else if(key == LookupProperties.LookupComparisonType)
          {
            _ComparisonType = MapInternalLookupComparisonTypeToExternal(val);
          }
          else
          {
            _Properties[key] = val;
          }
        }
      }
      catch(System.Exception e)
      {
        TraceTopics.People.exception(e);
        throw;
      }
    }


    private static LookupEntryType MapInternalFieldToLookupEntryType(string val)
    {
      int entryTypeVal = 0;
      // A value that is not numeric maps to None rather than throwing.
      if(!int.TryParse(val, out entryTypeVal))
        return LookupEntryType.None;

      switch(entryTypeVal)
      {
        case DatabaseEntryType.AttendantProfile:
          return LookupEntryType.AttendantProfile;

        case DatabaseEntryType.StandalonePhone:
          return LookupEntryType.StandalonePhone;

        case DatabaseEntryType.StationId:
          return LookupEntryType.Station;

        case DatabaseEntryType.StationGroupId:
          return LookupEntryType.StationGroup;

        case DatabaseEntryType.User:
          return LookupEntryType.User;

        case DatabaseEntryType.WorkgroupId:
          return LookupEntryType.Workgroup;
      }

      return LookupEntryType.None;
    }

    private static LookupComparisonType MapInternalLookupComparisonTypeToExternal(string val)
    {
      int entryComparisonTypeVal = 0;
      if(!int.TryParse(val, out entryComparisonTypeVal))
      {
        return LookupComparisonType.None;
      }

      switch(entryComparisonTypeVal)
      {
        case DatabaseFindCriteria.Contains:
          return LookupComparisonType.Contains;

        case DatabaseFindCriteria.ExactMatch:
          return LookupComparisonType.Exact;

        case DatabaseFindCriteria.StartsWith:
          return LookupComparisonType.StartsWith;

        case DatabaseFindCriteria.Wildcards:
          return LookupComparisonType.Wildcards;
      }

      return LookupComparisonType.None;
    }
  }
}
