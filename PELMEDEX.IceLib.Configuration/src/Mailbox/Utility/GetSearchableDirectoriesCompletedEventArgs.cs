using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// Event associated with getting a list of the searchable directories.
	/// </summary>
	public class GetSearchableDirectoriesCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ICollection<string> _Directories;

		/// <summary>
		/// Initializes a new instance of the <see cref="GetSearchableDirectoriesCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="directories">Directories to search.</param>
		/// <param name="error">Exception to be thrown.</param>
		/// <param name="cancelled">Indicates whether or not operation was cancelled.</param>
		/// <param name="userState">User defined state.</param>
		internal GetSearchableDirectoriesCompletedEventArgs(ICollection<string> directories,
			Exception error,
			bool cancelled,
			object userState)
			: base(error, cancelled, userState)
		{
			// Directories may be null only when the operation failed or was cancelled.
			if (!cancelled && error == null)
			{
				Guard.ArgumentNotNull(directories, "directories");
			}

			_Directories = directories;
		}

		/// <summary>
		/// The names that describe folders that can be searched.
		/// </summary>
		public ICollection<string> Directories
		{
			get
			{
				// Throws the stored error, or signals cancellation, before returning the
				// directories.
				RaiseExceptionIfNecessary();
				return _Directories;
			}
		}
	}
}
