using System;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// A <see cref="ParameterValue"/> with extra information.
    /// </summary>
    public class DetailedParameterValue : ParameterValue, IComparable<DetailedParameterValue>
    {
        /// <summary>
        /// 
        /// </summary>
        private string _DisplayString;

        /// <summary>
        /// 
        /// </summary>
        private readonly int _HashCode;

        /// <summary>
        /// Constructor for the <see cref="DetailedParameterValue"/>.
        /// </summary>
        /// <param name="parameterTypeId">Cannot be null.</param>
        /// <param name="parameterValue">Cannot be null.</param>
        /// <param name="parameterValueDisplayString"></param>
        /// <param name="parameterValueDescription"></param>
        /// <exception cref="ArgumentNullException">Thrown when<see cref="parameterTypeId"/> or <see cref="parameterValue"/> is null.</exception>
        internal DetailedParameterValue(ParameterTypeId parameterTypeId, string parameterValue, string parameterValueDisplayString, string parameterValueDescription)
            : base(parameterTypeId, parameterValue)
        {
            Guard.ArgumentNotNull(parameterValue, "parameterValue");
            Guard.ArgumentNotNull(parameterTypeId, "parameterTypeId");

            // A null display string falls back to Value. A null description falls back to the
            // type's string form.
            _DisplayString = parameterValueDisplayString ?? Value;
            Description = parameterValueDescription ?? parameterTypeId.ToString();
            // The hash is computed once, which is valid because Type and Value cannot change after
            // construction. It matches the base class formula, so equal plain and detailed values
            // hash alike.
            _HashCode = Type.GetHashCode() ^ Value.ToLowerInvariant().GetHashCode();
        }

        /// <summary>
        /// Constructor for the <see cref="DetailedParameterValue"/>.
        /// </summary>
        /// <param name="parameterValue">Another <see cref="DetailedParameterValue"/> to duplicate.</param> Cannot be null.
        internal DetailedParameterValue(DetailedParameterValue parameterValue)
            : this(parameterValue.Type, parameterValue.Value, parameterValue.DisplayString, parameterValue.Description)
        { }

        /// <summary>
        /// The userfriendly display string for what the parameter value means.
        /// </summary>
        public string DisplayString
        {
            get { return _DisplayString; }
            // Setting null or empty restores the raw Value, so DisplayString is never null once
            // Value is set.
            internal set { _DisplayString = string.IsNullOrEmpty(value) ? Value : value; }
        }

        /// <summary>
        /// A description from the CIC about what the parameter value means.
        /// </summary>
        /// <remarks>
        /// Broker user descriptions will show the name of the user, multimedia strings could show a queue description, etc..
        /// </remarks>
        public string Description { get; private set; }

        /// <summary>
        /// Determines weather or not this <see cref="DetailedParameterValue"/> is equivalent to a <see cref="DetailedParameterValue"/>.
        /// </summary>
        /// <param name="other">The <see cref="DetailedParameterValue"/> to check. If it is a DetailedParameterValue the description and display string are ignored like in the ParameterValue implementation.</param>
        /// <returns></returns>
        public bool Equals(DetailedParameterValue other)
        {
            return this == other;
        }

        /// <summary>
        /// Display for debugging.
        /// </summary>
        /// <returns>String of the parameter and its value.</returns>
        public override string ToString()
        {
            return string.Format("ParameterValue: Type={0}, Value={1}, Display={2}, Description={3}", Type, Value, DisplayString, Description);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Parameter values don't change, so our hash doesn't a lot of the time.
            return _HashCode;
        }

        /// <summary>
        /// Checks if the <paramref name="other"/> object is equal to this one.
        /// </summary>
        /// <param name="other">The <see cref="ParameterValue"/> to test against this instances.</param>
        /// <returns>True iff the type or value of a <see cref="ParameterValue"/> are logically equal.</returns>
        public override bool Equals(object other)
        {
            // Both sides are cast so that the base == runs, which makes comparison with a plain
            // ParameterValue symmetric.
            return other is ParameterValue && (ParameterValue)this == (ParameterValue)other;
        }

        /// <summary>
        /// Tests if two <see cref="DetailedParameterValue"/>s are logically equivalent. DisplayString and Description
        /// are NOT considered when calculating logical equality.
        /// </summary>
        /// <param name="a">One of the two parameter values being tested.</param>
        /// <param name="b">One of the two parameter values being tested.</param>
        /// <returns>True if the type and value are identical.</returns>
        public static bool operator ==(DetailedParameterValue a, DetailedParameterValue b)
        {
            // Test references to see if they are identical
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            //Check if either is null
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // Check if the types match and the values are the same.
            return a.Type == b.Type && string.Equals(a.Value, b.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Tests if two <see cref="DetailedParameterValue"/> instances are not logically equivalent.
        /// </summary>
        /// <param name="a">One of the two parameter values being tested.</param>
        /// <param name="b">One of the two parameter values being tested.</param>
        /// <returns>True iff the type is not the same or the values are different.</returns>
        public static bool operator !=(DetailedParameterValue a, DetailedParameterValue b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compares two <see cref="DetailedParameterValue"/> for less than greater than or equal to. 
        /// </summary>
        /// <param name="other">The <see cref="DetailedParameterValue"/> being compared against this instance.</param>
        /// <returns>Zero if equal -1 if this <see cref="DetailedParameterValue"/> is less than  other 1 if this <see cref="DetailedParameterValue"/> is greater than other.</returns>
        public int CompareTo(DetailedParameterValue other)
        {
            // This ordering is the same as ParameterValue.CompareTo. Display text and description
            // never affect the order.
            if (other == null)
                return -1; //This is never greater than null.

            if (this == other)
                return 0;
            // <summary>
            // Comparison based on the ordinal value of the type
            // </summary>
            // All instances of Type from a freeform type are treated as greater than instances from any pre-defined type.
            // If two of the same pre-defined type are compared then their numerical ordinal values are used.
            // Returns int less than zero iff a.Type is less than b.Type,
            //          returns int zero iff a.Type and b.Type are equal or both of
            //          returns int greater than zero iff a.Type is greater than b.Type.
            // as per <cref name="ParameterTypeId"/>'s total ordering
            if (Type < other.Type)
                return -1;
            if (Type > other.Type)
                return 1;

            // Then just compare converted Values.
            // Lastly we compare values.
            return String.Compare(Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Is one <see cref="DetailedParameterValue"/> greater than another.
        /// </summary>
        /// <param name="a">The left-hand <see cref="DetailedParameterValue"/> being tested to see if it is greater than the other.</param>
        /// <param name="b">The right-hand <see cref="DetailedParameterValue"/> being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is greater than <paramref name="b"/>.</returns>
        public static bool operator >(DetailedParameterValue a, DetailedParameterValue b)
        {
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Is one <see cref="DetailedParameterValue"/> greater than or equal to another.
        /// </summary>
        /// <param name="a">The left-hand <see cref="DetailedParameterValue"/> being tested to see if it is greater than or equal to the other.</param>
        /// <param name="b">The right-hand <see cref="DetailedParameterValue"/> being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is greater than or equal to <paramref name="b"/>.</returns>
        public static bool operator >=(DetailedParameterValue a, DetailedParameterValue b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Is one <see cref="DetailedParameterValue"/> less than to another.
        /// </summary>
        /// <param name="a">The left-hand <see cref="DetailedParameterValue"/> being tested to see if it is less than the other.</param>
        /// <param name="b">The right-hand <see cref="DetailedParameterValue"/> being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is less than <paramref name="b"/>.</returns>
        public static bool operator <(DetailedParameterValue a, DetailedParameterValue b)
        {
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Is one <see cref="DetailedParameterValue"/> less than or equal to another.
        /// </summary>
        /// <param name="a">The left-hand <see cref="DetailedParameterValue"/> being tested to see if it is less than or equal to the other.</param>
        /// <param name="b">The right-hand <see cref="DetailedParameterValue"/> being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is less than <paramref name="b"/>.</returns>
        public static bool operator <=(DetailedParameterValue a, DetailedParameterValue b)
        {
            return a.CompareTo(b) <= 0;
        }
    }
}
