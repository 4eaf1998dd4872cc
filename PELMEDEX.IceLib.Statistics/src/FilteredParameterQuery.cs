using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Provides additional filtering capabilities.
    /// </summary>
    public class FilteredParameterQuery : ParameterQuery
    {
        /// <summary>
        /// Constructor for FilteredParameterQuery.
        /// </summary>
        /// <param name="parameterType">Specifies the parameter type.</param>
        public FilteredParameterQuery(ParameterTypeId parameterType)
            : this(parameterType, NoFilter, MaxAllowableReturned, new ParameterValue[] { })
        { }

        #region Public Methods

        /// <summary>
        /// Constructor for FilteredParameterQuery.
        /// </summary>
        /// <param name="parameterType">Specifies the <see cref="ParameterTypeId"/> of the <see cref="ParameterQuery"/>.</param>
        /// <param name="filterText">Specifies filter text used to narrow the query.</param>
        /// <param name="maxNumberToReturn">Specifies the maximimum number of hits returned by the query.</param>
        public FilteredParameterQuery(ParameterTypeId parameterType, string filterText, int maxNumberToReturn)
            : this(parameterType, filterText, maxNumberToReturn, new ParameterValue[] { })
        { }

        /// <summary>
        /// Constructor for FilteredParameterQuery.
        /// </summary>
        /// <param name="parameterType">Specifies the <see cref="ParameterTypeId"/> of the <see cref="ParameterQuery"/>.</param>
        /// <param name="associatedParameterValues"><see cref="ParameterValue"/>s that this query can "depend" on.</param>
        public FilteredParameterQuery(ParameterTypeId parameterType, IEnumerable<ParameterValue> associatedParameterValues) : this(parameterType, NoFilter, MaxAllowableReturned, associatedParameterValues) { }
        #endregion

        /// <summary>
        /// Constructor for FilteredParameterQuery.
        /// </summary>
        /// <param name="parameterType">Specifies the <see cref="ParameterTypeId"/> of the <see cref="ParameterQuery"/>.</param>
        /// <param name="filterText">Specifies filter text used to narrow the query.</param>
        /// <param name="maxNumberToReturn">Specifies the maximimum number of hits returned by the query.</param>
        /// <param name="associatedParameterValues"><see cref="ParameterValue"/>s that this query can "depend" on.</param>
        public FilteredParameterQuery(ParameterTypeId parameterType, string filterText, int maxNumberToReturn, IEnumerable<ParameterValue> associatedParameterValues)
            : base(parameterType)
        {
            // Filter text must not be null. NoFilter is the default meaning "no filtering".
            Guard.ArgumentNotNull(filterText, "filterText");
            Guard.ArgumentNotNull(associatedParameterValues, "associatedParameterValues");

            FilterText = filterText;
            // The value is stored as given without any range check. MaxAllowableReturned, which is
            // -1, means no limit.
            MaxNumberToReturn = maxNumberToReturn;

            foreach(ParameterValue parameterValue in associatedParameterValues)
                _AssociatedParameterValues.Add(parameterValue);
        }

        /// <summary>
        /// The constant used to indicate that this query has no filtering done.
        /// </summary>
        public const string NoFilter = "[[*]]";

        /// <summary>
        /// The maximum number allowable for MaxNumberToReturn
        /// </summary>
        public const int MaxAllowableReturned = -1;

        /// <summary>
        /// Gets the filter text.
        /// </summary>
        public string FilterText { get; private set; }

        /// <summary>
        /// Gets the maximum number of results to return that meet the filter text criteria.
        /// </summary>
        public int MaxNumberToReturn { get; private set; }

        /// <summary>
        /// Collection of parameters to
        /// </summary>
        public ReadOnlyCollection<ParameterValue> AssociatedParameterValues
        {
            get
            {
                // Each read returns a new read-only wrapper over the live collection. Nothing is
                // copied.
                return new ReadOnlyCollection<ParameterValue>(_AssociatedParameterValues);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string query = string.Format("FilteredParameterQuery: Parameter Type={0}, Filter Text={1}, Number={2}", ParameterType, FilterText, MaxNumberToReturn);
            if (AssociatedParameterValues.Count > 0)
            {
                query += ", Parameter Filters =";
                foreach (ParameterValue parameter in AssociatedParameterValues)
                {
                    query += string.Format(" [{0} = {1}]", parameter.Type, parameter.Value);
                }
            }
            return query;
        }

        readonly ParameterValueKeyedCollection _AssociatedParameterValues =
            new ParameterValueKeyedCollection();

        private class ParameterValueKeyedCollection : KeyedCollection<ParameterTypeId, ParameterValue>
        {
            protected override ParameterTypeId GetKeyForItem(ParameterValue item)
            {
                // The key is the value's Type, which enforces one value per type.
                return item.Type;
            }
        }
    }
}
