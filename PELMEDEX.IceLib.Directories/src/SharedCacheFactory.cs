/*
 * Keeps one process-wide registry of SharedCache instances for contact entries, split into
 * per-category dictionaries keyed by SharedKey. GetCache finds or creates the cache for a key and
 * registers the caller as a consumer of it. ReleaseCache drops a registry entry only once that
 * cache reports zero consumers. Consumers leave a cache through SharedCache.CleanUpConsumer, so
 * that call must come before ReleaseCache or the entry stays registered. Both methods hold one
 * lock for the whole lookup, so creation and removal never interleave.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Caches to manage a common cache for directory objects
    /// </summary>
    internal class SharedCacheFactory
    {
        /// <summary>
        /// Eager singleton created at type initialization; the private constructor keeps it the
        /// only instance.
        /// </summary>
        private static readonly SharedCacheFactory _Factory = new SharedCacheFactory();

        /// <summary>
        /// Caches for General keys; each dictionary relies on SharedKey's own equality and hashing
        /// to decide whether two callers share a cache.
        /// </summary>
        private readonly Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>> _GeneralDirectories =
            new Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>>();

        /// <summary>
        /// Serves both Company and Workgroup keys, so whether keys from those two categories can
        /// meet here depends on SharedKey equality.
        /// </summary>
        private readonly Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>> _CompanyWorkgroupDirectories =
            new Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>>();

        /// <summary>
        /// This and the next three dictionaries each serve one category: SpeedDial, StationGroup,
        /// GroupAndProfile and Tracker.
        /// </summary>
        private readonly Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>> _SpeedDialDirectories =
            new Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>>();

        private readonly Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>> _StationGroupDirectories =
            new Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>>();

        private readonly Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>>
            _GroupAndProfileDirectories =
                new Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>>();

        private readonly Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>> _TrackerDirectories =
            new Dictionary<SharedKey, SharedCache<ContactEntry, ContactEntryHash>>();

        /// <summary>
        /// Guards all six dictionaries; every read and write in GetCache and ReleaseCache happens
        /// under it, since Dictionary itself is not thread safe.
        /// </summary>
        private readonly object _MyLock = new object();

        private SharedCacheFactory()
        {
        }

        /// <summary>
        /// The only way to reach the singleton and its dictionaries.
        /// </summary>
        internal static SharedCacheFactory GetInstance()
        {
            return _Factory;
        }

        /// <summary>
        /// Get the cache for this category and add the consumer to that cache
        /// </summary>
        internal SharedCache<ContactEntry, ContactEntryHash> GetCache(SharedKey sharedKey,
            ISharedCacheConsumer<ContactEntry, ContactEntryHash> consumer)
        {
            // Traces entry and exit of the call; any exception below is traced and then rethrown
            // unchanged.
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status(
                                "Get cache: {}", sharedKey.ToString());
                    // Holding the lock across lookup, creation and AddConsumer stops two callers
                    // with one key from each creating a cache, and stops ReleaseCache from
                    // removing a cache before the new consumer is counted.
                    lock (_MyLock)
                    {
                        // Each case repeats one find-or-create pattern against its own category's
                        // dictionary; only the dictionary differs.
                        switch (sharedKey.Category)
                        {
                            case DirectoryMetadataCategory.General:
                                // On a miss a new cache is created, named after the key's text,
                                // and registered before the consumer is added.
                                SharedCache<ContactEntry, ContactEntryHash> generalSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (!_GeneralDirectories.TryGetValue(sharedKey, out generalSharedCache))
                                {
                                    generalSharedCache =
                                        new SharedCache<ContactEntry, ContactEntryHash>(sharedKey.ToString());
                                    _GeneralDirectories.Add(sharedKey, generalSharedCache);
                                }
                                // Every call adds the consumer again, since AddConsumer does not
                                // check for duplicates; two GetCache calls with one consumer
                                // register it twice, and one CleanUpConsumer removes just one of
                                // those.
                                generalSharedCache.AddConsumer(consumer);
                                // Every consumer of an equal key gets this same instance back,
                                // which is how they come to share entries.
                                return generalSharedCache;
                            // Company and Workgroup fall through to one branch and share a
                            // dictionary.
                            case DirectoryMetadataCategory.Company:
                            case DirectoryMetadataCategory.Workgroup:
                                SharedCache<ContactEntry, ContactEntryHash> companyWorkgroupSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (!_CompanyWorkgroupDirectories.TryGetValue(sharedKey, out companyWorkgroupSharedCache))
                                {
                                    companyWorkgroupSharedCache =
                                        new SharedCache<ContactEntry, ContactEntryHash>(sharedKey.ToString());
                                    _CompanyWorkgroupDirectories.Add(sharedKey, companyWorkgroupSharedCache);
                                }
                                companyWorkgroupSharedCache.AddConsumer(consumer);
                                return companyWorkgroupSharedCache;
                            // SpeedDial, StationGroup, GroupAndProfile and Tracker below follow
                            // the identical pattern.
                            case DirectoryMetadataCategory.SpeedDial:
                                SharedCache<ContactEntry, ContactEntryHash> speedDialSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (!_SpeedDialDirectories.TryGetValue(sharedKey, out speedDialSharedCache))
                                {
                                    speedDialSharedCache =
                                        new SharedCache<ContactEntry, ContactEntryHash>(sharedKey.ToString());
                                    _SpeedDialDirectories.Add(sharedKey, speedDialSharedCache);
                                }
                                speedDialSharedCache.AddConsumer(consumer);
                                return speedDialSharedCache;
                            case DirectoryMetadataCategory.StationGroup:
                                SharedCache<ContactEntry, ContactEntryHash> stationGroupSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (!_StationGroupDirectories.TryGetValue(sharedKey, out stationGroupSharedCache))
                                {
                                    stationGroupSharedCache =
                                        new SharedCache<ContactEntry, ContactEntryHash>(sharedKey.ToString());
                                    _StationGroupDirectories.Add(sharedKey, stationGroupSharedCache);
                                }
                                stationGroupSharedCache.AddConsumer(consumer);
                                return stationGroupSharedCache;
                            case DirectoryMetadataCategory.GroupAndProfile:
                                SharedCache<ContactEntry, ContactEntryHash> groupAndProfileSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (!_GroupAndProfileDirectories.TryGetValue(
                                            sharedKey, out groupAndProfileSharedCache))
                                {
                                    groupAndProfileSharedCache =
                                        new SharedCache<ContactEntry, ContactEntryHash>(sharedKey.ToString());
                                    _GroupAndProfileDirectories.Add(sharedKey, groupAndProfileSharedCache);
                                }
                                groupAndProfileSharedCache.AddConsumer(consumer);
                                return groupAndProfileSharedCache;
                            case DirectoryMetadataCategory.Tracker:
                                SharedCache<ContactEntry, ContactEntryHash> trackerSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (!_TrackerDirectories.TryGetValue(sharedKey, out trackerSharedCache))
                                {
                                    trackerSharedCache =
                                        new SharedCache<ContactEntry, ContactEntryHash>(sharedKey.ToString());
                                    _TrackerDirectories.Add(sharedKey, trackerSharedCache);
                                }
                                trackerSharedCache.AddConsumer(consumer);
                                return trackerSharedCache;
                            // Any other category gets no cache: the consumer is not registered
                            // anywhere and the caller receives null, so callers must check the
                            // result.
                            default:
                                TraceTopics.Directories.error(
                                    "Unknown metadata category: {}", sharedKey.Category);
                                return null;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // If the failure happened inside the lock, the lock is already released here;
                    // rethrowing keeps the failure visible to the caller.
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Release the cache for this category once it has no consumers left
        /// </summary>
        internal void ReleaseCache(SharedKey sharedKey)
        {
            // Tolerates keys that were never handed out: a miss in the dictionary does nothing.
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status(
                                "Releasing cache: {}", sharedKey.ToString());
                    // Same lock as GetCache, so no consumer can be added between the count check
                    // and the removal.
                    lock (_MyLock)
                    {
                        switch (sharedKey.Category)
                        {
                            case DirectoryMetadataCategory.General:
                                SharedCache<ContactEntry, ContactEntryHash> generalSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (_GeneralDirectories.TryGetValue(sharedKey, out generalSharedCache))
                                {
                                    // A cache still in use stays registered; for example, with two
                                    // consumers and one cleaned up, ConsumerCount is 1, so this
                                    // release does nothing and a later one removes it.
                                    if (generalSharedCache.ConsumerCount == 0)
                                    {
                                        // Only the registry entry is dropped here; if the last
                                        // consumer left through CleanUpConsumer, the cache's
                                        // objects were already cleared there.
                                        _GeneralDirectories.Remove(sharedKey);
                                    }
                                }

                                break;
                            // Company and Workgroup share one branch again, matching GetCache.
                            case DirectoryMetadataCategory.Company:
                            case DirectoryMetadataCategory.Workgroup:
                                SharedCache<ContactEntry, ContactEntryHash> companyWorkgroupSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (_CompanyWorkgroupDirectories.TryGetValue(sharedKey, out companyWorkgroupSharedCache))
                                {
                                    if (companyWorkgroupSharedCache.ConsumerCount == 0)
                                    {
                                        _CompanyWorkgroupDirectories.Remove(sharedKey);
                                    }
                                }

                                break;
                            case DirectoryMetadataCategory.SpeedDial:
                                SharedCache<ContactEntry, ContactEntryHash> speedDialSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (_SpeedDialDirectories.TryGetValue(sharedKey, out speedDialSharedCache))
                                {
                                    if (speedDialSharedCache.ConsumerCount == 0)
                                    {
                                        _SpeedDialDirectories.Remove(sharedKey);
                                    }
                                }

                                break;
                            case DirectoryMetadataCategory.StationGroup:
                                SharedCache<ContactEntry, ContactEntryHash> stationGroupSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (_StationGroupDirectories.TryGetValue(sharedKey, out stationGroupSharedCache))
                                {
                                    if (stationGroupSharedCache.ConsumerCount == 0)
                                    {
                                        _StationGroupDirectories.Remove(sharedKey);
                                    }
                                }

                                break;
                            case DirectoryMetadataCategory.GroupAndProfile:
                                SharedCache<ContactEntry, ContactEntryHash> groupAndProfileSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (_GroupAndProfileDirectories.TryGetValue(
                                        sharedKey, out groupAndProfileSharedCache))
                                {
                                    if (groupAndProfileSharedCache.ConsumerCount == 0)
                                    {
                                        _GroupAndProfileDirectories.Remove(sharedKey);
                                    }
                                }

                                break;
                            case DirectoryMetadataCategory.Tracker:
                                SharedCache<ContactEntry, ContactEntryHash> trackerSharedCache = null;
                                // we get a share cache reference differently depending on the type
                                if (_TrackerDirectories.TryGetValue(sharedKey, out trackerSharedCache))
                                {
                                    if (trackerSharedCache.ConsumerCount == 0)
                                    {
                                        _TrackerDirectories.Remove(sharedKey);
                                    }
                                }

                                break;
                            // Unknown categories are only logged; nothing is removed and no
                            // exception is thrown.
                            default:
                                TraceTopics.Directories.error(
                                    "Unknown metadata category: {}", sharedKey.Category);
                                break;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Failures are traced and then rethrown, as in GetCache.
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }
    }
}
