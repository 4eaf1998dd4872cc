using System;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The Windows authentication protocols that may be tried.
    /// </summary>
    [Flags]
    public enum WindowsAuthProtocols
    {
        /// <summary>NTLM.</summary>
        Ntlm = 0x1,
        /// <summary>Kerberos.</summary>
        Kerberos = 0x2,
        /// <summary>NTLM and Kerberos.</summary>
        All = Ntlm | Kerberos
    }
}
