using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// Manages the file that stores the allowable authentications cache.
    /// </summary>
    /// <remarks>
    /// This class is not thread-safe and locks should be done around the
    /// manager before accessing instances of this class.
    /// </remarks>
    class AllowableAuthenticationsCache
    {
        /// <summary>
        /// The name of the root XML element.
        /// </summary>
        private const string _RootXmlElementName = "AllowableAuthenticationsCache";

        /// <summary>
        /// The file location.
        /// </summary>
        private static string _FileLocation;

        /// <summary>
        /// A dictionary where the key is the host name, and the value is
        /// an instance of <see cref="AllowableAuthenticationsHostsCache"/>
        /// for the host.
        /// </summary>
        private readonly Dictionary<string, AllowableAuthenticationsHostsCache> _AllowableAuthenticationsHostsCaches;

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="fileNameOverride">file name override. Gets used if not null</param>
        public AllowableAuthenticationsCache(string fileNameOverride)
        {
            // The location is static, so every new instance overwrites it for all instances; an
            // empty override counts as no override and falls back to the per-user application data
            // path.
            _FileLocation = string.IsNullOrEmpty(fileNameOverride)
                                ? Path.Combine(PathUtilities.GetApplicationDataPath(),
                                               "Example Vendor", "AllowableAuthenticationsCache")
                                 : fileNameOverride;

            // Host names match case-insensitively, so "Server1" and "server1" share one entry both
            // when loading and when saving.
            _AllowableAuthenticationsHostsCaches = new Dictionary<string, AllowableAuthenticationsHostsCache>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Loads the cache file.
        /// </summary>
        /// <remarks>
        /// After a call to this method, the <see cref="_AllowableAuthenticationsHostsCaches"/> may
        /// be populated.  This method never throws an exception.
        /// </remarks>
        public void LoadFile()
        {
            // A missing file is the normal first-run state and leaves the cache empty rather than
            // raising an error.
            if (!File.Exists(_FileLocation))
            {
                TraceTopics.Session.note("The Allowable Authentications Cache file '{}' does not exist.", _FileLocation);
                return;
            }

            try
            {
                var document = new XmlDocument();
                // Clearing the resolver stops the load from fetching external DTDs or entities
                // named inside the cache file.
                document.XmlResolver = null;
                document.Load(_FileLocation);

                // A file without the expected root element is ignored as a whole, leaving the
                // cache empty.
                XmlNode documentNode = document.SelectSingleNode(_RootXmlElementName);
                if (documentNode == null)
                {
                    return;
                }

                // Read returns null rather than an empty sequence when no usable host entry
                // exists, so the null check is required.
                IEnumerable<AllowableAuthenticationsHostsCache> allowableAuthenticationsHostsCaches = AllowableAuthenticationsHostsCache.Read(documentNode);
                if (allowableAuthenticationsHostsCaches == null)
                {
                    return;
                }

                foreach (AllowableAuthenticationsHostsCache allowableAuthenticationsHostsCache in allowableAuthenticationsHostsCaches)
                {
                    // Indexer assignment lets a later duplicate host element replace an earlier
                    // one instead of throwing as Add would.
                    _AllowableAuthenticationsHostsCaches[allowableAuthenticationsHostsCache.HostName] = allowableAuthenticationsHostsCache;
                }
            }
            catch (Exception exception)
            {
                // Any parse or I/O failure is logged and swallowed, keeping this method's promise
                // never to throw; entries added before the failure stay loaded.
                TraceTopics.Session.exception(exception);
            }
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <remarks>
        /// This method must be called any time a change is made to a collection of objects stored by this class.
        /// </remarks>
        private void SaveFile()
        {
            // GetDirectoryName yields null or empty for a root or bare file name, and then nothing
            // can be written.
            string directory = Path.GetDirectoryName(_FileLocation);
            if (string.IsNullOrEmpty(directory))
            {
                TraceTopics.Session.error("Could not get the directory name from the path '{}'.", _FileLocation);
                return;
            }

            if (!Directory.Exists(directory))
            {
                try
                {
                    // A failure to create the directory is logged and the save is skipped; the
                    // in-memory cache still holds the change.
                    Directory.CreateDirectory(directory);
                }
                catch (Exception exception)
                {
                    TraceTopics.Session.exception(exception);
                    return;
                }
            }

            // FileMode.Create truncates, so the whole cache is rewritten on every save; other
            // readers may open the file meanwhile. Errors from here on are not caught and reach
            // the caller.
            using (var fileStream = new FileStream(_FileLocation, FileMode.Create, FileAccess.Write, FileShare.Read))
            using (var xmlTextWriter = new XmlTextWriter(fileStream, Encoding.UTF8))
            {
                xmlTextWriter.WriteStartDocument();

                xmlTextWriter.WriteStartElement(_RootXmlElementName);
                foreach (AllowableAuthenticationsHostsCache hostCache in _AllowableAuthenticationsHostsCaches.Values)
                {
                    hostCache.Write(xmlTextWriter);
                }

                xmlTextWriter.WriteEndElement();

                xmlTextWriter.WriteEndDocument();
                
                // Flush before the using blocks dispose the writer and the stream, so buffered XML
                // reaches the file.
                xmlTextWriter.Flush();
            }
        }

        /// <summary>
        /// Saves the <paramref name="allowableAuthentications"/> in this cache.
        /// </summary>
        /// <param name="allowableAuthentications">Contains the allowable authorizations.</param>
        /// <param name="hostName">The host name that the <paramref name="allowableAuthentications"/> are associated to.</param>
        /// <param name="language">The language of the display names in <paramref name="allowableAuthentications"/>.</param>
        /// <remarks>
        /// <para>
        /// If a cache entry exists, it will be trimmed to fit the data in <paramref name="allowableAuthentications"/>.
        /// If an entry already exists for the <see cref="PELMEDEX.IceLib.Connection.AuthProviderDefinition.ProviderContext"/>.
        /// <see cref="E:PELMEDEX.IceLib.Connection.AuthenticationProviderContext.Id"/>, that will be refreshed with new
        /// information, otherwise a new entry will be created for it.  If a <see cref="AuthProviderDefinition"/> exists
        /// in cache, but is not in the new <see cref="PELMEDEX.IceLib.Connection.AllowableAuthentications"/>, it will be
        /// removed.  If there is an existing entry in the cache for <paramref name="hostName"/> with
        /// the <paramref name="language"/>, it will be refreshed, otherwise a new entry will be created.
        /// </para>
        /// </remarks>
        public void Save(AllowableAuthentications allowableAuthentications, string hostName, string language)
        {
            Guard.ArgumentNotNull(allowableAuthentications, "allowableAuthentications");
            // Empty host names and languages are rejected because the XML readers drop entries
            // lacking them.
            Guard.ArgumentNotNullOrEmptyString(hostName, "hostName");
            Guard.ArgumentNotNullOrEmptyString(language, "language");

            AllowableAuthenticationsHostsCache allowableAuthenticationsHostsCache;
            if (_AllowableAuthenticationsHostsCaches.TryGetValue(hostName, out allowableAuthenticationsHostsCache))
            {
                // An existing host is merged so display names in other languages survive; only
                // this language is replaced.
                allowableAuthenticationsHostsCache.Merge(allowableAuthentications, hostName, language);
            }
            else
            {
                List<AuthProviderDefinitionCache> authProviderDefinitionCaches = new List<AuthProviderDefinitionCache>();

                // No instance exists, set one.
                foreach (AuthProviderDefinition authProviderDefinition in allowableAuthentications.AuthProviderDefinitions)
                {
                    // DateTime.MinValue makes the display name constructor stamp the current UTC
                    // time.
                    var cachedAuthProvider = new AuthProviderDefinitionCache(
                                                authProviderDefinition.ProviderContext.Id,
                                                (int) authProviderDefinition.ProviderContext.AuthenticationFields,
                                                new[] { new AuthProviderDisplayNameCache(authProviderDefinition.DisplayName, language, DateTime.MinValue) }
                                            );

                    authProviderDefinitionCaches.Add(cachedAuthProvider);
                }

                _AllowableAuthenticationsHostsCaches[hostName] = new AllowableAuthenticationsHostsCache(
                                                                    hostName,
                                                                    allowableAuthentications.AllowICAuth,
                                                                    allowableAuthentications.AllowWindowsAuth,
                                                                    allowableAuthentications.AllowAlternateWindowsAuth,
                                                                    allowableAuthentications.AllowCachedCredentials,
                                                                    authProviderDefinitionCaches
                                                                );

            }

            // Saved after every change, as SaveFile requires, so the file always matches memory.
            SaveFile();
        }

        /// <summary>
        /// Returns the allowable authentications in cache for the provided <paramref name="hostName"/>.
        /// </summary>
        /// <param name="hostName">The host name to retrieve allowable authentications for.</param>
        /// <returns>The <see cref="AllowableAuthenticationsHostsCache"/> for the <paramref name="hostName"/>.</returns>
        public AllowableAuthenticationsHostsCache GetAllowableAuthentications(string hostName)
        {
            AllowableAuthenticationsHostsCache allowableAuthenticationsHostsCache;
            // An unknown host leaves the out value null, which is returned as the cache miss.
            _AllowableAuthenticationsHostsCaches.TryGetValue(hostName, out allowableAuthenticationsHostsCache);
            return allowableAuthenticationsHostsCache;
        }

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return StreamHelpers.TraceCollection("AllowableAuthenticationsHostsCaches=", _AllowableAuthenticationsHostsCaches);
        }
    }
}
