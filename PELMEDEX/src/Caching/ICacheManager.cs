/*
 * Defines a cache over System.Web.Caching types: data is inserted under a string key with a
 * sliding, absolute or fully specified expiration and a removal callback, then read back typed
 * through Get<T>. All four members also take trailing params args alongside the key.
 */
using System;
using System.Web.Caching;

namespace PELMEDEX.Caching
{
    public interface ICacheManager
    {
        void Insert(string key, object data, TimeSpan slidingExpiration, CacheItemRemovedCallback cacheItemRemovedCallback, params object[] args);

        void Insert(string key, object data, DateTime absoluteExpiration, CacheItemRemovedCallback cacheItemRemovedCallback, params object[] args);

        /// <summary>
        /// Full overload, taking a dependency, both expiration kinds and a priority together.
        /// </summary>
        void Insert(string key, object data, CacheDependency dependency, DateTime absoluteExpiration, TimeSpan slidingExpiration, CacheItemPriority priority, CacheItemRemovedCallback cacheItemRemovedCallback, params object[] args);

        T Get<T>(string key, params object[] args);
    }
}
