namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// This class packages up the two components of requesting a
  /// license using an I3_ACCESS license name and the type of
  /// license request.
  /// </summary>
  public class LicenseRequest
  {
    /// <summary>
    /// Readonly fields make a request immutable once built.
    /// </summary>
    private readonly LicenseRequestType _LicenseRequestType;
    private readonly string _Name;

    /// <summary>
    /// Gets the type of license request to be made.
    /// </summary>
    public LicenseRequestType LicenseRequestType
    {
      get
      {
        return _LicenseRequestType;
      }
    }

    /// <summary>
    /// Gets an I3_ACCESS license name.
    /// </summary>
    public string Name
    {
      get
      {
        return _Name;
      }
    }

    /// <summary>
    /// Creates an instance of a LicenseRequest.
    /// </summary>
    public LicenseRequest()
    {}

    /// <summary>
    /// Creates an instance of a LicenseRequest.
    /// </summary>
    /// <param name="name">Name of a license to query or acquire.</param>
    public LicenseRequest(string name)
      : this(name, LicenseRequestType.Query)
    {
    }

    /// <summary>
    /// Creates an instance of a LicenseRequest.
    /// </summary>
    /// <param name="name">Name of a license to query or acquire.</param>
    /// <param name="licenseRequestType">Type of license request to be made.</param>
    public LicenseRequest(string name, LicenseRequestType licenseRequestType)
    {
      _Name = name;
      _LicenseRequestType = licenseRequestType;      
    }

    /// <summary>
    /// Returns a string representation of this class.
    /// </summary>
    /// <returns>A string representation of this class.</returns>
    public override string ToString()
    {
      return string.Format("Name={0}, LicenseRequestType={1}", _Name, _LicenseRequestType);
    }
  }
}
