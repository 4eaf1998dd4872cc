using System;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// When a session's user is made ready for interactions.
    /// </summary>
    [Flags]
    public enum ReadyForInteractionsType
    {
        /// <summary>Never.</summary>
        None = 0,
        /// <summary>After logging in.</summary>
        AfterLogin = 0x1,
        /// <summary>After changing station.</summary>
        AfterChangeStation = 0x2
    }
}
