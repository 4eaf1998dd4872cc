using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Contains the results and status of an asynchronous method call/operation.
  /// </summary>
  public class LicenseOperationCompletedEventArgs : AsyncCompletedEventArgs
  {
    /// <summary>
    /// Stays null when the operation was cancelled or failed, because the constructor only fills it
    /// on success.
    /// </summary>
    private readonly ReadOnlyCollection<bool> _LicenseOperationResults;

    /// <summary>
    /// Gets the results of the GetLicensesCompleted operation. If the results are available
    /// then <see cref="LicenseRequest.LicenseRequestType"/> for each corresponding <see cref="LicenseRequest"/> can be used to
    /// determine if a license is actually available or if it is in use.
    /// </summary>    
    /// <exception cref="Exception">
    /// An error occurred while trying to retrieve the licenses. If this exception occurs, check that all license names are valid name.
    /// </exception>
    public ReadOnlyCollection<bool> LicenseOperationResults
    {
      get 
      {
        // Throws the stored error, or an exception for a cancelled operation, before the results
        // are handed out, so callers never read the null left by a failed run.
        RaiseExceptionIfNecessary();
        return _LicenseOperationResults;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseOperationCompletedEventArgs"/> class.
    /// </summary>
    /// <param name="licenseOperationResults">The results of a license operation.</param>
    /// <param name="error">Any error that occurred during the operation and null if none.</param>
    /// <param name="cancelled">Bool indicating whether the operation was cancelled.</param>
    /// <param name="userState">Client supplied state information.</param>
    public LicenseOperationCompletedEventArgs(IList<bool> licenseOperationResults, Exception error, bool cancelled, Object userState)
      : base(error, cancelled, userState) 
    {
      // Results are only required on success, so a failed or cancelled completion may pass null
      // without tripping the guard.
      if(!cancelled && error == null)
      {
        Guard.ArgumentNotNull(licenseOperationResults, "licenseOperationResults");

        // Wraps the caller's list rather than copying it, so later changes to that list show
        // through these results.
        _LicenseOperationResults = new ReadOnlyCollection<bool>(licenseOperationResults);
      }
    }
  }
}
