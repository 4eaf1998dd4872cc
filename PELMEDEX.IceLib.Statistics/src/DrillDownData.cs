using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// The result of a drill down performed on a statistic object.
    /// </summary>
    public class DrillDownData
    {
        /// <summary>
        /// The path that was used to fetch the results.
        /// </summary>
        public string StatisticKey
        {
            get;
            private set;
        }

        /// <summary>
        /// The Id of the drilldown that these results belong to.
        /// </summary>
        public string DrillDownId { get; private set; }

        /// <summary>
        /// The result type values of the statistic at the specified drill down.
        /// </summary>
        public ReadOnlyCollection<DrillDownDataEntry> Types { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="statisticKey"></param>
        /// <param name="drillDownId"></param>
        /// <param name="types"></param>
        internal DrillDownData(string statisticKey, string drillDownId, List<DrillDownDataEntry> types)
        {
            this.StatisticKey = statisticKey;
            DrillDownId = drillDownId;
            // The read-only view wraps the caller's list without copying it.
            Types = types.AsReadOnly();
        }
    }

    /// <summary>
    /// 
    /// </summary>
    public class DrillDownDataEntry
    {
        /// <summary>
        /// 
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public string TypeHint { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public string Id { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public ReadOnlyCollection<string> Values { get; internal set; }
    }
}
