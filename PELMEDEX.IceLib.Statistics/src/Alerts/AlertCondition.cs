namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// The base class for an alert condition.
    /// An alert condition is a conditional check to determine if an alert is to be activated.
    /// </summary>
    public abstract class AlertCondition : System.IEquatable<AlertCondition>
    {
        /// <summary>
        /// The comparison operator for this filter.
        /// </summary>
        public AlertConditionComparison Comparison { get; internal set; }

        /// <summary>
        /// Each concrete condition returns a copy of itself; callers use it when duplicating rules
        /// into another set.
        /// </summary>
        internal abstract AlertCondition Clone();

        /// <summary>
        /// Copies the incoming comparison onto this condition and reports whether it differed.
        /// Derived conditions can extend this to merge their own fields.
        /// </summary>
        internal virtual bool HelperMergeDiff(AlertCondition condition)
        {
            if (condition.Comparison != Comparison)
            {
                Comparison = condition.Comparison;
                return true;
            }
            return false;
        }

        #region IEquatable<AlertCondition> interface implementation
        /// <summary>
        /// IEquatable override implementation.
        /// </summary>
        /// <param name="other">The condition to compare to this one.</param>
        /// <returns>True/false indicating equality.</returns>
        public virtual bool Equals(AlertCondition other)
        {
            return this == other;
        }

        /// <summary>
        /// Comparison operator.
        /// </summary>
        /// <param name="a">The left hand side of the comparison.</param>
        /// <param name="b">The right hand side of the comparison.</param>
        /// <returns>True or false indicating whether the parameters are equal or not.</returns>
        public static bool operator ==(AlertCondition a, AlertCondition b)
        {
            // Reference check first, so two nulls or the same instance compare equal without
            // reading Comparison.
            if (ReferenceEquals(a, b))
                return true;
            if (((object) a == null) || ((object) b == null))
                return false;
            // Only Comparison is compared here, so two conditions with the same operator are equal
            // at this level.
            return (a.Comparison == b.Comparison);
        }

        /// <summary>
        /// Comparison operator.
        /// </summary>
        /// <param name="a">The left hand side of the comparison.</param>
        /// <param name="b">The right hand side of the comparison.</param>
        /// <returns>True or false indicating whether the parameters are equal or not.</returns>
        public static bool operator !=(AlertCondition a, AlertCondition b)
        {
            return !(a == b);
        }

        /// <summary>
        /// IEquatable override implementation.
        /// </summary>
        /// <param name="obj">The condition to compare to this one.</param>
        /// <returns>True/false indicating equality.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, and this class is abstract, so an instance's own
            // type is never typeof(AlertCondition). Equals(object) therefore returns false for any
            // distinct instance.
            if (obj.GetType() != typeof (AlertCondition)) return false;
            return Equals((AlertCondition) obj);
        }

        /// <summary>
        /// The hash code implementation.
        /// </summary>
        /// <returns>The hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Hashes only Comparison, matching the fields the == operator compares.
            return Comparison.GetHashCode();
        }
        #endregion
    }
}
