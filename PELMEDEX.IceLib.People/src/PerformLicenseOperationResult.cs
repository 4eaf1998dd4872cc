namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Contains the results of a <see cref="PeopleManager.PerformLicenseOperationAsync(System.Collections.Generic.IEnumerable{LicenseOptions}, object)"/>
  /// operation.
  /// </summary>
  public class PerformLicenseOperationResult
  {
    /// <summary>
    /// The id of the license that was checked.
    /// </summary>
    public string LicenseName
    {
      get;
      private set;
    }

    /// <summary>
    /// If a request for a license was made it will indicate if that license was available. If
    /// the license was not available then this member will be false.
    /// <para>
    /// Will alwyas be false if a request was not made for a license.
    /// </para>
    /// <para>
    /// If the <see cref="LicenseRequestType"/> for the corresponding requested license was <see cref="LicenseRequestType.Acquire"/>
    /// and the license was in use by another user, then false is returned.
    /// </para>
    /// </summary>
    public bool IsAvailable
    {
      get;
      private set;
    }

    /// <summary>
    /// The license status of the license.
    /// </summary>
    public LicenseStatusType LicenseStatus
    {
      get;
      private set;
    }

    /// <summary>
    /// Any error information available for the license. This member will be an empty
    /// string if there was no error available.
    /// </summary>
    public string ErrorDetails
    {
      get;
      private set;
    }

    /// <summary>
    /// Each value is set once here, since the setters are private.
    /// </summary>
    internal PerformLicenseOperationResult(string licenseName, bool isAvailable, LicenseStatusType licenseStatusType, string licenseErrorDetails)
    {
      LicenseName = licenseName;
      IsAvailable = isAvailable;
      LicenseStatus = licenseStatusType;
      // Stored exactly as passed, so any empty-string promise in the docs rests on the caller.
      ErrorDetails = licenseErrorDetails;
    }
  }
}
