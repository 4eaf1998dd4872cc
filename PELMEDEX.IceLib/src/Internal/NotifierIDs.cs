namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The event ids of the session watch notifications, taken from
    /// <see cref="InternalThinSessionEventIds"/>.
    /// </summary>
    internal enum NotifierIDs : uint
    {
        nidSessionWatchedUserSessionChanged = InternalThinSessionEventIds.eThinSessionEvt_UserSessionChanged,
        nidSessionWatchedUserSessionAdded = InternalThinSessionEventIds.eThinSessionEvt_UserSessionAdded,
        nidSessionWatchedUserSessionRemoved = InternalThinSessionEventIds.eThinSessionEvt_UserSessionRemoved
    }
}
