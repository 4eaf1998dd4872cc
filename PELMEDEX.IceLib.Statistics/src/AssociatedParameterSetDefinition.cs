using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// An ordered list of parameter types that make up a set of associated parameter values.
    /// </summary>
    public class AssociatedParameterSetDefinition : IEnumerable<ParameterTypeId>, IEquatable<AssociatedParameterSetDefinition>
    {
        /// <summary>
        /// Constructor for the AssociatedParameterSetDefinition.
        /// </summary>
        /// <param name="orderedTypes">An ordered <see cref="IEnumerable{T}"/> of the <see cref="ParameterTypeId"/> types to associate.</param>
        /// <exception cref="ArgumentNullException">Thrown when orderedTypes is null.</exception>
        /// <exception cref="ArgumentException">Thrown if the the list of parameter types has duplicates.</exception>
        public AssociatedParameterSetDefinition(IEnumerable<ParameterTypeId> orderedTypes)
        {
            // Construction copies the input into a private list, so later changes to the caller's
            // sequence never reach this definition. Order is kept exactly as given, because
            // equality and ordering compare position by position.
            Guard.ArgumentNotNull(orderedTypes, "orderedTypes");
            List<ParameterTypeId> newTypeList = new List<ParameterTypeId>();

            foreach (ParameterTypeId type in orderedTypes)
            {
                // A repeated type is rejected, for example {A, B, A} throws, so each type appears
                // at most once. The check is a linear search, which makes construction quadratic
                // in the number of types.
                if (newTypeList.Contains(type))
                    throw new ArgumentException();
                newTypeList.Add(type);
            }
            // The read-only wrapper stops callers from reordering or adding types after
            // construction.
            _OrderedTypes = newTypeList.AsReadOnly();
        }

        /// <summary>
        /// Gets an enumerator over all of the parameter types in this set.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{T}"/> for this set.</returns>
        public IEnumerator<ParameterTypeId> GetEnumerator()
        {
            return _OrderedTypes.GetEnumerator();
        }

        /// <summary>
        /// Same as the generic implementation.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Checks if a <see cref="ParameterTypeId"/> is contained in the set.
        /// </summary>
        /// <param name="parameterType">The parameter type to check for.</param>
        /// <returns>True if the parameter type is in the set.</returns>
        public bool Contains(ParameterTypeId parameterType)
        {
            // This is a linear search over the ordered types.
            return _OrderedTypes.Contains(parameterType);
        }

        /// <summary>
        /// Checks if this set is equivalent to an <see cref="AssociatedParameterSetDefinition"/> other
        /// </summary>
        /// <param name="other">The other <see cref="AssociatedParameterSetDefinition"/> to check to</param>
        /// <returns>True if <see cref="other"/> is equal to this set.</returns>
        public bool Equals(AssociatedParameterSetDefinition other)
        {
            return this == other;
        }

        /// <summary>
        /// Checks two <see cref="AssociatedParameterSetDefinition"/>s for equality.
        /// </summary>
        /// <param name="a">One <see cref="AssociatedParameterSetDefinition"/> in the comparison.</param>
        /// <param name="b">The other <see cref="AssociatedParameterSetDefinition"/> in the comparison.</param>
        /// <returns>True if both AssociateParameterSetDefinitions are equal.</returns>
        public static bool operator ==(AssociatedParameterSetDefinition a, AssociatedParameterSetDefinition b)
        {
            // Sharing one instance, or both sides being null, counts as equal.
            if (ReferenceEquals(a, b))
                return true;
            // The casts to object avoid re-entering this operator through the null comparison.
            if ((object)a == null || (object)b == null)
                return false;
            // The two sets are equal only when they hold the same types in the same order. {A, B}
            // and {B, A} differ.
            IEnumerator<ParameterTypeId> enumeratorA = a.GetEnumerator();
            IEnumerator<ParameterTypeId> enumeratorB = b.GetEnumerator();
            bool hasNextA = enumeratorA.MoveNext();
            bool hasNextB = enumeratorB.MoveNext();

            //Iterate through the entire sets.
            while (hasNextA && hasNextB)
            {
                // Here ParameterTypeId's own != operator decides each position.
                if (enumeratorA.Current != enumeratorB.Current)
                    return false;
                hasNextA = enumeratorA.MoveNext();
                hasNextB = enumeratorB.MoveNext();
            }

            //If they have different sizing they're not equal.
            if (hasNextA != hasNextB)
                return false;
            return true;
        }

        /// <summary>
        /// Are two AssociatedParameterSetDefinition objects not equal?
        /// </summary>
        /// <param name="a">An AssociatedParameterSetDefinition being compared to.</param>
        /// <param name="b">An AssociatedParameterSetDefinition being compared to.</param>
        /// <returns>True if the an AssociatedParameterSetDefinition are not equal.</returns>
        public static bool operator !=(AssociatedParameterSetDefinition a, AssociatedParameterSetDefinition b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compares another other.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual int CompareTo(AssociatedParameterSetDefinition other)
        {
            // Null sorts after every definition, because this returns -1 when other is null.
            using (TraceTopics.Statistics.scope())
            {
                IEnumerator<ParameterTypeId> myEnumerator;
                IEnumerator<ParameterTypeId> otherEnumerator;
                bool myHasNext;
                bool otherHasNext;

                // The comparison other == null uses the overloaded operator, which does a
                // reference check and does not recurse.
                if (other == null)
                    return -1;
                if (this == other)
                    return 0;
                
                myEnumerator = GetEnumerator();
                otherEnumerator = other.GetEnumerator();
                myHasNext = myEnumerator.MoveNext();
                otherHasNext = otherEnumerator.MoveNext();

                //Compare same sized definitions.
                while (myHasNext && otherHasNext)
                {
                    // Types are compared position by position, like a dictionary ordering. {A, C}
                    // sorts before {B} whenever A < B.
                    if (myEnumerator.Current < otherEnumerator.Current)
                        return -1;
                    if (myEnumerator.Current > otherEnumerator.Current)
                        return 1;
                    myHasNext = myEnumerator.MoveNext();
                    otherHasNext = otherEnumerator.MoveNext();
                }

                //Different sized definitions. The shorter one is smaller if it completes
                //before the longer one.
                if (otherHasNext)
                    return -1;
                if(myHasNext)
                    return 1;

                // This shouldn't ever happen as we check == above, but <through exhaustion> leaving the loop is the same as
                // == = true
                TraceTopics.Statistics.warning(
                    "AssociatedParameterSetDefinitions failed == test but were found to be identical.");
                return 0;
            }
        }

        /// <summary>
        /// Is one AssociatedParameterSetDefinition greater than another.
        /// </summary>
        /// <param name="a">The left-hand AssociatedParameterSetDefinition being greater than.</param>
        /// <param name="b">The right-hand AssociatedParameterSetDefinition being tested for less than.</param>
        /// <returns>True if a is greater than b.</returns>
        public static bool operator >(AssociatedParameterSetDefinition a, AssociatedParameterSetDefinition b)
        {
            // The relational operators call CompareTo on a, so a null left operand throws.
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Is one AssociatedParameterSetDefinition greater than or equal to another.
        /// </summary>
        /// <param name="a">The left-hand AssociatedParameterSetDefinition being greater than or equal to.</param>
        /// <param name="b">The right-hand AssociatedParameterSetDefinition being tested greater than or equal to.</param>
        /// <returns>True if a is greater than or equal to b.</returns>
        public static bool operator >=(AssociatedParameterSetDefinition a, AssociatedParameterSetDefinition b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Is one AssociatedParameterSetDefinition less than another.
        /// </summary>
        /// <param name="a">The left-hand AssociatedParameterSetDefinition being less than.</param>
        /// <param name="b">The right-hand AssociatedParameterSetDefinition  being tested for greater than.</param>
        /// <returns>True if a is less than b.</returns>
        public static bool operator <(AssociatedParameterSetDefinition a, AssociatedParameterSetDefinition b)
        {
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Is one AssociatedParameterSetDefinition less than or equal to another
        /// </summary>
        /// <param name="a">The left-hand AssociatedParameterSetDefinition being less than or equal to.</param>
        /// <param name="b">The right-hand AssociatedParameterSetDefinition being tested greater than or equal to.</param>
        /// <returns><see langword="true" /> if a is less than or equal to b; otherwise <see>
        /// <cref>false</cref>
        /// </see>
        /// </returns>
        public static bool operator <=(AssociatedParameterSetDefinition a, AssociatedParameterSetDefinition b)
        {
            return a.CompareTo(b) <= 0;
        }

        /// <summary>
        /// Override of Object.Equals.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type check is used, so an instance of a subclass never equals a base
            // instance through this override.
            if (obj.GetType() != typeof(AssociatedParameterSetDefinition))
            {
                return false;
            }
            return Equals((AssociatedParameterSetDefinition)obj);
        }

        /// <summary>
        /// Override of Object.GetHashCode.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // This hash comes from the ordered contents, so definitions that are equal under ==
            // hash alike.
            if (_OrderedTypes == null)
                return 0;
            int hash = 17;
            foreach (ParameterTypeId type in _OrderedTypes)
                hash = unchecked(hash * 31 + EqualityComparer<ParameterTypeId>.Default.GetHashCode(type));
            return hash;
        }

        /// <summary>
        /// A sorted list of the configured parameters IDs.
        /// </summary>
        readonly ReadOnlyCollection<ParameterTypeId> _OrderedTypes;
    }
}
