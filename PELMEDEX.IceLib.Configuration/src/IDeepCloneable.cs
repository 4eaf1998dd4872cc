namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Allows you to clone an object.
	/// </summary>
	internal interface IDeepCloneable
	{
		/// <summary>
		/// Deep clone the object.
		/// </summary>
		/// <returns>The cloned object.</returns>
		object Clone();
	}
}
