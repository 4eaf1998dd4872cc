namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Specifies the names of email attributes to subscribe to for the <see cref="EmailInteraction"/> class.
    /// This class is inherited from for additional attributes specific to <see cref="EmailInteraction"/>.
    /// </summary>
    public abstract class EmailInteractionAttributeName : InteractionAttributeName
    {
        /// <summary>
        /// Not to be called by client code.
        /// </summary>
        internal EmailInteractionAttributeName()
        {
        }

        /// <summary>
        /// Email conversation id.  There is no framework constant.
        /// </summary>
        public static readonly string ConversationId = Interactions.Internal.AttributeKey.EmailConversationId.Name;

        /// <summary>
        /// Parent interaction id.  There is no framework constant.
        /// </summary>
        public static readonly string ParentInteractionId = Interactions.Internal.AttributeKey.EmailParent.Name;

        /// <summary>
        /// Email type.  There is no framework constant.
        /// </summary>
        public static readonly string EmailType = Interactions.Internal.AttributeKey.EmailType.Name;
    }
}
