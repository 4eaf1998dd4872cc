namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Represents a condition where a statistic does not have a threshold, but only returns a value indicating something is true.
    /// </summary>
    /// <example>
    /// I.E, Interaction is in a wrapping state.
    /// </example>
    public class BoolCondition : AlertCondition
    {
        /// <summary>
        /// Only the factory methods below create instances, so Comparison is always one of the four
        /// boolean comparisons.
        /// </summary>
        internal BoolCondition(AlertConditionComparison comparison)
        {
            Comparison = comparison;
        }

        /// <summary>
        /// Returns a BoolCondition that tests if a statistic is true.
        /// </summary>
        public static BoolCondition CreateIsTrueCondition()
        {
            return new BoolCondition(AlertConditionComparison.IsTrue);
        }

        /// <summary>
        /// Returns a BoolCondition that tests if a statistic is false.
        /// </summary>
        public static BoolCondition CreateIsFalseCondition()
        {
            return new BoolCondition(AlertConditionComparison.IsFalse);
        }

        /// <summary>
        /// Returns a BoolCondition that tests if a statistic is available.
        /// </summary>
        public static BoolCondition CreateIsAvailableCondition()
        {
            return new BoolCondition(AlertConditionComparison.IsAvailable);
        }

        /// <summary>
        /// Returns a BoolCondition that tests if a statistic is unavailable.
        /// </summary>
        public static BoolCondition CreateIsNotAvailableCondition()
        {
            return new BoolCondition(AlertConditionComparison.IsNotAvailable);
        }

        internal override AlertCondition Clone()
        {
            // Only Comparison is passed on to the copy; nothing else from the base class is
            // carried over.
            return new BoolCondition(Comparison);
        }

        /// <summary>
        /// Compares another object with this BoolAlertCondition for equality.
        /// </summary>
        /// <param name="other">Condition that is being compared to this condition</param>
        /// <returns>True if the objects are equal, false otherwise.</returns>
        public override bool Equals(AlertCondition other)
        {
            //Compare types first.
            var boolCondition = other as BoolCondition;
            // A condition of any other type is never equal, even when the common properties match.
            if (boolCondition == null)
                return false;

            //Compare common properties.
            return base.Equals(other);
        }
    }
}
