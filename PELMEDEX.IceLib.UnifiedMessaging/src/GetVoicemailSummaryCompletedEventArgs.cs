using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Provides data for the callback of <see cref="UnifiedMessagingManager.GetVoicemailSummaryAsync"/>.
	/// </summary>
	public class GetVoicemailSummaryCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ReadOnlyCollection<VoicemailMessage> _VoicemailCollection;

		/// <summary>
		/// The voicemails, or null when the request failed or was cancelled.
		/// </summary>
		public ReadOnlyCollection<VoicemailMessage> VoicemailCollection
		{
			get { return _VoicemailCollection; }
		}

		/// <summary>
		/// Creates the event data.
		/// </summary>
		/// <param name="voicemailCollection">The voicemails that were retrieved.</param>
		/// <param name="error">The error, if the request failed.</param>
		/// <param name="cancelled">Whether the request was cancelled.</param>
		/// <param name="userState">The caller's state object.</param>
		public GetVoicemailSummaryCompletedEventArgs(
			ReadOnlyCollection<VoicemailMessage> voicemailCollection, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			_VoicemailCollection = voicemailCollection;
		}
	}
}
