namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Defines enums used to partition the alert sets based on what kinds of alert sets are desired from the STAT server.
    /// </summary>
    internal enum AlertSetCategories
    {
        /// <summary>
        /// Unknown category.
        /// </summary>
        Unknown = 0x0,

        /// <summary>
        /// The shared alert sets.
        /// </summary>
        Shared = 0x01,

        /// <summary>
        /// The owned alert sets.
        /// </summary>
        Owned = 0x02,

        /// <summary>
        /// The subscribed alert sets.
        /// </summary>
        Subscribed = 0x04,

        /// <summary>
        /// The owner default alert sets.
        /// </summary>
        OwnerDefault = 0x08,

        /// <summary>
        /// The alert sets which the calling user has administer permission on.
        /// </summary>
        AdminAccess = 0x10,

        /// <summary>
        /// All category.
        /// </summary>
        All = 0x01 | 0x02 | 0x04 | 0x08
    }
}
