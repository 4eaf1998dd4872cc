/*
 * Looks up localized strings through a single lazily created ResourceManager over the assembly's
 * Strings resources. The culture comes from a session, from an explicit CultureInfo, or from the
 * calling thread.
 */
using System.Resources;
using System.Globalization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    internal class Localization
    {
        private static Localization _Instance;
        private static readonly object _SyncRoot = new object();

        private readonly ResourceManager _ResourceManager;

        private Localization()
        {
            _ResourceManager = new ResourceManager(
                "PELMEDEX.IceLib.Directories.Properties.Strings", GetType().Assembly);
        }

        public static string LoadString(Session session, string resourceId)
        {
            // A null session passes a null culture, which falls back to the thread culture.
            return LoadString((session != null) ? session.CultureInfo : null, resourceId);
        }

        public static string LoadString(CultureInfo cultureInfo, string resourceId)
        {
            // Double-checked creation: the lock is taken only while no instance exists yet.
            if (_Instance == null)
            {
                lock (_SyncRoot)
                {
                    if (_Instance == null)
                    {
                        _Instance = new Localization();
                    }
                }
            }

            try
            {
                // A null culture makes ResourceManager use the thread's current UI culture; a
                // missing or empty string is only traced, and the value is still returned.
                string value = _Instance._ResourceManager.GetString(resourceId, cultureInfo);
                if (string.IsNullOrEmpty(value))
                {
                    TraceTopics.Directories.warning("Error loading string {}::{}",
                        _Instance._ResourceManager.BaseName, resourceId);
                }
                return value;
            }
            catch (MissingManifestResourceException)
            {
                // A missing resource manifest yields null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// Passes a null culture, so the current thread's UI culture decides.
        /// </summary>
        public static string LoadStringWithThreadCulture(string resourceId)
        {
            return LoadString((CultureInfo)null, resourceId);
        }
    }
}
