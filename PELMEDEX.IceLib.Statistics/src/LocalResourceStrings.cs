/*
 * Static accessors that each load one named resource string through LocalLoadString, passing the
 * session along so the text follows that session's culture.
 */
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Resource strings for this assembly.
    /// </summary>
    internal static class LocalResourceStrings
    {
        public static string EmptyValueError(Session session)
        {
            return LocalLoadString(session, "EmptyValueError");
        }

        public static string AlertSetNotEditableError(Session session)
        {
            return LocalLoadString(session, "AlertSetNotEditableError");
        }

        public static string AllCategories_Description(Session session)
        {
            return LocalLoadString(session, "AllCategories_Description");
        }

        public static string AllCategories_Title(Session session)
        {
            return LocalLoadString(session, "AllCategories_Title");
        }

        public static string NullValueDisplayString(Session session)
        {
            return LocalLoadString(session, "NullValueDisplayString");
        }

        public static string StatisticValue_AlertError_StatProviderTooBusy(Session session)
        {
            return LocalLoadString(session, "StatisticValue_AlertError_StatProviderTooBusy");
        }

        public static string StatisticValue_AlertError(Session session)
        {
            return LocalLoadString(session, "StatisticValue_AlertError");
        }

        public static string TimeSpanWithDayFormat(Session session)
        {
            return LocalLoadString(session, "TimeSpanWithDayFormat");
        }

        public static string TimeSpanWithoutDayFormat(Session session)
        {
            return LocalLoadString(session, "TimeSpanWithoutDayFormat");
        }

        /// <summary>
        /// Either branch ends in Localization.LoadString with a CultureInfo: a null session gives a
        /// null culture, which ResourceManager resolves with the thread's current UI culture.
        /// Results are cached per resource id and culture name. A missing resource yields null or
        /// empty text after a logged warning, and a MissingManifestResourceException yields null,
        /// so callers must tolerate both.
        /// </summary>
        public static string LocalLoadString(Session session, string resourceString)
        {
            return (session == null)
                ? Localization.LoadStringWithThreadCulture(resourceString)
                : Localization.LoadString(session, resourceString);
        }
    }
}
