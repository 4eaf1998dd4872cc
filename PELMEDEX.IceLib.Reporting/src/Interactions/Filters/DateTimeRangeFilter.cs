using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a filter to apply to a reporting query.
    /// </summary>
    /// <remarks>
    /// This filter narrows down reporting results by a date/time range.
    /// </remarks>
    public class DateTimeRangeFilter : RangeValueFilter<DateTime>
    {
        /// <summary>
        /// Key for the date range filter.
        /// </summary>
        private const string _FilterName = "DATETIMERANGE";
        /// <summary>
        /// Literal separators are escaped and the invariant culture is used, so the text never
        /// depends on the local date settings.
        /// </summary>
        private const string _DateTimeFormatString = @"yyyy\-MM\-dd HH\:mm\:ss\.fff";

        /// <summary>
        /// Creates a new instance of the DateTimeRangeFilter class.
        /// </summary>
        /// <param name="minimumValue">Minimum date/time value.</param>
        /// <param name="maximumValue">Maximum date/time value.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public DateTimeRangeFilter(DateTime minimumValue, DateTime maximumValue) : base(_FilterName, minimumValue, maximumValue)
        {
            // The date/time range must be specified.
            PELMEDEX.Guard.ArgumentGreaterThan(minimumValue, DateTime.MinValue, "minimumValue");
            // A DateTime.MinValue bound counts as unspecified and is rejected.
            PELMEDEX.Guard.ArgumentGreaterThan(maximumValue, DateTime.MinValue, "maximumValue");
            // An equal minimum and maximum is accepted as a single-instant range.
            PELMEDEX.Guard.ArgumentAtLeast(maximumValue, "maximumValue", minimumValue);
        }

        internal override string ConvertValueToString(DateTime dateTime)
        {
            // The Kind is ignored, so local and UTC values are written the same way.
            return dateTime.ToString(_DateTimeFormatString, DateTimeFormatInfo.InvariantInfo);
        }
    }
}
