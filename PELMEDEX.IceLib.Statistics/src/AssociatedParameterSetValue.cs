using System;
using System.Collections;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// A set of matching associated parameter values.
    /// </summary>
    public class AssociatedParameterSetValue : IEquatable<AssociatedParameterSetValue>, IComparable<AssociatedParameterSetValue>, IEnumerable<DetailedParameterValue>
    {
        /// <summary>
        /// Creates an associated parameter set. Intended for internal use only.
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="parameterValues"></param>
        internal AssociatedParameterSetValue(AssociatedParameterSetDefinition definition, IEnumerable<DetailedParameterValue> parameterValues)
        {
            // The first constructor takes its values as given. It does not check that they match
            // the definition's types, and a duplicate type throws from Dictionary.Add.
            Guard.ArgumentNotNull(definition, "definition");
            Definition = definition;

            // A null parameterValues throws NullReferenceException here rather than an argument
            // exception.
            IEnumerator<DetailedParameterValue> parameterValuesEnumerator = parameterValues.GetEnumerator();

            while (parameterValuesEnumerator.MoveNext())
                _Values.Add(parameterValuesEnumerator.Current.Type, parameterValuesEnumerator.Current);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssociatedParameterSetValue"/> class and derives its
        /// <see cref="AssociatedParameterSetDefinition"/> from the path sent by the CIC.
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="path"></param>
        internal AssociatedParameterSetValue(AssociatedParameterSetDefinition definition, Internal.Messages.AssociatedParameterValuePath path)
        {
            // This constructor skips the null guard on definition. When the path repeats a type,
            // the indexer assignment keeps the last value.
            Definition = definition;

            foreach (Internal.Messages.ParameterValueQueryItem dpv in path.AssociatedParameterValues)
            {
                ParameterTypeId typeId = new ParameterTypeId(dpv.Type);
                _Values[typeId] = new DetailedParameterValue(typeId, dpv.Value, dpv.DisplayText, dpv.Description);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssociatedParameterSetValue"/> class and derives its
        /// <see cref="AssociatedParameterSetDefinition"/> from the path send by the CIC.
        /// </summary>
        /// <param name="path">The CIC's <see cref="Internal.Messages.AssociatedParameterValuePath"/> path.</param>
        internal AssociatedParameterSetValue(Internal.Messages.AssociatedParameterValuePath path)
        {
            List<ParameterTypeId> orderedTypeBuilder = new List<ParameterTypeId>();
            foreach (Internal.Messages.ParameterValueQueryItem dpv in path.AssociatedParameterValues)
            {
                // The path order becomes the definition order. A repeated type throws from
                // Dictionary.Add before the definition constructor can reject it.
                ParameterTypeId typeId = new ParameterTypeId(dpv.Type);
                orderedTypeBuilder.Add(typeId);
                _Values.Add(typeId, new DetailedParameterValue(typeId, dpv.Value, dpv.DisplayText, dpv.Description));
            }

            // Definition is built last, after _Values, so its type order is the same order the
            // values were read from the path.
            this.Definition = new AssociatedParameterSetDefinition(orderedTypeBuilder);
        }

        /// <summary>
        /// The ordered list of <see cref="ParameterTypeId"/> that this set represents.
        /// </summary>
        public AssociatedParameterSetDefinition Definition { get; private set; }

        /// <summary>
        /// Gets the value associated with <see cref="ParameterTypeId"/>.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when requesting a <see cref="ParameterTypeId"/> that is not in this set's associated <see cref="AssociatedParameterSetDefinition"/>.</exception>
        public DetailedParameterValue this[ParameterTypeId index]
        {
            get
            {
                // Looking up a type that is not in the set throws ArgumentException instead of
                // KeyNotFoundException.
                if (!_Values.ContainsKey(index))
                    throw new ArgumentException();
                return _Values[index];
            }
            internal set
            {
                // The setter can only replace an existing type. It never adds a new type to the
                // set.
                if(!_Values.ContainsKey(index))
                    throw new ArgumentException();
                Guard.ArgumentNotNull(value, "value");
                _Values[index] = value;
            }
        }

        /// <summary>
        /// Compares two <see cref="AssociatedParameterSetValue"/> for equality.
        /// </summary>
        /// <param name="a">One of the two instances being compared.</param>
        /// <param name="b">One of the two instances being compared.</param>
        /// <returns><see langword="true" /> if the <see cref="AssociatedParameterSetValue"/>s are equal; otherwise <see langword="false"/>.</returns>
        public static bool operator ==(AssociatedParameterSetValue a, AssociatedParameterSetValue b)
        {
            //Compare references for speed.
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) 
                return false;
            // Comparing values requires equal definitions, so that b[type] is present for every
            // type of a.
            if (a.Definition != b.Definition)
                return false;

            //Compare the values for each parameter type.
            foreach (ParameterTypeId type in a.Definition)
                if (a[type] != b[type])
                    return false;

            return true;
        }

        /// <summary>
        /// Compares two <see cref="AssociatedParameterSetValue"/> for inequality.
        /// </summary>
        /// <param name="a">One of the two <see cref="AssociatedParameterSetValue"/>s being compared.</param>
        /// <param name="b">One of the two <see cref="AssociatedParameterSetValue"/>s being compared.</param>
        /// <returns><see langword="true" /> if the <see cref="AssociatedParameterSetValue"/>s are not equal; otherwise <see langword="false"/>.</returns>
        public static bool operator !=(AssociatedParameterSetValue a, AssociatedParameterSetValue b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compares an <see cref="AssociatedParameterSetValue"/> to this one for equality.
        /// </summary>
        /// <param name="otherAction"></param>
        /// <returns></returns>
        public bool Equals(AssociatedParameterSetValue otherAction)
        {
            if (ReferenceEquals(null, otherAction))
            {
                return false;
            }

            if (ReferenceEquals(this, otherAction))
            {
                return true;
            }

            // Compares definitions and values the same way as the == operator.
            return this == otherAction;
        }

        /// <summary>
        /// Compares another instance to test for less than greater than or equal to.
        /// </summary>
        /// <param name="other">The other instance being compared to.</param>
        /// <returns>Zero if the instances are equal, -1 if this instance is less than the other, and 1 if the other instance is greater.</returns>
        public virtual int CompareTo(AssociatedParameterSetValue other)
        {
            using (TraceTopics.Statistics.scope())
            {
                // Null sorts after every value.
                if (other == null)
                    return -1; // This isn't greater than null.

                if (this == other) // We no longer test Equals because we have an equals method and it duplicates the reference check.
                    return 0;

                //Compare action lists.
                int compareValue;

                // Sets are ordered first by definition and then by each value, in definition
                // order.
                compareValue = Definition.CompareTo(other.Definition);
                if (compareValue != 0)
                    return compareValue;

                // Iterate and compare the parameters.
                foreach (ParameterTypeId typeId in Definition)
                {
                    // Each value comparison is by type and then by value, ignoring case.
                    compareValue = this[typeId].CompareTo(other[typeId]);
                    if (compareValue != 0)
                        return compareValue;
                }
                
                // This shouldn't ever happen as we check == above, but <through exhaustion> leaving the loop is the same as
                // == = true
                TraceTopics.Statistics.warning(
                    "AssociatedParameterSetValues failed == test but were found to be identical.");
                return 0;
            }
        }
        
        /// <summary>
        /// Is one <see cref="AssociatedParameterSetValue"/> greater than another.
        /// </summary>
        /// <param name="a">One of the AssociatedParameterSetValues being tested to see if it is greater than the other.</param>
        /// <param name="b">One of the AssociatedParameterSetValues being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is greater than <paramref name="b"/>.</returns>
        public static bool operator >(AssociatedParameterSetValue a, AssociatedParameterSetValue b)
        {
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Is one <see cref="AssociatedParameterSetValue"/> greater than or equal to another.
        /// </summary>
        /// <param name="a">The left-hand AssociatedParameterSetValue being tested to see if it is greater than or equal to the other.</param>
        /// <param name="b">The right-hand AssociatedParameterSetValue being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is greater than or equal to <paramref name="b"/>.</returns>
        public static bool operator >=(AssociatedParameterSetValue a, AssociatedParameterSetValue b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Is one <see cref="AssociatedParameterSetValue"/> less than to another.
        /// </summary>
        /// <param name="a">The left-hand AssociatedParameterSetValue being tested to see if it is less than the other.</param>
        /// <param name="b">The right-hand AssociatedParameterSetValue being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is less than <paramref name="b"/>.</returns>
        public static bool operator <(AssociatedParameterSetValue a, AssociatedParameterSetValue b)
        {
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Is one <see cref="AssociatedParameterSetValue"/> less than or equal to another.
        /// </summary>
        /// <param name="a">The left-hand AssociatedParameterSetValue being tested to see if it is less than or equal to the other.</param>
        /// <param name="b">The right-hand AssociatedParameterSetValue being tested.</param>
        /// <returns>Returns true if the <paramref name="a"/> is less than or equal to <paramref name="b"/>.</returns>
        public static bool operator <=(AssociatedParameterSetValue a, AssociatedParameterSetValue b)
        {
            return a.CompareTo(b) <= 0;
        }

        /// <summary>
        /// Checks if this is equal to another object. If the other object is an <see cref="AssociatedParameterSetValue"/>
        /// this method calls <see cref="Equals(AssociatedParameterSetValue)"/>.
        /// </summary>
        /// <param name="obj">The other object being compared.</param>
        /// <returns>True if the objects are logically equal, see <see cref="Equals(AssociatedParameterSetValue)"/>.</returns>
        public override bool Equals(object obj)
        {
            // Check if null
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // Compare references
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Check if it's a subclass or unrelated
            if (obj.GetType() != typeof(AssociatedParameterSetValue))
            {
                return false;
            }

            // Uses the strong typed check
            return Equals((AssociatedParameterSetValue)obj);
        }

        /// <summary>
        /// Gets the hash code for this <see cref="AssociatedParameterSetValue"/>.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // This may not be the ideal hashing method.
            return Definition != null ? Definition.GetHashCode() : 0;
        }

        /// <summary>
        /// Compares two <see cref="AssociatedParameterSetValue"/>s to determine if they have the same <see cref="AssociatedParameterSetDefinition"/> and the
        /// same <see cref="ParameterValue"/>s for all <see cref="ParameterTypeId"/>s.
        /// </summary>
        /// <param name="a">The left hand <see cref="AssociatedParameterSetValue"/> being compared.</param>
        /// <param name="b">The right hand <see cref="AssociatedParameterSetValue"/> being compared.</param>
        /// <returns>True if the two instances are logically the same.</returns>
        internal static bool HaveEquivalentIds(AssociatedParameterSetValue a, AssociatedParameterSetValue b)
        {
            // Only the raw Value strings are compared here, case-sensitively.
            // DetailedParameterValue's case-insensitive == is not used.
            if (a.Definition != b.Definition)
                return false;
            foreach (ParameterTypeId type in a.Definition)
                if (a[type].Value != b[type].Value)
                    return false;
            return true;
        }

        /// <summary>
        /// Gets the values of the <see cref="AssociatedParameterSetValue"/> which are current.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<DetailedParameterValue> GetEnumerator()
        {
            // Values come back in dictionary order, which is not guaranteed to follow the
            // definition's order.
            return _Values.Values.GetEnumerator();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Values.Values.GetEnumerator();
        }

        // Values of the set.
        readonly Dictionary<ParameterTypeId, DetailedParameterValue> _Values = new Dictionary<ParameterTypeId, DetailedParameterValue>();
    }
}
