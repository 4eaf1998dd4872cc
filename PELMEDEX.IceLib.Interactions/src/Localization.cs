/*
 * Loads localized strings from this assembly's embedded resources through one lazily created
 * ResourceManager that all callers share. A null or empty result is traced as a warning but still
 * returned, and a missing resource set yields null.
 */
using System;
using System.Globalization;
using System.Resources;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    internal class Localization
    {
        private static Localization _Instance;
        private static readonly object _SyncRoot = new object();

        private readonly ResourceManager _ResourceManager;

        private Localization()
        {
            _ResourceManager = new ResourceManager("PELMEDEX.IceLib.Interactions.Strings", GetType().Assembly);
        }

        public static string LoadString(Session session, string resourceId)
        {
            // A null session passes a null culture, so ResourceManager uses the current thread's
            // UI culture.
            return LoadString(session == null ? null : session.CultureInfo, resourceId);
        }

        public static string LoadString(CultureInfo cultureInfo, string resourceId)
        {
            // The lock is taken only while no instance exists, and the second check stops two
            // racing threads from each building one.
            if (_Instance == null)
            {
                lock (_SyncRoot)
                {
                    if (_Instance == null)
                        _Instance = new Localization();
                }
            }

            try
            {               
                string returnValue = _Instance._ResourceManager.GetString(resourceId, cultureInfo);
                if (String.IsNullOrEmpty(returnValue))
                {
                    TraceTopics.Interactions.warning( "Error loading string {}::{}", 
                        _Instance._ResourceManager.BaseName,
                        resourceId );
                }

                return returnValue;
            }
            catch (MissingManifestResourceException)
            {
            }

            // Reached only when no resource set is found for the culture; unlike a missing key,
            // this case is not traced.
            return null;
        }

        public static string LoadStringWithThreadCulture(string resourceId)
        {
            return LoadString((CultureInfo)null, resourceId);
        }
    }
}
