namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// The possible types for alert set subscribers.
    /// </summary>
    internal enum AlertSetSubscriberType
    {
        /// <summary>
        /// The subscriber is user.
        /// </summary>
        User,

        /// <summary>
        /// The subscriber is workgroup.
        /// </summary>
        Workgroup,

        /// <summary>
        /// The subscriber is role.
        /// </summary>
        Role
    }
}
