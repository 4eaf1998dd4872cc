using System;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Which stored credentials may be loaded.
    /// </summary>
    [Flags]
    public enum LoadFlags
    {
        /// <summary>The credentials saved for the application.</summary>
        Application = 0x1,
        /// <summary>The default credentials.</summary>
        Default = 0x2,
        /// <summary>The credentials saved for other applications.</summary>
        OtherApplications = 0x4,
        /// <summary>Any credentials.</summary>
        Any = Application | Default | OtherApplications
    }
}
