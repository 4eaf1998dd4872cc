/*
 * Internal transaction result codes: zero means success, and -900 is a failure code.
 */
namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// TransactionReturnCode result.
    /// </summary>
    internal enum TransactionReturnCode
    {
        Success = 0,
FailTrackerLicenseCheck = -900
        
    }
}
