namespace PELMEDEX.IceLib.Internal.Messages
{
	/// <summary>
	/// None = 0 is the default of an unset field. The implicit values are positional, so new
	/// members go at the end.
	/// </summary>
	internal enum InternalInteractiveUpdateClientStatus
	{
		/// <summary>
		/// The status is not set.
		/// </summary>
		None,
		
		/// <summary>
		/// The local provider has not been configured and the remote provider could not pass the download off to the client service.
		/// </summary>
		LocalProviderNotConfigured,

		/// <summary>
		/// The local provider could not be communicated with and the remote provider could not pass the download off to the client service.
		/// </summary>
		LocalProviderUnreachable,

		/// <summary>
		/// An unknown error has occurred.
		/// </summary>
		UnknownError,

		/// <summary>
		/// The client service is not installed.
		/// </summary>
		ClientServiceNotInstalled,

		/// <summary>
		/// The client service is disabled.
		/// </summary>
		ClientServiceDisabled,

		/// <summary>
		/// The client service is stopped.
		/// </summary>
		ClientServiceStopped,

		/// <summary>
		/// The client service is stopped and configured for manual start.
		/// </summary>
		ClientServiceStoppedAndSetToManual,

		/// <summary>
		/// The client service is not responding.
		/// </summary>
		ClientServiceNotResponding
	}
}
