using System;
using System.Collections.Generic;
using System.Globalization;

using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// This class defines the ChatMember class, and member properties and methods
	/// </summary>
	public class ChatMember
	{
		#region Constant Defaults
        /// <summary>
        /// Interaction id 0 marks the system member; every system ChatMember shares this id.
        /// </summary>
        internal static readonly InteractionId SystemMemberId = new InteractionId(0);
		private static readonly Dictionary<CultureInfo, ChatMember> _SystemMembers = new Dictionary<CultureInfo, ChatMember>();
		/// <summary>
		/// Built with the culture of whichever thread first touches ChatMember, so its display name
		/// is fixed from then on.
		/// </summary>
		public static readonly ChatMember SystemMember = new ChatMember(new ChatMemberId(SystemMemberId),
			Localization.LoadStringWithThreadCulture("CHAT_SYSTEM_DISPLAYNAME"), 
			ChatMemberType.SystemMember);
		#endregion

		#region Internal Methods
		/// <summary>
		/// Passing an empty display name makes the overload fall back to the localized name for the
		/// culture.
		/// </summary>
		internal static ChatMember GetSystemMember(CultureInfo cultureInfo)
		{
			return GetSystemMember(cultureInfo, string.Empty);
		}
		
		internal static ChatMember GetSystemMember(CultureInfo cultureInfo, string displayName)
		{
			ChatMember chatMember = null;
			// The cache is shared across threads; the lookup and insert must stay under one lock
			// so each culture gets a single instance.
			lock (_SystemMembers)
			{
				if (!_SystemMembers.TryGetValue(cultureInfo, out chatMember))
				{
				    // Only the first call per culture decides the name; a later call with a
				    // different displayName gets the cached member with the earlier name.
				    string displayNameToUse = !string.IsNullOrEmpty(displayName)
				                                  ? displayName
				                                  : Localization.LoadString(cultureInfo, "CHAT_SYSTEM_DISPLAYNAME");
				    chatMember = new ChatMember(new ChatMemberId(SystemMemberId), 
						displayNameToUse,
						ChatMemberType.SystemMember);
					_SystemMembers[cultureInfo] = chatMember;
				}
			}
			return chatMember;
		}
		
        internal ChatMember(ChatMemberId chatMemberId, string displayName, ChatMemberType chatMemberType)
		    : this(chatMemberId, displayName, chatMemberType, string.Empty) 
        {
        }

        /// <summary>
        /// Overwritten by every constructor; a null displayName passed in replaces this default.
        /// </summary>
        private string _DisplayName = String.Empty;

        internal ChatMember(ChatMemberId chatMemberId, string displayName, ChatMemberType chatMemberType, string userId)
		{
			_ChatMemberId = chatMemberId;
			_DisplayName = displayName;
			_ChatMemberType = chatMemberType;
			_UserId = userId;
		}
		#endregion

		#region Properties
        readonly ChatMemberId _ChatMemberId;
        ChatMemberType _ChatMemberType;
		bool _IsTyping;
		string _UserId;
		

	    internal ChatMemberId ChatMemberId
		{
			get { return _ChatMemberId; }
		}

		/// <summary>
		/// Get the Chat Member's interactionId.
		/// </summary>
		public InteractionId InteractionId
		{
			get { return _ChatMemberId.InteractionId; }
		}

		/// <summary>
		/// Get and set the Chat Member's Display name.
		/// </summary>
		public string DisplayName
		{
			get { return _DisplayName; }
			internal set { _DisplayName = value; }
		}

		/// <summary>
		/// Get the Chat Member's type. Ex: SystemMember
		/// </summary>
		public ChatMemberType ChatMemberType
		{						
			get { return _ChatMemberType; }
			internal set { _ChatMemberType = value; }
		}

		/// <summary>
		/// Gets or sets whether the member is typing or not.
		/// </summary>
		public bool IsTyping
		{
			get { return _IsTyping; }
			internal set { _IsTyping = value; }
		}

		/// <summary>
		/// Gets or sets the Chat Member's Login Id
		/// </summary>
		public string UserId
		{
			get { return _UserId; }
			internal set { _UserId = value; }
		}
		#endregion

        #region Object overrides
        /// <summary>
        /// Calculates the hash code
        /// </summary>
        /// <returns>Hashed value</returns>
        public override int GetHashCode()
        {
            // The hash includes the display name and user id, which are settable, so a member
            // whose name changes while in a hash set or dictionary is no longer found there. A
            // null display name or user id throws here.
            return _ChatMemberId.GetHashCode() ^
                _DisplayName.GetHashCode() ^
                _ChatMemberType.GetHashCode() ^
                _UserId.GetHashCode();
        }

        /// <summary>
        /// Determines if 2 objects are equal
        /// </summary>
        /// <param name="obj">Object to compare this ChatMember to.</param>
        public override bool Equals(object obj)
        {
            ChatMember that = obj as ChatMember;
            if (that == null)
            {
                return false;
            }
            return Equals(that);
        }

        /// <summary>
        /// Determines if 2 ChatMembers are equal
        /// </summary>
        /// <remarks>
        /// This compares all properties of the ChatMembers other than IsTyping.
        /// </remarks>
        public bool Equals(ChatMember other)
        {
            if (other == null)
            {
                return false;
            }

            // Any two system members are equal regardless of id, name or user, yet GetHashCode
            // still mixes those fields, so equal system members from different cultures can hash
            // differently.
            return ((other.ChatMemberType == ChatMemberType.SystemMember && other.ChatMemberType == _ChatMemberType) ||
                    (other.ChatMemberType == _ChatMemberType &&
                                             other.ChatMemberId == _ChatMemberId &&
                                             String.Compare(other.DisplayName, _DisplayName, StringComparison.Ordinal) == 0 &&
                                             other.UserId == _UserId));
        }

        /// <summary>
        /// Returns a string representation of the member
        /// </summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture,
                "DisplayName={0}, InteractionId={1}, UserId={2}, ChatMemberType={3}",
                _DisplayName, _ChatMemberId.InteractionId, _UserId, _ChatMemberType);
        }
        #endregion
    }
}
