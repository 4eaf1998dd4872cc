/*
 * Describes one directory column: a numeric field id, a name derived from that id, a display name,
 * and flags for which filter modes it accepts. The internal constructor sets every value once, and
 * after that they are only read. ColumnName turns the id into the name, and ToString renders all
 * values.
 */
namespace PELMEDEX.IceLib.Directories
{
  using System.Globalization;

  internal class DirectoryColumn
  {
    #region Fields

      private readonly long _FieldId;
      private readonly string _Name;
      private readonly string _DisplayName;
      private readonly bool _CanFilterOnThisColumn;
      private readonly bool _RegExpSupported;
      private readonly bool _CaseSensitiveSupported;
      private readonly bool _CaseInsensitiveSupported;

    #endregion

    #region Constructors

      /// <summary>
      /// Private, so a column can only be built with every value supplied.
      /// </summary>
      private DirectoryColumn()
      {
      }

      internal DirectoryColumn(long fieldId, string displayName, bool canFilterOnThisColumn, bool regExpSupported, bool caseSensitiveSupported, bool caseInsensitiveSupported)
      {
        _FieldId = fieldId;
        _Name = ColumnName(fieldId);
        _DisplayName = displayName;
        _CanFilterOnThisColumn = canFilterOnThisColumn;
        _RegExpSupported = regExpSupported;
        _CaseSensitiveSupported = caseSensitiveSupported;
        _CaseInsensitiveSupported = caseInsensitiveSupported;
      }

    #endregion

    #region Public Methods & Properties

      public long FieldId
      {
        get { return _FieldId; }
      }

      public string Name
      {
        get { return _Name; }
      }

      public string DisplayName
      {
        get { return _DisplayName; }
      }

      public bool CanFilterOnThisColumn
      {
        get { return _CanFilterOnThisColumn; }
      }

      public bool RegExpSupported
      {
        get { return _RegExpSupported; }
      }

      public bool CaseSensitiveSupported
      {
        get { return _CaseSensitiveSupported; }
      }

      public bool CaseInsensitiveSupported
      {
        get { return _CaseInsensitiveSupported; }
      }

      /// <summary>
      /// Returns the bit length of fieldId as a decimal string by shifting right until nothing is
      /// left. For example, 1 gives "1", 4 (binary 100) gives "3", and 0x30 gives "6". Zero or a
      /// negative id gives "0". For a single-bit id, this is the bit's position counted from 1.
      /// </summary>
      public static string ColumnName(long fieldId)
      {
        int columnNumber = 0;
        while (fieldId > 0)
        {
          fieldId >>= 1;
          columnNumber++;
        }
        return columnNumber.ToString(CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// FieldId is printed as ten upper-case hex digits, so 255 becomes 00000000FF. The flags
      /// print as True or False.
      /// </summary>
      public override string ToString()
      {
        return "[" +
            "FieldId=" + FieldId.ToString("X10") + ", " +
            "Name=" + Name + ", " +
            "DisplayName=" + DisplayName + ", " +
            "CanFilterOnThisColumn=" + CanFilterOnThisColumn.ToString(CultureInfo.InvariantCulture) + ", " +
            "RegExpSupported=" + RegExpSupported.ToString(CultureInfo.InvariantCulture) + ", " +
            "CaseSensitiveSupported=" + CaseSensitiveSupported.ToString(CultureInfo.InvariantCulture) + ", " +
            "CaseInsensitiveSupported=" + CaseInsensitiveSupported.ToString(CultureInfo.InvariantCulture) + "]";
      }

    #endregion
  }
}
