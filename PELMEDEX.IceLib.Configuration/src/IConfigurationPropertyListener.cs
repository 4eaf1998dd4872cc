using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A mixin interface to handle asking for ModifyRestriction states when
	/// we're sending config protocol messages.
	/// </summary>
	internal interface IConfigurationPropertyListener
	{
		/// <summary>
		/// Called to ask the listener what configuration property we're
		/// waiting for, so that we can resolve our object in the case where we're
		/// waiting for multiple providers.
		/// </summary>
		/// <param name="configurationPropertyProvider"></param>
		void RegisterProvider(IConfigurationPropertyProvider configurationPropertyProvider);
	}
}
