using System.Globalization;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// Manages access to the allowable authentications cache.
    /// </summary>
    class AllowableAuthenticationsCacheManager
    {
        /// <summary>
        /// Used to ensure that the singleton is properly synchronized.
        /// </summary>
        private static readonly object _SingletonSync = new object();

        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static volatile AllowableAuthenticationsCacheManager _Instance;

        /// <summary>
        /// The cache for allowable authentications.
        /// </summary>
        private readonly AllowableAuthenticationsCache _Cache;

        /// <summary>
        /// Returns a singleton instance.
        /// </summary>
        /// <param name="fileNameOverride">file name override. Gets used if not null</param>
        /// <returns>The single instance of the manager.</returns>
        public static AllowableAuthenticationsCacheManager GetInstance(string fileNameOverride)
        {
            // Double-checked locking: the volatile field lets the unlocked check see a fully built
            // instance, and the second check inside the lock stops two threads from each creating
            // one.
            if (_Instance == null)
            {
                lock (_SingletonSync)
                {
                    if (_Instance == null)
                    {
                        // Only the first caller's override takes effect; overrides passed on later
                        // calls are ignored once the instance exists.
                        _Instance = new AllowableAuthenticationsCacheManager(fileNameOverride);
                    }
                }
            }

            return _Instance;
        }

        /// <summary>
        /// The syncronization root for this class.
        /// </summary>
        private readonly object _SyncRoot = new object();

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="fileNameOverride">file name override. Gets used if not null</param>
        private AllowableAuthenticationsCacheManager(string fileNameOverride)
        {
            // Locking in the constructor mirrors the other members, though no other thread can
            // reach this object until it is published.
            lock (_SyncRoot)
            {
                _Cache = new AllowableAuthenticationsCache(fileNameOverride);
                _Cache.LoadFile();
            }
        }

        /// <summary>
        /// Saves the allowable authentications to cache.
        /// </summary>
        /// <param name="allowableAuthentications">The allowable authentications.</param>
        /// <param name="hostName">The host name allowable authentications are for.</param>
        /// <param name="cultureInfo">The culture info allowable authentications are in.</param>
        public void SetAllowableAuthentications(AllowableAuthentications allowableAuthentications, string hostName, CultureInfo cultureInfo)
        {
            using (TraceTopics.Session.scope())
            {
                Guard.ArgumentNotNull(allowableAuthentications, "allowableAuthentications");
                Guard.ArgumentNotNullOrEmptyString(hostName, "hostName");
                Guard.ArgumentNotNull(cultureInfo, "cultureInfo");
                
                TraceTopics.Session.status("Invoked.  AllowableAuthentications=[{}], HostName={}, CultureInfo={}.", 
                                            allowableAuthentications, hostName, cultureInfo);

                lock (_SyncRoot)
                {
                    // The culture's name, for example "en-US", is the language key, so "en" and
                    // "en-US" are cached as different languages.
                    _Cache.Save(allowableAuthentications, hostName, cultureInfo.Name);
                }
            }
        }
        
        /// <summary>
        /// Returns allowable authentications in cache for the provided <paramref name="hostName"/>.
        /// </summary>
        /// <param name="hostName">The host name to retrieve allowable authentications for.</param>
        /// <param name="cultureInfo">The culture info to retrieve the allowable authentications in.</param>
        /// <returns>The <see cref="AllowableAuthentications"/> for the <paramref name="hostName"/>, or <c>null</c> if none are cached.</returns>
        public AllowableAuthentications GetAllowableAuthentications(string hostName, CultureInfo cultureInfo)
        {
            using (TraceTopics.Session.scope())
            {
                Guard.ArgumentNotNullOrEmptyString(hostName, "hostName");
                Guard.ArgumentNotNull(cultureInfo, "cultureInfo");

                TraceTopics.Session.status("Invoked.  HostName={}, CultureInfo={}.", hostName, cultureInfo);

                // The cache is not thread-safe, so every read and write goes through this one
                // lock.
                lock (_SyncRoot)
                {
                    AllowableAuthenticationsHostsCache allowableAuthenticationsHostsCache = _Cache.GetAllowableAuthentications(hostName);
                    // A missing host yields null so callers can tell that nothing is cached.
                    return allowableAuthenticationsHostsCache == null
                               ? null
                               : AllowableAuthentications.GetFromHostsCache(allowableAuthenticationsHostsCache, cultureInfo.Name);
                }
            }
        }
    }
}
