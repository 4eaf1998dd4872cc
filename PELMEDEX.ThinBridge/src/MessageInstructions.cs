using System;

namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// Flags attribute lets values combine bitwise; None is zero, so no bits are set.
    /// </summary>
    [Flags]
    public enum MessageInstructions
    {
        None = 0,

        /// <summary>
        /// Requests 64bit R/W.
        /// </summary>
        ReadWrite64Bit = 1,

        /// <summary>
        /// Set for servers from session manager version 5 on, whose bulk results carry rights.
        /// </summary>
        InfoOnly = 2
    }
}
