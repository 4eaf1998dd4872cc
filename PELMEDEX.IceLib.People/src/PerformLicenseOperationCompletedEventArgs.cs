using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Contains the results and status of an asynchronous method call in PerformLicenseOperationAsync.
  /// </summary>
  public class PerformLicenseOperationCompletedEventArgs : AsyncCompletedEventArgs
  {
    private readonly ReadOnlyCollection<PerformLicenseOperationResult> _PerformLicenseOperationResults;

    /// <summary>
    /// Gets the results of the request for licenses based on the <see cref="LicenseOptions"/> passed
    /// into <see cref="PeopleManager.PerformLicenseOperationAsync(IEnumerable{LicenseOptions}, object)"/>.
    /// </summary>
    /// <remarks>
    /// The <see cref="PerformLicenseOperationResult.IsAvailable"/> will only be true if the <see cref="LicenseOptions"/>
    /// required a <see cref="LicenseStatusType.Active"/> type of license and a License was both available AND in a <see cref="LicenseStatusType.Active"/>
    /// state.
    /// </remarks>
    /// <exception cref="Exception">
    /// An error occurred while trying to retrieve the licenses. If this exception occurs, check that all license names are valid name.
    /// </exception>
    public ReadOnlyCollection<PerformLicenseOperationResult> PerformLicenseOperationResults
    {
      get
      {
        RaiseExceptionIfNecessary();
        return _PerformLicenseOperationResults;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PerformLicenseOperationCompletedEventArgs"/> class.
    /// </summary>
    /// <param name="performLicenseOperationResults">The results of a license operation.</param>
    /// <param name="error">Any error that occurred during the operation and null if none.</param>
    /// <param name="cancelled">Bool indicating whether the operation was cancelled.</param>
    /// <param name="userState">Client supplied state information.</param>
    internal PerformLicenseOperationCompletedEventArgs(ReadOnlyCollection<PerformLicenseOperationResult> performLicenseOperationResults, Exception error, bool cancelled, Object userState)
      : base(error, cancelled, userState)
    {
      // Stored even when an error or cancellation occurred; the getter raises that error before
      // the value is returned.
      _PerformLicenseOperationResults = performLicenseOperationResults;
    }
  }
}
