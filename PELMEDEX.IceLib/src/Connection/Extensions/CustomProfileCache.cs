/*
 * Keeps an in-memory map from namespace path to a dictionary of key to ProfileItem, filled on
 * demand from the derived class's RequestProfileInfo. Local edits are recorded in
 * ModifiedProfileItems and DeletedProfileItems for the derived class's FlushChanges. Lookups
 * normalize the namespace and try three things in order: the exact namespace, then a scan of every
 * cached item by full path, then a non-recursive request to the derived class. Writes change the
 * map under SyncRoot, and they throw when AllowEditing is false. A weak connection-state event
 * that reports the connection down clears the map, so later reads fetch again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELMEDEX.WeakEvents;


namespace PELMEDEX.IceLib.Connection.Extensions
{
    // ReSharper disable once InconsistentNaming
    //An abstract class to represent a custom profile cache.  It provides base services
    //for manipulating a custom profile cache and extension methods available on all caches.
    internal abstract class CustomProfileCache : IWeakEventListener
    {
        #region fields

        /// <summary>
        /// Starts out as an HttpFileTransferProvider, and the virtual FileTransferProvider property
        /// can swap it out.
        /// </summary>
        private IFileTransferProvider _FileTransferProvider = new HttpFileTransferProvider();
        /// <summary>
        /// The methods here take this lock around their reads and writes of CachedItems and the
        /// change lists; it is internal so derived classes can lock on the same object.
        /// </summary>
        internal readonly object SyncRoot = new object();
        /// <summary>
        /// When false, SetProfileItem, RemoveProfileItem and RemoveNamespaceContents throw an
        /// IceLibException before they touch the cache.
        /// </summary>
        internal bool AllowEditing = true;

        /// <summary>
        /// Items set locally. When a cached item is replaced, its old instance is taken out of this
        /// list and the new one is added.
        /// </summary>
        protected readonly List<ProfileItem> ModifiedProfileItems = new List<ProfileItem>();
        /// <summary>
        /// Pairs of namespace and key for removed items. The remove methods skip a pair already
        /// present, ignoring case. SetProfileItem drops a pair equal to the item's namespace and
        /// key, and that KeyValuePair equality is exact and case-sensitive.
        /// </summary>
        protected readonly List<KeyValuePair<string, string>> DeletedProfileItems = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// The outer lookup ignores case. Inner dictionaries created in SetProfileItem for a new
        /// namespace also ignore case; those created elsewhere in this class use the default
        /// case-sensitive comparer.
        /// </summary>
        protected readonly Dictionary<string, Dictionary<string, ProfileItem>> CachedItems = new Dictionary<string, Dictionary<string, ProfileItem>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Matches a run of one or more forward or back slashes, so CleanDelimiters turns "a\\b//c"
        /// into "a/b/c".
        /// </summary>
        internal const string RegexReplacement = @"[\/\\]+";
        internal const string NamespaceDelimiter = "/";
        private const char NamespaceDelimiterChar = '/';

        #endregion

        #region ctor
        protected CustomProfileCache()
        {
        }

        #endregion

        #region Session

        public Session Session { get; internal set; }

        #endregion

        #region methods

        /// <summary>
        /// Joins with "/" and then collapses slash runs: ("app1/", "/key") gives "app1///key" and
        /// then "app1/key". Leading slashes are kept, so ("/app1", "k") gives "/app1/k".
        /// </summary>
        internal static string MakeProfilePath(string namespacePath, string key)
        {
            var pathComponent = namespacePath + NamespaceDelimiter + key;

            return CleanDelimiters(pathComponent);
        }

        // these should be implemented by derived classes
        internal abstract bool HasApplicationBasedSettings();

        //Gets the "real" profile data from the derived class.
        internal abstract Dictionary<string, ProfileItem> RequestProfileInfo(string namespacePath, bool recursive);

        //Used to flush the changes back to the service
        internal abstract void FlushChanges();

        //Implement this to allow file transfer providers to work for client to client updates.
        internal virtual IFileTransferProvider FileTransferProvider
        {
            get
            {
                return _FileTransferProvider;
            }
            set
            {
                _FileTransferProvider = value;
            }
        }

        // Convert slashes to NamespaceDelimiter
        internal static string CleanDelimiters(string path)
        {
            return Regex.Replace(path, RegexReplacement, NamespaceDelimiter);
        }

        internal static string NormalizeNamespacePath(string path)
        {
            // Null or empty becomes the empty root namespace. Otherwise slashes are collapsed
            // first, so trimming removes the single remaining edge "/": "\\app1//sub\\" gives
            // "/app1/sub/" and then "app1/sub".
            var result = string.IsNullOrEmpty(path) ? string.Empty : CleanDelimiters(path);

            result = result.TrimStart(NamespaceDelimiterChar);
            result = result.TrimEnd(NamespaceDelimiterChar);

            return result;
        }

        internal static string ParseNameOut(string fullyQualifiedKey, string namespacePath)
        {
            var normalizedNamespacePath = NormalizeNamespacePath(namespacePath);
            var normalizedFullyQualifiedKey = CleanDelimiters(fullyQualifiedKey);

            // Strips the namespace and the delimiter after it when the key is longer and starts
            // with it, ignoring case. For example, ("app1/sub/key", "/app1/sub/") normalizes the
            // namespace to "app1/sub" and returns Substring(9), which is "key". Any other key
            // comes back with only its slashes collapsed.
            if ((normalizedFullyQualifiedKey.StartsWith(normalizedNamespacePath, StringComparison.OrdinalIgnoreCase))
                                                              && (normalizedFullyQualifiedKey.Length > normalizedNamespacePath.Length))
                return normalizedFullyQualifiedKey.Substring(normalizedNamespacePath.Length + 1);

            return normalizedFullyQualifiedKey;
        }

        //Extract the proper namespace and key out of the namespacePath being passed in
        private static KeyValuePair<string, string> FixNamespaceAndKey(string namespacePath, string key)
        {
            // Joins the normalized namespace and key, then splits at the last "/". For example,
            // ("app1", "/this/is/key") gives "app1/this/is/key", which splits into namespace
            // "app1/this/is" and key "key".
            var nameSpace = NormalizeNamespacePath(namespacePath) + NamespaceDelimiter + NormalizeNamespacePath(key);

            var lastSlash = nameSpace.LastIndexOf(NamespaceDelimiter, StringComparison.OrdinalIgnoreCase);
            var truncatedNamespace = lastSlash != -1 ? nameSpace.Substring(0, lastSlash) : namespacePath;
            var updatedKey = lastSlash != -1 ? nameSpace.Substring(lastSlash + 1) : key;

            return new KeyValuePair<string, string>(truncatedNamespace, updatedKey);
        }

        //Get the specified profile item and return the info for it
        public ProfileItem GetCachedProfileItem(string namespacePath, string key)
        {
            //Check for inline keys such as "/app1/this/is/a/key"
            //If found we need to repackage the input values
            if (key.Contains(NamespaceDelimiter))
            {
                // A key holding "/" is split so that the last segment becomes the key and
                // everything before it joins the namespace.
                KeyValuePair<string, string> data = FixNamespaceAndKey(namespacePath, key);
                namespacePath = data.Key;
                key = data.Value;
            }
            else
            {
                namespacePath = NormalizeNamespacePath(namespacePath);
            }

            ProfileItem profileItem = null;

            lock (SyncRoot)
            {
                //Look for the items
                Dictionary<string, ProfileItem> profileItems;
                // First stage: a direct lookup in the cached namespace.
                CachedItems.TryGetValue(namespacePath, out profileItems);

                if ((profileItems != null) && (profileItems.Count > 0))
                    profileItems.TryGetValue(key, out profileItem);

                if (profileItem == null)
                {
                    // Second stage: match by full path across every namespace. This finds an item
                    // cached under a different namespace and key split of the same path.
                    profileItem = SearchProfileItems(namespacePath, key);
                }
                // ReSharper disable once InvertIf
                if (profileItem == null)
                {
                    // Third stage: a non-recursive request to the derived class, made while
                    // SyncRoot is held. The returned dictionary is only searched here and is not
                    // added to CachedItems.
                    profileItems = GetNamespaceContents(namespacePath, false);

                    if ((profileItems != null) && (profileItems.Count > 0))
                        profileItems.TryGetValue(key, out profileItem);
                }
            }

            // Null when all three stages miss.
            return profileItem;
        }

        private ProfileItem SearchProfileItems(string namespacePath, string key)
        {
            ProfileItem profileItem = null;
            // Builds paths from each item's own NamespacePath and Key rather than from the
            // dictionary keys, and compares them ignoring case. Callers hold SyncRoot.
            var namespaceToSearchFor = namespacePath + NamespaceDelimiter + key;
            foreach (Dictionary<string, ProfileItem> cachedNode in CachedItems.Values)
            {
                foreach (var item in cachedNode.Values)
                {
                    var namespaceToSearchIn = item.NamespacePath + NamespaceDelimiter + item.Key;
                    if (string.Compare(namespaceToSearchFor, namespaceToSearchIn, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        profileItem = item;
                        break;
                    }
                }
            }
            return profileItem;
        }

        //Get all the cached profile items for the specified namespace
        public Dictionary<string, ProfileItem> GetCachedProfileItems(string namespacePath)
        {
            namespacePath = NormalizeNamespacePath(namespacePath);

            lock (SyncRoot)
            {
                // On a hit the caller receives the cached dictionary itself. On a miss it receives
                // the recursive result from InitializeProfileCacheForNamespace.
                if (!CachedItems.TryGetValue(namespacePath, out var profileItems))
                    profileItems = InitializeProfileCacheForNamespace(namespacePath);

                return profileItems;
            }
        }

        //This will download the richest cache required and return only the items asked for.
        //It will also go through and distribute other profile items to the cache without
        //actually making multiple calls to the server for each namespace.
        internal Dictionary<string, ProfileItem> InitializeProfileCacheForNamespace(string rootNamespace)
        {
            lock (SyncRoot)
            {
                var normalizedRootNamespace = NormalizeNamespacePath(rootNamespace);

                //Get the namespace contents and cache the full map
                Dictionary<string, ProfileItem> itemsToReturn = GetNamespaceContents(normalizedRootNamespace, true);
                // Redistributes the recursive result into per-namespace entries. With root "app1",
                // an item keyed "sub/deep/name" is stored as CachedItems["app1/sub/deep"]["name"].
                // Items with empty keys or keys without "/" are only returned, not cached, and
                // existing entries at the same place are overwritten.
                foreach (var proItem in itemsToReturn)
                {
                    if (!string.IsNullOrEmpty(proItem.Value.Key))
                    {
                        var lastIndexOfDelim = proItem.Value.Key.LastIndexOf(NamespaceDelimiter);
                        if (lastIndexOfDelim != -1)
                        {
                            var truncatedNamespace = proItem.Value.Key.Substring(0, lastIndexOfDelim);
                            var truncatedKey = proItem.Value.Key.Substring(lastIndexOfDelim + 1);
                            truncatedNamespace = NormalizeNamespacePath(normalizedRootNamespace + NamespaceDelimiter + truncatedNamespace);

                            if (!CachedItems.ContainsKey(truncatedNamespace))
                                CachedItems[truncatedNamespace] = new Dictionary<string, ProfileItem>();

                            Dictionary<string, ProfileItem> profileItems = CachedItems[truncatedNamespace];
                            profileItems[truncatedKey] = proItem.Value;
                        }
                    }
                }

                return itemsToReturn;
            }
        }

        /// <summary>
        /// Ties tracing to the Session for the duration of the derived class's request.
        /// </summary>
        internal Dictionary<string, ProfileItem> GetNamespaceContents(string namespacePath, bool recursive)
        {
            // ReSharper disable once UnusedVariable
            using (IceLib.Internal.ContextAttributeTracer context = IceLib.Internal.TraceContext.SessionIdFromSession(Session))
            {
                try
                {
                    return RequestProfileInfo(namespacePath, recursive);
                }
                catch (Exception e)
                {
                    // Logs the failure to the session trace topic, then rethrows it unchanged to
                    // the caller.
                    IceLib.Internal.TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        //Places the profile item into the underlying cache and adds the item for pushing back to the server
        internal void SetProfileItem(ProfileItem profileItem)
        {
            if (!AllowEditing)
                throw new IceLibException(Localization.LoadStringWithThreadCulture("CUSTOM_PROFILE_READONLY_ERROR"));

            // The cache is keyed by the normalized namespace, so "/app1/" and "app1" share one
            // entry.
            var normalizedNamespacePath = NormalizeNamespacePath(profileItem.NamespacePath);

            lock (SyncRoot)
            {
                if (CachedItems.TryGetValue(normalizedNamespacePath, out var cachedChildItems))
                {
                    // There are three cases: the key is cached as a different item, so it is
                    // replaced; the key is absent, so it is added; or the namespace is absent, so
                    // a new dictionary is created. When the cached entry is already this item,
                    // nothing is recorded as modified.
                    if (cachedChildItems.TryGetValue(profileItem.Key, out ProfileItem currentProfileItem))
                    {
                        if (currentProfileItem != profileItem)
                        {
                            cachedChildItems[profileItem.Key] = profileItem;

                            if (ModifiedProfileItems.Contains(currentProfileItem))
                                ModifiedProfileItems.Remove(currentProfileItem);

                            ModifiedProfileItems.Add(profileItem);
                            var pathToMatch = profileItem.NamespacePath + NamespaceDelimiter + profileItem.Key;

                            //Need to walk all the cached items and compare the absolute paths of the profile items to see if
                            //they have been modified to distribute the changes in the cache.
                            foreach (var cachedNode in CachedItems)
                            {
                                var currentNamspacePath = cachedNode.Key;
                                foreach (var item in cachedNode.Value)
                                {
                                    var cachedItemPath = currentNamspacePath + NamespaceDelimiter + item.Key;
                                    if (string.Compare(pathToMatch, cachedItemPath, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        item.Value.SetValue(profileItem);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        cachedChildItems[profileItem.Key] = profileItem;
                        ModifiedProfileItems.Add(profileItem);
                    }
                }
                else
                {
                    var dic = new Dictionary<string, ProfileItem>(StringComparer.OrdinalIgnoreCase)
                                      {
                                          {profileItem.Key, profileItem}
                                      };
                    CachedItems[normalizedNamespacePath] = dic;
                    ModifiedProfileItems.Add(profileItem);
                }

                // remove it out of the pending deletes if it's there.
                AddToRootIfNecessary(profileItem);
                // This lock nests inside SyncRoot. Removing a pair that isn't present does
                // nothing.
                lock (DeletedProfileItems)
                {
                    var namespaceToMatch = new KeyValuePair<string, string>(profileItem.NamespacePath, profileItem.Key);
                    DeletedProfileItems.Remove(namespaceToMatch);
                }
            }
        }

        private void AddToRootIfNecessary(ProfileItem profileItem)
        {
            string updatedNamespace;
            string updatedKey;

            // For example, an item with NamespacePath "app1" and Key "sub/name" is also cached as
            // CachedItems["app1/sub"]["name"].
            if (profileItem.Key.Contains(NamespaceDelimiter))
            {
                KeyValuePair<string, string> data = FixNamespaceAndKey(profileItem.NamespacePath, profileItem.Key);
                updatedNamespace = data.Key;
                updatedKey = data.Value;
            }
            else
            {
                updatedNamespace = NormalizeNamespacePath(profileItem.NamespacePath);
                updatedKey = profileItem.Key;
            }

            if (!CachedItems.ContainsKey(updatedNamespace))
                CachedItems[updatedNamespace] = new Dictionary<string, ProfileItem>();

            // A new ProfileItem is stored here. For a key without "/", this overwrites the entry
            // SetProfileItem just stored, so the cache holds this new object rather than the
            // caller's instance.
            CachedItems[updatedNamespace][updatedKey] = new ProfileItem(updatedNamespace, updatedKey, profileItem.Value, profileItem.IsPlainTextValue);
        }

        //Removes the profile item from the underlying cache and will remove the namespace by the same name.
        internal void RemoveProfileItem(string namespacePath, string key)
        {
            if (!AllowEditing)
                throw new IceLibException(Localization.LoadStringWithThreadCulture("CUSTOM_PROFILE_READONLY_ERROR"));

            namespacePath = NormalizeNamespacePath(namespacePath);

            lock (SyncRoot)
            {
                Dictionary<string, ProfileItem> currentChildItems;
                // Throws NotCachedException when the namespace or key isn't cached. The key is
                // used as given, so whether case matters depends on the comparer of that inner
                // dictionary.
                if ((!CachedItems.TryGetValue(namespacePath, out currentChildItems)) || (!currentChildItems.TryGetValue(key, out ProfileItem removedItem)))
                    throw new NotCachedException(Session.CultureInfo, namespacePath + NamespaceDelimiter + key);

                currentChildItems.Remove(key);

                var itemAlreadyInList = false;
                var objectIndex = DeletedProfileItems.Count;

                // A linear scan that compares both namespace and key while ignoring case, so
                // repeated removals queue only one delete.
                for (var i = 0; i < objectIndex; i++)
                {
                    var itemInQuestion = DeletedProfileItems[i];

                    if (!itemInQuestion.Key.Equals(namespacePath, StringComparison.OrdinalIgnoreCase) || !itemInQuestion.Value.Equals(key, StringComparison.OrdinalIgnoreCase)) continue;

                    itemAlreadyInList = true;
                    break;
                }

                if (!itemAlreadyInList)
                {
                    var deletedItemPair = new KeyValuePair<string, string>(namespacePath, key);
                    DeletedProfileItems.Add(deletedItemPair);
                }

                // A removed item no longer needs to be pushed as a modification.
                ModifiedProfileItems.Remove(removedItem);

                //Remove references to the object in the cache
                var pathToMatch = namespacePath + NamespaceDelimiter + key;

                //Need to walk all the cached items and compare the absolute paths of the profile items to see if
                //they have been modified to distribute the changes in the cache.  
                foreach (var cachedNode in CachedItems)
                {
                    var currentNamspacePath = cachedNode.Key;
                    var keysToRemove = new List<string>();

                    foreach (var item in cachedNode.Value)
                    {
                        var cachedItemPath = currentNamspacePath + NamespaceDelimiter + item.Key;
                        if (string.Compare(pathToMatch, cachedItemPath, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            keysToRemove.Add(item.Key);
                        }
                    }
                    foreach (var itemKey in keysToRemove)
                        cachedNode.Value.Remove(itemKey);
                }
            }
        }

        //This removes the namespace and all children items from the cache and adds the relative to the removal list.
        internal void RemoveNamespaceContents(string namespacePath)
        {
            if (!AllowEditing)
                throw new IceLibException(Localization.LoadStringWithThreadCulture("CUSTOM_PROFILE_READONLY_ERROR"));

            namespacePath = NormalizeNamespacePath(namespacePath);

            lock (SyncRoot)
            {
                if (!CachedItems.TryGetValue(namespacePath, out var namespaceListing))
                    throw new NotCachedException(Session.CultureInfo, namespacePath);

                // Records each item's own NamespacePath and Key, not the normalized path passed
                // in, and skips pairs already queued regardless of case.
                foreach (var proItem in namespaceListing)
                {
                    var profileItem = proItem.Value;
                    var itemAlreadyInList = false;
                    var objectIndex = DeletedProfileItems.Count;

                    for (var i = 0; i < objectIndex; i++)
                    {
                        var itemInQuestion = DeletedProfileItems[i];

                        if (!itemInQuestion.Key.Equals(profileItem.NamespacePath, StringComparison.OrdinalIgnoreCase) ||
                            !itemInQuestion.Value.Equals(profileItem.Key, StringComparison.OrdinalIgnoreCase)) continue;

                        itemAlreadyInList = true;
                        break;
                    }

                    if (itemAlreadyInList) continue;

                    var deletedItemPair = new KeyValuePair<string, string>(profileItem.NamespacePath, profileItem.Key);
                    DeletedProfileItems.Add(deletedItemPair);
                }

                foreach (var proItem in namespaceListing)
                    ModifiedProfileItems.Remove(proItem.Value);

                // Only the named namespace's items are queued for deletion. Child namespaces are
                // just dropped from the cache below.
                CachedItems.Remove(namespacePath);

                //Remove any children namespaces
                var namespaceStartsWithMatch = namespacePath + NamespaceDelimiter;
                // The prefix includes the trailing "/": removing "app1" drops "app1/sub" and
                // "app1/sub/deep" but not "app10". StartsWith here uses the default
                // culture-sensitive, case-sensitive comparison. ToList is needed before removing,
                // because otherwise the dictionary would change while it is being enumerated.
                var keysToRemove =
                    CachedItems.Keys.Where(key => key.StartsWith(namespaceStartsWithMatch)).ToList();
                foreach (var key in keysToRemove)
                    CachedItems.Remove(key);
            }
        }

        // ReSharper disable once UnusedParameter.Local
        private void SessionInternalConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Only the Down state clears the cache. The pending modification and delete lists are
            // left as they are.
            if (e.State != ConnectionState.Down) return;

            lock (SyncRoot)
                CachedItems.Clear();
        }

        #endregion

        #region IWeakEventListener

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returns false for events from other managers, so only internal connection-state
            // changes are handled.
            if (managerType != typeof(InternalConnectionStateChangedEventManager)) return false;
            
            SessionInternalConnectionStateChanged(sender, e as ConnectionStateChangedEventArgs);
            return true;
        }

        #endregion
    }
}
