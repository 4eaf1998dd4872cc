namespace PELMEDEX.IceLib.Interactions
{
    using System;
    using PELMEDEX.IceLib.Interactions.Internal;

    /// <summary>
    /// Class containing well known attribute names for Chat Interaction.
    /// </summary>
    internal abstract class ChatInteractionAttributeName : InteractionAttributeName
    {
        /// <summary>
        /// The internal constructor lets only types in this assembly derive from the class, and
        /// being abstract it is never instantiated; it only holds static names.
        /// </summary>
        internal ChatInteractionAttributeName()
        {
        }

        /// <summary>
        /// Attribute containing the value of the interactionId that is being requested to join. 
        /// </summary>
        public static readonly String ParentConferenceId = AttributeKey.ParentConferenceId.Name;
    }
}
