using System;
using System.Globalization;
using System.Resources;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Internal helper class for localized resources.
    /// </summary>
    internal class Localization
    {
        // Singleton.
        static Localization _Instance;

        // Member variables.
        private ResourceManager _ResourceManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="Localization"/> class.
        /// </summary>
        private Localization()
        {
            // The base name must match the embedded resource's full name in this assembly.
            // Otherwise every lookup below returns null and logs a warning.
            _ResourceManager = new ResourceManager("PELMEDEX.IceLib.QualityManagement.Strings", GetType().Assembly);
        }

        /// <summary>
        /// Loads a string for the specified session.
        /// </summary>
        /// <param name="session">The currently connected Session.</param>
        /// <param name="resourceId">The resource identifier.</param>
        /// <returns>The string associated with the specified resource identifier and stored in the resource file which matches the current culture of the specified session.</returns>
        public static string LoadString(Session session, string resourceId)
        {
            // Instantiate if we haven't already.
            if (_Instance == null)
            {
                // The shared instance is created on first use by whichever LoadString overload
                // runs first.
                _Instance = new Localization();
            }

            // Attempt to get the specified string with the passed in session culture info.
            CultureInfo cultureInfo = ((session != null) ? session.CultureInfo : null);
            // Returns null when the id is not found in the requested culture or any fallback
            // culture.
            string result = _Instance._ResourceManager.GetString(resourceId, cultureInfo);

            // If the string is still empty, log a trace.
            if (String.IsNullOrEmpty(result))
            {
				// A missing string is only logged. Null or empty is still returned, so callers
				// must handle it.
				TraceTopics.QualityManagement.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
            }

            return result;
        }

        /// <summary>
        /// Loads a string using the specified culture.
        /// </summary>
        /// <param name="cultureInfo">The culture to load the string for.</param>
        /// <param name="resourceId">The resource identifier.</param>
        /// <returns>The string associated with the specified resource identifier and stored in the resource file which matches the specified culture.</returns>
        public static string LoadString(CultureInfo cultureInfo, string resourceId)
        {
            // Instantiate if we haven't already.
            if (_Instance == null)
            {
                _Instance = new Localization();
            }

            // Get the specified string with the passed in culture.
            string result = _Instance._ResourceManager.GetString(resourceId, cultureInfo);

            // If the string is still empty, log a trace.
            if (String.IsNullOrEmpty(result))
            {
				TraceTopics.QualityManagement.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
            }

            return result;
        }
        
        /// <summary>
        /// Loads a string using the thread's culture.  This is only to be used without a session
        /// if a session is provided you should use the function LoadString(session, resourceId).
        /// </summary>
        /// <param name="resourceId">The resource identifier.</param>
        /// <returns>The string associated with the specified resource identifier and stored in the resource file which matches the current culture of the current thread.</returns>
        public static string LoadStringWithThreadCulture(string resourceId)
        {
            // Instantiate if we haven't already.
            if (_Instance == null)
            {
                _Instance = new Localization();
            }

            // Get the specified string with the current thread's culture.
            string result = _Instance._ResourceManager.GetString(resourceId);

            // If the string is still empty, log a trace.
            if (String.IsNullOrEmpty(result))
            {
				TraceTopics.QualityManagement.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
            }

            return result;
        }
    }
}
