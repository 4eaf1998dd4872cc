namespace PELMEDEX.IceLib.Reporting
{
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Used in localizing strings specific to this assembly.
    /// </summary>
    internal class Localization
    {
        #region Public static methods

        /// <summary>
        /// This does a lookup of the resource specified.
        /// </summary>
        /// <param name="session">The session to get the culture info from.</param>
        /// <param name="resourceId">The resource to look up.</param>
        public static string LoadString(Session session, string resourceId)
        {
            // The instance is created lazily on first use by any overload; the check is not
            // synchronized, so two threads may each build one, which only costs an extra
            // ResourceManager.
            if (_Instance == null)
            {
                _Instance = new Localization();
            }

            // A null session passes a null culture, and ResourceManager then falls back to the
            // current thread's UI culture.
            var cultureInfo = (session != null) ? session.CultureInfo : null;
            string resource = _Instance._ResourceManager.GetString(resourceId, cultureInfo);

            // A missing resource is logged but not raised; callers receive null or empty and must
            // cope with it.
            if (string.IsNullOrEmpty(resource))
            {
                TraceTopics.Reporting.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
            }

            return resource;
        }

        /// <summary>
        /// This does a lookup of the resource specified.
        /// </summary>
        /// <param name="cultureInfo">The <see cref="CultureInfo"/> object to use when localizing strings.</param>
        /// <param name="resourceId">The resource to look up.</param>
        public static string LoadString(CultureInfo cultureInfo, string resourceId)
        {
            if (_Instance == null)
            {
                _Instance = new Localization();
            }

            string resource = _Instance._ResourceManager.GetString(resourceId, cultureInfo);
            if (string.IsNullOrEmpty(resource))
            {
                TraceTopics.Reporting.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
            }

            return resource;
        }

        /// <summary>
        /// This does a lookup of the resource specified.
        /// </summary>
        /// <param name="resourceId">The resource to look up.</param>
        public static string LoadStringWithThreadCulture(string resourceId)
        {
            if (_Instance == null)
            {
                _Instance = new Localization();
            }

            // Without a culture argument the lookup uses the calling thread's CurrentUICulture, so
            // results differ between threads with different cultures.
            string resource = _Instance._ResourceManager.GetString(resourceId);
            if (string.IsNullOrEmpty(resource))
            {
                TraceTopics.Reporting.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
            }

            return resource;
        }

        #endregion

        #region Private fields

        private static Localization _Instance = null;

        private readonly System.Resources.ResourceManager _ResourceManager;

        #endregion

        #region Private methods

        /// <summary>
        /// Private constructor.
        /// </summary>
        private Localization()
        {
            // The base name must match the embedded resource's full name in this assembly, or
            // every lookup returns null.
            _ResourceManager = new System.Resources.ResourceManager("PELMEDEX.IceLib.Reporting.Strings", this.GetType().Assembly);
        }

        #endregion
    }
}
