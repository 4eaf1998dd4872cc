using System;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Specifies a type and value to filter by.
    /// </summary>
    public class ParameterValue : IEquatable<ParameterValue>, IComparable<ParameterValue>
    {
        string _Value;

        /// <summary>
        /// 
        /// </summary>
        private const string _AllValue = "<**All**>";

        /// <summary>
        /// Gets the string literal that is equivalent to "<see cref="_AllValue"/>".
        /// </summary>
        public static string All
        {
            get { return _AllValue; }
        }

        /// <summary>
        /// Constructor for ParameterValue.
        /// </summary>
        /// <param name="parameterTypeId">The kind of parameter.</param>
        /// <param name="parameterValue">The parameter's value.</param>
        /// <exception cref="ArgumentNullException">Thrown when either <paramref name="parameterValue"/> or <paramref name="parameterTypeId"/> are null.</exception>
        public ParameterValue(ParameterTypeId parameterTypeId, string parameterValue)
        {
            // A null value is rejected. The null check on parameterTypeId only matters if
            // ParameterTypeId is a reference type.
            Guard.ArgumentNotNull(parameterValue, "parameterValue");
            Guard.ArgumentNotNull(parameterTypeId, "parameterTypeId");

            Type = parameterTypeId;
            Value = parameterValue;
        }

        /// <summary>
        /// Constructor for ParameterValue.
        /// </summary>
        /// <param name="parameterValue">A <see cref="ParameterValue"/> to copy.</param>
        /// <exception cref="ArgumentNullException">Thrown when<see cref="parameterValue"/> is null.</exception>
        public ParameterValue(ParameterValue parameterValue)
        {
            Guard.ArgumentNotNull(parameterValue, "parameterValue");

            Type = parameterValue.Type;
            Value = parameterValue.Value;
        }

        /// <summary>
        /// 
        /// </summary>
        public string Value
        {
            get { return _Value; }
            private set { _Value = value; }
        }

        /// <summary>
        /// Gets the <see cref="ParameterTypeId"/> of this <see cref="ParameterValue"/>.
        /// </summary>
        public ParameterTypeId Type { get; private set; }

        /// <summary>
        /// Display for debugging.
        /// </summary>
        /// <returns>String of the parameter and its value.</returns>
        public override string ToString()
        {
            return string.Format("ParameterValue: Type={0}, Value={1}", Type, Value);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The value is lowercased before hashing so the hash agrees with the case-insensitive
            // equality below.
            return Type.GetHashCode() ^ Value.ToLowerInvariant().GetHashCode();
        }

        /// <summary>
        /// Checks if the <paramref name="other"/> object is equal to this one.
        /// </summary>
        /// <param name="other">The <see cref="ParameterValue"/> to test against this instances.</param>
        /// <returns>True iff the type and value of a <see cref="ParameterValue"/> are logically equal.</returns>
        public override bool Equals(object other)
        {
            // Any ParameterValue, including a DetailedParameterValue, can equal a plain
            // ParameterValue that has the same type and value.
            return other is ParameterValue && this == (ParameterValue)other;
        }

        /// <summary>
        /// Checks if another <see cref="ParameterValue"/> is equal to this one.
        /// </summary>
        /// <param name="other">The other<see cref="ParameterValue"/> being tested.</param>
        /// <returns>True iff the type and value of a <see cref="ParameterValue"/> are logically equal.</returns>
        public virtual bool Equals(ParameterValue other)
        {
            return this == other;
        }

        /// <summary>
        /// Tests if two <see cref="ParameterValue"/> instances are logically equivalent.
        /// </summary>
        /// <param name="a">One of the two parameter values being tested.</param>
        /// <param name="b">One of the two parameter values being tested.</param>
        /// <returns>True iff the type and value of a <see cref="ParameterValue"/> are logically equal.</returns>
        public static bool operator ==(ParameterValue a, ParameterValue b)
        {
            //Check if they are identical.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            //Check if one is null.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // Check they are of the same type and have the same value.
            return a.Type == b.Type && string.Equals(a.Value, b.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Tests if two <see cref="ParameterValue"/> instances are not equivalent.
        /// </summary>
        /// <param name="a">One of the two parameter values being tested.</param>
        /// <param name="b">One of the two parameter values being tested.</param>
        /// <returns>True iff the type or value of a <see cref="ParameterValue"/> are not equal.</returns>
        public static bool operator !=(ParameterValue a, ParameterValue b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compares two <see cref="ParameterValue"/>s for less than greater than or equal to.
        /// </summary>
        /// <param name="other">The <see cref="ParameterValue"/> being compared against this instance.</param>
        /// <returns>Zero if equal -1 if this <see cref="ParameterValue"/> is less than  other 1 if this <see cref="ParameterValue"/> is greater than other.</returns>
        public virtual int CompareTo(ParameterValue other)
        {
            // Null sorts after every value.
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

            //Lastly we compare values.
            return String.Compare(Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Is one <see cref="ParameterValue"/> greater than another.
        /// </summary>
        /// <param name="a">The left-hand ParameterValue being tested to see if it is greater than the other.</param>
        /// <param name="b">The right-hand ParameterValue being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is greater than <paramref name="b"/>.</returns>
        public static bool operator >(ParameterValue a, ParameterValue b)
        {
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Is one <see cref="ParameterValue"/> greater than or equal to another.
        /// </summary>
        /// <param name="a">The left-hand ParameterValue being tested to see if it is greater than or equal to the other.</param>
        /// <param name="b">The right-hand ParameterValue being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is greater than or equal to <paramref name="b"/>.</returns>
        public static bool operator >=(ParameterValue a, ParameterValue b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Is one <see cref="ParameterValue"/> less than to another.
        /// </summary>
        /// <param name="a">The left-hand ParameterValue being tested to see if it is less than the other.</param>
        /// <param name="b">The right-hand ParameterValue being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is less than <paramref name="b"/>.</returns>
        public static bool operator <(ParameterValue a, ParameterValue b)
        {
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Is one <see cref="ParameterValue"/> less than or equal to another.
        /// </summary>
        /// <param name="a">The left-hand ParameterValue being tested to see if it is less than or equal to the other.</param>
        /// <param name="b">The right-hand ParameterValue being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is less than <paramref name="b"/>.</returns>
        public static bool operator <=(ParameterValue a, ParameterValue b)
        {
            return a.CompareTo(b) <= 0;
        }
    }
}
