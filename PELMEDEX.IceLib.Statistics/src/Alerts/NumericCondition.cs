using System;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// NumericCondition represents a numeric condition so different numeric statistics BT's can
    /// be used based on the type of statistic.
    /// </summary>
    public abstract class NumericCondition<T> : AlertCondition where T : IComparable<T>
    {
        internal NumericCondition(AlertConditionComparison comparison, T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
            Comparison = comparison;
        }

        /// <summary>
        /// Gets the minimum value of this condition
        /// </summary>
        public T Minimum { get; private set; }

        /// <summary>
        /// Gets the maximum value of this condition
        /// </summary>
        public T Maximum { get; private set; }

        internal override bool HelperMergeDiff(AlertCondition condition)
        {
            bool changed = base.HelperMergeDiff(condition);

            // Only a condition of the same numeric type has bounds to merge; any other type just
            // keeps the base result.
            var condTyped = condition as NumericCondition<T>;
            if (condTyped != null)
            {
                // Equals is used instead of == because T is only known to be IComparable<T>.
                if (!Minimum.Equals(condTyped.Minimum))
                {
                    Minimum = condTyped.Minimum;
                    changed = true;
                }
                if (!Maximum.Equals(condTyped.Maximum))
                {
                    Maximum = condTyped.Maximum;
                    changed = true;
                }
            }

            return changed;
        }
    }

    /// <summary>
    /// NumericDoubleCondition represents a numeric double condition
    /// </summary>
    public class NumericDoubleCondition : NumericCondition<Double>
    {
        internal NumericDoubleCondition(AlertConditionComparison comparison, Double minimum, Double maximum)
            : base(comparison, minimum, maximum)
        {
        }

        /// <summary>
        /// Creates a <see cref="NumericDoubleCondition"/> that represents a range check that will fire when the value being
        /// watched is greater than or equal to <paramref name="minimum"/> and less than or equal to <paramref name="maximum"/>.
        /// </summary>
        /// <param name="minimum">The minimum value for this condition</param>
        /// <param name="maximum">The maximum value for this condition</param>
        /// <returns>A range <see cref="NumericDoubleCondition"/></returns>
        public static NumericDoubleCondition CreateRangeCondition(Double minimum, Double maximum)
        {
            // Equal bounds are allowed, e.g. (5, 5) matches only the value 5; maximum below
            // minimum is rejected.
            Guard.ArgumentAtLeast(maximum, "maximum", minimum);
            return new NumericDoubleCondition(AlertConditionComparison.Range, minimum, maximum);
        }

        /// <summary>
        /// Creates a <see cref="NumericDoubleCondition"/> that represents a comparison condition that will fire when the watched value
        /// is less than the specified <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare</param>
        /// <returns>A new <see cref="NumericDoubleCondition"/></returns>
        public static NumericDoubleCondition CreateIsLessThanCondition(Double value)
        {
            // The unused lower bound is pinned to double.MinValue so equality and merging still
            // compare both bounds consistently.
            return new NumericDoubleCondition(AlertConditionComparison.IsLessThan, double.MinValue, value);
        }

        /// <summary>
        /// Creates a <see cref="NumericDoubleCondition"/> that represents a comparison condition that will fire when the watched value
        /// is greater than the specified <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare</param>
        /// <returns>A new <see cref="NumericDoubleCondition"/></returns>
        public static NumericDoubleCondition CreateIsGreaterThanCondition(Double value)
        {
            // The unused upper bound is pinned to double.MaxValue for the same reason.
            return new NumericDoubleCondition(AlertConditionComparison.IsGreaterThan, value, double.MaxValue);
        }

        /// <summary>
        /// Creates a <see cref="NumericDoubleCondition"/> that represents a statistic becoming available condition.
        /// </summary>
        /// <returns>A new <see cref="NumericDoubleCondition"/></returns>
        public static NumericDoubleCondition CreateIsAvailableCondition()
        {
            // Availability conditions ignore bounds, so both are pinned to the full range; two
            // IsAvailable conditions therefore compare equal.
            return new NumericDoubleCondition(AlertConditionComparison.IsAvailable, double.MinValue, double.MaxValue);
        }

        /// <summary>
        /// Creates a <see cref="NumericDoubleCondition"/> that represents a statistic becoming unavailable condition.
        /// </summary>
        /// <returns>A new <see cref="NumericDoubleCondition"/></returns>
        public static NumericDoubleCondition CreateIsNotAvailableCondition()
        {
            return new NumericDoubleCondition(AlertConditionComparison.IsNotAvailable, double.MinValue, double.MaxValue);
        }

        internal override AlertCondition Clone()
        {
            return new NumericDoubleCondition(Comparison, Minimum, Maximum);
        }

        /// <summary>
        /// Determines if two <see cref="AlertCondition"/> derived objects are equal
        /// </summary>
        /// <param name="other">The object to compare to</param>
        /// <returns>True if they are equal</returns>
        public override bool Equals(AlertCondition other)
        {
            // A condition of any other type becomes null here, and comparing with null gives
            // false.
            return this == other as NumericDoubleCondition;
        }
        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a">lhs</param>
        /// <param name="b">rhs</param>
        /// <returns>True if they are equal</returns>
        public static bool operator ==(NumericDoubleCondition a, NumericDoubleCondition b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to Object avoid calling this operator again, which would recurse without
            // end.
            if ((Object) a == null || (Object) b == null)
            {
                return false;
            }

            // Exact double comparison, so 0.1 + 0.2 does not equal a bound of 0.3.
            return ((a.Comparison == b.Comparison) && (a.Maximum == b.Maximum) && (a.Minimum == b.Minimum));
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a">lhs</param>
        /// <param name="b">rhs</param>
        /// <returns>True if they are not equal</returns>
        public static bool operator !=(NumericDoubleCondition a, NumericDoubleCondition b)
        {
            return !(a == b);
        }
        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(NumericDoubleCondition other)
        {
            // This calls the base class Equals, not the == operator above.
            return base.Equals(other);
        }
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as NumericDoubleCondition);
        }
        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Uses the base hash, not the compared fields.
            return base.GetHashCode();
        }
    }
}
