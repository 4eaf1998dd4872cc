using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// The class that holds the data for the Completed of GetMailboxFolders.
	/// </summary>
	public class GetMailboxFoldersCompletedEventArgs : AsyncCompletedEventArgs
	{
		/// <summary>
		/// Gets the list of folders.
		/// </summary>
		public ICollection<string> Folders
		{
			get
			{
				// The stored error or cancellation is raised before the folders are returned.
				RaiseExceptionIfNecessary();
				return _Folders;
			}
		}

		private readonly ICollection<string> _Folders;
		internal GetMailboxFoldersCompletedEventArgs(ICollection<string> folders, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// The folder list must be non-null only after a successful call.
			if (!cancelled && error == null)
			{
				Guard.ArgumentNotNull(folders, "folders");
			}

			_Folders = folders;
		}
	}
}
