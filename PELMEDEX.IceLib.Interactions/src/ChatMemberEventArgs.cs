using System;

using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// This class defines the ChatMemberEventArgs class, and member properties and methods.
	/// </summary>
	public class ChatMemberEventArgs : EventArgs
	{
        private readonly ChatMember _ChatMember;

        /// <summary>
		/// ChatMemberEventArgs constructor.
		/// </summary>
		public ChatMemberEventArgs(ChatMember chatMember)
		{
		    // A null member is rejected at construction, so handlers can read ChatMember without a
		    // null check.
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
	}
}
