namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// Specifies an interaction event type.
    /// </summary>
    public enum InteractionEventType
    {
        /// <summary>
        /// The interaction event type is unknown.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// The interaction event type is local transfer.
        /// </summary>
        LocalTransfer = 0x01,

        /// <summary>
        /// The interaction event type is remote transfer.
        /// </summary>
        RemoteTransfer = 0x02,

        /// <summary>
        /// The interaction event type is callback snooze.
        /// </summary>
        CallbackSnooze = 0x03
    }
}
