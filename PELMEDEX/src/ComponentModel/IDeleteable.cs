#region ***   Using   ***

using System;

#endregion

namespace PELMEDEX.ComponentModel 
{
	/// <summary>
	/// Represents an object that can be deleted, and supports a notification event indicating whether it has been deleted.
	/// </summary>
	public interface IDeleteable
	{
		#region ***   Properties   ***
		#region   IsDeleted

		/// <summary>
		/// Gets or sets a value indicating whether this object has been deleted.
		/// </summary>
		/// <value><b>true</b> if this object has been deleted; otherwise, <b>false</b>.</value>
		/// <seealso cref="IsDeletedChanged"/>
		bool IsDeleted { get; set; }

		#endregion
		#endregion
		#region ***   Events   ***
		#region   IsDeletedChanged

		/// <summary>
		/// Raised when the <see cref="IsDeleted"/> property has changed.
		/// </summary>
		/// <seealso cref="IsDeleted"/>
		event EventHandler IsDeletedChanged;

		#endregion
		#endregion
	}
}
