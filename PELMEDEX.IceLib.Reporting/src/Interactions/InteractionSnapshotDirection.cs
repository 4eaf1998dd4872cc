namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// Specifies the direction of an <see cref="InteractionSnapshot"/> instance.
    /// </summary>
    public enum InteractionSnapshotDirection
    {
        /// <summary>
        /// The <see cref="InteractionSnapshot"/> direction is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is inbound.
        /// </summary>
        Inbound,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is outbound.
        /// </summary>
        Outbound,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is an intercom.
        /// </summary>
        Intercom
    }
}
