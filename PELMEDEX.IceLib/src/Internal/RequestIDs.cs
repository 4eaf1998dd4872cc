namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The request ids of the session watch requests, taken from
    /// <see cref="InternalThinManagerEventIds"/>.
    /// </summary>
    internal enum RequestIDs
    {
        ridSessionWatchUserSession = InternalThinManagerEventIds.eThinManagerReq_SessionWatchUser,
        ridSessionWatchStationSession = InternalThinManagerEventIds.eThinManagerReq_SessionWatchStation,
        ridSessionWatchMachineSession = InternalThinManagerEventIds.eThinManagerReq_SessionWatchMachine
    }
}
