using System;

namespace PELMEDEX.ComponentModel
{
	/// <summary>
	/// Represents an object that can be made read-only, and supports a notification event indicating changes to this state.
	/// </summary>
	public interface IReadOnly
	{
		#region ***   Properties   ***
		#region   ReadOnly

		/// <summary>
		/// Gets or sets a value indicating whether this object is read-only.
		/// </summary>
		/// <value><b>true</b> if this object is read-only; otherwise, <b>false</b>.</value>
		/// <seealso cref="ReadOnlyChanged"/>
		bool ReadOnly { get; set; }

		#endregion
		#endregion
		#region ***   Events   ***
		#region   ReadOnlyChanged

		/// <summary>
		/// Raised when the <see cref="ReadOnly"/> property has changed.
		/// </summary>
		/// <seealso cref="ReadOnly"/>
		event EventHandler ReadOnlyChanged;

		#endregion
		#endregion
	}
}
