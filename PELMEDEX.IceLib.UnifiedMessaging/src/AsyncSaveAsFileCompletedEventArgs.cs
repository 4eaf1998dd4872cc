using System;
using System.ComponentModel;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging 
{
	/// <summary>
	/// Arguments for the <see cref="FaxThumbnail.SaveAsFileCompleted" />, 
	/// <see cref="FaxPage.SaveAsFileCompleted" />, and 
	/// <see cref="FaxMessage.SaveAsFileCompleted" /> events.
	/// </summary>
	public class AsyncSaveAsFileCompletedEventArgs : AsyncCompletedEventArgs
	{
		/// <summary>
		/// Holds the result of the save-as file operation.
		/// </summary>
		private readonly bool _SaveAsCompleted;

		/// <summary>
		/// Gets whether the file operation was successful.
		/// </summary>
		public bool SaveAsCompleted
		{
			get 
			{ 
				// Throws the operation's error, or reports cancellation, before the result can be
				// read.
				RaiseExceptionIfNecessary(); 
				return _SaveAsCompleted; 
			}
		}

		/// <summary>
		/// Constructs an instance.
		/// </summary>
		public AsyncSaveAsFileCompletedEventArgs(
			bool saveAsCompleted, Exception? error, bool cancelled, object? userState)
			: base(error, cancelled, userState)
		{
			_SaveAsCompleted = saveAsCompleted;
		}
	}
}
