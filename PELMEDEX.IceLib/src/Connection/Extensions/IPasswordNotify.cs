using System;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// The notifier that <see cref="PasswordEventArgs.PasswordNotify"/> once held; no longer used.
    /// </summary>
    [Obsolete("No longer used.")]
    public interface IPasswordNotify
    {
    }
}
