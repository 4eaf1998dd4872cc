using System;
using PELMEDEX.IceLib.Connection;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
	/// <summary>
	/// Completion arguments for begin create directories.
	/// </summary>
	public class CreateDirectoryCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly string _DirectoryId;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="directoryId"></param>
		/// <param name="error"></param>
		/// <param name="cancelled"></param>
		/// <param name="userState"></param>
		public CreateDirectoryCompletedEventArgs(string directoryId, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// A directory id is required only on success; on error or cancellation it may be null.
			if (!cancelled && error == null)
			{
				Guard.ArgumentNotNullOrEmptyString(directoryId, "directoryId");
			}
			_DirectoryId = directoryId;
		}

		/// <summary>
		/// DirectoryId
		/// </summary>
		public string DirectoryId
		{
			get
			{
				// Throws the stored error, or throws when the operation was cancelled, before
				// handing back the id.
				RaiseExceptionIfNecessary();
				return _DirectoryId;
			}
		}
	}
}
