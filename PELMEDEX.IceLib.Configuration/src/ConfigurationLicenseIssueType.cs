using PELMEDEX.IceLib.Configuration.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The specific license issues that can be communicated to the client.
    /// </summary>
    public enum ConfigurationLicenseIssueType : int
    {
        /// <summary>
        /// No license issues.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// The exceeded licenses error threshold has been met or exceeded.
        /// </summary>
        ErrorExceedsThreshold = 1,
    }
}
