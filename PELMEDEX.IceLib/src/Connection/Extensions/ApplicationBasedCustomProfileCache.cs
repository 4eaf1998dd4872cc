/*
 * Keeps one application's custom profile settings for a session, stored on the server as a zip
 * archive holding a single Settings.xml document. Instances are shared through a static
 * weak-reference cache keyed by session instance and profile name. Reads go through
 * GetCustomProfileContents, which downloads the archive or takes it from the local file cache,
 * unzips it and returns the XML text. ReadItems, ProcessNamespaceElement and GetProfileItems then
 * walk that XML into ProfileItem dictionaries, which RequestProfileInfo merges into the base
 * class's CachedItems. Writes go through FlushChanges and UploadFile: MergeCacheItems applies
 * pending deletions and modifications to a fresh read of the stored profile, BuildXDocument turns
 * the result back into XML, and the zipped file is uploaded before the pending lists are cleared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;
using static PELMEDEX.IceLib.Internal.StreamHelpers;
using TraceTopics = PELMEDEX.IceLib.Internal.TraceTopics;
namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Object used for handling application based custom profile settings.
    /// </summary>
    internal class ApplicationBasedCustomProfileCache
        : CustomProfileCache
    {
        /// <summary>
        /// File extension used when creating a temporary file to expand a server file.
        /// </summary>
        private const string _FileExtension             = ".zip";

        /// <summary>
        /// File within the zip that will be serialized.
        /// </summary>
        private const string _FileNameInCompressedFile  = "Settings.xml";

        /// <summary>
        /// Settings.xml has a Profile root holding nested Namespace elements, and each Namespace
        /// element may hold Key elements whose text is the stored value.
        /// </summary>
        private const string _RootElementName           = "Profile";
        private const string _NamespaceElementName      = "Namespace";
        private const string _KeyElementName            = "Key";

        /// <summary>
        /// The name attribute keeps the original case of a namespace or key. searchName holds the
        /// lower-cased namespace name that XPath lookups match against. isPlainText marks a Key
        /// whose text is the raw value rather than a serialized one.
        /// </summary>
        private const string _NameAttributeName         = "name";
        private const string _IsPlainTextAttributeName  = "isPlainText";
        private const string _SearchNameAttributeName   = "searchName";

        private const string _XPathSeparator            = "/";
        private const string _XPathNameFormat           = "[@searchName='{0}']";
        private const string _BaseNamespaceSearchString = "/Profile/Namespace";
        private const string _KeyElementSearchString    = "/Key[@name='{0}']";

        /// <summary>
        /// The sanitized file name, used when grabbing to the server and uploading the file.
        /// </summary>
        private readonly string _SafeFileName;

        /// <summary>
        /// The option on when to restrict cached data from being refreshed if data has already been brought down from the server.
        /// </summary>
        private readonly RestrictCacheRefreshOptions _RestrictCacheRefreshOption;

        /// <summary>
        /// Flag that keeps track if custom profile data has already been downloaded from the server.
        /// </summary>
        private bool _CustomProfileDataWasDownloaded;

        /// <summary>
        /// Cache of the custom profile caches, keyed by connection and application profile name.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<ApplicationBasedCustomProfileCacheKey, ApplicationBasedCustomProfileCache> _CustomProfileCaches =
            new ManagedWeakReferenceCache<ApplicationBasedCustomProfileCacheKey, ApplicationBasedCustomProfileCache>(TraceTopics.Session);

        /// <summary>
        /// Gets an instance of <see cref="ApplicationBasedCustomProfileCache" /> based on the properties of
        /// <paramref name="parameters" />.
        /// </summary>
        /// <param name="parameters">Custom Profile Parameters.</param>
        /// <param name="allowEditing">Specifies if edits can occur.</param>
        public static ApplicationBasedCustomProfileCache GetInstance(CustomProfileParameters parameters, bool allowEditing)
        {
            // The key uses only the session instance and profile name, so a later call with a
            // different refresh option gets back the first cached instance unchanged. Its
            // editing flag is set to the later call's, since a reconnect under another
            // application profile name changes whether the session may edit this profile.
            Guard.ArgumentNotNull(parameters, "parameters");

            var cache = _CustomProfileCaches.GetOrCreate(
                new ApplicationBasedCustomProfileCacheKey(parameters.Session.InstanceId, parameters.ApplicationProfileName),
                () =>
                    {
                        return new ApplicationBasedCustomProfileCache(parameters, allowEditing);
                    });
            cache.AllowEditing = allowEditing;

            return cache;
        }

        /// <summary>
        /// The constructor is private, so every instance comes from GetInstance and is shared by
        /// all callers with the same key. The instance also registers itself as a connection-state
        /// listener on the session.
        /// </summary>
        private ApplicationBasedCustomProfileCache(CustomProfileParameters parameters, bool allowEditing)
        {
            Guard.ArgumentNotNull(parameters, "parameters");

            Session                     = parameters.Session;
            _SafeFileName               = GetSafeFileName(parameters.ApplicationProfileName);
            _RestrictCacheRefreshOption = parameters.RestrictCacheRefreshOption;

            AllowEditing                = allowEditing;

            // Attach events
            InternalConnectionStateChangedEventManager.AddListener(Session, this);
        }

        /// <summary>
        /// Normalizes the path and reads the stored profile for that namespace and, if recursive,
        /// its sub-namespaces. It then folds the items into CachedItems under the namespace path.
        /// The return value is the freshly read items, not the merged cache entry. Empty contents
        /// still create an empty cache entry for the namespace.
        /// </summary>
        internal override Dictionary<string, ProfileItem> RequestProfileInfo(string namespacePath, bool recursive)
        {
            namespacePath = NormalizeNamespacePath(namespacePath);

            // This call sits outside the try, so download failures reach the caller unwrapped.
            // Only parsing and cache errors get wrapped in the settings error.
            var profileContents = GetCustomProfileContents();

            var itemsToReturn = new Dictionary<string, ProfileItem>();

            try
            {
                if (!string.IsNullOrEmpty(profileContents))
                {
                    itemsToReturn = ReadItems(profileContents, namespacePath, recursive);
                }

                lock (SyncRoot)
                {
                    // Synchronize cache with whatever profile items we have.
                    // We only add what is not already in our cache.
                    Dictionary<string, ProfileItem> cache;
                    // An item already cached under a key keeps its existing object, so a server
                    // value never replaces one the cache already holds.
                    if (!CachedItems.TryGetValue(namespacePath, out cache))
                    {
                        cache = new Dictionary<string, ProfileItem>();
                    }

                    foreach (var itemToReturn in itemsToReturn)
                    {
                        if (!cache.ContainsKey(itemToReturn.Key))
                        {
                            cache[itemToReturn.Key] = itemToReturn.Value;
                        }
                    }

                    CachedItems[namespacePath] = cache;
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex);
                
                throw new IceLibException(Localization.LoadStringWithThreadCulture("CUSTOM_PROFILE_GETSETTINGS_ERROR"), ex);
            }

            return itemsToReturn;
        }

        /// <summary>
        /// Strips every character the platform forbids in file names and appends ".zip". For
        /// example, "Team/Queue" becomes "TeamQueue.zip". The same name is used for the file-cache
        /// lookup, the download and the upload.
        /// </summary>
        private static string GetSafeFileName(string value)
        {
            var safeName = value;

            var invalidCharacters = Path.GetInvalidFileNameChars();

            foreach (var invalidCharacter in invalidCharacters)
            {
                safeName = safeName.Replace(invalidCharacter.ToString(), string.Empty);
            }

            safeName += _FileExtension;

            return safeName;
        }

        /// <summary>
        /// Rebuilds the whole Settings.xml from the merged items. For each item, the namespace path
        /// is walked segment by segment: a matching Namespace element is reused, or a new one is
        /// created. The item's Key element is then added under the last namespace element. The
        /// element tree comes from the item's FullyQualifiedNamespacePath, not from the dictionary
        /// key.
        /// </summary>
        private XDocument BuildXDocument(Dictionary<string, ProfileItem> cachedItems)
        {
            var profileToSave = new XDocument();

            profileToSave.Add(new XElement(_RootElementName));

            if (profileToSave.Root != null)
            {
                var profileItems    = new List<ProfileItem>();

                // Contains drops duplicates according to ProfileItem's equality, so an item that
                // appears under two dictionary keys is written once.
                lock (SyncRoot)
                {
                    foreach (var profileItem in cachedItems.Values)
                    {
                        if (!profileItems.Contains(profileItem))
                        {
                            profileItems.Add(profileItem);
                        }
                    }
                }

                foreach (var profileItem in profileItems)
                {
                    var parts   = profileItem.ExtractProfileItemParts();

                    if (parts != null)
                    {
                        // Empty entries are removed, so leading, trailing or doubled separators
                        // are ignored. For example, "/A//B/" gives ["A", "B"].
                        var paths       = parts.FullyQualifiedNamespacePath.Split(new[] { _XPathSeparator }, StringSplitOptions.RemoveEmptyEntries);
                        XElement lastValidElement = null;

                        foreach (var path in paths)
                        {
                            XElement addTo = null;
                            // The first segment is searched with the absolute path from the root.
                            // Later segments are searched relative to the element matched or
                            // created for the previous segment. Both searches compare against the
                            // lower-cased searchName.
                            var foundElement = lastValidElement == null
                                       ? profileToSave.Root.XPathSelectElement(
                                           _BaseNamespaceSearchString + string.Format(_XPathNameFormat, XmlConvert.EncodeName(path.ToLower())))
                                       : lastValidElement.XPathSelectElement(_NamespaceElementName + string.Format(_XPathNameFormat, XmlConvert.EncodeName(path.ToLower())));
                            // An unmatched segment goes under the previous segment's element, or
                            // under the root for the first segment. Once one segment is created,
                            // every later segment is searched beneath the new element, finds
                            // nothing, and is created too.
                            if (foundElement == null)
                            {
                                addTo = lastValidElement ?? profileToSave.Root;
                            }
                            else
                            {
                                lastValidElement = foundElement;
                            }

                            // If we should create a new node.
                            if (addTo != null)
                            {
                                // Because matching uses the lower-cased searchName, "Foo" and
                                // "foo" share one element. That element keeps the case of
                                // whichever was written first.
                                var newElement = new XElement(_NamespaceElementName, new XAttribute(_NameAttributeName, path), new XAttribute(_SearchNameAttributeName, path.ToLower()));
                                addTo.Add(newElement);
                                
                                lastValidElement = newElement;
                            }
                        }

                        // If we found an element to add to, we need to check if we need to create a node element for the value if it doesn't exist.
                        if (lastValidElement != null)
                        {
                            // Make sure that a key element doesn't exist that has an equal value
                            var foundKeyElement = lastValidElement.XPathSelectElement(string.Format(_KeyElementSearchString, XmlConvert.EncodeName(profileItem.Value.ToString())));
                            if (foundKeyElement == null)
                            {
                                // true.ToString() writes "True", which bool.TryParse accepts when
                                // reading. Serialized values carry no isPlainText attribute, so
                                // reading them takes the deserialize path.
                                var keyElement  = profileItem.IsPlainTextValue
                                                    ? new XElement(_KeyElementName, new XAttribute(_NameAttributeName, parts.ValueName), new XAttribute(_IsPlainTextAttributeName, true.ToString()), profileItem.Value)
                                                    : new XElement(_KeyElementName, new XAttribute(_NameAttributeName, parts.ValueName), profileItem.SerialValue);

                                lastValidElement.Add(keyElement);
                            }
                        }
                    }
                }
            }

            return profileToSave;
        }

        /// <summary>
        /// Reads the whole profile recursively from the root. It reports true when at least one Key
        /// is found. A missing or empty settings file returns false without parsing.
        /// </summary>
        internal override bool HasApplicationBasedSettings()
        {
            var hasApplicationBasedSettings = false;

            var contents    = GetCustomProfileContents();
            if (!string.IsNullOrEmpty(contents))
            {
                try
                {
                    hasApplicationBasedSettings = ReadItems(contents, string.Empty, true).Count > 0;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw new IceLibException(Localization.LoadStringWithThreadCulture("CUSTOM_PROFILE_GETSETTINGS_ERROR"), ex);
                }
            }

            return hasApplicationBasedSettings;
        }

        /// <summary>
        /// Returns the trimmed text of Settings.xml, or an empty string when there is no server
        /// file, no stream, or the archive cannot be unzipped. It downloads unless a stream was
        /// already obtained once and the refresh option restricts get operations. In that case it
        /// reads the local file cache instead.
        /// </summary>
        private string GetCustomProfileContents()
        {
            var result      = string.Empty;
            FileStream compressedFileStream;
            string temporaryCompressedFileName = null;

            // The option is a flag set, so only the RestrictOnGetOperations bit is tested. Other
            // bits do not affect reads.
            if (_CustomProfileDataWasDownloaded &&
                (_RestrictCacheRefreshOption & RestrictCacheRefreshOptions.RestrictOnGetOperations) == RestrictCacheRefreshOptions.RestrictOnGetOperations)
            {
                TraceTopics.Session.verbose("Custom profile data has already been downloaded, and the application requested to not refresh the cached data on get operations, so not re-downloading the custom profile data at this time.");
                // The file cache may return null. That falls through to the warning and an empty
                // result.
                compressedFileStream = FileCacheHelper.GetFromFileCache(Session, FileCacheHelper.CacheFileType.ApplicationSettings, _SafeFileName);
            }
            else
            {
                using (var fileTransfer = new FileTransfer(Session, FileTransferProvider))
                {
                    FileTransfer.DownloadResults downloadResults;
                    FileTransfer.ServerFilePath filePath;
                    try
                    {
                        filePath    = fileTransfer.GetDownloadFilePath(_SafeFileName, ServerFileType.ApplicationSettings, false);
                    }
                    catch (IceLibException ex) when (ex.ErrorCode == InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND)
                    {
                        // A profile that was never saved has no file on the server yet: it reads as empty.
                        return result;
                    }
                    // The download uses the same key and cache type as the file-cache read above
                    // and the upload below. The ETag and hash come from the server path lookup.
                    var settings    = new FileTransferSettings
                    {
                        FilePath = filePath.ServerUrl,
                        ServerFilePath = filePath.ServerFileName,
                        ETag = filePath.ETag,
                        Md5Hash = filePath.Md5Hash,
                        FileType = ServerFileType.ApplicationSettings,
                        CacheFileType = FileCacheHelper.CacheFileType.ApplicationSettings,
                        Key = _SafeFileName,
                        UseFallbackMethod = true,
                        AllowStaleData = true,
                    };
                    try
                    {
                        downloadResults = fileTransfer.DownloadSharedFile(settings);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex);
                        throw;
                    }

                    // DownloadStream must be a FileStream or null, since any other stream type
                    // fails this cast.
                    compressedFileStream = (FileStream)downloadResults.DownloadStream;
                    // The name of a temporary download is kept so the file can be deleted once its
                    // bytes are read.
                    if (downloadResults.IsTemporaryFile)
                    {
                        temporaryCompressedFileName = downloadResults.FileName;
                    }
                }
            }

            if (compressedFileStream != null)
            {
                // The flag is set as soon as any stream is obtained, even one from the file cache,
                // and even if unzipping then fails. After that, restricted reads stop contacting
                // the server.
                _CustomProfileDataWasDownloaded = true;

                byte[] contentsBytes    = null;

                try
                {
                    // An unzip failure is only traced. contentsBytes stays null, and callers see
                    // an empty profile rather than an exception.
                    contentsBytes = FileCompression.GetFileBytes(compressedFileStream, _FileNameInCompressedFile);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "An error occurred while unzipping the custom profile stream.");
                }

                // The stream is closed before the delete so the temporary file is no longer held
                // open.
                compressedFileStream.Close();

                try
                {
                    // Failures while deleting the temporary file are ignored. A leftover file does
                    // not change the returned contents.
                    if (!string.IsNullOrEmpty(temporaryCompressedFileName) && File.Exists(temporaryCompressedFileName))
                    {
                        File.Delete(temporaryCompressedFileName);
                    }
                }
                catch
                {
                }

                if (contentsBytes != null)
                {
                    // Trim makes whitespace-only content an empty string, which callers skip with
                    // IsNullOrEmpty.
                    result  = Encoding.UTF8.GetString(contentsBytes).Trim();

                    // Long contents are logged in several verbose parts. The splitting only
                    // happens when verbose tracing is enabled.
                    if (TraceTopics.Session.should_trace(I3Trace.TraceLevel_VerboseNote))
                    {
                        var overflower = new OverflowTracer(result);
                        TraceTopics.Session.verbose("Got the custom profile contents:\n{}", overflower.GetNextPart());

                        while (overflower.AreMoreParts)
                        {
                            TraceTopics.Session.verbose("{}", overflower.GetNextPart());
                        }
                    }
                }
            }
            else
            {
                TraceTopics.Session.warning("Could not download or retrieve the application profile items for '{}'.", _SafeFileName);
            }

            return result;
        }

        /// <summary>
        /// Selects the Namespace elements matching namespacePath, or every top-level Namespace when
        /// the path is empty. Each match goes through ProcessNamespaceElement, with namespacePath
        /// as the prefix to strip from keys. When several matches yield the same key, the later one
        /// wins.
        /// </summary>
        private Dictionary<string, ProfileItem> ReadItems(string contents, string namespacePath, bool recursive)
        {
            var profile         = new Dictionary<string, ProfileItem>();

            using (var reader   = new StringReader(contents))
            {
                var xPathDocument   = new XPathDocument(reader);
                var navigator       = xPathDocument.CreateNavigator();
                var path            = namespacePath.Split(new[] { _XPathSeparator }, StringSplitOptions.RemoveEmptyEntries);
                var xPath           = _BaseNamespaceSearchString + BuildNameXPath(path);
                var iterator        = navigator.Select(xPath);

                // With no matching element the loop never runs and an empty dictionary is
                // returned.
                var hasNextItem     = iterator.Count > 0 && iterator.MoveNext();

                while (hasNextItem)
                {
                    var currentNamespace    = iterator.Current.GetAttribute(_NameAttributeName, string.Empty);
                    var currentNavigator    = iterator.Current.CreateNavigator();

                    var result              = ProcessNamespaceElement(currentNavigator, namespacePath, currentNamespace, recursive);

                    foreach (var item in result)
                    {
                        profile[item.Key] = item.Value;
                    }

                    hasNextItem = iterator.MoveNext();
                }
            }

            return profile;
        }

        /// <summary>
        /// Reads the Key children of one Namespace element. Each key is built from the ancestor
        /// namespace names, this namespace's name and the key name, and the requested prefix is
        /// then stripped. Example: with Profile &gt; A &gt; B &gt; Key K and parentNamespace "A",
        /// the hierarchy of B is "A", the key is "A/B/K", and stripping "A" plus the separator
        /// leaves "B/K".
        /// </summary>
        private Dictionary<string, ProfileItem> GetProfileItems(XPathNavigator navigator, string parentNamespace, string currentNamespace)
        {
            var results = new Dictionary<string, ProfileItem>();

            var parentHierarchy     = GetParentHierarchy(navigator.CreateNavigator());

            var iterator    = navigator.CreateNavigator().Select(_KeyElementName);
            var hasNextItem = iterator.MoveNext();
            while (hasNextItem)
            {
                var keyName                 = iterator.Current.GetAttribute(_NameAttributeName, string.Empty);
                var isPlainText             = iterator.Current.GetAttribute(_IsPlainTextAttributeName, string.Empty);
                var value                   = iterator.Current.Value;

                bool isPlainTextValue;
                var key                     = parentHierarchy;

                // A missing attribute comes back as an empty string, which fails to parse and
                // leaves the flag false.
                bool.TryParse(isPlainText, out isPlainTextValue);

                if (!string.IsNullOrEmpty(key))
                {
                    key += _XPathSeparator;
                }

                key += (currentNamespace + _XPathSeparator + keyName);

                // We are removing namespaces from the ProfileItem() if it matches the namespace path, since
                // we can store the namespace at the top of the profile item.
                if (!string.IsNullOrEmpty(parentNamespace) && key.StartsWith(parentNamespace))
                {
                    key = key.Substring(parentNamespace.Length + 1);
                }

                // Plain-text items are built directly from the element text, and others are
                // deserialized from it. Both get the requested namespace as their namespace path.
                // A repeated key name within one namespace keeps the last Key element.
                results[key] = isPlainTextValue
                                   ? new ProfileItem(parentNamespace, key, value, true)
                                   : ProfileItem.DeserializeProfileItem(Session, parentNamespace, key, new[] { value });

                hasNextItem = iterator.MoveNext();
            }

            return results;
        }

        /// <summary>
        /// Collects this element's items and, when recursive, visits child Namespace elements
        /// depth-first. The original parentNamespace is passed down, so every key stays relative to
        /// the requested path. Deeper results overwrite earlier ones that share a key.
        /// </summary>
        private Dictionary<string, ProfileItem> ProcessNamespaceElement(XPathNavigator navigator, string parentNamespace, string currentNamespace, bool recursive)
        {
            var results         = new Dictionary<string, ProfileItem>();

            var profileItems    = GetProfileItems(navigator.CreateNavigator(), parentNamespace, currentNamespace);
            foreach (var item in profileItems)
            {
                results[item.Key] = item.Value;
            }

            if (recursive)
            {
                // A separate navigator is moved across the children so the caller's navigator
                // stays on the current element.
                var newNavigator = navigator.CreateNavigator();
                var hasItem      = newNavigator.MoveToChild(_NamespaceElementName, string.Empty);
                while (hasItem)
                {
                    var name        = newNavigator.GetAttribute(_NameAttributeName, string.Empty);
                    var items       = ProcessNamespaceElement(newNavigator, parentNamespace, name, true);
                    foreach (var item in items)
                    {
                        results[item.Key] = item.Value;
                    }

                    hasItem = newNavigator.MoveToNext(_NamespaceElementName, string.Empty);
                }
            }

            return results;
        }

        /// <summary>
        /// Moves the given navigator upward and prepends each ancestor's name. An ancestor without
        /// a name, such as Profile or the document root, adds nothing. A top-level Namespace yields
        /// "", and one nested under A yields "A".
        /// </summary>
        private static string GetParentHierarchy(XPathNavigator navigator)
        {
            var parentHierarchy     = string.Empty;

            while (navigator.MoveToParent())
            {
                if (parentHierarchy != string.Empty)
                {
                    var name    = navigator.GetAttribute(_NameAttributeName, string.Empty);
                    if (!string.IsNullOrEmpty(name))
                    {
                        parentHierarchy = name + _XPathSeparator + parentHierarchy;
                    }
                }
                else
                {
                    parentHierarchy = navigator.GetAttribute(_NameAttributeName, string.Empty);
                }
            }

            return parentHierarchy;
        }

        /// <summary>
        /// Segments are lower-cased to match searchName but are not otherwise escaped. An empty
        /// sequence yields "", leaving the base search to match all top-level namespaces.
        /// </summary>
        private static string BuildNameXPath(IEnumerable<string> namespacePaths)
        {
            var builder = new StringBuilder();

            foreach (var path in namespacePaths)
            {
                if (builder.Length != 0)
                {
                    builder.Append(_XPathSeparator + _NamespaceElementName);
                }

                builder.AppendFormat(_XPathNameFormat, path.ToLower());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Flushes the custom profile to the server (used when setting any values).
        /// </summary>
        internal override void FlushChanges()
        {
            // The read-only check comes first, so a session without editing rights fails even with
            // nothing pending.
            if (!AllowEditing)
            {
                throw new IceLibException(Localization.LoadStringWithThreadCulture("CUSTOM_PROFILE_READONLY_ERROR"));
            }

            // The merge, its read of the stored profile and the upload all run under SyncRoot, so
            // other users of the lock wait for the whole round trip.
            lock (SyncRoot)
            {
                if (DeletedProfileItems.Count == 0 && ModifiedProfileItems.Count == 0)
                {
                    TraceTopics.Session.status("There was a request to flush changes, but there was nothing to save. Skipping file upload.");
                    return;
                }

                UploadFile();
            }
        }

        /// <summary>
        /// Starts from a fresh read of the stored profile rather than from CachedItems. If a prior
        /// read happened and the option restricts get operations, that read comes from the local
        /// file cache. Deletions are applied first, then modifications, matching full paths without
        /// regard to case.
        /// </summary>
        private Dictionary<string, ProfileItem> MergeCacheItems()
        {
            var contents            = string.Empty;
            var itemsFromServer     = new Dictionary<string, ProfileItem>();

            // A missing server file reads as an empty profile. Any other failure is passed on, so
            // the upload does not replace the server's settings with the local edits.
            contents = GetCustomProfileContents();

            if (!string.IsNullOrEmpty(contents))
            {
                itemsFromServer = ReadItems(contents, string.Empty, true);
            }

            // We need to remove the items in the collection that have been deleted.
            var itemsToDelete = new List<string>();
            // Each deleted entry's path is its pair key and value joined by the separator. A
            // stored item's path is its namespace path and key, or the key alone when it has no
            // namespace. Matches are collected first because the dictionary cannot change while it
            // is being enumerated.
            foreach (var itemToDelete in DeletedProfileItems)
            {
                var itemToDeleteFullPath = itemToDelete.Key + _XPathSeparator + itemToDelete.Value;
                foreach (var profileItem in itemsFromServer)
                {
                    var profileItemFullPath = !string.IsNullOrEmpty(profileItem.Value.NamespacePath) ? profileItem.Value.NamespacePath + _XPathSeparator + profileItem.Value.Key : profileItem.Value.Key;
                    if (string.Compare(profileItemFullPath, itemToDeleteFullPath, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        itemsToDelete.Add(profileItem.Key);
                    }
                }
            }

            foreach (var profileItem in itemsToDelete)
            {
                itemsFromServer.Remove(profileItem);
            }

            // Set values for items that were modified.
            foreach (var profileItem in ModifiedProfileItems)
            {
                // The first stored item whose path matches takes the modified value through
                // SetValue. When nothing matches, the modified item is added under the joined
                // path.
                var key         = profileItem.NamespacePath + _XPathSeparator + profileItem.Key;
                var foundMatch  = false;
                foreach (var fromServer in itemsFromServer)
                {
                    var fromServerKey   = !string.IsNullOrEmpty(fromServer.Value.NamespacePath) ? fromServer.Value.NamespacePath + _XPathSeparator + fromServer.Value.Key : fromServer.Value.Key;
                    if (string.Compare(fromServerKey, key, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        fromServer.Value.SetValue(profileItem);
                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                {
                    itemsFromServer[key] = profileItem;
                }
            }

            return itemsFromServer;
        }

        /// <summary>
        /// The parameterless UTF8Encoding writes no byte-order mark, so the decoded string does not
        /// start with one.
        /// </summary>
        private static string WriteXDocumentToString(XDocument xDocument)
        {
            string options;
            using (var stream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(stream, new UTF8Encoding()))
                {
                    xDocument.WriteTo(writer);
                    writer.Flush();
                    // The bytes are read before the writer is disposed, because disposing it
                    // closes the MemoryStream. GetBuffer can be longer than the data, so only
                    // Length bytes are decoded.
                    options = Encoding.UTF8.GetString(stream.GetBuffer(), 0, (int)stream.Length);
                }
            }
            return options;
        }

        /// <summary>
        /// Merges, rebuilds and serializes the profile, writes it as Settings.xml into a new zip
        /// under a local cache file name, and uploads it. The pending deletions and modifications
        /// are cleared only after a successful upload, so a failed upload leaves them for the next
        /// FlushChanges.
        /// </summary>
        private void UploadFile()
        {
            var cachedItems         = MergeCacheItems();
            var xDocument           = BuildXDocument(cachedItems);
            var contents            = WriteXDocumentToString(xDocument);

            var temporaryFileName   = RemoteFileHelper.NewLocalCacheFileName(Session);

            FileCompression.AddToZipFile(temporaryFileName, _FileNameInCompressedFile, contents);

            bool success;
            var fileTransfer        = new FileTransfer(Session, FileTransferProvider);
            try
            {
                try
                {
                    var settings = new FileTransferSettings
                    {
                        FileType                    = ServerFileType.ApplicationSettings,
                        FilePath                    = temporaryFileName,
                        Key                         = _SafeFileName,
                        CacheFileType               = FileCacheHelper.CacheFileType.ApplicationSettings,
                        UseFallbackMethod           = true,
                        DeleteTemporaryFileOnUpload = true,
                    };

                    var uploadResults   = fileTransfer.UploadFile(settings);

                    success             = uploadResults.Successful;
                }
                catch
                {
                    success = false;
                }

                if (!success)
                {
                    throw new IceLibException(Localization.LoadString(Session.CultureInfo, "CUSTOM_PROFILE_FILE_UPLOAD_ERROR"));
                }
            }
            finally
            {
                if (fileTransfer != null)
                {
                    fileTransfer.Dispose();
                }
            }

            DeletedProfileItems.Clear();
            ModifiedProfileItems.Clear();
        }
    }
}
