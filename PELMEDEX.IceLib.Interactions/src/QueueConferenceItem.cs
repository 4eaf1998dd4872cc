using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents the interaction and the interaction that originated the conference When GetInteractionQueueContents and conferencing.Includes queue items is true.
    /// </summary>
    public class QueueConferenceItem
    {
        /// <summary>
        /// Constructs a QueueConference Item.
        /// </summary>
        /// <param name="interaction">is parent interaction which is on a queue.</param>
        /// <param name="conferenceItem">is conferenced interaction; this can be MITEL MescService, a person or a queue </param>
        /// <param name="conferenceId">is the id of conferenced interaction</param>
        public QueueConferenceItem(Interaction interaction, Interaction conferenceItem, ConferenceId conferenceId)
        {
            // All three values are required, so the properties never return null.
            Guard.ArgumentNotNull(interaction, "interaction");
            Guard.ArgumentNotNull(conferenceItem, "conferenceItem");
            Guard.ArgumentNotNull(conferenceId, "conferenceId");

            _Interaction = interaction;
            _ConferenceItem = conferenceItem;
            _ConferenceId = conferenceId;
        }

        /// <summary>
        /// Returns the parent conference interaction.
        /// </summary>
        public Interaction Interaction
        {
            get
            {
                return _Interaction;
            }
        }

        /// <summary>
        /// Returns the conference interaction.
        /// </summary>
        public Interaction ConferenceItem
        {
            get
            {
                return _ConferenceItem;
            }
        }
        /// <summary>
        /// Returns the conference id.
        /// </summary>
        public ConferenceId ConferenceId
        {
            get
            {
                return _ConferenceId;
            }
        }

        private readonly Interaction _Interaction;
        private readonly Interaction _ConferenceItem;
        private readonly ConferenceId _ConferenceId;
    }

    /// <summary>
    /// Provides the interaction.
    /// </summary>
    public class QueueConferenceItemAttributes : QueueConferenceItem
    {
        /// <summary>
        /// Constructs a QueueConferenceItem instance
        /// </summary>
        /// <param name="interaction">is parent interaction which is on a queue.</param>
        /// <param name="conferenceItem">is conferenced interaction; this can be MITEL MescService, a person or a queue </param>
        /// <param name="conferenceId">is the id of conferenced interaction</param>
        /// <param name="interactionAttributeNames">are the attribute name changes for the interaction.</param>
        public QueueConferenceItemAttributes(Interaction interaction, Interaction conferenceItem, ConferenceId conferenceId, IList<string> interactionAttributeNames)
            : base(interaction, conferenceItem, conferenceId)
        {
            // The list must have at least one name, and every name must be non-null.
            Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactionAttributeNames, "interactionAttributeNames");

            // This wraps the caller's list without copying it, so later changes the caller makes
            // to that list show through InteractionAttributeNames.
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
