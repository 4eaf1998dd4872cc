using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace PELMEDEX.Security.Principal
{
    /// <summary>
    /// Provides a mechanism to impersonate other security principles in the current execution context.
    /// </summary>
    public class UserImpersonation
    {
        /// <summary>
        /// Logs a user onto a local computer.
        /// </summary>
        /// <param name="lpszUsername">The user's name.</param>
        /// <param name="lpszDomain">The domain on which the user's name is valid.</param>
        /// <param name="lpszPassword">The user's password.</param>
        /// <param name="dwLogonType">The logon type.</param>
        /// <param name="dwLogonProvider">The logon provider.</param>
        /// <param name="phToken">[out] Specifies the address where a handle to the access token is stored.</param>
        /// <returns>Nonzero if the function succeeds. </returns>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(string lpszUsername,
                                             string lpszDomain,
                                             string lpszPassword,
                                             int dwLogonType,
                                             int dwLogonProvider,
                                             ref IntPtr phToken);

        /// <summary>
        /// Interactive logon type.
        /// </summary>
        private const int LOGON32_LOGON_INTERACTIVE = 2;

        /// <summary>
        /// Only use when impersonating a network user.
        /// </summary>
        private const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;

        /// <summary>
        /// Default logon provider.
        /// </summary>
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        /// <summary>
        /// Closes an open object handle.
        /// </summary>
        /// <param name="handle">[in] Handle to an open object.</param>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Creates a new access token that duplicates one already in existance.
        /// </summary>
        /// <param name="ExistingTokenHandle">[in] A handle to an access token opened with TOKEN_DUPLICATE access.</param>
        /// <param name="SECURITY_IMPERSONATION_LEVEL">[in] Specifies a SECURITY_IMPERSONATION_LEVEL enumerated type that supplies the impersonation level of the new token.</param>
        /// <param name="DuplicateTokenHandle">[out] Specifies a pointer to a HANDLE variable that receives the new token.</param>
        /// <returns></returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DuplicateToken(IntPtr ExistingTokenHandle,
                                                  int SECURITY_IMPERSONATION_LEVEL,
                                                  ref IntPtr DuplicateTokenHandle);

        /// <summary>
        /// Determines if a process is impersonating in a thread.
        /// </summary>
        public bool IsImpersonating
        {
            // True from a successful Impersonate until Undo. A failed logon leaves it unchanged.
            get { return m_ImpersonatedUser != null; }
        }

        /// <summary>
        /// Starts impersonation as a different user.
        /// </summary>
        /// <param name="domainName">The domain on which the login is valid.</param>
        /// <param name="username">The username to impersonate.</param>
        /// <param name="password">The user's password.</param>
        /// <remarks>This should not be used in production code</remarks>
        /// <exception cref="System.ComponentModel.Win32Exception">If the user could not be logged in.</exception>
        /// <exception cref="System.Security.SecurityException">If the caller does not have the SecurityPermission to control Principals.</exception>
        [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        public void Impersonate(string domainName, string username, string password)
        {
            // Initialize tokens
            m_TokenHandle = IntPtr.Zero;

            // Call LogonUser to obtain a handle to an access token.
            var returnValue = LogonUser(username, domainName, password,
                LOGON32_LOGON_NETWORK_CLEARTEXT, LOGON32_PROVIDER_DEFAULT,
                ref m_TokenHandle);

            // On this path nothing is impersonated. The error code must be read straight after
            // LogonUser, whose import sets SetLastError, before any other call can overwrite it.
            if (returnValue == false)
            {
                // Throw a security exception
                var ret = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(ret);
            }

            // The token handle stays open for the whole impersonation, and Undo closes it.
            var newId = new WindowsIdentity(m_TokenHandle);
            // The current thread runs under the new identity until Undo.
            m_ImpersonatedUser = newId.Impersonate();
        }

        /// <summary>
        /// Reverts the process back to operating under the credentials of its owner.
        /// </summary>
        /// <remarks>It is a good idea to wrap this call in a try/finally block to be sure that the impersonation gets reverted</remarks>
        public void Undo()
        {
            // The identity is reverted before the token it came from is closed. Each field is
            // reset after release, so calling Undo again, or without a prior Impersonate, does
            // nothing.
            if (m_ImpersonatedUser != null)
            {
                m_ImpersonatedUser.Undo();
                m_ImpersonatedUser = null;
            }
            if (m_TokenHandle != IntPtr.Zero)
            {
                CloseHandle(m_TokenHandle);
                m_TokenHandle = IntPtr.Zero;
            }
        }

        private IntPtr m_TokenHandle = new IntPtr(0);
        private IntPtr m_DupeTokenHandle = new IntPtr(0);
        private WindowsImpersonationContext m_ImpersonatedUser = null;
    }
}
