using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A mixin interface to handle asking for OriginalObjects.
	/// </summary>
	internal interface IConfigurationObjectListener
	{
		/// <summary>
		/// Called to ask the listener what configuration property provider we're
		/// waiting for, so that we can resolve our object in the case where we're
		/// waiting for multiple providers.
		/// </summary>
		void RegisterProvider(IConfigurationObjectProvider configurationObjectProvider);
	}
}
