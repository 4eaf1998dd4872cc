/*
 * Carries event data tying an interaction to a conference: the main interaction, the conference
 * item interaction and the conference id, each required non-null and fixed once built.
 */
using System;

using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	public class ConferenceInteractionEventArgs : EventArgs
	{
		private readonly Interaction _Interaction;
		private readonly Interaction _ConferenceItem;
		private readonly ConferenceId _ConferenceId;

		public ConferenceInteractionEventArgs(Interaction interaction, Interaction conferenceItem, ConferenceId conferenceId)
		{
            // This constructor does not catch guard failures; they reach the caller as thrown.
            Guard.ArgumentNotNull(interaction, "interaction");
            Guard.ArgumentNotNull(conferenceItem, "conferenceItem");
		    Guard.ArgumentNotNull(conferenceId, "conferenceId");
			_Interaction = interaction;
			_ConferenceItem = conferenceItem;
		    _ConferenceId = conferenceId;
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
	    /// Returns the conference id given to the constructor; there is no setter, so it never
	    /// changes.
	    /// </summary>
	    public ConferenceId ConferenceId
	    {
	        get { return _ConferenceId; }
	    }
	}
}
