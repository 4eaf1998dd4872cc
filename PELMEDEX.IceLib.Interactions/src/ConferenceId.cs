using System;
using System.Globalization;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// This class defines the ConferenceId class, and member properties and methods
	/// </summary>
    [Serializable]
	public class ConferenceId : IComparable, IComparable<ConferenceId>
	{		
		#region Properties
        private readonly uint _Id;

	    public ConferenceId(long id)
	    {
	        // Valid range is 0 through uint.MaxValue (4294967295); anything else throws rather
	        // than wrapping.
	        if (id < 0 || id > uint.MaxValue)
	        {
	            throw new ArgumentOutOfRangeException("id");
	        }
	        _Id = (uint)id;
	    }
        
	    /// <summary>
	    /// long.Parse uses the current culture and throws FormatException for non-numbers or
	    /// OverflowException beyond the long range.
	    /// </summary>
	    public ConferenceId(string id) 
            :this(long.Parse(id))
        {
        }
	    
        /// <summary>
        /// The wire form is a uint already, so no range check is needed.
        /// </summary>
        internal ConferenceId(uint wireId)
		{
			_Id = wireId;
		}

        /// <summary>
        /// For wire ids held in a wider type; a value above uint.MaxValue throws rather than
        /// wrapping.
        /// </summary>
        internal ConferenceId(ulong wireId)
        {
            if (wireId > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("wireId");
            }
            _Id = (uint)wireId;
        }

        internal static ConferenceId Read(NotifierReader notifierReader)
	    {
	        uint id = notifierReader.ReadUInt32();
	        return new ConferenceId(id);
        }
	

		/// <summary>
		/// Exposed as long so CLS-compliant callers can see the full uint range; RawId gives the
		/// unsigned value.
		/// </summary>
		public long Id
	    {
	        get{ return _Id;}
	    }

	    internal uint WireId
	    {
	        get { return _Id; }
	    }

	    [CLSCompliant(false)]
	    public uint RawId
	    {
            get { return WireId; }
	    }


	    #endregion

		#region Object Overrides
		
		/// <summary>
        /// Gets a hash code for the member.
        /// </summary>
        /// <returns>Integer hash code.</returns>
        public override int GetHashCode()
        {
            // Ids above int.MaxValue wrap to negative, e.g. 4294967295 gives -1; fine for hashing.
            return (int)Id;
        }
		
		/// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>String representation of the object.</returns>
        public override string ToString()
		{
			return Id.ToString(CultureInfo.InvariantCulture);
		}

        /// <summary>
        ///  Verifies that a specified object and this instance are equal.
        /// </summary>
        /// <param name="obj">An object to compare to this instance.</param>
        /// <returns>true so long as the id and type is the same.</returns>
        public override bool Equals(object obj)
        {
            ConferenceId other = obj as ConferenceId;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        ///  Verifies that a specficied ConferenceId and this instance are equal.
        /// </summary>
        /// <param name="other">A ConferenceId to compare to this instance.</param>
        /// <returns>true so long as the Information is the same.</returns>
        public bool Equals(ConferenceId other)
        {
            if (other == null)
            {
                return false;
            }
            return other.Id == Id;
        }
		#endregion Object Overrides

        #region Operator Overloads
        /// <summary>
        /// Compares two ConferenceId objects.
        /// </summary>
        public static bool operator == (ConferenceId a, ConferenceId b)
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
            
            return a.Id == b.Id;
        }
        
        /// <summary>
        /// Compares two ConferenceId objects.
        /// </summary>
        public static bool operator != (ConferenceId a, ConferenceId b)
        {
            return !(a == b);
        }
        #endregion Operator Overloads

        #region IComparable Members
        /// <summary>
        /// Compares this instance to a specified object and returns an indication of their relative values.
        /// </summary>
        /// <param name="obj">An object to compare, or null.</param>
        public int CompareTo(object obj)
        {
            // Any instance, including null, is "larger" than null.
            if (obj == null)
            {
                return 1;
            }
            
            ConferenceId other = obj as ConferenceId;
            if (other == null)
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));
            }
            
            // Orders by the numeric id; nulls sort first.
            return _Id.CompareTo(other._Id);
        }
        
        /// <summary>
        /// Compares this instance to a specified object and returns an indication of their relative values.
        /// </summary>
        /// <param name="other">A ConferenceId instance, or null.</param>
        public int CompareTo(ConferenceId other)
        {
            // Any instance, including null, is "larger" than null.
            if (other == null)
            {
                return 1;
            }
            
            return _Id.CompareTo(other._Id);
        }
        #endregion IComparable Members
    }
}
