using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a filter to apply to a reporting query.
    /// </summary>
    public class RangeValueFilter<TValueType> : InteractionSnapshotFilter
    {
        /// <summary>
        /// Creates a new instance of the RangeValueFilter class.
        /// </summary>
        /// <param name="filterName">Name of the filter.</param>
        /// <param name="minimumValue">Minimum value of the filter.</param>
        /// <param name="maximumValue">Maximum value of the filter.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public RangeValueFilter(string filterName, TValueType minimumValue, TValueType maximumValue) : base(filterName)
        {
            // For value-type arguments these null checks never fire.
            PELMEDEX.Guard.ArgumentNotNull(minimumValue, "minimumValue");
            PELMEDEX.Guard.ArgumentNotNull(maximumValue, "maximumValue");
            
            FilterMinimumValue = minimumValue;
            FilterMaximumValue = maximumValue;
        }

        /// <summary>
        /// Gets the filter's minimum value.
        /// </summary>
        public TValueType FilterMinimumValue { get; private set; }

        /// <summary>
        /// Gets the filter's maximum value.
        /// </summary>
        public TValueType FilterMaximumValue { get; private set; }

        /// <summary>
        /// Creates a string representing the filter that is easily parsed by
        /// the query.
        /// </summary>
        /// <returns>The filter string ready to pass to the query.</returns>
        public override string ToString()
        {
            // Always emitted as NAME=[min,max]; there is no empty case as there is for single
            // values.
            return string.Format(CultureInfo.InvariantCulture, "{0}=[{1},{2}];", FilterName, ConvertValueToString(FilterMinimumValue), ConvertValueToString(FilterMaximumValue));
        }

        /// <summary>
        /// Converts a generic instance object to a string representation.
        /// </summary>
        /// <param name="value">Value to convert to a string.</param>
        /// <returns>String representation of the value.</returns>
        internal virtual string ConvertValueToString(TValueType value)
        {
            // Default uses the type's own ToString; override it for formats that depend on
            // culture.
            return value.ToString();
        }
    }
}
