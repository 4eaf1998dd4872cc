using System;

namespace PELMEDEX.Runtime.Serialization
{
    /// <summary>
    /// Options for <see cref="Base64StringSerializer"/>.
    /// </summary>
    [Flags]
    public enum Base64StringSerializerOptions
    {
        None = 0,
        /// <summary>
        /// Flags; None is zero, so no option is set by default.
        /// </summary>
        AssemblyNameDebugReleaseInvariant = 0x0001
    }
}
