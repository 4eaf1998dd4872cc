namespace PELMEDEX.IceLib.People.Internal
{
	/// <summary>
	/// Where the server places a custom button. The values equal the public CustomButtonLocations
	/// flags; any other code read off the wire is dropped.
	/// </summary>
	internal enum InternalCustomButtonLocation
	{
		Queue = 1,
		Interaction = 2
	}

	/// <summary>
	/// When a custom button is available. The values equal the public CustomButtonAvailability.
	/// </summary>
	internal enum InternalCustomButtonAvailability
	{
		Always = 1,
		WithActiveInteractionSelected = 2,
		WithInteractionSelected = 3
	}

	/// <summary>
	/// What a custom button does. None, CustomNotification and LaunchApplication equal the public
	/// CustomButtonAction; NoneWithResult has no public counterpart and maps to None.
	/// </summary>
	internal enum InternalCustomButtonActionType
	{
		None = 0,
		CustomNotification = 1,
		LaunchApplication = 2,
		NoneWithResult = 3
	}
}
