/*
 * Keeps the statistic catalog as a list of category XML strings, mirrors each category into the
 * watcher's definition cache, and persists the list to a file in the session's file cache. There
 * are two file formats. In the plain one, the first line reads False and each following line is
 * one category's XML. In the keyed one, the first line reads True and the lines then alternate
 * between key and XML. Load picks the format from that first line and replays the entries through
 * the matching AddToWatcherCache, and each Save overload updates the list the same way before
 * rewriting the whole file. The IsCacheStale overloads compare the in-memory list against a
 * catalog without changing anything.
 */
namespace PELMEDEX.IceLib.Statistics
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.IceLib.Statistics.Internal.XmlTransforms;

    /// <summary>
    /// Handles statistic definition category caching.
    /// </summary>
    internal class StatisticCatalogFileCache
    {
        /// <summary>
        /// Stripped from each category's XML before writing, so one category fits on one line and
        /// Load can read it back with a single ReadLine.
        /// </summary>
        private const string _NewLine = "\n";

        private const string _CacheFileName = "IceLib.I3StatisticCatalogCache";

        /// <summary>
        /// Value that, in a keyed catalog, marks the entry with that key for removal instead of
        /// carrying XML; it is compared case-insensitively, so "delete" also matches.
        /// </summary>
        private const string _DeleteString = "Delete";

        /// <summary>
        /// Taken from the watcher's manager at construction and used to locate the cache file and
        /// temporary files.
        /// </summary>
        private readonly Session _Session;

        private readonly StatisticCatalogWatcherCache _Watcher;

        private string _CacheFilePath = string.Empty;

        /// <summary>
        /// One entry per loaded category, holding its id and raw XML; plain loads store
        /// CachedCatalogCategory, keyed loads store KeyedCachedCatalogCategory, and the keyed code
        /// paths cast every entry to the keyed type.
        /// </summary>
        private List<CachedCatalogCategory> _CachedCatalog = new List<CachedCatalogCategory>();

        /// <summary>
        /// The watcher must be non-null and already expose its StatisticsManager, because the
        /// session is read from it here.
        /// </summary>
        internal StatisticCatalogFileCache(StatisticCatalogWatcherCache watcher)
        {
            _Watcher = watcher;
            _Session = watcher.StatisticsManager.Session;
        }

        /// <summary>
        /// Resolved on first use and then reused; an empty result is requested again on the next
        /// access.
        /// </summary>
        private string CacheFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_CacheFilePath))
                {
                    _CacheFilePath = FileCacheHelper.GetFileCacheLocation(_Session, FileCacheHelper.CacheFileType.StatisticsCatalog, _CacheFileName);
                }

                return _CacheFilePath;
            }
        }

        /// <summary>
        /// Exposes the live list rather than a copy, so changes made through it alter what Save
        /// writes and what IsCacheStale compares.
        /// </summary>
        internal List<CachedCatalogCategory> CachedCatalog
        {
            get
            {
                return _CachedCatalog;
            }
        }

        /// <summary>
        /// Loads the statistic catalog from the cache file.
        /// </summary>
        /// <returns>Returns true if the catalog was loaded from cache.</returns>
        internal bool Load()
        {
            using (TraceTopics.Statistics.scope("StatisticCatalogFileCache.Load"))
            {
                var remove = new List<string>();
                var keyedStatsCatalog = new Dictionary<string, string>();
                bool isKeyedFileFormat;
                try
                {
                    using (var filestream = FileCacheHelper.GetFromFileCache(_Session, FileCacheHelper.CacheFileType.StatisticsCatalog, _CacheFileName))
                    {
                        // A null or empty stream means there is no usable cache file, so the
                        // caller has to load the catalog some other way.
                        if (filestream == null || filestream.Length == 0)
                        {
                            return false;
                        }

                        using (var reader = new StreamReader(filestream))
                        {
                            _CachedCatalog = new List<CachedCatalogCategory>();
                            // The first line names the format: True selects the keyed format,
                            // while anything else, including an unparsable line, leaves the flag
                            // false and selects the plain format.
                            bool.TryParse(reader.ReadLine(), out isKeyedFileFormat);
                            if (isKeyedFileFormat)
                            {
                                while (!reader.EndOfStream)
                                {
                                    // Keyed entries come as pairs of lines, key first and XML
                                    // second. A pair with an empty key or XML is dropped, and a
                                    // repeated key makes Add throw, which the catch below turns
                                    // into a false result.
                                    var key = reader.ReadLine();
                                    var xml = reader.ReadLine();
                                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(xml))
                                    {
                                        keyedStatsCatalog.Add(key, xml);
                                    }
                                }
                            }
                            else
                            {
                                while (!reader.EndOfStream)
                                {
                                    // Every non-empty line is one category's XML, gathered into
                                    // the list named remove and replayed below.
                                    var xml = reader.ReadLine();
                                    if (!string.IsNullOrEmpty(xml))
                                    {
                                        remove.Add(xml);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any read failure leaves the in-memory list empty and reports false, so the
                    // caller treats the cache as absent.
                    TraceTopics.Statistics.exception(exception, "There was an error reading the Statistic Catalog cache file.");
                    _CachedCatalog.Clear();
                    return false;
                }

                try
                {
                    // Categories are parsed only after the file is closed; a category that cannot
                    // be deserialized makes AddToWatcherCache rethrow, which lands in the catch
                    // below.
                    if (isKeyedFileFormat)
                    {
                        AddToWatcherCache(keyedStatsCatalog);
                    }
                    else
                    {
                        AddToWatcherCache(remove);
                    }
                }
                catch
                {
                    // It could not take the data from StatisticCategory back to the cache.
                    _CachedCatalog.Clear();
                    return false;
                }

                TraceTopics.Statistics.status("Cached statistic catalog loaded.");
                return true;
            }
        }

        /// <summary>
        /// Updates the local statistic catalog cache based on the given catalog XML.
        /// </summary>
        /// <param name="statsCatalog">Statistics Catalog XML.</param>
        internal StatisticCatalogChangedEventArgs Save(List<string> statsCatalog)
        {
            using (TraceTopics.Statistics.scope("StatisticCatalogFileCache.Save"))
            {
                try
                {
                    // Rebuilds the in-memory list from the given XML first, so the file written
                    // below holds exactly this catalog.
                    AddToWatcherCache(statsCatalog);
                    // The file is written in full to a new temporary file before it is copied into
                    // the file cache at CacheFilePath.
                    var newLocalCacheFileName = RemoteFileHelper.NewLocalCacheFileName(_Session);
                    using (var filestream = new FileStream(newLocalCacheFileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        using (var writer = new StreamWriter(filestream))
                        {
                            // Writes False, marking the plain format that Load expects for this
                            // overload.
                            writer.WriteLine(false);
                            foreach (var category in _CachedCatalog)
                            {
                                if (!string.IsNullOrEmpty(category.CategoryXml))
                                {
                                    writer.WriteLine(category.CategoryXml.Replace(_NewLine, string.Empty));
                                }
                            }

                            // Flush pushes the buffered text into the stream before the copy;
                            // without it the copy could miss the end of the file.
                            writer.Flush();
                            FileCacheHelper.CopyToFileCache(filestream, CacheFilePath, DateTime.MinValue);
                        }
                    }

                    try
                    {
                        // Deleting the temporary file is best-effort; by this point the cache has
                        // already been saved.
                        if (File.Exists(newLocalCacheFileName))
                        {
                            File.Delete(newLocalCacheFileName);
                        }
                    }
                    catch
                    {
                        // This should only degrade performance.
                    }

                    TraceTopics.Statistics.status("Statistic catalog synced with server.");
                }
                catch (Exception exception)
                {
                    // Errors are logged and swallowed, so a failed save leaves the in-memory list
                    // as AddToWatcherCache left it, and the caller still gets a result.
                    TraceTopics.Statistics.exception(exception, "There was an error saving to the Statistic Catalog cache file.");
                }

                // Always returns empty lists: this overload replaces the catalog and does not work
                // out what changed.
                return new StatisticCatalogChangedEventArgs(new List<StatisticCategory>(), new List<StatisticCategory>(), new List<StatisticCategory>());
            }
        }

        /// <summary>
        /// Updates the local statistic catalog cache based on the given catalog XML.
        /// </summary>
        /// <param name="statsCatalog">Statistics Catalog XML with a key based on the catalog properties of mediatype, name, etc.</param>
        internal StatisticCatalogChangedEventArgs Save(Dictionary<string, string> statsCatalog)
        {
            using (TraceTopics.Statistics.scope("StatisticCatalogFileCache.Save"))
            {
                // Stays null if the update finds no changes or throws, so callers must handle a
                // null result.
                StatisticCatalogChangedEventArgs diff = null;
                try
                {
                    diff = AddToWatcherCache(statsCatalog);

                    var newLocalCacheFileName = RemoteFileHelper.NewLocalCacheFileName(_Session);
                    using (var filestream = new FileStream(newLocalCacheFileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        using (var writer = new StreamWriter(filestream))
                        {
                            // Writes True, marking the keyed format; each category then takes two
                            // lines, key then XML.
                            writer.WriteLine(true);
                            // Every entry must be a KeyedCachedCatalogCategory; the update above
                            // clears a list that held only plain entries, so afterwards the list
                            // holds keyed ones only.
                            foreach (KeyedCachedCatalogCategory category in _CachedCatalog)
                            {
                                if (!string.IsNullOrEmpty(category.CategoryXml))
                                {
                                    writer.WriteLine(category.Hash);

                                    var xml = category.CategoryXml.Replace(_NewLine, string.Empty);
                                    writer.WriteLine(xml);
                                }
                                else
                                {
                                    // An entry without XML is skipped with a warning instead of
                                    // writing a lone key, which would break Load's key-then-XML
                                    // pairing.
                                    TraceTopics.Statistics.warning("Missing xml for statistic definition category. Key='{}' - CategoryName='{}'", category.Hash, category.CategoryName);
                                }
                            }

                            writer.Flush();
                            FileCacheHelper.CopyToFileCache(filestream, CacheFilePath, DateTime.MinValue);
                        }
                    }

                    try
                    {
                        if (File.Exists(newLocalCacheFileName))
                        {
                            File.Delete(newLocalCacheFileName);
                        }
                    }
                    catch
                    {
                        // It may not be able to clean up the temp file, but this should only degrade performance
                    }

                    TraceTopics.Statistics.status("Statistic catalog synced with server.");
                }
                catch (Exception exception)
                {
                    TraceTopics.Statistics.exception(exception, "There was an error saving to the Statistic Catalog cache file.");
                }

                return diff;
            }
        }

        /// <summary>
        /// Replaces the whole in-memory list with the given XML strings and appends each category
        /// to the definition cache, along with its definitions, parameter types, access rights and
        /// licenses; it never removes anything from that cache.
        /// </summary>
        private void AddToWatcherCache(IEnumerable<string> statsCatalog)
        {
            using (TraceTopics.Statistics.scope("StatisticCatalogFileCache.AddToWatcherCache"))
            {
                _CachedCatalog.Clear();
                foreach (var statisticCategory in statsCatalog)
                {
                    try
                    {
                        var serializer = new StatisticCatalogSchemaTransformSerializer();
                        // A string that deserializes to something other than a
                        // StatisticCatalogSchemaTransform is skipped silently; a parse error is
                        // logged and rethrown, and categories already added stay added.
                        var catalog = serializer.Deserialize(new StringReader(statisticCategory)) as StatisticCatalogSchemaTransform;
                        if (catalog != null)
                        {
                            _CachedCatalog.Add(new CachedCatalogCategory(catalog.Category.Id, statisticCategory));
                            _Watcher.DefinitionCache.Append(
                                catalog.GetCategory(_Watcher.StatisticsManager.Session),
                                catalog.Category.GetDefinitions(_Watcher.StatisticsManager.Session),
                                catalog.Category.GetParameterTypeDefinitions(_Watcher.StatisticsManager.Session),
                                new List<string>(catalog.Category.AccessControlRights),
                                new List<string>(catalog.Category.Licenses));
                        }
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Statistics.exception(exception, "Cannot read statistic definition category. XML={}", statisticCategory);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a keyed set of changes to the existing list rather than replacing it, so keys
        /// not named in statsCatalog stay cached. For example, with cache {k1: id X, k2: id Y} and
        /// input {k1: "Delete", k3: XML for Y, k4: XML for Z}, k1 is dropped and X is reported
        /// removed, k3 replaces k2 and Y is reported changed, and k4 is appended and Z is reported
        /// added.
        /// </summary>
        private StatisticCatalogChangedEventArgs AddToWatcherCache(Dictionary<string, string> statsCatalog)
        {
            using (TraceTopics.Statistics.scope("StatisticCatalogFileCache.AddToWatcherCache"))
            {
                var addedCategories = new List<StatisticCategory>();
                var changedCategories = new List<StatisticCategory>();
                var removedCategories = new List<StatisticCategory>();
                // A list holding only plain entries is dropped, since the lookups below cast every
                // entry to the keyed type.
                if (!_CachedCatalog.OfType<KeyedCachedCatalogCategory>().Any())
                {
                    _CachedCatalog.Clear();
                }

                foreach (var statisticCategory in statsCatalog)
                {
                    try
                    {
                        var serializer = new StatisticCatalogSchemaTransformSerializer();
                        KeyedCachedCatalogCategory category = null;
                        string xml = null;
                        // A delete for a key that is not cached is ignored; for a cached key, the
                        // stored XML is parsed so the removed category can be reported and taken
                        // out of the definition cache.
                        if (string.Equals(statisticCategory.Value, _DeleteString, StringComparison.InvariantCultureIgnoreCase))
                        {
                            category = _CachedCatalog.Find(x => ((KeyedCachedCatalogCategory)x).Hash == statisticCategory.Key) as KeyedCachedCatalogCategory;
                            if (category != null)
                            {
                                xml = category.CategoryXml;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        StatisticCatalogSchemaTransform catalog;
                        // A non-empty xml means this entry is a delete; otherwise the value itself
                        // is new category XML.
                        if (!string.IsNullOrEmpty(xml))
                        {
                            catalog = serializer.Deserialize(new StringReader(xml)) as StatisticCatalogSchemaTransform;
                            if (catalog != null)
                            {
                                removedCategories.Add(catalog.Category.ConvertToCategory());
                            }
                        }
                        else
                        {
                            // An incoming key that is already in the list is treated as unchanged
                            // and skipped, so sending the same catalog again adds nothing.
                            if (_CachedCatalog.Exists(x => ((KeyedCachedCatalogCategory)x).Hash == statisticCategory.Key))
                            {
                                continue;
                            }

                            catalog = serializer.Deserialize(new StringReader(statisticCategory.Value)) as StatisticCatalogSchemaTransform;
                            if (catalog != null)
                            {
                                // A cached entry with a different key but the same category id is
                                // the older version of this category; it is reported as changed
                                // and replaced below.
                                category = _CachedCatalog.Find(x => ((KeyedCachedCatalogCategory)x).Hash != statisticCategory.Key && x.CategoryName == catalog.Category.Id) as KeyedCachedCatalogCategory;
                                if (category != null)
                                {
                                    changedCategories.Add(catalog.Category.ConvertToCategory());
                                }
                            }
                        }

                        if (catalog != null)
                        {
                            // Here category is either the entry being deleted or the older version
                            // being replaced; in both cases it is removed from the list and from
                            // the definition cache.
                            if (category != null)
                            {
                                // Remove from the existing definition cache
                                _CachedCatalog.RemoveAt(_CachedCatalog.IndexOf(category));
                                _Watcher.DefinitionCache.Remove(
                                    catalog.GetCategory(_Watcher.StatisticsManager.Session),
                                    catalog.Category.GetDefinitions(_Watcher.StatisticsManager.Session),
                                    catalog.Category.GetParameterTypeDefinitions(_Watcher.StatisticsManager.Session));

                                // For a delete the work ends here, so the category is not added
                                // back.
                                if (!string.IsNullOrEmpty(xml))
                                {
                                    continue;
                                }
                            }

                            // Only a category with no cached entry of the same id counts as added;
                            // an incoming key already in the cache was skipped above.
                            if (string.IsNullOrEmpty(xml) && category == null)
                            {
                                addedCategories.Add(catalog.Category.ConvertToCategory());
                            }

                            // Add to the new definition cache
                            _CachedCatalog.Add(new KeyedCachedCatalogCategory(statisticCategory.Key, catalog.Category.Id, statisticCategory.Value));
                            _Watcher.DefinitionCache.Append(
                                catalog.GetCategory(_Watcher.StatisticsManager.Session),
                                catalog.Category.GetDefinitions(_Watcher.StatisticsManager.Session),
                                catalog.Category.GetParameterTypeDefinitions(_Watcher.StatisticsManager.Session),
                                new List<string>(catalog.Category.AccessControlRights),
                                new List<string>(catalog.Category.Licenses));
                        }
                    }
                    catch (Exception exception)
                    {
                        // Rethrowing stops the update part way through: entries already processed
                        // remain in the list and in the definition cache.
                        TraceTopics.Statistics.exception(exception, "Cannot read statistic definition category. XML={}", statisticCategory);
                        throw;
                    }
                }

                // Returns null rather than empty lists when nothing was added, changed or removed.
                if (addedCategories.Count > 0 || changedCategories.Count > 0 || removedCategories.Count > 0)
                {
                    return new StatisticCatalogChangedEventArgs(addedCategories, changedCategories, removedCategories);
                }

                return null;
            }
        }

        /// <summary>
        /// The plain cache is stale when it is empty, when an incoming category id is not cached,
        /// or when that category's XML text differs from the cached text in any character; cached
        /// categories missing from the input do not make it stale.
        /// </summary>
        internal bool IsCacheStale(List<string> catalogs)
        {
            using (TraceTopics.Statistics.scope("StatisticCatalogFileCache.IsCacheStale"))
            {
                var existingCategories = new Dictionary<StatisticCategoryTransform, string>();
                var catalogCategories = new Dictionary<StatisticCategoryTransform, string>();

                if (_CachedCatalog.Count == 0)
                {
                    return true;
                }

                // Deserialization errors are not caught here and pass to the caller; strings that
                // deserialize to another type are ignored.
                foreach (var catalog in catalogs)
                {
                    var serializer = new StatisticCatalogSchemaTransformSerializer();
                    var transform = serializer.Deserialize(new StringReader(catalog)) as StatisticCatalogSchemaTransform;
                    if (transform != null)
                    {
                        catalogCategories.Add(transform.Category, catalog);
                    }
                }

                foreach (var categoryInCache in _CachedCatalog)
                {
                    var serializer = new StatisticCatalogSchemaTransformSerializer();
                    var transform = serializer.Deserialize(new StringReader(categoryInCache.CategoryXml)) as StatisticCatalogSchemaTransform;
                    if (transform != null)
                    {
                        existingCategories.Add(transform.Category, categoryInCache.CategoryXml);
                    }
                }

                foreach (var catalog in catalogCategories)
                {
                    // Matches by category id, so each category in the input is compared with the
                    // cached XML that has the same id.
                    var existingCatalog = existingCategories.FirstOrDefault(x => x.Key.Id == catalog.Key.Id);
                    // FirstOrDefault returns a default KeyValuePair with a null Key when no cached
                    // category has that id.
                    if (existingCatalog.Key == null)
                    {
                        // If the category didn't exist in our cache, then we're stale
                        return true;
                    }

                    // If its different than what is in our current cache then we are stale.
                    if (!catalog.Value.Equals(existingCatalog.Value))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The keyed cache is stale when nothing keyed is cached, when the entry counts differ, or
        /// when a cached key is missing from the input. For example, cached keys {k1, k2} checked
        /// against input {k1, k3} have equal counts, but k2 is missing, so the result is true;
        /// checked against {k1, k2} the result is false.
        /// </summary>
        internal bool IsCacheStale(Dictionary<string, string> catalog)
        {
            using (TraceTopics.Statistics.scope("StatisticCatalogFileCache.IsCacheStale"))
            {
                if (_CachedCatalog.Count == 0 || !CachedCatalog.OfType<KeyedCachedCatalogCategory>().Any())
                {
                    return true;
                }

                // An empty input is not treated as a sign of staleness, so a non-empty keyed cache
                // is kept.
                if (catalog.Count == 0)
                {
                    return false;
                }

                return catalog.Count != CachedCatalog.Count
                       || CachedCatalog.Cast<KeyedCachedCatalogCategory>().Any(cachedCatalogCategory => !catalog.ContainsKey(cachedCatalogCategory.Hash));
            }
        }
    }
}
