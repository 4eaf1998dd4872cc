namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// Specifies the media type of an <see cref="InteractionSnapshot"/> instance.
    /// </summary>
    public enum InteractionSnapshotMediaType
    {
        /// <summary>
        /// The <see cref="InteractionSnapshot"/> value is invalid.
        /// </summary>
        Invalid = 0x00,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a call.
        /// </summary>
        Call = 0x01,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a chat.
        /// </summary>
        Chat = 0x02,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a SMS.
        /// </summary>
        Sms = 0x03,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a generic interaction.
        /// </summary>
        Generic = 0x04,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is an email.
        /// </summary>
        Email = 0x05,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a callback.
        /// </summary>
        Callback = 0x06,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is an instant question.
        /// </summary>
        InstantQuestion = 0x07,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a web collaboration.
        /// </summary>
        WebCollaboration = 0x08,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a fax.
        /// </summary>
        Fax = 0x09,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a workflow item object.
        /// </summary>
        WorkflowItemObject = 0x0A,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a monitored object.
        /// </summary>
        MonitoredObject = 0x0B,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a social conversation.
        /// </summary>
        SocialConversation = 0x0C,

        /// <summary>
        /// The <see cref="InteractionSnapshot"/> instance is a social direct message.
        /// </summary>
        SocialDirectMessage = 0x0D
    }
}
