namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A mixin interface to register the listener who wants the OriginalObject
	/// when it becomes available.
	/// </summary>
	internal interface IConfigurationObjectProvider
	{
		/// <summary>
		/// The original object is only available if we're modifying or the
		/// object has changed.
		/// </summary>
		bool IsNewObject { get; }
	}
}
