/*
 * Carries event data for changed attribute values on a conference participant: the main
 * interaction, the conference item, the conference id and the changed attribute names. All four
 * are checked before any is stored, and the names leave only through a read-only wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    public class ConferenceInteractionAttributesEventArgs : EventArgs
    {
        private readonly Interaction _Interaction;
        private readonly Interaction _ConferenceItem;
        private readonly ConferenceId _ConferenceId;
        private readonly IList<string> _InteractionAttributeNames;

        public ConferenceInteractionAttributesEventArgs(Interaction interaction, Interaction conferenceItem, ConferenceId conferenceId, IList<string> interactionAttributeNames)
        {
            // Guard failures are traced on the Interactions topic, then rethrown unchanged.
            try
            {
                Guard.ArgumentNotNull(interaction, "interaction");
                Guard.ArgumentNotNull(conferenceItem, "conferenceItem");
                Guard.ArgumentNotNull(conferenceId, "conferenceId");
                // Empty lists and null names are rejected, so handlers always get at least one
                // name.
                Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactionAttributeNames, "interactionAttributeNames");
                _Interaction = interaction;
                _ConferenceItem = conferenceItem;
                _ConferenceId = conferenceId;
                // The caller's list is kept by reference, not copied.
                _InteractionAttributeNames = interactionAttributeNames;
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }

        /// <summary>
		/// Gets the main interaction.
		/// </summary>
		public Interaction Interaction
		{
			get { return _Interaction; }
		}

		/// <summary>
		/// Gets the conference item interaction.
		/// </summary>
		public Interaction ConferenceItem
		{
			get { return _ConferenceItem; }
		}

        /// <summary>
        /// Get the conferenceId.
        /// </summary>
        public ConferenceId ConferenceId
	    {
	        get { return _ConferenceId; }
	    }

        /// <summary>
        /// Gets the attribute names whose values changed.
        /// </summary>
        public ReadOnlyCollection<string> InteractionAttributeNames
        {
	        // Each get builds a new wrapper, which blocks edits through this property but still
	        // shows later changes to the stored list.
	        get { return new ReadOnlyCollection<string>(_InteractionAttributeNames); }
        }
    }
}
