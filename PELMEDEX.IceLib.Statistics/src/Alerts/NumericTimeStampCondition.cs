using System;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines a numeric time stamp condition to be used for alerting on a stat and a referenceStat.
    /// This can trigger an alert or match an existing alert.
    /// </summary>
    [CLSCompliant(true)]
    public class NumericTimeStampCondition : NumericCondition<DateTime>
    {
        /// <summary>
        /// Only the factories call this, so each instance stores its comparison and DateTime bounds
        /// once.
        /// </summary>
        internal NumericTimeStampCondition(AlertConditionComparison comparison, DateTime minimum, DateTime maximum)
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
        public static NumericTimeStampCondition CreateRangeCondition(DateTime minimum, DateTime maximum)
        {
            // A maximum earlier than the minimum throws; an equal maximum accepts one instant
            // only.
            Guard.ArgumentAtLeast(maximum, "maximum", minimum);
            return new NumericTimeStampCondition(
                AlertConditionComparison.Range,
                minimum,
                maximum);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is less than the specified value.
        /// </summary>
        /// <param name="value">Less than value.</param>
        /// <returns>Instance that checks for when a value falls below the 
        /// specified value.</returns>
        public static NumericTimeStampCondition CreateIsLessThanCondition(DateTime value)
        {
            // DateTime.MinValue fills the unused lower bound, so less-than conditions differ only
            // by their value.
            return new NumericTimeStampCondition(
                AlertConditionComparison.IsLessThan,
                DateTime.MinValue,
                value);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is greater than the specified value.
        /// </summary>
        /// <param name="value">Greater than value.</param>
        /// <returns>Instance that checks for when a value falls above the 
        /// specified value.</returns>
        public static NumericTimeStampCondition CreateIsGreaterThanCondition(DateTime value)
        {
            // DateTime.MaxValue fills the unused upper bound, so only the given timestamp tells
            // greater-than conditions apart.
            return new NumericTimeStampCondition(
                AlertConditionComparison.IsGreaterThan,
                value,
                DateTime.MaxValue);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is available.</returns>
        public static NumericTimeStampCondition CreateIsAvailableCondition()
        {
            // Availability ignores the bounds; the full DateTime range is stored so all such
            // conditions compare equal.
            return new NumericTimeStampCondition(
                AlertConditionComparison.IsAvailable,
                DateTime.MinValue,
                DateTime.MaxValue);
        }

        /// <summary>
        /// Creates an instance that check for when a value is is not available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is not available.</returns>
        public static NumericTimeStampCondition CreateIsNotAvailableCondition()
        {
            // The bounds match the IsAvailable factory, so the comparison alone tells the two
            // apart.
            return new NumericTimeStampCondition(
                AlertConditionComparison.IsNotAvailable,
                DateTime.MinValue,
                DateTime.MaxValue);
        }

        /// <summary>
        /// Used internally.
        /// </summary>
        /// <returns>Clone of self</returns>
        internal override AlertCondition Clone()
        {
            // The clone copies the comparison and both bounds, so it compares equal to this
            // instance.
            return new NumericTimeStampCondition(Comparison, Minimum, Maximum);
        }

        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public override bool Equals(AlertCondition other)
        {
            // Conditions of another type cast to null, and == returns false for them.
            return this == other as NumericTimeStampCondition;
        }

        /// <summary>
        /// Determines equality between two <see cref="NumericTimeStampCondition"/> objects.
        /// </summary>
        /// <param name="a"><see cref="NumericTimeStampCondition"/> to compare.</param>
        /// <param name="b"><see cref="NumericTimeStampCondition"/> to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public static bool operator ==(NumericTimeStampCondition a, NumericTimeStampCondition b)
        {
            // The same reference, or two nulls, counts as equal before any field is read.
            if (ReferenceEquals(a, b)) return true;
            // The object casts avoid calling this operator again recursively.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // DateTime equality compares ticks and ignores Kind, so a local time and a UTC time
            // with the same ticks are equal.
            return a.Comparison == b.Comparison
                && a.Maximum == b.Maximum
                && a.Minimum == b.Minimum;
        }

        /// <summary>
        /// Determines inequality between two <see cref="NumericTimeStampCondition"/> objects.
        /// </summary>
        /// <param name="a">Condition to compare.</param>
        /// <param name="b">Condition to compare.</param>
        /// <returns>True if not equal, false if equal.</returns>
        public static bool operator !=(NumericTimeStampCondition a, NumericTimeStampCondition b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public bool Equals(NumericTimeStampCondition other)
        {
            // The call routes through the overridden AlertCondition overload to the == operator.
            return base.Equals(other);
        }

        /// <summary>
        /// Determines if two <see cref="NumericTimeStampCondition"/> objects are equal.
        /// </summary>
        /// <param name="obj">Condition to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A null or a value of another type gives a null argument and a false result.
            return Equals(obj as NumericTimeStampCondition);
        }
        
        /// <summary>
        /// Used internally to get the hash of the object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the base class and has to stay consistent with the field
            // comparison.
            return base.GetHashCode();
        }
    }
}
