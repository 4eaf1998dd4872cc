using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Base class for settings that describe the child queries of a hierarchical query.
	/// </summary>
	/// <typeparam name="TPropertyEnum">The property enum type of the parent configuration object.</typeparam>
	public abstract class QueryChildrenSettings<TPropertyEnum>
		where TPropertyEnum : struct
	{
		#region Protected Constructors

		/// <summary>
		/// Constructs an instance of QueryChildrenSettings.
		/// </summary>
		protected QueryChildrenSettings()
		{
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Removes any properties recognized as child properties.
		/// </summary>
		/// <param name="items">A collection of properties.</param>
		/// <returns>A new collection without the child properties.</returns>
		internal abstract ReadOnlyCollection<TPropertyEnum> FilterOutChildObjects(ReadOnlyCollection<TPropertyEnum> items);

		/// <summary>
		/// Creates a deep copy of this query children settings object.
		/// </summary>
		/// <returns>A deep copy of the current object.</returns>
		internal abstract QueryChildrenSettings<TPropertyEnum> Clone();

		#endregion
	}
}
