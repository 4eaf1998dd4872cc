using System;

using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// This class defines the ChatText class, and member properties and methods
	/// </summary>
	public class ChatText
	{
		#region Constant Defaults
        /// <summary>
        /// Defaults are replaced by the only constructor; a ChatText built from null text or member
        /// keeps those nulls.
        /// </summary>
        private readonly DateTime _Timestamp = DateTime.MinValue;
        private readonly ChatMember _ChatMember;
        private readonly string _HtmlText = String.Empty;
		#endregion

		#region Internal Methods
        internal ChatText(ChatMember chatMember, string text, DateTime timestamp)
		{
			_ChatMember = chatMember;
		    _HtmlText = text;
			_Timestamp = timestamp;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Get the Chat Member.
		/// </summary>
		public ChatMember ChatMember
		{						
			get { return _ChatMember; }
		}
		
		/// <summary>
		/// Get the message.
		/// </summary>
		public string Text
		{
			// The backing field holds the text as given, which the field name suggests may contain
			// HTML.
			get { return _HtmlText; }
		}

		/// <summary>
		/// Get the timestamp of when the message was sent.
		/// </summary>
		public DateTime Timestamp
		{
			get { return _Timestamp; }
		}
		#endregion
	}
}
