namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// Specifies an interaction direction.
    /// </summary>
    public enum InteractionDirection
    {
        /// <summary>
        /// The direction is unknown.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// The interaction direction is inbound.
        /// </summary>
        Inbound = 0x01,

        /// <summary>
        /// The interaction direction is outbound.
        /// </summary>
        Outbound = 0x02,

        /// <summary>
        /// The interaction direction is intercom.
        /// </summary>
        Intercom = 0x03
    }
}
