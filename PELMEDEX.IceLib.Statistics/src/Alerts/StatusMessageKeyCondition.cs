using System;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines an alert condition that compares on a status message.
    /// </summary>
    [CLSCompliant(true)]
    internal class StatusMessageKeyCondition : AlertCondition
    {
        /// <summary>
        /// Creates a new instance of the condition with the given comparison and id.
        /// </summary>
        /// <param name="comparison"><see cref="AlertConditionComparison"/> for the condition.</param>
        /// <param name="statusMessageId">Internal identifier for the status message</param>
        internal StatusMessageKeyCondition(AlertConditionComparison comparison, string statusMessageId)
        {
            // The identifier is stored as given; only the public factories check it for null.
            Comparison = comparison;
            StatusMessageId = statusMessageId;
        }

        /// <summary>
        /// Creates an instance that checks for when a value is equal to the given status message.
        /// </summary>
        /// <param name="statusMessageId">Identifier value of the status message.</param>
        /// <returns>Instance that checks for when a value is equal to the given 
        /// status message.</returns>
        public static StatusMessageKeyCondition CreateEqualToCondition(string statusMessageId)
        {
            // The null check matters because HelperMergeDiff calls Equals on StatusMessageId,
            // which throws if the identifier is null.
            Guard.ArgumentNotNull(statusMessageId, "statusMessageId");

            return new StatusMessageKeyCondition(AlertConditionComparison.EqualTo, statusMessageId);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is not equal to the given 
        /// status message.
        /// </summary>
        /// <param name="statusMessageId">Identifier value of the status message.</param>
        /// <returns>Instance that checks for when a value is not equal to the given 
        /// status message.</returns>
        public static StatusMessageKeyCondition CreateNotEqualToCondition(string statusMessageId)
        {
            // A null identifier is refused here for the same reason as in the equal-to factory.
            Guard.ArgumentNotNull(statusMessageId, "statusMessageId");

            return new StatusMessageKeyCondition(AlertConditionComparison.NotEqualTo, statusMessageId);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is available.</returns>
        public static StatusMessageKeyCondition CreateIsAvailableCondition()
        {
            // The availability test needs no identifier, and String.Empty keeps StatusMessageId
            // non-null for merging and hashing.
            return new StatusMessageKeyCondition(AlertConditionComparison.IsAvailable, String.Empty);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is not available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is not available.</returns>
        public static StatusMessageKeyCondition CreateIsNotAvailableCondition()
        {
            // String.Empty is used here too, so HelperMergeDiff can call Equals on the identifier
            // without checking for null.
            return new StatusMessageKeyCondition(AlertConditionComparison.IsNotAvailable, String.Empty);
        }

        #region Public properties

        /// <summary>
        /// Gets the current status message identifier.
        /// </summary>
        public string StatusMessageId { get; private set; }

        #endregion

        /// <summary>
        /// Used internally to create a copy of self.
        /// </summary>
        /// <returns>Clone of self</returns>
        internal override AlertCondition Clone()
        {
            // Strings are immutable, so the clone can share the identifier reference with this
            // instance.
            return new StatusMessageKeyCondition(Comparison, StatusMessageId);
        }

        /// <summary>
        /// This merges another condition into this one in place and returns true if anything
        /// changed.
        /// </summary>
        internal override bool HelperMergeDiff(AlertCondition condition)
        {
            // The base class merges the shared fields first; its result is kept so that a change
            // there is still reported.
            bool changed = base.HelperMergeDiff(condition);

            // A condition of another type merges only the base fields, and the identifier stays as
            // it is.
            var typedCondition = condition as StatusMessageKeyCondition;
            if ((typedCondition != null) &&
                (!StatusMessageId.Equals(typedCondition.StatusMessageId)))
            {
                StatusMessageId = typedCondition.StatusMessageId;
                changed = true;
            }

            return changed;
        }
        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public override bool Equals(AlertCondition other)
        {
            return this == other as StatusMessageKeyCondition;
        }

        /// <summary>
        /// Determines equality between two <see cref="StatusMessageKeyCondition"/> objects.
        /// </summary>
        /// <param name="a"><see cref="StatusMessageKeyCondition"/> to compare.</param>
        /// <param name="b"><see cref="StatusMessageKeyCondition"/> to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public static bool operator ==(StatusMessageKeyCondition a, StatusMessageKeyCondition b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Strings compare by value with ordinal, case-sensitive rules, so identifiers
            // differing only in case do not match.
            return a.Comparison == b.Comparison && a.StatusMessageId == b.StatusMessageId;
        }

        /// <summary>
        /// Determines inequality between two <see cref="StatusMessageKeyCondition"/> objects.
        /// </summary>
        /// <param name="a">Condition to compare.</param>
        /// <param name="b">Condition to compare.</param>
        /// <returns>True if not equal, false if equal.</returns>
        public static bool operator !=(StatusMessageKeyCondition a, StatusMessageKeyCondition b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public bool Equals(StatusMessageKeyCondition other)
        {
            // The checks for null and the same reference avoid the field comparison when the
            // answer is already known.
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static object.Equals is used on the identifiers, so two null identifiers compare
            // as equal.
            return base.Equals(other) && Equals(other.StatusMessageId, StatusMessageId);
        }

        /// <summary>
        /// Determines if two <see cref="StatusMessageKeyCondition"/> objects are equal.
        /// </summary>
        /// <param name="obj">Condition to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Values of other types become null here and are never equal.
            return Equals(obj as StatusMessageKeyCondition);
        }

        /// <summary>
        /// Used internally to get the hash of the object.
        /// </summary>
        public override int GetHashCode()
        {
            // The unchecked block lets the multiplication overflow and wrap instead of throwing.
            unchecked
            {
                // Multiplying the base hash by 397 before the XOR spreads its bits; a null
                // identifier adds 0.
                return (base.GetHashCode() * 397) ^ (StatusMessageId != null ? StatusMessageId.GetHashCode() : 0);
            }
        }
    }
}
