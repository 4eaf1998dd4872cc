using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a single filter to apply to an interaction snapshot query.
    /// </summary>
    /// <remarks>
    /// This filter specifically applies a single value to the query.
    /// Example:  MYFILTER=2;
    /// </remarks>
    public class SingleValueFilter<TValueType> : InteractionSnapshotFilter
    {
        /// <summary>
        /// Creates a new instance of the SingleValueFilter class.
        /// </summary>
        /// <param name="filterName">Name of the filter.</param>
        /// <param name="filterValue">Value of the filter.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public SingleValueFilter(string filterName, TValueType filterValue) : base(filterName)
        {
            // Null or empty values are allowed here; ToString then leaves the filter out of the
            // query.
            FilterValue = filterValue;
        }

        /// <summary>
        /// Gets or sets the value of this filter.
        /// </summary>
        public TValueType FilterValue { get; private set; }

        /// <summary>
        /// Creates a string representing the filter that is easily parsed by
        /// the query.
        /// </summary>
        /// <returns>The filter string ready to pass to the query.</returns>
        public override string ToString()
        {
            // Produces NAME=value; or an empty string, so filters can be joined without checks.
            // Example: ANI=3175551234;
            return !ValueIsNullOrEmpty() ? string.Format(CultureInfo.InvariantCulture, "{0}={1};", FilterName, ConvertValueToString(FilterValue)) : string.Empty;
        }

        /// <summary>
        /// Determines whether the value generic type is null or empty.
        /// Null always returns true.
        /// If the generic is a string, empty string counts as true.
        /// All others return false.
        /// </summary>
        /// <returns>True, if the value is null or empty; otherwise false.</returns>
        private bool ValueIsNullOrEmpty()
        {
            // ReSharper disable CompareNonConstrainedGenericWithNull
            if (FilterValue == null)
            {
                // A null value adds nothing to the query.
                return true;
            }

            // Value types are never treated as empty, so a default value such as 0 is still
            // emitted.
            if (FilterValue.GetType().IsValueType)
            {
                return false;
            }

            // For strings, only an empty string counts as empty.
            if (FilterValue is string)
            {
                return string.IsNullOrEmpty(FilterValue.ToString());
            }
            // ReSharper restore CompareNonConstrainedGenericWithNull
            return false;
        }

        /// <summary>
        /// Converts a generic instance object to a string representation.
        /// </summary>
        /// <param name="value">Value to convert to a string.</param>
        /// <returns>String representation of the value.</returns>
        internal virtual string ConvertValueToString(TValueType value)
        {
            // Subclasses override this to match the encoding the query expects.
            return value.ToString();
        }
    }
}
