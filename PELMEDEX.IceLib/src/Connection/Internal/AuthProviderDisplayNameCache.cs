using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// Caches details about an <see cref="PELMEDEX.IceLib.Connection.AuthProviderDefinition"/>.
    /// </summary>
    class AuthProviderDisplayNameCache
    {
        /// <summary>
        /// The XML element name.
        /// </summary>
        private const string _XmlElementName = "DisplayName";

        /// <summary>
        /// The element name for the language.
        /// </summary>
        private const string _LanguageAttributeName = "language";

        /// <summary>
        /// The element name for the refresh date.
        /// </summary>
        private const string _RefreshedOnAttributeName = "refreshedOn";

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public string Language { get; private set; }

        /// <summary>
        /// Gets the date/time it was last refreshed.
        /// </summary>
        public DateTime RefreshedOn { get; private set; }

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        /// <param name="language">Language.</param>
        /// <param name="refreshedOnOverride">Overrides the time this instance was refreshed on.  If equal to <see cref="DateTime.MinValue"/>, then <see cref="DateTime.UtcNow"/> is used.</param>
        /// <exception cref="ArgumentNullException"><para>The value for <paramref name="displayName"/> or <paramref name="language"/> is null or empty.</para></exception>
        public AuthProviderDisplayNameCache(string displayName, string language, DateTime refreshedOnOverride)
        {
            Guard.ArgumentNotNullOrEmptyString(displayName, "displayName");
            Guard.ArgumentNotNullOrEmptyString(language, _LanguageAttributeName);

            DisplayName = displayName;
            Language = language;
            // DateTime.MinValue means no time given; the current UTC time is used instead, so
            // RefreshedOn is never MinValue.
            RefreshedOn = refreshedOnOverride != DateTime.MinValue ? refreshedOnOverride : DateTime.UtcNow;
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
        internal static IEnumerable<AuthProviderDisplayNameCache> Read(XmlNode xmlNode)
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

            var authProviderDisplayNameCaches = new List<AuthProviderDisplayNameCache>();
            foreach (XmlNode displayNameNode in xmlNodes.OfType<XmlNode>())
            {
                try
                {
                    // An empty or missing display name or language makes the constructor throw,
                    // and the catch below skips that entry.
                    string displayName = XmlHelper.TryGetNodeValue(displayNameNode);
                    string language = XmlHelper.TryReadAttribute(displayNameNode, _LanguageAttributeName);
                    // The time is stored as ToBinary output, which keeps its DateTimeKind; an
                    // absent or unreadable value becomes MinValue and so the load time.
                    DateTime refreshedOn = XmlHelper.TryReadAttribute(displayNameNode, _RefreshedOnAttributeName, XmlHelper.DateTimeFromBinaryValueConverter, DateTime.MinValue);

                    authProviderDisplayNameCaches.Add(
                        new AuthProviderDisplayNameCache(
                            displayName,
                            language,
                            refreshedOn
                        )
                    );
                }
                catch (Exception exception)
                {
                    TraceTopics.Session.exception(exception);
                }
            }

            return authProviderDisplayNameCaches.Count > 0 ? authProviderDisplayNameCaches : null;
        }

        /// <summary>
        /// Writes an XML representation of this instance to <paramref name="xmlTextWriter"/>.
        /// </summary>
        /// <param name="xmlTextWriter">The XML text writer to write the XML to.</param>
        internal void Write(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(_XmlElementName);
            xmlTextWriter.WriteAttributeString(_LanguageAttributeName, Language);
            // ToBinary round-trips the DateTimeKind, unlike a formatted date string.
            xmlTextWriter.WriteAttributeString(_RefreshedOnAttributeName, RefreshedOn.ToBinary().ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteValue(DisplayName);
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the first display name from <paramref name="authProviderDefinitionCache"/>'s <see cref="AuthProviderDefinitionCache.AuthProviderDisplayNameCaches"/>.
        /// </summary>
        /// <param name="authProviderDefinitionCache">The cache to retrieve the display name from.</param>
        /// <param name="language">The language</param>
        /// <returns><see cref="AuthProviderDisplayNameCache"/> where <see cref="AuthProviderDisplayNameCache.Language"/> matches <paramref name="language"/> (ignoring case), or the newest refreshed.</returns>
        internal static AuthProviderDisplayNameCache GetDisplayName(AuthProviderDefinitionCache authProviderDefinitionCache, string language)
        {
            // An exact language match, ignoring case, wins even over a more recently refreshed
            // name in another language.
            AuthProviderDisplayNameCache authProviderDisplayNameCache =
                authProviderDefinitionCache.AuthProviderDisplayNameCaches
                            .FirstOrDefault(d => string.Compare(language, d.Language, StringComparison.OrdinalIgnoreCase) == 0);

            // Without a match the newest name in any language is used; null comes back only if
            // there are no names at all.
            return authProviderDisplayNameCache
                    ?? authProviderDefinitionCache.AuthProviderDisplayNameCaches.OrderByDescending(d => d.RefreshedOn).FirstOrDefault();
        }

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return string.Format(
                "DisplayName={0}, Language={1}, RefreshedOn={2}.",
                DisplayName,
                Language,
                RefreshedOn
            );
        }
    }
}
