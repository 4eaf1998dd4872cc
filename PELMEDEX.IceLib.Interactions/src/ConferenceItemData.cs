namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// The ConferenceItemData class contains Interaction and parent Interaction objects.
	/// </summary>
	public class ConferenceItemData
	{		
		private readonly Interaction _ParentInteraction;
		private readonly Interaction _Interaction;
	    private readonly ConferenceId _ConferenceId;

		/// <summary>
		/// Instantiates a new ConferenceItemData object.
		/// </summary>
		internal ConferenceItemData(Interaction parentInteraction, Interaction interaction, ConferenceId conferenceId)
		{
            // No null checks here, unlike the conference event args; the internal caller must
            // supply valid values.
            _ParentInteraction = parentInteraction;
			_Interaction = interaction;
		    _ConferenceId = conferenceId;
		}

		/// <summary>
		/// Returns the main interaction for this conference item.
		/// </summary>
		public Interaction Interaction
		{
			get { return _Interaction; }
		}

		/// <summary>
		/// Returns the parent interaction for this conference item.
		/// </summary>
		public Interaction ParentInteraction
		{
			get { return _ParentInteraction; }
		}

        /// <summary>
        /// Returns the ConferenceId that this item is a participant of.
        /// </summary>
        public ConferenceId ConferenceId
	    {
	        get { return _ConferenceId; }
	    }
	}
}
