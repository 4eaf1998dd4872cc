namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Why a <see cref="Session"/>'s <see cref="ConnectionState"/> last changed.
    /// </summary>
    public enum ConnectionStateReason
    {
        /// <summary>No reason given.</summary>
        None = 0,
        /// <summary>The user logged on.</summary>
        LogOn,
        /// <summary>The log on failed.</summary>
        LogOnFailed,
        /// <summary>The server did not respond.</summary>
        ServerNotResponding,
        /// <summary>The session timed out.</summary>
        SessionTimeout,
        /// <summary>An administrator logged the user off.</summary>
        AdminLogOff,
        /// <summary>The user was deleted.</summary>
        UserDeleted,
        /// <summary>The station was deleted.</summary>
        StationDeleted,
        /// <summary>The station was deactivated.</summary>
        StationDeactivated,
        /// <summary>Another log on took the session's place.</summary>
        AnotherLogOn,
        /// <summary>The user logged off.</summary>
        UserLogOff,
        /// <summary>The server switched over to its backup.</summary>
        Switchover
    }
}
