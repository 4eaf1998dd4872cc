using System;
using System.ComponentModel;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging 
{
	/// <summary>
	/// Arguments for the <see cref="FaxServicesManager.GetFaxServerSettingsCompleted" />
	/// event.
	/// </summary>
	public class AsyncGetFaxServerSettingsCompletedEventArgs : AsyncCompletedEventArgs 
	{
		/// <summary>
		/// Settable after construction; the value stays null when the operation failed.
		/// </summary>
		private FaxServerSettings? _FaxServerSettings;

		/// <summary>
		/// Gets the fax server settings for this session or null if an error occurredd.
		/// </summary>
		public FaxServerSettings? FaxServerSettings
		{
			// Unlike SaveAsCompleted, this getter does not check Error or Cancelled first, so
			// callers must check them.
			get { return _FaxServerSettings; }
			set { _FaxServerSettings = value; }
		}

		/// <summary>
		/// Constructs an instance.
		/// </summary>
		public AsyncGetFaxServerSettingsCompletedEventArgs(
			FaxServerSettings? faxServerSettings, Exception? error, bool cancelled, object? userState)
			: base(error, cancelled, userState)
		{
			_FaxServerSettings = faxServerSettings;
		}
	}
}
