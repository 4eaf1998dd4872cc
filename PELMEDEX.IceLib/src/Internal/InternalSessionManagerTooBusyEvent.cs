namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Notifications event types corresponding to the Session Manager's 'too busy' responses to client requests.
    /// </summary>
    internal enum InternalSessionManagerTooBusyEvent
    {
        /// <summary>
        /// Null type
        /// </summary>
        eSessionManagerTooBusyEvent_None = 0,

        /// <summary>
        /// The queue notification delivery service is suspended - notifications to agents are suppressed.
        /// </summary>
        eSessionManagerTooBusyEvent_QueueNotificationsSuspended = 1,

        /// <summary>
        /// Notification events are being suppressed.
        /// </summary>
        eSessionManagerTooBusyEvent_NotificationSuppressed = 2
    }
}
