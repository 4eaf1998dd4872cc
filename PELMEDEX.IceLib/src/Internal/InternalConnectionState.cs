namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The code a forced logout event carries.
    /// </summary>
    internal enum InternalConnectionState
    {
        /// <summary>
        /// Each value is the code as carried by the event, so existing numbers must not change; add
        /// new codes at the end.
        /// </summary>
        eConnectionDownGeneral = 0,
        eConnectionDownServerDown = 1,
        eConnectionDownSessionTimeout = 2,
        eConnectionDownAdminLogout = 3,
        eConnectionDownUserDeleted = 4,
        eConnectionDownStationDeleted = 5,
        eConnectionDownStationDeactivated = 6,
        eConnectionDownAnotherLogin = 7,
        eConnectionLost = 8,
        eConnectionDownUserLogout = 9,
        eConnectionDownSwitchover = 10
    }
}
