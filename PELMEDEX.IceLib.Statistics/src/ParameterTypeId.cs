using System;


namespace PELMEDEX.IceLib.Statistics
{
    ///<summary>
    ///A statistic <see cref="ParameterTypeId"/>.
	///</summary>
	/// <remarks>An ID is an abstract representation of a parameter type. A parameter, when produced, is a specific
	/// instance of a parameter type. A <see cref="ParameterType"/> defines an allowed values collection for this
	/// parameter type id. <see cref="ParameterValue"/>'s can then be defined that dictate the value that makes up a
	/// specific instance of the parameter type.
	/// The id property define a unique value that specifies a ParameterType.
	/// </remarks>
	///
	/// <seealso cref="ParameterType"/>
	/// <seealso cref="ParameterValueQualification"/>
	/// <seealso cref="ParameterValue"/>
	/// <seealso cref="DetailedParameterValue"/>
    public class ParameterTypeId : IEquatable<ParameterTypeId>, IComparable<ParameterTypeId>
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterTypeId"/> class
		/// </summary>
		/// <param name="id">Identifier.</param>
        public ParameterTypeId(string id)
        {
            // Ids must be non-empty. The internal setter can still change Id, which changes the
            // hash of an id already stored in a dictionary.
            Guard.ArgumentNotNullOrEmptyString(id, "id");
            Id = id;
        }

        /// <summary>
		/// Unique identifier for this parameter type.
        /// </summary>
        public string Id { get; internal set; }
	
        //
        //operator ==
		//

        /// <summary>
        /// Indicates whether two parameter type IDs are the same or not.
        /// </summary>
        /// <returns><c>true</c> if this instance is equal to the other parameter type id
		/// (formally the id); otherwise, <c>false</c>.</returns>
		/// <param name="a">Parameter Type ID to compare.</param>
		/// <param name="b">Parameter Type ID to compare.</param>
        public static bool operator ==(ParameterTypeId a, ParameterTypeId b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

			if (((object) a == null) || ((object) b == null))
            {
                return false;
            }

			// Uses invariant-culture comparison, not ordinal, matching the order that CompareTo
			// uses.
			return a.Id.Equals(b.Id, StringComparison.InvariantCulture);
        }

        //
        // operator !=
		//

        /// <summary>
        /// Indicates whether two parameter type IDs are not the same.
        /// </summary>
        /// <returns><c>true</c> if this instance is not equal to the other; otherwise, <c>false</c>.</returns>
		/// <param name="a">Parameter Type ID to compare.</param>
		/// <param name="b">Parameter Type ID to compare.</param>
        public static bool operator !=(ParameterTypeId a, ParameterTypeId b)
        {
            return !(a == b);
        }

        //
        // IEquatable<ParameterTypeId>
        //

        /// <summary>
        /// Implementation of IEquatable to check if two Parameter Type IDs are the same or not.
        /// </summary>
        /// <returns><c>true</c> if this instance is equal to the other parameter type ID;
		/// otherwise, <c>false</c>.</returns>
		/// <param name="other">The other ParameterTypeId to compare.</param>
        public bool Equals(ParameterTypeId other)
        {
            return this == other;
        }

        //
        // Object overrides
        //

        /// <summary>
		/// Determines whether the specified <see cref="ParameterTypeId"/> is a match this instance,
        /// sufficient to assume that two parameter types are equal.
        /// </summary>
        /// <returns>
		/// <c>true</c> if the specified <see cref="ParameterTypeId"/> is equal to this instance; otherwise,
		/// <c>false</c>.</returns>
		/// <param name="obj">Compares the ParameterTypeId to see if they are identical.</param>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact type, so an instance of a derived type is never equal to a base
            // ParameterTypeId.
            if (obj.GetType() != typeof (ParameterTypeId))
            {
                return false;
            }

            return Equals((ParameterTypeId) obj);
        }

        /// <summary>
        /// Return the hashcode of the Parameter Type's Id
        /// </summary>
        public override int GetHashCode()
        {
            // Guards against a null Id, which the constructor rejects but the internal setter can
            // still assign.
            if (Id == null)
            {
                return 0;
            }
            return Id.GetHashCode();
        }


        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <returns>A value that indicates the relative order of the objects being compared. The return value has these
        /// meanings: 
        /// <para> * Less than zero: This object is less than the <paramref name="other"/> parameter.</para>
		/// <para> * Zero: This object is equal to <paramref name="other"/>.</para>
		/// <para> * Greater than zero: This object is greater than <paramref name="other"/>. </para></returns>
		/// <param name="other">Parameter Type's ID to compare against</param>
        public int CompareTo(ParameterTypeId other)
        {
            // Null sorts after every instance, the same as in ParameterType.
            if (other == (ParameterTypeId) null)
            {
                return -1;
            }

            // If object references are equal, return 0
            if (this == other)
            {
                return 0;
            }

            return string.Compare(Id, other.Id, StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Compares whether one ParameterTypeId is greater than another.
        /// </summary>
        /// <param name="a">One ParameterTypeId to compare</param>
        /// <param name="b">One ParameterTypeId to compare</param>
        /// <returns>
        /// True if the first ParameterTypeId (<paramref name="a"/>) is greater than <paramref name="b"/>;
        /// otherwise, false.
        /// </returns>
        public static bool operator >(ParameterTypeId a, ParameterTypeId b)
        {
            // These operators throw when the left operand is null.
            return a.CompareTo(b) > 0;
        }

        /// <summary>
		/// Compares whether one <see cref="ParameterTypeId"/> is greater than or equal to another.
        /// </summary>
        /// <param name="a">One ParameterTypeId to compare</param>
        /// <param name="b">One ParameterTypeId to compare</param>
        /// <returns>
        /// True if the first ParameterTypeId (<paramref name="a"/>) is greater than or equal to
        /// <paramref name="b"/>; otherwise, false.
        /// </returns>
        public static bool operator >=(ParameterTypeId a, ParameterTypeId b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Compares whether one ParameterTypeId is greater less than another.
        /// </summary>
        /// <param name="a">One ParameterTypeId to compare</param>
        /// <param name="b">One ParameterTypeId to compare</param>
        /// <returns>
        /// True if the first ParameterTypeId (<paramref name="a"/>) is less than <paramref name="b"/>;
        /// otherwise, false.
        /// </returns>
        public static bool operator <(ParameterTypeId a, ParameterTypeId b)
        {
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Compares whether one ParameterTypeId is greater less than or equal to another.
        /// </summary>
        /// <param name="a">One ParameterTypeId to compare</param>
        /// <param name="b">One ParameterTypeId to compare</param>
        /// <returns>
        /// True if the first ParameterTypeId (<paramref name="a"/>) is less than or equal to
        /// <paramref name="b"/>; otherwise, false.
        /// </returns>
        public static bool operator <=(ParameterTypeId a, ParameterTypeId b)
        {
            return a.CompareTo(b) <= 0;
        }

        /// <summary>
		/// Returns the display id as a string.
        /// </summary>
        public override string ToString()
        {
            return Id;
        }
    }
}
