using System;
using System.Globalization;
using System.Resources;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Process-wide, lazily created wrapper around the assembly's string resources, with a static
    /// cache keyed by resource id and culture name.
    /// </summary>
    internal class Localization
    {
        private readonly ResourceManager _ResourceManager; // Readonly
        private static readonly LocalizationCache _LocalizationCache = new LocalizationCache();

        private static Localization _Instance;
        private static readonly object _SyncRoot = new object();

        private Localization()
        {
			_ResourceManager = new ResourceManager("PELMEDEX.IceLib.Statistics.Strings", this.GetType().Assembly);
        }

        /// <summary>
        /// Gets the string from the localized resource.
        /// </summary>
        /// <returns>The string that was found or an empty string.</returns>
        /// <param name="session">The session that is making the request.</param>
        /// <param name="resourceId">The resource identifier we will use to look up the resource string.</param>
        public static string LoadString(Session session, string resourceId)
        {
            return LoadString((session != null)
                ? session.CultureInfo
                : null, resourceId);
        }

        /// <summary>
        /// Gets the string from the resource.
        /// </summary>
        /// <returns>The string that was found or an empty string.</returns>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="resourceId">The resource identifier we will use to look up the resource string.</param>
        public static string LoadString(CultureInfo cultureInfo, string resourceId)
        {
            // Create a language manager if needed in a threadsafe manner.
            if (_Instance == null)
            {
                // Double-checked creation, so only one ResourceManager is ever built even when
                // threads race.
                lock (_SyncRoot)
                {
                    if (_Instance == null)
                    {
                        _Instance = new Localization();
                    }
                }
            }

            // Catch potential MissingManifestResourceExceptions in case they try to request a culture that doesn't
            // have a localized, application-specific ResourceManager.
            try
            {
                // A null culture is cached under the key "", which keeps it separate from every
                // named culture.
                string culture = (cultureInfo != null)
                    ? cultureInfo.Name
                    : string.Empty;

                LocalizedValue localized = _LocalizationCache.TryGetLocalizedValue(resourceId, culture);
                if (localized == null)
                {
                    // GetString() handles null CultureInfo.
                    string result = _Instance._ResourceManager.GetString(resourceId, cultureInfo);

                    localized = new LocalizedValue(culture, result);
                    _LocalizationCache.SetLocalizedValue(resourceId, culture, result);

                    if (string.IsNullOrEmpty(result))
                    {
						TraceTopics.Statistics.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
                    }
                }

                return localized.Value;
            }
            catch (MissingManifestResourceException)
            {
                // String not supported by this CultureInfo, so ignore and just return the default or empty string.
            }

            // Reached only when MissingManifestResourceException is thrown, so the caller then
            // gets null rather than an empty string.
            return null;
        }

        /// <summary>
        /// Loads a string using the thread culture.
        /// </summary>
        /// <returns>The string with thread culture.</returns>
        /// <param name="resourceId">The resource identifier we will use to look up the resource string.</param>
        public static string LoadStringWithThreadCulture(string resourceId)
        {
            // GetString() handles null CultureInfo.
            return LoadString((CultureInfo) null, resourceId);
        }
    }
}
