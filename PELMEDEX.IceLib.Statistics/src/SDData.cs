/*
 * Plain settable container for a statistic's lower and upper bound kinds and values, precision,
 * units and value type; nothing checks that they agree.
 */
namespace PELMEDEX.IceLib.Statistics
{
#pragma warning disable 1591
    internal class SDData
    {
        public BoundValueType LowerBoundType { get; set; }

        public StatisticValue LowerBoundValue { get; set; }

        public BoundValueType UpperBoundType { get; set; }

        public StatisticValue UpperBoundValue { get; set; }

        public int Precision { get; set; }

        public StatisticUnits Units { get; set; }

        public StatisticValueType ValueType { get; set; }
    }
#pragma warning restore 1591
}
