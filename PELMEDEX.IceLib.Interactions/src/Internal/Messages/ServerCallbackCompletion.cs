namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    /// <summary>
    /// Store all the server callback completion enum values here
    /// </summary>
    enum ServerCallbackCompletion
    {
        /// <summary>
        /// The member order mirrors the public CallbackCompletion, so a cast between the two keeps
        /// the same meaning.
        /// </summary>
        None,
        /// <summary>
        /// Callback completed successfully.
        /// </summary>
        Success,
        /// <summary>
        /// Callback failed.
        /// </summary>
        Failure,
        /// <summary>
        /// Callback completed and will be retried.
        /// </summary>
        Retry
    }
}
