using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Encapsulates a reporting structured parameter.
    /// </summary>
    public class StructuredParameter : IDeepCloneable
    {
        #region Public properties

        /// <summary>
        /// Get the name of the structured parameter.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the type of the structured parameter.
        /// </summary>
        public StructuredParameterType ParameterType { get; private set; }

        /// <summary>
        /// Gets the values of the structured parameter.
        /// </summary>
        public ReadOnlyCollection<string> Values
        {
            // A new read-only wrapper over the live list is returned on each access; it blocks
            // changes but not later internal ones.
            get { return new ReadOnlyCollection<string>(_Values); }
        }

        #endregion

        #region Private Members

        readonly List<string> _Values;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the structured parameter.</param>
        /// <param name="parameterType">The type of the structured parameter.</param>
        /// <param name="values">The values of the structured parameter.</param>
        public StructuredParameter(string name, StructuredParameterType parameterType, IEnumerable<string> values)
        {
            Guard.ArgumentNotNullOrEmptyString(name, "name");
            Guard.ArgumentIsValidNonFlagsEnumValue<StructuredParameterType>(parameterType, "parameterType");
            // Unknown passes the enum check but is still refused.
            if (parameterType == StructuredParameterType.Unknown)
            {
                throw new ArgumentOutOfRangeException("parameterType");
            }
            Guard.ArgumentNotNull(values, "values");

            Name = name;
            ParameterType = parameterType;
            // Copies the caller's sequence, so later changes to it do not affect this instance.
            _Values = new List<string>(values);
        }

        /// <summary>
        /// Determines whether this instance and another specified object are equal.
        /// </summary>
        /// <param name="obj">Another object to compare to. </param>
        /// <returns>
        /// true if obj and this instance are the same type and represent the same value; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var structuredParameter = obj as StructuredParameter;
            // The values are compared as an unordered set with matching counts: ["a","a","b"] and
            // ["a","b","b"] count as equal.
            return structuredParameter != null && Name.Equals(structuredParameter.Name) &&
                ParameterType.Equals(structuredParameter.ParameterType) &&
                _Values.Count == structuredParameter.Values.Count &&
                _Values.All(structuredParameter.Values.Contains);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // Values are left out so that equal instances, which may list values in a different
            // order, still hash the same.
            return Name.GetHashCode() ^
                ParameterType.GetHashCode();
        }

        /// <summary>
        /// Converts the value of this instance to a <see cref="System.String"></see>.
        /// </summary>
        /// <returns>A string that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format("Name: {0}, Type: {1}, Values: [{2}]", Name,
                ParameterType, StreamHelpers.TraceCollection(null, Values, null));
        }

        #region IDeepCloneable implementation

        object IDeepCloneable.Clone()
        {
            return new StructuredParameter(Name, ParameterType, Values);
        }

        #endregion
    }
}
