using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// A specific interaction on a queue.
    /// </summary>
    public class QueueItem
    {
        /// <summary>
        /// Constructs a QueueItem instance.
        /// </summary>
        /// <param name="interaction">the interaction that is on the queue</param>
        public QueueItem(Interaction interaction)
        {
            PELMEDEX.Guard.ArgumentNotNull(interaction, "interaction");
            _Interaction = interaction;
        }

        /// <summary>
        /// Returns the interaction that is in the queue.
        /// </summary>
        public Interaction Interaction
        {
            get
            {
                return _Interaction;
            }
        }

        private readonly Interaction _Interaction;
    }

    /// <summary>
    /// Provides the interaction and watched interaction attribute names that 
    /// will be returned based on the changes.
    /// </summary>
    public class QueueItemAttributes : QueueItem
    {
        /// <summary>
        /// Constructs a QueueItem instance
        /// </summary>
        /// <param name="interaction">is interaction which is on a queue.</param>
        /// <param name="interactionAttributeNames">are the attribute name changes for the interaction.</param>
        public QueueItemAttributes(Interaction interaction, IList<string> interactionAttributeNames)
            : base(interaction)
        {
            Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactionAttributeNames, "interactionAttributeNames");

            _InteractionAttributeNames = new ReadOnlyCollection<string>(interactionAttributeNames);
        }

        /// <summary>
        /// Returns the names of the attributes associated with the interaction.
        /// </summary>
        public ReadOnlyCollection<string> InteractionAttributeNames
        {
            get
            {
                return _InteractionAttributeNames;
            }
        }

        private readonly ReadOnlyCollection<string> _InteractionAttributeNames;
    }
}
