#region ***   Using   ***

using System;

#endregion

namespace PELMEDEX.ComponentModel
{
	/// <summary>
	/// Represents an object that supports a dirty state, and notification events indicating changes to this state.
	/// </summary>
	public interface IEditable
	{
		#region ***   Properties   ***
		#region   IsDirty

		/// <summary>
		/// Gets or sets a value indicating whether this object has changed.
		/// </summary>
		/// <value>
		/// <b>true</b> if this instance has made changes; otherwise, <b>false</b>.
		/// </value>
		/// <seealso cref="IsDirtyChanged"/>
		bool IsDirty { get; set; }

		#endregion
		#endregion
		#region ***   Events   ***
		#region   IsDirtyChanged

		/// <summary>
		/// Raised when the <see cref="IsDirty"/> property has changed.
		/// </summary>
		/// <seealso cref="IsDirty"/>
		event EventHandler IsDirtyChanged;

		#endregion
		#endregion
	}
}
