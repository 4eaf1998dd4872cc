using System;
using System.Globalization;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
	/// This class defines the ChatMemberId class, and member properties and methods
	/// </summary>
	internal class ChatMemberId : IComparable, IComparable<ChatMemberId>
	{		
		#region Properties
		readonly InteractionId _InteractionId;
	    /// <summary>
	    /// Equality, ordering and hashing all rest on this one id; nothing else is stored.
	    /// </summary>
	    public ChatMemberId(InteractionId interactionId)
		{
			_InteractionId = interactionId;
		}

	    public ChatMemberId(uint interactionId)
		{
			_InteractionId = new InteractionId(interactionId);
		}

		public InteractionId InteractionId
		{
			get { return _InteractionId; }
		}

		#endregion

		#region Operator Overloads
		
		/// <summary>
		/// Compares two ChatMemberId objects.  Equality is only defined by identifier, so
		/// ChatMembers with different information but the same identifier are considered "equal".
		/// </summary>
		public static bool operator == (ChatMemberId a, ChatMemberId b)
		{
			// If both are null, or both are the same instance, return true.
			if (Object.ReferenceEquals(a, b))
			{
				return true;
			}
		    
            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
		    
            return a.InteractionId == b.InteractionId;
		}
		
		/// <summary>
		/// Compares two ChatMemberId objects.  Equality is only defined by identifier, so
		/// ChatMembers with different information but the same identifier are considered "equal".
		/// </summary>
		public static bool operator != (ChatMemberId a, ChatMemberId b)
		{
		    return !(a == b);
		}
		
		#endregion

		#region IComparable Members
		
		/// <summary>
		/// Compares this instance to a specified object and returns an indication of their relative values.
		/// </summary>
		/// <param name="obj">An object to compare, or null.</param>
		/// <returns>Zero if this instance and obj are equal. A negative integer value if this instance 
		/// is less than obj. Or a positive integer value if this instance is greater than obj.</returns>
        public virtual int CompareTo(object obj)
        {
            // Any instance, including null, is "larger" than null.
            if (obj == null)
            {
                // Non-null ChatMemberIds sort after null, so null comes first in an ascending
                // sort.
                return 1;
            }
            
            ChatMemberId other = obj as ChatMemberId;
            if (other == null)
            {
                // Comparing with an object of another type is an error rather than an ordering.
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));
            }

            return CompareTo(other);
        }

		/// <summary>
		/// Compares this instance to a specified object and returns an indication of their relative values.
		/// </summary>
		/// <param name="other">A ChatMemberId instance, or null.</param>
		/// <returns>Zero if this instance and obj are equal. A negative integer value if this instance 
		/// is less than obj. Or a positive integer value if this instance is greater than obj.</returns>
        public int CompareTo(ChatMemberId other)
        {
            // Any instance, including null, is "larger" than null.
            if (other == null)
            {
                return 1;
            }
            
            int result = _InteractionId.CompareTo(other.InteractionId);

            return result;
        }

        #endregion

        #region Object overrides
        
        /// <summary>
        /// Calculates the hash code for the object.
        /// </summary>
        /// <returns>The calculated hash code.</returns>
        public override int GetHashCode()
        {
            // Matches Equals and ==, which also look only at the interaction id.
            return _InteractionId.GetHashCode();
        }

        /// <summary>
        /// Determines if the object is the same.
        /// </summary>
        /// <param name="obj">The object to compare against.</param>
        /// <returns>True if the object is equal.  Otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            ChatMemberId chatMemberId = obj as ChatMemberId;
            if (chatMemberId == null)
            {
                return false;
            }
            return Equals(chatMemberId);
        }

        /// <summary>
        /// Determines if the object is the same.
        /// </summary>
        /// <param name="other">The object to compare against.</param>
        /// <returns>True if the object is equal.  Otherwise, false.</returns>
        public bool Equals(ChatMemberId other)
        {
            if (other == null)
            {
                return false;
            }
            
            return other.InteractionId == _InteractionId;
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>String representation of the object.</returns>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "InteractionId={0}", new object[] {_InteractionId});
        }
        
        #endregion
    }
}
