/*
 * Holds one fallback entry for a location: a location id and a priority index, both serialized as
 * XML attributes. Instances sort by the priority index alone. Equality also requires the ids to
 * match, ignoring case, so ordering and equality can disagree when two entries share an index but
 * differ in id.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using System;
    using System.Xml.Serialization;

    public class FallbackLocation : IEquatable<FallbackLocation>, IComparable<FallbackLocation>
    {
        private int _PriorityOrderIndex;
        private string _LocationId;

        [XmlAttribute]
        public int PriorityOrderIndex
        {
            get { return this._PriorityOrderIndex; }
            set { this._PriorityOrderIndex = value; }
        }

        [XmlAttribute]
        public string LocationId
        {
            get { return this._LocationId; }
            set { this._LocationId = value; }
        }

        /// <summary>
        /// Equal only when the ids match under ordinal, case-insensitive comparison and the indexes
        /// are identical. For example, "A"/1 equals "a"/1 but not "A"/2.
        /// </summary>
        public bool Equals(FallbackLocation other)
        {
            return other != null
                   && string.Compare(_LocationId, other._LocationId, StringComparison.OrdinalIgnoreCase) == 0
                   && _PriorityOrderIndex == other._PriorityOrderIndex;
        }

        /// <summary>
        /// Orders by PriorityOrderIndex only, so "A"/3 and "B"/3 compare as 0. A null argument
        /// returns -1, which places this instance before null.
        /// </summary>
        public virtual int CompareTo(FallbackLocation other)
        {
            if (other == null)
            {
                return -1;
            }

            // The class defines no == operator, so this is a reference-identity shortcut and does
            // not call Equals.
            if (this == other)
            {
                return 0;
            }

            return PriorityOrderIndex.CompareTo(other.PriorityOrderIndex);
        }

        /// <summary>
        /// Each relational operator calls CompareTo on its left operand, so that operand must not
        /// be null.
        /// </summary>
        public static bool operator >(FallbackLocation a, FallbackLocation b)
        {
            return a.CompareTo(b) > 0;
        }

        public static bool operator >=(FallbackLocation a, FallbackLocation b)
        {
            return a.CompareTo(b) >= 0;
        }

        public static bool operator <(FallbackLocation a, FallbackLocation b)
        {
            return a.CompareTo(b) < 0;
        }

        public static bool operator <=(FallbackLocation a, FallbackLocation b)
        {
            return a.CompareTo(b) <= 0;
        }

        public override string ToString()
        {
            return "[Fallback Location: LocationId=" + LocationId + " PriorityOrderIndex=" + PriorityOrderIndex + "]";
        }
    }
}
