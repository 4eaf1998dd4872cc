using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// A multiple value filter is used with <see cref="ReportingManager.GetInteractionSnapshots(ReportingOptions, CallListType, ReportingContext)"/>. 
    /// There are various filters based on this class that filter results by 
    /// various criteria. These filters are typically used to view the status of calls in CURRENT and HISTORY tables
    /// within the reporting database. You can use these filters to cull results from the <see cref="ReportingManager.GetInteractionSnapshots(ReportingOptions, CallListType, ReportingContext)"/> request to be more specific.
    /// </summary>
    public class MultipleValueFilter<TValueType> : InteractionSnapshotFilter
    {
        #region Properties
        /// <summary>
        /// The values of the filter.
        /// </summary>
        public ReadOnlyCollection<TValueType> FilterValues
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Initializes the filter with the specified filter name and values.
        /// </summary>
        /// <param name="filterName">The name of the filter. This name must conform 
        /// with the names of the columns for the report.</param>
        /// <param name="filterValues">The values of the filter.</param>
        public MultipleValueFilter(string filterName, IEnumerable<TValueType> filterValues)
            : base(filterName)
        {
            // Each element is checked before the copy is made, so one null value rejects the whole
            // filter. The sequence is enumerated twice here, once to check and once to copy, which
            // a single-pass enumerable cannot survive.
            foreach (TValueType value in filterValues)
            {
                Guard.ArgumentNotNull(value, "filterValues");
            }

            // The values are copied into a new list, so later changes to the caller's collection
            // do not reach the filter.
            this.FilterValues = new ReadOnlyCollection<TValueType>(new List<TValueType>(filterValues));
        }

        /// <summary>
        /// Converts the filter into a string format.
        /// </summary>
        /// <returns>The string representation of the filter.</returns>
        public override string ToString()
        {
            // An empty value set produces no text at all, so the filter drops out of the request
            // instead of sending an empty brace list. It also keeps Aggregate from throwing on an
            // empty sequence.
            if (!FilterValues.Any())
                return (string.Empty);

            // The doubled braces are literal braces. For example, MEDIATYPE with Call and Chat
            // becomes "MEDIATYPE={0,1};", and the trailing semicolon separates it from the next
            // filter.
            return (string.Format(CultureInfo.InvariantCulture, "{0}={{{1}}};", FilterName, BuildFilterValue()));
        }

        /// <summary>
        /// Builds the string representation of the set of values.
        /// </summary>
        /// <returns>The string representation of the set of values.</returns>
        private string BuildFilterValue()
        {
            // use LINQ to iterate the set and append the values to the string.
            return FilterValues.Select(value => ConvertValueToString(value)).Aggregate((a, b) => a + "," + b);
        }

        /// <summary>
        /// Subclasses override this to send server codes instead of ToString text, as the media
        /// type and line duration filters do.
        /// </summary>
        internal virtual string ConvertValueToString(TValueType value)
        {
            return value.ToString();
        }

    }
}
