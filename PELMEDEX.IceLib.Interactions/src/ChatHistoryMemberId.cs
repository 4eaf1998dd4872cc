using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Class to wrap uniquely identifying summary info about a chat member within a chat interaction's history
    /// </summary>
    internal class ChatHistoryMemberId : IComparable, IComparable<ChatHistoryMemberId>
    {
        private readonly InteractionId _InteractionId;
        private readonly string _UserId;
        private readonly string _DisplayName;

        /// <summary>
        /// Constructor which creates a ChatHistoryMemberId
        /// </summary>
        /// <param name="interactionId">The interaction Id of the chat</param>
        /// <param name="userId">The userId of the chat member</param>
        /// <param name="displayName">The displayName of the chat member</param>
        public ChatHistoryMemberId(InteractionId interactionId, string userId, string displayName)
        {
            // The user id is required because equality, ordering and hashing all rely on it. The
            // display name may be null.
            PELMEDEX.Guard.ArgumentNotNull(userId, "userId");
            _InteractionId = interactionId;
            _UserId = userId;
            _DisplayName = displayName;
        }

        /// <summary>
        /// Constructor which creates a ChatHistoryMemberId
        /// </summary>
        /// <param name="interactionId">The interaction Id of the chat</param>
        /// <param name="userId">The userId of the chat member</param>
        /// <param name="displayName">The displayName of the chat member</param>
        public ChatHistoryMemberId(uint interactionId, string userId, string displayName)
        {
            // This overload wraps the raw number in an InteractionId, so both constructors produce
            // the same shape of key.
            PELMEDEX.Guard.ArgumentNotNull(userId, "userId");
            _InteractionId = new InteractionId(interactionId);
            _UserId = userId;
            _DisplayName = displayName;
        }

        /// <summary>
        /// Gets the InteractionId of the chat interaction
        /// </summary>
        public InteractionId InteractionId
        {
            get { return _InteractionId; }
        }

        /// <summary>
        /// Gets the userId of the chat member whose history this is
        /// </summary>
        public string UserId
        {
            get { return _UserId; }
        }

        /// <summary>
        /// Gets the non-unique display name of the chat member whose history this is (corresponding to this userId at the time the chat happened)
        /// </summary>
        public string Displayname
        {
            get { return _DisplayName; }
        }

        /// <summary>
        /// Tests two ChatHistoryMemberId's for equality
        /// </summary>
        /// <param name="a">The first ChatHistoryMemberId</param>
        /// <param name="b">The second ChatHistoryMemberId</param>
        /// <returns>True if the two chat history member IDs represent the same member else false</returns>
        public static bool operator ==(ChatHistoryMemberId a, ChatHistoryMemberId b)
        {
            // This also covers both sides being null, so two null references are equal.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to object call reference comparison instead of this operator, which would
            // otherwise recurse without end.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // The comparison is culture-aware with the invariant culture, not ordinal. Equals must
            // keep the same rule so that == and Equals always agree.
            return string.Compare(a.UserId, b.UserId, StringComparison.InvariantCulture) == 0 
                && string.Compare(a.Displayname, b.Displayname, StringComparison.InvariantCulture) == 0 
                && a.InteractionId == b.InteractionId;
        }

        /// <summary>
        /// Tests two ChatHistoryMemberId's for inequality
        /// </summary>
        /// <param name="a">The first ChatHistoryMemberId</param>
        /// <param name="b">The second ChatHistoryMemberId</param>
        /// <returns>True if the two history ID's are not the same else false</returns>
        public static bool operator !=(ChatHistoryMemberId a, ChatHistoryMemberId b)
        {
            return !(a == b);
        }

        #region IComparable methods

        /// <summary>
        /// Comparable method
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>The result of the comparison.</returns>
        public int CompareTo(object obj)
        {
            // A null object sorts before this instance, the same as in the typed overload.
            if (obj == null)
            {
                return 1;
            }

            var chatHistoryMemberId = obj as ChatHistoryMemberId;
            
            if (chatHistoryMemberId == null)
            {
                // Comparing against an object of another type is not allowed and throws an
                // ArgumentException, as IComparable requires.
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));
            }

            return CompareTo(chatHistoryMemberId);
        }

        /// <summary>
        /// Comparable method.
        /// </summary>
        /// <param name="other">The ChatHistoryMemberId to compare against.</param>
        /// <returns>The result of the comparison.</returns>
        public int CompareTo(ChatHistoryMemberId other)
        {
            // By the IComparable convention, any instance sorts after null.
            if (other == null)
            {
                return 1;
            }

            // The sort key is the interaction first, then the user id, then the display name.
            // Entries of one chat therefore stay together, and members within a chat are ordered
            // by user.
            var compareCode = _InteractionId.CompareTo(other.InteractionId);
            
            if (compareCode == 0)
            {
                compareCode = string.Compare(this._UserId, other.UserId, StringComparison.InvariantCulture);
            }

            if (compareCode == 0)
            {
                // string.Compare places a null display name before any non-null one, and treats
                // two nulls as equal.
                compareCode = string.Compare(this._DisplayName, other.Displayname, StringComparison.InvariantCulture);
            }

            return compareCode;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // The user id needs no null check because both constructors reject a null one. A null
            // display name hashes as 0, so it is consistent with Equals, where two null display
            // names compare equal.
            return _InteractionId.GetHashCode() ^ _UserId.GetHashCode() ^ (_DisplayName != null ? _DisplayName.GetHashCode() : 0);
        }

        /// <summary>
        /// Determines if the specified object is same as the ChatHistoryMemberId.
        /// </summary>
        /// <param name="obj">The object to compare to the current object.</param>
        /// <returns>True if the obj parameter is the same else false.</returns>
        public override bool Equals(object obj)
        {
            var chatHistoryMemberId = obj as ChatHistoryMemberId;
            // A null object, or one of another type, is never equal to this instance.
            if (chatHistoryMemberId == null)
            {
                return false;
            }

            return Equals(chatHistoryMemberId);
        }

        /// <summary>
        /// Determines if the chat history member ID is the same.
        /// </summary>
        /// <param name="other">The object to compare with the chat history member ID.</param>
        /// <returns>True if the chat history member ID is the same else false.</returns>
        public bool Equals(ChatHistoryMemberId other)
        {
            // This goes through the overloaded == operator. That operator handles null by
            // reference before it reads any member.
            if (other == null)
            {
                return false;
            }

            return other.InteractionId == _InteractionId
                && string.Compare(other.UserId, _UserId, StringComparison.InvariantCulture) == 0 
                && string.Compare(other.Displayname, _DisplayName, StringComparison.InvariantCulture) == 0;
        }

        #endregion

        /// <summary>
        /// Gets a string that represents this object
        /// </summary>
        /// <returns>A string</returns>
        public override string ToString()
        {
            // A null display name is formatted as an empty string, for example "InteractionId=7,
            // UserId=bob, DisplayName=".
            return string.Format(CultureInfo.InvariantCulture, "InteractionId={0}, UserId={1}, DisplayName={2}", _InteractionId, _UserId, Displayname);
        }
    }
}
