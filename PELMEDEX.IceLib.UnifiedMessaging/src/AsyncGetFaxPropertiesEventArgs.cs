using System;
using System.ComponentModel;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging 
{
	/// <summary>
	/// Arguments for the <see cref="FaxServicesManager.GetFaxPropertiesCompleted" />
	/// event.
	/// </summary>
	public class AsyncGetFaxPropertiesEventArgs : AsyncCompletedEventArgs 
	{
		/// <summary>
		/// Null when the operation failed; this getter does not check Error or Cancelled.
		/// </summary>
		private readonly FaxEnvelopeProperties? _FaxEnvelopeProperties;

		/// <summary>
		/// Gets the sent fax properties or null if an error occurred.
		/// </summary>
		public FaxEnvelopeProperties? FaxEnvelopeProperties
		{
			get { return _FaxEnvelopeProperties; }
		}

		/// <summary>
		/// Constructs an instance.
		/// </summary>
		public AsyncGetFaxPropertiesEventArgs(
			FaxEnvelopeProperties? faxEnvelopeProperties, Exception? error, bool cancelled, object? userState)
			: base(error, cancelled, userState)
		{
			_FaxEnvelopeProperties = faxEnvelopeProperties;
		}
	}
}
