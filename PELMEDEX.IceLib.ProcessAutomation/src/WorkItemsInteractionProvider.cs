using System;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Implements <see cref="IInteractionProvider"/>.
	/// </summary>
	internal class WorkItemsInteractionProvider : IInteractionProvider
	{
		private readonly InteractionsManager _Manager;

		/// <summary>
		/// Instantiates a new <see cref="WorkItemsInteractionProvider"/>.
		/// </summary>
		public WorkItemsInteractionProvider(InteractionsManager manager)
		{
			_Manager = manager;
		}

		#region IInteractionProvider methods

		/// <summary>
		/// Creates an interaction based on a specified interaction ID and type.
		/// </summary>
		/// <param name="interactionId">ID of the interaction to create.</param>
		/// <param name="interactionType">Type of the interaction to create.</param>
		/// <returns>Returns a new work item interaction.</returns>
		public Interaction CreateInteraction(InteractionId interactionId, InteractionType interactionType)
		{
			// This provider builds only work item interactions. Any other type is a caller error.
			if (interactionType != InteractionType.WorkItem)
			{
				throw new ArgumentOutOfRangeException("interactionType");
			}
			
			return new WorkItemInteraction(_Manager, interactionId);
		}

		/// <summary>
		/// Creates an interaction based on a specified interaction ID, type, and cache.
		/// </summary>
		/// <param name="interactionId">ID of the interaction to create.</param>
		/// <param name="interactionType">Type of the interaction to create.</param>
		/// <param name="cache">The <see cref="InteractionCache"/> that holds all of the watched attributes.</param>
		/// <returns>Returns a new work item interaction.</returns>
		public Interaction CreateInteraction(InteractionId interactionId, InteractionType interactionType, InteractionCache cache)
		{
			// A null cache falls back to the overload without a cache, which does the same type
			// check. This keeps one validation path instead of throwing for a missing cache.
			if (cache == null)
			{
				return this.CreateInteraction(interactionId, interactionType);
			}

			// The type is checked only after the null-cache branch, so both paths reject
			// non-work-item types.
			if (interactionType != InteractionType.WorkItem)
			{
				throw new ArgumentOutOfRangeException("interactionType");
			}

			return new WorkItemInteraction(_Manager, interactionId, cache);
		}

		#endregion
	}
}
