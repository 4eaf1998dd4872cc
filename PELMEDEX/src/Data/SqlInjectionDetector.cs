using System.Text.RegularExpressions;

namespace PELMEDEX.Data
{
    /// <summary>
    /// This class has been developed based
    /// on the article described in the link
    /// below.
    /// http://www.codeproject.com/dotnet/DetectSqlInjectionDotNet.asp
    /// </summary>
    public class SqlInjectionDetector
    {
        #region Static Variables

        /// <summary>
        /// This is the master RegEx expression used
        /// to detect sql injection attacks.
        /// </summary>
        private static readonly Regex regSystemThreats = new Regex(@"\s?;\s?|\s?drop\s|\s?grant\s|^'|\s?--|\s?union\s|\s?delete\s|\s?truncate\s|\s?sysobjects\s?|\s?xp_.*?|\s?syslogins\s?|\s?sysremote\s?|\s?sysusers\s?|\s?sysxlogins\s?|\s?sysdatabases\s?|\s?aspnet_.*?|\s?exec\s?",
                                                                RegexOptions.Compiled | RegexOptions.IgnoreCase);
        #endregion // Static Variables

        #region Static Methods

        /// <summary>
        /// Performs pattern matching to see in
        /// any SQL keywords are part of the
        /// parameters being passed in.  If there
        /// is a match, return true, if no match,
        /// return false.
        /// </summary>
        /// <param name="whereClause">The where clause of the query.</param>
        /// <returns>True if there's a possible sql injection threat.</returns>
        public static bool DetectSqlInjection(string whereClause)
        {
            // Matching ignores case. Because each leading \s? is optional, most patterns match
            // anywhere in the text, so "exec" inside "executive" or any "xp_" counts. "drop",
            // "grant", "union", "delete" and "truncate" need whitespace after them. A quote is
            // flagged only at the very start. A null clause throws ArgumentNullException.
            return (regSystemThreats.IsMatch((whereClause)));
        }

        /// <summary>
        /// Performs pattern matching to see in
        /// any SQL keywords are part of the
        /// parameters being passed in.  If there
        /// is a match, return true, if no match,
        /// return false.
        /// </summary>
        /// <param name="whereClause">The where clause of the query.</param>
        /// <param name="orderBy">The orderBy clause of the query.</param>
        /// <returns>True if there's a possible sql injection threat.</returns>
        public static bool DetectSqlInjection(string whereClause, string orderBy)
        {
            // This short-circuits: orderBy is checked only when whereClause does not match.
            return regSystemThreats.IsMatch(whereClause) || regSystemThreats.IsMatch(orderBy);
        }

        #endregion // Static Methods
    }
}
