using System;
using System.Collections.Generic;

namespace PELMEDEX.ResourcesCommon
{
    /// <summary>
    /// The ResourcesCache can be used to store short-lived resources during a single session. 
    /// Multi-threaded operations should be avoided when using this class.
    /// This class is best used when performance is needed to retrieve ICO, JPG Images. 
    /// It avoids large object heap problems by keeping a singleton copy of the resource 
    /// in memory in a format that is easily optimized and GC'd.
    /// </summary>
    public class ResourcesLazyCache : IResourcesLazyCache
    {
        private readonly IDictionary<string, object> _cache = new Dictionary<string, object>(StringComparer.Ordinal);
        private readonly object _syncRoot = new object();

        public T Get<T>(string id, Function<T> create) where T : class
        {
            Guard.ArgumentNotNullOrEmptyString(id, "The key to a cached object must not be null or an empty string!");
            Guard.ArgumentNotNull(create, "You must provide a factory delegate!");

            // The type name is part of the key, so one id can hold an Icon and a Bitmap side by
            // side, e.g. "System.Drawing.Icon" + "Save16x16".
            var fullId = typeof(T).FullName + id;

            object value;

            if (_cache.TryGetValue(fullId, out value))
                return value as T;

            lock (_syncRoot)
            {
                // Checked again under the lock, so two callers that both missed run create only
                // once.
                if (_cache.TryGetValue(fullId, out value))
                    return value as T;

                // The lock is reentrant, so create may itself call Get, as the composite
                // containers do. A null result is stored too.
                var result = create();

                _cache[fullId] = result;

                return result;
            }
        }

        public IDictionary<string, object> Cache
        {
            get { return _cache; }
        }
    }
}
