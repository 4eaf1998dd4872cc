namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Memo Recipient Type used in Memo Added messages.
    /// </summary>
    /// <remarks>
    /// MessageExchange enum will be used as interface between STAT server and IceLib
    /// </remarks>
    internal enum MemoRecipientTypeEnum
    {
        /// <summary>
        /// A user.
        /// </summary>
        User = 0x1,

        /// <summary>
        /// A workgroup.
        /// </summary>
        Workgroup = 0x2,

        /// <summary>
        /// A team.
        /// </summary>
        Team = 0x3
    }
}
