namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Specifies if a retry strategy applies to all items
    /// or to only those items which were previously
    /// not successfully transferred.
    /// </summary>
    public enum RetryStrategyType
    {
        /// <summary>
        /// The strategy applies to all added messages.
        /// </summary>
        All = 0,

        /// <summary>
        /// The strategy applies to only those messages which
        /// have not been successfully played or recorded.
        /// </summary>
        Incomplete = 1,
    }
}
