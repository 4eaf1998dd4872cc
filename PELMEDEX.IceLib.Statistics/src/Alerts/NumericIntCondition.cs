using System;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines a numeric integer condition to be used for alerting on a stat and a referenceStat.
    /// This can trigger an alert or match an existing alert.
    /// </summary>
    [CLSCompliant(true)]
    public class NumericIntCondition : NumericCondition<int>
    {
        /// <summary>
        /// Only the static factories call this, so every instance pairs a comparison with bounds
        /// that stay fixed once it is built.
        /// </summary>
        internal NumericIntCondition(AlertConditionComparison comparison, int minimum, int maximum)
            : base(comparison, minimum, maximum)
        {
        }

        /// <summary>
        /// Creates an instance that checks for when a value falls between the specified minimum 
        /// and maximum values.
        /// </summary>
        /// <param name="minimum">Minimum value.</param>
        /// <param name="maximum">Maximum value.</param>
        /// <returns>Instance that checks for when a value falls between the specified minimum 
        /// and maximum values.</returns>
        public static NumericIntCondition CreateRangeCondition(int minimum, int maximum)
        {
            // Equal bounds are accepted, so a range of one value is allowed; a maximum below the
            // minimum throws before any instance is made.
            Guard.ArgumentAtLeast(maximum, "maximum", minimum);
            return new NumericIntCondition(AlertConditionComparison.Range, minimum, maximum);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is less than the specified value.
        /// </summary>
        /// <param name="value">Less than value.</param>
        /// <returns>Instance that checks for when a value falls below the 
        /// specified value.</returns>
        public static NumericIntCondition CreateIsLessThanCondition(int value)
        {
            // For a less-than test only the maximum carries meaning, and the minimum is pinned to
            // int.MinValue so two less-than conditions on the same value compare equal.
            return new NumericIntCondition(AlertConditionComparison.IsLessThan, int.MinValue, value);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is greater than the specified value.
        /// </summary>
        /// <param name="value">Greater than value.</param>
        /// <returns>Instance that checks for when a value falls above the 
        /// specified value.</returns>
        public static NumericIntCondition CreateIsGreaterThanCondition(int value)
        {
            // The maximum is pinned to int.MaxValue so that only the given value tells two
            // greater-than conditions apart.
            return new NumericIntCondition(AlertConditionComparison.IsGreaterThan, value, int.MaxValue);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is available.</returns>
        public static NumericIntCondition CreateIsAvailableCondition()
        {
            // Availability ignores the bounds, and the full int range is stored so every
            // IsAvailable condition is equal to every other one.
            return new NumericIntCondition(AlertConditionComparison.IsAvailable, int.MinValue, int.MaxValue);
        }

        /// <summary>
        /// Creates an instance that check for when a value is is not available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is not available.</returns>
        public static NumericIntCondition CreateIsNotAvailableCondition()
        {
            return new NumericIntCondition(AlertConditionComparison.IsNotAvailable, int.MinValue, int.MaxValue);
        }

        /// <summary>
        /// Used internally.
        /// </summary>
        /// <returns>Clone of self</returns>
        internal override AlertCondition Clone()
        {
            // Clone passes the comparison and both bounds, so the clone compares equal to this
            // instance under ==.
            return new NumericIntCondition(Comparison, Minimum, Maximum);
        }

        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public override bool Equals(AlertCondition other)
        {
            // The as cast yields null for any other condition type, and == then returns false
            // instead of throwing.
            return this == other as NumericIntCondition;
        }

        /// <summary>
        /// Determines equality between two <see cref="NumericIntCondition"/> objects.
        /// </summary>
        /// <param name="a"><see cref="NumericIntCondition"/> to compare.</param>
        /// <param name="b"><see cref="NumericIntCondition"/> to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public static bool operator ==(NumericIntCondition a, NumericIntCondition b)
        {
            // The reference check runs first, so two nulls or the same instance count as equal
            // before any field is read.
            if (ReferenceEquals(a, b)) return true;
            // The casts to object keep these null checks from calling this operator again, which
            // would recurse without end.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Equality uses the comparison and both bounds, so the pinned bounds from the
            // factories decide whether two conditions of the same kind match.
            return a.Comparison == b.Comparison
                && a.Maximum == b.Maximum
                && a.Minimum == b.Minimum;
        }

        /// <summary>
        /// Determines inequality between two <see cref="NumericIntCondition"/> objects.
        /// </summary>
        /// <param name="a">Condition to compare.</param>
        /// <param name="b">Condition to compare.</param>
        /// <returns>True if not equal, false if equal.</returns>
        public static bool operator !=(NumericIntCondition a, NumericIntCondition b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public bool Equals(NumericIntCondition other)
        {
            // This goes to the base AlertCondition overload, which is virtual and overridden
            // above, so it ends up in the == operator.
            return base.Equals(other);
        }

        /// <summary>
        /// Determines if two <see cref="NumericIntCondition"/> objects are equal.
        /// </summary>
        /// <param name="obj">Condition to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The as cast returns null for other types, so a condition of another kind is never
            // equal to this one.
            return Equals(obj as NumericIntCondition);
        }
        
        /// <summary>
        /// Used internally to get the hash of the object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the base class only, and it must stay consistent with the
            // field-by-field equality above.
            return base.GetHashCode();
        }
    }
}
