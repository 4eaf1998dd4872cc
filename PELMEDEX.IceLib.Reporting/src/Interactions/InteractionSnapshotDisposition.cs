namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// Specifies the disposition of an <see cref="InteractionSnapshot"/> instance.
    /// </summary>
    public enum InteractionSnapshotDisposition
    {
        /// <summary>
        /// The <see cref="InteractionSnapshot"/> intance has an unknown disposition.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance has never been connected.
        /// </summary>
        NeverConnected = 1,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance was disconnected remotely during the delay segment.
        /// </summary>
        RemoteDisconnectDuringDelaySegment = 2,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance was disconnected locally during the delay segment.
        /// </summary>
        LocalDisconnectDuringDelaySegment = 3,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance was disconnected remotely during the alert segment.
        /// </summary>
        RemoteDisconnectDuringAlertSegment = 4,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance was disconnected locally during the alert segment.
        /// </summary>
        LocalDisconnectDuringAlertSegment = 5,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance was disconnected remotely during the connect segment.
        /// </summary>
        RemoteDisconnectDuringConnectSegment = 6,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance was disconnected locally during the connect segment.
        /// </summary>
        LocalDisconnectDuringConnectSegment = 7
    }
}
