using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Custom profile data for initialize custom profiles.
    /// </summary>
    public class CustomProfileParameters
    {
        #region Public Properties

        /// <summary>
        /// Gets the session to be used.
        /// </summary>
        public Session Session { get; private set; }

        /// <summary>
        /// Gets the application profile name that this custom profile belongs to.
        /// </summary>
        public string ApplicationProfileName { get; private set; }

        /// <summary>
        /// Gets the refresh cache option restrictions for custom profile parameters.
        /// </summary>
        public RestrictCacheRefreshOptions RestrictCacheRefreshOption { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Initialize a new instance of the <see cref="CustomProfileParameters"/> class that will cache current application profile name for the session.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> to be used.</param>
        public CustomProfileParameters(Session session)
            : this(session, session.GetSessionSettings().ApplicationProfileName, RestrictCacheRefreshOptions.NoRestrictions)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="CustomProfileParameters"/> class that will cache current application profile name for the session.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> to be used.</param>
        /// <param name="restrictCacheRefreshOption"><see cref="RestrictCacheRefreshOptions"/> that will be used while refreshing cached information.</param>
        public CustomProfileParameters(Session session, RestrictCacheRefreshOptions restrictCacheRefreshOption)
            : this(session, session.GetSessionSettings().ApplicationProfileName, restrictCacheRefreshOption)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="CustomProfileParameters"/> class that will cache the given application profile name for the session.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> to be used.</param>
        /// <param name="applicationProfileName">The application profile name that this custom profile belongs to.</param>
        public CustomProfileParameters(Session session, string applicationProfileName)
            : this(session, applicationProfileName, RestrictCacheRefreshOptions.NoRestrictions)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="CustomProfileParameters"/> class that will cache the given application profile name for the session.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> to be used.</param>
        /// <param name="applicationProfileName">The application profile name that this custom profile belongs to.</param>
        /// <param name="restrictCacheRefreshOption"><see cref="RestrictCacheRefreshOptions"/> that will be used while refreshing cached information.</param>
        public CustomProfileParameters(Session session, string applicationProfileName, RestrictCacheRefreshOptions restrictCacheRefreshOption)
        {
            // Session, name and option are all checked before any field is set, so a failing check
            // leaves no half-built instance behind.
            Guard.ArgumentNotNull(session, "session");
            Guard.ArgumentNotNullOrEmptyString(applicationProfileName, "applicationProfileName");
            Guard.ArgumentIsValidEnumValue(restrictCacheRefreshOption, "restrictCacheRefreshOption");

            // NoCacheLoaded passes the enum check but is refused here, so callers may pass any
            // other defined option only.
            if (restrictCacheRefreshOption == RestrictCacheRefreshOptions.NoCacheLoaded)
                throw new ArgumentOutOfRangeException("restrictCacheRefreshOption");

            // All three values are set once here and never change afterwards, since the setters
            // are private.
            Session = session;
            ApplicationProfileName = applicationProfileName;
            RestrictCacheRefreshOption = restrictCacheRefreshOption;
        }

        #endregion
    }
}
