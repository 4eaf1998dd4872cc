using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Authentication;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.Security
{
    /// <summary>
    /// Helper classes to implement various .Net Security capabilities.
    /// </summary>
    [CLSCompliant(false)]
    public static class SecureStringExtensions
    {
        /// <summary>
        /// Converts a string to a secure string.
        /// </summary>
        /// <returns></returns>
        /// <param name="unsecureString"></param>
        public static SecureString ConvertToSecureString(this string unsecureString)
        {
            // Null maps to null rather than to an empty SecureString. An empty string gives an
            // empty SecureString.
            if (unsecureString == null)
            {
                return null;
            }

            // Create a new secure password string that is zero length
            var secureString = new SecureString();

            // Put the unsecure string upon instatiating with a string
            foreach (var x in unsecureString)
            {
                secureString.AppendChar(x);
            }

            // It is not made read-only, so callers can still append to or change it.
            return secureString;
        }

        /// <summary>
        /// Converts a secure string to a regular string.
        /// </summary>
        /// <param name="secureString"></param>
        /// <returns></returns>
        public static string ConvertToUnsecureString(this SecureString secureString)
        {
            // Check to see if we have a secure string to begin with.
            // We can't convert what isn't there...
            if (secureString == null)
            {
                return null;
            }

            var stringPointer = IntPtr.Zero;
            // The managed string is built before the finally block zeroes and frees the unmanaged
            // copy. The returned string is an ordinary managed string and is not cleared.
            try
            {
                // Copy the secure string into unmanaged memory.
                stringPointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);

                // Return the value as a string
                return Marshal.PtrToStringUni(stringPointer);
            }
            finally
            {
                // Zero the string.
                Marshal.ZeroFreeGlobalAllocUnicode(stringPointer);
            }
        }
    }

    /// <summary>
    /// Helper class to get a valid SSL protocol version based on an existing environment setting.
    /// </summary>
    [CLSCompliant(false)]
    public class SslProtocolVersion
    {
        /// <summary>
        /// The name of the minimum supported SSL protocol version environment variable.
        /// </summary>
        public const string MinimumSslProtocolVersionEnvironmentVariable = "PELMEDEX_SSL_MIN_PROTOCOL_VERSION";

        /// <summary>
        /// The name of the SSLv3 SecurityProtocolType/SslProtocol field in the .Net Library.
        /// </summary>
        public const string SSLv3 = "SSLv3";

        /// <summary>
        /// The name of the TLSv1 SecurityProtocolType field in the .Net Library.
        /// </summary>
        public const string TLSv1 = "TLSv1.0";

        /// <summary>
        /// The name of the TLSv11 SecurityProtocolType field in the .Net Library.
        /// </summary>
        public const string TLSv11 = "TLSv1.1";

        /// <summary>
        /// The name of the TLSv12 SecurityProtocolType field in the .Net Library.
        /// </summary>
        public const string TLSv12 = "TLSv1.2";
        /// <summary>
        /// Used when the setting is missing or unrecognised. It includes Ssl3, so it is wider than
        /// any named minimum.
        /// </summary>
        private const SecurityProtocolType _DefaultSecurityProtocolVersions = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        /// <summary>
        /// Used when the setting is missing or unrecognised. SslProtocols.Default adds Ssl3 and Tls
        /// to the two named versions.
        /// </summary>
        private const SslProtocols _DefaultSslProtocolVersions = SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Default;

        /// <summary>
        /// Returns the minimum supported SecurityProtocolType based on an environment variable.  Defaults to SecurityProtocolType.Ssl3 for inclusion.
        /// </summary>
        /// <returns></returns>
        public static SecurityProtocolType GetAllowedSecurityProtocolVersion()
        {
            var minimumVersion = GetEnvironmentVariable();

            return GetAllowedSecurityProtocolVersion(minimumVersion);
        }

        /// <summary>
        /// Returns the minimum supported SslProtocols based on an environment variable.  Defaults to SslProtocols.Ssl3 for inclusion.
        /// </summary>
        /// <returns></returns>
        public static SslProtocols GetAllowedSslProtocolVersion()
        {
            var minimumVersion = GetEnvironmentVariable();

            return GetAllowedSslProtocolVersion(minimumVersion);
        }

        /// <summary>
        /// Returns the minimum supported SecurityProtocolType for the specified version.  Defaults to SecurityProtocolType.Ssl3 for inclusion.
        /// </summary>
        /// <param name="minimumVersion">The minimum version.</param>
        /// <returns></returns>
        public static SecurityProtocolType GetAllowedSecurityProtocolVersion(string minimumVersion)
        {
            SecurityProtocolType allowedSecureyProtocol;

            // Matching is ordinal and case-insensitive, with no trimming: "tlsv1.2" matches but "
            // TLSv1.2" does not. Any unmatched value, including the SSLv3 constant, falls back to
            // the default set.
            if (string.IsNullOrEmpty(minimumVersion))
            {
                allowedSecureyProtocol = _DefaultSecurityProtocolVersions;
            }
            else if (minimumVersion.Equals(TLSv1, StringComparison.OrdinalIgnoreCase))
            {
                allowedSecureyProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            else if (minimumVersion.Equals(TLSv11, StringComparison.OrdinalIgnoreCase))
            {
                allowedSecureyProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            else if (minimumVersion.Equals(TLSv12, StringComparison.OrdinalIgnoreCase))
            {
                allowedSecureyProtocol = SecurityProtocolType.Tls12;
            }
            else
            {
                allowedSecureyProtocol = _DefaultSecurityProtocolVersions;
            }

            CommonTraceTopics.Common.Note("Supported protocol types: {}", allowedSecureyProtocol.ToString("F"));

            return allowedSecureyProtocol;
        }

        /// <summary>
        /// Returns the minimum supported SslProtocols for the specified version.  Defaults to SslProtocols.SSLv3 for inclusion.
        /// </summary>
        /// <param name="minimumVersion">The minimum version.</param>
        /// <returns></returns>
        public static SslProtocols GetAllowedSslProtocolVersion(string minimumVersion)
        {
            SslProtocols allowedSslProtocol;

            // This uses the same mapping as the SecurityProtocolType overload, so keep the two in
            // step when adding a version.
            if (string.IsNullOrEmpty(minimumVersion))
            {
                allowedSslProtocol = _DefaultSslProtocolVersions;
            }
            else if (minimumVersion.Equals(TLSv1, StringComparison.OrdinalIgnoreCase))
            {
                allowedSslProtocol = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
            }
            else if (minimumVersion.Equals(TLSv11, StringComparison.OrdinalIgnoreCase))
            {
                allowedSslProtocol = SslProtocols.Tls11 | SslProtocols.Tls12;
            }
            else if (minimumVersion.Equals(TLSv12, StringComparison.OrdinalIgnoreCase))
            {
                allowedSslProtocol = SslProtocols.Tls12;
            }
            else
            {
                allowedSslProtocol = _DefaultSslProtocolVersions;
            }

            CommonTraceTopics.Common.Note("Supported protocol types: {}", allowedSslProtocol.ToString("F"));

            return allowedSslProtocol;
        }

        /// <summary>
        /// Gets the supported protocol version from the specified environment version.
        /// </summary>
        /// <returns></returns>
        private static string GetEnvironmentVariable()
        {
            // Only the machine scope is read, so process or user values of the variable are
            // ignored. The result is null when unset, which selects the default set.
            return Environment.GetEnvironmentVariable(MinimumSslProtocolVersionEnvironmentVariable, EnvironmentVariableTarget.Machine);
        }

        /// <summary>
        /// Attempts to upgrade the HTTPS security to the maximum supported protocol.
        /// <para>Please note the app.config <c>appContextSwitchOverrides</c> setting must not be set to true for an upgraded value to be applied.  Otherwise, this method will work but not make any difference.</para>
        /// </summary>
        public static void AttemptHttpsSecurityUpgrade()
        {
            try
            {
                // The setter is process-wide and applies to connections made afterwards. If it
                // throws, the previous value stays in place and is only logged.
                ServicePointManager.SecurityProtocol = GetAllowedSecurityProtocolVersion();
            }
            catch (Exception)
            {
                // Ignoring any issues here, log and send on our way
                CommonTraceTopics.Common.Warning("Requested https protocol is lower than expected! Got {}. Make sure .Net Framework 4.5.2 is installed on this machine.", ServicePointManager.SecurityProtocol);
            }
        }
    }
}
