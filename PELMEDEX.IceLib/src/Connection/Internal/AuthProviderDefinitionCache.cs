using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// Caches details about an <see cref="PELMEDEX.IceLib.Connection.AuthProviderDefinition"/> and caches
    /// display names for this provider.
    /// </summary>
    class AuthProviderDefinitionCache
    {
        /// <summary>
        /// The XML element name.
        /// </summary>
        private const string _XmlElementName = "AuthProviderDefinition";

        /// <summary>
        /// The ID element name.
        /// </summary>
        private const string _IdAttributeName = "id";

        /// <summary>
        /// The element name containing <see cref="PELMEDEX.IceLib.Connection.AuthProviderDefinition.ProviderContext"/>.
        /// <see cref="E:PELMEDEX.IceLib.Connection.AuthenticationProviderContext.AuthenticationFields"/>.
        /// </summary>
        private const string _AuthenticationFieldsAttributeName = "authenticationFields";

        /// <summary>
        /// The display names for this provider.
        /// </summary>
        private readonly List<AuthProviderDisplayNameCache> _AuthProviderDisplayNameCaches;

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the authentication fields.
        /// </summary>
        /// <value>
        /// The authentication fields.
        /// </value>
        public int AuthenticationFields { get; private set; }

        /// <summary>
        /// Gets the display names cached.
        /// </summary>
        /// <value>
        /// The display names cached.
        /// </value>
        public IEnumerable<AuthProviderDisplayNameCache> AuthProviderDisplayNameCaches { get { return _AuthProviderDisplayNameCaches; } }

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="authenticationFields">The authentication fields.</param>
        /// <param name="authProviderDisplayNameCaches">The display names for the provider.</param>
        /// <exception cref="ArgumentNullException"><para>The value for <paramref name="id"/> is null or empty.</para></exception>
        public AuthProviderDefinitionCache(string id, int authenticationFields, IEnumerable<AuthProviderDisplayNameCache> authProviderDisplayNameCaches)
        {
            // The attribute names double as parameter names so a guard failure names the XML
            // attribute.
            Guard.ArgumentNotNullOrEmptyString(id, _IdAttributeName);
            // Zero is rejected, and Read defaults a missing or unreadable attribute to 0, so such
            // a provider is skipped on load.
            Guard.ArgumentIsPositive(authenticationFields, _AuthenticationFieldsAttributeName);
            Guard.ArgumentNotNull(authProviderDisplayNameCaches, "authProviderDisplayNameCaches");

            Id = id;
            AuthenticationFields = authenticationFields;
            // Copied into a private list so Merge can remove and add without touching the caller's
            // sequence.
            _AuthProviderDisplayNameCaches = new List<AuthProviderDisplayNameCache>(authProviderDisplayNameCaches);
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
        internal static IEnumerable<AuthProviderDefinitionCache> Read(XmlNode xmlNode)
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

            var authProviderDefinitionCaches = new List<AuthProviderDefinitionCache>();

            foreach (XmlNode authProviderDefinitionNode in xmlNodes.OfType<XmlNode>())
            {
                try
                {
                    string providerId = XmlHelper.TryReadAttribute(authProviderDefinitionNode, _IdAttributeName);
                    // The value is written with the invariant culture, so it is read back the same
                    // way whatever the current culture.
                    int authenticationFields = XmlHelper.TryReadAttribute(authProviderDefinitionNode, _AuthenticationFieldsAttributeName, XmlHelper.IntValueConverter, 0);
                    IEnumerable<AuthProviderDisplayNameCache> authProviderDisplayNameCaches = AuthProviderDisplayNameCache.Read(authProviderDefinitionNode);

                    // A provider with no readable display name is skipped, since it could never be
                    // shown.
                    if (authProviderDisplayNameCaches == null)
                    {
                        continue;
                    }

                    authProviderDefinitionCaches.Add(
                        new AuthProviderDefinitionCache(
                            providerId,
                            authenticationFields,
                            authProviderDisplayNameCaches
                        )
                    );
                }
                catch (Exception exception)
                {
                    // One bad provider is logged and skipped; its siblings still load.
                    TraceTopics.Session.exception(exception);
                }
            }

            return authProviderDefinitionCaches.Count > 0 ? authProviderDefinitionCaches : null;
        }

        /// <summary>
        /// Writes an XML representation of this instance to <paramref name="xmlTextWriter"/>.
        /// </summary>
        /// <param name="xmlTextWriter">The XML text writer to write the XML to.</param>
        internal void Write(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(_XmlElementName);
            xmlTextWriter.WriteAttributeString(_IdAttributeName, Id);
            // Invariant culture keeps the number free of culture-specific formatting so Read can
            // parse it back.
            xmlTextWriter.WriteAttributeString(_AuthenticationFieldsAttributeName, AuthenticationFields.ToString(CultureInfo.InvariantCulture));

            foreach (AuthProviderDisplayNameCache authProviderDisplayNameCache in _AuthProviderDisplayNameCaches)
            {
                authProviderDisplayNameCache.Write(xmlTextWriter);
            }

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Updates this cache using <paramref name="authProviderDefinition"/>.
        /// </summary>
        /// <param name="authProviderDefinition">The authentication provider to merge data with this cache.</param>
        /// <param name="language">The language the <see cref="AuthProviderDefinition.DisplayName"/> is in.</param>
        internal void Merge(AuthProviderDefinition authProviderDefinition, string language)
        {
            if (string.Compare(Id, authProviderDefinition.ProviderContext.Id, StringComparison.OrdinalIgnoreCase) != 0)
            {
                TraceTopics.Session.warning(
                    "Tried to call Merge with AuthProviderDefinition=[{}] with a mismatched Id.  Expected {}, but received {}.",
                    authProviderDefinition, Id, authProviderDefinition.ProviderContext.Id);
                return;
            }

            // The fields value is replaced for all languages, since it does not depend on
            // language.
            AuthenticationFields = (int) authProviderDefinition.ProviderContext.AuthenticationFields;

            // Removing before adding keeps at most one display name per language, compared
            // ignoring case.
            _AuthProviderDisplayNameCaches.RemoveAll(c => string.Compare(language, c.Language, StringComparison.OrdinalIgnoreCase) == 0);
            // The new name is stamped with the current UTC time, making it the newest for the
            // fallback in GetDisplayName.
            _AuthProviderDisplayNameCaches.Add(new AuthProviderDisplayNameCache(authProviderDefinition.DisplayName, language, DateTime.UtcNow));
        }

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return string.Format(
                "Id={0}, AuthenticationFields={1}, {2}.",
                Id,
                AuthenticationFields,
                StreamHelpers.TraceCollection("AuthProviderDisplayNameCaches=", _AuthProviderDisplayNameCaches)
            );
        }
    }
}
