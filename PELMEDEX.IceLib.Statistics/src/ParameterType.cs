using System;


namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// A statistic parameter type.
    /// </summary>
    /// <remarks>
    /// A parameter type is an abstract representation of a parameter. A parameter, when produced, is a specific instance
    /// of a parameter type without referring to an allowed value. The display text and preserve order properties are
    /// optional defined by the server. If no display text is specified the default value of the ID is used. The
    /// preserve order means that when the parameter types are used (for instance in a named list or value string
    /// mapping) that they should be displayed in the same order as they are defined.
    /// </remarks>
    public class ParameterType : IEquatable<ParameterType>, IComparable<ParameterType>
    {

        /// <summary>
        /// A type built from an id alone uses that id as its display text and is marked as the
        /// default.
        /// </summary>
        internal ParameterType(ParameterTypeId id)
            : this(id, id.Id, false)
        {
            IsDefault = true;
        }

        internal ParameterType(ParameterTypeId id, string displayText, bool preserveOrder)
        {
            Guard.ArgumentNotNull(id, "id");
            Id = id;
            DisplayText = displayText;
            PreserveOrder = preserveOrder;
            IsDefault = false;
        }

        internal bool IsDefault { get; private set; }

        /// <summary>
        /// The identifier of the parameter type.
        /// </summary>
        public ParameterTypeId Id { get; private set; }

        /// <summary>
        /// A human readable display name for the parameter type.
        /// </summary>
        public string DisplayText { get; private set; }

        /// <summary>
        /// Indicates whether a list of parameter types should be displayed in the order defined by the server.
        /// </summary>
        /// <remarks>
        /// This property is used to determine whether a list of parameter types should be displayed in the server
        /// defined order or whether the client should choose its own order, such as alphabetical.
        /// </remarks>
        public bool PreserveOrder { get; private set; }

        public override string ToString()
        {
            return DisplayText;
        }

        //
        // IEquatable<ParameterType>
        //

        /// <summary>
        /// Compares a parameter type parameter to another parameter type for equality.
        /// </summary>
        /// <returns><c>true</c> if equal, <c>false</c> otherwise.</returns>
        /// <param name="other">The other parameter type to compare.</param>
        public bool Equals(ParameterType other)
        {
            // Equality compares Id only; the display text and the order flag are ignored.
            return this == other;
        }

        //
        // ==
        //

        /// <summary>
        /// Indicates whether two parameter types are the same or not.
        /// </summary>
        /// <returns><c>true</c> if this instance is equal to the other parameter type; otherwise, <c>false</c>.</returns>
        /// <param name="a">Parameter type to compare.</param>
        /// <param name="b">Parameter type to compare.</param>
        public static bool operator ==(ParameterType a, ParameterType b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object) a == null) || ((object) b == null))
            {
                return false;
            }

            return a.Id.Equals(b.Id);
        }

        //
        // !=
        //

        /// <summary>
        /// Indicates whether two parameter atype are not the same.
        /// </summary>
        /// <returns><c>true</c> if this instance is not equal to the other; otherwise, <c>false</c>.</returns>
        /// <param name="a">Parameter type to compare.</param>
        /// <param name="b">Parameter type to compare.</param>
        public static bool operator !=(ParameterType a, ParameterType b)
        {
            return !(a == b);
        }

        //
        // Object overrides
        //

        /// <summary>
        /// Determines whether the specified <see cref="PELMEDEX.IceLib.Statistics.ParameterType"/> is a match this instance.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the specified <see cref="PELMEDEX.IceLib.Statistics.ParameterType"/> is equal to
        /// this instance; otherwise, <c>false</c>.
        /// </returns>
        /// <param name="obj">Parameter type</param>
        public override bool Equals(Object obj)
        {
            ParameterType other = obj as ParameterType;

            // Uses the overloaded ==, so the null case is handled without a reference check on
            // obj.
            if (other == (ParameterType) null)
            {
                return false;
            }

            return this == other;
        }

        /// <summary>
        /// Return the hashcode of this parameter type.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses Id only, matching equality.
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
        /// <param name="other">Parameter type to compare against.</param>
        public int CompareTo(ParameterType other)
        {
            // Null sorts after every instance. For example, a.CompareTo(null) is -1.
            if (other == (ParameterType) null)
            {
                return -1;
            }

            // If object references are equal, return 0
            if (this == other)
            {
                return 0;
            }

            // Order is by the id string under invariant-culture comparison, which may not be
            // ordinal order.
            return string.Compare(Id.Id, other.Id.Id, StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Compares whether one ParameterType is greater than another.
        /// </summary>
        /// <param name="a">One parameter type to compare</param>
        /// <param name="b">One parameter type to compare</param>
        /// <returns>
        /// <c>true</c> if the first ParameterType (<paramref name="a"/>) is greater than <paramref name="b"/>;
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool operator >(ParameterType a, ParameterType b)
        {
            // The relational operators throw NullReferenceException when the left operand is null.
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Compares whether one ParameterType is greater than or equal to another.
        /// </summary>
        /// <param name="a">One parameter type to compare</param>
        /// <param name="b">One parameter type to compare</param>
        /// <returns>
        /// <c>true</c> if the first ParameterType (<paramref name="a"/>) is greater than or equal to
        /// <paramref name="b"/>; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator >=(ParameterType a, ParameterType b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Compares whether one ParameterType is greater less than another.
        /// </summary>
        /// <param name="a">One parameter type to compare</param>
        /// <param name="b">One parameter type to compare</param>
        /// <returns>
        /// <c>true</c> if the first ParameterType (<paramref name="a"/>) is less than <paramref name="b"/>;
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool operator <(ParameterType a, ParameterType b)
        {
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Compares whether one ParameterType is greater less than or equal to another.
        /// </summary>
        /// <param name="a">One parameter type to compare</param>
        /// <param name="b">One parameter type to compare</param>
        /// <returns>
        /// <c>true</c> if the first ParameterType (<paramref name="a"/>) is less than or equal to
        /// <paramref name="b"/>; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator <=(ParameterType a, ParameterType b)
        {
            return a.CompareTo(b) <= 0;
        }
    }
}
