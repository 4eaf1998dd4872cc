namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Defines enums for alert set properties.
    /// </summary>
    /// <remarks>
    /// MessageExchange enum will be used as interface between STAT server and IceLib
    /// </remarks>
    internal enum AlertSetProperty
    {
        /// <summary>
        /// Unknown property.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Access modes property.
        /// </summary>
        AccessMode = 0x1,

        /// <summary>
        /// Alert definitions property.
        /// </summary>
        AlertDefinitions = 0x2,

        /// <summary>
        /// Created property.
        /// </summary>
        Created = 0x3,

        /// <summary>
        /// Description property.
        /// </summary>
        Description = 0x4,

        /// <summary>
        /// Display string property.
        /// </summary>
        DisplayString = 0x5,

        /// <summary>
        /// Identifier property.
        /// </summary>
        Id = 0x6,

        /// <summary>
        /// Modified property.
        /// </summary>
        Modified = 0x7,

        /// <summary>
        /// Modified by property.
        /// </summary>
        ModifiedBy = 0x8,

        /// <summary>
        /// Owner property.
        /// </summary>
        Owner = 0x9,

        /// <summary>
        /// Subscribed by other property.
        /// </summary>
        SubscribedByOther = 0xa,

        /// <summary>
        /// Subscribed by user property.
        /// </summary>
        SubscribedByUser = 0xb
    }
}
