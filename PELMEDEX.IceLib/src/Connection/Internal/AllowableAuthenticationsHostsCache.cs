using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// One cached host: its allowed sign-in methods and its providers keyed by ID, ignoring case.
    /// </summary>
    class AllowableAuthenticationsHostsCache
    {
        /// <summary>
        /// The XML element name.
        /// </summary>
        private const string _XmlElementName = "Host";

        /// <summary>
        /// The the element name of the host name.
        /// </summary>
        private const string _NameAttributeName = "name";

        /// <summary>
        /// The XML element name of <see cref="AllowICAuth"/>.
        /// </summary>
        private const string _AllowICAuthElementName = "AllowICAuth";

        /// <summary>
        /// The XML element name of <see cref="AllowWindowsAuth"/>.
        /// </summary>
        private const string _AllowWindowsAuthElementName = "AllowWindowsAuth";

        /// <summary>
        /// The XML element name of <see cref="AllowAlternateWindowsAuth"/>.
        /// </summary>
        private const string _AllowAlternateWindowsAuthElementName = "AllowAlternateWindowsAuth";

        /// <summary>
        /// The XML element name of <see cref="AllowCachedCredentials"/>.
        /// </summary>
        private const string _AllowCachedCredentialsElementName = "AllowCachedCredentials";

        /// <summary>
        /// The auth providers.
        /// </summary>
        private readonly Dictionary<string, AuthProviderDefinitionCache> _AuthProviderDefinitionCaches;

        /// <summary>
        /// Gets the host name.
        /// </summary>
        /// <value>
        /// The host name.
        /// </value>
        public string HostName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether interaction center authentication is allowed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if interaction center authentication is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowICAuth { get; private set; }

        /// <summary>
        /// Gets a value indicating whether windows authentication is allowed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if windows authentication is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowWindowsAuth { get; private set; }

        /// <summary>
        /// Gets a value indicating whether alternate windows authentication is allowed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if alternate windows authentication is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowAlternateWindowsAuth { get; private set; }

        /// <summary>
        /// Gets a value indicating whether cached credentials are allowed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if cached credentials is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowCachedCredentials { get; private set; }

        /// <summary>
        /// Gets the providers for the host.
        /// </summary>
        /// <value>
        /// A dictionary of the provider IDs and the provider itself.
        /// </value>
        public IDictionary<string, AuthProviderDefinitionCache> AuthProviderDefinitionCaches { get { return _AuthProviderDefinitionCaches; } }

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="hostName">The host name of this instance.</param>
        /// <param name="allowICAuth">if set to <c>true</c> [allow IC auth].</param>
        /// <param name="allowWindowsAuth">if set to <c>true</c> [allow windows auth].</param>
        /// <param name="allowAlternateWindowsAuth">if set to <c>true</c> [allow alternate windows auth].</param>
        /// <param name="allowCachedCredentials">if set to <c>true</c> [allow cached credentials].</param>
        /// <param name="authProviderDefinitionCaches">The data about the providers.</param>
        /// <exception cref="ArgumentNullException"><para>The value for <paramref name="hostName"/> is null or empty.</para></exception>
        public AllowableAuthenticationsHostsCache(string hostName, bool allowICAuth, bool allowWindowsAuth, bool allowAlternateWindowsAuth, bool allowCachedCredentials, IEnumerable<AuthProviderDefinitionCache> authProviderDefinitionCaches)
        {
            Guard.ArgumentNotNullOrEmptyString(hostName, "hostName");
            Guard.ArgumentNotNull(authProviderDefinitionCaches, "authProviderDefinitionCaches");

            HostName = hostName;
            AllowICAuth = allowICAuth;
            AllowWindowsAuth = allowWindowsAuth;
            AllowAlternateWindowsAuth = allowAlternateWindowsAuth;
            AllowCachedCredentials = allowCachedCredentials;
            // Provider IDs compare case-insensitively, matching the ordinal ignore-case
            // comparisons in Merge.
            _AuthProviderDefinitionCaches = new Dictionary<string, AuthProviderDefinitionCache>(StringComparer.OrdinalIgnoreCase);
            
            foreach (AuthProviderDefinitionCache authProviderDefinitionCache in authProviderDefinitionCaches)
            {
                // A repeated ID keeps the last definition instead of throwing.
                _AuthProviderDefinitionCaches[authProviderDefinitionCache.Id] = authProviderDefinitionCache;
            }
        }

        /// <summary>
        /// Read the <paramref name="xmlNode"/> and create instances of this class
        /// based off of the xml nodes contained in it.
        /// </summary>
        /// <param name="xmlNode">The xml node.</param>
        /// <returns>New instances of this class.</returns>
        /// <remarks>
        /// If no instances of this class have been defined, or an error occurs,
        /// then <c>null</c> will be indicated to the caller.
        /// </remarks>
        internal static IEnumerable<AllowableAuthenticationsHostsCache> Read(XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                return null;
            }

            XmlNodeList xmlNodes = xmlNode.SelectNodes(_XmlElementName);
            if (xmlNodes == null)
            {
                return null;
            }

            var allowableAuthenticationsHostsCaches = new List<AllowableAuthenticationsHostsCache>();

            foreach (XmlNode hostXmlNode in xmlNodes.OfType<XmlNode>())
            {
                try
                {
                    // A missing name attribute makes the constructor's guard throw, and the catch
                    // below skips that host.
                    string hostName = XmlHelper.TryReadAttribute(hostXmlNode, _NameAttributeName);
                    
                    // Get allow properties.
                    XmlNode allowICAuthNode = hostXmlNode.SelectSingleNode(_AllowICAuthElementName);
                    XmlNode allowWindowsAuthNode = hostXmlNode.SelectSingleNode(_AllowWindowsAuthElementName);
                    XmlNode allowAlternateWindowsAuthNode = hostXmlNode.SelectSingleNode(_AllowAlternateWindowsAuthElementName);
                    XmlNode allowCachedCredentialsNode = hostXmlNode.SelectSingleNode(_AllowCachedCredentialsElementName);
                    // An absent or unreadable flag defaults to true, so older files without these
                    // elements allow every method.
                    bool allowICAuth = XmlHelper.TryGetNodeValue(allowICAuthNode, XmlHelper.BooleanValueConverter, true);
                    bool allowWindowsAuth = XmlHelper.TryGetNodeValue(allowWindowsAuthNode, XmlHelper.BooleanValueConverter, true);
                    bool allowAlternateWindowsAuth = XmlHelper.TryGetNodeValue(allowAlternateWindowsAuthNode, XmlHelper.BooleanValueConverter, true);
                    bool allowCachedCredentials = XmlHelper.TryGetNodeValue(allowCachedCredentialsNode, XmlHelper.BooleanValueConverter, true);

                    IEnumerable<AuthProviderDefinitionCache> authProviderDefinitionCaches = AuthProviderDefinitionCache.Read(hostXmlNode);
                    
                    // A host whose providers are all missing or unreadable is dropped entirely,
                    // not kept with an empty provider list.
                    if (authProviderDefinitionCaches != null)
                    {
                        allowableAuthenticationsHostsCaches.Add(
                            new AllowableAuthenticationsHostsCache(
                                hostName,
                                allowICAuth,
                                allowWindowsAuth,
                                allowAlternateWindowsAuth,
                                allowCachedCredentials,
                                authProviderDefinitionCaches
                            )
                        );
                    }
                }
                catch (Exception exception)
                {
                    // One bad host is logged and skipped so the rest of the file still loads.
                    TraceTopics.Session.exception(exception);
                }
            }

            // An empty result is turned into null, which callers treat as nothing to load.
            return allowableAuthenticationsHostsCaches.Count > 0 ? allowableAuthenticationsHostsCaches : null;
        }

        /// <summary>
        /// Writes an XML representation of this instance to <paramref name="xmlTextWriter"/>.
        /// </summary>
        /// <param name="xmlTextWriter">The XML text writer to write the XML to.</param>
        internal void Write(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(_XmlElementName);
            // The name is written as an attribute, matching what Read expects.
            xmlTextWriter.WriteAttributeString(_NameAttributeName, HostName);
            
            xmlTextWriter.WriteStartElement(_AllowICAuthElementName);
            xmlTextWriter.WriteValue(AllowICAuth);
            xmlTextWriter.WriteEndElement();
            
            xmlTextWriter.WriteStartElement(_AllowWindowsAuthElementName);
            xmlTextWriter.WriteValue(AllowWindowsAuth);
            xmlTextWriter.WriteEndElement();
            
            xmlTextWriter.WriteStartElement(_AllowAlternateWindowsAuthElementName);
            xmlTextWriter.WriteValue(AllowAlternateWindowsAuth);
            xmlTextWriter.WriteEndElement();
            
            xmlTextWriter.WriteStartElement(_AllowCachedCredentialsElementName);
            xmlTextWriter.WriteValue(AllowCachedCredentials);
            xmlTextWriter.WriteEndElement();

            // Providers are written after the flags, inside the same Host element, where Read
            // looks for them.
            foreach (AuthProviderDefinitionCache authProviderDefinitionCache in AuthProviderDefinitionCaches.Values)
            {
                authProviderDefinitionCache.Write(xmlTextWriter);
            }

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Refreshes, updates, and merges this cache with the data in
        /// <paramref name="allowableAuthentications"/> with language
        /// <paramref name="language"/>.
        /// </summary>
        /// <param name="allowableAuthentications">Contains the allowable authorizations.</param>
        /// <param name="hostName">The host name that the <paramref name="allowableAuthentications"/> are associated to.</param>
        /// <param name="language">The language of the display names in <paramref name="allowableAuthentications"/>.</param>
        internal void Merge(AllowableAuthentications allowableAuthentications, string hostName, string language)
        {
            // A mismatch leaves this entry wholly unchanged, flags included.
            if (string.Compare(HostName, hostName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                TraceTopics.Session.warning(
                    "Tried to call Merge with AllowableAuthentications=[{}] with a mismatched HostName.  Expected {}, but received {}.",
                    allowableAuthentications, HostName, hostName);
                return;
            }

            // The flags come straight from the server with no per-language state, so they are
            // simply overwritten.
            AllowICAuth = allowableAuthentications.AllowICAuth;
            AllowWindowsAuth = allowableAuthentications.AllowWindowsAuth;
            AllowAlternateWindowsAuth = allowableAuthentications.AllowAlternateWindowsAuth;
            AllowCachedCredentials = allowableAuthentications.AllowCachedCredentials;

            // Remove all providers that do not exist in the new AllowableAuthentications.
            List<string> keysToRemove = new List<string>();
            foreach (KeyValuePair<string, AuthProviderDefinitionCache> authProviderDefinitionCachePair in _AuthProviderDefinitionCaches)
            {
                // Providers the server no longer reports are dropped in every language, not only
                // the one being saved.
                if (!allowableAuthentications.AuthProviderDefinitions.Any(a => string.Compare(a.ProviderContext.Id, authProviderDefinitionCachePair.Key, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    keysToRemove.Add(authProviderDefinitionCachePair.Key);
                }
            }

            // Keys are removed in a second pass because a dictionary cannot be changed while it is
            // being enumerated.
            foreach (string keyToRemove in keysToRemove)
            {
                _AuthProviderDefinitionCaches.Remove(keyToRemove);
            }

            // Update and merge with existing or add as neccessary.
            foreach (AuthProviderDefinition authProviderDefinition in allowableAuthentications.AuthProviderDefinitions)
            {
                AuthProviderDefinitionCache authProviderDefinitionCache;
                // The lookup ignores case, so an ID differing only in case merges into the
                // existing entry.
                if (_AuthProviderDefinitionCaches.TryGetValue(authProviderDefinition.ProviderContext.Id, out authProviderDefinitionCache))
                {
                    authProviderDefinitionCache.Merge(
                        authProviderDefinition,
                        language
                    );
                }
                else
                {
                    authProviderDefinitionCache = new AuthProviderDefinitionCache(
                                                    authProviderDefinition.ProviderContext.Id,
                                                    (int) authProviderDefinition.ProviderContext.AuthenticationFields,
                                                    new[] { new AuthProviderDisplayNameCache(authProviderDefinition.DisplayName, language, DateTime.MinValue) }
                                                );
                    // A new provider starts with only this language's display name.
                    _AuthProviderDefinitionCaches[authProviderDefinition.ProviderContext.Id] = authProviderDefinitionCache;
                }
            }
        }

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return string.Format(
                "HostName={0}, AllowICAuth={1}, AllowWindowsAuth={2}, AllowAlternateWindowsAuth={3}, AllowCachedCredentials={4}, {5}.",
                HostName,
                AllowICAuth,
                AllowWindowsAuth,
                AllowAlternateWindowsAuth,
                AllowCachedCredentials,
                StreamHelpers.TraceCollection("AuthProviderDefinitionCaches=", _AuthProviderDefinitionCaches)
            );
        }
    }
}
