namespace PELMEDEX.IceLib
{
    /// <summary>
    /// The kinds of server failure that the library's own exceptions stand for; an exception keeps
    /// its kind in <see cref="IceLibException.ErrorType"/>. The values follow those of
    /// <see cref="Connection.ErrorType"/>, so that the two never mean the same number.
    /// </summary>
    internal static class EicException
    {
        internal enum Types
        {
            /// <summary>The server refused for want of a licence.</summary>
            eServerLicensingException = 4,
            /// <summary>A new password breaks the password policy.</summary>
            ePasswordPolicyViolationException = 5,
            /// <summary>The server does not support the operation.</summary>
            eServerOperationNotSupportedException = 6
        }
    }
}
