using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Contains all the attributes data for an interaction events.
	/// </summary>
	public class InteractionAttributesEventArgs : EventArgs
	{
		readonly Interaction _Interaction;
		readonly IList<string> _InteractionAttributeNames;

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractionAttributesEventArgs"/> class.
		/// </summary>
		/// <param name="interaction">The interaction.</param>
		/// <param name="interactionAttributeNames">The interaction attribute names.</param>
		public InteractionAttributesEventArgs(Interaction interaction, IList<string> interactionAttributeNames)
		{
			try
			{
				Guard.ArgumentNotNull(interaction, "interaction");
				// The name list must be non-empty and contain no nulls.
				Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactionAttributeNames, "interactionAttributeNames");

				_Interaction = interaction;
				_InteractionAttributeNames = interactionAttributeNames;
			}
			catch (Exception exc)
			{
				PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exc);
				throw;
			}
		}

		/// <summary>
		/// Gets the interaction associated with the event.
		/// </summary>
		public Interaction Interaction
		{
			get { return _Interaction; }
		}

		/// <summary>
		/// Gets a list of names of the attributes involved in the event.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<string> InteractionAttributeNames
		{
			// A fresh read-only wrapper is returned on each call. It wraps the stored list instead
			// of copying it.
			get { return new System.Collections.ObjectModel.ReadOnlyCollection<string>(_InteractionAttributeNames); }
		}
	}
}
