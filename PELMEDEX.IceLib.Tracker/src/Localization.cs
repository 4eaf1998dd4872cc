/*
 * Lazily builds one shared resource manager over the tracker's string table and looks up localized
 * strings through it. Callers use only the static methods, since the constructor is private. A
 * missing or empty string is logged and returned as found, and a missing resource manifest yields
 * null.
 */
using System.Resources;
using System.Globalization;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    internal class Localization
    {
        private static Localization _Instance;
        private static readonly object _SyncRoot = new object();

        private readonly ResourceManager _ResourceManager;

        private Localization()
        {
            _ResourceManager = new ResourceManager(
                "PELMEDEX.IceLib.Tracker.Strings", GetType().Assembly);
        }

        public static string LoadString(CultureInfo cultureInfo, string resourceId)
        {
            if (_Instance == null)
            {
                // The lock is taken only while the instance is unset. The inner check stops two
                // threads that both saw null from each building one.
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
                string value = _Instance._ResourceManager.GetString(resourceId, cultureInfo);
                // A null or empty lookup result is only logged and then returned, so callers can
                // receive null or an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    TraceTopics.Tracker.warning("Error loading string {}::{}",
                        _Instance._ResourceManager.BaseName, resourceId);
                }
                return value;
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        public static string LoadStringWithThreadCulture(string resourceId)
        {
            // A null culture makes ResourceManager use the current thread's UI culture.
            return LoadString((CultureInfo)null, resourceId);
        }
    }
}
