namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Memo Watch Type used in Memo Events messages.
    /// </summary>
    /// <remarks>
    /// MessageExchange enum will be used as interface between STAT server and IceLib
    /// </remarks>
    internal enum MemoMessageWatchTypeEnum
    {
        /// <summary>
        /// The current user's memos.
        /// </summary>
        MyMemos = 0x01,

        /// <summary>
        /// The system's alert memos.
        /// </summary>
        Alerts = 0x02,

        /// <summary>
        /// The system's general memos.
        /// </summary>
        General = 0x03
    }
}
