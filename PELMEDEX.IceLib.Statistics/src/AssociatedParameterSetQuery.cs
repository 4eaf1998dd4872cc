using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// A query that can represent a filter upon an <see cref="AssociatedParameterSetDefinition"/>'s parameters.
    /// Query parameters can be wildcarded using <see cref="ParameterValue.All"/>.
    /// </summary>
    public class AssociatedParameterSetQuery : IEquatable<AssociatedParameterSetQuery>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssociatedParameterSetQuery"/> class.
        /// </summary>
        /// <param name="query">The <see cref="AssociatedParameterSetDefinition"/> that represents this query.</param>
        public AssociatedParameterSetQuery(AssociatedParameterSetDefinition query)
        {
            // A new query starts with every parameter type in the definition set to the wildcard,
            // so it matches any value of that definition.
            Guard.ArgumentNotNull(query, "query");

            QueryDefinition = query;
            foreach (ParameterTypeId parameter in query)
                _QueryValues.Add(parameter, ParameterValue.All);
        }

        /// <summary>
        /// The <see cref="AssociatedParameterSetDefinition"/> that wills this query.
        /// </summary>
        public AssociatedParameterSetDefinition QueryDefinition { get; private set; }

        /// <summary>
        /// Sets the value for a particular type in this query. To specify a wildcard use <see cref="ParameterValue.All"/>.
        /// </summary>
        /// <param name="parameterType">The <see cref="ParameterTypeId"/> to fill in. This type must already be in the query definition.</param>
        /// <param name="parameterValue">The parameter value to set. To specify a wildcard use <see cref="ParameterValue.All"/>.</param>
        /// <exception cref="ArgumentException">Thrown when the parameter type is not in the query definition.</exception>
        public void SetValueForParameterType(ParameterTypeId parameterType, string parameterValue)
        {
            // A null value is refused, but any string is stored, including the wildcard literal
            // itself.
            Guard.ArgumentNotNull(parameterValue, "parameterValue");
            // Only types that are already in the definition can be set. Anything else throws
            // ArgumentException.
            if (_QueryValues.ContainsKey(parameterType))
                _QueryValues[parameterType] = parameterValue;
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Gets the query value for a parameter type in this query.
        /// </summary>
        /// <param name="parameterType">The <see cref="ParameterTypeId"/> for which to get the value.</param>
        /// <returns>The parameter's value.</returns>
        /// <exception cref="ArgumentException">Thrown when the parameter type is not in the query definition.</exception>
        public string GetValueForParameterType(ParameterTypeId parameterType)
        {
            // A type that is not in the definition throws, rather than returning null or the
            // wildcard.
            if(_QueryValues.ContainsKey(parameterType))
                return _QueryValues[parameterType];
            throw new ArgumentException();
        }

        /// <summary>
        /// Determines weather or not an <see cref="AssociatedParameterSetValue"/> conforms to this query definition
        /// and all the parameter values specified by the query are a match (up to wildcards).
        /// If using a wildcard is functionally identical to specifying the current value for the parameter type.
        /// </summary>
        /// <param name="value">The <see cref="AssociatedParameterSetValue"/> to test against this query.</param>
        /// <returns>True if the value has the same definition as the query and every query value is a wildcard or the current value.</returns>
        public bool ValueMatchesQuery(AssociatedParameterSetValue value)
        {
            // A value built on a different definition never matches. Null value throws here.
            if (QueryDefinition != value.Definition)
                return false;
            // A wildcard skips that type. Any other value must match the set's value exactly, with
            // case significant, so "Queue1" does not match "queue1".
            foreach (ParameterTypeId paramType in QueryDefinition)
                if (_QueryValues[paramType] != ParameterValue.All &&
                    !string.Equals(_QueryValues[paramType], value[paramType].Value, StringComparison.InvariantCulture))
                    return false;
            return true;
        }

        /// <summary>
        /// Determines weather or not an <see cref="AssociatedParameterSetQuery"/> is equal to this one.
        /// </summary>
        /// <param name="other">The other <see cref="AssociatedParameterSetQuery"/> to compare to.</param>
        /// <returns>True is the query definitions are the same and the query values are the same (exact match, not like in ValueMatchesQuery)</returns>
        public bool Equals(AssociatedParameterSetQuery other)
        {
            return this == other;
        }

        /// <summary>
        /// Tests the query for equality with another <see cref="AssociatedParameterSetQuery"/> or subclass.
        /// </summary>
        /// <param name="obj">The other <see cref="AssociatedParameterSetQuery"/> or subclass to compare with.</param>
        /// <returns>True iff the queries are logically equal.</returns>
        public override bool Equals(object obj)
        {
            //Check if object points to null.
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            //Check if the object points to this.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            //Check if the object is a subclass or unrelated.
            if (obj.GetType() != typeof(AssociatedParameterSetQuery))
            {
                return false;
            }

            // Run the actual comparison.
            return Equals((AssociatedParameterSetQuery) obj);
        }

        /// <summary>
        /// Score for the hash.
        /// </summary>
        /// <returns>The score.</returns>
        public override int GetHashCode()
        {
            //Init with hash of definition
            int score = QueryDefinition.GetHashCode();

            //XOR the hashcode of the other members.
            foreach (KeyValuePair<ParameterTypeId, string> value in _QueryValues)
            {
                // XOR ignores order and pairing. {A: "x", B: "y"} hashes the same as {A: "y", B:
                // "x"}, and two equal values cancel each other out.
                score ^= value.Value.GetHashCode();
            }

            return score;
        }

        /// <summary>
        /// Determines weather or not two <see cref="AssociatedParameterSetQuery"/>s are equal.
        /// </summary>
        /// <param name="a">One of the two queries being compared.</param>
        /// <param name="b">One of the two queries being compared.</param>
        /// <returns>True iff the definitions are the same and the values are the same exactly.</returns>
        public static bool operator ==(AssociatedParameterSetQuery a, AssociatedParameterSetQuery b)
        {
            // Check if they are identical.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            
            //Check if one is null.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            //Check that the metadata matches.
            if (a.QueryDefinition != b.QueryDefinition)
                return false;
            
            // Check every query value matches.
            foreach (ParameterTypeId type in a.QueryDefinition)
            {
                // String != is ordinal and case-sensitive. Two wildcards compare equal.
                if (a._QueryValues[type] != b._QueryValues[type])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines weather or not two <see cref="AssociatedParameterSetQuery"/>s are not equal.
        /// </summary>
        /// <param name="a">One of the two queries being compared.</param>
        /// <param name="b">One of the two queries being compared.</param>
        /// <returns>True iff the definitions or the values are different.</returns>
        public static bool operator !=(AssociatedParameterSetQuery a, AssociatedParameterSetQuery b)
        {
            return !(a == b);
        }

        // Internal
        private readonly Dictionary<ParameterTypeId, string> _QueryValues = new Dictionary<ParameterTypeId, string>();
    }
}
