namespace PELMEDEX.IceLib.Connection.Extensions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PELMEDEX.IceLib.Connection;

    /// <summary>
    /// Provides settings to enable the watching of users.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1509:OpeningBracketsMustNotBePrecededByBlankLine", Justification = "Declarations to multiple lines.")]
    public class SessionWatchSettings
    {
        private SessionSettings _SessionSettings;
        private StationSettings _StationSettings;
        private string _UserName;
        private SessionWatchId _SessionWatchId;

        private SessionType _SessionType;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionWatchSettings"/> class.
        /// </summary>
        public SessionWatchSettings()
        {
            _UserName = string.Empty;
            // A new settings object is marked as belonging to a watch from the start.
            _SessionSettings = new SessionSettings(true);
        }

        /// <summary>
        /// Copy constructor: the id is rebuilt from its type and name, and the session and station
        /// settings are cloned so the copy shares no mutable state with the source.
        /// </summary>
        internal SessionWatchSettings(SessionWatchSettings sessionWatchSettings, SessionWatchId sessionWatchId)
        {
            _UserName = sessionWatchSettings._UserName;
            _SessionWatchId = new SessionWatchId(sessionWatchId.WatchType, sessionWatchId.Name);
            _SessionSettings = sessionWatchSettings._SessionSettings.Clone();
            // Throws if the source has no station settings, because Clone is called on a null
            // reference.
            _StationSettings = sessionWatchSettings._StationSettings.Clone();
            // The clone is marked again, since the copy may not carry the flag over.
            _SessionSettings.IsPartOfSessionWatchSettings = true;
            _SessionType = sessionWatchSettings._SessionType;
        }

        /// <summary>
        /// Gets the session settings for the watch of users.
        /// </summary>
        /// <value>
        /// The session settings.
        /// </value>
        public SessionSettings SessionSettings
        {
            get
            {
                return _SessionSettings;
            }

            internal set
            {
                // A null value is stored as is, without being marked.
                if (value != null)
                {
                    // Tell the session settings that it belongs to a session watch
                    value.IsPartOfSessionWatchSettings = true;
                }

                _SessionSettings = value;
            }
        }

        /// <summary>
        /// Gets the station settings for the watch of users.
        /// </summary>
        /// <value>
        /// The station settings.
        /// </value>
        public StationSettings StationSettings
        {
            get
            {
                return _StationSettings;
            }

            internal set
            {
                _StationSettings = value;
            }
        }

        /// <summary>
        /// Gets the user that is being watched.
        /// </summary>
        public string UserName
        {
            get
            {
                return _UserName;
            }

            internal set
            {
                _UserName = value;
            }
        }

        /// <summary>
        /// Gets and sets the session watch id.
        /// </summary>
        public SessionWatchId SessionWatchId
        {
            get
            {
                return _SessionWatchId;
            }

            internal set
            {
                _SessionWatchId = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the session.
        /// </summary>
        /// <value>The type of the session.</value>
        internal SessionType SessionType
        {
            get
            {
                return _SessionType;
            }

            set
            {
                _SessionType = value;
            }
        }

        /// <summary>
        /// Compares by id and by user, station, machine, application and language, all ignoring
        /// case; other fields are ignored. Throws if either side lacks an id or station settings.
        /// </summary>
        internal bool Equals(SessionWatchSettings other)
        {
            if (other != null &&
                other._SessionWatchId.Equals(_SessionWatchId) &&
                string.Compare(_UserName, other._UserName, StringComparison.OrdinalIgnoreCase) == 0 &&
                string.Compare(_StationSettings.StationId, other._StationSettings.StationId, StringComparison.OrdinalIgnoreCase) == 0 &&
                string.Compare(_SessionSettings.MachineName, other._SessionSettings.MachineName, StringComparison.OrdinalIgnoreCase) == 0 &&
                string.Compare(_SessionSettings.ApplicationName, other._SessionSettings.ApplicationName, StringComparison.OrdinalIgnoreCase) == 0 &&
                string.Compare(_SessionSettings.IsoLanguage, other._SessionSettings.IsoLanguage, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the user name is checked; a watch with an empty name is invalid.
        /// </summary>
        internal bool IsValid()
        {
            return string.IsNullOrEmpty(_UserName) == false;
        }
    }
}
