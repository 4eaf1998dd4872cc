using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines types of User-Created Memos.
    /// </summary>
    public enum MemoWatchType
    {
        /// <summary>
        /// The current user's memos.
        /// </summary>
        MyMemos = 0,

        /// <summary>
        /// The system's alert memos.
        /// </summary>
        AlertMemos = 2,

        /// <summary>
        /// The system's general memos.
        /// </summary>
        GeneralMemos = 1
    }

    /// <summary>
    /// Defines the types of memo recipients.
    /// </summary>
    public enum MemoRecipientType
    {
        /// <summary>
        /// A user.
        /// </summary>
        User = 0,

        /// <summary>
        /// A workgroup.
        /// </summary>
        Workgroup = 1
    }
}
