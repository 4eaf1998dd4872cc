using System;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// A specialized <see cref="InstanceId"/> that also contains a label for debugging.
    /// </summary>
    internal class LabeledInstanceId : InstanceId, IComparable<LabeledInstanceId>, IComparable
    {
        /// <summary>
        /// Holds the caller's label followed by "##" and the base ToString() of the id, fixed when
        /// the object is constructed.
        /// </summary>
        private readonly string _Label; // Readonly

        /// <summary>
        /// Initializes a new instance of the <see cref="PELMEDEX.IceLib.Statistics.LabeledInstanceId"/> class.
        /// </summary>
        /// <param name="label">Label.</param>
        public LabeledInstanceId(string label) : base()
        {
            _Label = string.Format("{0}##{1}", label, base.ToString());
        }

        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <returns>Normal semantics.</returns>
        /// <param name="other">Another object to compare.</param>
        public int CompareTo(LabeledInstanceId other)
        {
            // A null other sorts this instance first, by returning -1.
            if ((object) other == null)
            {
                return -1;
            }

            // If object references are equal, return 0
            if (ReferenceEquals(this, other))
            {
                return 0;
            }

            // The order and the hash use only Value; the label never affects comparison.
            return Value.CompareTo(other.Value);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            // Throws InvalidCastException if obj is not a LabeledInstanceId.
            return CompareTo((LabeledInstanceId) obj);
        }

        public override string ToString()
        {
            return _Label;
        }
    }
}
