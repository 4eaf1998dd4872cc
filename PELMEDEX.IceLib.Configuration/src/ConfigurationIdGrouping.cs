using System;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Defines how configuration IDs are grouped.
    /// </summary>
    public enum ConfigurationIdGrouping : int
    {
        /// <summary>
        /// All IDs.
        /// </summary>
        All = 0,
        /// <summary>
        /// A single ID.
        /// </summary>
        Single = 1,
        /// <summary>
        /// A group of IDs.
        /// </summary>
        Group = 2,
        /// <summary>
        /// All groups of IDs.
        /// </summary>
        [Obsolete("AllGroups is not used, use Group instead.")]
        AllGroups = 3,
        /// <summary>
        /// No grouping given.
        /// </summary>
        None = 4,
    }
}
