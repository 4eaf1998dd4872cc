using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions.Internal
{
    /// <summary>
    /// Interaction provider.
    /// </summary>
    interface IInteractionProvider
    {
        /// <summary>
        /// Creates an Interaction.
        /// </summary>
        /// <param name="interactionId">The interaction ID for the interaction.</param>
        /// <param name="interactionType">The type of interaction to create.</param>
        /// <returns>A new Interaction.</returns>
        Interaction CreateInteraction(InteractionId interactionId, InteractionType interactionType);

        /// <summary>
        /// Creates an Interaction from the specified cache.
        /// </summary>
        /// <param name="interactionId">The interaction ID for the interaction.</param>
        /// <param name="interactionType">The type of interaction to create.</param>
        /// <param name="cache">The interaction cache that the interaction uses.</param>
        /// <returns>A new Interaction.</returns>
        Interaction CreateInteraction(InteractionId interactionId, InteractionType interactionType, InteractionCache cache);
    }
}
