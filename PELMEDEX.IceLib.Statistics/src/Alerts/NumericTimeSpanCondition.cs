using System;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines a time span condition to be used for alerting on a stat and a referenceStat.
    /// This can trigger an alert or match an existing alert.
    /// </summary>
    [CLSCompliant(true)]
    public class NumericTimeSpanCondition : NumericCondition<TimeSpan>
    {
        /// <summary>
        /// Only the static factories call this, so the comparison and both TimeSpan bounds are set
        /// once here.
        /// </summary>
        internal NumericTimeSpanCondition(AlertConditionComparison comparison, TimeSpan minimum, TimeSpan maximum)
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
        public static NumericTimeSpanCondition CreateRangeCondition(TimeSpan minimum, TimeSpan maximum)
        {
            // A maximum below the minimum throws before construction; equal bounds give a range
            // holding exactly one span.
            Guard.ArgumentAtLeast(maximum, "maximum", minimum);
            return new NumericTimeSpanCondition(AlertConditionComparison.Range, minimum, maximum);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is less than the specified value.
        /// </summary>
        /// <param name="value">Less than value.</param>
        /// <returns>Instance that checks for when a value falls below the 
        /// specified value.</returns>
        public static NumericTimeSpanCondition CreateIsLessThanCondition(TimeSpan value)
        {
            // TimeSpan.MinValue fills the unused lower bound so that less-than conditions on the
            // same span compare equal.
            return new NumericTimeSpanCondition(AlertConditionComparison.IsLessThan, TimeSpan.MinValue, value);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is greater than the specified value.
        /// </summary>
        /// <param name="value">Greater than value.</param>
        /// <returns>Instance that checks for when a value falls above the 
        /// specified value.</returns>
        public static NumericTimeSpanCondition CreateIsGreaterThanCondition(TimeSpan value)
        {
            // TimeSpan.MaxValue fills the unused upper bound, so only the given span tells
            // greater-than conditions apart.
            return new NumericTimeSpanCondition(AlertConditionComparison.IsGreaterThan, value, TimeSpan.MaxValue);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is available.</returns>
        public static NumericTimeSpanCondition CreateIsAvailableCondition()
        {
            // The widest TimeSpan range is stored because availability ignores the bounds, and
            // this keeps all such conditions equal.
            return new NumericTimeSpanCondition(AlertConditionComparison.IsAvailable, TimeSpan.MinValue, TimeSpan.MaxValue);
        }

        /// <summary>
        /// Creates an instance that check for when a value is is not available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is not available.</returns>
        public static NumericTimeSpanCondition CreateIsNotAvailableCondition()
        {
            // The bounds match the IsAvailable factory, so only the comparison separates the two
            // conditions.
            return new NumericTimeSpanCondition(AlertConditionComparison.IsNotAvailable, TimeSpan.MinValue, TimeSpan.MaxValue);
        }

        /// <summary>
        /// Used internally.
        /// </summary>
        /// <returns>Clone of self</returns>
        internal override AlertCondition Clone()
        {
            // The clone holds the same comparison and bounds, so it is equal to this instance
            // under ==.
            return new NumericTimeSpanCondition(Comparison, Minimum, Maximum);
        }

        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public override bool Equals(AlertCondition other)
        {
            // Any condition that is not a NumericTimeSpanCondition becomes null here, so the
            // result is false rather than an exception.
            return this == other as NumericTimeSpanCondition;
        }

        /// <summary>
        /// Determines equality between two <see cref="NumericTimeSpanCondition"/> objects.
        /// </summary>
        /// <param name="a"><see cref="NumericTimeSpanCondition"/> to compare.</param>
        /// <param name="b"><see cref="NumericTimeSpanCondition"/> to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public static bool operator ==(NumericTimeSpanCondition a, NumericTimeSpanCondition b)
        {
            // Identical references, including two nulls, are equal before any field is read.
            if (ReferenceEquals(a, b)) return true;
            // Casting to object keeps these comparisons from calling this overloaded operator
            // again.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // TimeSpan equality compares ticks, so spans built from different units but of the
            // same length are equal.
            return a.Comparison == b.Comparison
                && a.Maximum == b.Maximum
                && a.Minimum == b.Minimum;
        }

        /// <summary>
        /// Determines inequality between two <see cref="NumericTimeSpanCondition"/> objects.
        /// </summary>
        /// <param name="a">Condition to compare.</param>
        /// <param name="b">Condition to compare.</param>
        /// <returns>True if not equal, false if equal.</returns>
        public static bool operator !=(NumericTimeSpanCondition a, NumericTimeSpanCondition b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public bool Equals(NumericTimeSpanCondition other)
        {
            // The call goes to the overridden AlertCondition overload and from there to the ==
            // operator.
            return base.Equals(other);
        }

        /// <summary>
        /// Determines if two <see cref="NumericTimeSpanCondition"/> objects are equal.
        /// </summary>
        /// <param name="obj">Condition to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A null or a different type turns into a null argument, so the result is false.
            return Equals(obj as NumericTimeSpanCondition);
        }
        
        /// <summary>
        /// Used internally to get the hash of the object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash is taken from the base class, and it has to agree with equality on the
            // comparison and the bounds.
            return base.GetHashCode();
        }
    }
}
