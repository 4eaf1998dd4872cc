namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Interface that provides the ability to check if a resource is editable.
	/// </summary>
	public interface IEditable
	{
		/// <summary>
		/// Gets a value indicating if this resource can be edited.
		/// </summary>
		bool IsEditable { get; }
	}
}
