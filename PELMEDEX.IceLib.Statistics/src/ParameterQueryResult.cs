using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Contains the results for a given <see cref="PELMEDEX.IceLib.Statistics.ParameterQuery"/>
    /// </summary>
    /// <remarks>The public values of the result are updated and produced with each request.</remarks>
    public class ParameterQueryResult
    {
        /// <summary>
        /// Kept in ascending order without duplicates whenever it is filled through AddListSorted.
        /// </summary>
        private readonly List<DetailedParameterValue> _Values;
        private readonly object _SyncRoot = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="PELMEDEX.IceLib.Statistics.ParameterQueryResult"/> class.
        /// </summary>
        /// <param name="query">The parameter query that the result is associated to.</param>
        /// <param name="resultStatus">
        /// The result status of the query. This should reflect the result of the query on the Server.
        /// </param>
        /// <param name="values">The current set of values</param>
        public ParameterQueryResult(ParameterQuery query, ParameterQueryResultStatus resultStatus,
            IEnumerable<DetailedParameterValue> values)
        {
            // The data set can only be empty if there was a Server fetch error or an invalid query.
            Guard.ArgumentNotNull(values, "values");

            Guard.ArgumentIsValidEnumValue<ParameterQueryResultStatus>(resultStatus, "resultStatus");
            Guard.ArgumentNotNull(query, "query");

            // The values are checked for null before the status and query are validated.
            Query = query;
            ResultStatus = resultStatus;
            _Values = new List<DetailedParameterValue>();

            AddListSorted(values);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PELMEDEX.IceLib.Statistics.ParameterQueryResult"/> class.
		/// </summary>
		/// <param name="query">The parameter query that the result is associated to.</param>
        public ParameterQueryResult(ParameterQuery query)
            : this(query, ParameterQueryResultStatus.None, new List<DetailedParameterValue>())
        {
        }

		/// <summary>
		/// Gets the <see cref="NumberValuesReturned"/>.
		/// </summary>
		/// <value>The number values returned.</value>
		/// <remarks> The count of the values for this query.</remarks>
        public int NumberValuesReturned
        {
            get
            {
                return _Values.Count;
            }
        }

		/// <summary>
		/// Gets  the <see cref="NumberValuesAvailable"/> for this query.
		/// </summary>
		/// <remarks>
		/// The total available values. if the number of values available is great that the number set by the query
		/// the user should refine the <see cref="PELMEDEX.IceLib.Statistics.StatisticsFilter"/> in order to return more results.
		/// </remarks>
		/// <value>The number values available.</value>
        public int NumberValuesAvailable { get; private set; }

		/// <summary>
		/// Gets the <see cref="Query"/> .
		/// </summary>
        public ParameterQuery Query { get; private set; }

		/// <summary>
		/// Gets the <see cref="ParameterQueryResultStatus"/> of the Query.
		/// </summary>
        public ParameterQueryResultStatus ResultStatus { get; private set; }

		/// <summary>
		/// Gets the detailed results that are part the end query.
		/// </summary>
        public ReadOnlyCollection<DetailedParameterValue> Values
        {
            get
            {
                ReadOnlyCollection<DetailedParameterValue> retVal;
                lock (_SyncRoot)
                {
                    // Returns a copy taken under the lock, so callers never see a list that
                    // SetResult is in the middle of replacing.
                    retVal = new ReadOnlyCollection<DetailedParameterValue>(_Values.ToArray());
                }
                return retVal;
            }
        }

        /// <summary>
        /// Adds Unique Values to the list of _Values using a sorted list.
        /// </summary>
        private void AddListSorted(IEnumerable<DetailedParameterValue> list)
        {
            foreach (var value in list)
            {
                int index = _Values.BinarySearch(value);
                if (index < 0)
                {
                    // ~index is the insertion point from BinarySearch, which keeps the list
                    // sorted. The value is copied before it is stored.
                    _Values.Insert(~index, new DetailedParameterValue(value));
                }
                else
                {
					TraceTopics.Statistics.warning("Ignoring duplicate parameter value: {}", value);
                }
            }
        }

        /// <summary>
        /// Sets the result of the _Values.
        /// </summary>
        internal void SetResult(ParameterQueryResultStatus resultStatus, int numValuesAvailable,
            List<DetailedParameterValue> resultDataSet, bool sortList)
        {
            lock (_SyncRoot)
            {
                ResultStatus = resultStatus;
                NumberValuesAvailable = numValuesAvailable;
                _Values.Clear();

                // The data set can be null if there is a Server fetch error
                if (resultDataSet != null)
                {
                    if (sortList)
                    {
                        AddListSorted(resultDataSet);
                    }
                    else
                    {
                        // Unsorted input is taken as given, with no copying and no removal of
                        // duplicates, so the order that AddListSorted keeps no longer holds.
                        _Values.AddRange(resultDataSet);
                    }
                }
            }
        }
    }
}
