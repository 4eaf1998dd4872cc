namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// Specifies the interaction disposition type.
    /// </summary>
    public enum DispositionType
    {
        /// <summary>
        /// The interaction disposition type is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The interaction disposition type is never connected.
        /// </summary>
        NeverConnected,

        /// <summary>
        /// The interaction disposition type is remote disconnect during delay segment.
        /// </summary>
        RemoteDisconnectDuringDelaySegment,

        /// <summary>
        /// The interaction disposition type is local disconnect during delay segment.
        /// </summary>
        LocalDisconnectDuringDelaySegment,

        /// <summary>
        /// The interaction disposition type is remote disconnect during alert segment.
        /// </summary>
        RemoteDisconnectDuringAlertSegment,

        /// <summary>
        /// The interaction disposition type is local disconnect during alert segment.
        /// </summary>
        LocalDisconnectDuringAlertSegment,

        /// <summary>
        /// The interaction disposition type is remote disconnect during connect segment.
        /// </summary>
        RemoteDisconnectDuringConnectSegment,

        /// <summary>
        /// The interaction disposition type is local disconnect during connect segment.
        /// </summary>
        LocalDisconnectDuringConnectSegment
    }
}
