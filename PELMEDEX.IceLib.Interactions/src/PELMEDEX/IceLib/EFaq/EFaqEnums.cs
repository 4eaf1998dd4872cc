namespace PELMEDEX.IceLib.EFaq
{
    /// <summary>
    /// Internal query modes; their numeric order is the value sent, so add new modes only at the
    /// end.
    /// </summary>
    enum EFaqQueryMode
    {
        NaturalLanguage,
        BooleanExpression,
        Wildcard,
        AutoDetect,
        FetchEntries
    }

    /// <summary>
    /// Properties of an EFaq server.
    /// </summary>
    public enum EFaqServerProperty
    {
        /// <summary>
        /// No property specified.
        /// </summary>
        None,
        /// <summary>
        /// Server name.
        /// </summary>
        ServerName,
        /// <summary>
        /// FAQ topics.
        /// </summary>
        FaqTopics,
    }
}
