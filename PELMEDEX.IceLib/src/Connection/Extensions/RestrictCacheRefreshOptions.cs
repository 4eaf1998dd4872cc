namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Limits on when a custom profile cache is refreshed from the server.
    /// </summary>
    public enum RestrictCacheRefreshOptions
    {
        /// <summary>The cache refreshes whenever needed.</summary>
        NoRestrictions = 0,
        /// <summary>Get operations do not refresh the cache.</summary>
        RestrictOnGetOperations,
        /// <summary>No cache is loaded.</summary>
        NoCacheLoaded
    }
}
