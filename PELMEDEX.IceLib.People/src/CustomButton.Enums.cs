using System;

using PELMEDEX.IceLib.People.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using Interaction = PELMEDEX.IceLib.Interactions.Interaction;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Enum of properties of a custom control button.
	/// </summary>
	public enum CustomButtonProperty 
	{
		/// <summary>
		/// If set, will select nothing.
		/// </summary>
		None,
		/// <summary>
		/// If set on a request, will select the Id of the object, which can be used for syncing.
		/// </summary>
		Id,
		/// <summary>
		/// If set on a request, will select the button text of the control button.
		/// </summary>
		ButtonText,
		/// <summary>
		/// If set on a request, will select the enabled setting of the control button.
		/// </summary>
		Enabled,
		/// <summary>
		/// If set on a request, will select the icon file location of the control button.
		/// </summary>
		IconFileName,
		/// <summary>
		/// If set on a request, will select the icon of the control button.
		/// </summary>
		Icon,
		/// <summary>
		/// If set on a request, will select the availablity setting of the control button.
		/// </summary>
		Availability,
		/// <summary>
		/// If set on a request, will select the deactivate after use setting of the control button.
		/// </summary>
		DeactivateAfterUse,
		/// <summary>
		/// If set on a request, will select the button description of the control button.
		/// </summary>
		Description,
		/// <summary>
		/// If set on a request, will select the local application of the control button.
		/// </summary>
		LocalApplication,
		/// <summary>
		/// If set on a request, will select the action of the control button.
		/// </summary>
		Action,
		/// <summary>
		/// If set on a request, will select the display notification setting of the control button.
		/// </summary>
		DisplayNotification,
		/// <summary>
		/// If set on a request, will select the locations of the control button.
		/// </summary>
		Locations,
		/// <summary>
		/// If set on a request, will select the interaction types of the control button.
		/// </summary>
		InteractionTypes
	}

	/// <summary>
	/// Enum of custom button action types.
	/// </summary>
	public enum CustomButtonAction 
	{
		/// <summary>The intialized value.</summary>
		None,
		/// <summary>Notification to a workgroup.</summary>
		CustomNotification,
		/// <summary>Launch an application.</summary>
		LaunchApplication
	}

	/// <summary>
	/// Enum of custom button availability types:
	/// </summary>
	public enum CustomButtonAvailability 
	{
		/// <summary>
		/// This enum has implicit values 0 to 3, and None is 0. Inserting a member shifts every
		/// later value.
		/// </summary>
		None,
		Always,
		WithActiveInteractionSelected,
		WithInteractionSelected,
	}
	
	/// <summary>
	/// Enum of custom button locations.
	/// </summary>
	[Flags]
	public enum CustomButtonLocations 
	{
		/// <summary>None set to any locations. Not a valid value.</summary>
		None = 0,
		/// <summary>Queue location.</summary>
		Queue = 1,
		/// <summary>Interaction location.</summary>
		Interaction = 2,
		/// <summary>Queue and Interaction locations.</summary>
		All = 3
	}
}
