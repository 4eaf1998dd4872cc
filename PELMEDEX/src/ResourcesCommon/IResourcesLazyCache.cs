namespace PELMEDEX.ResourcesCommon
{
    /// <summary>
    ///     Contract for a cache that creates resources on first request.
    /// </summary>
    public interface IResourcesLazyCache
    {
        /// <summary>
        /// create builds the value for id on first request; T must be a class.
        /// </summary>
        T Get<T>(string id, Function<T> create) where T : class;
    }
}
