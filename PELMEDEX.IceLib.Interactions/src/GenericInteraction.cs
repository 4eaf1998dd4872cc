using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Represents an interaction whose interaction type is not known. This simply
	/// watches the core interaction attributes.
	/// </summary>
	public class GenericInteraction : Interaction
	{
		#region Constructor/Dispose
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="interactionsManager">The interactions manager the interaction belongs to.</param>
		/// <param name="interactionId">The id of the interaction.</param>
		public GenericInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
			: base(interactionsManager, interactionId)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		internal GenericInteraction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
			: base(interactionsManager, interactionId, cache)
		{
		}
		#endregion
	}
}
