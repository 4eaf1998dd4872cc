using System;
namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// For telling QsAlert what to retrieve.
    /// 1. If TargetId is null then all alerts across all alert sets is returned.
    /// 2. If AlertSet is null and TargetId is not null, then all alerts targeting the telid (target id)
    ///     across all alert sets is returned.
    /// 3. If both TargetId and AlertSet are not null, then information is filtered as expected.
    /// </summary>
    public class AlertFilterKey : IEquatable<AlertFilterKey>
    {
        private readonly AlertSet _AlertSet;
        private readonly string _TargetId;

        /// <summary>
        /// Constructs a new alert filter key
        /// </summary>
        /// <param name="alertSet">The alert set to retrieve alerts from.</param>
        /// <param name="targetId">The target id to acquire alerts from.</param>
        public AlertFilterKey(AlertSet alertSet, string targetId)
        {
            // No guard: either argument may be null. See the type summary for what null means.
            _AlertSet = alertSet;
            _TargetId = targetId;
        }

        /// <summary>
        /// Constructs a new alert filter key.
        /// </summary>
        /// <param name="alertSet">The alert set to retrieve alerts from.</param>
        public AlertFilterKey(AlertSet alertSet)
        {
            _AlertSet = alertSet;
            // Uses an empty target id rather than null; the == operator compares these ordinally,
            // so they do not match.
            _TargetId = String.Empty;
        }

        /// <summary>
        /// The alert set to retrieve alert from.
        /// </summary>
        public AlertSet AlertSet
        {
            get { return _AlertSet; }
        }

        /// <summary>
        /// The target id to acquire alerts from.
        /// </summary>
        public string TargetId
        {
            get { return _TargetId; }
        }

        /// <summary>
        /// Indicates whether the value is equal to this instance.
        /// </summary>
        /// <param name="otherValue">The other instance to compare this instance to.</param>
        /// <returns>True or false indicating equality.</returns>
        public override bool Equals(object otherValue)
        {
            // Type check first, so a null or a different type returns false before the cast.
            return otherValue is AlertFilterKey && (this == (AlertFilterKey)otherValue);
        }

        /// <summary>
        /// The hash code for this instance.
        /// </summary>
        /// <returns>The hash code for this instance.</returns>
        public override int GetHashCode()
        {
            int hash = 0;
            // Empty and null target ids hash the same, while == treats them as different. This is
            // allowed, because equal keys still always get equal hashes.
            if (_AlertSet != null) hash ^= _AlertSet.Id.GetHashCode();
            if (!string.IsNullOrEmpty(_TargetId)) hash ^= _TargetId.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Converts the information about the instance of this type to a descriptive string.
        /// </summary>
        /// <returns>A descriptive string about this instance.</returns>
        public override string ToString()
        {
            string alertSetId = (_AlertSet == null ? string.Empty : _AlertSet.Id);
            string alertSetName = (_AlertSet == null ? string.Empty : _AlertSet.DisplayString);
            // The third value is the target id itself, despite the Count label.
            return String.Format("AlertSet={0}, Name={1}, TargetId Count={2}",
                alertSetId, alertSetName, _TargetId);
        }

        /// <summary>
        /// Indicates whether the other value is equal to this instance (IEquatable impl).
        /// </summary>
        /// <param name="otherValue">The other instance to compare this instance to.</param>
        /// <returns>True or false indicating equality.</returns>
        public bool Equals(AlertFilterKey otherValue)
        {
            return this == otherValue;
        }

        /// <summary>
        /// Indicates whether the values are equal.
        /// </summary>
        /// <param name="a">The left hand side of the operator.</param>
        /// <param name="b">The right hand side of the operator.</param>
        /// <returns>True or false indicating equality.</returns>
        public static bool operator ==(AlertFilterKey a, AlertFilterKey b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (((object)a == null) || ((object)b == null))
                return false;
            // Both sets being null means equality rests on the target id alone.
            bool nullLhs = (a._AlertSet == null && b._AlertSet == null);
            bool notBothNull = (a._AlertSet == null || b._AlertSet == null);
            // Exactly one set is null, so the keys differ.
            if (!nullLhs && notBothNull)
                return false;
            else if (nullLhs)
                return string.CompareOrdinal(a._TargetId, b._TargetId) == 0;
            // Both sets are non-null here. The sets are compared with AlertSet.Equals, while the
            // hash uses only the set Id.
            return a.AlertSet.Equals(b._AlertSet) && string.CompareOrdinal(a._TargetId, b._TargetId) == 0;
        }

        /// <summary>
        /// Indicates whether the values are different.
        /// </summary>
        /// <param name="a">The left hand side of the operator.</param>
        /// <param name="b">The right hand side of the operator.</param>
        /// <returns>True or false indicating inequality.</returns>
        public static bool operator !=(AlertFilterKey a, AlertFilterKey b)
        {
            return !(a == b);
        }
    }
}
