using System.Globalization;
using System.Resources;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Lazily created single instance wrapping the resource manager for the embedded Strings
    /// resources.
    /// </summary>
    internal class Localization
    {
        private Localization()
        {
            _ResourceManager = new ResourceManager("PELMEDEX.IceLib.UnifiedMessaging.Strings", GetType().Assembly);
        }

        /// <summary>
        /// A null session gives a null culture, which makes the resource manager use the current
        /// thread's UI culture.
        /// </summary>
        public static string LoadString(Session session, string resourceId)
        {
            return LoadString((session == null) ? null : session.CultureInfo, resourceId);
        }

        public static string LoadString(CultureInfo cultureInfo, string resourceId)
        {
            // ResourceManager member does not have to be locked, 
            // since this member may be loaded twice and it is never unloaded.
            // ResourceManager member's routines that load resources are thread safe 
            // and won't be affected by being called from an arbitrary thread.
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
            
            // An empty or missing string is logged and returned as is. A missing resource manifest
            // returns null, so callers can receive a null message.
            try
            {
                string result = _Instance._ResourceManager.GetString(resourceId, cultureInfo);
                if (string.IsNullOrEmpty(result))
                {
                    Internal.TraceTopics.UnifiedMessaging.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
                }
                return result;
            }
            catch (MissingManifestResourceException)
            {
            }
            return null;
        }

        public static string LoadStringWithThreadCulture(string resourceId)
        {
            return LoadString((CultureInfo)null, resourceId);
        }

        private static readonly object _SyncRoot = new object();
        private readonly ResourceManager _ResourceManager;
        private static Localization _Instance;
    }
}
