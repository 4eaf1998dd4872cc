namespace PELMEDEX.Caching
{
    using System;
    using System.Web;
    using System.Web.Caching;

    /// <summary>
    /// Provides a cache manager that handles all of your caching needs without the need
    /// to know about implementing web caching.
    /// </summary>
    public class InMemoryCacheManager : ICacheManager
    {
        #region Instance Methods
        #region ---- Public ----

        #region ---- ICacheManager Implementation ----
        /// <summary>
        /// Inserts an item into the cache.
        /// </summary>
        /// <param name="key">The key to insert the item into.</param>
        /// <param name="data">The object that should be cached.</param>
        /// <param name="slidingExpiration">Sets the sliding expiration before the item gets removed from the cache.</param>
        /// <param name="cacheItemRemovedCallback">A delegate that is called when the item is removed from the cache.</param>
        /// <param name="args">Optional arguments string formatted into <paramref name="key"/>.</param>
        public void Insert(string key, object data, TimeSpan slidingExpiration, CacheItemRemovedCallback cacheItemRemovedCallback, params object[] args)
        {
            // DateTime.MaxValue stands in for no absolute expiration, which ASP.NET requires when
            // a sliding expiration is used.
            Insert(key, data, null, DateTime.MaxValue, slidingExpiration, CacheItemPriority.Normal, cacheItemRemovedCallback, args);
        }

        /// <summary>
        /// Inserts an item into the cache.
        /// </summary>
        /// <param name="key">The key to insert the item into.</param>
        /// <param name="data">The object that should be cached.</param>
        /// <param name="absoluteExpiration">Sets the absolute expiration before the item gets removed from the cache.</param>
        /// <param name="cacheItemRemovedCallback">A delegate that is called when the item is removed from the cache.</param>
        /// <param name="args">Optional arguments string formatted into <paramref name="key"/>.</param>
        public void Insert(string key, object data, DateTime absoluteExpiration, CacheItemRemovedCallback cacheItemRemovedCallback, params object[] args)
        {
            // Passes NoSlidingExpiration because the cache throws if both an absolute and a
            // sliding expiration are set.
            Insert(key, data, null, absoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Normal, cacheItemRemovedCallback, args);
        }

        /// <summary>
        /// Inserts an item into the cache.
        /// </summary>
        /// <param name="key">The key to insert the item into.</param>
        /// <param name="data">The object that should be cached.</param>
        /// <param name="dependency">A cache dependency if any.</param>
        /// <param name="absoluteExpiration">Sets the absolute expiration before the item gets removed from the cache.</param>
        /// <param name="slidingExpiration">Sets the sliding expiration before the item gets removed from the cache.</param>
        /// <param name="priority">A <b>CacheItemPriority</b> which determines which item is removed in the case of low memory.</param>
        /// <param name="cacheItemRemovedCallback">A delegate that is called when the item is removed from the cache.</param>
        /// <param name="args">Optional arguments string formatted into <paramref name="key"/>.</param>
        public void Insert(string key, object data, CacheDependency dependency, DateTime absoluteExpiration, TimeSpan slidingExpiration,
             CacheItemPriority priority, CacheItemRemovedCallback cacheItemRemovedCallback, params object[] args)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (data == null)
            {
                // Null data is ignored without an error, because HttpRuntime.Cache.Insert throws
                // on a null value.
                return;
            }

            // The key is only formatted when arguments are given, so a key holding literal braces
            // works as long as no args are passed.
            if (args.Length > 0)
            {
                key = string.Format(key, args);
            }

            HttpRuntime.Cache.Insert(key, data, dependency, absoluteExpiration, slidingExpiration, priority, cacheItemRemovedCallback);
        }

        /// <summary>
        /// Gets the cache item for the specified key.
        /// </summary>
        /// <typeparam name="T">The type of the item to retrieve.</typeparam>
        /// <param name="key">The key to lookup in the cache.</param>
        /// <param name="args">Optional arguments string formatted into <paramref name="key"/>.</param>
        /// <returns>The item from the cache.</returns>
        public T Get<T>(string key, params object[] args)
        {
            if (args.Length > 0)
            {
                key = string.Format(key, args);
            }

            // A missing entry gives null, so for a value type T this cast throws
            // NullReferenceException, not a default value.
            return (T)HttpRuntime.Cache.Get(key);
        }
        #endregion
        #endregion
        #endregion
    }
}
