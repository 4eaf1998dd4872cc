using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Describes a mapping to a specific AuthenticationFields with a possible human readable display name.
    /// If no display name exists then it means the specific AuthenticationFields isn't supported in the host cache.
    /// </summary>
    public class AllowableAuthentications
    {
        /// <summary>
        /// The first supported list of authentication fields.
        /// </summary>
        internal static readonly List<AuthenticationFields> FirstSupportedAuthenticationFields = 
            new List<AuthenticationFields> { AuthenticationFields.CurrentUser, AuthenticationFields.UserName, AuthenticationFields.UserNameAndPassword };

        private readonly bool _AllowICAuth;
        private readonly bool _AllowWindowsAuth;
        private readonly bool _AllowAlternateWindowsAuth;
        private readonly bool _AllowCachedCredentials;
        private readonly ReadOnlyCollection<AuthProviderDefinition> _AuthProviderDefinitions;

        internal AllowableAuthentications(
            bool allowICAuth, 
            bool allowWindowsAuth, 
            bool allowAlternateWindowsAuth, 
            bool allowCachedCredentials,
            ReadOnlyCollection<AuthProviderDefinition> authProviderDefinitions)
        {
            _AllowICAuth = allowICAuth;
            _AllowWindowsAuth = allowWindowsAuth;
            _AllowAlternateWindowsAuth = allowAlternateWindowsAuth;
            _AllowCachedCredentials = allowCachedCredentials;
            _AuthProviderDefinitions = authProviderDefinitions;
        }

        /// <summary>
        /// Returns null, not an empty instance, when no provider in the cache has a display name
        /// for the language, so callers must check for null.
        /// </summary>
        internal static AllowableAuthentications GetFromHostsCache(Internal.AllowableAuthenticationsHostsCache allowableAuthenticationsHostsCache, string language)
        {
            // The cache itself must not be null, but a null or empty language is passed straight
            // to the display name lookup.
            Guard.ArgumentNotNull(allowableAuthenticationsHostsCache, "allowableAuthenticationsHostsCache");

            var ret = new List<AuthProviderDefinition>();

            // Providers without a display name for this language are dropped, so the result may
            // hold fewer providers than the cache.
            foreach (var kvp in allowableAuthenticationsHostsCache.AuthProviderDefinitionCaches)
            {
                var providerDisplayName = Internal.AuthProviderDisplayNameCache.GetDisplayName(kvp.Value, language);
                if (providerDisplayName != null)
                {
                    // The cached fields value is cast without range checking, so an unknown number
                    // in the cache passes through as an undefined enum value.
                    ret.Add(new AuthProviderDefinition(providerDisplayName.DisplayName, kvp.Value.Id, (AuthenticationFields)kvp.Value.AuthenticationFields));
                }
            }

            // An empty provider list is treated as "nothing supported" rather than as a valid
            // instance with no providers.
            if (ret.Count == 0)
            {
                return null;
            }

            // The four allow flags are copied from the cache as they are; only the provider list
            // is filtered by language.
            return new AllowableAuthentications(
                allowableAuthenticationsHostsCache.AllowICAuth,
                allowableAuthenticationsHostsCache.AllowWindowsAuth,
                allowableAuthenticationsHostsCache.AllowAlternateWindowsAuth,
                allowableAuthenticationsHostsCache.AllowCachedCredentials,
                ret.AsReadOnly());
        }

        /// <summary>
        /// Is IC authentication allowed.
        /// </summary>
        public bool AllowICAuth
        {
            get { return _AllowICAuth; }
        }
        
        /// <summary>
        /// Is windows authentication allowed.
        /// </summary>
        public bool AllowWindowsAuth
        {
            get { return _AllowWindowsAuth; }
        }
        
        /// <summary>
        /// Is alternate windows authentication allowed.
        /// </summary>
        public bool AllowAlternateWindowsAuth
        {
            get { return _AllowAlternateWindowsAuth; }
        }
        
        /// <summary>
        /// Is cached credentiala allowed.
        /// </summary>
        public bool AllowCachedCredentials
        {
            get { return _AllowCachedCredentials; }
        }

        /// <summary>
        /// The list of auth provider definitions that are supported in the host cache.
        /// </summary>
        public ReadOnlyCollection<AuthProviderDefinition> AuthProviderDefinitions
        {
            get { return _AuthProviderDefinitions; }
        }

        /// <summary>
        /// Convert to a string.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString()
        {
            // Uses the invariant culture so the trace text reads the same whatever the thread
            // culture is.
            return string.Format(CultureInfo.InvariantCulture,
                "AllowICAuth='{0}', AllowWindowsAuth='{1}', AllowAlternateWindowsAuth='{2}', AllowCachedCredentials='{3}', {4}",
                AllowICAuth,
                AllowWindowsAuth,
                AllowAlternateWindowsAuth,
                AllowCachedCredentials,
                StreamHelpers.TraceCollection<string>("AuthProviderDefinitions=", 
                    from x in AuthProviderDefinitions
                    select x != null ? x.ProviderContext.Id : "<null>", null)
            );
        }
    }
}
