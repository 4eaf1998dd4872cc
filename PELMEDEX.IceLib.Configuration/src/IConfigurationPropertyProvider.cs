namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A mixin interface to register the listener who wants the ModifyRestriction
	/// state.
	/// </summary>
	internal interface IConfigurationPropertyProvider
	{
		/// <summary>
		/// Tells the sender whether this property may be written, for example only on create, or is
		/// read-only.
		/// </summary>
		PropertyModifyRestrictionType ModifyRestrictionType { get; }

		/// <summary>
		/// This is exposed so that the developer can distinguish between new objects and
		/// objects still being constructed.
		/// </summary>
		bool IsNewObject { get; }
	}
}
