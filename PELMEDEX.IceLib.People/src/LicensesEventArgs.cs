using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Contains information about the license names.
  /// </summary>
  public class LicensesEventArgs : EventArgs
  {
    readonly string[] _LicenseNames;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicensesEventArgs"/> class.
    /// </summary>
    /// <param name="licenseNames">The names of the licenses being checked.</param>
    public LicensesEventArgs(string[] licenseNames)
    {
      try
      {
        // An empty array, or one holding a null name, is traced and rethrown so callers still see
        // the guard's exception.
        Guard.ArgumentCollectionNotEmptyAndMembersNotNull(licenseNames, "licenseNames");
        _LicenseNames = licenseNames;
      }
      catch(Exception e)
      {
        TraceTopics.People.exception(e);
        throw;
      }
    }

    /// <summary>
    /// The internal path skips validation and copies the list, so the caller's list can change
    /// later without affecting these args.
    /// </summary>
    internal LicensesEventArgs(List<string> licenseNames)
    {
      _LicenseNames = licenseNames.ToArray();
    }

    /// <summary>
    /// Gets the names of the licenses being checked.
    /// </summary>
    public ReadOnlyCollection<string> LicenseNames
    {
      // Each read wraps the same array in a new read-only view, so callers cannot change the
      // stored names through it.
      get { return Array.AsReadOnly(_LicenseNames); }
    }
  }
}
