namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// The operation to be performed on given list of alert set subscribers.
    /// </summary>
    internal enum AlertSetSubscriberAction
    {
        /// <summary>
        /// Add given list of subscribers to the alert set.
        /// </summary>
        Add,
        
        /// <summary>
        /// Remove given list of subscribers from the alert set.
        /// </summary>
        Remove
    }
}
