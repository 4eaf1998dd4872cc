using System;

using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions 
{
	/// <summary>
	/// This class defines the ChatUpdateEventArgs class, and member properties and methods
	/// </summary>
	public class ChatUpdateEventArgs : EventArgs 
	{
        private readonly ChatMember _ChatMember;

		/// <summary>
		/// The text.
		/// </summary>
		private string _Text = String.Empty;

		/// <summary>
		/// The file.
		/// </summary>
		private string _File = String.Empty;

		/// <summary>
		/// The url.
		/// </summary>
		private string _Url = String.Empty;

		/// <summary>
		/// Initializes a new instance of the ChatUpdateEventArgs class.
		/// </summary>
		public ChatUpdateEventArgs(ChatMember chatMember)
		{
		    // A null member is rejected up front so handlers can always read ChatMember.
		    Guard.ArgumentNotNull(chatMember, "chatMember");
		    _ChatMember = chatMember;
		}

		/// <summary>
		/// Chat member object.
		/// </summary>
		public ChatMember ChatMember
		{						
			get { return _ChatMember; }
		}

		/// <summary>
		/// Text in chat message.
		/// </summary>
		public string Text
		{						
			get { return _Text; }
			internal set { _Text = value; }
		}

		/// <summary>
		/// Url in chat message.
		/// </summary>
		public string Url
		{												
			get { return _Url; }
			internal set { _Url = value; }
		}
	}
}
